// Plays the host of the plug-in, and no more: it hands in a log that writes to standard output and
// answers the terminal and restaurant queries from the command-line arguments (terminal name,
// restaurant name, department code), starts the plug-in, and stops it when standard input ends.
using System;
using Resto.Front.Api;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new ArgumentHost(args);
            var plugin = new Plugin.EntryPoint();
            Console.In.ReadToEnd();
            plugin.Dispose();
        }
    }

    internal sealed class ConsoleLog : ILog
    {
        public void Info(string message) => Console.WriteLine($"INFO {message}");
        public void Warn(string message) => Console.WriteLine($"WARN {message}");
        public void Error(string message) => Console.WriteLine($"ERROR {message}");
        public void Error(string message, Exception exception) => Console.WriteLine($"ERROR {message} {exception}");
    }

    internal sealed record Terminal(Guid Id, string Name) : ITerminal;

    internal sealed record Restaurant(string Name, string DepartmentCode) : IRestaurant;

    // Reads the arguments when the plug-in asks, and not before.
    internal sealed class ArgumentHost : IOperations
    {
        private readonly string[] _args;

        public ArgumentHost(string[] args)
        {
            _args = args;
        }

        public ITerminal GetHostTerminal() => new Terminal(Guid.NewGuid(), _args[0]);
        public IRestaurant GetHostRestaurant() => new Restaurant(_args[1], _args[2]);
    }
}
