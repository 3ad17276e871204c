// Stand-in for the RemObjects SDK, which no package registry serves. Own code, written from this
// program's callers: a binary message of its own design that carries named strings, booleans,
// doubles, binaries, arrays and complex types (null included) between the proxies and the server.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace RemObjects.SDK
{
    public enum StreamingFormat { Default, AnsiString }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public class StreamAsAttribute : Attribute
    {
        public StreamAsAttribute(StreamingFormat format) { Format = format; }
        public StreamingFormat Format { get; private set; }
    }

    /// <summary>Names the activator that builds an empty instance of a wire type.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RemotableAttribute : Attribute
    {
        public Type ActivatorClass { get; set; }
    }

    public interface ITypeActivator
    {
        object CreateInstance();
    }

    public interface IMessage
    {
        void InitializeRequestMessage(IChannel channel, string library, string interfaceName, string methodName);
        void WriteAnsiString(string name, string value);
        string ReadAnsiString(string name);
        void WriteBoolean(string name, bool value);
        bool ReadBoolean(string name);
        void WriteDouble(string name, double value);
        double ReadDouble(string name);
        void Write(string name, object value, Type type, StreamingFormat format);
        object Read(string name, Type type, StreamingFormat format);
        void FinalizeMessage();
        void Clear();
    }

    /// <summary>
    /// Writes named values in order and reads them back in the same order. A read under another
    /// name than the one written next is an error, as is a read past the last value.
    /// </summary>
    public class Serializer
    {
        internal List<KeyValuePair<string, object>> Outgoing = new List<KeyValuePair<string, object>>();
        internal List<KeyValuePair<string, object>> Incoming = new List<KeyValuePair<string, object>>();
        internal int ReadIndex;
        internal Exception Error;

        public bool RecordStrictOrder { get; set; }

        /// <summary>
        /// Whatever the AnsiString name says, strings here go onto the wire through BinaryWriter as
        /// length-prefixed UTF-8, whereas the SDK's AnsiString streaming writes single-byte text.
        /// </summary>
        public void WriteAnsiString(string name, string value) { Outgoing.Add(new KeyValuePair<string, object>(name, value)); }
        public string ReadAnsiString(string name) { return (string)Take(name); }
        public void WriteBoolean(string name, bool value) { Outgoing.Add(new KeyValuePair<string, object>(name, value)); }
        public bool ReadBoolean(string name) { return (bool)Take(name); }
        public void WriteDouble(string name, double value) { Outgoing.Add(new KeyValuePair<string, object>(name, value)); }
        public double ReadDouble(string name) { return (double)Take(name); }

        /// <summary>
        /// In this stub the type and format arguments are ignored, so a member marked
        /// StreamAs(StreamingFormat.AnsiString) streams like any other value, unlike the SDK, where
        /// the streaming format selects the string encoding.
        /// </summary>
        public void Write(string name, object value, Type type, StreamingFormat format)
        {
            Outgoing.Add(new KeyValuePair<string, object>(name, ToWire(value)));
        }

        public object Read(string name, Type type, StreamingFormat format)
        {
            return FromWire(Take(name), type);
        }

        private object Take(string name)
        {
            if (Error != null) throw Error;
            if (ReadIndex >= Incoming.Count)
                throw new InvalidDataException(string.Format("No value \"{0}\" in the message", name));
            KeyValuePair<string, object> pair = Incoming[ReadIndex++];
            if (pair.Key != name)
                throw new InvalidDataException(string.Format("Expected \"{0}\" but found \"{1}\"", name, pair.Key));
            return pair.Value;
        }

        private object ToWire(object value)
        {
            if (value is Types.Binary) return ((Types.Binary)value).ToArray();
            if (value is Types.ComplexType)
            {
                Serializer fields = new Serializer { RecordStrictOrder = RecordStrictOrder };
                ((Types.ComplexType)value).WriteComplex(fields);
                return fields.Outgoing;
            }
            if (value is Array && !(value is byte[]))
            {
                Array array = (Array)value;
                object[] items = new object[array.Length];
                for (int i = 0; i < items.Length; i++) items[i] = ToWire(array.GetValue(i));
                return items;
            }
            return value;
        }

        private object FromWire(object value, Type type)
        {
            if (value == null) return null;
            if (type == typeof(Types.Binary)) return new Types.Binary((byte[])value);
            if (type.IsArray)
            {
                object[] items = (object[])value;
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(FromWire(items[i], type.GetElementType()), i);
                return array;
            }
            if (typeof(Types.ComplexType).IsAssignableFrom(type))
            {
                RemotableAttribute remotable = (RemotableAttribute)Attribute.GetCustomAttribute(type, typeof(RemotableAttribute));
                Types.ComplexType complex = (Types.ComplexType)((ITypeActivator)Activator.CreateInstance(remotable.ActivatorClass)).CreateInstance();
                complex.ReadComplex(new Serializer { Incoming = (List<KeyValuePair<string, object>>)value, RecordStrictOrder = RecordStrictOrder });
                return complex;
            }
            return value;
        }

        // Wire form of a value: a tag byte, then the value.
        internal static void WriteValue(BinaryWriter w, object value)
        {
            if (value == null) w.Write((byte)0);
            else if (value is string) { w.Write((byte)1); w.Write((string)value); }
            else if (value is bool) { w.Write((byte)2); w.Write((bool)value); }
            else if (value is double) { w.Write((byte)3); w.Write((double)value); }
            else if (value is byte[]) { w.Write((byte)4); w.Write(((byte[])value).Length); w.Write((byte[])value); }
            else if (value is object[])
            {
                w.Write((byte)5);
                w.Write(((object[])value).Length);
                foreach (object item in (object[])value) WriteValue(w, item);
            }
            else if (value is List<KeyValuePair<string, object>>) { w.Write((byte)6); WriteValues(w, (List<KeyValuePair<string, object>>)value); }
            else throw new NotSupportedException("Cannot stream " + value.GetType().Name);
        }

        internal static object ReadValue(BinaryReader r)
        {
            switch (r.ReadByte())
            {
                case 0: return null;
                case 1: return r.ReadString();
                case 2: return r.ReadBoolean();
                case 3: return r.ReadDouble();
                case 4: return r.ReadBytes(r.ReadInt32());
                case 5:
                    object[] items = new object[r.ReadInt32()];
                    for (int i = 0; i < items.Length; i++) items[i] = ReadValue(r);
                    return items;
                case 6: return ReadValues(r);
                default: throw new InvalidDataException("Unknown value tag");
            }
        }

        internal static void WriteValues(BinaryWriter w, List<KeyValuePair<string, object>> values)
        {
            w.Write(values.Count);
            foreach (KeyValuePair<string, object> pair in values)
            {
                w.Write(pair.Key);
                WriteValue(w, pair.Value);
            }
        }

        internal static List<KeyValuePair<string, object>> ReadValues(BinaryReader r)
        {
            int count = r.ReadInt32();
            List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>(count);
            for (int i = 0; i < count; i++)
            {
                string name = r.ReadString();
                values.Add(new KeyValuePair<string, object>(name, ReadValue(r)));
            }
            return values;
        }
    }

    internal enum MessageKind : byte { Request, Response, Error, Event }

    /// <summary>
    /// A request, reply or event: a header (kind, call id, client id, library, interface, method)
    /// and the values written since the last Clear.
    /// </summary>
    public abstract class Message : Serializer, IMessage
    {
        internal MessageKind Kind;
        internal int CallId;
        internal Guid ClientID;
        internal string Library = string.Empty;
        internal string InterfaceName = string.Empty;
        internal string MethodName = string.Empty;

        public void InitializeRequestMessage(IChannel channel, string library, string interfaceName, string methodName)
        {
            Clear();
            Kind = MessageKind.Request;
            Library = library ?? string.Empty;
            InterfaceName = interfaceName ?? string.Empty;
            MethodName = methodName ?? string.Empty;
        }

        /// <summary>Nothing to close here: the channel encodes the values when it sends the message.</summary>
        public void FinalizeMessage()
        {
        }

        public void Clear()
        {
            Outgoing.Clear();
            Incoming = new List<KeyValuePair<string, object>>();
            ReadIndex = 0;
            Error = null;
        }

        internal Message CreateNew()
        {
            return (Message)Activator.CreateInstance(GetType());
        }

        internal byte[] Encode()
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                w.Write((byte)Kind);
                w.Write(CallId);
                w.Write(ClientID.ToByteArray());
                w.Write(Library);
                w.Write(InterfaceName);
                w.Write(MethodName);
                WriteValues(w, Outgoing);
                w.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>Reads the header, and the values into what the next reads return.</summary>
        internal void Decode(byte[] data)
        {
            using (BinaryReader r = new BinaryReader(new MemoryStream(data)))
            {
                Kind = (MessageKind)r.ReadByte();
                CallId = r.ReadInt32();
                ClientID = new Guid(r.ReadBytes(16));
                Library = r.ReadString();
                InterfaceName = r.ReadString();
                MethodName = r.ReadString();
                Incoming = ReadValues(r);
                ReadIndex = 0;
            }
        }

        internal static void WriteFrame(Stream stream, byte[] data)
        {
            byte[] frame = new byte[data.Length + 4];
            BitConverter.GetBytes(data.Length).CopyTo(frame, 0);
            data.CopyTo(frame, 4);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>One length-prefixed frame, or null when the other side has closed.</summary>
        internal static byte[] ReadFrame(Stream stream)
        {
            byte[] length = ReadExactly(stream, 4);
            return length == null ? null : ReadExactly(stream, BitConverter.ToInt32(length, 0));
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int done = 0; done < count; )
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0) return null;
                done += n;
            }
            return buffer;
        }
    }

    public class BinMessage : Message
    {
    }

    /// <summary>Disposes what was added to it, and the items of an added array.</summary>
    public class ObjectDisposer : IDisposable
    {
        private readonly List<object> items;

        public ObjectDisposer(int capacity) { items = new List<object>(capacity); }

        public void Add(object item) { items.Add(item); }

        public void Dispose()
        {
            foreach (object item in items)
            {
                if (item is Array)
                    foreach (object element in (Array)item) (element as IDisposable)?.Dispose();
                (item as IDisposable)?.Dispose();
            }
            items.Clear();
        }
    }
}

namespace RemObjects.SDK.Types
{
    /// <summary>A block of bytes on the wire, read and written as a stream.</summary>
    public class Binary : MemoryStream
    {
        public Binary() { }

        public Binary(byte[] data)
        {
            Write(data, 0, data.Length);
            Position = 0;
        }
    }

    /// <summary>A wire type that writes and reads its own fields through a Serializer.</summary>
    public abstract class ComplexType : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void TriggerPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public abstract void ReadComplex(Serializer serializer);

        public abstract void WriteComplex(Serializer serializer);
    }
}
