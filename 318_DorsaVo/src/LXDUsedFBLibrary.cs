/*
 * Records one used function-block library as a name string and a System.Version, both kept as text
 * in the inherited _attributes store.
 */
using System;

namespace DorsaVo
{
    public class LXDUsedFBLibrary : LXDElement
    {
        public const string LXD_USEDFBLIBRARY = "UsedFBLibrary";
        public const string LXD_NAME = "Name";
        public const string LXD_VERSION = "Version";

        public LXDUsedFBLibrary(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            this._elementName = LXD_USEDFBLIBRARY;
        }

        #region Properties

        public string Name
        {
            get
            {
                return this._attributes[LXDUsedFBLibrary.LXD_NAME];
            }
            set
            {
                // A null lookup means the name is absent, so it is added; otherwise it is
                // overwritten.
                if (this._attributes[LXDUsedFBLibrary.LXD_NAME] == null)
                {
                    this._attributes.Add(LXDUsedFBLibrary.LXD_NAME, value);
                }
                else
                {
                    this._attributes[LXDUsedFBLibrary.LXD_NAME] = value;
                }
            }
        }

        public Version Version
        {
            get
            {
                // The stored text is parsed by the Version constructor, so "2.1.0" gives major 2,
                // minor 1 and build 0. Text with fewer than two parts, or with non-numeric parts,
                // throws.
                return new Version(this._attributes[LXDUsedFBLibrary.LXD_VERSION]);
            }
            set
            {
                if (this._attributes[LXDUsedFBLibrary.LXD_VERSION] == null)
                {
                    // Version.ToString writes only the components that were set, so Version(1, 4)
                    // is stored as "1.4". The value must not be null, because ToString is called
                    // on it.
                    this._attributes.Add(LXDUsedFBLibrary.LXD_VERSION, value.ToString());
                }
                else
                {
                    this._attributes[LXDUsedFBLibrary.LXD_VERSION] = value.ToString();
                }
            }
        }

        #endregion
    }
}
