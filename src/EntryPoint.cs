/*
 * Starts and stops the plugin inside the host front API. The constructor configures Serilog and
 * the SailPlay context, initializes the view session, then runs SailPlay.Main with the
 * subscription stack. Dispose stops SailPlay.Main, disposes the stacked items newest first, shuts
 * the view session and flushes Serilog, logging failures to the host log and ignoring COM-object
 * errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Sentry.Serilog;
using Serilog;
using Serilog.Events;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Popped in Dispose, so the last disposable added is disposed first.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            // Startup failures are logged and swallowed, so the constructor returns and Dispose
            // handles whatever was pushed before the failure.
            try
            {
                InitializeComponents();

                ViewSession.Initialize();

                SailPlay.Main.Run(subscriptions,
                    Consts.ProjectName,
                    Consts.ReleaseType,
                    Consts.ReleaseVersion);

                // Warning meets the Sentry event threshold set below, so this message becomes a
                // Sentry event, not just a breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // Replaces the global logger; events carry project, source and release properties and
            // go both to Sentry and to the host log via IikoSink.
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = Consts.SentryDsn;
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 100;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;
                    // Information and above become breadcrumbs, at most 100 kept; Warning and
                    // above are sent as events.
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    item.DefaultTags.Add("SourceName", Consts.SourceName);
                    item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    item.DefaultTags.Add("ReleaseType", Consts.ReleaseType);

                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        /// <summary>
        /// Tag values are read once at logger setup and stay fixed afterwards.
        /// </summary>
        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);

            var departmentRestaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", departmentRestaurant.Name);
            item.DefaultTags.Add("DepartmentCode", departmentRestaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                SailPlay.Main.Stop();
            }
            catch (InvalidComObjectException)
            {
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Each item is popped before disposal, so one that throws is dropped and the loop
            // continues with the rest.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
            // Flushes pending Sentry events and resets the global logger, so the final message is
            // written directly to the host log.
            Log.CloseAndFlush();

            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
