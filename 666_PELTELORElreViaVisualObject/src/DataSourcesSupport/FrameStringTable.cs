using System;
using System.Collections;

namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
    /// <summary>
    /// Replacements for a single visual frame at runtime. 
    /// Represents a "replacement information frame" of a frame at runtime 
    /// see Visualization external interface of ElreVia 2.3.5.x for information about dynamically inserting replacements and visuals at runtime
    /// </summary>
    public class FrameStringTable
    {
        /// <summary>
        /// Dotted path of the frame plus the unique visual name; its length sets the size of the
        /// generated name string.
        /// </summary>
        private string _stName;
        /// <summary>
        /// Holds FrameStringTableItem objects in insertion order, which is also their position in
        /// the generated arrays.
        /// </summary>
        private ArrayList _items;
        /// <summary>
        /// Set by CountFrameData only for non-empty tables and used as the __arrFrameData index.
        /// </summary>
        private int _index;

        public FrameStringTable(string stName)
        {
            this._items = new ArrayList();
            this._stName = stName;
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

        public void AddTableItem(FrameStringTableItem item)
        {
            _items.Add(item);
        }

        public string Name
        {
            get
            {
                return _stName;
            }
        }

        public ArrayList TableItems
        {
            get
            {
                return _items;
            }
        }



    }
}
