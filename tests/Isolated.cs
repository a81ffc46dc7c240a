// Runs each test's scenario in a load context of its own: its own engine, game and statics, as a
// fresh start of the app on a new install. The game server stand-in is shared, on loopback.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Isolated
{
    private static GameServer.Server server;

    public static void Run(Action scenario)
    {
        if (server == null)
        {
            server = GameServer.Server.Start(0);
            Environment.SetEnvironmentVariable("UNITY_HOST_MAP", server.HostMap);
        }
        GameContext context = new GameContext();
        try
        {
            Assembly tests = context.LoadFromAssemblyPath(typeof(Isolated).Assembly.Location);
            MethodInfo method = scenario.Method;
            tests.GetType(method.DeclaringType.FullName)
                .GetMethod(method.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }

    private class GameContext : AssemblyLoadContext
    {
        public GameContext() : base(true)
        {
        }

        protected override Assembly Load(AssemblyName name)
        {
            if (name.Name == "Game" || name.Name == "UnityEngine" || name.Name == "Tests")
            {
                return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
            }
            return null;
        }
    }
}
