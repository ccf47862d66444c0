/*
 * Builds the tree model for a single-column license view, where root rows are license containers
 * and child rows are their licenses. The dictionary constructor makes one ContainerNode per
 * container. Each ContainerNode removes redundant unprocessable duplicates, drops hidden licenses
 * and wraps the rest in LicenseNode children that point back to it. The parameterless constructor
 * instead shows one placeholder row with the loading text. Icons are picked by container type and
 * license state, and LicenseNode also formats detail strings, falling back to Resources.NA for
 * missing values.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LicenseManagement;
using LicenseManager.Properties;

namespace LicenseManager
{
    internal class LicensesModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Root rows follow the dictionary's enumeration order; an empty dictionary gives a model
        /// with the column but no rows.
        /// </summary>
        internal LicensesModel(IDictionary<ILicenseContainer4, IEnumerable<ILicenseInfo>> containerToLicenses)
        {
            UnderlyingModel.AddColumn("Licenses", HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            foreach (var pair in containerToLicenses)
            {
                UnderlyingModel.AddRootNode(new ContainerNode(null, pair.Key, pair.Value, pair.Key.ContainerType));
            }
        }

        /// <summary>
        /// Same single column as the other constructor, but the only root row is a PleaseWaitNode
        /// showing the loading text.
        /// </summary>
        internal LicensesModel()
        {
            UnderlyingModel.AddColumn("Licenses", HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            UnderlyingModel.AddRootNode(new PleaseWaitNode());
        }
    }

    /// <summary>
    /// Parentless leaf with no icon; every column returns the same loading label, and edits and
    /// swaps do nothing.
    /// </summary>
    internal class PleaseWaitNode : ITreeTableNode
    {
        public bool HasChildren => false;
        public int ChildCount => 0;
        public ITreeTableNode Parent => null;
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        public object GetValue(int nColumnIndex)
        {
            return new IconLabelTreeTableViewCellData(null, Resources.LicenseManagerLoadLicenses);
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {

        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }
    }

    /// <summary>
    /// Root row for one container; its children are built once in the constructor and never change
    /// afterwards, which is why SetValue and SwapChildren do nothing.
    /// </summary>
    internal class ContainerNode : ITreeTableNode2
    {
        private readonly ITreeTableNode _parent;
        private readonly IList<ITreeTableNode> _children;
        private readonly ContainerType _containerType;
        internal ILicenseContainer4 Container { get; private set; }

        /// <summary>
        /// Each icon is converted from its icon resource once per type and shared by all container
        /// rows.
        /// </summary>
        private static readonly Image IMAGE_DONGLE = Bitmap.FromHicon(Resources.dongle.Handle);
        private static readonly Image IMAGE_SOFTCONTAINER = Bitmap.FromHicon(Resources.ELREVIA_Container.Handle);
        private static readonly Image IMAGE_SERVER = Bitmap.FromHicon(Resources.Icon_ServerContainer.Handle);
        private static readonly Image IMAGE_BROKEN = Bitmap.FromHicon(Resources.Broken_Container.Handle);

        internal ContainerNode(ITreeTableNode parent, ILicenseContainer4 container, IEnumerable<ILicenseInfo> licenses, ContainerType containerType)
        {
            _parent = parent;
            Container = container;
            _containerType = containerType;

            // Check for duplicate entries: an unprocessable license is removed if another license
            // with the same firm code and product code is processable.
            var newLicenses = new List<ILicenseInfo>(licenses);
            // Walking backwards lets RemoveAt(i) run without shifting entries not yet visited.
            // Example: A (firm 10, product 1, NotProcessable) and B (10, 1, Active) leave only B.
            // If every entry for a firm/product pair is NotProcessable, all of them stay. Only
            // NotProcessable entries are ever removed, so a processable match is never lost
            // mid-scan.
            for (int i = newLicenses.Count - 1; i >= 0; i--)
            {
                if (newLicenses[i].State == LicenseState.NotProcessable)
                {
                    for (int j = 0; j < newLicenses.Count; j++)
                    {
                        if (newLicenses[j].FirmCode == newLicenses[i].FirmCode
                            && newLicenses[j].ProductCode == newLicenses[i].ProductCode
                            && newLicenses[j].State != LicenseState.NotProcessable)
                        {
                            newLicenses.RemoveAt(i);
                            break;                            
                        }
                    }
                }
            }

            // Hidden licenses are filtered after deduplication, so a hidden processable license
            // still removes its unprocessable duplicate, and neither of them is shown.
            var children = new List<ITreeTableNode>();
            foreach (var license in newLicenses.Where(license => !license.IsHiddenLicense()))
            {
                children.Add(new LicenseNode(license, this));

                // For this product with feature map 3 an additional entry for the full version is shown.
                if (license.ProductCode == 4128u && license.FeatureMap == 3u)
                {
                    var fullVersionEntry = new VirtualLicenseInfoWrapper(license, "ELREVIA Modbus TCP Master SL", "A full version of the ELREVIA Modbus TCP Master");
                    children.Add(new LicenseNode(fullVersionEntry, this));
                }
            }

            _children = children;
        }

        public bool HasChildren => _children.Any();

        public int ChildCount => _children.Count;

        public ITreeTableNode Parent => _parent;

        /// <summary>
        /// The column index is ignored: healthy containers have no tooltip, and broken ones show
        /// the same text in every column.
        /// </summary>
        public string GetToolTipText(int nColumnIndex)
        {
            if (!Container.IsBroken)
            {
                return string.Empty;
            }

            return Strings.BrokenContainerToolTip;
        }
        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        /// <summary>
        /// The column index is ignored. The icon comes from the type given at construction, with
        /// unknown types falling back to the soft-container icon. A broken container always gets
        /// the broken icon, whatever its type.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            Image img;
            switch (_containerType)
            {
                case ContainerType.Dongle:
                    img = IMAGE_DONGLE;
                    break;
                case ContainerType.SoftContainer:
                    img = IMAGE_SOFTCONTAINER;
                    break;
                case ContainerType.RuntimeServer:
                    img = IMAGE_SERVER;
                    break;
                default:
                    img = IMAGE_SOFTCONTAINER;
                    break;
            }

            if (Container.IsBroken)
            {
                img = IMAGE_BROKEN;
            }

            return new IconLabelTreeTableViewCellData(img, Container.ToString());
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {

        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }
    }

    /// <summary>
    /// Leaf row for one license; its tree members return fixed leaf values or throw, while the
    /// internal string properties supply detail text for display.
    /// </summary>
    internal class LicenseNode : ITreeTableNode
    {
        private ILicenseInfo _license;
        
        private static readonly Image IMAGE_GREEN = Bitmap.FromHicon(Resources.Green.Handle);
        private static readonly Image IMAGE_YELLOW = Bitmap.FromHicon(Resources.Yellow.Handle);
        private static readonly Image IMAGE_RED = Bitmap.FromHicon(Resources.Red.Handle);
        
        /// <summary>
        /// Parent is optional. Rejecting a null license here lets every other member dereference
        /// _license without checks.
        /// </summary>
        internal LicenseNode(ILicenseInfo license, ITreeTableNode parent = null)
        {
            if (license == null)
            {
                throw new System.ArgumentNullException("license");
            }
            _license = license;
            Parent = parent;
        }

        /// <summary>
        /// Only column 0 exists. Active maps to green, Free to yellow, and NotProcessable or any
        /// other state to red. The label is the raw Name, which, unlike the Name property, has no
        /// NA fallback.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex != 0)
            {
                throw new System.ArgumentOutOfRangeException("nColumnIndex");
            }

            Image img;
            switch (_license.State)
            {
                case LicenseState.Active:
                    img = IMAGE_GREEN;
                    break;
                case LicenseState.Free:
                    img = IMAGE_YELLOW;
                    break;
                case LicenseState.NotProcessable:
                default:
                    img = IMAGE_RED;
                    break;
            }

            return new IconLabelTreeTableViewCellData(img, _license.Name);
        }

        /// <summary>
        /// A leaf contains no nodes, so no node can be found here.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new System.InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nChildIndex1, int nChildIndex2)
        {
            // A leaf has no children, so any swap request is out of range.
            throw new System.ArgumentOutOfRangeException("nChildIndex1");
        }

        public bool HasChildren => false;

        public int ChildCount => 0;

        public ITreeTableNode Parent { get; }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new System.ArgumentOutOfRangeException("nIndex");
        }

        /// <summary>
        /// Name, Company and Description fall back to NA only when the value is null; an empty
        /// string passes through.
        /// </summary>
        internal string Name => _license.Name ?? Resources.NA;

        internal string Company => _license.Company ?? Resources.NA;

        /// <summary>
        /// Zero means no counter: 0 gives NA, 5 gives "5".
        /// </summary>
        internal string UnitCounter => _license.UnitCounter > 0 ? _license.UnitCounter.ToString() : Resources.NA;

        /// <summary>
        /// When GetQuantity returns false the out values are unused and NA is shown; otherwise
        /// lifetime 30 and components "2" give "30 (2)".
        /// </summary>
        internal string Quantity
        {
            get
            {
                string dynamicComponents;
                uint lifeTimeInDays;
                if (_license.GetQuantity(out lifeTimeInDays, out dynamicComponents))
                {
                    return string.Format("{0} ({1})", lifeTimeInDays, dynamicComponents);
                }

                return Resources.NA;
            }
        }

        /// <summary>
        /// A period of 90 gives "90 " followed by the localized Days text; zero gives NA.
        /// </summary>
        internal string UsagePeriod => _license.UsagePeriod > 0 ? string.Format("{0} {1}", _license.UsagePeriod, Resources.Days) : Resources.NA;

        /// <summary>
        /// Formatted as uppercase hex, padded to at least four digits: 3 gives "0003", 0x1A2B3
        /// gives "1A2B3", and 0 gives NA.
        /// </summary>
        internal string FeatureMap => _license.FeatureMap > 0 ? string.Format("{0:X4}", _license.FeatureMap) : Resources.NA;

        /// <summary>
        /// DateTime.MinValue marks an unset time; set times use invariant-culture formatting, so
        /// the text does not depend on the user's locale.
        /// </summary>
        internal string ActivationTime => _license.ActivationTime != System.DateTime.MinValue ? _license.ActivationTime.ToString(System.Globalization.CultureInfo.InvariantCulture) : Resources.NA;

        internal string ExpirationTime => _license.ExpirationTime != System.DateTime.MinValue ? _license.ExpirationTime.ToString(System.Globalization.CultureInfo.InvariantCulture) : Resources.NA;

        internal string FirmCode => _license.FirmCode.ToString();

        internal string ProductCode => _license.ProductCode.ToString();

        internal string Description => _license.Description ?? Resources.NA;

        /// <summary>
        /// No NA fallback here, so callers may receive null or empty.
        /// </summary>
        internal string ActivationUrl => _license.ActivationUrl;


        /// <summary>
        /// Only licenses that also implement ILicenseInfo2 and have both maintenance dates set are
        /// shown. Each date is converted to local time and formatted with the current culture,
        /// unlike the invariant-culture activation and expiration times.
        /// </summary>
        internal string Maintenance
        {
            get
            {
                var extendedLicenseInfo = _license as ILicenseInfo2;
                if (extendedLicenseInfo != null 
                    && extendedLicenseInfo.MaintenanceStart != System.DateTime.MinValue
                    && extendedLicenseInfo.MaintenanceEnd != System.DateTime.MinValue)
                {
                    return extendedLicenseInfo.MaintenanceStart.ToLocalTime() + " - " + extendedLicenseInfo.MaintenanceEnd.ToLocalTime();
                }
                return Resources.NA;
            }
        }
    }
}
