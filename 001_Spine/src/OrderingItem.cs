/*
 * Holds a name, an index and a DateTime, all set by the constructor.
 */
using System;

public class OrderingItem
{
    public string      name;
    public int         index;
    public DateTime        dt;

    public OrderingItem(string k, int v, DateTime t) { name = k; index = v; dt = t; }
}
