/*
 * Sets the contract between kiosks and the kiosk service in both directions. IKioskService holds
 * the calls a kiosk makes, and IKioskEventSink holds the events the service pushes, which
 * KioskClient implements by printing them. On the server, KioskService_Invoker unpacks each
 * incoming call from its message and hands it to a KioskService made by KioskService_Activator.
 * KioskEventSink_EventSinkProxy packs each event into a message and sends it. Values travel as
 * named entries, each named after its parameter, so a name written on one side must be the name
 * read on the other.
 */
using System;
using RemObjects.SDK;
using RemObjects.SDK.Types;
using RemObjects.SDK.Server;

namespace Unattended {

    /// <summary>
    /// The kiosk service's calls, as KioskService_Proxy makes them and KioskService answers them.
    /// </summary>
    public interface IKioskService : RemObjects.SDK.IROService {
        /// <summary>
        /// KioskClient's "step" command sends everything after the first space as Entry.
        /// </summary>
        void CompleteStep(string Entry);
        void Confirmed();
        string[] GetStationList();
        /// <summary>
        /// The answer comes back as a bool under "Result"; KioskClient prints it after "Login".
        /// </summary>
        bool Login(string Station);
        void LogOut();
        bool Ping();
        /// <summary>
        /// KioskClient's "card" command sends an empty string for each track it is not given.
        /// </summary>
        void ProcessCreditCard(string Track1, string Track2, string Track3);
        void Reset();
        /// <summary>
        /// The server disposes the Binary as soon as this call returns, so an implementation must
        /// not keep it for later.
        /// </summary>
        void SaveSignature(RemObjects.SDK.Types.Binary Signature);
        void SendKeys(string Keys);
    }

    /// <summary>
    /// The events the service pushes to the kiosks. KioskEventSink_EventSinkInvoker hands them to a
    /// kiosk's handlers; KioskEventSink_EventSinkProxy sends them from the server.
    /// </summary>
    public interface IKioskEventSink {
        void OnStationReset();
        void OnStringPrompt(string Caption, string DefaultValue);
        void OnNumberPrompt(string Caption, string DefaultValue);
        /// <summary>
        /// KioskClient treats a null Items array as an empty list.
        /// </summary>
        void OnGallery(string Caption, Unattended.GalleryItem[] Items);
        /// <summary>
        /// Buttons use MenuItem, the same type as OnMenu's items.
        /// </summary>
        void OnMessageDialog(string Caption, string Text, Unattended.MenuItem[] Buttons);
        void OnIdle(string Caption);
        void OnConfirm(string Caption, Unattended.ListItem[] Items);
        void OnSignature(string Caption);
        /// <summary>
        /// The weight travels as text, not as a number.
        /// </summary>
        void OnWeightChange(string Weight);
        void OnMenu(Unattended.MenuItem[] Items);
        void OnList(string Caption, Unattended.ListItem[] Items);
        void OnKeys(string Keys);
    }

    /// <summary>
    /// The server-side dispatcher for kiosk calls. Each Invoke method reads the arguments by name in
    /// the order the proxy writes them, calls the service and writes its answer as "Result".
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class KioskService_Invoker {

        // --------------- CompleteStep ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_CompleteStep(RemObjects.SDK.IROService ___instance, RemObjects.SDK.IMessage ___message) {
            // Read by the name "Entry"; a value written under any other name would not be found.
            string Entry = ___message.ReadAnsiString("Entry");
            ((IKioskService)(___instance)).CompleteStep(Entry);
        }

        // --------------- Confirmed ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_Confirmed(RemObjects.SDK.IROService ___instance, RemObjects.SDK.IMessage ___message) {
            ((IKioskService)(___instance)).Confirmed();
        }

        // --------------- GetStationList ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_GetStationList(RemObjects.SDK.IROService ___instance, RemObjects.SDK.IMessage ___message) {
            // There are no arguments to read. The string array is written under "Result" with the
            // AnsiString format, the same format this file uses for single strings.
            string[] ___result = ((IKioskService)(___instance)).GetStationList();
            ___message.Write("Result", ___result, typeof(string[]), StreamingFormat.AnsiString);
        }

        // --------------- Login ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_Login(RemObjects.SDK.IROService ___instance, RemObjects.SDK.IMessage ___message) {
            string Station = ___message.ReadAnsiString("Station");
            bool ___result = ((IKioskService)(___instance)).Login(Station);
            // Written under "Result", the name from which the calling side reads the answer.
            ___message.WriteBoolean("Result", ___result);
        }

        // --------------- LogOut ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_LogOut(RemObjects.SDK.IROService ___instance, RemObjects.SDK.IMessage ___message) {
            ((IKioskService)(___instance)).LogOut();
        }

        // --------------- Ping ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_Ping(RemObjects.SDK.IROService ___instance, RemObjects.SDK.IMessage ___message) {
            // Ping's answer goes back the same way as Login's.
            bool ___result = ((IKioskService)(___instance)).Ping();
            ___message.WriteBoolean("Result", ___result);
        }

        // --------------- ProcessCreditCard ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_ProcessCreditCard(RemObjects.SDK.IROService ___instance, RemObjects.SDK.IMessage ___message) {
            // The three tracks are read by name, each as an Ansi string, and passed on in
            // parameter order.
            string Track1 = ___message.ReadAnsiString("Track1");
            string Track2 = ___message.ReadAnsiString("Track2");
            string Track3 = ___message.ReadAnsiString("Track3");
            ((IKioskService)(___instance)).ProcessCreditCard(Track1, Track2, Track3);
        }

        // --------------- Reset ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_Reset(RemObjects.SDK.IROService ___instance, RemObjects.SDK.IMessage ___message) {
            ((IKioskService)(___instance)).Reset();
        }

        // --------------- SaveSignature ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_SaveSignature(RemObjects.SDK.IROService ___instance, RemObjects.SDK.IMessage ___message) {
            // The signature stream is released once the service has read it.
            RemObjects.SDK.ObjectDisposer ___disposer = new RemObjects.SDK.ObjectDisposer(1);
            try {
                // The Binary is read with the default format, unlike the strings, which use the
                // Ansi string calls.
                RemObjects.SDK.Types.Binary Signature = ((RemObjects.SDK.Types.Binary)(___message.Read("Signature", typeof(RemObjects.SDK.Types.Binary), StreamingFormat.Default)));
                // Added right after the read, so the finally block disposes the signature even
                // when SaveSignature throws. If the read itself throws, nothing has been added and
                // there is nothing to dispose.
                ___disposer.Add(Signature);
                ((IKioskService)(___instance)).SaveSignature(Signature);
            }
            finally {
                // Runs whether the call returns or throws, which ends the Binary's life at the end
                // of this method.
                ___disposer.Dispose();
            }
        }

        // --------------- SendKeys ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_SendKeys(RemObjects.SDK.IROService ___instance, RemObjects.SDK.IMessage ___message) {
            // Read as one Ansi string, spaces included.
            string Keys = ___message.ReadAnsiString("Keys");
            ((IKioskService)(___instance)).SendKeys(Keys);
        }
    }

    /// <summary>
    /// Builds a KioskService for each call.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class KioskService_Activator : ITypeActivator {
        public object CreateInstance() {
            // A fresh object for each call means fields set on a KioskService do not carry over to
            // the next call.
            return new KioskService();
        }
    }

    /// <summary>
    /// The server side of the kiosk events. Each method writes the values by name in the order the
    /// invoker reads them and sends the event to the kiosks its sink was made for.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class KioskEventSink_EventSinkProxy : EventSinkProxy, IKioskEventSink {
        /// <summary>
        /// Each event's message is named after the event; this one carries no values.
        /// </summary>
        public virtual void OnStationReset() {
            RemObjects.SDK.IMessage ___message = this.___GetMessage("OnStationReset");
            this.___Send(___message);
        }
        /// <summary>
        /// Caption is written before DefaultValue, following the parameter order.
        /// </summary>
        public virtual void OnStringPrompt(string Caption, string DefaultValue) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage("OnStringPrompt");
            ___message.WriteAnsiString("Caption", Caption);
            ___message.WriteAnsiString("DefaultValue", DefaultValue);
            this.___Send(___message);
        }
        public virtual void OnNumberPrompt(string Caption, string DefaultValue) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage("OnNumberPrompt");
            ___message.WriteAnsiString("Caption", Caption);
            ___message.WriteAnsiString("DefaultValue", DefaultValue);
            this.___Send(___message);
        }
        /// <summary>
        /// Arrays go through Write with their element type and the default format, while plain
        /// strings use WriteAnsiString.
        /// </summary>
        public virtual void OnGallery(string Caption, Unattended.GalleryItem[] Items) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage("OnGallery");
            ___message.WriteAnsiString("Caption", Caption);
            ___message.Write("Items", Items, typeof(Unattended.GalleryItem[]), StreamingFormat.Default);
            this.___Send(___message);
        }
        public virtual void OnMessageDialog(string Caption, string Text, Unattended.MenuItem[] Buttons) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage("OnMessageDialog");
            ___message.WriteAnsiString("Caption", Caption);
            ___message.WriteAnsiString("Text", Text);
            ___message.Write("Buttons", Buttons, typeof(Unattended.MenuItem[]), StreamingFormat.Default);
            this.___Send(___message);
        }
        public virtual void OnIdle(string Caption) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage("OnIdle");
            ___message.WriteAnsiString("Caption", Caption);
            this.___Send(___message);
        }
        public virtual void OnConfirm(string Caption, Unattended.ListItem[] Items) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage("OnConfirm");
            ___message.WriteAnsiString("Caption", Caption);
            ___message.Write("Items", Items, typeof(Unattended.ListItem[]), StreamingFormat.Default);
            this.___Send(___message);
        }
        public virtual void OnSignature(string Caption) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage("OnSignature");
            ___message.WriteAnsiString("Caption", Caption);
            this.___Send(___message);
        }
        public virtual void OnWeightChange(string Weight) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage("OnWeightChange");
            ___message.WriteAnsiString("Weight", Weight);
            this.___Send(___message);
        }
        /// <summary>
        /// The only event without a Caption; it carries just its items.
        /// </summary>
        public virtual void OnMenu(Unattended.MenuItem[] Items) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage("OnMenu");
            ___message.Write("Items", Items, typeof(Unattended.MenuItem[]), StreamingFormat.Default);
            this.___Send(___message);
        }
        public virtual void OnList(string Caption, Unattended.ListItem[] Items) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage("OnList");
            ___message.WriteAnsiString("Caption", Caption);
            ___message.Write("Items", Items, typeof(Unattended.ListItem[]), StreamingFormat.Default);
            this.___Send(___message);
        }
        /// <summary>
        /// The key text is sent as one Ansi string.
        /// </summary>
        public virtual void OnKeys(string Keys) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage("OnKeys");
            ___message.WriteAnsiString("Keys", Keys);
            this.___Send(___message);
        }
    }
}
