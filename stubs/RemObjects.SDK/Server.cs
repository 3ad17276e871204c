// Stand-in for the RemObjects SDK, which no package registry serves. Own code, written from this
// program's callers: the TCP server channel, services found by [Service(Name)], sessions kept in
// memory, and event sinks that push events to the clients that subscribed to them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace RemObjects.SDK.Server
{
    public interface ISessionManager
    {
    }

    public interface IEventSinkManager
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public Type InvokerClass { get; set; }
        public Type ActivatorClass { get; set; }
    }

    public class SslOptions
    {
        public X509Certificate Certificate { get; set; }
        public string TargetHostName { get; set; }
    }

    /// <summary>
    /// Listens on Port while Active. Each request names its service by [Service(Name)]; the
    /// service is made by its activator for that call alone and run through its invoker's
    /// Invoke_[method]. An exception goes back to the caller as an error reply.
    /// </summary>
    public class SuperTcpServerChannel : Component, ISupportInitialize
    {
        // The connection each client id last called from, where its events are pushed.
        internal static readonly Dictionary<Guid, Connection> Clients = new Dictionary<Guid, Connection>();
        private static readonly Dictionary<string, ServiceAttribute> services = new Dictionary<string, ServiceAttribute>();
        private readonly List<Connection> connections = new List<Connection>();
        private TcpListener listener;

        public SuperTcpServerChannel() { }

        public SuperTcpServerChannel(IContainer container) { container.Add(this); }

        public int Port { get; set; }

        public Dictionary<string, Message> Dispatchers { get; } = new Dictionary<string, Message>();

        /// <summary>
        /// In this stub Certificate and TargetHostName are only stored: the channel never reads
        /// them and always serves plain TCP, whereas the SDK's server channels can wrap their
        /// connections in SSL/TLS using these options.
        /// </summary>
        public SslOptions SslOptions { get; } = new SslOptions();

        /// <summary>Held for the designer; every connection here has a thread of its own.</summary>
        public object ThreadPool { get; set; }

        public bool Active
        {
            get { return listener != null; }
            set
            {
                if (value && listener == null)
                {
                    TcpListener started = new TcpListener(IPAddress.Any, Port);
                    started.Start();
                    listener = started;
                    new Thread(() => AcceptLoop(started)) { IsBackground = true }.Start();
                }
                else if (!value && listener != null)
                {
                    listener.Stop();
                    listener = null;
                    lock (connections)
                    {
                        foreach (Connection c in connections) c.Close();
                        connections.Clear();
                    }
                }
            }
        }

        public void BeginInit() { }

        public void EndInit() { }

        private void AcceptLoop(TcpListener from)
        {
            try
            {
                while (true)
                {
                    Connection connection = new Connection(from.AcceptTcpClient());
                    lock (connections) connections.Add(connection);
                    new Thread(() => Serve(connection)) { IsBackground = true }.Start();
                }
            }
            catch (Exception ex)
            {
                if (listener == from) System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        private void Serve(Connection connection)
        {
            try
            {
                byte[] frame;
                while ((frame = Message.ReadFrame(connection.Stream)) != null)
                    connection.Send(Handle(frame, connection));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            connection.Close();
            lock (connections) connections.Remove(connection);
        }

        private byte[] Handle(byte[] frame, Connection connection)
        {
            Message message = null;
            foreach (Message template in Dispatchers.Values) { message = template.CreateNew(); break; }
            message = message ?? new BinMessage();
            message.Decode(frame);
            lock (Clients) Clients[message.ClientID] = connection;
            try
            {
                ServiceAttribute service = FindService(message.InterfaceName);
                if (MemorySessionManager.Current != null) MemorySessionManager.Current.Touch(message.ClientID);
                MethodInfo method = service.InvokerClass.GetMethod("Invoke_" + message.MethodName);
                if (method == null) throw new MissingMethodException(message.InterfaceName, message.MethodName);
                IROService instance = (IROService)((ITypeActivator)Activator.CreateInstance(service.ActivatorClass)).CreateInstance();
                Service asService = instance as Service;
                if (asService != null) asService.ClientID = message.ClientID;
                try
                {
                    method.Invoke(null, new object[] { instance, message });
                }
                catch (TargetInvocationException ex)
                {
                    throw ex.InnerException;
                }
                finally
                {
                    (instance as IDisposable)?.Dispose();
                }
                message.Kind = MessageKind.Response;
            }
            catch (Exception ex)
            {
                message.Outgoing.Clear();
                message.WriteAnsiString("Error", ex.GetType().Name + ": " + ex.Message);
                message.Kind = MessageKind.Error;
            }
            return message.Encode();
        }

        private static ServiceAttribute FindService(string name)
        {
            lock (services)
            {
                if (!services.ContainsKey(name))
                {
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try { types = assembly.GetTypes(); }
                        catch (ReflectionTypeLoadException ex) { types = ex.Types; }
                        foreach (Type type in types)
                        {
                            ServiceAttribute found = type == null ? null : (ServiceAttribute)Attribute.GetCustomAttribute(type, typeof(ServiceAttribute));
                            if (found != null) services[found.Name] = found;
                        }
                    }
                }
                ServiceAttribute service;
                if (!services.TryGetValue(name, out service)) throw new InvalidOperationException("No service named " + name);
                return service;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Active = false;
            base.Dispose(disposing);
        }
    }

    public class IpSuperTcpServerChannel : SuperTcpServerChannel
    {
        public IpSuperTcpServerChannel() { }

        public IpSuperTcpServerChannel(IContainer container) : base(container) { }
    }

    internal class Connection
    {
        private readonly TcpClient client;

        public Connection(TcpClient client)
        {
            this.client = client;
            Stream = client.GetStream();
        }

        public NetworkStream Stream { get; private set; }

        public void Send(byte[] data)
        {
            lock (this) Message.WriteFrame(Stream, data);
        }

        public void Close() { client.Close(); }
    }

    public class SessionIDEventArgs : EventArgs
    {
        public SessionIDEventArgs(Guid sessionID) { SessionID = sessionID; }
        public Guid SessionID { get; private set; }
    }

    /// <summary>Named values kept for one client between its calls.</summary>
    public class Session
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal Session(Guid sessionID)
        {
            SessionID = sessionID;
            Touch();
        }

        public Guid SessionID { get; private set; }

        internal DateTime LastAccess { get; private set; }

        /// <summary>A name never set reads as null.</summary>
        public object this[string name]
        {
            get { lock (values) { object value; return values.TryGetValue(name, out value) ? value : null; } }
            set { lock (values) values[name] = value; }
        }

        public void Touch() { LastAccess = DateTime.Now; }
    }

    /// <summary>
    /// Sessions keyed by client id. One that is not touched for Timeout seconds is destroyed, and
    /// every destroyed session raises OnSessionDestroyed. The last one created serves services
    /// that are given none.
    /// </summary>
    public class MemorySessionManager : Component, ISessionManager
    {
        private readonly Dictionary<Guid, Session> sessions = new Dictionary<Guid, Session>();
        private readonly Timer sweeper;

        internal static MemorySessionManager Current;

        public MemorySessionManager()
        {
            Timeout = 900;
            Current = this;
            sweeper = new Timer(state => Sweep(), null, 1000, 1000);
        }

        public MemorySessionManager(IContainer container) : this() { container.Add(this); }

        public int Timeout { get; set; }

        public event EventHandler<SessionIDEventArgs> OnSessionDestroyed;

        internal Session GetSession(Guid id)
        {
            lock (sessions)
            {
                Session session;
                if (!sessions.TryGetValue(id, out session)) sessions[id] = session = new Session(id);
                return session;
            }
        }

        internal void Touch(Guid id)
        {
            lock (sessions)
            {
                Session session;
                if (sessions.TryGetValue(id, out session)) session.Touch();
            }
        }

        internal void DestroySession(Guid id)
        {
            lock (sessions)
            {
                if (!sessions.Remove(id)) return;
            }
            OnSessionDestroyed?.Invoke(this, new SessionIDEventArgs(id));
        }

        private void Sweep()
        {
            List<Guid> expired = new List<Guid>();
            lock (sessions)
            {
                foreach (Session session in sessions.Values)
                    if ((DateTime.Now - session.LastAccess).TotalSeconds > Timeout) expired.Add(session.SessionID);
            }
            foreach (Guid id in expired)
            {
                try { DestroySession(id); }
                catch (Exception ex) { System.Diagnostics.Trace.WriteLine(ex.ToString()); }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) sweeper.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Makes the generated proxy of a sink interface (the EventSinkProxy beside it that implements
    /// it). Each event goes to the clients subscribed to that sink; with a recipient list, only to
    /// those listed; never to the sender.
    /// </summary>
    public class EventSinkManager : IEventSinkManager
    {
        private static readonly Dictionary<Type, Type> proxyTypes = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, List<Guid>> subscribers = new Dictionary<Type, List<Guid>>();

        internal static EventSinkManager Current;

        public EventSinkManager() { Current = this; }

        public Message Message { get; set; }

        public object GetEventSink(Guid sender, Type sinkType, EventSinks.RecipientListEventTargets targets)
        {
            Type proxyType;
            lock (proxyTypes)
            {
                if (!proxyTypes.TryGetValue(sinkType, out proxyType))
                {
                    foreach (Type type in sinkType.Assembly.GetTypes())
                        if (type.IsSubclassOf(typeof(EventSinkProxy)) && sinkType.IsAssignableFrom(type)) proxyType = type;
                    if (proxyType == null) throw new InvalidOperationException("No event sink proxy implements " + sinkType.Name);
                    proxyTypes[sinkType] = proxyType;
                }
            }
            EventSinkProxy sink = (EventSinkProxy)Activator.CreateInstance(proxyType);
            sink.Manager = this;
            sink.SinkType = sinkType;
            sink.Sender = sender;
            sink.Targets = targets;
            return sink;
        }

        internal void Subscribe(Guid client, Type sinkType, bool subscribe)
        {
            lock (subscribers)
            {
                if (!subscribers.ContainsKey(sinkType)) subscribers[sinkType] = new List<Guid>();
                subscribers[sinkType].Remove(client);
                if (subscribe) subscribers[sinkType].Add(client);
            }
        }

        internal void Send(EventSinkProxy sink, Message message)
        {
            List<Guid> recipients;
            lock (subscribers)
            {
                if (!subscribers.TryGetValue(sink.SinkType, out recipients)) return;
                recipients = new List<Guid>(recipients);
            }
            message.Kind = MessageKind.Event;
            byte[] data = message.Encode();
            foreach (Guid client in recipients)
            {
                if (client == sink.Sender) continue;
                if (sink.Targets != null && Array.IndexOf(sink.Targets.Recipients, client) < 0) continue;
                Connection connection;
                lock (SuperTcpServerChannel.Clients)
                {
                    if (!SuperTcpServerChannel.Clients.TryGetValue(client, out connection)) continue;
                }
                try
                {
                    connection.Send(data);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message);
                }
            }
        }
    }

    /// <summary>Base of the generated server side of a sink interface: each event is one message.</summary>
    public abstract class EventSinkProxy
    {
        internal EventSinkManager Manager;
        internal Type SinkType;
        internal Guid Sender;
        internal EventSinks.RecipientListEventTargets Targets;

        protected IMessage ___GetMessage(string eventName)
        {
            Message message = Manager.Message != null ? Manager.Message.CreateNew() : new BinMessage();
            message.InterfaceName = SinkType.Name;
            message.MethodName = eventName;
            return message;
        }

        protected void ___Send(IMessage message)
        {
            Manager.Send(this, (Message)message);
        }
    }

    /// <summary>Kept for the program's start; events are pushed at once, so nothing is queued here.</summary>
    public class MemoryMessageQueueManager
    {
    }

    /// <summary>
    /// Base of a service. Its session is the calling client's, made at first use; a null manager
    /// means the one the program created.
    /// </summary>
    public class Service : Component, IROService
    {
        private readonly MemorySessionManager sessionManager;
        private readonly EventSinkManager eventManager;

        internal Guid ClientID;

        public Service(ISessionManager sessionManager, IEventSinkManager eventManager)
        {
            this.sessionManager = (MemorySessionManager)(sessionManager ?? MemorySessionManager.Current);
            this.eventManager = (EventSinkManager)(eventManager ?? EventSinkManager.Current);
        }

        public Session Session { get { return sessionManager.GetSession(ClientID); } }

        public object GetEventSink(Type sinkType)
        {
            return eventManager.GetEventSink(Guid.Empty, sinkType, null);
        }

        public object GetEventSink(Type sinkType, EventSinks.RecipientListEventTargets targets)
        {
            return eventManager.GetEventSink(Guid.Empty, sinkType, targets);
        }

        public void SubscribeClientEventSink(Type sinkType) { eventManager.Subscribe(ClientID, sinkType, true); }

        public void UnsubscribeClientEventSink(Type sinkType) { eventManager.Subscribe(ClientID, sinkType, false); }

        public void DestroySession() { sessionManager.DestroySession(ClientID); }
    }
}

namespace RemObjects.SDK.Server.ClassFactories
{
    /// <summary>A new instance of the service for each call, as the channel always makes.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class StandardClassFactoryAttribute : Attribute
    {
    }
}

namespace RemObjects.SDK.Server.EventSinks
{
    public class RecipientListEventTargets
    {
        public RecipientListEventTargets(Guid[] recipients) { Recipients = recipients; }
        internal Guid[] Recipients { get; private set; }
    }
}
