/*
 * Shared helpers for the certificate tree tables and the icons used across the security screens.
 * InitializeCertView must run before UpdateCertView, because the latter casts the view's model to
 * CertModel. DoubleClickTreeView is an event handler that opens details for the selected top-level
 * certificate, and prefers the X509 UI service when the provider implements it. The bitmaps are
 * converted from resources once, when the class is first used.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.Design;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;

using System.Security.Cryptography.X509Certificates;
using System.Security.AccessControl;
using System.Security;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    internal static class UIHelper
        {
		internal static void UpdateCertView(TreeTableView treeTableView, X509Certificate2Collection certs, string stThumbprint, X509UseCase useCase)
			{
			// Layout is suspended while the model is rebuilt, so the view is laid out once
			// afterwards.
			treeTableView.SuspendLayout();
            (treeTableView.Model as CertModel).Refill(certs, useCase);
			treeTableView.ResumeLayout();
			// With more than one row the first row is selected; with exactly one row no selection
			// is made here.
			if (treeTableView.Model.Sentinel.ChildCount > 1)
				treeTableView.Nodes[0].Selected = true;
			// When no certificate matched but a thumbprint is configured, a placeholder row
			// carrying that thumbprint is added.
			if(treeTableView.Model.Sentinel.ChildCount == 0 && ! string.IsNullOrEmpty(stThumbprint))
				{
				new CertNode(stThumbprint);
				(treeTableView.Model as CertModel).AddDummyChild(stThumbprint); 		
				}			
			}

		internal static void InitializeCertView(TreeTableView treeTableView)
			{
			treeTableView.Model = new CertModel();
			treeTableView.Dock = DockStyle.Fill;
			treeTableView.KeepColumnWidthsAdjusted = true;
			treeTableView.MultiSelect = false;
			treeTableView.ShowLines = false;
			treeTableView.GridLines = true;
			treeTableView.ShowRootLines = false;
			treeTableView.OpenEditOnDblClk = false;
			treeTableView.Indent = 5;
			// Relative widths for the six columns, which sum to 100.
			treeTableView.DistributeColumnWidths(new int[] { 10, 20, 20, 20, 20, 10 });
			}   
		internal static void DoubleClickTreeView(object sender ,EventArgs e)
			{
			TreeTableView	pTreeTableView = sender as TreeTableView;
	
			// Returns unless exactly one row is selected.
			if (pTreeTableView == null || pTreeTableView.SelectedNodes == null || pTreeTableView.SelectedNodes.Count != 1)
				return;



			// The row index is resolved as a direct child of the sentinel, so the selection is
			// read as a top-level certificate row; the cast throws if that child is not a
			// CertNode.
			CertNode	pNode = (CertNode)pTreeTableView.Model.Sentinel.GetChild(pTreeTableView.SelectedNodes[0].Index);

			if (pNode == null || pNode.Certificate == null)
				return;

			// Nothing is shown without the main frame, because its handle is the owner window of
			// the details dialog.
			if (APEnvironment.FrameForm != null)
				{
				if (SecurityManager.Singleton.X509UIProvider is IX509UIService)
					{
					(SecurityManager.Singleton.X509UIProvider as IX509UIService).DisplayCertificateDetails(pNode.Certificate, APEnvironment.FrameForm.Handle);
					}
				else
					{
					if(APEnvironment.FrameForm !=null)
						X509Certificate2UI.DisplayCertificate(pNode.Certificate, APEnvironment.FrameForm.Handle);
					}
				}
			}

		/// <summary>
		/// These are converted once during type initialization and shared by every user of the
		/// class.
		/// </summary>
		internal readonly static Bitmap	BITMAP_CERT = Resources.IconCert.ToBitmap();
        internal readonly static Bitmap	BITMAP_CERT_PRIV_KEY = Resources.IconCertPrivateKey.ToBitmap();
        internal readonly static Bitmap	BITMAP_CERT_UNTRUSTED = Resources.IconCertUntrusted.ToBitmap();
        internal readonly static Bitmap	BITMAP_CERT_STORE = Resources.IconCertStore.ToBitmap();
        internal readonly static Bitmap	BITMAP_CERT_STORE_OPEN = Resources.IconCertStoreOpen.ToBitmap();
        internal readonly static Bitmap	BITMAP_SECURITY_ADD = Resources.IconSecurityAdd.ToBitmap();
        internal readonly static Bitmap	BITMAP_GENERIC_DELETE = Resources.IconGenericDelete.ToBitmap();
        internal readonly static Bitmap	BITMAP_GENERIC_DELETE_GREY = Resources.IconGenericDeleteGrey.ToBitmap();
        internal readonly static Bitmap	BITMAP_GENERIC_ARROW_UP = Resources.IconGenericArrowUp.ToBitmap();
        internal readonly static Bitmap	BITMAP_EMPTY = Resources.IconEmpty.ToBitmap();
        internal readonly static Bitmap	BITMAP_GENERIC_SAVE = Resources.IconGenericSave.ToBitmap();
        internal readonly static Bitmap	BITMAP_GENERIC_APP = Resources.IconApp.ToBitmap();
        internal readonly static Bitmap	BITMAP_GENERIC_DEVICE = Resources.IconDevice.ToBitmap();
        internal readonly static Bitmap	BITMAP_WORKSPACE_EDITOR = Resources.IconWorkspace.ToBitmap();
        //security
        internal readonly static Icon	ICON_SECURITY_SCREEN = Resources.IconSecurityCyberScreen;
        internal readonly static Icon ICON_SECURITY_SCREEN_GREY = Resources.IconSecurityCyberScreenGrey;
        }
}
