using System;
using System.IO;
using System.ServiceProcess;
using SeltaTro;

namespace Zendadex
{
    /// <summary>
    /// Windows service wrapper that hosts the remote-call server on a fixed port and reports to the
    /// event log.
    /// </summary>
    public class ZendadexPowerService : ServiceBase
    {
        private Unattended.Server server;
        private System.ComponentModel.IContainer components = null;

        public ZendadexPowerService()
        {
            InitializeComponent();

            try
            {
                // If the Server constructor throws, StartLog below never runs. The error is then
                // written to an uninitialized log and dropped, and server stays null for OnStart
                // and OnStop.
                server = new Unattended.Server();
                // Fixed port. Clients must connect to this port and nothing else on the machine
                // may hold it.
                server.Port = 8185;

                EventLogger.StartLog();
            }
            catch (Exception exc)
            {
                EventLogger.LogError(exc);
            }
        }

        protected override void OnStart(string[] args)
        {
            // Exceptions are logged but not rethrown, so the service reports itself started even
            // when server.Start() failed.
            try
            {
                EventLogger.LogInfo("Starting Zendadex Power Service");

                var lsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                   "B-TEK Scales LLC",
                                   "Zendadex Power Coal");

                // The settings file path is set before Start so it is already in place when the
                // server begins handling calls.
                LocalSettings.FileName = Path.Combine(lsPath, "LocalSettings.config");

                server.Start();
                EventLogger.LogInfo("Zendadex Power Service server started");
            }
            catch (Exception exc)
            {
                EventLogger.LogError(exc);
            }
        }

        /// <summary>
        /// As in OnStart, any failure here is only logged and the service still stops.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                EventLogger.LogInfo("Zendadex Power Service server stopping");
                server.Stop();
                EventLogger.LogInfo("Zendadex Power Service server stopped");
            }
            catch (Exception exc)
            {
                EventLogger.LogError(exc);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ServiceName = "ZendadexPowerService";
        }
    }
}
