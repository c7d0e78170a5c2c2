using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

/// <summary>
/// A collectible load context with its own copies of the engine stand-in, the game, the start program and this test
/// assembly, so that a test can run a whole engine (whose statics are its own) inside the test process.
/// </summary>
public class GameContext : AssemblyLoadContext
{
    static readonly string[] own = { "Stubs", "Assembly-CSharp", "UnityPlayer", typeof(GameContext).Assembly.GetName().Name };

    GameContext() : base("game", true) { }

    protected override Assembly Load(AssemblyName name)
    {
        if (Array.IndexOf(own, name.Name) < 0) return null;
        return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
    }

    /// <summary>Runs the named static method of a test class inside a fresh context and returns what it returns.</summary>
    public static object Run(Type owner, string method, params object[] args)
    {
        GameContext context = new GameContext();
        try
        {
            Type inside = context.LoadFromAssemblyName(owner.Assembly.GetName()).GetType(owner.FullName);
            return inside.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
        finally
        {
            context.Unload();
        }
    }
}
