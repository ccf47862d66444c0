/*
 * Builds and parses the id string that names one archive item: a repository name and a profile
 * name joined by '|'. The two-name constructor escapes each name for '|', joins them, and escapes
 * the result for path characters. The one-string constructor unescapes and splits the id back, so
 * either way all three properties are set.
 */
using System;
using System.Text;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    class ArchiveId
    {
        private string _stId;
        private string _stReposName;
        private string _stProfileName;

        public ArchiveId(string stId)
        {
            if (stId == null)
            {
                throw new ArgumentNullException("stId");
            }

            // The raw id is stored before parsing, since Parse reads it from _stId.
            _stId = stId;
            if (!Parse())
            {
                throw new ArgumentException("stId");
            }
        }

        public ArchiveId(string stReposName, string stProfileName)
        {
            if (stReposName == null)
            {
                throw new ArgumentNullException("stReposName");
            }
            if (stProfileName == null)
            {
                throw new ArgumentNullException("stProfileName");
            }

            this._stReposName = stReposName;
            this._stProfileName = stProfileName;

            // Fill derives the id from the two names just stored.
            Fill();
        }

        public string ArchiveItemId
        {
            get
            {
                return this._stId;
            }
        }

        public string RepositoryName
        {
            get
            {
                return this._stReposName;
            }
        }

        public string ProfileName
        {
            get
            {
                return this._stProfileName;
            }
        }

        private void Fill()
        {
            StringBuilder sb = new StringBuilder();
            char[] pipe = new char[] { '|' };
            sb.Append(PELTELOR.ElreVia.Utilities.EscapeHelper.Escape(_stReposName, pipe));
            sb.Append('|');
            sb.Append(PELTELOR.ElreVia.Utilities.EscapeHelper.Escape(_stProfileName, pipe));
            _stId = PELTELOR.ElreVia.Utilities.EscapeHelper.EscapePathChars(sb.ToString());
        }

        private bool Parse()
        {
            // Segments beyond the second are ignored; fewer than two make the constructor throw
            // ArgumentException.
            string[] segments = PELTELOR.ElreVia.Utilities.EscapeHelper.Unescape(_stId).Split('|');
            if (segments.Length < 2)
            {
                return false;
            }

            _stReposName = segments[0];
            _stProfileName = segments[1];

            return true;
        }
    }
}
