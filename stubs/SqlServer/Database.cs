// Stand-in for SQL Server (see Program.cs): the tables of the data file, and the two statements the
// kiosk service sends. Anything else is an error the caller sees as a SqlException.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SqlServer
{
    internal class Database
    {
        /// <summary>
        /// Only this SELECT shape is taken: bracketed names and * as the only column list. SQL
        /// Server runs any SELECT, so the same query written another way fails here.
        /// </summary>
        private static readonly Regex select = new Regex(@"^SELECT\s+TOP\s+(\d+)\s+\*\s+FROM\s+\[(\w+)\]\s+ORDER\s+BY\s+\[(\w+)\]\s+DESC$", RegexOptions.IgnoreCase);
        private static readonly Regex update = new Regex(@"^UPDATE\s+\[(\w+)\]\s+SET\s+\[(\w+)\]\s*=\s*(.+?)\s+WHERE\s+\[(\w+)\]\s*=\s*(@\w+)$", RegexOptions.IgnoreCase);
        private readonly DataSet data = new DataSet();
        private readonly string file;

        public Database(string file)
        {
            this.file = file;
            data.ReadXml(file, XmlReadMode.ReadSchema);
        }

        /// <summary>A SELECT gives its rows as a table; an UPDATE changes the rows, saves the file and gives their count.</summary>
        public object Execute(string sql, Dictionary<string, object> parameters)
        {
            sql = sql.Trim().TrimEnd(';').Trim();
            lock (data)
            {
                Match m = select.Match(sql);
                if (m.Success)
                {
                    DataTable table = Table(m.Groups[2].Value);
                    Column(table, m.Groups[3].Value);
                    DataTable result = table.Clone();
                    foreach (DataRow row in table.Select(null, "[" + m.Groups[3].Value + "] DESC").Take(int.Parse(m.Groups[1].Value)))
                        result.ImportRow(row);
                    Console.WriteLine("{0} -> {1} row(s)", sql, result.Rows.Count);
                    return result;
                }
                m = update.Match(sql);
                if (m.Success)
                {
                    DataTable table = Table(m.Groups[1].Value);
                    DataColumn target = Column(table, m.Groups[2].Value);
                    DataColumn key = Column(table, m.Groups[4].Value);
                    object keyValue;
                    if (!parameters.TryGetValue(m.Groups[5].Value, out keyValue))
                        throw new ArgumentException("Must declare the scalar variable \"" + m.Groups[5].Value + "\".");
                    object value = Literal(m.Groups[3].Value, target.DataType);
                    int count = 0;
                    foreach (DataRow row in table.Rows)
                    {
                        // The key is compared with Equals on the boxed CLR values, so an Int64
                        // parameter matches no row of an Int32 column. SQL Server would convert
                        // the types.
                        if (!row[key].Equals(keyValue)) continue;
                        row[target] = value;
                        count++;
                    }
                    data.AcceptChanges();
                    data.WriteXml(file, XmlWriteMode.WriteSchema);
                    Console.WriteLine("{0} ({1}) -> {2} row(s)", sql, keyValue, count);
                    return count;
                }
            }
            Console.WriteLine("{0} -> not supported", sql);
            throw new ArgumentException("Statement not supported by this stand-in: " + sql);
        }

        private DataTable Table(string name)
        {
            if (!data.Tables.Contains(name)) throw new ArgumentException("Invalid object name '" + name + "'.");
            return data.Tables[name];
        }

        private static DataColumn Column(DataTable table, string name)
        {
            if (!table.Columns.Contains(name)) throw new ArgumentException("Invalid column name '" + name + "'.");
            return table.Columns[name];
        }

        /// <summary>NULL, a quoted string or a number, as the column's type.</summary>
        private static object Literal(string text, Type type)
        {
            if (text.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return DBNull.Value;
            if (text.StartsWith("'") && text.EndsWith("'") && text.Length > 1)
                return Convert.ChangeType(text.Substring(1, text.Length - 2).Replace("''", "'"), type, CultureInfo.InvariantCulture);
            return Convert.ChangeType(decimal.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
        }
    }
}
