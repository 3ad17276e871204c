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
                // The log is started first, so an error from the Server constructor is written to
                // it; server then stays null and OnStart fails with that logged.
                EventLogger.StartLog();
                server = new Unattended.Server();
                // Fixed port. Clients must connect to this port and nothing else on the machine
                // may hold it.
                server.Port = 8185;
            }
            catch (Exception exc)
            {
                EventLogger.LogError(exc);
            }
        }

        protected override void OnStart(string[] args)
        {
            // Exceptions are logged and rethrown, so the service reports a failed start when
            // server.Start() failed.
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
                throw;
            }
        }

        /// <summary>
        /// Any failure here is only logged and the service still stops.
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
