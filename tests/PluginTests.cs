/*
 * Drives the plug-in's EntryPoint and its IikoSink Serilog sink against a fake host, then checks
 * what reached the host log. The constructor points PluginContext at a RecordingLog that appends
 * each call to _hostLog as a (level, message, exception) tuple, and at a Host whose terminal comes
 * from a delegate. A test can therefore swap in a throwing Operations before starting the plug-in.
 * Assertions compare those tuples by value.
 */
using System;
using System.Collections.Generic;
using Plugin.Extensions;
using Resto.Front.Api;
using Serilog;
using Xunit;

namespace Plugin.Tests
{
    // One class: PluginContext and Log.Logger are static, so no two of these tests may run at once.
    // Each test plays the host by handing in a log that records its calls and a terminal and restaurant.
    public class PluginTests
    {
        /// <summary>
        /// RecordingLog gets this same list, so its appends are what the assertions read; xUnit
        /// builds a new instance per test, so each test starts with an empty list.
        /// </summary>
        private readonly List<(string Level, string Message, Exception Exception)> _hostLog =
            new List<(string, string, Exception)>();

        public PluginTests()
        {
            PluginContext.Log = new RecordingLog(_hostLog);
            PluginContext.Operations = new Host(() => new Terminal(Guid.NewGuid(), "Bar 1"));
        }

        [Fact]
        public void StartWarnsWithReleaseDataAndStopEndsTheHostLog()
        {
            // Creating and disposing at once runs the whole start and stop path; the last-entry
            // check below needs stop to log last.
            new EntryPoint().Dispose();

            Assert.Contains(("WARN", $"Start project:\"{Consts.ProjectName}\", version:\"{Consts.ReleaseVersion}\", " +
                $"env:\"{Consts.ReleaseType}\"", null), _hostLog);
            Assert.DoesNotContain(_hostLog, call => call.Level == "ERROR");
            Assert.Equal(("INFO", "Plugin stopped.", null), _hostLog[_hostLog.Count - 1]);
        }

        [Fact]
        public void FailedStartIsLoggedAndStopStillRuns()
        {
            var failure = new InvalidOperationException("no terminal");
            // The lambda is only stored here; it throws when the plug-in asks the host for its
            // terminal.
            PluginContext.Operations = new Host(() => throw failure);

            var plugin = new EntryPoint();
            // Expects the exception's Message as the text, with the same exception instance passed
            // alongside.
            Assert.Contains(("ERROR", "no terminal", failure), _hostLog);

            plugin.Dispose();
            Assert.Equal(("INFO", "Plugin stopped.", null), _hostLog[_hostLog.Count - 1]);
        }

        [Fact]
        public void IikoSinkMapsEachLevelToTheHostLog()
        {
            var failure = new Exception("boom");
            // Verbose lets the Debug call through so its mapping is checked too; leaving the using
            // disposes the logger before the assertion.
            using (var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger())
            {
                logger.Error(failure, "error {Code}", 1);
                logger.Error("error {Code}", 2);
                logger.Information("info {Code}", 3);
                logger.Debug("debug {Code}", 4);
                logger.Warning("warning {Code}", 5);
                logger.Fatal("fatal {Code}", 6);
            }

            // Messages are rendered with their values, so "error {Code}" with 1 becomes "error 1";
            // Debug and Fatal, like Warning, are expected as WARN.
            Assert.Equal(new List<(string, string, Exception)>
            {
                ("ERROR", "error 1", failure), ("ERROR", "error 2", null), ("INFO", "info 3", null),
                ("WARN", "debug 4", null), ("WARN", "warning 5", null), ("WARN", "fatal 6", null)
            }, _hostLog);
        }

        private sealed class RecordingLog : ILog
        {
            private readonly List<(string, string, Exception)> _calls;

            public RecordingLog(List<(string, string, Exception)> calls)
            {
                _calls = calls;
            }

            public void Info(string message) => _calls.Add(("INFO", message, null));
            public void Warn(string message) => _calls.Add(("WARN", message, null));
            public void Error(string message) => _calls.Add(("ERROR", message, null));
            public void Error(string message, Exception exception) => _calls.Add(("ERROR", message, exception));
        }

        private sealed record Terminal(Guid Id, string Name) : ITerminal;

        private sealed record Restaurant(string Name, string DepartmentCode) : IRestaurant;

        private sealed class Host : IOperations
        {
            private readonly Func<ITerminal> _terminal;

            public Host(Func<ITerminal> terminal)
            {
                _terminal = terminal;
            }

            public ITerminal GetHostTerminal() => _terminal();
            /// <summary>
            /// The restaurant is fixed; only the terminal varies between tests.
            /// </summary>
            public IRestaurant GetHostRestaurant() => new Restaurant("Cafe Central", "D-042");
        }
    }
}
