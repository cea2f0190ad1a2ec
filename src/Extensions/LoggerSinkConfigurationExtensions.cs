/*
 * Adds a Serilog WriteTo method that registers an IikoSink with the given format provider at
 * Verbose level, so the sink itself filters no levels out.
 */
using System;
using Plugin.LogEventSinks;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.Extensions
{
    public static class LoggerSinkConfigurationExtensions
    {
        public static LoggerConfiguration IikoSink(
            this LoggerSinkConfiguration loggerConfiguration,
            IFormatProvider formatProvider = null)
        {
            var sink = new IikoSink(formatProvider);
            return loggerConfiguration.Sink(sink, LogEventLevel.Verbose);
        }
    }
}
