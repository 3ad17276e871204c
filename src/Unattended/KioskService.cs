/*
 * Defines the messages and records a kiosk client uses to talk to the Unattended service through
 * RemObjects SDK. Three record types, GalleryItem, ListItem and MenuItem, carry ANSI-string
 * captions and values, and two of them also carry an image. Each record has an activator that the
 * SDK calls to create an empty instance before ReadComplex fills it. Events from the server reach
 * the client as messages: KioskEventSink_EventSinkInvoker decodes each one by parameter name and
 * passes the values to every registered IKioskEventSink handler. Calls in the other direction go
 * through KioskService_Proxy, which builds, sends and reads one request message per method.
 * CoKioskService creates those proxies.
 */
using System;
using RemObjects.SDK;
using RemObjects.SDK.Types;
using RemObjects.SDK.Server;

namespace Unattended {

    /// <summary>
    /// A gallery entry with two ANSI strings and a binary image, sent in arrays by the OnGallery
    /// event. The Remotable attribute names GalleryItem_Activator as the factory the SDK uses to
    /// create instances while reading a stream.
    /// </summary>
    [System.Serializable()]
    [Remotable(ActivatorClass = typeof(GalleryItem_Activator))]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class GalleryItem : ComplexType {
        /// <summary>
        /// Backing field for Caption. ReadComplex assigns through the property rather than this
        /// field, so decoding a record also raises change notifications.
        /// </summary>
        private string ___Caption;
        /// <summary>
        /// StreamAs AnsiString matches the ReadAnsiString and WriteAnsiString calls used for this
        /// property in ReadComplex and WriteComplex.
        /// </summary>
        [StreamAs(StreamingFormat.AnsiString)]
        public virtual string Caption {
            get {
                return ___Caption;
            }
            // The setter stores the value and then raises PropertyChanged. It does not compare the
            // new value with the old one, so assigning the same string still notifies.
            set {
                ___Caption = value;
                this.TriggerPropertyChanged("Caption");
            }
        }
        private string ___Value;
        [StreamAs(StreamingFormat.AnsiString)]
        public virtual string Value {
            get {
                return ___Value;
            }
            set {
                ___Value = value;
                this.TriggerPropertyChanged("Value");
            }
        }
        /// <summary>
        /// Image bytes held as an SDK Binary and streamed in the default format, not as a string
        /// like the other two fields.
        /// </summary>
        private RemObjects.SDK.Types.Binary ___Image;
        public virtual RemObjects.SDK.Types.Binary Image {
            get {
                return ___Image;
            }
            set {
                ___Image = value;
                this.TriggerPropertyChanged("Image");
            }
        }
        /// <summary>
        /// Reads the fields in the order WriteComplex writes them. With RecordStrictOrder the order
        /// is declaration order: Caption, Value, Image. Otherwise it is alphabetical: Caption,
        /// Image, Value. In a positional binary stream, reading in any other order would put the
        /// image bytes into Value or the reverse.
        /// </summary>
        public override void ReadComplex(RemObjects.SDK.Serializer serializer) {
            if (serializer.RecordStrictOrder) {
                this.Caption = serializer.ReadAnsiString("Caption");
                this.Value = serializer.ReadAnsiString("Value");
                // Read returns object, so the result is cast back to Binary.
                this.Image = ((RemObjects.SDK.Types.Binary)(serializer.Read("Image", typeof(RemObjects.SDK.Types.Binary), StreamingFormat.Default)));
            }
            else {
                this.Caption = serializer.ReadAnsiString("Caption");
                this.Image = ((RemObjects.SDK.Types.Binary)(serializer.Read("Image", typeof(RemObjects.SDK.Types.Binary), StreamingFormat.Default)));
                this.Value = serializer.ReadAnsiString("Value");
            }
        }
        /// <summary>
        /// Mirrors ReadComplex field for field. A change to either order must be made to both, and
        /// to the peer at the other end, or every later field of the record decodes into the wrong
        /// property.
        /// </summary>
        public override void WriteComplex(RemObjects.SDK.Serializer serializer) {
            if (serializer.RecordStrictOrder) {
                serializer.WriteAnsiString("Caption", this.Caption);
                serializer.WriteAnsiString("Value", this.Value);
                serializer.Write("Image", this.Image, typeof(RemObjects.SDK.Types.Binary), StreamingFormat.Default);
            }
            else {
                serializer.WriteAnsiString("Caption", this.Caption);
                serializer.Write("Image", this.Image, typeof(RemObjects.SDK.Types.Binary), StreamingFormat.Default);
                serializer.WriteAnsiString("Value", this.Value);
            }
        }
    }

    /// <summary>
    /// Factory that the SDK reaches through the Remotable attribute on GalleryItem. It gives a
    /// blank instance whose properties stay null until ReadComplex fills them.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class GalleryItem_Activator : ITypeActivator {
        public object CreateInstance() {
            return new GalleryItem();
        }
    }

    /// <summary>
    /// A text-only entry, a caption and a value as ANSI strings, sent in arrays by the OnList and
    /// OnConfirm events.
    /// </summary>
    [System.Serializable()]
    [Remotable(ActivatorClass = typeof(ListItem_Activator))]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class ListItem : ComplexType {
        private string ___Caption;
        [StreamAs(StreamingFormat.AnsiString)]
        public virtual string Caption {
            get {
                return ___Caption;
            }
            set {
                ___Caption = value;
                this.TriggerPropertyChanged("Caption");
            }
        }
        private string ___Value;
        [StreamAs(StreamingFormat.AnsiString)]
        public virtual string Value {
            get {
                return ___Value;
            }
            set {
                ___Value = value;
                this.TriggerPropertyChanged("Value");
            }
        }
        /// <summary>
        /// Both branches read the same order because Caption before Value is both the declaration
        /// order and the alphabetical order. Adding a field that sorts between them would make the
        /// branches differ, as they do in GalleryItem.
        /// </summary>
        public override void ReadComplex(RemObjects.SDK.Serializer serializer) {
            if (serializer.RecordStrictOrder) {
                this.Caption = serializer.ReadAnsiString("Caption");
                this.Value = serializer.ReadAnsiString("Value");
            }
            else {
                this.Caption = serializer.ReadAnsiString("Caption");
                this.Value = serializer.ReadAnsiString("Value");
            }
        }
        /// <summary>
        /// Same order in both branches, for the same reason as in ReadComplex.
        /// </summary>
        public override void WriteComplex(RemObjects.SDK.Serializer serializer) {
            if (serializer.RecordStrictOrder) {
                serializer.WriteAnsiString("Caption", this.Caption);
                serializer.WriteAnsiString("Value", this.Value);
            }
            else {
                serializer.WriteAnsiString("Caption", this.Caption);
                serializer.WriteAnsiString("Value", this.Value);
            }
        }
    }

    /// <summary>
    /// Gives the SDK a new, empty ListItem on each call, for ReadComplex to fill.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class ListItem_Activator : ITypeActivator {
        public object CreateInstance() {
            return new ListItem();
        }
    }

    /// <summary>
    /// Has the same three fields and the same stream layout as GalleryItem. It is used for the
    /// items of OnMenu and for the buttons of OnMessageDialog.
    /// </summary>
    [System.Serializable()]
    [Remotable(ActivatorClass = typeof(MenuItem_Activator))]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class MenuItem : ComplexType {
        private string ___Caption;
        [StreamAs(StreamingFormat.AnsiString)]
        public virtual string Caption {
            get {
                return ___Caption;
            }
            set {
                ___Caption = value;
                this.TriggerPropertyChanged("Caption");
            }
        }
        private string ___Value;
        [StreamAs(StreamingFormat.AnsiString)]
        public virtual string Value {
            get {
                return ___Value;
            }
            set {
                ___Value = value;
                this.TriggerPropertyChanged("Value");
            }
        }
        private RemObjects.SDK.Types.Binary ___Image;
        public virtual RemObjects.SDK.Types.Binary Image {
            get {
                return ___Image;
            }
            set {
                ___Image = value;
                this.TriggerPropertyChanged("Image");
            }
        }
        /// <summary>
        /// Same order rules as GalleryItem.ReadComplex: strict order is Caption, Value, Image, and
        /// non-strict order is Caption, Image, Value.
        /// </summary>
        public override void ReadComplex(RemObjects.SDK.Serializer serializer) {
            if (serializer.RecordStrictOrder) {
                this.Caption = serializer.ReadAnsiString("Caption");
                this.Value = serializer.ReadAnsiString("Value");
                this.Image = ((RemObjects.SDK.Types.Binary)(serializer.Read("Image", typeof(RemObjects.SDK.Types.Binary), StreamingFormat.Default)));
            }
            else {
                this.Caption = serializer.ReadAnsiString("Caption");
                this.Image = ((RemObjects.SDK.Types.Binary)(serializer.Read("Image", typeof(RemObjects.SDK.Types.Binary), StreamingFormat.Default)));
                this.Value = serializer.ReadAnsiString("Value");
            }
        }
        /// <summary>
        /// Must stay in step with ReadComplex above.
        /// </summary>
        public override void WriteComplex(RemObjects.SDK.Serializer serializer) {
            if (serializer.RecordStrictOrder) {
                serializer.WriteAnsiString("Caption", this.Caption);
                serializer.WriteAnsiString("Value", this.Value);
                serializer.Write("Image", this.Image, typeof(RemObjects.SDK.Types.Binary), StreamingFormat.Default);
            }
            else {
                serializer.WriteAnsiString("Caption", this.Caption);
                serializer.Write("Image", this.Image, typeof(RemObjects.SDK.Types.Binary), StreamingFormat.Default);
                serializer.WriteAnsiString("Value", this.Value);
            }
        }
    }

    /// <summary>
    /// Gives the SDK a new, empty MenuItem on each call.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class MenuItem_Activator : ITypeActivator {
        public object CreateInstance() {
            return new MenuItem();
        }
    }

    /// <summary>
    /// Turns each incoming event message into calls on the client's handlers. Each static Invoke_
    /// method reads the event's parameters from the message by name, in the order the server wrote
    /// them. It then calls the matching interface method on every handler in index order, passing
    /// the same decoded values to each. There is no catch, so a handler that throws stops the
    /// remaining handlers for that event.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class KioskEventSink_EventSinkInvoker : EventSinkInvoker {

        // --------------- OnStationReset ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_OnStationReset(RemObjects.SDK.IROEventSinkHandlers ___handlers, RemObjects.SDK.IMessage ___message) {
            // This event has no parameters, so the message is not read and each handler is simply
            // notified.
            for (int i = 0; (i < ___handlers.Count); i++) {
                ((IKioskEventSink)(___handlers[i])).OnStationReset();
            }
        }

        // --------------- OnStringPrompt ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_OnStringPrompt(RemObjects.SDK.IROEventSinkHandlers ___handlers, RemObjects.SDK.IMessage ___message) {
            // Caption is read before DefaultValue, matching the order in which they were written.
            string Caption = ___message.ReadAnsiString("Caption");
            string DefaultValue = ___message.ReadAnsiString("DefaultValue");
            for (int i = 0; (i < ___handlers.Count); i++) {
                ((IKioskEventSink)(___handlers[i])).OnStringPrompt(Caption, DefaultValue);
            }
        }

        // --------------- OnNumberPrompt ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_OnNumberPrompt(RemObjects.SDK.IROEventSinkHandlers ___handlers, RemObjects.SDK.IMessage ___message) {
            // Same layout as OnStringPrompt. DefaultValue arrives as an ANSI string even for a
            // number prompt, so a handler must parse it itself.
            string Caption = ___message.ReadAnsiString("Caption");
            string DefaultValue = ___message.ReadAnsiString("DefaultValue");
            for (int i = 0; (i < ___handlers.Count); i++) {
                ((IKioskEventSink)(___handlers[i])).OnNumberPrompt(Caption, DefaultValue);
            }
        }

        // --------------- OnGallery ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_OnGallery(RemObjects.SDK.IROEventSinkHandlers ___handlers, RemObjects.SDK.IMessage ___message) {
            // The disposer holds the decoded array, and the finally block disposes it after every
            // handler has returned or one has thrown. Handlers should copy anything from Items
            // they need to keep after the call.
            RemObjects.SDK.ObjectDisposer ___disposer = new RemObjects.SDK.ObjectDisposer(1);
            try {
                string Caption = ___message.ReadAnsiString("Caption");
                Unattended.GalleryItem[] Items = ((Unattended.GalleryItem[])(___message.Read("Items", typeof(Unattended.GalleryItem[]), StreamingFormat.Default)));
                // The array is registered only after a successful read. If reading throws, nothing
                // has been added and Dispose has nothing of this call's to release.
                ___disposer.Add(Items);
                // Every handler receives the same array instance, so a change one handler makes to
                // it is seen by the next.
                for (int i = 0; (i < ___handlers.Count); i++) {
                    ((IKioskEventSink)(___handlers[i])).OnGallery(Caption, Items);
                }
            }
            finally {
                ___disposer.Dispose();
            }
        }

        // --------------- OnMessageDialog ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_OnMessageDialog(RemObjects.SDK.IROEventSinkHandlers ___handlers, RemObjects.SDK.IMessage ___message) {
            // Reads Caption, Text, then the button array, in that order.
            RemObjects.SDK.ObjectDisposer ___disposer = new RemObjects.SDK.ObjectDisposer(1);
            try {
                string Caption = ___message.ReadAnsiString("Caption");
                string Text = ___message.ReadAnsiString("Text");
                // Buttons are MenuItem records, so each button has a caption, a value and an
                // image.
                Unattended.MenuItem[] Buttons = ((Unattended.MenuItem[])(___message.Read("Buttons", typeof(Unattended.MenuItem[]), StreamingFormat.Default)));
                ___disposer.Add(Buttons);
                for (int i = 0; (i < ___handlers.Count); i++) {
                    ((IKioskEventSink)(___handlers[i])).OnMessageDialog(Caption, Text, Buttons);
                }
            }
            finally {
                ___disposer.Dispose();
            }
        }

        // --------------- OnIdle ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_OnIdle(RemObjects.SDK.IROEventSinkHandlers ___handlers, RemObjects.SDK.IMessage ___message) {
            // A single ANSI-string parameter, passed unchanged to each handler.
            string Caption = ___message.ReadAnsiString("Caption");
            for (int i = 0; (i < ___handlers.Count); i++) {
                ((IKioskEventSink)(___handlers[i])).OnIdle(Caption);
            }
        }

        // --------------- OnConfirm ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_OnConfirm(RemObjects.SDK.IROEventSinkHandlers ___handlers, RemObjects.SDK.IMessage ___message) {
            // Same pattern as OnGallery but with ListItem entries: the caption comes first, then
            // the array, which is disposed after all handlers return.
            RemObjects.SDK.ObjectDisposer ___disposer = new RemObjects.SDK.ObjectDisposer(1);
            try {
                string Caption = ___message.ReadAnsiString("Caption");
                Unattended.ListItem[] Items = ((Unattended.ListItem[])(___message.Read("Items", typeof(Unattended.ListItem[]), StreamingFormat.Default)));
                ___disposer.Add(Items);
                for (int i = 0; (i < ___handlers.Count); i++) {
                    ((IKioskEventSink)(___handlers[i])).OnConfirm(Caption, Items);
                }
            }
            finally {
                ___disposer.Dispose();
            }
        }

        // --------------- OnSignature ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_OnSignature(RemObjects.SDK.IROEventSinkHandlers ___handlers, RemObjects.SDK.IMessage ___message) {
            // Only a caption is sent. The signature itself comes back through the proxy's
            // SaveSignature.
            string Caption = ___message.ReadAnsiString("Caption");
            for (int i = 0; (i < ___handlers.Count); i++) {
                ((IKioskEventSink)(___handlers[i])).OnSignature(Caption);
            }
        }

        // --------------- OnWeightChange ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_OnWeightChange(RemObjects.SDK.IROEventSinkHandlers ___handlers, RemObjects.SDK.IMessage ___message) {
            // The weight arrives as preformatted text, such as "13 lb" as built by the server's
            // polling loop, so handlers display it rather than do arithmetic on it.
            string Weight = ___message.ReadAnsiString("Weight");
            for (int i = 0; (i < ___handlers.Count); i++) {
                ((IKioskEventSink)(___handlers[i])).OnWeightChange(Weight);
            }
        }

        // --------------- OnMenu ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_OnMenu(RemObjects.SDK.IROEventSinkHandlers ___handlers, RemObjects.SDK.IMessage ___message) {
            RemObjects.SDK.ObjectDisposer ___disposer = new RemObjects.SDK.ObjectDisposer(1);
            try {
                // The menu event has no caption. Items is its only parameter and is disposed after
                // all handlers return.
                Unattended.MenuItem[] Items = ((Unattended.MenuItem[])(___message.Read("Items", typeof(Unattended.MenuItem[]), StreamingFormat.Default)));
                ___disposer.Add(Items);
                for (int i = 0; (i < ___handlers.Count); i++) {
                    ((IKioskEventSink)(___handlers[i])).OnMenu(Items);
                }
            }
            finally {
                ___disposer.Dispose();
            }
        }

        // --------------- OnList ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_OnList(RemObjects.SDK.IROEventSinkHandlers ___handlers, RemObjects.SDK.IMessage ___message) {
            // Same layout as OnConfirm: a caption, then a ListItem array that is disposed in the
            // finally block.
            RemObjects.SDK.ObjectDisposer ___disposer = new RemObjects.SDK.ObjectDisposer(1);
            try {
                string Caption = ___message.ReadAnsiString("Caption");
                Unattended.ListItem[] Items = ((Unattended.ListItem[])(___message.Read("Items", typeof(Unattended.ListItem[]), StreamingFormat.Default)));
                ___disposer.Add(Items);
                for (int i = 0; (i < ___handlers.Count); i++) {
                    ((IKioskEventSink)(___handlers[i])).OnList(Caption, Items);
                }
            }
            finally {
                ___disposer.Dispose();
            }
        }

        // --------------- OnKeys ---------------

        [System.Reflection.Obfuscation(Exclude = true)]
        public static void Invoke_OnKeys(RemObjects.SDK.IROEventSinkHandlers ___handlers, RemObjects.SDK.IMessage ___message) {
            // Keys is one ANSI string and is passed through unchanged.
            string Keys = ___message.ReadAnsiString("Keys");
            for (int i = 0; (i < ___handlers.Count); i++) {
                ((IKioskEventSink)(___handlers[i])).OnKeys(Keys);
            }
        }
    }

    /// <summary>
    /// Client-side implementation of IKioskService. Every method runs the same sequence on a
    /// message obtained from the base class. It initializes a request that names the library
    /// "Unattended", the active interface and the method, then writes the arguments by name,
    /// finalizes the message and dispatches it over the channel. It then reads any "Result" from
    /// the same message, which by then holds the reply. The finally block returns the message with
    /// ___ClearMessage even when Dispatch throws.
    /// </summary>
    public class KioskService_Proxy : Proxy, IKioskService {
        /// <summary>
        /// The constructors only forward to the base class. A message and channel pair, a remote
        /// service component, or a URI or URL string are alternative ways to supply the transport.
        /// </summary>
        public KioskService_Proxy(RemObjects.SDK.IMessage message, RemObjects.SDK.IClientChannel clientChannel) : 
                base(message, clientChannel) {
        }
        public KioskService_Proxy(RemObjects.SDK.IMessage message, RemObjects.SDK.IClientChannel clientChannel, string interfaceName) : 
                base(message, clientChannel, interfaceName) {
        }
        public KioskService_Proxy(RemObjects.SDK.IRemoteService remoteService) : 
                base(remoteService) {
        }
        public KioskService_Proxy(RemObjects.SDK.IRemoteService remoteService, string interfaceName) : 
                base(remoteService, interfaceName) {
        }
        public KioskService_Proxy(System.Uri uri) : 
                base(uri) {
        }
        public KioskService_Proxy(string url) : 
                base(url) {
        }
        /// <summary>
        /// Fixed interface name for this proxy. Requests are addressed with ActiveInterfaceName,
        /// which the base class supplies.
        /// </summary>
        public override string InterfaceName {
            get {
                return "KioskService";
            }
        }
        /// <summary>
        /// Sends Entry and reads nothing back, so the call reports failure only by an exception
        /// from Dispatch.
        /// </summary>
        public virtual void CompleteStep(string Entry) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage();
            try {
                // The method name string must match the server's operation exactly, because it is
                // sent as text in the request.
                ___message.InitializeRequestMessage(this.ClientChannel, "Unattended", this.ActiveInterfaceName, "CompleteStep");
                ___message.WriteAnsiString("Entry", Entry);
                // Must come after the last argument is written and before Dispatch.
                ___message.FinalizeMessage();
                // Dispatch sends the request and waits for the reply, which later methods read
                // back from this same message object.
                this.ClientChannel.Dispatch(___message);
            }
            finally {
                // Runs whether or not Dispatch succeeded, so the proxy gets the message back for
                // its next call.
                this.___ClearMessage(___message);
            }
        }
        public virtual void Confirmed() {
            RemObjects.SDK.IMessage ___message = this.___GetMessage();
            try {
                ___message.InitializeRequestMessage(this.ClientChannel, "Unattended", this.ActiveInterfaceName, "Confirmed");
                ___message.FinalizeMessage();
                this.ClientChannel.Dispatch(___message);
            }
            finally {
                this.___ClearMessage(___message);
            }
        }
        /// <summary>
        /// Returns the server's station names. Login expects one of these as its argument.
        /// </summary>
        public virtual string[] GetStationList() {
            RemObjects.SDK.IMessage ___message = this.___GetMessage();
            try {
                ___message.InitializeRequestMessage(this.ClientChannel, "Unattended", this.ActiveInterfaceName, "GetStationList");
                ___message.FinalizeMessage();
                this.ClientChannel.Dispatch(___message);
                // Result is read as a string array with ANSI-string elements. The return value is
                // taken before the finally block clears the message.
                return ((string[])(___message.Read("Result", typeof(string[]), StreamingFormat.AnsiString)));
            }
            finally {
                this.___ClearMessage(___message);
            }
        }
        /// <summary>
        /// Sends the station name and returns the Boolean the server writes under "Result".
        /// </summary>
        public virtual bool Login(string Station) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage();
            try {
                ___message.InitializeRequestMessage(this.ClientChannel, "Unattended", this.ActiveInterfaceName, "Login");
                ___message.WriteAnsiString("Station", Station);
                ___message.FinalizeMessage();
                this.ClientChannel.Dispatch(___message);
                // Reading "Result" must happen after Dispatch, since only the reply contains it.
                return ___message.ReadBoolean("Result");
            }
            finally {
                this.___ClearMessage(___message);
            }
        }
        public virtual void LogOut() {
            RemObjects.SDK.IMessage ___message = this.___GetMessage();
            try {
                ___message.InitializeRequestMessage(this.ClientChannel, "Unattended", this.ActiveInterfaceName, "LogOut");
                ___message.FinalizeMessage();
                this.ClientChannel.Dispatch(___message);
            }
            finally {
                this.___ClearMessage(___message);
            }
        }
        /// <summary>
        /// Returns the server's Boolean Result. There is no catch, so a failed Dispatch propagates
        /// as an exception rather than returning false.
        /// </summary>
        public virtual bool Ping() {
            RemObjects.SDK.IMessage ___message = this.___GetMessage();
            try {
                ___message.InitializeRequestMessage(this.ClientChannel, "Unattended", this.ActiveInterfaceName, "Ping");
                ___message.FinalizeMessage();
                this.ClientChannel.Dispatch(___message);
                return ___message.ReadBoolean("Result");
            }
            finally {
                this.___ClearMessage(___message);
            }
        }
        /// <summary>
        /// Writes the three track strings as ANSI strings in the order Track1, Track2, Track3. Null
        /// or empty tracks are sent as they are, with no checks here.
        /// </summary>
        public virtual void ProcessCreditCard(string Track1, string Track2, string Track3) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage();
            try {
                ___message.InitializeRequestMessage(this.ClientChannel, "Unattended", this.ActiveInterfaceName, "ProcessCreditCard");
                ___message.WriteAnsiString("Track1", Track1);
                ___message.WriteAnsiString("Track2", Track2);
                ___message.WriteAnsiString("Track3", Track3);
                ___message.FinalizeMessage();
                this.ClientChannel.Dispatch(___message);
            }
            finally {
                this.___ClearMessage(___message);
            }
        }
        public virtual void Reset() {
            RemObjects.SDK.IMessage ___message = this.___GetMessage();
            try {
                ___message.InitializeRequestMessage(this.ClientChannel, "Unattended", this.ActiveInterfaceName, "Reset");
                ___message.FinalizeMessage();
                this.ClientChannel.Dispatch(___message);
            }
            finally {
                this.___ClearMessage(___message);
            }
        }
        /// <summary>
        /// The signature is sent as a Binary in the default format, unlike the string arguments of
        /// the other methods.
        /// </summary>
        public virtual void SaveSignature(RemObjects.SDK.Types.Binary Signature) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage();
            try {
                ___message.InitializeRequestMessage(this.ClientChannel, "Unattended", this.ActiveInterfaceName, "SaveSignature");
                ___message.Write("Signature", Signature, typeof(RemObjects.SDK.Types.Binary), StreamingFormat.Default);
                ___message.FinalizeMessage();
                this.ClientChannel.Dispatch(___message);
            }
            finally {
                this.___ClearMessage(___message);
            }
        }
        /// <summary>
        /// Keys is sent as one ANSI string, with no reply read.
        /// </summary>
        public virtual void SendKeys(string Keys) {
            RemObjects.SDK.IMessage ___message = this.___GetMessage();
            try {
                ___message.InitializeRequestMessage(this.ClientChannel, "Unattended", this.ActiveInterfaceName, "SendKeys");
                ___message.WriteAnsiString("Keys", Keys);
                ___message.FinalizeMessage();
                this.ClientChannel.Dispatch(___message);
            }
            finally {
                this.___ClearMessage(___message);
            }
        }
    }

    /// <summary>
    /// Returns the proxy typed as IKioskService so callers depend only on the interface. No
    /// overload takes an interface name; to use one, construct KioskService_Proxy directly.
    /// </summary>
    public class CoKioskService {
        public static IKioskService Create(RemObjects.SDK.IMessage message, RemObjects.SDK.IClientChannel clientChannel) {
            return new KioskService_Proxy(message, clientChannel);
        }
        public static IKioskService Create(RemObjects.SDK.IRemoteService remoteService) {
            return new KioskService_Proxy(remoteService);
        }
        public static IKioskService Create(System.Uri uri) {
            return new KioskService_Proxy(uri);
        }
        public static IKioskService Create(string url) {
            return new KioskService_Proxy(url);
        }
    }
}
