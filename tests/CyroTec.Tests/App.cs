using System;
using System.IO;
using System.Linq;
using System.Reflection;

using CyroTec.UI;
using StandIn;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CyroTec.Tests
{
    /// <summary>
    /// Starts the app on the stand-in's device from its launcher activity, as a new process
    /// would: the data model's caches are emptied and favourites go to the given folder.
    /// </summary>
    public static class App
    {
        public static Device Start(string data = null)
        {
            Environment.SetEnvironmentVariable("STANDIN_DATA", data ?? NewDataFolder());
            foreach (string field in new[] { "dataSources", "favorites", "currentDataSource" })
            {
                typeof(DataModel).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            Device device = new Device(typeof(SplashActivity).Assembly);
            device.Launch();
            return device;
        }

        public static string NewDataFolder()
        {
            return Path.Combine(AppContext.BaseDirectory, "test-data", Guid.NewGuid().ToString("N"));
        }

        public static string Run(this Device device, params string[] commands)
        {
            return commands.Select(device.Do).ToList().Last();
        }
    }
}
