// Stand-in for Microsoft SQL Server. It holds only what the project's callers need: a small TDS server on
// 127.0.0.1 that speaks as much TDS 7.4 as System.Data.SqlClient uses (prelogin, login7 with SQL or integrated
// login, SQL batches, RPC sp_executesql, result sets with key info, errors) and hands the SQL on to SQLite.
// Database X is the SQLite file X.db in the data folder (made at start from X.db.sql there if missing); a
// procedure called with EXEC is the SQL file <name>.sql beside it, whose ? marks take the call's arguments in order.
// Usage: mono SqlServerStandIn.exe PORT DATAFOLDER
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
	public static class Program
	{
		static string _dataFolder;

		public static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("Usage: SqlServerStandIn.exe PORT DATAFOLDER");
				return 1;
			}
			_dataFolder = Path.GetFullPath(args[1]);
			SqliteFunction.RegisterFunction(typeof(GetDateFunction));
			SqliteFunction.RegisterFunction(typeof(DateAddFunction));
			// A database script X.db.sql in the data folder makes X.db when that is missing.
			foreach (string script in Directory.GetFiles(_dataFolder, "*.db.sql"))
			{
				string file = script.Substring(0, script.Length - 4);
				if (File.Exists(file))
					continue;
				using (SqliteConnection db = new SqliteConnection("Data Source=" + file))
				{
					db.Open();
					SqliteCommand command = db.CreateCommand();
					command.CommandText = File.ReadAllText(script);
					command.ExecuteNonQuery();
				}
			}
			TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
			listener.Start();
			Console.WriteLine("listening on 127.0.0.1:{0}, data folder {1}", args[0], _dataFolder);
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				Thread thread = new Thread(() => new Session(client, _dataFolder).Run());
				thread.IsBackground = true;
				thread.Start();
			}
		}
	}

	// The T-SQL functions the callers' SQL uses that SQLite lacks (ISNULL is rewritten to IFNULL).
	[SqliteFunction(Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
	public class GetDateFunction : SqliteFunction
	{
		public override object Invoke(object[] args)
		{
			// GETDATE gives text, not a datetime, so a selected GETDATE() column reaches the
			// client as nvarchar, where SQL Server sends a datetime.
			return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}

	[SqliteFunction(Name = "DATEADD", Arguments = 3, FuncType = FunctionType.Scalar)]
	public class DateAddFunction : SqliteFunction
	{
		public override object Invoke(object[] args)
		{
			DateTime date = args[2] is DateTime ? (DateTime)args[2] : DateTime.Parse(Convert.ToString(args[2], CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			double n = Convert.ToDouble(args[1], CultureInfo.InvariantCulture);
			// Only the dateparts below are known; others, such as quarter, week or millisecond,
			// throw here, and the result is text like GETDATE's, while SQL Server accepts them and
			// returns a datetime.
			switch (Convert.ToString(args[0]).ToLowerInvariant())
			{
				case "year": case "yy": case "yyyy": date = date.AddYears((int)n); break;
				case "month": case "mm": case "m": date = date.AddMonths((int)n); break;
				case "day": case "dd": case "d": date = date.AddDays(n); break;
				case "hour": case "hh": date = date.AddHours(n); break;
				case "minute": case "mi": case "n": date = date.AddMinutes(n); break;
				case "second": case "ss": case "s": date = date.AddSeconds(n); break;
				default: throw new ArgumentException("DATEADD: unknown datepart " + args[0]);
			}
			return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}

	// A failure that goes back to the client as an ERROR token.
	class SqlError : Exception
	{
		public int Number;
		public byte Class;

		public SqlError(int number, byte severity, string message) : base(message)
		{
			Number = number;
			Class = severity;
		}
	}

	enum Kind { Int1, Int2, Int4, Int8, Bit, Float, Decimal, DateTime, Guid, NVarChar, VarBinary }

	class Column
	{
		public string Name;
		public Kind Kind;
		public int Length;      // characters or bytes; -1 = max
		public byte Precision, Scale;
		public int TableNum;    // 1-based index into the TABNAME list, 0 = expression
		public bool IsKey;
		public string BaseColumn;
	}

	class Session
	{
		const int PacketSize = 4096;
		static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS
		const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

		readonly TcpClient _client;
		readonly Stream _stream;
		readonly string _dataFolder;
		SqliteConnection _db;
		string _database;
		bool _browse;   // SET NO_BROWSETABLE ON: result sets carry TABNAME and COLINFO (CommandBehavior.KeyInfo)
		MemoryStream _out = new MemoryStream();

		public Session(TcpClient client, string dataFolder)
		{
			_client = client;
			_stream = client.GetStream();
			_dataFolder = dataFolder;
		}

		public void Run()
		{
			try
			{
				byte type;
				byte[] message;
				while ((message = ReadMessage(out type)) != null)
				{
					switch (type)
					{
						case 0x12: Prelogin(); break;
						case 0x10: if (!Login(message)) return; break;
						case 0x01: Batch(message); break;
						case 0x03: Rpc(message); break;
						// Attention is acknowledged at once; each request has already run to its
						// end before the next message is read, so nothing is cancelled, where SQL
						// Server stops the running batch.
						case 0x06: Done(0xFD, DoneAttn, 0); break;
						// Transaction manager requests, which SqlConnection.BeginTransaction
						// sends, land here and get error 40000, where SQL Server serves them.
						default: Error(new SqlError(40000, 16, "Request type " + type + " is not supported.")); Done(0xFD, DoneError, 0); break;
					}
					Flush();
				}
			}
			catch (IOException)
			{
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex);
			}
			finally
			{
				if (_db != null)
					_db.Dispose();
				_client.Close();
			}
		}

		#region packets

		byte[] ReadMessage(out byte type)
		{
			MemoryStream message = new MemoryStream();
			byte[] header = new byte[8];
			type = 0;
			while (true)
			{
				if (!ReadExactly(header, 8))
					return null;
				type = header[0];
				int length = (header[2] << 8) | header[3];
				byte[] body = new byte[length - 8];
				if (!ReadExactly(body, body.Length))
					return null;
				message.Write(body, 0, body.Length);
				if ((header[1] & 0x01) != 0)
					return message.ToArray();
			}
		}

		bool ReadExactly(byte[] buffer, int count)
		{
			int read = 0;
			while (read < count)
			{
				int n = _stream.Read(buffer, read, count - read);
				if (n <= 0)
					return false;
				read += n;
			}
			return true;
		}

		void Flush()
		{
			byte[] data = _out.ToArray();
			_out = new MemoryStream();
			int offset = 0;
			byte packetId = 1;
			do
			{
				int chunk = Math.Min(PacketSize - 8, data.Length - offset);
				byte[] packet = new byte[chunk + 8];
				packet[0] = 0x04;
				packet[1] = (byte)(offset + chunk == data.Length ? 0x01 : 0x00);
				packet[2] = (byte)((chunk + 8) >> 8);
				packet[3] = (byte)(chunk + 8);
				packet[5] = 0x33;
				packet[6] = packetId++;
				Buffer.BlockCopy(data, offset, packet, 8, chunk);
				_stream.Write(packet, 0, packet.Length);
				offset += chunk;
			} while (offset < data.Length);
			_stream.Flush();
		}

		void B(int value) { _out.WriteByte((byte)value); }
		void U16(int value) { B(value); B(value >> 8); }
		void U32(long value) { U16((int)value); U16((int)(value >> 16)); }
		void U64(long value) { U32(value); U32(value >> 32); }
		void Bytes(byte[] bytes) { _out.Write(bytes, 0, bytes.Length); }
		void BVarChar(string s) { B(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
		void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

		// Writes a token whose body has a 2-byte length in front.
		void Token(int token, Action body)
		{
			MemoryStream outer = _out;
			_out = new MemoryStream();
			body();
			byte[] content = _out.ToArray();
			_out = outer;
			B(token);
			U16(content.Length);
			Bytes(content);
		}

		// curCmd 0xC1 (SELECT) marks a result set's count; any other counts as rows affected.
		void Done(int token, int status, long rowCount, int curCmd = 0)
		{
			B(token);
			U16(status);
			U16(curCmd);
			U64(rowCount);
		}

		void Error(SqlError error)
		{
			Token(0xAA, () =>
			{
				U32(error.Number);
				B(1);
				B(error.Class);
				UsVarChar(error.Message);
				BVarChar("SQLSTANDIN");
				BVarChar("");
				U32(1);
			});
		}

		void EnvChange(int type, string newValue, string oldValue)
		{
			Token(0xE3, () => { B(type); BVarChar(newValue); BVarChar(oldValue); });
		}

		#endregion

		#region prelogin and login

		/// <summary>
		/// Encryption is answered as not supported, so a client that requires it, such as one with
		/// Encrypt=true in its connection string, fails to connect, where SQL Server would start
		/// TLS.
		/// </summary>
		void Prelogin()
		{
			// VERSION 15.0.2000, ENCRYPTION NOT_SUP, INSTOPT 0, MARS off.
			byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[] { 0 } };
			byte[] tokens = { 0x00, 0x01, 0x02, 0x04 };
			int offset = tokens.Length * 5 + 1;
			for (int i = 0; i < tokens.Length; i++)
			{
				B(tokens[i]);
				B(offset >> 8); B(offset);
				B(options[i].Length >> 8); B(options[i].Length);
				offset += options[i].Length;
			}
			B(0xFF);
			foreach (byte[] option in options)
				Bytes(option);
		}

		bool Login(byte[] login)
		{
			// Offset/length pair of the Database field (UCS-2 characters); user, password and the SSPI
			// blob are accepted as they come.
			int dbOffset = BitConverter.ToUInt16(login, 68), dbLength = BitConverter.ToUInt16(login, 70);
			string database = Encoding.Unicode.GetString(login, dbOffset, dbLength * 2);
			if (database.Length == 0)
				database = "master";
			try
			{
				Use(database);
			}
			catch (SqlError error)
			{
				Error(error);
				Done(0xFD, DoneError, 0);
				Flush();
				return false;
			}
			EnvChange(1, database, "master");
			Token(0xE3, () => { B(7); B(Collation.Length); Bytes(Collation); B(0); });
			EnvChange(2, "us_english", "");
			Token(0xAD, () =>
			{
				B(1);
				Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
				BVarChar("Microsoft SQL Server");
				Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
			});
			// The packet size is fixed at 4096 whatever size the login asked for, where SQL Server
			// takes the client's requested size.
			EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
			Done(0xFD, 0, 0);
			return true;
		}

		void Use(string database)
		{
			string file = Path.Combine(_dataFolder, database + ".db");
			if (!File.Exists(file) && !database.Equals("master", StringComparison.OrdinalIgnoreCase))
				throw new SqlError(4060, 11, string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", database));
			// Master with no master.db file is an empty in-memory SQLite database, so the system
			// tables and views of SQL Server's master are not there.
			_db = new SqliteConnection("Data Source=" + (File.Exists(file) ? file : ":memory:"));
			_db.Open();
			_database = database;
		}

		#endregion

		#region requests

		void Batch(byte[] message)
		{
			int headers = BitConverter.ToInt32(message, 0);
			string sql = Encoding.Unicode.GetString(message, headers, message.Length - headers);
			Execute(sql, new List<SqliteParameter>(), 0xFD);
		}

		void Rpc(byte[] message)
		{
			int pos = BitConverter.ToInt32(message, 0);
			int nameLength = BitConverter.ToUInt16(message, pos);
			pos += 2;
			if (nameLength == 0xFFFF)
			{
				int procId = BitConverter.ToUInt16(message, pos);
				pos += 2;
				// Only sp_executesql is served, by id or by name; every other procedure sent as
				// RPC, including sp_prepare and sp_execute, gets error 2812, where SQL Server runs
				// it.
				if (procId != 10)
				{
					Error(new SqlError(2812, 16, "Could not find stored procedure with id " + procId + "."));
					Done(0xFE, DoneError, 0);
					return;
				}
			}
			else
			{
				string name = Encoding.Unicode.GetString(message, pos, nameLength * 2);
				pos += nameLength * 2;
				if (!Regex.IsMatch(name, @"^(\[?dbo\]?\.)?\[?sp_executesql\]?$", RegexOptions.IgnoreCase))
				{
					Error(new SqlError(2812, 16, string.Format("Could not find stored procedure '{0}'.", name)));
					Done(0xFE, DoneError, 0);
					return;
				}
			}
			pos += 2;   // option flags
			List<SqliteParameter> parameters = new List<SqliteParameter>();
			string sql = null;
			int index = 0;
			try
			{
				while (pos < message.Length && message[pos] != 0x80 && message[pos] != 0xFF)
				{
					int length = message[pos];
					string name = Encoding.Unicode.GetString(message, pos + 1, length * 2);
					// The status byte skipped here is not looked at, so output parameters are
					// bound as input only and no RETURNVALUE token is sent back, unlike SQL
					// Server.
					pos += 1 + length * 2 + 1;
					object value = ReadValue(message, ref pos);
					// sp_executesql: @stmt, @params (the declarations), then the values.
					if (index == 0)
						sql = (string)value;
					else if (index > 1)
						parameters.Add(new SqliteParameter(name, value));
					index++;
				}
			}
			catch (SqlError error)
			{
				Error(error);
				Done(0xFE, DoneError, 0);
				return;
			}
			Execute(sql, parameters, 0xFF);
			B(0x79); U32(0);   // RETURNSTATUS
			Done(0xFE, 0, 0);
		}

		// Reads one RPC parameter value (TYPE_INFO + data) as the value handed to SQLite.
		static object ReadValue(byte[] m, ref int pos)
		{
			byte type = m[pos++];
			switch (type)
			{
				case 0x26: case 0x68: case 0x6D: case 0x6A: case 0x6C: case 0x6F: case 0x24:
				{
					int maxLength = m[pos++];
					byte precision = 0, scale = 0;
					if (type == 0x6A || type == 0x6C) { precision = m[pos++]; scale = m[pos++]; }
					int length = m[pos++];
					int start = pos;
					pos += length;
					if (length == 0)
						return DBNull.Value;
					switch (type)
					{
						case 0x26: return length == 1 ? m[start] : length == 2 ? BitConverter.ToInt16(m, start) : length == 4 ? BitConverter.ToInt32(m, start) : BitConverter.ToInt64(m, start);
						case 0x68: return m[start] != 0 ? 1 : 0;
						case 0x6D: return length == 4 ? BitConverter.ToSingle(m, start) : BitConverter.ToDouble(m, start);
						case 0x24: byte[] guid = new byte[16]; Buffer.BlockCopy(m, start, guid, 0, 16); return new Guid(guid).ToString();
						case 0x6F:
							DateTime date = new DateTime(1900, 1, 1).AddDays(length == 4 ? BitConverter.ToUInt16(m, start) : BitConverter.ToInt32(m, start));
							date = length == 4 ? date.AddMinutes(BitConverter.ToUInt16(m, start + 2)) : date.AddMilliseconds(Math.Round(BitConverter.ToUInt32(m, start + 4) * 10 / 3.0));
							return date.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
						default:
							byte[] magnitude = new byte[length];
							Buffer.BlockCopy(m, start + 1, magnitude, 0, length - 1);
							decimal d = (decimal)new BigInteger(magnitude) / (decimal)BigInteger.Pow(10, scale);
							// A decimal or numeric parameter reaches SQLite as a double, so digits
							// beyond a double's precision are lost, where SQL Server keeps the
							// exact value.
							return (double)(m[start] == 1 ? d : -d);
					}
				}
				case 0xE7: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
				{
					int maxLength = BitConverter.ToUInt16(m, pos);
					pos += 2;
					bool text = type != 0xA5 && type != 0xAD;
					if (text)
						pos += 5;
					byte[] data = maxLength == 0xFFFF ? ReadPlp(m, ref pos) : ReadUShortLen(m, ref pos);
					if (data == null)
						return DBNull.Value;
					if (!text)
						return data;
					// Non-Unicode text is always decoded as code page 1252; the collation skipped
					// above is ignored, where SQL Server uses it.
					return type == 0xE7 ? Encoding.Unicode.GetString(data) : Encoding.GetEncoding(1252).GetString(data);
				}
				default:
					throw new SqlError(8016, 16, "Parameter type 0x" + type.ToString("X2") + " is not supported.");
			}
		}

		static byte[] ReadUShortLen(byte[] m, ref int pos)
		{
			int length = BitConverter.ToUInt16(m, pos);
			pos += 2;
			if (length == 0xFFFF)
				return null;
			byte[] data = new byte[length];
			Buffer.BlockCopy(m, pos, data, 0, length);
			pos += length;
			return data;
		}

		static byte[] ReadPlp(byte[] m, ref int pos)
		{
			long total = BitConverter.ToInt64(m, pos);
			pos += 8;
			if (total == -1)
				return null;
			MemoryStream data = new MemoryStream();
			int chunk;
			while ((chunk = BitConverter.ToInt32(m, pos)) != 0)
			{
				data.Write(m, pos + 4, chunk);
				pos += 4 + chunk;
			}
			pos += 4;
			return data.ToArray();
		}

		#endregion

		#region execution

		static readonly Regex LeadingSets = new Regex(@"^\s*(SET\s+(\w+)\s+(ON|OFF)\s*;?\s*)*", RegexOptions.IgnoreCase);
		static readonly Regex TrailingSets = new Regex(@"(\s*\bSET\s+(\w+)\s+(ON|OFF)\s*;?\s*)*$", RegexOptions.IgnoreCase);
		static readonly Regex Exec = new Regex(@"^\s*EXEC(UTE)?\s+((\[?\w+\]?)\.)?\[?(\w+)\]?(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		// Runs a batch or an sp_executesql statement; doneToken is DONE for a batch, DONEINPROC inside an RPC.
		void Execute(string sql, List<SqliteParameter> parameters, int doneToken)
		{
			long rowCount = 0;
			Match trailing = null;
			try
			{
				// SET options in front of and behind the statement (SqlClient wraps a KeyInfo reader in
				// "SET NO_BROWSETABLE ON; ... SET NO_BROWSETABLE OFF;"); those behind apply after it.
				Match set = LeadingSets.Match(sql);
				ApplySets(set);
				sql = sql.Substring(set.Length);
				trailing = TrailingSets.Match(sql);
				sql = sql.Substring(0, trailing.Index);
				if (sql.Trim().Length == 0)
				{
					Done(doneToken, 0, 0);
					return;
				}
				SqliteCommand command = _db.CreateCommand();
				Match exec = Exec.Match(sql);
				if (exec.Success)
				{
					string file = Path.Combine(_dataFolder, exec.Groups[4].Value + ".sql");
					if (!File.Exists(file))
						throw new SqlError(2812, 16, string.Format("Could not find stored procedure '{0}'.", exec.Groups[4].Value));
					command.CommandText = File.ReadAllText(file);
					foreach (string argument in SplitArguments(exec.Groups[5].Value))
						command.Parameters.Add(new SqliteParameter { Value = Argument(argument, parameters) });
				}
				else
				{
					// The T-SQL the callers' own statements need and SQLite writes otherwise.
					sql = Regex.Replace(sql, @"\bISNULL\s*\(", "IFNULL(", RegexOptions.IgnoreCase);
					sql = Regex.Replace(sql, @"\bDATEADD\s*\(\s*(\w+)\s*,", "DATEADD('$1',", RegexOptions.IgnoreCase);
					sql = Regex.Replace(sql, @"\bTRUNCATE\s+TABLE\b", "DELETE FROM", RegexOptions.IgnoreCase);
					// Apart from the three rewrites above, T-SQL goes to SQLite unchanged, so
					// syntax SQLite lacks fails with SQLite's own message.
					command.CommandText = sql;
					command.Parameters.AddRange(parameters.ToArray());
				}
				using (SqliteDataReader reader = command.ExecuteReader(_browse ? CommandBehavior.KeyInfo : CommandBehavior.Default))
				{
					do
					{
						if (reader.FieldCount > 0)
							SendResult(reader, doneToken);
					} while (reader.NextResult());
					rowCount = reader.RecordsAffected;
				}
			}
			catch (SqlError error)
			{
				Error(error);
				Done(doneToken, DoneError, 0);
				return;
			}
			catch (Exception ex)
			{
				string text = ex is SqliteException ? ex.Message.Replace("SQLite error", "").Trim() : ex.Message;
				// Error numbers come from the message text; anything not matched is 50000 with
				// SQLite's wording, not SQL Server's own number and message.
				int number = text.Contains("no such table") ? 208 : text.Contains("no such column") ? 207 : text.Contains("syntax error") ? 102 : 50000;
				Error(new SqlError(number, 16, text));
				Done(doneToken, DoneError, 0);
				return;
			}
			finally
			{
				ApplySets(trailing);
			}
			Done(doneToken, rowCount < 0 ? 0 : DoneCount, Math.Max(rowCount, 0));
		}

		void ApplySets(Match set)
		{
			if (set == null)
				return;
			// Only NO_BROWSETABLE has an effect; other SET ... ON/OFF options in front of or
			// behind the statement are stripped and otherwise ignored, where SQL Server applies
			// them.
			for (int i = 0; i < set.Groups[2].Captures.Count; i++)
				if (set.Groups[2].Captures[i].Value.Equals("NO_BROWSETABLE", StringComparison.OrdinalIgnoreCase))
					_browse = set.Groups[3].Captures[i].Value.Equals("ON", StringComparison.OrdinalIgnoreCase);
		}

		static List<string> SplitArguments(string text)
		{
			List<string> arguments = new List<string>();
			StringBuilder current = new StringBuilder();
			bool quoted = false;
			foreach (char c in text)
			{
				if (c == '\'')
					quoted = !quoted;
				if (c == ',' && !quoted)
				{
					arguments.Add(current.ToString().Trim());
					current.Length = 0;
				}
				else
					current.Append(c);
			}
			if (current.ToString().Trim().Length > 0 || arguments.Count > 0)
				arguments.Add(current.ToString().Trim().TrimEnd(';'));
			return arguments;
		}

		static object Argument(string argument, List<SqliteParameter> parameters)
		{
			int equals = argument.IndexOf('=');
			// A named argument @p = value loses its name and binds by position to the next ? of
			// the file, where SQL Server binds by parameter name.
			if (argument.StartsWith("@") && equals > 0)
				argument = argument.Substring(equals + 1).Trim();
			if (argument.StartsWith("@"))
			{
				foreach (SqliteParameter parameter in parameters)
					if (string.Equals(parameter.ParameterName, argument, StringComparison.OrdinalIgnoreCase))
						return parameter.Value;
				throw new SqlError(137, 15, string.Format("Must declare the scalar variable \"{0}\".", argument));
			}
			if (argument.StartsWith("N'", StringComparison.OrdinalIgnoreCase))
				argument = argument.Substring(1);
			if (argument.StartsWith("'"))
				return argument.Substring(1, argument.Length - 2).Replace("''", "'");
			if (argument.Equals("NULL", StringComparison.OrdinalIgnoreCase))
				return DBNull.Value;
			long number;
			if (long.TryParse(argument, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				return number;
			return double.Parse(argument, CultureInfo.InvariantCulture);
		}

		#endregion

		#region result sets

		void SendResult(SqliteDataReader reader, int doneToken)
		{
			int count = reader.VisibleFieldCount;
			Column[] columns = new Column[count];
			List<object[]> rows = new List<object[]>();
			while (reader.Read())
			{
				object[] row = new object[count];
				for (int i = 0; i < count; i++)
					row[i] = reader.GetValue(i);
				rows.Add(row);
			}
			DataTable schema = _browse ? reader.GetSchemaTable() : null;
			List<string> tables = new List<string>();
			for (int i = 0; i < count; i++)
			{
				columns[i] = Describe(reader.GetName(i), reader.GetDataTypeName(i), reader.GetFieldType(i), rows, i);
				if (schema != null)
				{
					DataRow info = schema.Rows[i];
					string table = info["BaseTableName"] as string;
					if (!string.IsNullOrEmpty(table))
					{
						if (!tables.Contains(table))
							tables.Add(table);
						columns[i].TableNum = tables.IndexOf(table) + 1;
						columns[i].IsKey = info["IsKey"] is bool && (bool)info["IsKey"];
						columns[i].BaseColumn = info["BaseColumnName"] as string;
					}
				}
			}
			ColMetaData(columns);
			if (schema != null)
			{
				Token(0xA4, () =>
				{
					foreach (string table in tables)
					{
						B(1);
						UsVarChar(table);
					}
				});
				Token(0xA5, () =>
				{
					for (int i = 0; i < count; i++)
					{
						Column c = columns[i];
						bool differentName = c.TableNum > 0 && !string.IsNullOrEmpty(c.BaseColumn) && c.BaseColumn != c.Name;
						B(i + 1);
						B(c.TableNum);
						B((c.TableNum == 0 ? 0x04 : 0) | (c.IsKey ? 0x08 : 0) | (differentName ? 0x20 : 0));
						if (differentName)
							BVarChar(c.BaseColumn);
					}
				});
			}
			foreach (object[] row in rows)
			{
				B(0xD1);
				for (int i = 0; i < count; i++)
					Value(columns[i], row[i]);
			}
			Done(doneToken, DoneCount | DoneMore, rows.Count, 0xC1);
		}

		// The SQL Server type of a column: from SQLite's declared type, else from the values it holds.
		static Column Describe(string name, string declared, Type fieldType, List<object[]> rows, int index)
		{
			Column column = new Column { Name = name };
			Match size = Regex.Match(declared ?? "", @"\(\s*(\d+|max)\s*(,\s*(\d+)\s*)?\)", RegexOptions.IgnoreCase);
			Type type = fieldType;
			foreach (object[] row in rows)
				if (row[index] != DBNull.Value)
				{
					type = row[index].GetType();
					break;
				}
			bool fitsInt = true;
			int longest = 0;
			foreach (object[] row in rows)
			{
				object value = row[index];
				if (value is long && ((long)value < int.MinValue || (long)value > int.MaxValue))
					fitsInt = false;
				if (value is string)
					longest = Math.Max(longest, ((string)value).Length);
				if (value is byte[])
					longest = Math.Max(longest, ((byte[])value).Length);
			}
			// Types come from the values SQLite returns, so an integer column goes out as int
			// unless declared bigint or holding a value outside int's range, where SQL Server
			// reports each column's declared type.
			if (type == typeof(byte)) column.Kind = Kind.Int1;
			else if (type == typeof(short)) column.Kind = Kind.Int2;
			else if (type == typeof(int)) column.Kind = Kind.Int4;
			else if (type == typeof(long)) column.Kind = fitsInt && !Regex.IsMatch(declared ?? "", "bigint", RegexOptions.IgnoreCase) ? Kind.Int4 : Kind.Int8;
			else if (type == typeof(bool)) column.Kind = Kind.Bit;
			else if (type == typeof(double) || type == typeof(float)) column.Kind = Kind.Float;
			else if (type == typeof(decimal)) column.Kind = Kind.Decimal;
			else if (type == typeof(DateTime)) column.Kind = Kind.DateTime;
			else if (type == typeof(Guid)) column.Kind = Kind.Guid;
			else if (type == typeof(byte[])) column.Kind = Kind.VarBinary;
			else column.Kind = Kind.NVarChar;
			if (column.Kind == Kind.Decimal)
			{
				column.Precision = (byte)(size.Success && size.Groups[1].Value != "max" ? int.Parse(size.Groups[1].Value) : 18);
				column.Scale = (byte)(size.Groups[3].Success ? int.Parse(size.Groups[3].Value) : 0);
			}
			if (column.Kind == Kind.NVarChar || column.Kind == Kind.VarBinary)
			{
				int limit = column.Kind == Kind.NVarChar ? 4000 : 8000;
				int length = size.Success && size.Groups[1].Value != "max" ? int.Parse(size.Groups[1].Value) : limit;
				column.Length = longest > limit || (size.Success && size.Groups[1].Value == "max") ? -1 : Math.Min(Math.Max(length, Math.Max(longest, 1)), limit);
			}
			return column;
		}

		void ColMetaData(Column[] columns)
		{
			B(0x81);
			U16(columns.Length);
			foreach (Column c in columns)
			{
				U32(0);
				U16(c.IsKey ? 0x0008 : 0x0009);   // nullable unless key, updatability unknown
				switch (c.Kind)
				{
					case Kind.Int1: B(0x26); B(1); break;
					case Kind.Int2: B(0x26); B(2); break;
					case Kind.Int4: B(0x26); B(4); break;
					case Kind.Int8: B(0x26); B(8); break;
					case Kind.Bit: B(0x68); B(1); break;
					case Kind.Float: B(0x6D); B(8); break;
					case Kind.Decimal: B(0x6A); B(17); B(c.Precision); B(c.Scale); break;
					case Kind.DateTime: B(0x6F); B(8); break;
					case Kind.Guid: B(0x24); B(16); break;
					case Kind.NVarChar: B(0xE7); U16(c.Length < 0 ? 0xFFFF : c.Length * 2); Bytes(Collation); break;
					case Kind.VarBinary: B(0xA5); U16(c.Length < 0 ? 0xFFFF : c.Length); break;
				}
				BVarChar(c.Name);
			}
		}

		void Value(Column c, object value)
		{
			bool isNull = value == null || value == DBNull.Value;
			switch (c.Kind)
			{
				case Kind.Int1: case Kind.Int2: case Kind.Int4: case Kind.Int8:
					int size = c.Kind == Kind.Int1 ? 1 : c.Kind == Kind.Int2 ? 2 : c.Kind == Kind.Int4 ? 4 : 8;
					B(isNull ? 0 : size);
					if (!isNull)
					{
						long number = Convert.ToInt64(value, CultureInfo.InvariantCulture);
						for (int i = 0; i < size; i++)
							B((int)(number >> (8 * i)));
					}
					break;
				case Kind.Bit:
					B(isNull ? 0 : 1);
					if (!isNull) B(Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? 1 : 0);
					break;
				case Kind.Float:
					B(isNull ? 0 : 8);
					if (!isNull) Bytes(BitConverter.GetBytes(Convert.ToDouble(value, CultureInfo.InvariantCulture)));
					break;
				case Kind.Decimal:
					B(isNull ? 0 : 17);
					if (!isNull)
					{
						decimal d = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
						BigInteger scaled = BigInteger.Parse(decimal.Truncate(Math.Round(Math.Abs(d), c.Scale) * (decimal)BigInteger.Pow(10, c.Scale)).ToString(CultureInfo.InvariantCulture));
						byte[] magnitude = new byte[16];
						byte[] bytes = scaled.ToByteArray();
						Buffer.BlockCopy(bytes, 0, magnitude, 0, Math.Min(bytes.Length, 16));
						B(d < 0 ? 0 : 1);
						Bytes(magnitude);
					}
					break;
				case Kind.DateTime:
					B(isNull ? 0 : 8);
					if (!isNull)
					{
						DateTime date = value is DateTime ? (DateTime)value : DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
						U32((long)(date.Date - new DateTime(1900, 1, 1)).TotalDays);
						U32((long)Math.Round(date.TimeOfDay.TotalMilliseconds * 3 / 10));
					}
					break;
				case Kind.Guid:
					B(isNull ? 0 : 16);
					if (!isNull) Bytes(value is Guid ? ((Guid)value).ToByteArray() : new Guid(Convert.ToString(value)).ToByteArray());
					break;
				case Kind.NVarChar: case Kind.VarBinary:
					byte[] data = isNull ? null : c.Kind == Kind.VarBinary ? (byte[])value
						: Encoding.Unicode.GetBytes(value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));
					if (c.Length >= 0)
					{
						U16(isNull ? 0xFFFF : data.Length);
						if (!isNull) Bytes(data);
					}
					else if (isNull)
						U64(-1);
					else
					{
						U64(data.Length);
						if (data.Length > 0)
						{
							U32(data.Length);
							Bytes(data);
						}
						U32(0);
					}
					break;
			}
		}

		#endregion
	}
}
