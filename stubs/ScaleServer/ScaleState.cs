// Stand-in for the scale (see Program.cs): the one scale's weight, tare, zero and I/O points.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ScaleServer
{
    public static class ScaleState
    {
        public const string Name = "Scale";
        private static readonly object sync = new object();
        private static readonly Dictionary<string, bool> points = new Dictionary<string, bool>();
        private static double raw, zero, tare;
        private static string units = "kg";
        private static char status = ' ';
        private static bool vnc;

        /// <summary>Takes an operator's line: weight, units, and an optional M, O or U.</summary>
        public static bool Apply(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            double weight;
            if (words.Length < 2 || words.Length > 3 || !double.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out weight)) return false;
            string unit = words[1].ToLowerInvariant();
            string flag = words.Length == 3 ? words[2].ToUpperInvariant() : " ";
            if ((unit != "kg" && unit != "lb") || "MOU ".IndexOf(flag) < 0 || flag.Length != 1) return false;
            lock (sync)
            {
                raw = weight;
                units = unit;
                status = flag[0];
            }
            return true;
        }

        /// <summary>
        /// One indicator frame: a lead STX, sign, 7-character weight, L/K, G/N (N while a tare is
        /// held) and status.
        /// </summary>
        public static string Frame()
        {
            lock (sync)
            {
                double shown = raw - zero - tare;
                return string.Format(CultureInfo.InvariantCulture, "\u0002{0}{1,7:0.0}{2}{3}{4}",
                    shown < 0 ? '-' : ' ', Math.Abs(shown), units == "lb" ? 'L' : 'K', tare != 0 ? 'N' : 'G', status);
            }
        }

        public static double Gross(string scaleName) { Check(scaleName); lock (sync) return raw - zero; }
        public static double Tare(string scaleName) { Check(scaleName); lock (sync) return tare; }
        public static string Units(string scaleName) { Check(scaleName); lock (sync) return units; }

        public static void SetTare(string scaleName, double value)
        {
            Check(scaleName);
            lock (sync) tare = value;
        }

        public static void Zero(string scaleName)
        {
            Check(scaleName);
            lock (sync) zero = raw;
        }

        public static void Reboot()
        {
            lock (sync)
            {
                zero = tare = 0;
                points.Clear();
            }
        }

        public static bool ReadPoint(string id)
        {
            bool state;
            lock (sync) return id != null && points.TryGetValue(id, out state) && state;
        }

        public static void SetPoint(string id, bool state)
        {
            lock (sync) points[id] = state;
            Console.WriteLine("Point {0} = {1}", id, state);
        }

        public static string Vnc(bool start)
        {
            lock (sync)
            {
                bool was = vnc;
                vnc = start;
                if (start) return was ? "VNC already running" : "VNC started";
                return was ? "VNC stopped" : "VNC not running";
            }
        }

        private static void Check(string scaleName)
        {
            if (scaleName != Name) throw new ArgumentException("Unknown scale " + scaleName);
        }
    }
}
