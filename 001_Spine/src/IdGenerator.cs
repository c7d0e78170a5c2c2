/*
 * Hands out sequential integer IDs from 1001. The counter resets to 0 once it reaches
 * Int32.MaxValue - 15.
 */
using System;

public static class IdGenerator
{
    static readonly int __base = 1001;
    static int __generator;

    public static int NewID()
    {
        int id = __base + (__generator++);
        if (__generator >= Int32.MaxValue - 15)
        {
            __generator = 0;
        }
        return id;
    }
}
