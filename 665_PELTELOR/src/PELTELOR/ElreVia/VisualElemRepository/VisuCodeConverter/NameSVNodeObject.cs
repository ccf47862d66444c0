using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
    /// <summary>
    /// A little class to collect a name and an associated ISVNode in a IComparable structur. The class is used in the visu converter.
    /// </summary>
    public class NameSVNodeObject : IComparable<NameSVNodeObject>
    {
        /// <summary>
        /// The name is the sort key; the node is carried along and is not used in comparison.
        /// </summary>
        private string _stName;
        private ISVNode _node;

        /// <summary>
        /// Standard constructor
        /// </summary>
        public NameSVNodeObject()
        {
            _stName = "";
            _node = null;
        }

        /// <summary>
        /// Creates the object with the given name and node
        /// </summary>
        /// <param name="stName">the name of the object</param>
        /// <param name="node">the associated ISVNode</param>
        public NameSVNodeObject(string stName, ISVNode node)
        {
            _stName = stName;
            _node = node;
        }

        /// <summary>
        /// Gets/sets the name of the object
        /// </summary>
        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                _stName = value;
            }
        }

        /// <summary>
        /// Gets/sets the ISVNode
        /// </summary>
        public ISVNode SVNode
        {
            get
            {
                return _node;
            }
            set
            {
                _node = value;
            }
        }

        /// <summary>
        /// Compares class objects by their name
        /// </summary>
        /// <param name="other">another object of the class to compare this with</param>
        /// <returns>0 if both object have the same name</returns>
        public int CompareTo(NameSVNodeObject other)
        {
            // A null other sorts before this object, which follows the convention that any
            // instance is greater than null.
            if (other == null)
            {
                return 1;
            }
            // This is a culture-sensitive, case-sensitive comparison, so the order depends on the
            // current culture; a null name sorts first.
            return string.Compare(_stName, other._stName);
        }
    }
}
