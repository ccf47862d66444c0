/*
 * Builds a tree-table model of the current user's X509 certificate stores and draws its first
 * column with up to two icons before a label. CertStoreModel.Refill clears the roots, then opens
 * each store in turn and adds one StoreLocationNode root for each store that holds certificates.
 * Each certificate becomes a CertNode child, flagged expired, untrusted or wrong use case from the
 * verification provider, and an insert event is raised for it. CertNode and StoreLocationNode
 * return DualIconLabelTreeTableViewCellData for column 0, which DualIconLabelTreeTableViewRenderer
 * paints and measures.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.SecurityManager.UI
{

    /// <summary>
    /// Tree-table model whose roots are StoreLocationNode objects, one for each non-empty store,
    /// each holding CertNode leaves; Refill must be called to populate it.
    /// </summary>
    public class CertStoreModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        #region  construction

        internal CertStoreModel()
        {
            // Column 0 is the only one using the dual-icon renderer, because both node types
            // return DualIconLabelTreeTableViewCellData for it; it has no header text.
            UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, DualIconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
            // The order of columns 1 to 5 must match the cases 1 to 5 in CertNode.GetValue (issued
            // for, issued by, valid from, valid until, thumbprint).
            UnderlyingModel.AddColumn(Resources.Generic_IssuedFor, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Resources.Generic_IssuedBy, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Resources.Generic_ValidFrom, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Resources.Generic_ValidUntil, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Resources.Generic_Thumbprint, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        #endregion

        #region  ITreeTableModel methods implementation

        /// <summary>
        /// Rebuilds the whole tree, judging each certificate against the given use case. The
        /// personal store is read first, then the other stores in a loop, so the personal store
        /// node is always the first root when it has certificates.
        /// </summary>
        internal void Refill(X509UseCase useCase)
        {
            // Clears old roots first, so repeated calls replace the tree instead of appending to
            // it.
            UnderlyingModel.ClearRootNodes();

            // Only the current user's stores are read; the local machine location is never used
            // here.
            var scope = StoreLocation.CurrentUser;

            var x509Store = default(X509Store);
            // Tracks whether Open succeeded so the finally block closes only a store that was
            // actually opened.
            var storeOpened = false;

            try
            {
                // personal certificates
                x509Store = new X509Store(StoreName.My, scope);
                // Any exception from opening or reading the personal store is swallowed by the
                // empty catch below, and the method carries on with the other stores.
                x509Store.Open(OpenFlags.ReadWrite);
                storeOpened = true;

                if (x509Store.Certificates is not null && x509Store.Certificates.Count > 0)
                {
                    // A root node is created only when the store has at least one certificate, so
                    // empty stores do not appear in the tree.
                    var storeNode = new StoreLocationNode(Resources.StoreName_My);
                    UnderlyingModel.AddRootNode(storeNode);

                    var en = x509Store.Certificates.GetEnumerator();

                    while (en.MoveNext())
                    {
                        var currentCertificate = en.Current;
                        var storeCertNode = new CertNode(currentCertificate, storeNode);

                        var bExpired = false;
                        var bWrongUseCase = false;

                        // Verification runs only when the provider implements
                        // IX509CertificateProvider2; otherwise every node keeps its default flags
                        // and icon.
                        if (SecurityManager.Singleton.X509CertificateProvider is IX509CertificateProvider2 x509lcertProvider2)
                        {
                            // In the personal store the trust result of VerifyCertificate is
                            // ignored; expiry takes precedence over a wrong use case, so an
                            // expired certificate is never also marked wrong use case.
                            x509lcertProvider2.VerifyCertificate(useCase, currentCertificate, DateTime.Now, out bExpired, out bWrongUseCase);
                            if (bExpired)
                            {
                                storeCertNode.IsExpired = true;
                            }
                            else if (bWrongUseCase)
                            {
                                storeCertNode.IsWrongUseCase = true;
                            }
                        }


                        // The child must be added before the event is raised, because the index
                        // passed to RaiseInserted is taken from ChildCount after the add.
                        storeNode.AddChild(storeCertNode);

                        // ChildCount - 1 is the slot just filled; for example the third
                        // certificate added gives index 2.
                        RaiseInserted(new TreeTableModelEventArgs(storeNode, storeNode.ChildCount - 1, storeCertNode));
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // The store variable is reused by the loop below; it is closed here so the loop's
                // reassignment does not leave it open.
                if (x509Store is not null && storeOpened)
                {
                    x509Store.Close();
                }
            }

            // Addressbook certificates
            // Authroot certificates
            // Certificate Authorities certificates
            // Disallowed certficiates
            // Root certificates
            // Trusted People certificates
            // Appl. Issuer/Rootauth. Publisher certificates
            var stStoreNodeName = string.Empty;
            // Loop indexes follow the StoreName enum (AddressBook 1 to TrustedPublisher 8), and
            // index 0 is used for the named "Controller Certificates" store.
            for (int i = 0; i < 9; i++)
            {
                var bUntrusted = false;
                // Reset each pass so a failed Open in this iteration does not close the store left
                // over from an earlier one.
                storeOpened = false;

                // Index 5 is StoreName.My, which was already read above, so it is skipped to avoid
                // a duplicate root.
                if (i != 5)
                {
                    try
                    {
                        if (i == 0)
                        {
                            // The controller store is opened ReadWrite without OpenExistingOnly,
                            // unlike the standard stores.
                            x509Store = new X509Store("Controller Certificates", scope);
                            x509Store.Open(OpenFlags.ReadWrite);
                        }
                        else
                        {
                            x509Store = new X509Store((StoreName)i, scope);
                            // With OpenExistingOnly, a standard store that does not exist makes
                            // Open throw, and the catch below only traces it, so that store is
                            // left out.
                            x509Store.Open(OpenFlags.OpenExistingOnly);
                        }

                        storeOpened = true;
                        if (x509Store.Certificates is not null && x509Store.Certificates.Count > 0)
                        {
                            // Every index that reaches this switch sets the name, so a name from
                            // an earlier iteration is never reused.
                            switch (i)
                            {
                                case 0:
                                    stStoreNodeName = "Controller Certificates";
                                    break;
                                case 1:
                                    stStoreNodeName = Resources.StoreName_AddressBook;
                                    break;
                                case 2:
                                    stStoreNodeName = Resources.StoreName_AuthRoot;
                                    break;
                                case 3:
                                    stStoreNodeName = Resources.StoreName_CertAuth;
                                    break;
                                case 4:
                                    stStoreNodeName = Resources.StoreName_Disallowed;
                                    // Certificates in the Disallowed store are all marked
                                    // untrusted and skip verification.
                                    bUntrusted = true;
                                    break;
                                // case 5: my certs
                                case 6:
                                    stStoreNodeName = Resources.StoreName_Root;
                                    break;
                                case 7:
                                    stStoreNodeName = Resources.StoreName_TrustedPeople;
                                    break;
                                case 8:
                                    stStoreNodeName = Resources.StoreName_Publisher;
                                    break;
                            }

                            var storeNode = new StoreLocationNode(stStoreNodeName);
                            UnderlyingModel.AddRootNode(storeNode);

                            var en = x509Store.Certificates.GetEnumerator();

                            while (en.MoveNext())
                            {
                                var currentCertificate = en.Current;
                                var storeCertNode = new CertNode(currentCertificate, storeNode);
                                // A certificate without a public key is also treated as untrusted
                                // and is not verified.
                                storeCertNode.IsUntrusted = bUntrusted ||
                                    currentCertificate.PublicKey is null;

                                // Verification is skipped when the node is already untrusted,
                                // since its untrusted icon is already set.
                                if (!storeCertNode.IsUntrusted)
                                {
                                    var bExpired = false;
                                    // Defaults to trusted so that, without an
                                    // IX509CertificateProvider2, the node keeps its normal icon.
                                    var bIsTrusted = true;
                                    var bWrongUseCase = false;

                                    if (SecurityManager.Singleton.X509CertificateProvider is IX509CertificateProvider2 x509lcertProvider2)
                                    {
                                        // Flags are applied in priority order: expired, then
                                        // untrusted, then wrong use case, so each node gets at
                                        // most one of them here.
                                        bIsTrusted = x509lcertProvider2.VerifyCertificate(useCase, currentCertificate, DateTime.Now, out bExpired, out bWrongUseCase);
                                        if (bExpired)
                                        {
                                            storeCertNode.IsExpired = true;
                                        }
                                        else if (!bIsTrusted)
                                        {
                                            storeCertNode.IsUntrusted = true;
                                        }
                                        else if (bWrongUseCase)
                                        {
                                            storeCertNode.IsWrongUseCase = true;
                                        }

                                    }
                                }
                                storeNode.AddChild(storeCertNode);

                                // Raised after AddChild so the index points at the new child, as
                                // in the personal store loop.
                                RaiseInserted(new TreeTableModelEventArgs(storeNode, storeNode.ChildCount - 1, storeCertNode));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are traced with the loop index, and the loop continues with the
                        // next store.
                        Trace.WriteLine("CertStoreModel.Refill[" + i.ToString() + "] " + ex.Message);
                    }
                    finally
                    {
                        // Closes the store only if Open succeeded in this iteration, whatever
                        // happened afterwards.
                        if (x509Store is not null && storeOpened)
                        {
                            x509Store.Close();
                        }
                    }
                }
            }
        }
    }
        #endregion

        /// <summary>
        /// Root node for one certificate store; it holds CertNode leaves, never nested stores, and
        /// shows its name only in column 0.
        /// </summary>
        internal class StoreLocationNode : ITreeTableNode
    {
        #region Private Fields
        private string _stLocation;
        /// <summary>
        /// Children are appended by AddChild and never removed or reordered, because SwapChildren
        /// does nothing.
        /// </summary>
        private IList<CertNode> _children = new LList<CertNode>();
        #endregion

        #region construction
        internal StoreLocationNode(string stLocation)
        {
            _stLocation = stLocation;
        }
        #endregion

        #region ITreeTableNode methods implementation
        public int ChildCount
        {
            get { return _children.Count; }
        }

        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        public ITreeTableNode Parent
        {
            // Store nodes are always roots, so they have no parent.
            get { return null; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        /// <summary>
        /// Matches by reference, not by equality, and returns -1 when the node is not a child of
        /// this store.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            for (int i = 0; i < _children.Count; i++)
            {
                if (ReferenceEquals(_children[i], node))
                {
                    return i;
                }
            }
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                // Null first image means only the store bitmap is drawn before the store name.
                return new DualIconLabelTreeTableViewCellData(null, UIHelper.BITMAP_CERT_STORE, _stLocation);
            }
            // Store rows leave columns 1 to 5 blank.
            return string.Empty;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        /// <summary>
        /// Does nothing, so the order of children stays the insertion order from Refill.
        /// </summary>
        public void SwapChildren(int nIndex1,
            int nIndex2)
        {
        }
        #endregion

        #region helper methods
        /// <summary>
        /// Only adds the child; callers must raise the insert event themselves after this call.
        /// </summary>
        internal void AddChild(CertNode certNode)
        {
            _children.Add(certNode);
        }
        #endregion
    }

    /// <summary>
    /// Leaf node for one certificate, or for a missing certificate known only by its thumbprint.
    /// Its column 0 icon and label change as the trust flags are set.
    /// </summary>
    internal class CertNode : ITreeTableNode
    {
        #region private fields
        private X509Certificate2 _cert;
        private string _stFriendlyName = string.Empty;
        private string _stThumbprint = string.Empty;
        /// <summary>
        /// Cell data for column 0; it is replaced, not modified, whenever the icon or label has to
        /// change.
        /// </summary>
        private DualIconLabelTreeTableViewCellData _iconData;
        private ITreeTableNode _parent;
        private bool _bUntrusted = false;
        private bool _bIsSelected;
        private bool _bIsExpired;
        private bool _bIsWrongUseCase;
        #endregion

        #region public fields
        public X509Certificate2 Certificate
        {
            get { return _cert; }
        }
        #endregion

        #region construction
        /// <summary>
        /// The icon shows whether the certificate has a private key; trust flags set afterwards can
        /// replace it.
        /// </summary>
        public CertNode(X509Certificate2 cert, ITreeTableNode parent)
        {
            _cert = cert;
            _parent = parent;
            _stFriendlyName = _cert.FriendlyName;
            
            if (cert.HasPrivateKey)
            {
                _iconData = new DualIconLabelTreeTableViewCellData(null, UIHelper.BITMAP_CERT_PRIV_KEY, _stFriendlyName);
            }
            else
            {
                _iconData = new DualIconLabelTreeTableViewCellData(null, UIHelper.BITMAP_CERT, _stFriendlyName);
            }
        }

        /// <summary>
        /// Placeholder for a certificate that could not be found: it has no certificate and no
        /// parent, is untrusted from the start, and shows the missing label with the untrusted
        /// icon.
        /// </summary>
        public CertNode(string stThumbprint)
        {
            _bUntrusted = true;
            _stFriendlyName = Resources.Generic_Missing;
            _stThumbprint = stThumbprint;
            _iconData = new DualIconLabelTreeTableViewCellData(null, UIHelper.BITMAP_CERT_UNTRUSTED, _stFriendlyName);
        }
        #endregion

        #region ITreeTableNode methods implementation
        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        /// <summary>
        /// Leaves have no children, so the result is fixed at 0.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        /// <summary>
        /// Column indexes match the columns added in the CertStoreModel constructor.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return _iconData;
                case 1: // issued for
                    // For a placeholder node (no certificate) columns 1 to 4 fall through to an
                    // empty string.
                    if (_cert is not null)
                    {
                        // The false argument takes the subject's simple name; the issuer variant
                        // below passes true.
                        return _cert.GetNameInfo(X509NameType.SimpleName, false);
                    }
                    break;
                case 2: // issued by
                    if (_cert is not null)
                    {
                        return _cert.GetNameInfo(X509NameType.SimpleName, true);
                    }
                    break;
                case 3: // valid from
                    if (_cert is not null)
                    {
                        return _cert.GetEffectiveDateString();
                    }
                    break;
                case 4: // valid until
                    if (_cert is not null)
                    {
                        return _cert.GetExpirationDateString();
                    }
                    break;
                case 5: // thumbprint
                    // Column 5 is the only one that shows data for a placeholder node, using the
                    // thumbprint given to its constructor.
                    if (_cert is not null)
                    {
                        return _cert.Thumbprint;
                    }
                    else
                    {
                        return _stThumbprint;
                    }
                default:
                    break;
            }
            return string.Empty;
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public void SwapChildren(int nIndex1,
            int nIndex2)
        {
        }

        public bool IsUntrusted
        {
            get { return _bUntrusted; }
            // Setting true swaps in the untrusted icon; setting false keeps whatever icon is
            // already there.
            set
            {
                _bUntrusted = value;
                
                if (_bUntrusted)
                {
                    _iconData = new DualIconLabelTreeTableViewCellData(null, UIHelper.BITMAP_CERT_UNTRUSTED, _stFriendlyName);
                }
            }
        }
        public bool IsExpired
        {
            get { return _bIsExpired; }
            // Setting this also sets the untrusted field directly, so an expired node reports
            // IsUntrusted as true; the label gains the expired error text in brackets before the
            // friendly name.
            set
            {
                _bIsExpired = value;
                // Writes the field, not the IsUntrusted property, so the expired icon set below is
                // not replaced by the plain untrusted one.
                _bUntrusted = value;
              
                if (_bIsExpired)
                {
                        _iconData = new DualIconLabelTreeTableViewCellData(null, UIHelper.BITMAP_CERT_UNTRUSTED, "(" + Resources.Error_CertificateExpired + ") "+ _stFriendlyName);
                }
            }
        }
        /// <summary>
        /// Only stored; unlike the other flags it does not change the icon or label.
        /// </summary>
        public bool IsWrongUseCase
        {
            get { return _bIsWrongUseCase; }
            set { _bIsWrongUseCase = value; }
        }


        public bool IsSelected
        {
            get { return _bIsSelected; }
            set { _bIsSelected = value; }
        }

        #endregion
    }


    /// <summary>
    /// Renderer for DualIconLabelTreeTableViewCellData cells: draws one or two small icons, then
    /// the label in the space left over.
    /// </summary>
    public class DualIconLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        #region constants
        /// <summary>
        /// Labels longer than this many characters are cut before drawing.
        /// </summary>
        private static readonly int MAX_STRING_LENGTH = 4096;
        #endregion

        #region  construction

        public DualIconLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        #endregion

        #region  public methods

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Should be fixed by FENVAVEL-79460")]
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if(node is null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            if(g is null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            var view = node.View;
            if(view is null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // Only the value portion of the cell is used; the text rectangle is then narrowed by
            // the icon slots.
            Rectangle nodeRect = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);

            DualIconLabelTreeTableViewCellData iconLabelData = node.CellValues[nColumnIndex] as DualIconLabelTreeTableViewCellData;

            if (iconLabelData is not null)
            {
                int iconWidth = 1;
                // With no first image only Image is drawn at the left edge, and the text offset
                // stays at one slot.
                if(iconLabelData.FirstImage is null)
                {
                    if (nodeRect.Width > (SystemInformation.SmallIconSize.Width + 4))
                    {
                        g.DrawImageUnscaled(iconLabelData.Image,
                            nodeRect.Left + 2,
                            nodeRect.Top + ((nodeRect.Height - SystemInformation.SmallIconSize.Height) / 2),
                            SystemInformation.SmallIconSize.Width,
                            SystemInformation.SmallIconSize.Height);
                    }
                }
                else if (iconLabelData.FirstImage is not null)
                {
                    // An icon is drawn only when the cell is wider than one slot (icon width plus
                    // 4); narrower cells draw no icon but still shift the text.
                    if (nodeRect.Width > (SystemInformation.SmallIconSize.Width + 4))
                    {
                        // Set only when the first icon fits, so a cell too narrow for it reserves
                        // just one slot.
                        iconWidth = 2;
                        g.DrawImageUnscaled(iconLabelData.FirstImage,
                            nodeRect.Left + 2,
                            nodeRect.Top + ((nodeRect.Height - SystemInformation.SmallIconSize.Height) / 2),
                            SystemInformation.SmallIconSize.Width,
                            SystemInformation.SmallIconSize.Height);
                        if (iconLabelData.Image is not null)
                        {
                            // The second icon needs two full slots; with 16-pixel icons the cell
                            // must be wider than 40 pixels.
                            if (nodeRect.Width > (iconWidth * (SystemInformation.SmallIconSize.Width + 4)))
                            {
                                // Drawn at icon width plus 6 from the left, which is one slot plus
                                // the same 2-pixel margin as the first icon.
                                g.DrawImageUnscaled(iconLabelData.Image,
                                    nodeRect.Left + SystemInformation.SmallIconSize.Width + 6,
                                    nodeRect.Top + ((nodeRect.Height - SystemInformation.SmallIconSize.Height) / 2),
                                    SystemInformation.SmallIconSize.Width,
                                    SystemInformation.SmallIconSize.Height);
                            }
                        }
                    }
                }
                // Moves past the icon slots plus 2 pixels; with one 16-pixel icon, X grows by 22
                // and Width shrinks by 22.
                nodeRect.X += iconWidth * (SystemInformation.SmallIconSize.Width + 4) + 2;
                nodeRect.Width -= iconWidth * (SystemInformation.SmallIconSize.Width + 4) + 2;

                String labelString = iconLabelData.Label as String;

                // If the icons used up all the width, the label is not drawn at all.
                if (labelString is not null && nodeRect.Width > 0)
                {
                    // Line breaks become two spaces so the label stays on one line; CRLF is
                    // replaced first so it becomes two spaces, not four.
                    labelString = labelString.Replace("\r\n", "  ");
                    labelString = labelString.Replace("\r", "  ");
                    labelString = labelString.Replace("\n", "  ");

                    StringFormat sf = GetStringFormat(view, nColumnIndex);

                    using (Brush bg = GetBackColorBrush(node,nColumnIndex))
                    {
                        // The background is filled only over the text area, leaving the icons as
                        // drawn.
                        g.FillRectangle(bg, nodeRect);
                    }
                    using (Brush br = GetForeColorBrush(node, nColumnIndex))
                    {
                        using (Font font = new Font(view.Font,  GetFontStyle(node,nColumnIndex)))
                        {
                            if (labelString.Length > MAX_STRING_LENGTH)
                            {
                                labelString = labelString.Substring(0, MAX_STRING_LENGTH);
                            }

                            // A solid brush is drawn with TextRenderer (GDI) using flags built
                            // from the StringFormat; any other brush falls back to
                            // Graphics.DrawString.
                            if (br is SolidBrush)
                            {
                                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine
                                    | TextFormatFlags.VerticalCenter;

                                // Path ellipsis is added only when the StringFormat asks for it,
                                // on top of the default end ellipsis.
                                if ((sf.Trimming & StringTrimming.EllipsisPath) == StringTrimming.EllipsisPath)
                                {
                                    flags |= TextFormatFlags.PathEllipsis;
                                }

                                // Maps the StringFormat alignment to TextRenderer flags; Near adds
                                // nothing, because Default is left alignment.
                                switch (sf.Alignment)
                                {
                                    case StringAlignment.Near:
                                        flags |= TextFormatFlags.Default;
                                        break;
                                    case StringAlignment.Center:
                                        flags |= TextFormatFlags.HorizontalCenter;
                                        break;
                                    case StringAlignment.Far:
                                        flags |= TextFormatFlags.Right;
                                        break;
                                    default:
                                        break;
                                }


                                TextRenderer.DrawText(g, labelString, font, nodeRect, ((SolidBrush)br).Color, Color.Transparent, flags);
                            }
                            else
                            {
                                g.DrawString(labelString, font, br, nodeRect, sf);
                            }
                        }
                    }


                }
            }
        }



        public override Rectangle GetEditableArea(TreeTableViewNode node,
            int nColumnIndex, Graphics g)
        {
            return base.GetEditableArea(node, nColumnIndex, g);
        }

        /// <summary>
        /// Adds one icon slot's width (icon width plus 4) to the base width, or two icon widths
        /// plus 4 when a first image is present; with 16-pixel icons that is 20 or 36 extra pixels.
        /// </summary>
        public override int GetPreferredWidth(TreeTableViewNode node,
            int nColumnIndex, Graphics g)
        {
            var iconLabelData = node.CellValues[nColumnIndex] as DualIconLabelTreeTableViewCellData;
            if (iconLabelData is not null)
            {
                if (iconLabelData.FirstImage is not null)
                {
                    return base.GetPreferredWidth(node, nColumnIndex, g) + 2 * SystemInformation.SmallIconSize.Width + 4;
                }
            }
            return base.GetPreferredWidth(node, nColumnIndex, g) + SystemInformation.SmallIconSize.Width + 4;
        }
        #endregion

        #region  public properties

        /// <summary>
        /// Shared instance without path ellipses; the CertStoreModel constructor uses it for column
        /// 0.
        /// </summary>
        public static ITreeTableViewRenderer NormalString
        {
            get { return s_normalString; }
        }
        #endregion

        #region  overrides

        /// <summary>
        /// Text for measuring and editing comes from the label alone, so the icons do not affect
        /// it; any other value gives an empty string.
        /// </summary>
        protected override string ConvertToString(object value)
        {
            var iconLabelData = value as DualIconLabelTreeTableViewCellData;
            if (iconLabelData is null)
            {
                return string.Empty;
            }
            return base.ConvertToString(iconLabelData.Label);
        }
        #endregion

        #region  private fields and methods

        private static ITreeTableViewRenderer s_normalString = new DualIconLabelTreeTableViewRenderer(false);

        #endregion
    }

    /// <summary>
    /// Icon-and-label cell data with an extra image drawn before the base image; a null first image
    /// means the cell shows only the base image.
    /// </summary>
    internal class DualIconLabelTreeTableViewCellData : IconLabelTreeTableViewCellData
    {
        private Image _firstImage;
        internal DualIconLabelTreeTableViewCellData(Image firstImage, Image image, Object label)
            :base(image, label)
        {
            _firstImage = firstImage;
        }

        internal Image FirstImage
        {
            get { return _firstImage; }
        }

    }

}
