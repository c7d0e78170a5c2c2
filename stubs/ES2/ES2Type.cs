// Stands in for Easy Save 2's ES2Type, ES2Writer and ES2Reader: a user type writes its fields in order, read back in the same order.
using System;
using System.Text.Json.Nodes;

public abstract class ES2Type
{
    internal Type type;

    public ES2Type(Type type)
    {
        this.type = type;
    }

    public abstract void Write(object data, ES2Writer writer);

    public virtual object Read(ES2Reader reader)
    {
        object data = Activator.CreateInstance(type);
        Read(reader, data);
        return data;
    }

    public virtual void Read(ES2Reader reader, object c)
    {
        throw new NotSupportedException(GetType().Name + " does not read into an existing object");
    }
}

// A user type's value is stored as a JSON array of the values written, in order.
public class ES2Writer
{
    internal JsonArray values = new JsonArray();

    internal ES2Writer()
    {
    }

    public void Write<T>(T param)
    {
        values.Add(ES2.ToNode(param));
    }
}

public class ES2Reader
{
    private JsonArray values;
    private int next;

    internal ES2Reader(JsonArray values)
    {
        this.values = values;
    }

    public T Read<T>()
    {
        return ES2.FromNode<T>(values[next++]);
    }
}
