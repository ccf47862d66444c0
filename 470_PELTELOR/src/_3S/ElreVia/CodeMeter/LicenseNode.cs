using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeMeter.Properties;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>
    /// Read-only leaf row for one licence in a single-column tree table. It never has a parent or
    /// children, so the child members return empty values or throw.
    /// </summary>
    internal class LicenseNode : ITreeTableNode
    {
        #region Constructors, Destructors

        // constructors
        internal LicenseNode(ILicenseInfo license)
        {
            // Every member reads _license without a null check, so a null licence is rejected here
            // rather than failing later on first access.
            if (license == null)
                throw new ArgumentNullException("license");

            _license = license;
        }

        #endregion Constructors, Destructors

        #region Methods

        /// <summary>
        /// Gets the value at the specified column in this TreeTableNode.
        /// </summary>
        /// <param name="nColumnIndex">The model column index to look up</param>
        /// <returns>
        /// The value of the column.
        /// If the value is an IconLabelTreeTableViewCellData class, an appropriate renderer will render that node's Label and Image.
        /// </returns>
        public object GetValue(int nColumnIndex)
        {
            // Only column 0 exists. Any other index throws instead of returning null.
            if (nColumnIndex != 0)
                throw new ArgumentOutOfRangeException("nColumnIndex");

            Image image;
            switch (_license.State)
            {
                case LicenseState.Active:
                    image = IMAGE_GREEN;
                    break;
                case LicenseState.Inactive:
                    image = IMAGE_YELLOW;
                    break;
                // Missing and any state not listed above share the red icon, so a newly added
                // state shows as red until it gets its own case.
                case LicenseState.Missing:
                default:
                    image = IMAGE_RED;
                    break;
            }
            // This reads _license.Name directly rather than the Name property, so a null name is
            // not replaced by Resources.NA here.
            return new IconLabelTreeTableViewCellData(image, _license.Name);
        }

        /// <summary>
        /// Gets the absolute index of the child from this node or -1 if toFind is not a child.
        /// </summary>
        /// <param name="node">The child to seek.</param>
        /// <returns>Index of node, or -1 if not present.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Determines if the model will support editing the given column index.
        /// </summary>
        /// <param name="nColumnIndex">The column index to test.</param>
        /// <returns>True if the model-specific editing method SetValue() can edit the value at nColumnIndex.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Sets the new value at the given column in this TreeTableNode.
        /// </summary>
        /// <param name="nColumnIndex">The model column index to use.</param>
        /// <param name="value">The new value the caller would like set.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Swap two child nodes in this TreeTableNode (from InsertableTreeTable)
        /// </summary>
        /// <param name="nChildIndex1">The child index of the node you wish to swap.</param>
        /// <param name="nChildIndex2">The child index of another node you wish to swap.</param>
        public void SwapChildren(int nChildIndex1, int nChildIndex2)
        {
            throw new ArgumentOutOfRangeException("nChildIndex1");
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// If true, this node can be expanded somehow. It may not have any children added yet, 
        /// but if a view wants to insert a places holder for this node it should call this method.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the number of children of this node.
        /// </summary>
        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the parent node.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the child node at the specified [optional] index.
        /// </summary>
        /// <param name="nIndex">Index of the child</param>
        /// <returns>Child node</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        internal string Name
        {
            get
            {
                return _license.Name ?? Resources.NA;
            }
        }

        internal string Company
        {
            get
            {
                return _license.Company ?? Resources.NA;
            }
        }

        /// <summary>
        /// Zero means "no value": a counter of 0 shows Resources.NA, not "0". UsagePeriod and
        /// FeatureMap follow the same rule.
        /// </summary>
        internal string UnitCounter
        {
            get
            {
                if (_license.UnitCounter > 0u)
                    return _license.UnitCounter.ToString();
                return Resources.NA;
            }
        }

        internal string Quantity
        {
            get
            {
                uint value;
                string lstring;
                // Only the return value says whether the out values are usable. When it is false,
                // they are ignored. For example, 5 and "abc" give "5 (abc)".
                if (_license.GetQuantity(out value, out lstring))
                    return string.Format("{0} ({1})", value, lstring);
                return Resources.NA;
            }
        }

        internal string UsagePeriod
        {
            get
            {
                // For example, 30 gives "30 " followed by Resources.Days.
                if (_license.UsagePeriod > 0u)
                    return string.Format("{0} {1}", _license.UsagePeriod, Resources.Days);
                return Resources.NA;
            }
        }

        internal string FeatureMap
        {
            get
            {
                // The value is shown as at least four uppercase hex digits. 255 gives "00FF", and
                // 74565 gives "12345".
                if (_license.FeatureMap > 0u)
                    return string.Format("{0:X4}", _license.FeatureMap);
                return Resources.NA;
            }
        }

        internal string ActivationTime
        {
            get
            {
                // DateTime.MinValue marks an unset time. Any other value is formatted with the
                // current culture.
                if (_license.ActivationTime != DateTime.MinValue)
                    return _license.ActivationTime.ToString();
                return Resources.NA;
            }
        }

        internal string ExpirationTime
        {
            get
            {
                if (_license.ExpirationTime != DateTime.MinValue)
                    return _license.ExpirationTime.ToString();
                return Resources.NA;
            }
        }

        internal string FirmCode
        {
            get
            {
                // Firm and product codes are always shown, including 0, unlike the counters above.
                return _license.FirmCode.ToString();
            }
        }

        internal string ProductCode
        {
            get
            {
                return _license.ProductCode.ToString();
            }
        }

        internal string Description
        {
            get
            {
                return _license.Description ?? Resources.NA;
            }
        }

        internal string ActivationUrl
        {
            get
            {
                // No Resources.NA substitution: whatever the licence holds is returned as is,
                // including null.
                return _license.ActivationUrl;
            }
        }

        #endregion Properties

        #region Fields

        private ILicenseInfo _license;

        /// <summary>
        /// Created once when the class is first used and shared by every node.
        /// </summary>
        private static readonly Image IMAGE_GREEN = Bitmap.FromHicon(Resources.Green.Handle);
        private static readonly Image IMAGE_YELLOW = Bitmap.FromHicon(Resources.Yellow.Handle);
        private static readonly Image IMAGE_RED = Bitmap.FromHicon(Resources.Red.Handle);

        #endregion Fields
    }
}
