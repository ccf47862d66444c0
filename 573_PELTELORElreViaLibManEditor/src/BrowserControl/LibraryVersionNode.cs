/*
 * Represents one library version as a row in the library browser tree, holding the version text,
 * the library and its repository. The tree view reads the version through GetValue, orders sibling
 * rows with Compare, and asks for icon, tooltip and custom cell drawing. Icon, tooltip and drawing
 * all derive warnings from the library's signing certificate and timestamp-authority certificate,
 * which are only exposed once the library reports itself verified. InvalidateIcon drops the cached
 * icon and raises a change so that the next Icon read recomputes it.
 */
using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
    /// <summary>
    /// Summary description for LibraryVersionNode.
    /// </summary>
    internal class LibraryVersionNode
        : AbstractLibraryNode, ITreeTableNode2
    {
        /// <summary>
        /// Cached icon; null means not yet determined or invalidated, and the Icon getter then
        /// recomputes it.
        /// </summary>
        private Icon _displayIcon;

        public LibraryVersionNode(
            LibraryBrowserModel model,
            ITreeTableNode parent,
            string stVersion,
            IManagedLibrary library,
            IManagedLibraryRepository repos)
            : base(model, parent)
        {
            Version = stVersion;
            Library = library;
            Repository = repos;
        }

        public string Version { get; }

        public IManagedLibrary Library { get; }

        public IManagedLibraryRepository Repository { get; }

        #region Implementation of LibraryNode

        /// <summary>
        /// This node has a single column, index 0; any other index throws.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return Version;
            }
            throw new ArgumentOutOfRangeException($"{nameof(nColumnIndex)}");
        }

        /// <summary>
        /// Detaches from the parent only when the parent is a LibraryTitleCompanyNode; with any
        /// other parent nothing happens.
        /// </summary>
        public void Remove()
        {
            var node = Parent as LibraryTitleCompanyNode;
            node?.Remove(this);
        }
        #endregion

        #region Overrides of AbstractLibraryNode

        /// <summary>
        /// Matches by display name alone, so two library objects with equal display names count as
        /// the same node.
        /// </summary>
        internal override bool Represents(IManagedLibrary library)
        {
            return Library.DisplayName.Equals(library.DisplayName);
        }

        internal override bool Represents(string stTitle, string stVersion)
        {
            return Library.Title == stTitle && Library.Version.ToString() == stVersion;
        }

        /// <summary>
        /// True when the given thumbprint matches the signing certificate or, failing that, the TSA
        /// certificate, ignoring case. Both getters return null for an unverified library, so such
        /// a library matches no certificate.
        /// </summary>
        internal override bool Uses(X509Certificate2 cert)
        {
            bool bResult = false;
            X509Certificate2 elreviaCert = Certificate;
            if (elreviaCert != null)
            {
                bResult = elreviaCert.Thumbprint.Equals(cert.Thumbprint, StringComparison.InvariantCultureIgnoreCase);
            }
            if (!bResult)
            {
                X509Certificate2 tsaCert = TSACertificate;
                if (tsaCert != null)
                {
                    bResult = tsaCert.Thumbprint.Equals(cert.Thumbprint, StringComparison.InvariantCultureIgnoreCase);
                }
            }
            return bResult;
        }

        internal override IManagedLibrary ReferencedLibrary
        {
            get
            {
                return Library;
            }
        }

        /// <summary>
        /// Adds one hint line per failing certificate check; the column index is not used.
        /// </summary>
        public string GetToolTipText(int nColumnIndex)
        {
            LStringBuilder strbld = new LStringBuilder();
            if (UsesUntrustedSelfSignedCertificate)
            {
                // Warning: Library uses untrusted self-signed certificate!
                strbld.AppendLine(Strings.UntrustedSelfSignedCertificate_Hint);
            }
            if (IsCertificateExpired)
            {
                // Warning: Certificate used in the library is expired.
                strbld.AppendLine(Strings.CertificateIsExpired_Hint);
            }
            if (IsTSACertificateExpired)
            {
                // Warning: The certificate of the time stamp 
                // authority used in this library is expired.
                strbld.AppendLine(Strings.ExpiredTSACertificate_Hint);
            }
            return strbld.ToString();
        }

        /// <summary>
        /// False when there is no verified signing certificate; otherwise the security manager
        /// decides.
        /// </summary>
        internal bool UsesUntrustedSelfSignedCertificate
        {
            get
            {
                X509Certificate2 cert = Certificate;
                if (cert == null)
                {
                    return false;
                }
                return APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(cert);
            }
        }

        /// <summary>
        /// Only libraries implementing IManagedLibrary9 can report an expired certificate; all
        /// others yield false.
        /// </summary>
        internal bool IsCertificateExpired
        {            
            get
            {
                var lib = Library as LibManObject.IManagedLibrary9;
                return lib != null && 
                    lib.HasVerificationState(LibManObject.ESignedLibraryVerificationStates.CertifcateExpired);
            }
        }

        internal bool IsTSACertificateExpired
        {
            get
            {
                return Common.IsTSACertificateExpired(Library as IManagedLibrary7);
            }
        }

        /// <summary>
        /// Null unless the library implements IManagedLibrary6, supports verification and
        /// IsVerified returns true; IsVerified is called again on every read.
        /// </summary>
        private X509Certificate2 Certificate
        {
            get
            {
                X509Certificate2 cert = null;
                if ((Library is IManagedLibrary6 sl) && sl.SupportsVerification && sl.IsVerified())
                {
                    cert = sl.Certificate;
                }
                return cert;
            }
        }

        /// <summary>
        /// Same conditions as Certificate, but through IManagedLibrary7 and its timestamping
        /// support.
        /// </summary>
        private X509Certificate2 TSACertificate
        {
            get
            {
                X509Certificate2 cert = null;
                if ((Library is IManagedLibrary7 sl) && sl.SupportsTimestamping && sl.IsVerified())
                {
                    cert = sl.TSACertificate;
                }
                return cert;
            }
        }

        /// <summary>
        /// Any other node type gets -1, placing this node before it regardless of what it is.
        /// </summary>
        internal override int Compare(object y)
        {
            if (!(y is LibraryVersionNode otherVersionNode))
            {
                return -1;
            }

            string stVersion1 = Version;
            string stVersion2 = otherVersionNode.Version;
            
            // same hack, as in LBN.So the all highest versions come first and older ones last
            if (stVersion1 == "*")
            {
                // "A" never parses as a version, so a "*" node is always ordered by the string
                // branch below.
                stVersion1 = "A";
            }
            
            // same hack, as in LBN.So the all highest versions come first and older ones last
            if (stVersion2 == "*")
            {
                stVersion2 = "A";
            }

            System.Version.TryParse(stVersion1, out System.Version version1);
            System.Version.TryParse(stVersion2, out System.Version version2);
            // Numeric order only when both parse, negated for descending order: 4.0 against 3.5.1
            // gives -1, so 4.0 comes first. If either fails, the texts are compared ordinally,
            // ignoring case, in ascending order.
            if (version1 != null && version2 != null)
            {
                return -version1.CompareTo(version2);
            }
            else
            {
                return string.Compare(stVersion1, stVersion2, StringComparison.OrdinalIgnoreCase);
            }
        }

        internal override Icon Icon
        {
            get
            {
                // Determined lazily and kept until InvalidateIcon clears it.
                if (_displayIcon == null)
                {
                    _displayIcon = LibraryRepository.LibraryIconProvider.DetermineLibraryIcon(Library);
                }
                return _displayIcon;
            }
        }

        internal override void InvalidateIcon()
        {
            // Cleared before the change is raised, so any read triggered by the notification
            // recomputes the icon.
            _displayIcon = null;
            RaiseChanged(this);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Draws the version text shifted down by iVerticalOffset, then, if any certificate warning
        /// applies, the info image 10 pixels right of the measured text width. Rectangle is a
        /// struct, so the caller's bounds stay unchanged.
        /// </summary>
        internal void DrawCell(TreeTableView view, Graphics g, Rectangle bounds, int iVerticalOffset)
        {
            bounds.Y += iVerticalOffset;

            g.DrawString(Version, view.Font, Brushes.Black, bounds);

            //WebMTI00043286 Show library version node info icon for certificates and TSA
            if (UsesUntrustedSelfSignedCertificate || IsCertificateExpired || IsTSACertificateExpired)
            {
                var width = g.MeasureString(Version, view.Font).ToSize().Width;
                bounds.X += width + 10;
                g.DrawImageUnscaled(Strings.Info, bounds);
            }
        }
        #endregion
    }
}
