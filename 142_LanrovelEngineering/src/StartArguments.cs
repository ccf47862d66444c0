using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// The arguments this program was started with (the process's command line), plus those that
    /// later started instances hand over to it.
    /// </summary>
    public static class StartArguments
    {
        private static readonly object syncRoot = new object();
        private static List<string> arguments;

        private static List<string> Arguments =>
            arguments ?? (arguments = Environment.GetCommandLineArgs().Skip(1).ToList());

        /// <summary>Appends the arguments handed over by another instance.</summary>
        public static void Add(params string[] args)
        {
            lock (syncRoot)
            {
                Arguments.AddRange(args);
            }
        }

        /// <summary>The index of the first argument equal to the option (ignoring case); -1 if none is.</summary>
        public static int IndexOf(string option)
        {
            lock (syncRoot)
            {
                return Arguments.FindIndex(argument => string.Equals(argument, option, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>The argument at the index; null when there is none.</summary>
        public static string GetArgument(int index)
        {
            lock (syncRoot)
            {
                return index >= 0 && index < Arguments.Count ? Arguments[index] : null;
            }
        }
    }
}
