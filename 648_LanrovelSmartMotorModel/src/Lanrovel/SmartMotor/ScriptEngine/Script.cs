using System;
using System.Globalization;
using System.IO;
using Lanrovel.SmartMotor.Model;

namespace Lanrovel.SmartMotor.ScriptEngine
{
    /// <summary>
    /// A script of the smart motor tool, run by "-script file". One command a line; empty lines
    /// and lines starting with '#' are skipped:
    ///   open file        opens a parameter set file (.xml as XML, else the binary format)
    ///   set Id text      sets a parameter of the open set from its value text
    ///   save file        saves the open set (.xml as XML, else the binary format)
    ///   read             reads the parameter set from the motor at the reader
    ///   write            writes the open set to the motor at the reader
    ///   return n         ends the script with the return code n
    /// A script that ends without "return" returns 0; a failing command throws.
    /// </summary>
    public class Script
    {
        private readonly string[] lines;
        private ParameterSet parameterSet;

        public Script(string fileName)
        {
            lines = File.ReadAllLines(fileName);
        }

        public int Execute()
        {
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }

                string[] words = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                string argument = words.Length > 1 ? words[1].Trim() : null;
                switch (words[0].ToLowerInvariant())
                {
                    case "open":
                        FileInfo file = new FileInfo(argument);
                        parameterSet = IsXml(file) ? ParameterSetManager.OpenParameterSetXml(file) : ParameterSetManager.OpenParameterSet(file);
                        break;
                    case "set":
                        string[] idAndText = argument.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                        Parameter parameter = OpenSet(i).GetParameter((ParameterId)Enum.Parse(typeof(ParameterId), idAndText[0], true));
                        string text = idAndText.Length > 1 ? idAndText[1] : string.Empty;
                        if (!parameter.ValidateInput(text, CultureInfo.InvariantCulture))
                        {
                            throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Line {0}: invalid value '{1}' for {2}.", i + 1, text, parameter.Id));
                        }

                        parameter.Value = parameter.ParseValueText(text, CultureInfo.InvariantCulture);
                        break;
                    case "save":
                        FileInfo target = new FileInfo(argument);
                        if (IsXml(target))
                        {
                            ParameterSetManager.SaveParameterSetXml(OpenSet(i), target);
                        }
                        else
                        {
                            ParameterSetManager.SaveParameterSet(OpenSet(i), target);
                        }

                        break;
                    case "read":
                        Connect();
                        CommunicationManager.FindTag();
                        parameterSet = new ParameterSet(CommunicationManager.Read());
                        break;
                    case "write":
                        ParameterSet toWrite = OpenSet(i);
                        Connect();
                        CommunicationManager.FindTag();
                        CommunicationManager.Write(toWrite);
                        break;
                    case "return":
                        return int.Parse(argument, CultureInfo.InvariantCulture);
                    default:
                        throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Line {0}: unknown command '{1}'.", i + 1, words[0]));
                }
            }

            return 0;
        }

        private static bool IsXml(FileInfo file)
        {
            return string.Equals(file.Extension, ".xml", StringComparison.OrdinalIgnoreCase);
        }

        private ParameterSet OpenSet(int lineIndex)
        {
            if (parameterSet == null)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Line {0}: no parameter set is open.", lineIndex + 1));
            }

            return parameterSet;
        }

        private static void Connect()
        {
            if (!CommunicationManager.IsConnected && !CommunicationManager.Connect())
            {
                throw new RfidException(RfidError.NfcAdapterNotAvailable);
            }
        }
    }
}
