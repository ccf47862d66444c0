using System;
using System.Collections.Generic;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// The command line of the window mode: "/INPUT:&lt;file&gt;[;&lt;file&gt;...]" names the data
    /// files to select (the key may be repeated), "/LOADERPWD:&lt;password&gt;" the loader password.
    /// Keys are matched after leading '/' or '-' are removed, case ignored.
    /// </summary>
    public class GuiCmdLine
    {
        private const string InputKey = "INPUT";
        private const string LoaderPwdKey = "LOADERPWD";

        /// <summary>The keys that hand the command line to the window (upper case).</summary>
        public static readonly IList<string> InputKeys = new List<string> { InputKey, LoaderPwdKey }.AsReadOnly();

        private readonly List<string> inputFiles = new List<string>();

        public GuiCmdLine(IEnumerable<string> args)
        {
            bool first = true;
            foreach (string arg in args)
            {
                // The first entry is the program itself.
                if (first || string.IsNullOrEmpty(arg))
                {
                    first = false;
                    continue;
                }

                string trimmed = arg.TrimStart('/', '-');
                int colon = trimmed.IndexOf(':');
                if (colon <= 0)
                {
                    continue;
                }

                string key = trimmed.Substring(0, colon).ToUpperInvariant();
                string value = trimmed.Substring(colon + 1).Trim('"');
                if (key == InputKey)
                {
                    IsInput = true;
                    inputFiles.AddRange(value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                }
                else if (key == LoaderPwdKey)
                {
                    HasLoaderPwd = true;
                    LoaderPwdValue = value;
                }
            }
        }

        public bool IsInput { get; private set; }

        public IEnumerable<string> InputFiles => inputFiles;

        public bool HasLoaderPwd { get; private set; }

        public string LoaderPwdValue { get; private set; }
    }
}
