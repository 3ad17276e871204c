using System;
using System.IO;

namespace Zendadex
{
    /// <summary>
    /// Reads the service's settings file: plain "[Section]" lines followed by "Key=Value" lines.
    /// Section and key names ignore case. Each read opens the file again, so an edit is seen at the
    /// next read.
    /// </summary>
    public static class LocalSettings
    {
        public static string FileName { get; set; }

        /// <summary>
        /// The value of Key in Section, or DefaultValue when the file, the section or the key is
        /// missing.
        /// </summary>
        public static string ReadString(string Section, string Key, string DefaultValue)
        {
            try
            {
                if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName))
                    return DefaultValue;

                string current = null;
                foreach (string raw in File.ReadAllLines(FileName))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        current = line.Substring(1, line.Length - 2).Trim();
                        continue;
                    }
                    int eq = line.IndexOf('=');
                    if (eq > 0 && string.Equals(current, Section, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(line.Substring(0, eq).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                        return line.Substring(eq + 1).Trim();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            return DefaultValue;
        }

        /// <summary>
        /// As ReadString, and the default too when the value is not a whole number.
        /// </summary>
        public static int ReadInt(string Section, string Key, int DefaultValue)
        {
            int value;
            if (int.TryParse(ReadString(Section, Key, null), out value))
                return value;
            return DefaultValue;
        }
    }
}
