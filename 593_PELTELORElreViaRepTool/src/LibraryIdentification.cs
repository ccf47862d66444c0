/*
 * Holds the title, company, version and library file name that identify a library, built from
 * explicit values or from command-line options. The constructor rejects null for the first three
 * values and derives or completes the file name so that it ends in .library.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RepTool
{
	public class LibraryIdentification
	{
        private string _stTitle;
        public string Title
        {
            get { return _stTitle; }
        }

        private string _stCompany;
        public string Company
        {
            get { return _stCompany; }
        }

        private string _stVersion;
        public string Version
        {
            get { return _stVersion; }
        }

        private string _stLibraryFileName;
        public string LibraryFileName
        {
            get { return _stLibraryFileName; }
        }

        public LibraryIdentification(string stTitle, string stCompany, string stVersion) : this(stTitle, stCompany, stVersion, null)
        {
        }

        /// <summary>
        /// Examples: title MyLib with no file name gives MyLib.library; file name Base gives
        /// Base.library; Base.library is kept unchanged. The suffix check is case-sensitive.
        /// </summary>
        public LibraryIdentification(string stTitle, string stCompany, string stVersion, string stLibFileName)
        {
            if (stTitle == null)
            {
                throw new ArgumentNullException("stTitle");
            }
            if (stCompany == null)
            {
                throw new ArgumentNullException("stCompany");
            }
            if (stVersion == null)
            {
                throw new ArgumentNullException("stVersion");
            }
            _stTitle = stTitle;
            _stCompany = stCompany;
            _stVersion = stVersion;
            _stLibraryFileName = stLibFileName;
            if (string.IsNullOrEmpty(_stLibraryFileName))
            {
                _stLibraryFileName = stTitle + ".library";
            }
            if (!_stLibraryFileName.EndsWith(".library"))
            {
                _stLibraryFileName = _stLibraryFileName + ".library";
            }
        }

        /// <summary>
		/// Create a <see cref="LibraryIdentification"/> object from the command line options
		/// title, company, version and libfilename.
		/// Command line options title, version and company have to be always set.
		/// </summary>
		/// <param name="cmdLine">list of parameters</param>
		/// <param name="stError">error description</param>
		/// <returns>LibraryIdentification object, or <c>null</c> in case of an error</returns>
		internal static LibraryIdentification FromCommandLine(CommandLine cmdLine, out string stError)
		{
			// Options are checked in the order title, version, company; the first one missing is
			// reported through stError and null is returned. Only a null value from GetOptionValue
			// counts as missing.
			Debug.Assert(cmdLine != null);
			// variables
			string title;
			string version;
			string company;
			string stLibFileName;
			// check command line options
            title = cmdLine.GetOptionValue("title");
			if (title == null)
			{
				stError = "'title' missing";
				return null;
			}
            version = cmdLine.GetOptionValue("version");
            if (version == null)
			{
				stError = "'version' missing";
				return null;
			}
            company = cmdLine.GetOptionValue("company");
            if (company == null)
			{
				stError = "'company' missing";
				return null;
			}
            // Optional: a null or empty value lets the constructor derive the name from the title.
            stLibFileName = cmdLine.GetOptionValue("libfilename"); // Property can be empty
            stError = null;

			// return result
			return new LibraryIdentification(title, company, version, stLibFileName);
		}
	}
}
