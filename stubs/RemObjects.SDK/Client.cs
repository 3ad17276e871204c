// Stand-in for the RemObjects SDK, which no package registry serves. Own code, written from this
// program's callers: the client side (proxies and a TCP client channel that also receives the
// events the server pushes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace RemObjects.SDK
{
    public interface IChannel
    {
    }

    public interface IClientChannel : IChannel
    {
        void Dispatch(IMessage message);
        IClientAsyncResult AsyncDispatch(IMessage message, AsyncCallback callback, object state);
    }

    public interface IClientAsyncResult : IAsyncResult
    {
        IMessage Message { get; }
    }

    /// <summary>A component that holds the message and channel a proxy is built from.</summary>
    public interface IRemoteService
    {
        IMessage Message { get; }
        IClientChannel Channel { get; }
    }

    public interface IROService
    {
    }

    public interface IROService_Async
    {
    }

    public interface IROEventSinkHandlers
    {
        int Count { get; }
        object this[int index] { get; }
    }

    /// <summary>Base of the generated classes whose static Invoke_ methods hand events to handlers.</summary>
    public abstract class EventSinkInvoker
    {
    }

    /// <summary>
    /// Base of the generated proxies. Each call takes a fresh message of the kind it was given, so
    /// calls in flight at once do not share one.
    /// </summary>
    public class Proxy : IROService
    {
        private readonly IMessage message;
        private readonly IClientChannel clientChannel;
        private readonly string overrideInterfaceName;

        public Proxy(IMessage message, IClientChannel clientChannel) : this(message, clientChannel, null) { }

        public Proxy(IMessage message, IClientChannel clientChannel, string interfaceName)
        {
            this.message = message;
            this.clientChannel = clientChannel;
            overrideInterfaceName = interfaceName;
        }

        public Proxy(IRemoteService remoteService) : this(remoteService.Message, remoteService.Channel, null) { }

        public Proxy(IRemoteService remoteService, string interfaceName) : this(remoteService.Message, remoteService.Channel, interfaceName) { }

        /// <summary>supertcp://host:port/bin: a binary message over a TCP client channel.</summary>
        public Proxy(Uri uri) : this(new BinMessage(), new SuperTcpClientChannel(uri)) { }

        public Proxy(string url) : this(new Uri(url)) { }

        public IClientChannel ClientChannel { get { return clientChannel; } }

        public virtual string InterfaceName { get { return __GetInterfaceName(); } }

        public string ActiveInterfaceName { get { return overrideInterfaceName ?? InterfaceName; } }

        protected IClientChannel __ClientChannel { get { return clientChannel; } }

        protected virtual string __GetInterfaceName() { return null; }

        protected string __GetActiveInterfaceName() { return ActiveInterfaceName; }

        protected IMessage ___GetMessage()
        {
            Message template = message as Message;
            return template != null ? template.CreateNew() : message;
        }

        protected void ___ClearMessage(IMessage message) { message.Clear(); }

        protected IMessage __GetMessage() { return ___GetMessage(); }
    }

    public class AsyncProxy : Proxy
    {
        public AsyncProxy(IMessage message, IClientChannel clientChannel) : base(message, clientChannel) { }
        public AsyncProxy(IMessage message, IClientChannel clientChannel, string interfaceName) : base(message, clientChannel, interfaceName) { }
        public AsyncProxy(IRemoteService remoteService) : base(remoteService) { }
        public AsyncProxy(IRemoteService remoteService, string interfaceName) : base(remoteService, interfaceName) { }
    }

    /// <summary>
    /// A client over one TCP connection, opened at the first call and again after it drops. Every
    /// request carries ClientID, which the server keys the session by. Events pushed by the server
    /// go to the handlers registered for their sink interface, through the generated
    /// [Name]_EventSinkInvoker beside the interface I[Name].
    /// </summary>
    public class SuperTcpClientChannel : IClientChannel, IDisposable
    {
        private readonly object sync = new object();
        private readonly Dictionary<int, ClientAsyncResult> pending = new Dictionary<int, ClientAsyncResult>();
        private readonly Dictionary<string, List<object>> handlers = new Dictionary<string, List<object>>();
        private readonly Dictionary<string, Type> sinkTypes = new Dictionary<string, Type>();
        private TcpClient tcp;
        private NetworkStream stream;
        private int lastCallId;

        public SuperTcpClientChannel(string host, int port)
        {
            Host = host;
            Port = port;
            ClientID = Guid.NewGuid();
        }

        public SuperTcpClientChannel(Uri uri) : this(uri.Host, uri.Port) { }

        public string Host { get; private set; }

        public int Port { get; private set; }

        public Guid ClientID { get; private set; }

        public void RegisterEventHandler(object handler, Type sinkType)
        {
            lock (handlers)
            {
                if (!handlers.ContainsKey(sinkType.Name)) handlers[sinkType.Name] = new List<object>();
                sinkTypes[sinkType.Name] = sinkType;
                handlers[sinkType.Name].Add(handler);
            }
        }

        public void Dispatch(IMessage message)
        {
            IClientAsyncResult result = AsyncDispatch(message, null, null);
            result.AsyncWaitHandle.WaitOne();
            Exception error = ((Message)message).Error;
            if (error != null) throw error;
        }

        public IClientAsyncResult AsyncDispatch(IMessage message, AsyncCallback callback, object state)
        {
            Message request = (Message)message;
            ClientAsyncResult result = new ClientAsyncResult(request, callback, state);
            lock (sync)
            {
                if (tcp == null)
                {
                    TcpClient client = new TcpClient();
                    client.Connect(Host, Port);
                    tcp = client;
                    stream = client.GetStream();
                    NetworkStream reading = stream;
                    new Thread(() => ReadLoop(client, reading)) { IsBackground = true }.Start();
                }
                request.CallId = ++lastCallId;
                request.ClientID = ClientID;
                pending[request.CallId] = result;
                try
                {
                    Message.WriteFrame(stream, request.Encode());
                }
                catch
                {
                    pending.Remove(request.CallId);
                    DropConnection();
                    throw;
                }
            }
            return result;
        }

        private void ReadLoop(TcpClient client, NetworkStream reading)
        {
            try
            {
                byte[] frame;
                while ((frame = Message.ReadFrame(reading)) != null)
                {
                    BinMessage incoming = new BinMessage();
                    incoming.Decode(frame);
                    if (incoming.Kind == MessageKind.Event)
                    {
                        RaiseEvent(incoming);
                        continue;
                    }
                    ClientAsyncResult result;
                    lock (sync)
                    {
                        if (!pending.TryGetValue(incoming.CallId, out result)) continue;
                        pending.Remove(incoming.CallId);
                    }
                    if (incoming.Kind == MessageKind.Error)
                        result.Complete(null, new Exception(incoming.ReadAnsiString("Error")));
                    else
                        result.Complete(incoming.Incoming, null);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            List<ClientAsyncResult> lost;
            lock (sync)
            {
                if (tcp == client) DropConnection();
                lost = new List<ClientAsyncResult>(pending.Values);
                pending.Clear();
            }
            foreach (ClientAsyncResult result in lost)
                result.Complete(null, new IOException("The connection to the server was closed"));
        }

        private void RaiseEvent(BinMessage incoming)
        {
            List<object> registered;
            Type sinkType;
            lock (handlers)
            {
                if (!handlers.TryGetValue(incoming.InterfaceName, out registered)) return;
                registered = new List<object>(registered);
                sinkType = sinkTypes[incoming.InterfaceName];
            }
            try
            {
                Type invoker = sinkType.Assembly.GetType(sinkType.Namespace + "." + sinkType.Name.Substring(1) + "_EventSinkInvoker", true);
                invoker.GetMethod("Invoke_" + incoming.MethodName).Invoke(null, new object[] { new EventSinkHandlers(registered), incoming });
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        private void DropConnection()
        {
            if (tcp != null) tcp.Close();
            tcp = null;
            stream = null;
        }

        public void Dispose()
        {
            lock (sync) DropConnection();
        }

        private class EventSinkHandlers : IROEventSinkHandlers
        {
            private readonly List<object> items;
            public EventSinkHandlers(List<object> items) { this.items = items; }
            public int Count { get { return items.Count; } }
            public object this[int index] { get { return items[index]; } }
        }

        private class ClientAsyncResult : IClientAsyncResult
        {
            private readonly Message message;
            private readonly AsyncCallback callback;
            private readonly ManualResetEvent done = new ManualResetEvent(false);

            public ClientAsyncResult(Message message, AsyncCallback callback, object state)
            {
                this.message = message;
                this.callback = callback;
                AsyncState = state;
            }

            /// <summary>Waits for the reply, as an End call that reads it must.</summary>
            public IMessage Message { get { done.WaitOne(); return message; } }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return done; } }
            public bool CompletedSynchronously { get { return false; } }
            public bool IsCompleted { get; private set; }

            /// <summary>The reply's values become what the message reads next; an error is thrown by the next read.</summary>
            public void Complete(List<KeyValuePair<string, object>> values, Exception error)
            {
                message.Incoming = values ?? new List<KeyValuePair<string, object>>();
                message.ReadIndex = 0;
                message.Error = error;
                IsCompleted = true;
                done.Set();
                if (callback != null) callback(this);
            }
        }
    }
}
