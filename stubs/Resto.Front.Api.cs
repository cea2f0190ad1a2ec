// Stand-in for the host's API, Resto.Front.Api: the host program is not rebuilt and its API is not
// served. It holds only the members that the plug-in calls; the host hands in PluginContext.Log and
// PluginContext.Operations (here the tests and example/ do that part).
using System;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
    }

    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IRestaurant
    {
        string Name { get; }
        string DepartmentCode { get; }
    }

    public interface IOperations
    {
        ITerminal GetHostTerminal();
        IRestaurant GetHostRestaurant();
    }

    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperations Operations { get; set; }
    }
}

namespace Resto.Front.Api.Attributes
{
    // The host reads it to check the plug-in's licence; nothing here grants one.
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}
