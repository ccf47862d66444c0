/*
 * Holds one replacement of a runtime frame: the name to be replaced and the string that replaces
 * it, both fixed at construction. FrameVisualCallTreeNode collects these in a FrameStringTable
 * during Update.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
    /// <summary>
    /// Represents a replacement and it's value
    /// </summary>
    public class FrameStringTableItem
    {
        private string _stName;
        private string _stReplacement;
        /// <summary>
        /// Stays zero until CountFrameData assigns a tree-wide running number. That number becomes
        /// the suffix of this item's generated string variable names.
        /// </summary>
        private int _index;

        public FrameStringTableItem(string stName, string stReplacement)
        {
            this._stName = stName;
            this._stReplacement = stReplacement;
        }

        /// <summary>
        /// Index number for code generation.
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }

        public string Name
        {
            get
            {
                return _stName;
            }
        }

        public string Replacement
        {
            get
            {
                return _stReplacement;
            }
        }


    }
}
