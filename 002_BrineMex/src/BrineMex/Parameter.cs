/*
 * Parses command-line arguments of the form "-NAME" or "-NAME:value" into read-only settings.
 * Names are matched case-insensitively, and unknown names are ignored without error. Later
 * duplicates overwrite earlier ones.
 */
using System;
using System.Reflection;

namespace BrineMex
{
	public class Parameter
	{
		private bool _batch = false;
		private bool _cleanup = false;
		private bool _config = false;
		private bool _chooseDestination = false;
		private bool _noPhoneNumberValidation = false;
		private string _server = null;
		private string _db = null;
		private string _view = null;
		private string _cfgfile = null;
		private string _repeat = null;

		private string _idFieldName = "User4";

		private string[] _rawArgs = null;

		public Parameter(string[] args)
		{
			_rawArgs = args;

			foreach (string arg in args)
			{
				// Splitting at the first colon only keeps colons inside the value, so
				// "-server:host:1433" yields key "-server" and value "host:1433".
				string[] argSplit = arg.Split(":".ToCharArray(), 2);
				switch (argSplit.Length)
				{
					case 1:
						switch (argSplit[0].ToUpper())
						{
							case "-CLEANUP":
								_cleanup = true;
								break;
							case "-BATCH":
								_batch = true;
								break;
							case "-CONFIG":
								_config = true;
								break;
							case "-CHOOSEDESTINATION":
								_chooseDestination = true;
								break;
							case "-NOPHONENUMBERVALIDATION":
								_noPhoneNumberValidation = true;
								break;
						}
						break;
					case 2:
						string key = argSplit[0];
						string val = argSplit[1];
						switch (key.ToUpper())
						{
							case "-SERVER":
							case "-S":
								_server = val;
								break;
							case "-D":
							case "-DATABASE":
								_db = val;
								break;
							case "-V":
							case "-VIEW":
								_view = val;
								break;
							case "-CONFIGFILE":
								_cfgfile = val;
								break;
							case "-REPEAT":
								_repeat = val;
								break;
							case "-ID":
								// The id field name is stored upper-cased; "-id:user2" gives
								// "USER2".
								_idFieldName = val.ToUpper();
								break;
						}
						break;
				}
			}
		}

		private bool _ValidIdFieldname()
		{
			if (_idFieldName == null) return true;

			bool ret = false; // default wait for a valid id fieldname
			string[] IdFields = new string[] {"User1", "User2", "User3", "User4", "ReferredBy"};

			foreach (string id in IdFields)
			{
				if (id.ToUpper().Equals(_idFieldName.ToUpper())) return true; // break if valid
			}

			return ret;
		}

		/// <summary>
		/// Configuration mode needs no connection details; otherwise server, database and view must
		/// all have been given.
		/// </summary>
		public bool ValidParams => _config || (_server != null && _db != null && _view != null);

		public bool ChooseDestination => _chooseDestination;

		public bool NoPhoneNumberValidation => _noPhoneNumberValidation;

		public bool Configuration => _config;

		public bool Cleanup => _cleanup;

		public bool Batch => _batch;

		public string Server => _server;

		public string Database => _db;

		public string View => _view;

		public string ConfigFile => _cfgfile;

		public TimeSpan RepeatTimeSpan
		{
			get
			{
				// Zero is returned when no repeat value was given or it cannot be parsed.
				TimeSpan repeat = new TimeSpan(0, 0, 0);
				if (!String.IsNullOrEmpty(_repeat))
				{
					try
					{
						// Expects HHMM digits: "0130" gives 1 hour 30 minutes. A value shorter
						// than four characters, or one with non-digits, throws here, and the
						// exception is swallowed, leaving zero.
						repeat = new TimeSpan(Int32.Parse(_repeat.Substring(0, 2)), Int32.Parse(_repeat.Substring(2, 2)), 0);
					}
					catch (Exception)
					{
					}
				}
				return repeat;
			}
		}

		public string IdFieldName => _idFieldName;

		public override string ToString()
		{
			// Rebuilds the command line from the entry assembly's name plus the original arguments
			// joined with spaces.
			string cmd = Assembly.GetEntryAssembly().GetName().Name + ".exe ";
			if (_rawArgs != null)
			{
				cmd += String.Join(" ", _rawArgs);
			}
			return cmd;
		}
	}
}
