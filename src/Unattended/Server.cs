/*
 * Hosts the kiosk service side. Start registers a scale from local settings, builds a TCP channel
 * with binary messages, in-memory sessions and an event sink manager on first use, activates the
 * channel, and starts a thread that polls. Every half second that thread sends the first scale's
 * formatted weight to the connected kiosks. The other public methods each look up an event sink
 * for all clients whose kiosk name equals a station and raise one event on it, logging any
 * exception to Trace instead of throwing. When a session expires, its kiosk is dropped.
 */
using System;
using RemObjects.SDK;
using RemObjects.SDK.Types;
using RemObjects.SDK.Server;

namespace Unattended {

    class Server {

        private IpSuperTcpServerChannel tcpServerChannel;
        private Message binServerMessage;
        /// <summary>
        /// These managers are static, so all Server instances share them, and each first-time Start
        /// replaces them.
        /// </summary>
        private static MemorySessionManager sessionManager;
        private static EventSinkManager sinkManager;
        private static MemoryMessageQueueManager queueManager;

        /// <summary>
        /// Read only when the channel is first built, so a change after the first Start has no
        /// effect until Stop clears the channel.
        /// </summary>
        public int Port { get; set; } = 8185;

        public void Start() {

            string Host = Zendadex.LocalSettings.ReadString("Scale", "Host", "127.0.0.1");
            int ScalePort = Zendadex.LocalSettings.ReadInt("Scale", "Port", 2101);

            // A new scale is registered on every Start. Stop removes the scales, so the loop reads
            // this one.
            ScaleManager.CreateScale(Guid.NewGuid(), "Scale", Host, ScalePort);

            // The channel and managers are built only when no channel exists, which means on the
            // first Start or after Stop has set the channel to null.
            if (tcpServerChannel == null) {

                sessionManager = new MemorySessionManager();
                sinkManager = new EventSinkManager();
                queueManager = new MemoryMessageQueueManager();

                // A session idle past this timeout is destroyed, which raises OnSessionDestroyed
                // and drops its kiosk.
                sessionManager.Timeout = 600;
                sessionManager.OnSessionDestroyed += SessionManager_OnSessionDestroyed;

                binServerMessage = new BinMessage();
                // The sink manager encodes events with the same BinMessage the channel dispatches
                // with, so clients decode events in the format they use for calls.
                sinkManager.Message = binServerMessage;

                tcpServerChannel = new IpSuperTcpServerChannel();
                tcpServerChannel.Port = Port;
                // The binary message is registered under the "bin" dispatcher name.
                tcpServerChannel.Dispatchers.Add("bin", binServerMessage);
            }

            tcpServerChannel.Active = true;

            // Polling runs on its own thread so Start returns right after activating the channel.
            System.Threading.Thread WorkerThread = new System.Threading.Thread(() => { DoWork(); } );
            WorkerThread.Start();
        }

        private void DoWork() {

            object threadLock = new object();     
    
            // The null-conditional check ends the loop both when the channel is deactivated and
            // when Stop has set it to null.
            while (tcpServerChannel?.Active == true) {
                try {
                    
                    if (ScaleManager.Scales.Count < 1) {
                        continue;
                    }

                    // get scale weight
                    Scale S = ScaleManager.Scales[0];
                   
                    // broadcast to all kiosks
                    for (int kk = KioskManager.Kiosks.Count - 1;kk >= 0; kk--) {
                        // Walking from the end with FindLastIndex sends one event per kiosk name.
                        // For names [A, B, A], index 2 sends for A, index 1 sends for B, and index
                        // 0 is skipped because A's last index is 2.
                        Kiosk K = KioskManager.Kiosks[kk];
                        if (KioskManager.Kiosks.FindLastIndex(k => k.Name == K.Name) != kk)
                            continue; // its station had it with a later kiosk
                        lock(threadLock) {
                            try {
                                IKioskEventSink sink = GetEventSink(K.Name);
                                if (sink != null) {
                                    // The weight is rounded to a whole number with at least one
                                    // digit. For example, 12.6 with units lb gives "13 lb", and
                                    // 0.3 gives "0 lb".
                                    string Weight = string.Format("{0:#0} {1}", S.Weight, S.Units);
                                    sink.OnWeightChange(Weight);
                                }
                            }
                            catch (Exception ex) {
                                // Caught per kiosk, so one failing sink does not stop the others
                                // in the same pass.
                                System.Diagnostics.Trace.WriteLine(ex.ToString());
                            }
                        }
                    }                        
                }
                catch (Exception ex) {
                    // Catches failures outside the per-kiosk block, so the loop keeps running.
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                }
                // Half a second between broadcast passes.
                System.Threading.Thread.Sleep(500);
            }

            System.Diagnostics.Trace.WriteLine("Scale thread terminated");
        }

        /// <summary>
        /// Raised by the session manager on timeout. The catch keeps an exception from DropKiosk
        /// out of the session manager.
        /// </summary>
        private void SessionManager_OnSessionDestroyed(object sender, SessionIDEventArgs e) {
            try {
                System.Diagnostics.Trace.WriteLine(string.Format("Kiosk {0} timed out @ {1:HH:mm:ss tt}", e.SessionID, DateTime.Now));
                KioskManager.DropKiosk(e.SessionID);
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Stops and removes the scales first, then shuts the channel. Clearing the channel ends
        /// the polling loop on its next check, even if Dispose throws.
        /// </summary>
        public void Stop() {

            ScaleManager.StopAll();
            ScaleManager.Scales.Clear();

            if (tcpServerChannel != null) {
                try { 
                    tcpServerChannel.Active = false; 
                    tcpServerChannel.Dispose();
                }
                finally { tcpServerChannel = null; }
            }
        }

        /// <summary>
        /// This and the station methods below share one pattern. If the sink is null they do
        /// nothing, and any exception is logged and swallowed, so the caller gets no sign of
        /// failure.
        /// </summary>
        public void StartMenu(string Station, MenuItem[] Items) {
            try {
                IKioskEventSink sink = GetEventSink(Station);
                if (sink != null) sink.OnMenu(Items);
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public void StartGallery(string Station, string Caption, GalleryItem[] Items) {
            try { 
                IKioskEventSink sink = GetEventSink(Station);
                if (sink != null) sink.OnGallery(Caption, Items);
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public void StartList(string Station, string Caption, ListItem[] Items) {
            try {
                IKioskEventSink sink = GetEventSink(Station);
                if (sink != null) sink.OnList(Caption, Items);
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public void ConfirmEntries(string Station, string Caption, ListItem[] Items) {
            try {
                IKioskEventSink sink = GetEventSink(Station);
                if (sink != null) sink.OnConfirm(Caption, Items);
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public void ShowIdleMessage(string Station, string Caption) {
            try { 
                IKioskEventSink sink = GetEventSink(Station);
                if (sink != null) sink.OnIdle(Caption);
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public void WeightChanged(string Station, string Weight) {
            try {
                IKioskEventSink sink = GetEventSink(Station);
                if (sink != null) sink.OnWeightChange(Weight);
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public void AlphaKeyboard(string Station, string Caption, string DefaultValue) {
            try {
                IKioskEventSink sink = GetEventSink(Station);
                if (sink != null) sink.OnStringPrompt(Caption, DefaultValue);
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public void NumericKeyboard(string Station, string Caption, string DefaultValue) {
            try {
                IKioskEventSink sink = GetEventSink(Station);
                if (sink != null) sink.OnNumberPrompt(Caption, DefaultValue);
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Collects the ClientId of every kiosk whose Name equals Station exactly, using
        /// case-sensitive ==. A station with no kiosks gives an empty array. The list is locked
        /// while it is enumerated.
        /// </summary>
        private Guid[] GetRecipients(string Station)  {
            System.Collections.Generic.List<Guid> Recipients = new System.Collections.Generic.List<Guid>();
            lock (KioskManager.Kiosks)
            foreach(Kiosk K in KioskManager.Kiosks) {
                if (K.Name == Station) Recipients.Add(K.ClientId);
            }
            return Recipients.ToArray();
        }

        private IKioskEventSink GetEventSink(string Station) {
            // Uses Guid.Empty as the sender and limits delivery to the recipient list. Each call
            // on the returned sink raises that event for those clients only.
            return (IKioskEventSink)sinkManager.GetEventSink(Guid.Empty, typeof(IKioskEventSink), new RemObjects.SDK.Server.EventSinks.RecipientListEventTargets(GetRecipients(Station)));            
        }
               
        /// <summary>
        /// Raises OnSignature for the station's clients. The kiosk answers through SaveSignature.
        /// </summary>
        public void Sign(string Station, string Caption) {
            try {
                IKioskEventSink sink = GetEventSink(Station);
                if (sink != null) sink.OnSignature(Caption);
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Buttons reuse MenuItem, so each button carries a caption, a value and an image.
        /// </summary>
        public void MessageDialog(string Station, string Caption, string Text, MenuItem[] Buttons) {
            try { 
                IKioskEventSink sink = GetEventSink(Station);
                if (sink != null) sink.OnMessageDialog(Caption, Text, Buttons);
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

    }
}
