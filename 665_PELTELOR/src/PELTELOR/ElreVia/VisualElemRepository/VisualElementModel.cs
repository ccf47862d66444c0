/*
 * Builds a flat tree-table listing of visual elements for a repository view and supplies the
 * renderers that draw its cells. VisualElementModel fills root nodes from either one profile's
 * content or a set of repository contents, adding one VisualElementNode per element followed by
 * one per sub-element type. It then sorts them with VisualElementNodeComparer so sub-element rows
 * come after the main row of the same name. When built for a profile, it rebuilds on the source's
 * Updated event until Detach is called. Each node maps a column index to a cell value; the text
 * renderers italicise sub-element rows, and SmallIconTreeTableViewRenderer draws the signature
 * icon with its tooltip.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Node for VisualElementModel.
    /// </summary>
    class VisualElementNode : ITreeTableNode
    {
        /// <summary>
        /// Creates a new node for the element and subindex.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="iSubIndex">Index of the sub element type, or -1 if the node is not a sub element type.</param>
        public VisualElementNode(IVisualElementIdentification element, int iSubIndex)
        {
            if (element == null) throw new ArgumentNullException("element");
            // -1 marks the main element; any other value must index SubElementTypes, so an element
            // with 3 sub types accepts -1, 0, 1 and 2.
            if (iSubIndex < -1 || iSubIndex >= element.SubElementTypes.Length) throw new ArgumentOutOfRangeException("iSubIndex");
            _element = element;
            _iSubIndex = iSubIndex;
        }
        /// <summary>
        /// Creates a new node for the element.
        /// </summary>
        /// <param name="element">The element.</param>
        public VisualElementNode(IVisualElementIdentification element)
            : this(element, -1)
        {
        }

        /// <summary>
        /// Gets the visual element.
        /// </summary>
        public IVisualElementIdentification Element { get { return _element; } }

        #region Column Renderer
        /// <summary>
        /// Model column indices as the model adds them: three fixed columns, then at most one
        /// fourth column at index 3, which is either Repository or Signature.
        /// </summary>
        private const int COLUMN_NAME       = 0;
        private const int COLUMN_VENDOR     = 1;
        private const int COLUMN_LIBRARY    = 2;
        private const int COLUMN_REPOS      = 3;
        private const int COLUMN_SIGNATURE  = 4;

        /// <summary>
        /// For HTML5 elements, index 3 is answered with signature data instead of the source name;
        /// for example, GetValue(3) on an HTML5 node returns the cell data built by
        /// EvaluateSignature. Other indices pass through unchanged.
        /// </summary>
        private int EvaluateTTVColumns(int nColumnIndex)
        {
            // show signature column on HTML5 repository
            if (_element is IHtml5VisualElementIdentification && nColumnIndex == COLUMN_REPOS)
                return COLUMN_SIGNATURE;

            return nColumnIndex;
        }


        #endregion

        #region SubElement

        /// <summary>
        /// Gets whether this node represents a sub-element.
        /// </summary>
        public bool IsSubElement { get { return (_iSubIndex != -1); } }

        /// <summary>
        /// Gets the subelement index if this node represents a sub-element.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">This node does not
        /// currently represent a sub element.</exception>
        public int SubElementIndex
        {
            get
            {
                // Main-element nodes hold -1, which is never a valid index into SubElementTypes,
                // so they refuse rather than return it.
                if (!IsSubElement)
                    throw new System.InvalidOperationException("SubElementIndex not supported by this element");
                return _iSubIndex;
            }
        }

        /// <summary>
        /// Both are fixed by the constructor; _iSubIndex is -1 or a checked index into
        /// _element.SubElementTypes.
        /// </summary>
        private readonly IVisualElementIdentification _element = null;
        private readonly int _iSubIndex = -1;
        #endregion

        #region ITreeTableNode Members

        /// <summary>
        /// Every node is a leaf: sub-element rows are siblings at root level, not children, so all
        /// child members report nothing.
        /// </summary>
        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public object GetValue(int nColumnIndex)
	    {
            // Remap before the switch so an HTML5 node's column 3 reaches the COLUMN_SIGNATURE
            // case.
            nColumnIndex = EvaluateTTVColumns(nColumnIndex);
			switch (nColumnIndex)
			{
                case COLUMN_NAME:
                    try
                    {
                        Image img;
                        string stText;

                        // Generic icon, kept whenever the element supplies no usable icon of its
                        // own.
                        img = Common.Images.VisualElemSmall;
                        if (!IsSubElement)
                        {
                            stText = _element.Name;
                            // A main row uses the element's icon only when there is exactly one,
                            // non-null small icon; with several icons the generic one stays.
                            if(_element.SmallIcons.Length == 1 && _element.SmallIcons[0] != null)
                                img = _element.SmallIcons[0].ToBitmap();
                        }
                        else
                        {
                            stText = _element.SubElementTypes[SubElementIndex];
                            // Sub-element rows take the icon at their own sub index; an index past
                            // the icon array throws and lands in the catch below.
                            if (_element.SmallIcons.Length > 0)
                            {
                                if (_element.SmallIcons[SubElementIndex] != null)
                                    img = _element.SmallIcons[SubElementIndex].ToBitmap();
                            }
                        }
                        return new IconLabelTreeTableViewCellData(img, stText);
                    }
                    catch (Exception ex)
                    {
                        // Any failure is shown in the cell as the exception message with no image,
                        // instead of breaking the row.
                        return new IconLabelTreeTableViewCellData(null, ex.Message);
                    }

                case COLUMN_VENDOR:
                    try
                    {
                        // HTML5 elements carry their vendor directly; others look up the
                        // installation library by display name. Any exception, including one from
                        // the lookup, shows "???".
                        if (_element is IHtml5VisualElementIdentification)
                            return ((IHtml5VisualElementIdentification)_element).Company;

                        else
                            return Utilities.FindLibraryByDisplayName(_element.InstallationLibrary).Company;

                    }
                    catch { return "???"; }

                case COLUMN_LIBRARY:
                    try
                    {
                        // HTML5 rows show their Version here, other rows the name of their
                        // installation library.
                        if (_element is IHtml5VisualElementIdentification)
                            return ((IHtml5VisualElementIdentification)_element).Version;
                        else
                            return _element.InstallationLibrary;
                    }
                    catch { return "???"; }
                case COLUMN_REPOS:
                    try
                    {
                        return _element.Source.Name;
                    }
                    catch { return "???"; }
                case COLUMN_SIGNATURE:
                    try
                    {
                        return EvaluateSignature();
                    }
                    catch { return "???"; }
                default:
                    // Indices above COLUMN_SIGNATURE have no cell value.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
			}
	    }

        /// <summary>
        /// Starts from the unsigned image and text, so non-HTML5 elements and unlisted verification
        /// results both show as unsigned. An HTML5 element is verified and the result is mapped to
        /// one of five image and text pairs.
        /// </summary>
        private SmallIconTreeTableViewCellData EvaluateSignature()
        {
            Image image = Common.Images.UnsignedElement;
            string message = Strings.Html5Control_Unsigned;

            if(_element is IHtml5VisualElementIdentification)
            {
                // A new validator runs on each call, so the check repeats every time this cell's
                // value is read.
                var validator = new VisualElemSigning();
                VerificationResult result;
                ISignatureInfo info;
                result = validator.VerifyHtml5Control(_element, out info);
                switch(result)
                {
                    case VerificationResult.VerifiedSignature:
                        image = Common.Images.SignedElement;
                        message = Strings.Html5Control_Signed;
                        break;
                    case VerificationResult.UnknownError:
                        image = Common.Images.GeneralError;
                        message = Strings.Html5Control_VerificationError;
                        break;
                    // Read, missing, unusable and invalid signatures all share one "invalid"
                    // display.
                    case VerificationResult.FileIOError:
                    case VerificationResult.NoSignature:
                    case VerificationResult.NoValidSignature:
                    case VerificationResult.InvalidSignature:
                        image = Common.Images.VerificationFailed;
                        message = Strings.Html5Control_Invalid;
                        break;
                    // The three untrusted cases share the untrusted-library image and differ only
                    // in their text.
                    case VerificationResult.SignatureDateMissing:
                        image = Common.Images.SignedUntrustedLibrary;
                        message = Strings.Html5Control_Expired;
                        break;
                    case VerificationResult.CertificateInvalid:
                    case VerificationResult.NoTrustedCertificate:
                        image = Common.Images.SignedUntrustedLibrary;
                        message = Strings.Html5Control_NotTrusted;
                        break;
                    case VerificationResult.TimeStampCertificateTooOld:
                        image = Common.Images.SignedUntrustedLibrary;
                        message = Strings.Html5Control_TSAExpired;
                        break;
                    default:
                        image = Common.Images.UnsignedElement;
                        message = Strings.Html5Control_Unsigned;
                        break;
                }
            }

            return new SmallIconTreeTableViewCellData(image, message);
        }
        
        public void SetValue(int nColumnIndex, object value)
		{
            // Every column is read-only, matching IsEditable.
            throw new InvalidOperationException("Cannot modify the cells of this node.");
		}

        public int GetIndex(ITreeTableNode node)
        {
            // A leaf holds no children, so no node has an index here.
            return -1;
        }

        /// <summary>
        /// Nothing to swap in a leaf.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
	    {
		}

        public ITreeTableNode GetChild(int nIndex)
	    {
		    return null;
	    }

        public bool IsEditable(int nColumnIndex)
	    {
		    return false; // leaf labels cannot be modified
	    }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        #endregion
    }

    /// <summary>
    /// Row model for the element list; bound either to one profile, with live refresh, or to a
    /// fixed set of repository contents.
    /// </summary>
    internal class VisualElementModel : AbstractTreeTableModel
    {
        #region Lifecycle
        /// <summary>
        /// Creates a new model that displays the elements in a profile.
        /// </summary>
        public VisualElementModel(RepositoryProfile profile, bool bAllRepositories, IEnumerable<IRepositoryContent2> repositoryContents, bool bHtml5Repository)
        {
            // Refill gives the profile precedence; _repositoryContents is used only when no
            // profile is given.
            _profile = profile;
            _repositoryContents = repositoryContents;

            // With repository contents the third column header reads Version, otherwise Library;
            // the cell value itself is chosen per node in GetValue.
            string stVersionOrLibrary = Strings.Column_Library;
            if (repositoryContents != null)
                stVersionOrLibrary = Strings.Column_Version;

            UnderlyingModel.AddColumn(Strings.Column_Name, HorizontalAlignment.Left, ElementIconTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Column_Vendor,    HorizontalAlignment.Left, ElementTextTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(stVersionOrLibrary,  HorizontalAlignment.Left, ElementTextTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);

            // If both flags are set the Repository column wins; with neither, the table has only
            // three columns.
            if(bAllRepositories)
                UnderlyingModel.AddColumn(Strings.Column_Repository,  HorizontalAlignment.Left, ElementTextTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            else if(bHtml5Repository)
                UnderlyingModel.AddColumn(Strings.Column_Signature,   HorizontalAlignment.Center, SmallIconTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);


            // The source holds a reference to this model through the handler until Detach removes
            // it. Removing a new delegate instance works because delegates compare equal by target
            // and method.
            if (_profile != null)
                _profile._Profile.ContainingSource.Updated += new RepositorySourceUpdatedEventHandler(OnRepositoryUpdated);
            // Runs after the columns exist, so the nodes and the sort match the column set.
            Refill();
        }

        internal void Detach()
        {
            // Must be called before the model is dropped when it was built for a profile, or
            // updates keep reaching it.
            if (_profile != null)
                _profile._Profile.ContainingSource.Updated -= new RepositorySourceUpdatedEventHandler(OnRepositoryUpdated);
        }
        #endregion

        private void Refill()
        {
            // Clearing first keeps a refill from duplicating rows after a source update.
            UnderlyingModel.ClearRootNodes();
            if (_profile != null)
                AddElementNodes(_profile.Content.Elements);
            else if (_repositoryContents != null)
                foreach(var content in _repositoryContents)
                    AddElementNodes(content.Elements);
            // Sorting after all nodes are added places each sub-element row after its main row of
            // the same name.
            Sort(null, true, VisualElementNodeComparer.Singleton);
        }
        private void AddElementNodes(IVisualElementIdentification[] elems)
        {
            foreach (IVisualElementIdentification elem in elems)
            {
                // Both branches add the main node. An element with sub types then adds one node
                // per index, so 2 sub types give 3 rows: main, (elem, 0), (elem, 1).
                if (elem.SubElementTypes.Length == 0)
                {
                    UnderlyingModel.AddRootNode(new VisualElementNode(elem));
                }
                else
                {
                    UnderlyingModel.AddRootNode(new VisualElementNode(elem));
                    for (int i = 0; i < elem.SubElementTypes.Length; i++)
                        UnderlyingModel.AddRootNode(new VisualElementNode(elem, i));
                }
            }
        }

        /// <summary>
        /// Any source update rebuilds the whole list from current content.
        /// </summary>
        private void OnRepositoryUpdated(object sender, RepositorySourceUpdatedEventArgs e)
        {
             Refill();
        }

        private readonly RepositoryProfile _profile;
        private readonly IEnumerable<IRepositoryContent2> _repositoryContents;

    }

    /// <summary>
    /// A TreeTableViewRenderer that displays the visual element name with a given icon.
    /// </summary>
    class ElementIconTreeTableViewRenderer : IconLabelTreeTableViewRenderer
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public ElementIconTreeTableViewRenderer()
            : base(false)
        {
        }

        /// <summary>
        /// Overwritten.
        /// </summary>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            // Sub-element rows are drawn in italics and main rows in regular style.
            VisualElementNode htmlNode = node.View.GetModelNode(node) as VisualElementNode;
            if (node != null && htmlNode.IsSubElement)
            {
                return FontStyle.Italic; 
            }
            return FontStyle.Regular;
        }

        /// <summary>
        /// Shared instance passed to AddColumn.
        /// </summary>
        public static readonly ElementIconTreeTableViewRenderer Singleton = new ElementIconTreeTableViewRenderer();
    }

    /// <summary>
    /// A TreeTableViewRenderer that displays text.
    /// </summary>
    class ElementTextTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public ElementTextTreeTableViewRenderer()
            : base(false)
        {
        }

        /// <summary>
        /// Overwritten.
        /// </summary>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            // Same italic rule as ElementIconTreeTableViewRenderer, so every text column of a
            // sub-element row matches its name cell.
            VisualElementNode htmlNode = node.View.GetModelNode(node) as VisualElementNode;
            if (node != null && htmlNode.IsSubElement)
            {
                return FontStyle.Italic;
            }
            return FontStyle.Regular;
        }

        public static readonly ElementTextTreeTableViewRenderer Singleton = new ElementTextTreeTableViewRenderer();
    }

    /// <summary>
    /// Cell data holding an image and an optional tooltip.
    /// </summary>
    public class SmallIconTreeTableViewCellData
    {
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="image">The image displayed in the cell.</param>
        /// <param name="stTooltip">The tooltip of the cell.</param>
        public SmallIconTreeTableViewCellData(Image image, string stTooltip = "")
        {
            // An omitted tooltip makes GetStringRepresentation fall back to the base text.
            _image = image;
            _optTooltip = stTooltip;
        }

        /// <summary>
        /// Returns the image.
        /// </summary>
        public Image Image { get { return _image; } }

        /// <summary>
        /// Returns the tooltip.
        /// </summary>
        public string Tooltip { get { return _optTooltip; } }



        private readonly Image _image;
        private readonly string _optTooltip;

    }

    /// <summary>
    /// A TreeTableViewRenderer that displays a given icon.
    /// It uses ObjectNode as renderer type.
    /// </summary>
    class SmallIconTreeTableViewRenderer : IconLabelTreeTableViewRenderer, ITreeTableViewRenderer3
    {
        public string RendererType { get { return "ObjectNode"; } }
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public SmallIconTreeTableViewRenderer() : base(false)
        {
        }

        /// <summary>
        /// Overwritten.
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Cells holding any other value type draw nothing.
            var pData = node.CellValues[nColumnIndex] as SmallIconTreeTableViewCellData;
            if (pData == null)
                return;

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            // Icons are placed inside the AdditionalData part of the cell bounds.
            Rectangle rcCell = node.GetBounds(nColumnIndex, CellBoundsPortion.AdditionalData);

			// icon 
			if (pData.Image != null)
			{ 
				// Draws only when the cell is wider than the system small icon plus 4 pixels; with
				// a 16-pixel icon the cell needs more than 20.
				if (rcCell.Width > SystemInformation.SmallIconSize.Width + 4)
				{
                    // The column's TextAlign controls placement; the model adds the Signature
                    // column with Center alignment.
                    HorizontalAlignment alignment = view.Columns2[nColumnIndex].TextAlign;
                    Rectangle rcImg = AlignImage(pData, alignment, rcCell);
                    // DrawImageUnscaled uses only the rectangle's location, so the image keeps its
                    // own size whatever width and height AlignImage returns.
                    g.DrawImageUnscaled(pData.Image, rcImg);
				}
			}
		}

        /// <summary>
        /// Vertical position centres the system small-icon height, not the image height;
        /// horizontally, Right leaves a 2-pixel margin, Center centres the image width, and any
        /// other alignment sits 2 pixels in from the left.
        /// </summary>
        private Rectangle AlignImage(SmallIconTreeTableViewCellData data, HorizontalAlignment alignment, Rectangle bounds)
        {
            int sizeX = data.Image.Width;
            int sizeY = data.Image.Height;
            // Example: bounds Top 10 and Height 24 with a 16-pixel small icon give beginY = 10 +
            // (24 - 16) / 2 = 14.
            int beginY = bounds.Top + (bounds.Height - SystemInformation.SmallIconSize.Height) / 2;
            if(alignment == HorizontalAlignment.Right)
            {
                 return new Rectangle(bounds.Right - sizeX - 2, beginY, sizeX, sizeY);
            }
            if (alignment == HorizontalAlignment.Center)
            {
                // Example: Left 100, Width 60 and a 16-pixel image give x = 100 + 30 - 8 = 122.
                return new Rectangle(bounds.Left + bounds.Width / 2 - sizeX / 2, beginY, sizeX, sizeY);
            }
            return new Rectangle(bounds.Left + 2, beginY, SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
        }

        /// <summary>
        /// The tooltip text serves as the cell's text form, so the signature status can be read as
        /// text; without a tooltip the base renderer decides.
        /// </summary>
        public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            var data = node.CellValues[nColumnIndex] as SmallIconTreeTableViewCellData;
            if (data != null && !String.IsNullOrEmpty(data.Tooltip))
                return data.Tooltip;

            return base.GetStringRepresentation(node, nColumnIndex);
        }

        /// <summary>
        /// Always reports a tooltip, since the icon alone carries the status.
        /// </summary>
        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }

        /// <summary>
        /// Returns a single "Label" entry holding the same text as GetStringRepresentation.
        /// </summary>
        public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            string stLabel = GetStringRepresentation(node, nColumnIndex);
            return new Dictionary<string, string>
            {
                { 
                    "Label", 
                    stLabel 
                }
            };
        }

        public static readonly SmallIconTreeTableViewRenderer Singleton = new SmallIconTreeTableViewRenderer();
    }

	/// <summary>
	/// An IComparer implementation that can compare two
	/// VisualElementNode instances.
	/// </summary>
    class VisualElementNodeComparer : System.Collections.IComparer
    {
    #region IComparer Members

        /// <summary>
        /// Compares two VisualElementNode instances.
        /// </summary>
        /// <param name="x">The first node to compare. Must be a VisualElementNode.</param>
        /// <param name="y">The second node to compare. Must be a VisualElementNode.</param>
        /// <returns>-1 if x &lt; y ; 0 if x == y ; 1 if x &gt; y</returns>
        public int Compare(object x, object y)
        {
            // Same reference, including two nulls, compares equal without casting.
            if (x == y)
                return 0;

            // Any other object type throws InvalidCastException here.
            VisualElementNode xnode = (VisualElementNode)x;
            VisualElementNode ynode = (VisualElementNode)y;

            string stXelementName = xnode.Element.Name;
            string stYelementName = ynode.Element.Name;

            // Main names are compared ordinally and case-insensitively, so "button" and "Button"
            // group together.
            int iCmp = string.Compare(stXelementName, stYelementName, StringComparison.OrdinalIgnoreCase);
            if (iCmp == 0)
            {
                // The same main element; if sub-elements, compare them
                if (xnode.IsSubElement && !ynode.IsSubElement)
                    return 1;
                if (ynode.IsSubElement && !xnode.IsSubElement)
                    return -1;

                // Both rows are sub-elements of equally named elements, so they are ordered by sub
                // type name; for example "Down" comes before "Up".
                if (ynode.IsSubElement && xnode.IsSubElement)
                {
                    Debug.Assert(xnode.SubElementIndex >= 0 && xnode.SubElementIndex < xnode.Element.SubElementTypes.Length);
                    Debug.Assert(ynode.SubElementIndex >= 0 && ynode.SubElementIndex < ynode.Element.SubElementTypes.Length);

                    return string.Compare(xnode.Element.SubElementTypes[xnode.SubElementIndex], ynode.Element.SubElementTypes[ynode.SubElementIndex],
                        StringComparison.OrdinalIgnoreCase);
                }
            }
            // Different names decide directly; two main rows with equal names return 0.
            return iCmp;
        }
    #endregion

    #region singleton
        /// <summary>
        /// Shared comparer used by Refill; the public constructor still allows separate instances.
        /// </summary>
        public static readonly System.Collections.IComparer Singleton = new VisualElementNodeComparer();
        public VisualElementNodeComparer() { }
    #endregion
    }
}
