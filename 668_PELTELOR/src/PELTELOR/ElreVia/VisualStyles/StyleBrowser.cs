/*
 * Builds the read-only nodes, the cell drawing and the sibling ordering for a tree table that
 * lists visualization styles. A StyleNameCompanyNode groups one StyleVersionNode per distinct
 * version string, while a StyleNameVersionCompanyNode is a single flat row that holds name,
 * version and company together. Every node shares one StyleBrowserModel: its DisplayLocalizedNames
 * flag chooses between localized and plain texts, and its RaiseInserted, RaiseRemoved and Remove
 * calls carry child changes out of the nodes. The renderer looks up the model node behind each
 * view node and picks the icon and text layout by the node's concrete type. StyleBrowserComparer
 * orders siblings first by node type and then by name, company or version.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualStyles.Resources;

namespace PELTELOR.ElreVia.VisualStyles
{
    #region Nodes


    /// <summary>
    /// Base of the style nodes. It keeps the parent link and the ordered child list, and it makes
    /// every cell read-only. Only derived classes fill _childNodes, and each of them raises its own
    /// model events when it does.
    /// </summary>
    abstract class AbstractStyleNode : ITreeTableNode
    {
        /// <summary>
        /// Shared model, checked for null in the constructor, so derived classes can use it without
        /// a check.
        /// </summary>
        protected StyleBrowserModel _model;
        /// <summary>
        /// Stored without a null check, so a node can be created with no parent.
        /// </summary>
        protected ITreeTableNode _parent;
        /// <summary>
        /// Child order here is what GetChild and GetIndex expose and what the index in raised
        /// events refers to.
        /// </summary>
        protected List<ITreeTableNode> _childNodes = new List<ITreeTableNode>();

        public AbstractStyleNode(StyleBrowserModel model, ITreeTableNode parent)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            _model = model;
            _parent = parent;
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return _childNodes.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // A List indexer, so an index outside 0..ChildCount-1 throws
            // ArgumentOutOfRangeException.
            return _childNodes[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Returns -1 when the node is not a child of this one.
            return _childNodes.IndexOf(node);
        }

        public bool HasChildren
        {
            get { return _childNodes.Count > 0; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // No column is editable, which matches SetValue always throwing.
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public abstract object GetValue(int nColumnIndex);

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Swaps positions in place and raises no model event. StyleNameCompanyNode's version
        /// dictionary is keyed by version string, not by index, so it stays valid after a swap.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            ITreeTableNode temp = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = temp;
        }

        #endregion
    }


    class StyleNameCompanyNode : AbstractStyleNode
    {
        private IVisualizationStyleIdentification _ident;
        /// <summary>
        /// Keyed by version string so that AddVersion can find an existing child. It must hold the
        /// same nodes as _childNodes, which is why Remove updates both.
        /// </summary>
        private Dictionary<string, StyleVersionNode> _childVersionNodes = new Dictionary<string, StyleVersionNode>();

        public StyleNameCompanyNode(StyleBrowserModel model, ITreeTableNode parent, IVisualizationStyleIdentification ident)
            : base(model, parent)
        {
            _ident = ident;
        }

        public string Name
        {
            get
            {
                // Read each time it is asked for, so changing DisplayLocalizedNames changes the
                // text shown without rebuilding the nodes.
                return _model.DisplayLocalizedNames ? _ident.LocalizedName : _ident.Name;
            }
        }

        public string Company
        {
            get
            {
                return _model.DisplayLocalizedNames ? _ident.LocalizedCompany : _ident.Company;
            }
        }

        public StyleVersionNode AddVersion(IVisualizationStyleMetaInformation style, IRepositorySource repos)
        {
            StyleVersionNode result;
            // Version.ToString() writes as many components as the version defines, and that text
            // is the lookup key.
            string stVersion = style.Identification.Version.ToString();
            if (!_childVersionNodes.TryGetValue(stVersion, out result))
            {
                result = new StyleVersionNode(_model, this, stVersion, style, repos);
                _childVersionNodes[stVersion] = result;
                _childNodes.Add(result);
                // The reported index is the new last position, because the child was just
                // appended.
                _model.RaiseInserted(new TreeTableModelEventArgs(this, _childNodes.Count - 1, result));
            }
            return result;
        }

        /// <summary>
        /// Scans from the end and removes the first match, raising the removal event with the index
        /// the node held. Once no version children remain, it asks the model to remove this group
        /// node as well.
        /// </summary>
        public void Remove(StyleVersionNode lvn)
        {
            for (int i = _childNodes.Count - 1; i >= 0; --i)
            {
                if (_childNodes[i] == lvn)
                {
                    _childNodes.RemoveAt(i);
                    _childVersionNodes.Remove(lvn.Version);
                    _model.RaiseRemoved(new TreeTableModelEventArgs(this, i, lvn));
                    break;
                }
            }

            bool bRemove = false;
            if (_childNodes.Count == 0)
            {
                bRemove = true;
            }
            if (bRemove)
            {
                _model.Remove(this);
            }
        }

        #region AbstractStyleNode Member
        /// <summary>
        /// Only column 0 exists. It is formatted as "Name (Company)", with each part localized or
        /// not according to the model flag.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return string.Format("{0} ({1})", Name, Company);
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }
        #endregion
    }


    /// <summary>
    /// One version of a grouped style. It carries the meta information and the repository source it
    /// was added with.
    /// </summary>
    class StyleVersionNode : AbstractStyleNode
    {
        /// <summary>
        /// The exact key under which the parent's dictionary holds this node, so the parent can
        /// clear it on Remove.
        /// </summary>
        private string _stVersion;
        private IVisualizationStyleMetaInformation _style;
        private IRepositorySource _repos;
        public StyleVersionNode(StyleBrowserModel model, ITreeTableNode parent, string stVersion, IVisualizationStyleMetaInformation style, IRepositorySource repos)
            : base(model, parent)
        {
            _stVersion = stVersion;
            _style = style;
            _repos = repos;
        }

        public string Version
        {
            get { return _stVersion; }
        }

        public IVisualizationStyleIdentification Style
        {
            get { return _style.Identification; }
        }

        internal IVisualizationStyleMetaInformation StyleMeta
        {
            get { return _style; }
        }

        public IRepositorySource Repository
        {
            get { return _repos; }
        }

        #region AbstractStyleNode Members
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return _stVersion;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        #endregion
        /// <summary>
        /// Goes through the parent so that both parent collections are updated and an empty group
        /// is dropped. It does nothing when the parent is not a StyleNameCompanyNode.
        /// </summary>
        public void Remove()
        {
            StyleNameCompanyNode parent = Parent as StyleNameCompanyNode;
            if (parent != null)
            {
                parent.Remove(this);
            }
        }
    }


    /// <summary>
    /// Flat row for one style version, shown without a group parent. It removes itself directly
    /// through the model.
    /// </summary>
    class StyleNameVersionCompanyNode : AbstractStyleNode
    {
        private IVisualizationStyleMetaInformation _style;
        private IRepositorySource _repos;
        public StyleNameVersionCompanyNode(StyleBrowserModel model, ITreeTableNode parent, IVisualizationStyleMetaInformation style, IRepositorySource repos)
            : base(model, parent)
        {
            _style = style;
            _repos = repos;
        }

        #region AbstractStyleNode Members
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return string.Format("{0}, {1} ({2})", Name, Version, Company);
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        #endregion

        public string Name
        {
            get
            {
                return _model.DisplayLocalizedNames ? _style.Identification.LocalizedName : _style.Identification.Name;
            }
        }

        public string Version
        {
            get
            {
                // Formats four version components, for example 1.2.3.4.
                return _style.Identification.Version.ToString(4);
            }
        }

        public string Company
        {
            get
            {
                return _model.DisplayLocalizedNames ? _style.Identification.LocalizedCompany : _style.Identification.Company;
            }
        }

        public IVisualizationStyleIdentification Style
        {
            get { return _style.Identification; }
        }

        public IVisualizationStyleMetaInformation StyleMeta
        {
            get { return _style; }
        }

        public IRepositorySource Repository
        {
            get { return _repos; }
        }
        public void Remove()
        {
            _model.Remove(this);
        }
    }


    #endregion


    #region Renderer
    /// <summary>
    /// Renderer for the Style browser table view
    /// </summary>
    class StyleBrowserTreeTableViewRenderer : ITreeTableViewRenderer
    {
        /// <summary>
        /// When true, cells whose parent view node is selected are filled light yellow.
        /// </summary>
        private bool _bSelectMode;
        /// <summary>
        /// When true, flat rows draw an empty version text and show the base style as name and
        /// company only.
        /// </summary>
        private bool _bOmitVersions;

        public StyleBrowserTreeTableViewRenderer(bool bSelectMode, bool bOmitVersions)
        {
            _bSelectMode = bSelectMode;
            _bOmitVersions = bOmitVersions;
        }

        #region ITreeTableViewRenderer Members
        /// <summary>
        /// One shared format for single-line, vertically centred text trimmed with an ellipsis. It
        /// is built in the static constructor.
        /// </summary>
        private static readonly System.Drawing.StringFormat STRING_FORMAT;

        /// <summary>
        /// Loaded once per type from embedded resources through the engine's resource manager.
        /// </summary>
        private static readonly Icon ICON_NAMECOMPANY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(StyleBrowserTreeTableViewRenderer), "PELTELOR.ElreVia.VisualStyles.Resources.StyleEntry.ico");
        private static readonly Icon ICON_VERSION = APEnvironment.Engine.ResourceManager.GetIcon(typeof(StyleBrowserTreeTableViewRenderer), "PELTELOR.ElreVia.VisualStyles.Resources.Version.ico");
        private static readonly Icon ICON_PARTIAL = APEnvironment.Engine.ResourceManager.GetIcon(typeof(StyleBrowserTreeTableViewRenderer), "PELTELOR.ElreVia.VisualStyles.Resources.PartialStyle.ico");


        static StyleBrowserTreeTableViewRenderer()
        {
            // Copies GenericTypographic, so the changes below do not alter the shared system
            // instance.
            STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
            STRING_FORMAT.Alignment = StringAlignment.Near;
            STRING_FORMAT.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.MeasureTrailingSpaces;
            // No hotkey prefix, so an '&' in a style name is drawn literally.
            STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            STRING_FORMAT.LineAlignment = StringAlignment.Center;
            STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
        }

        /// <summary>
        /// Finds the model node, insets the cell by 2 px, fills the background, then draws the icon
        /// and moves the text area past it. Text segments are laid out left to right, each measured
        /// width plus a 10 px gap. For example, bounds X=0 W=200 become X=2 W=198, and with a 16 px
        /// icon they become X=22 W=178.
        /// </summary>
        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }
            ITreeTableNode model = view.GetModelNode(node);
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.EditArea);
            bounds.X += 2;
            bounds.Width -= 2;

            // When not highlighted, the cell is filled with a transparent brush, which leaves the
            // background unchanged.
            g.FillRectangle(_bSelectMode && node.Parent != null && node.Parent.Selected ? Brushes.LightYellow : Brushes.Transparent, bounds);
            
            Icon icon;
            // Partial styles get their own icon on version-bearing nodes only. Group nodes always
            // use the name/company icon.
            bool bPartial = IsPartial(model);
            if (model is StyleNameCompanyNode)
            {
                icon = ICON_NAMECOMPANY;
            }
            else if (model is StyleVersionNode)
            {
                icon = bPartial ? ICON_PARTIAL : ICON_VERSION;
            }
            else if (model is StyleNameVersionCompanyNode)
            {
                icon = bPartial ? ICON_PARTIAL : ICON_VERSION;
            }
            else
            {
                // For an unknown node type no icon is drawn and the text area is not shifted. None
                // of the text branches below match either.
                icon = null;
            }
            if (icon != null)
            {
                DrawIconVerticallyCentered(g, icon, bounds);
                bounds.X += icon.Width + 4;
                bounds.Width -= icon.Width + 4;
            }

            if (model is StyleNameCompanyNode)
            {
                string stName = ((StyleNameCompanyNode)model).Name;
                string stCompany = ((StyleNameCompanyNode)model).Company;
                // The name segment is its measured width plus 10 px. A name 60 px wide gives
                // rcName a width of 70, and the company gets the remaining bounds.Width - 70.
                int nNameWidth = g.MeasureString(stName, view.Font).ToSize().Width;
                nNameWidth += 10;
                Rectangle rcName = new Rectangle(bounds.X, bounds.Y, nNameWidth, bounds.Height);
                Rectangle rcCompany = new Rectangle(bounds.X + nNameWidth, bounds.Y, bounds.Width - nNameWidth, bounds.Height);

                g.DrawString(stName, view.Font, Brushes.Black, rcName, STRING_FORMAT);
                // The italic font is created for each draw and disposed at once.
                using (Font italicFont = new Font(view.Font, FontStyle.Italic))
                {
                    g.DrawString(stCompany, italicFont, Brushes.Gray, rcCompany, STRING_FORMAT);
                }
            }
            else if (model is StyleVersionNode)
            {
                StyleVersionNode svn = (StyleVersionNode)model;
                string stVersion = svn.Version;
                // Drawn with the default string format, not STRING_FORMAT.
                g.DrawString(stVersion, view.Font, Brushes.Black, bounds);
                // The base style is appended after the version as "-> base", in grey italics.
                if (svn.StyleMeta.BaseStyleDisplayName != null)
                {
                    int nVersionWidth = g.MeasureString(stVersion, view.Font).ToSize().Width + 10;
                    Rectangle rcBaseStyle = new Rectangle(bounds.X + nVersionWidth, bounds.Y, bounds.Width - nVersionWidth, bounds.Height);
                    using (Font italicFont = new Font(view.Font, FontStyle.Italic))
                    {
                        g.DrawString("-> " + svn.StyleMeta.BaseStyleDisplayName, italicFont, Brushes.Gray, rcBaseStyle);
                    }
                }
            }
            else if (model is StyleNameVersionCompanyNode)
            {
                var nvcv = (StyleNameVersionCompanyNode)model;
                string stName = nvcv.Name;
                string stCompany = nvcv.Company;
                // With versions omitted, the version segment is empty but still reserves its 10 px
                // gap.
                string stVersion = _bOmitVersions ? string.Empty : nvcv.Version;

                using (Font italicFont = new Font(view.Font, FontStyle.Italic))
                {
                    int nNameWidth = g.MeasureString(stName, view.Font).ToSize().Width + 10;
                    int nVersionWidth = g.MeasureString(stVersion, view.Font).ToSize().Width + 10;
                    Rectangle rcName = new Rectangle(bounds.X, bounds.Y, nNameWidth, bounds.Height);
                    Rectangle rcVersion = new Rectangle(bounds.X + nNameWidth, bounds.Y, nVersionWidth, bounds.Height);
                    // The company takes whatever width remains after the name and version
                    // segments.
                    Rectangle rcCompany = new Rectangle(bounds.X + nNameWidth + nVersionWidth, bounds.Y, bounds.Width - nNameWidth - nVersionWidth, bounds.Height);

                    g.DrawString(stName, view.Font, Brushes.Black, rcName, STRING_FORMAT);
                    g.DrawString(stVersion, view.Font, Brushes.Gray, rcVersion, STRING_FORMAT);
                    g.DrawString(stCompany, italicFont, Brushes.Gray, rcCompany, STRING_FORMAT);

                    if (nvcv.StyleMeta.BaseStyleDisplayName != null)
                    {
                        // The base style starts after the measured company text, inside the
                        // company rectangle.
                        int nCompanyWidth = g.MeasureString(stCompany, italicFont).ToSize().Width + 10;
                        Rectangle rcBaseStyle = new Rectangle(rcCompany.X + nCompanyWidth, rcCompany.Y, rcCompany.Width - nCompanyWidth, rcCompany.Height);
                        g.DrawString(DisplayNameWithorWithoutVersion(nvcv.StyleMeta.BaseStyleDisplayName), italicFont, Brushes.Gray, rcBaseStyle, STRING_FORMAT);
                    }
                }
            }
        }

        private void DrawIconVerticallyCentered(Graphics g, Icon icon, Rectangle bounds)
        {
            // Centres the icon vertically. For a height of 20 and an icon of 16, y is Top + 2.
            // Integer division drops the odd pixel.
            int y = bounds.Top + (bounds.Height - icon.Height) / 2;
            g.DrawIcon(icon, bounds.X, y);
        }

        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            // The full edit area, without the icon offset applied in DrawCell.
            return node.GetBounds(nColumnIndex, CellBoundsPortion.EditArea);
        }

        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }
            // The cast assumes the cell value is a string, which is what every node's GetValue
            // returns.
            string stValue = (string)node.CellValues[nColumnIndex];
            int nResult = 0;
            if (stValue != null)
            {
                nResult = (int)g.MeasureString(stValue, view.Font, -1, STRING_FORMAT).Width + 1;
                // Adds half again for icon and spacing, using integer math. A measured 99.6 px
                // becomes 100, then 150. A null cell gives 0.
                nResult = 3 * nResult / 2;
            }
            return nResult;
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            return (string)node.CellValues[nColumnIndex];
        }
        #endregion

        /// <summary>
        /// Only version-bearing nodes report a partial flag. Group nodes and unknown nodes give
        /// false.
        /// </summary>
        private bool IsPartial(ITreeTableNode node)
        {
            StyleVersionNode svn = node as StyleVersionNode;
            StyleNameVersionCompanyNode snvc = node as StyleNameVersionCompanyNode;
            if (svn != null)
            {
                return svn.StyleMeta.IsPartialStyle;
            }
            else if (snvc != null)
            {
                return snvc.StyleMeta.IsPartialStyle;
            }
            return false;
        }

        /// <summary>
        /// With versions omitted, parses the display name and shows "Name (Company)". A name that
        /// does not parse is returned unchanged.
        /// </summary>
        private string DisplayNameWithorWithoutVersion(string displayName)
        {
            if (_bOmitVersions)
            {
                IVisualizationStyleIdentification child;
                if (!DisplayNameHelper.TryParseDisplayName(displayName, out child))
                {
                    return displayName;
                }
                return string.Format("{0} ({1})", child.Name, child.Company);
            }
            return displayName;
        }

    }


    /// <summary>
    /// Ordering rules: a group node sorts after any non-group node. A version node or a flat node
    /// sorts before any node of another type. Nodes of the same type compare by their texts or
    /// versions.
    /// </summary>
    class StyleBrowserComparer : System.Collections.IComparer
    {
        public static readonly StyleBrowserComparer Singleton = new StyleBrowserComparer();

        #region IComparer Members

        public int Compare(object x, object y)
        {
            if (x is StyleNameCompanyNode)
            {
                if (y is StyleNameCompanyNode)
                {
                    // Compares the concatenated name and company ordinally, ignoring case.
                    return string.Compare(((StyleNameCompanyNode)x).Name + ((StyleNameCompanyNode)x).Company, ((StyleNameCompanyNode)y).Name + ((StyleNameCompanyNode)y).Company, StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    return 1;
                }
            }
            else if (x is StyleVersionNode)
            {
                if (y is StyleVersionNode)
                {
                    Version v1 = ((StyleVersionNode)x).Style.Version;
                    Version v2 = ((StyleVersionNode)y).Style.Version;
                    // Version.CompareTo compares numerically by component, so 1.10 sorts after
                    // 1.9.
                    return v1.CompareTo(v2);
                }
                else
                {
                    return -1;
                }
            }
            else if(x is StyleNameVersionCompanyNode)
            {
                if (y is StyleNameVersionCompanyNode)
                {
                    return string.Compare(((StyleNameVersionCompanyNode)x).Name + ((StyleNameVersionCompanyNode)x).Version + ((StyleNameVersionCompanyNode)x).Company, ((StyleNameVersionCompanyNode)y).Name + ((StyleNameVersionCompanyNode)y).Version + ((StyleNameVersionCompanyNode)y).Company, StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    return -1;
                }
            }
            // Reached when x is none of the three node types, and then the two count as equal.
            return 0;
        }

        #endregion
    }

    #endregion
}
