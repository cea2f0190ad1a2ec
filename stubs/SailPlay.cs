// Stand-in for SailPlay, the core library of the plug-in's maker, which is not served: nothing here
// tells what it does beyond these calls, so Run and Stop only write to the log what they were given.
using System;
using System.Collections.Generic;
using Serilog;

namespace SailPlay
{
    public static class PluginContext
    {
        public static void Initialize()
        {
        }
    }

    public static class Main
    {
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType,
            string releaseVersion)
        {
            Log.Information("SailPlay.Main.Run: project {ProjectName}, type {ReleaseType}, version {ReleaseVersion}, " +
                "{Count} subscriptions", projectName, releaseType, releaseVersion, subscriptions.Count);
        }

        public static void Stop()
        {
            Log.Information("SailPlay.Main.Stop");
        }
    }
}
