/*
 * Reads weight lines from scale indicators over TCP and keeps the latest reading, along with a
 * list of caption/value entries. Received text is split into lines that ReadBtek decodes from a
 * fixed 12-character layout into Weight, Units and the motion, overload and underload flags. Each
 * receipt re-arms a three-second watchdog; a background thread started by Start checks it every
 * second and drops or re-opens the connection when it lapses. ScaleManager keeps a static list of
 * scales, starting each one on creation and stopping it on removal.
 */
using Zendadex;
using BTEK.Communications;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Unattended
{
    internal class Scale
    {
        private TcpPort client;
        /// <summary>
        /// Characters received since the last line feed or successful parse; a line may arrive
        /// split across several receipts.
        /// </summary>
        private string InputBuffer;
        /// <summary>
        /// Deadline set by PetTheDog; DoWork acts once the current time passes it.
        /// </summary>
        private DateTime TimeOut;

        public bool Active { get; protected set; }

        public List<ListItem> Entries { get; protected set; }

        public string FieldName { get; set; }

        public string Host { get; set; }

        public bool Motion { get; protected set; }

        public string Name { get; set; }

        public Guid Oid { get; set; }

        public bool OverLoad { get; protected set; }

        public int Port { get; set; }

        public int Sequence { get; set; }

        public int Step { get; set; }

        public bool UnderLoad { get; protected set; }

        public string Units { get; protected set; }

        public double Weight { get; protected set; }

        public Scale()
        {
            Entries = new List<ListItem>();
            Sequence = 0;
            Step = 0;
            client = new TcpPort();
            client.OnDataReceived += Client_OnDataReceived;
        }

        /// <summary>
        /// Any receipt counts as a sign of life for the watchdog. A line feed empties the buffer
        /// and a carriage return parses it, so a receipt of "\n", twelve characters and "\r" starts
        /// clean, collects the twelve characters and parses them at the end.
        /// </summary>
        private void Client_OnDataReceived(object Sender, string Data)
        {
            try
            {
                PetTheDog();
                for (int i = 0; i < Data.Length; i++)
                {
                    char ch = Data[i];
                    if (ch == '\r')
                        ReadBtek(); // Carriage return, convert to double
                    else if (ch == '\n')
                        InputBuffer = string.Empty; // Line feed, start over
                    else
                        InputBuffer += ch; // Append to input buffer
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Parses only buffers of exactly 12 characters; any others are left alone until the next
        /// line feed. Position 1 holds the sign, 2-8 the number, 9 the unit, 10 G or N, 11 the
        /// status. Example: '-' at 1, "  123.4" at 2-8, 'L', 'G' and a blank give Weight -123.4,
        /// Units "lb", Motion false. Status 'O' sets OverLoad and zeroes Weight, then returns at
        /// the status check; 'U' sets UnderLoad and zeroes Weight. Each early return leaves the
        /// buffer as it was.
        /// </summary>
        private void ReadBtek()
        {
            try
            {
                if (!string.IsNullOrEmpty(InputBuffer) && InputBuffer.Length == 12)
                {
                    string value = InputBuffer;
                    char c1 = value[1]; // Neg sign or blank
                    char c9 = value[9]; // L/K
                    char c10 = value[10]; // G/N
                    char c11 = value[11]; // O/U/M/blank
                    string sWeight = value.Substring(2, 7);

                    // Check for errors
                    if (c1 != ' ' && c1 != '-') return;
                    if (c9 != 'L' && c9 != 'K') return;
                    if (c10 != 'G' && c10 != 'N') return;
                    if (c11 == 'O')
                    {
                        OverLoad = true;
                        Weight = 0;
                    }
                    else
                        OverLoad = false;
                    if (c11 == 'U')
                    {
                        UnderLoad = true;
                        Weight = 0;
                        return;
                    }
                    else
                        UnderLoad = false;
                    // Only a blank, 'Z' or 'M' status reaches the conversion; 'Z' is treated like
                    // a blank and leaves Motion false.
                    if (c11 != ' ' && c11 != 'Z' && c11 != 'M') return;

                    // Convert weight
                    if (c1 == '-')
                        Weight = 0 - Convert.ToDouble(sWeight, System.Globalization.CultureInfo.InvariantCulture);
                    else
                        Weight = Convert.ToDouble(sWeight, System.Globalization.CultureInfo.InvariantCulture);

                    // Motion flag
                    Motion = (c11 == 'M');

                    // Units
                    if (c9 == 'L')
                        Units = "lb";
                    else
                        Units = "kg";

                    // Clear buffer
                    InputBuffer = string.Empty;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public void ClearEntries()
        {
            Entries.Clear();
        }

        public ListItem GetEntry(string FieldName)
        {
            foreach (ListItem li in Entries)
            {
                if (li.Caption == FieldName)
                    return li;
            }
            return null;
        }

        /// <summary>
        /// Treats Entries as a map keyed by Caption: an existing caption has its value replaced, a
        /// new one is appended, so captions stay unique as long as only SetValue adds entries.
        /// </summary>
        public void SetValue(string FieldName, string Value)
        {
            ListItem li = GetEntry(FieldName);
            if (li == null)
            {
                li = new ListItem();
                li.Caption = FieldName;
                Entries.Add(li);
            }
            li.Value = Value;
        }

        /// <summary>
        /// A missing caption gives an empty string rather than null.
        /// </summary>
        public string GetValue(string FieldName)
        {
            ListItem li = GetEntry(FieldName);
            if (li == null)
                return string.Empty;
            return li.Value;
        }

        /// <summary>
        /// Connects only when both Port and Host are set, but always arms the watchdog and starts
        /// the monitor thread, which then keeps trying to connect after each lapse.
        /// </summary>
        public void Start()
        {
            try
            {
                Active = true;
                client.Host = Host;
                client.Port = Port;
                if (Port > 0 && !string.IsNullOrEmpty(Host))
                    client.Connect();
                PetTheDog();
                Thread thread = new Thread(() => DoWork());
                thread.Start();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Loops until Stop clears Active, checking once a second. If the deadline passes with the
        /// port open it zeroes Weight and disconnects; if the port is closed it connects. Both
        /// branches re-arm the watchdog first, so with no incoming data the port alternates between
        /// connect and disconnect about every three to four seconds.
        /// </summary>
        private void DoWork()
        {
            while (Active)
            {
                try
                {
                    if (DateTime.Now > TimeOut)
                    {
                        if (client.Active)
                        {
                            PetTheDog();
                            Weight = 0;
                            client.Disconnect();
                        }
                        else
                        {
                            PetTheDog();
                            client.Connect();
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                }

                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// The monitor thread sees Active false after its current one-second sleep and exits.
        /// </summary>
        public void Stop()
        {
            try
            {
                Active = false;
                client.Disconnect();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        private void PetTheDog()
        {
            TimeOut = DateTime.Now.AddSeconds(3);
        }
    }

    /// <summary>
    /// Scales are found by Oid, with the first match winning; CreateScale adds a scale before
    /// starting it, and DropScale removes it before stopping it.
    /// </summary>
    internal static class ScaleManager
    {
        public static List<Scale> Scales { get; } = new List<Scale>();

        public static void CreateScale(Guid oid, string name, string host, int port)
        {
            Scale scale = new Scale();
            scale.Oid = oid;
            scale.Name = name;
            scale.Host = host;
            scale.Port = port;
            Scales.Add(scale);
            scale.Start();
        }

        public static void DropScale(Guid oid)
        {
            Scale scale = FindScale(oid);
            if (scale != null)
            {
                Scales.Remove(scale);
                scale.Stop();
            }
        }

        public static Scale FindScale(Guid oid)
        {
            foreach (Scale scale in Scales)
            {
                if (scale.Oid == oid)
                    return scale;
            }
            return null;
        }

        /// <summary>
        /// Each scale starts inside its own try, so one failure does not keep the rest from
        /// starting.
        /// </summary>
        public static void StartAll()
        {
            foreach (Scale scale in Scales)
            {
                try
                {
                    scale.Start();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                }
            }
        }

        public static void StopAll()
        {
            foreach (Scale scale in Scales)
            {
                try
                {
                    scale.Stop();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                }
            }
        }
    }
}
