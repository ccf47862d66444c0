/*
 * Takes the process's raw command line, drops the executable name, and splits the rest once, in
 * the constructor, into switches, name/value options and bare subjects. Parsing walks one shared
 * cursor through the text and stops at the first malformed part. That error is kept in Error, and
 * the parts parsed before it stay available. Lookups of switches and options ignore case.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Diagnostics;

namespace PELTELOR.ElreVia.IPMCLI
{
	public class CommandLine
	{
		/// <summary>
		/// All parse methods index this buffer through the same ref cursor, so each one leaves the
		/// position just past what it consumed.
		/// </summary>
		private StringBuilder _cmdLine = new StringBuilder();
		/// <summary>
		/// Stays null unless parsing fails; only the first failure is stored, because the parse
		/// loop stops there.
		/// </summary>
		private string _stError;
		private StringCollection _switches = new StringCollection();
		/// <summary>
		/// StringDictionary stores keys in lower case, so Options returns lower-cased names, and a
		/// repeated option keeps its last value.
		/// </summary>
		private StringDictionary _options = new StringDictionary();
		private StringCollection _subjects = new StringCollection();

		public CommandLine()
		{
			_cmdLine.Append(CommandLineWithoutExeName);
			Parse();
		}

		public bool HasError
		{
			get { return _stError != null; }
		}

		public string Error
		{
			get { return _stError; }
		}

		public string[] Switches
		{
			get
			{
				string[] result = new string[_switches.Count];
				_switches.CopyTo(result, 0);
				return result;
			}
		}

		/// <summary>
		/// A linear scan, because switches may repeat and are stored as typed.
		/// </summary>
		public bool ContainsSwitch(string stSwitch)
		{
			foreach (string str in _switches)
			{
				if (String.Compare(str, stSwitch, StringComparison.OrdinalIgnoreCase) == 0)
					return true;
			}
			return false;
		}

		public string[] Options
		{
			get
			{
				System.Collections.ICollection keys = _options.Keys;
				string[] sKeys = new string[keys.Count];
				keys.CopyTo(sKeys, 0);
				return sKeys;
			}
		}

		/// <summary>
		/// Returns null when the option was not given.
		/// </summary>
		public string GetOptionValue(string stOption)
		{
			foreach (System.Collections.DictionaryEntry entry in _options)
			{
				if (String.Compare((string)entry.Key, stOption, StringComparison.OrdinalIgnoreCase) == 0)
					return (string)entry.Value;
			}
			return null;
		}

		public string[] Subjects
		{
			get
			{
				string[] result = new string[_subjects.Count];
				_subjects.CopyTo(result, 0);
				return result;
			}
		}

		#region Parse methods

		/// <summary>
		/// Ends at the end of the text or at the first part that fails; ParsePart returns true at
		/// the end, so trailing spaces are harmless.
		/// </summary>
		private void Parse()
		{
			int nPosition = 0;
			while (nPosition < _cmdLine.Length)
			{
				if (!ParsePart(ref nPosition))
					break;
			}
		}

		private bool ParsePart(ref int nPosition)
		{
			while (nPosition < _cmdLine.Length && char.IsWhiteSpace(_cmdLine[nPosition]))
				nPosition++;
			if (nPosition == _cmdLine.Length)
				return true;

			switch (_cmdLine[nPosition])
			{
				case '-':
				case '/':
					return ParseSwitchOrOption(ref nPosition);
				case '"':
				case '\'':
					return ParseSubject(ref nPosition);
				default:
					// A bare word must start with a letter, digit or underscore; for example "+x"
					// sets the error "Illegal parameter start: +".
					if (char.IsLetterOrDigit(_cmdLine[nPosition]) || _cmdLine[nPosition] == '_')
						return ParseSubject(ref nPosition);
					_stError = String.Format("Illegal parameter start: {0}", _cmdLine[nPosition]);
					return false;
			}
		}

		/// <summary>
		/// Accepts a "/", "-", "--" or "/-" prefix and then a name; "--out=a.txt" stores option
		/// "out" as "a.txt", while "/v" adds switch "v".
		/// </summary>
		private bool ParseSwitchOrOption(ref int nPosition)
		{
			int start = nPosition;
			Debug.Assert(_cmdLine[nPosition] == '/' || _cmdLine[nPosition] == '-');
			nPosition++;
			if (nPosition < _cmdLine.Length && _cmdLine[nPosition] == '-')
				nPosition++;
			string strOptionStart = _cmdLine.ToString(start, nPosition - start);
			string strName = ParseName(ref nPosition);
			if (strName == null)
			{
				_stError = String.Format("Option or switch expected: {0}", strOptionStart);
				return false;
			}
			// The value must follow ':' or '=' directly; with "-o: x" the value read stops at the
			// space, returns null and sets "Option value missing: o".
			if (nPosition < _cmdLine.Length && (_cmdLine[nPosition] == ':' || _cmdLine[nPosition] == '='))
			{
				nPosition++;
				string stValue = ParseStringOrValue(ref nPosition);
				if (stValue == null)
				{
					_stError = String.Format("Option value missing: {0}", strName);
					return false;
				}
				_options[strName] = stValue;
			}
			else
				_switches.Add(strName);
			return true;
		}

		private bool ParseSubject(ref int nPosition)
		{
			int start = nPosition;
			string s = ParseStringOrValue(ref nPosition);
			if (s == null)
			{
				_stError = String.Format("Invalid parameter: {0}", _cmdLine.ToString(start, nPosition - start));
				return false;
			}
			// A quoted empty string such as "" is rejected here after its quotes are trimmed away.
			if (s.Length == 0)
			{
				_stError = "Empty parameter";
				return false;
			}
			_subjects.Add(s);
			return true;
		}

		private string ParseName(ref int nPosition)
		{
			int start = nPosition;
			while (nPosition < _cmdLine.Length && (char.IsLetterOrDigit(_cmdLine[nPosition]) || _cmdLine[nPosition] == '_'))
				nPosition++;
			return (start != nPosition) ? _cmdLine.ToString(start, nPosition - start) : null;
		}

		/// <summary>
		/// An unquoted value runs to the next whitespace, so any quotes inside it are kept.
		/// </summary>
		private string ParseValue(ref int nPosition)
		{
			int start = nPosition;
			while (nPosition < _cmdLine.Length && !char.IsWhiteSpace(_cmdLine[nPosition]))
				nPosition++;
			return (start != nPosition) ? _cmdLine.ToString(start, nPosition - start) : null;
		}

		/// <summary>
		/// A quoted value ends at the next matching quote and is returned with all leading and
		/// trailing quote characters trimmed; an unclosed quote gives null.
		/// </summary>
		private string ParseStringOrValue(ref int nPosition)
		{
			if (nPosition < _cmdLine.Length && (_cmdLine[nPosition] == '\'' || _cmdLine[nPosition] == '"'))
			{
				int start = nPosition;
				char stop = _cmdLine[nPosition];
				nPosition++;
				while (nPosition < _cmdLine.Length)
				{
					if (_cmdLine[nPosition] == stop)
					{
						nPosition++;
						string sresult = _cmdLine.ToString(start, nPosition - start);
						return (sresult.Length > 0) ? sresult.Trim('\'', '"') : null;
					}
					nPosition++;
				}
				return null;
			}
			else
				return ParseValue(ref nPosition);
		}
		#endregion

		/// <summary>
		/// Skips the first token, either up to its matching closing quote or up to the first space,
		/// then drops one more character. With "x.exe -v" the cursor stops at the space, giving
		/// "-v"; with no arguments it reaches the end and returns empty.
		/// </summary>
		private static string CommandLineWithoutExeName
		{
			get
			{
				string aa = Environment.CommandLine;
				int t = 0;
				if (aa.Length == 0)
					return String.Empty;
				t++;
				switch (aa[0])
				{
					case '"':
						while (t < aa.Length && aa[t] != '"')
							t++;
						break;
					case '\'':
						while (t < aa.Length && aa[t] != '\'')
							t++;
						break;
					default:
						while (t < aa.Length && aa[t] != ' ')
							t++;
						break;
				}
				return (t < aa.Length) ? aa.Substring(t + 1) : String.Empty;
			}
		}
	}
}
