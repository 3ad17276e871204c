// Stand-in for SQL Server (see Program.cs): one client connection. It answers PRELOGIN (encryption
// not supported), accepts any LOGIN7, and runs SQL batches and sp_executesql calls against the
// Database, writing the result as TDS 7.4 tokens.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServer
{
    internal class TdsSession
    {
        private const int PacketSize = 4096;
        private static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly Regex setOption = new Regex(@"\bSET\s+(FMTONLY|NO_BROWSETABLE)\s+(ON|OFF)\s*;?", RegexOptions.IgnoreCase);
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly Database database;

        public TdsSession(TcpClient client, Database database)
        {
            this.client = client;
            this.database = database;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] request;
                while ((request = ReadMessage(out type)) != null)
                {
                    if (type == 0x12) Send(PreLogin());
                    else if (type == 0x10) Send(Login());
                    else if (type == 0x06) Send(Tokens(w => Done(w, 0xFD, 0x0020, 0)));
                    else Send(Tokens(w => Run(w, type, request)));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Connection closed: {0}", ex.Message);
            }
            client.Close();
        }

        private void Run(BinaryWriter w, byte type, byte[] request)
        {
            try
            {
                BinaryReader r = new BinaryReader(new MemoryStream(request), Encoding.Unicode);
                r.ReadBytes(r.ReadInt32() - 4); // ALL_HEADERS
                if (type == 0x01)
                {
                    string text = Encoding.Unicode.GetString(request, (int)r.BaseStream.Position, request.Length - (int)r.BaseStream.Position);
                    // With FMTONLY ON the statement still runs against the data and only its rows
                    // are left out. SQL Server sends the metadata without running it.
                    // NO_BROWSETABLE is stripped and has no effect.
                    bool formatOnly = Regex.IsMatch(text, @"\bSET\s+FMTONLY\s+ON\b", RegexOptions.IgnoreCase);
                    string statement = setOption.Replace(text, " ").Trim();
                    object result = statement.Length == 0 ? 0 : database.Execute(statement, new Dictionary<string, object>());
                    Result(w, 0xFD, result, formatOnly);
                }
                else if (type == 0x03)
                {
                    int nameLength = r.ReadUInt16();
                    // Only RPC by procedure id 10, sp_executesql, is taken. SQL Server also runs
                    // procedures called by name and its other special ids.
                    if (nameLength != 0xFFFF || r.ReadUInt16() != 10) throw new ArgumentException("Only sp_executesql is supported");
                    r.ReadUInt16(); // option flags
                    List<object> values = new List<object>();
                    Dictionary<string, object> parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    while (r.BaseStream.Position < r.BaseStream.Length)
                    {
                        string name = new string(r.ReadChars(r.ReadByte()));
                        r.ReadByte(); // status
                        object value = ReadValue(r);
                        values.Add(value);
                        // The second value, the parameter declaration list, is never read. Values
                        // keep the CLR type they were read as, not the declared SQL type.
                        if (values.Count > 2) parameters[name] = value;
                    }
                    Result(w, 0xFF, database.Execute((string)values[0], parameters), false);
                    w.Write((byte)0x79); // RETURNSTATUS
                    w.Write(0);
                    Done(w, 0xFE, 0, 0);
                }
                else throw new ArgumentException("Unsupported request type " + type);
            }
            catch (Exception ex)
            {
                Error(w, ex.Message);
                Done(w, 0xFD, 0x0002, 0);
            }
        }

        /// <summary>A table as COLMETADATA and ROW tokens (no rows when formatOnly), or a count.</summary>
        private static void Result(BinaryWriter w, byte done, object result, bool formatOnly)
        {
            DataTable table = result as DataTable;
            if (table == null)
            {
                Done(w, done, 0x0010, (int)result);
                return;
            }
            w.Write((byte)0x81);
            w.Write((ushort)table.Columns.Count);
            foreach (DataColumn column in table.Columns)
            {
                w.Write(0); // user type
                w.Write((ushort)0x0001); // nullable: every value carries its length, as Value writes it
                TypeInfo(w, column.DataType);
                BVarChar(w, column.ColumnName);
            }
            if (!formatOnly)
            {
                foreach (DataRow row in table.Rows)
                {
                    w.Write((byte)0xD1);
                    foreach (DataColumn column in table.Columns) Value(w, column.DataType, row[column]);
                }
            }
            Done(w, done, 0x0010, formatOnly ? 0 : table.Rows.Count);
        }

        /// <summary>
        /// Any other column type, long or decimal among them, is declared as NVARCHAR(4000) and
        /// sent as text. SQL Server sends each value in its own type.
        /// </summary>
        private static void TypeInfo(BinaryWriter w, Type type)
        {
            if (type == typeof(Guid)) { w.Write((byte)0x24); w.Write((byte)16); }
            else if (type == typeof(DateTime)) { w.Write((byte)0x6F); w.Write((byte)8); }
            else if (type == typeof(int)) { w.Write((byte)0x26); w.Write((byte)4); }
            else if (type == typeof(bool)) { w.Write((byte)0x68); w.Write((byte)1); }
            else if (type == typeof(double)) { w.Write((byte)0x6D); w.Write((byte)8); }
            else { w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(collation); }
        }

        private static void Value(BinaryWriter w, Type type, object value)
        {
            bool text = type != typeof(Guid) && type != typeof(DateTime) && type != typeof(int) && type != typeof(bool) && type != typeof(double);
            if (value == DBNull.Value)
            {
                if (text) w.Write((ushort)0xFFFF);
                else w.Write((byte)0);
            }
            else if (type == typeof(Guid)) { w.Write((byte)16); w.Write(((Guid)value).ToByteArray()); }
            else if (type == typeof(int)) { w.Write((byte)4); w.Write((int)value); }
            else if (type == typeof(bool)) { w.Write((byte)1); w.Write((bool)value); }
            else if (type == typeof(double)) { w.Write((byte)8); w.Write((double)value); }
            else if (type == typeof(DateTime))
            {
                DateTime time = (DateTime)value;
                w.Write((byte)8);
                w.Write((time.Date - new DateTime(1900, 1, 1)).Days);
                w.Write((int)Math.Round(time.TimeOfDay.TotalMilliseconds * 0.3));
            }
            else
            {
                byte[] bytes = Encoding.Unicode.GetBytes(Convert.ToString(value));
                w.Write((ushort)bytes.Length);
                w.Write(bytes);
            }
        }

        /// <summary>An RPC parameter's TYPE_INFO and value, for the types SqlClient sends here.</summary>
        private static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            if (type == 0xE7 || type == 0xA7 || type == 0xEF || type == 0xAF)
            {
                int max = r.ReadUInt16();
                r.ReadBytes(5);
                Encoding encoding = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.ASCII;
                if (max != 0xFFFF)
                {
                    int length = r.ReadUInt16();
                    return length == 0xFFFF ? (object)DBNull.Value : encoding.GetString(r.ReadBytes(length));
                }
                if (r.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
                MemoryStream plp = new MemoryStream();
                for (int chunk = r.ReadInt32(); chunk > 0; chunk = r.ReadInt32()) plp.Write(r.ReadBytes(chunk), 0, chunk);
                return encoding.GetString(plp.ToArray());
            }
            r.ReadByte(); // max length
            byte[] data = r.ReadBytes(r.ReadByte());
            if (data.Length == 0) return DBNull.Value;
            switch (type)
            {
                case 0x24: return new Guid(data);
                case 0x26: return data.Length == 8 ? BitConverter.ToInt64(data, 0) : data.Length == 4 ? BitConverter.ToInt32(data, 0) : data.Length == 2 ? BitConverter.ToInt16(data, 0) : (object)data[0];
                case 0x68: return data[0] != 0;
                case 0x6D: return data.Length == 8 ? BitConverter.ToDouble(data, 0) : BitConverter.ToSingle(data, 0);
                default: throw new ArgumentException("Unsupported parameter type " + type);
            }
        }

        private static byte[] PreLogin()
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, MARS (off), then the terminator.
            return new byte[] { 0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF,
                15, 0, 0x07, 0xD0, 0, 0, 0x02, 0x00, 0x00 };
        }

        /// <summary>
        /// Any LOGIN7 is accepted without its login name or password being looked at. SQL Server
        /// checks the login and refuses a bad one.
        /// </summary>
        private static byte[] Login()
        {
            return Tokens(w =>
            {
                // The database is always reported as master, whatever LOGIN7 asked for, and the
                // packet size as 4096. SQL Server confirms the size the client requested.
                EnvChange(w, 1, "master");
                w.Write((byte)0xE3); // collation
                w.Write((ushort)8);
                w.Write((byte)7);
                w.Write((byte)5);
                w.Write(collation);
                w.Write((byte)0);
                EnvChange(w, 4, PacketSize.ToString());
                byte[] name = Encoding.Unicode.GetBytes("SqlServer stand-in");
                w.Write((byte)0xAD); // LOGINACK
                w.Write((ushort)(1 + 4 + 1 + name.Length + 4));
                w.Write((byte)1);
                w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                w.Write((byte)(name.Length / 2));
                w.Write(name);
                w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
                Done(w, 0xFD, 0, 0);
            });
        }

        private static void EnvChange(BinaryWriter w, byte type, string value)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(1 + 1 + value.Length * 2 + 1));
            w.Write(type);
            BVarChar(w, value);
            w.Write((byte)0);
        }

        private static void Error(BinaryWriter w, string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            byte[] server = Encoding.Unicode.GetBytes("SqlServer");
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4));
            w.Write(50000);
            w.Write((byte)1);
            w.Write((byte)16);
            w.Write((ushort)(text.Length / 2));
            w.Write(text);
            w.Write((byte)(server.Length / 2));
            w.Write(server);
            w.Write((byte)0);
            w.Write(1);
        }

        private static void Done(BinaryWriter w, byte token, ushort status, int count)
        {
            w.Write(token);
            w.Write(status);
            w.Write((ushort)0);
            w.Write((long)count);
        }

        private static void BVarChar(BinaryWriter w, string value)
        {
            w.Write((byte)value.Length);
            w.Write(Encoding.Unicode.GetBytes(value));
        }

        private static byte[] Tokens(Action<BinaryWriter> write)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            write(w);
            w.Flush();
            return ms.ToArray();
        }

        /// <summary>The packets of one message, joined; null when the client has gone.</summary>
        private byte[] ReadMessage(out byte type)
        {
            MemoryStream message = new MemoryStream();
            type = 0;
            while (true)
            {
                byte[] header = ReadExactly(8);
                if (header == null) return null;
                type = header[0];
                byte[] body = ReadExactly(((header[2] << 8) | header[3]) - 8);
                if (body == null) return null;
                message.Write(body, 0, body.Length);
                // Only the end-of-message bit of the status is read. A reset-connection bit is
                // ignored, where SQL Server would reset the session.
                if ((header[1] & 0x01) != 0) return message.ToArray();
            }
        }

        private byte[] ReadExactly(int count)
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

        /// <summary>A tabular response, in packets of at most PacketSize bytes.</summary>
        private void Send(byte[] payload)
        {
            int offset = 0;
            byte packet = 1;
            do
            {
                int length = Math.Min(PacketSize - 8, payload.Length - offset);
                bool last = offset + length == payload.Length;
                byte[] frame = new byte[length + 8];
                frame[0] = 0x04;
                frame[1] = (byte)(last ? 0x01 : 0x00);
                frame[2] = (byte)((length + 8) >> 8);
                frame[3] = (byte)(length + 8);
                // Bytes 4 and 5, the SPID, stay zero, where SQL Server fills in the session's id.
                frame[6] = packet++;
                Array.Copy(payload, offset, frame, 8, length);
                stream.Write(frame, 0, frame.Length);
                offset += length;
            }
            while (offset < payload.Length);
        }
    }
}
