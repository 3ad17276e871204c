/*
 * Writes error and information entries to the Windows Application event log under one source,
 * creating that source on first use. StartLog must run before any Log call. Each method swallows
 * its own exceptions, so logging never throws.
 */
using System;
using System.Diagnostics;

namespace Zendadex
{
    static class EventLogger
    {
        private static EventLog eventLog1;

        public static void StartLog()
        {
            try
            {
                eventLog1 = new EventLog();
                if (!EventLog.SourceExists("ZendadexPowerService"))
                {
                    EventLog.CreateEventSource("ZendadexPowerService", "Application");
                }
                eventLog1.Source = "ZendadexPowerService";
            }
            catch { }
        }

        /// <summary>
        /// If StartLog never ran, eventLog1 is null; if setting up the source failed, it has no
        /// source. In either case WriteEntry throws and the entry is silently dropped.
        /// </summary>
        public static void LogError(Exception ex)
        {
            try
            {
                eventLog1.WriteEntry(ex.ToString(), EventLogEntryType.Error);
            }
            catch { }
        }

        public static void LogError(string message)
        {
            try
            {
                eventLog1.WriteEntry(message, EventLogEntryType.Error);
            }
            catch { }
        }

        public static void LogInfo(string message)
        {
            try
            {
                eventLog1.WriteEntry(message, EventLogEntryType.Information);
            }
            catch { }
        }
    }
}
