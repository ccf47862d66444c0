/*
 * Splits the process's arguments, minus the executable path, into three groups: switches (/name,
 * -name or --name), options (the same prefixes followed by ':' or '=' and a value) and subjects
 * (bare or quoted words). The constructor captures the text once and parses it left to right, with
 * every parse step advancing one shared position. The first malformed part records a message and
 * stops parsing, leaving the parts read before it in place.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
  /// <summary>
  /// Parses a command line
  /// </summary>
  public class CommandLine
  {
    /// <summary>
    /// Null while parsing succeeds; only the step that stops parsing sets it, so it holds at most
    /// one message.
    /// </summary>
    private string _stError = null;
    private StringBuilder _cmdLine = new StringBuilder();
    private StringCollection _switches = new StringCollection();
    /// <summary>
    /// StringDictionary stores keys in lower case, so Options returns lower-cased names; a repeated
    /// option overwrites its earlier value.
    /// </summary>
    private StringDictionary _options = new StringDictionary();
    private StringCollection _subjects = new StringCollection();
    /// <summary>
    /// Contructor
    /// </summary>
    public CommandLine() { _cmdLine.Append(CommandLineWithoutExeName); Parse(); }

    public bool HasError { get { return (_stError != null); } }
    /// <summary>
    /// gibt nach dem Parsen des CommandLine ein String mit Fehlermeldung/return m after analyzing ... a string with the error
    /// </summary>
    public string Error { get { return _stError; } }
    /// <summary>
    /// gibt n die in der commandline gefundenen Schaltern/ returns the switches in the commandline
    /// </summary>
    public string[] Switches
    {
      // Builds a fresh copy on every call, so callers cannot change the parsed switches;
      // duplicates and original casing are kept.
      get
      {
        string[] switches = new string[_switches.Count];
        _switches.CopyTo(switches, 0);
        return switches;
      }
    }

    public bool ContainsSwitch(string stSwitch)
    {
      foreach (string nextswitch in _switches)
        if (string.Equals(nextswitch, stSwitch, StringComparison.OrdinalIgnoreCase))
          return true;
      return false;
    }
    /// <summary>
    /// gibt die in der Commandline gefundenen Optionen zurück/ returns the options in the commandline
    /// </summary>
    public string[] Options
    {
      get
      {
        System.Collections.ICollection col = _options.Keys;
        string[] options = new string[col.Count];
        col.CopyTo(options, 0);
        return options;
      }
    }

    public string GetOptionValue(string stOption)
    {
      // Walks every entry with a case-insensitive match and returns null when no option of that
      // name was given.
      foreach (System.Collections.DictionaryEntry currentOption in _options)
      {
        if (string.Equals((string)currentOption.Key, stOption, StringComparison.OrdinalIgnoreCase))
          return (string) currentOption.Value;
      }
      return null;
    }

    public string[] Subjects
    {
      get
      {
        string[] subjects = new string[_subjects.Count];
        _subjects.CopyTo(subjects, 0);
        return subjects;
      }
    }

    private void Parse()
    {
      // ParsePart advances nPosition itself; a false return means an error was recorded, and the
      // rest of the line is ignored.
      for (int nPosition = 0; nPosition < _cmdLine.Length; )
        if (!ParsePart(ref nPosition))
            break;
    }

    private bool ParsePart(ref int nPosition)
    {
      while (nPosition < _cmdLine.Length && char.IsWhiteSpace(_cmdLine[nPosition]))
        nPosition++;
      if (nPosition >= _cmdLine.Length)
        return true; // Nothing to be parsed
      switch(_cmdLine[nPosition])
      {
        case '-':
        case '/':
          return ParseSwitchOrOption(ref nPosition);
        case '"':
        case '\'':
          return ParseSubject(ref nPosition);
        default:
          // Any other first character, such as '=' or '@', cannot start a part and ends parsing
          // with an error naming it.
          if (Char.IsLetterOrDigit(_cmdLine[nPosition]) || _cmdLine[nPosition] == '_')
            return ParseSubject(ref nPosition);
          _stError = string.Format(Strings.IllegalParameterStart, _cmdLine[nPosition]);
          return false;
      }
    }

    private bool ParseSwitchOrOption(ref int nPosition)
    {
      int nStart = nPosition;
      Debug.Assert(_cmdLine[nPosition] == '/' || _cmdLine[nPosition] == '-');
      nPosition++;
      // Accepts "--name" as well as "-name" and "/name"; the prefix kept in stSwitchType is used
      // only in the error message.
      if (nPosition < _cmdLine.Length && _cmdLine[nPosition] == '-')
        nPosition++; // Be more or less compatible to Gnu style options
      string stSwitchType = _cmdLine.ToString(nStart, nPosition - nStart);
      string stName = ParseName(ref nPosition);
      // No name character follows the prefix, as with a lone "-" or "/:x".
      if (stName == null)
      {
        _stError = string.Format(Strings.OptionOrSwitchExpected, stSwitchType);
        return false;
      }
      
      // A ':' or '=' directly after the name makes an option: "/out:a.txt" stores out=a.txt, while
      // "/out" alone is a switch. "/out: a.txt" leaves no value after the separator and is an
      // error.
      if (nPosition < _cmdLine.Length && (_cmdLine[nPosition] == ':' || _cmdLine[nPosition] == '='))
      {
        nPosition++;
        string stValue = ParseStringOrValue(ref nPosition);
        if (stValue == null)
        {
          _stError = string.Format(Strings.OptionValueMissing, stName);
          return false;
        }
        _options[stName] = stValue;
      }
      else
        _switches.Add(stName);
      return true;
    }

    private bool ParseSubject(ref int nPosition)
    {
      int nStartPos = nPosition;
      string stSubject = ParseStringOrValue(ref nPosition);
      if (stSubject == null)
      {
        // Shows the text consumed before the failure; for an unterminated quote that is the rest
        // of the line.
        _stError = string.Format(Strings.InvalidParameter, _cmdLine.ToString(nStartPos, nPosition - nStartPos));
        return false;
      }
      // Only a pair of quotes with nothing between them yields an empty subject.
      if (stSubject.Length == 0)
      {
        _stError = Strings.EmptyParameter;
        return false;
      }
      _subjects.Add(stSubject);
      return true;
    }

    private string ParseName(ref int nPosition)
    {
      int nStart = nPosition;
      while (nPosition < _cmdLine.Length && (Char.IsLetterOrDigit(_cmdLine[nPosition]) || _cmdLine[nPosition] == '_'))
        nPosition++;
      if (nStart != nPosition)
        return _cmdLine.ToString(nStart, nPosition - nStart);
      return null;
    }

    private string ParseValue(ref int nPosition)
    {
      int nStart = nPosition;
      // An unquoted value runs to the next whitespace, so quote characters inside it are kept
      // literally.
      while (nPosition < _cmdLine.Length && !Char.IsWhiteSpace(_cmdLine[nPosition]))
        nPosition++;
      if (nStart != nPosition)
        return _cmdLine.ToString(nStart, nPosition - nStart);
      return null;
    }

    private string ParseStringOrValue(ref int nPosition)
    {
      if (nPosition >= _cmdLine.Length)
        return null;
      if (_cmdLine[nPosition] != '\'' && _cmdLine[nPosition] != '"') // value only
        return ParseValue(ref nPosition);

      // Assume string
      int nStart = nPosition;
      char cMatch = _cmdLine[nPosition];
      nPosition++;
      // No escape handling: the first matching quote closes the string, so a quoted value may hold
      // spaces and the other quote kind, but not its own.
      while (nPosition < _cmdLine.Length)
      {
        if (_cmdLine[nPosition] == cMatch)
        {
          nPosition++;
          // The slice includes both quotes, and Trim strips them, leaving only the text between.
          string stValue = _cmdLine.ToString(nStart, nPosition - nStart);
          if (stValue.Length > 0)
            return stValue.Trim(cMatch);
          else
            return null;
        }
        nPosition++;
      }

      // An unterminated quote gives null, which callers report as a missing value or an invalid
      // parameter.
      return null; // Match not found
    }

    /// <summary>
    /// Kommandozeile ohne Start-EXE - Pfad/
    /// Command Line without EXE Path
    /// </summary>
    public static string CommandLineWithoutExeName
    {
      get
      {
          string stCommandLine = System.Environment.CommandLine;
          if (string.IsNullOrEmpty(stCommandLine))
            return string.Empty;

          // A quoted path ends at its closing quote, an unquoted one at the first space; with no
          // such delimiter there are no arguments and the result is empty.
          int nOffset = -1;
          switch (stCommandLine[0])
          {
              case '"':
                  nOffset = stCommandLine.IndexOf('"', 1);
                  break;
              case '\'':
                  nOffset = stCommandLine.IndexOf('\'', 1);
                  break;
              default:
                  nOffset = stCommandLine.IndexOf(' ', 1);
                  break;
          }
          if (nOffset < 0 || nOffset >= stCommandLine.Length)
            return string.Empty;

          // For the line "C:\app.exe" /v with the path quoted, the closing quote is at index 11
          // and the result is " /v"; ParsePart skips the leading space.
          return stCommandLine.Substring(nOffset + 1);
      }
    }
  }
}
