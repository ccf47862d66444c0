/*
 * Groups the repository URL, credentials and working-copy paths used for svn operations, built
 * directly or from command-line options; values are stored as given and exposed read-only.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RepTool
{
	public class SubversionOptions
	{
        private string _stRepositoryUrl;
        public string RepositoryUrl
        {
            get { return _stRepositoryUrl; }
        }

        private string _stUser;
        public string User
        {
            get { return _stUser; }
        }

        private string _stPassword;
        public string Password
        {
            get { return _stPassword; }
        }

        private string _stWorkingCopy;
        public string WorkingCopy
        {
            get { return _stWorkingCopy; }
        }

        private string _stTagsWorkingCopy;
        public string TagsWorkingCopy
        {
            get { return _stTagsWorkingCopy; }
        }

        private string _stTrunkWorkingCopy;
        public string TrunkWorkingCopy
        {
            get { return _stTrunkWorkingCopy; }
        }

        /// <summary>
        /// No arguments are checked; any of them may be null.
        /// </summary>
        public SubversionOptions(string stRepositoryUrl,
								 string stUser,
								 string stPassword,
                                 string stWorkingCopy,
                                 string stTagsWorkingCopy,
                                 string stTrunkWorkingCopy)
		{
			_stRepositoryUrl = stRepositoryUrl;
			_stUser = stUser;
			_stPassword = stPassword;
            _stWorkingCopy = stWorkingCopy;
            _stTagsWorkingCopy = stTagsWorkingCopy;
            _stTrunkWorkingCopy = stTrunkWorkingCopy;
		}

        /// <summary>
        /// Requires svnuser and then svnpassword, returning null with stError naming the first one
        /// missing; only a null value counts as missing.
        /// </summary>
        internal static SubversionOptions FromCommandLine(CommandLine cmdLine, out string stError)
        {
            Debug.Assert(cmdLine != null);

            // variables
            string stSvnUser;
			string stSvnPassword;

            // check command line options
            stSvnUser = cmdLine.GetOptionValue("svnuser");
            if (stSvnUser == null)
            {
                stError = "'svnuser' missing";
                return null;
            }
            stSvnPassword = cmdLine.GetOptionValue("svnpassword");
            if (stSvnPassword == null)
            {
                stError = "'svnpassword' missing";
                return null;
            }

            // read command line options
            string stSvnWorkingCopy = cmdLine.GetOptionValue("svnworkingcopy");
            // The repository and the three working-copy options are optional and stay null when
            // absent, so code reading these properties must allow null.
            string stSvnRepository = cmdLine.GetOptionValue("svnrepository");
            string stSvnTagsWorkingCopy = cmdLine.GetOptionValue("svntagsworkingcopy");
            string stSvnTrunkWorkingCopy = cmdLine.GetOptionValue("svntrunkworkingcopy");
            stError = null;

			// return result
            return new SubversionOptions(stSvnRepository, stSvnUser, stSvnPassword, stSvnWorkingCopy, stSvnTagsWorkingCopy, stSvnTrunkWorkingCopy);
        }
	}
}
