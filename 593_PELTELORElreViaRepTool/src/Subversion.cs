/*
 * Runs the svn command-line client as a child process for single operations such as checkout,
 * commit, copy and lock. Each call blocks until svn exits and returns its exit code. Each method
 * formats an argument string and quotes paths, URLs and credentials through Quote. The additional
 * options text is passed through unchanged, ahead of the positional arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace PELTELOR.ElreVia.RepTool
{
	public abstract class Subversion
	{
		/// <summary>
		/// Blocks the calling thread until svn exits; a nonzero exit code is returned to the caller
		/// as the failure signal, and no exception is raised for it.
		/// </summary>
		private static int Exec(string stArguments)
		{
            Process procSvn = Process.Start("svn", stArguments);
            procSvn.WaitForExit();
			return procSvn.ExitCode;
        }

        /// <summary>
        /// Wraps a value in double quotes so the standard Windows argument parser reads back the
        /// exact string; backslashes are copied literally unless they come before a quote or the
        /// closing quote.
        /// </summary>
        private static string Quote(string stValue)
        {
            StringBuilder sb = new StringBuilder("\"");
            if (stValue != null)
            {
                int nBackslashes = 0;
                foreach (char c in stValue)
                {
                    if (c == '\\')
                    {
                        nBackslashes++;
                        continue;
                    }
                    // Before a literal quote, n pending backslashes become 2n+1, so the parser
                    // yields n backslashes followed by the quote; e.g. a lone quote character is
                    // written as backslash-quote.
                    sb.Append('\\', c == '"' ? nBackslashes * 2 + 1 : nBackslashes);
                    nBackslashes = 0;
                    sb.Append(c);
                }
                // Trailing backslashes are doubled so they do not escape the closing quote; e.g. a
                // path ending in one backslash gets two backslashes before the closing quote.
                sb.Append('\\', nBackslashes * 2);
            }
            sb.Append('"');
            return sb.ToString();
        }

        #region Public methods

        public static int Checkout(string stRepositoryUrl, string stTargetPath, string stAdditionalOptions)
        {
            return Exec(String.Format("checkout {0} {1} {2}", stAdditionalOptions, Quote(stRepositoryUrl), Quote(stTargetPath)));
        }

		public static int List(string stRepositoryUrl, string stAdditionalOptions)
		{
			return Exec(String.Format("list {0} {1}", stAdditionalOptions, Quote(stRepositoryUrl)));
        }

        public static int Commit(string stWorkingPath, string stMessage, string stUser, string stPassword, string stAdditionalOptions)
        {
            return Commit(new[] { stWorkingPath }, stMessage, stUser, stPassword, stAdditionalOptions);
        }

        /// <summary>
        /// All paths go into a single svn commit. A null user or password leaves out that switch,
        /// while a null message still passes an empty quoted message.
        /// </summary>
        public static int Commit(IEnumerable<string> workingPaths, string stMessage, string stUser, string stPassword, string stAdditionalOptions)
        {
            StringBuilder sbArguments = new StringBuilder("commit ");
            if (stUser != null)
            {
                sbArguments.Append("--username " + Quote(stUser) + " ");
            }
            if (stPassword != null)
            {
                sbArguments.Append("--password " + Quote(stPassword) + " ");
            }
            sbArguments.Append("--message " + Quote(stMessage) + " ");
            // The additional options are inserted unquoted, so a caller may pass several switches
            // in one string; null adds only a space.
            sbArguments.Append(stAdditionalOptions + " ");
            foreach (string stPath in workingPaths)
			{
                sbArguments.Append(" " + Quote(stPath));
			}
            return Exec(sbArguments.ToString());
        }

        /// <summary>
        /// Unlike Commit, a null message leaves out --message entirely.
        /// </summary>
        public static int Copy(string stSource, string stTarget, string stUser, string stPassword, string stMessage, string stAdditionalOptions)
        {
            StringBuilder sbArguments = new StringBuilder("copy ");
            if (stUser != null)
            {
                sbArguments.Append("--username " + Quote(stUser) + " ");
            }
            if (stPassword != null)
            {
                sbArguments.Append("--password " + Quote(stPassword) + " ");
            }
            if (stMessage != null)
            {
                sbArguments.Append("--message " + Quote(stMessage) + " ");
            }
            sbArguments.Append(stAdditionalOptions + " ");
            sbArguments.Append(Quote(stSource) + " ");
            sbArguments.Append(Quote(stTarget) + " ");
            return Exec(sbArguments.ToString());
        }

        public static int MakeDir(string stPath, string stAdditionalOptions)
        {
            return Exec(String.Format("mkdir {0} {1}", stAdditionalOptions, Quote(stPath)));
        }

        internal static int Delete(string stPath, string stAdditionalOptions)
        {
            return Exec(String.Format("delete {0} {1}", stAdditionalOptions, Quote(stPath)));
        }

        internal static int Add(string stPath, string stAdditionalOptions)
        {
            return Exec(String.Format("add {0} {1}", stAdditionalOptions, Quote(stPath)));
        }

        internal static int Update(string stPath, string stAdditionalOptions)
        {
            return Exec(String.Format("update {0} {1}", stAdditionalOptions, Quote(stPath)));
        }

        internal static int Move(string stSrcPath, string stDestPath, string stAdditionalOptions)
        {
            return Exec(String.Format("move {0} {1} {2}", stAdditionalOptions, Quote(stSrcPath), Quote(stDestPath)));
        }

        internal static int Lock(string stPath, string stAdditionalOptions)
        {
            return Exec(String.Format("lock {0} {1}", stAdditionalOptions, Quote(stPath)));
        }

        internal static int Unlock(string stPath, string stAdditionalOptions)
        {
            return Exec(String.Format("unlock {0} {1}", stAdditionalOptions, Quote(stPath)));
        } 

        #endregion
    }
}
