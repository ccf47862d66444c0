/*
 * Renders the name column of a library tree-table view and builds the root-level model that feeds
 * it. The model fills its root nodes from the items of the view listener's LibMan object, one node
 * per item id, and sorts them with a shared comparer. Lookups by id either scan the roots only or
 * walk the child nodes with a visited set. UpdateLibraryInfos rebuilds the shared LibInfoTable and
 * invalidates each root's children so they are rebuilt from the new data. The name renderer picks
 * an icon from the library state, draws it with the node text, and underlines some error states
 * with a wavy line.
 */
using PELTELOR.ElreVia.Controls.Controls;
using ImageConverterHelper = PELTELOR.ElreVia.UtilitiesContrib.ImageConverterHelper;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
	internal class LibraryNameTreeTableViewRenderer : ITreeTableViewRenderer3
	{
		#region Fields
		/// <summary>
		/// One shared instance: the constructor is private and the renderer keeps only static
		/// images and a constant, so one object serves every model's name column.
		/// </summary>
		public static readonly LibraryNameTreeTableViewRenderer Singleton = new LibraryNameTreeTableViewRenderer();

		/// <summary>
		/// Icons are loaded once, when the class is first used, and StateToImage hands out these
		/// same instances, so disposing one would break every later draw.
		/// </summary>
		private static readonly Image s_imageManagedLibrary = Common.GetImage("ManagedLibrary.ico");
		private static readonly Image s_imageUnavailableLibrary = Common.GetImage("UnavailableLibrary.ico");
		private static readonly Image s_imageUnavailableOptionalLibrary = Common.GetImage("UnavailableOptionalLibrary.ico");
		private static readonly Image s_imageUnlicensedLibrary = Common.GetImage("UnlicensedLibrary.ico");
		private static readonly Image s_imageTamperedLibrary = Common.GetImage("TamperedLibrary.ico");
		private static readonly Image s_imageSignedLibrary = Common.GetImage("SignedLibrary.ico");
		private static readonly Image s_imageSignedLibraryIncludingDeps = Common.GetImage("SignedLibWithDeps.ico");
		private static readonly Image s_imageSignedLegacyLibrary = Common.GetImage("SignedLegacyLibrary.ico");
		private static readonly Image s_imageNotYetAvailable = Common.GetImage("TryToReload.ico");
		private static readonly Image s_imageGeneralError = Common.GetImage("Error.ico");
		private static readonly Image s_imageSourceLibrary = Common.GetImage("SourceLibrary.ico");
		#endregion

		#region Fields - Constant
		/// <summary>
		/// Returned by RendererType.
		/// </summary>
		private const string RENDERER_TYPE = "LibraryNode";
		#endregion

		#region Constructors
		private LibraryNameTreeTableViewRenderer()
		{
		}
		#endregion

		#region ITreeTableViewRenderer Members
		/// <summary>
		/// Cells whose value is not LibraryTreeNodeData stay blank. Grouping nodes get their own
		/// icon and text. All other nodes get the state icon, the text and, for some error states,
		/// a wavy underline.
		/// </summary>
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new System.ArgumentNullException("node");
			if (g == null)
				throw new System.ArgumentNullException("g");

			var view = node.View;
			if (view == null)
				throw new System.ArgumentException("The node is not associated with a view.");

			var data = node.CellValues[nColumnIndex] as LibraryTreeNodeData;
			if (data == null)
				return;

			var rect = node.GetBounds(nColumnIndex, CellBoundsPortion.WithoutPadding);

			// The view node is mapped back to its model node to detect grouping nodes, which are
			// drawn with their own image and never get an underline.
			var groupingNode = view.GetModelNode(node) as GroupingNode;
			if (groupingNode != null)
			{
				DrawGroupingNode(rect, g, view, groupingNode);
				return;
			}

			var image = StateToImage(data);
			// The returned bounds start after the icon, so the underline drawn in DrawErrorState
			// sits under the text, not under the icon.
			rect = DrawIconAndText(rect, g, view, data, image);
			DrawErrorState(node, g, view, data, rect);
		}

		/// <summary>
		/// Space for the icon is always reserved (small icon width plus 6), but the icon is drawn
		/// only if the cell is wider than the icon plus 4. With 16-pixel icons and bounds X=0,
		/// Width=100, the icon goes at x=2, centred vertically, and the text gets X=22, Width=78.
		/// Text is skipped when it is null or no width is left.
		/// </summary>
		private static Rectangle DrawIconAndText(Rectangle bounds, Graphics g, TreeTableView view, LibraryTreeNodeData data, Image image)
        {
			if (image != null)
			{
				if (bounds.Width > SystemInformation.SmallIconSize.Width + 4)
				{
					g.DrawImageUnscaled(image,
						bounds.Left + 2,
						bounds.Top + (bounds.Height - SystemInformation.SmallIconSize.Height) / 2,
						SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
				}
			}
			bounds.X += SystemInformation.SmallIconSize.Width + 6;
			bounds.Width -= SystemInformation.SmallIconSize.Width + 6;

			if (data.Info.NodeText != null && bounds.Width > 0)
			{
				using (var backgroundBrush = new SolidBrush(Color.Transparent))
					g.FillRectangle(backgroundBrush, bounds);

				// System libraries are shown in gray, all others in black.
				Color color = data.SystemLibrary ? Color.Gray : Color.Black;
				// EndEllipsis cuts long names with an ellipsis, and NoPrefix stops '&' from being
				// read as a mnemonic marker.
				TextRenderer.DrawText(g, data.Info.NodeText, view.Font, bounds, color, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
			}

			return bounds;
		}

		/// <summary>
		/// The bounds returned by DrawIconAndText are discarded here because grouping nodes get no
		/// underline.
		/// </summary>
		private void DrawGroupingNode(Rectangle bounds, Graphics g, TreeTableView view, GroupingNode groupingNode)
		{
			DrawIconAndText(bounds, g, view, groupingNode.NodeData, groupingNode.Image);
		}

		private void DrawErrorState(TreeTableViewNode node, Graphics g, TreeTableView view, LibraryTreeNodeData data, Rectangle bounds)
		{
			var errorRect = bounds;
			// Measuring the text inside "<" and ">" and subtracting "<>" alone gives the text's
			// own width, with leading and trailing spaces counted and the fixed padding of
			// MeasureText cancelled. If "<Foo>" measures 40 and "<>" 14, the underline is 26 wide.
			errorRect.Width = TextRenderer.MeasureText("<" + data.Info.NodeText + ">", view.Font).Width - TextRenderer.MeasureText("<>", view.Font).Width;
			// Error is underlined in blue and Tampered in red. DependencyError is underlined in
			// gray only while the node is collapsed. Every other state gets no underline.
			switch (data.Info.ErrorState)
			{
				case LibraryErrorState.Error:
					DrawWavyLine(g, Pens.Blue, errorRect);
					break;
				case LibraryErrorState.Tampered:
					DrawWavyLine(g, Pens.Red, errorRect);
					break;
				case LibraryErrorState.DependencyError:
					if (!node.Expanded)
						DrawWavyLine(g, Pens.Gray, errorRect);
					break;
			}

		}

		/// <summary>
		/// Draws a zigzag in 4-pixel steps along the bottom of rect: each step rises from Bottom-3
		/// to Bottom-4, then falls to Bottom-2. For Left=10 and Right=20, the steps start at 10, 14
		/// and 18, and the last one ends at x=21.
		/// </summary>
		private void DrawWavyLine(Graphics g, Pen pen, Rectangle rect)
		{
			for (int x = rect.Left; x < rect.Right; x += 4)
			{
				g.DrawLine(pen, x	 , rect.Bottom - 3, x + 1, rect.Bottom - 4);
				g.DrawLine(pen, x + 1, rect.Bottom - 4, x + 3, rect.Bottom - 2);
			}
		}

		/// <summary>
		/// The default case returns null. DrawIconAndText then still reserves the icon space, and
		/// GetSerializedRepresentation leaves out the Icon entry. UnavailableOptional and
		/// UnavailableNotRequired share one icon.
		/// </summary>
		private static Image StateToImage(LibraryTreeNodeData data)
		{
			var info = data.Info;
			switch (info.State)
			{
				case LibraryState.Available:
					return data.SourceLibrary ? s_imageSourceLibrary : s_imageManagedLibrary;
				case LibraryState.Unavailable:
					return s_imageUnavailableLibrary;
				case LibraryState.UnavailableOptional:
				case LibraryState.UnavailableNotRequired:
					return s_imageUnavailableOptionalLibrary;
				case LibraryState.Unlicensed:
					return s_imageUnlicensedLibrary;
				case LibraryState.Tampered:
					return s_imageTamperedLibrary;
				case LibraryState.SignedLegacy:
					return s_imageSignedLegacyLibrary;
				case LibraryState.SignedWithCertificate:
					// If oss signature check should be bypassed (UntrustedSelfSignedCertificate), then map to Available, otherwise no signed lib icon is shown
					if (data.HasUntrustedSelfSignedCertificate || data.HasVerificationStateToTreatAsUnsigned() || data.HasExpiredTSACertificate)
						return s_imageManagedLibrary;

					// A signed library with at least one unsigned dependency gets
					// s_imageSignedLibrary. Only when that flag is false does it get the icon for
					// signed including dependencies.
					return info.AtLeastOneUnsignedDependency ? s_imageSignedLibrary : s_imageSignedLibraryIncludingDeps;
				case LibraryState.NotYetAvailable:
					return s_imageNotYetAvailable;
				case LibraryState.GeneralError:
					return s_imageGeneralError;
				default:
					return null;
			}
		}

		/// <summary>
		/// The whole cell area without padding, icon space included, is editable.
		/// </summary>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new System.ArgumentNullException("node");

			return node.GetBounds(nColumnIndex, CellBoundsPortion.WithoutPadding);
		}

		/// <summary>
		/// Gives the same icon allowance that DrawIconAndText reserves, plus the text width. With
		/// 16-pixel icons, an empty or foreign cell asks for 22 pixels.
		/// </summary>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new System.ArgumentNullException("node");
			if (g == null)
				throw new System.ArgumentNullException("g");

			var view = node.View;
			if (view == null)
				throw new System.ArgumentException("The node is not associated with a view.");

			var data = node.CellValues[nColumnIndex] as LibraryTreeNodeData;
			if (data == null || string.IsNullOrEmpty(data.Info.NodeText))
				return SystemInformation.SmallIconSize.Width + 6;

			return TextRenderer.MeasureText(data.Info.NodeText, view.Font).Width + SystemInformation.SmallIconSize.Width + 6;
		}

		/// <summary>
		/// Cells without library data give an empty string. Otherwise NodeText is returned
		/// unchanged, even if it is null.
		/// </summary>
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
				throw new System.ArgumentNullException("node");

			var data = node.CellValues[nColumnIndex] as LibraryTreeNodeData;
			if (data == null)
				return string.Empty;

			return data.Info.NodeText;
		}


		/// <summary>
		/// No tooltip is ever requested for this column.
		/// </summary>
		public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		public string RendererType { get { return RENDERER_TYPE; } }

		/// <summary>
		/// Flags are written with bool.ToString ("True"/"False"). The icon is the same StateToImage
		/// choice used for drawing, encoded as base64 text. Cells without library data give an
		/// empty dictionary.
		/// </summary>
		public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			var attributes = new Dictionary<string, string>();
			var data = node.CellValues[nColumnIndex] as LibraryTreeNodeData;
			if (data != null)
			{
				attributes["SystemLibrary"] = data.SystemLibrary.ToString();
				attributes["CertificateExpired"] = data.HasVerificationState(ESignedLibraryVerificationStates.ESLVS_CERT_EXPIRED).ToString();
				attributes["RevocationStatusUnknownOffline"] = data.HasVerificationState(ESignedLibraryVerificationStates.ESLVS_REVOCATION_STATUS_UNKNOWN_OFFLINE).ToString();
				attributes["HasExpiredTSACertificate"] = data.HasExpiredTSACertificate.ToString();
				attributes["HasUntrustedSelfSignedCertificate"] = data.HasUntrustedSelfSignedCertificate.ToString();
				attributes["HasParameterList"] = data.HasParameterList.ToString();
				attributes["DisplayName"] = data.Info.DisplayName;
				var image = StateToImage(data);
				if (image != null)
					attributes["Icon"] = ImageConverterHelper.ImageToBase64Sting(image);
			}
			return attributes;
		}
		#endregion
	}

	/// <summary>
	/// Root-level model for the library view: each root under the sentinel is a node for one LibMan
	/// item id, shown in name, namespace and effective-version columns.
	/// </summary>
	public class LibraryTreeModel : AbstractTreeTableModel
	{
		#region Fields
		/// <summary>
		/// Set once by the internal constructor. Reload, UpdateLibraryInfos and GetLibManObject all
		/// read the LibMan object through it.
		/// </summary>
		private readonly ILibManViewListener _viewListener;
		#endregion

		#region Properties

		/// <summary>
		/// UpdateLibraryInfos clears and refills the current table instance rather than assigning a
		/// new one.
		/// </summary>
		internal LibraryInfoTable LibInfoTable { get; set; } = new LibraryInfoTable();

		#endregion

		#region Internal methods
		internal LibraryTreeModel(ILibManViewListener viewListener)
			: this()
		{
			_viewListener = viewListener;
		}
		#endregion
		private LibraryTreeModel()
			: base()
		{
			// Column order is fixed here: 0 name, 1 namespace, 2 effective version. Header texts
			// come from resources. The name column shares the singleton renderer, while the other
			// two get new renderers per model.
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnName"), HorizontalAlignment.Left, LibraryNameTreeTableViewRenderer.Singleton, IconTextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNamespace"), HorizontalAlignment.Left, new LibraryNamespaceTreeTableViewRenderer(), TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnEffectiveVersion"), HorizontalAlignment.Left, new LibraryEffectiveVersionTreeTableViewRenderer(), TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// Clears the roots, runs the certificate processing for each item and adds it unsorted.
		/// Library infos are rebuilt, with a structure-changed event, only when a certificate is
		/// given, and the roots are sorted once at the end.
		/// </summary>
		public void Reload(System.Security.Cryptography.X509Certificates.X509Certificate2 cert)
		{
			// Alle Root-Knoten entfernen
			UnderlyingModel.ClearRootNodes();

			// Alle Items einfuegen
			var libManObject = _viewListener.GetLibManObject(false);
			foreach (ILibManItem item in libManObject)
			{
				LibraryTreeModelsProcessingLogic.ProcessTrustedCertificate(cert, item);
				// Passing false avoids a re-sort after every item; the single sort below orders
				// them all.
				AddItem(item.Id, false);
			}

			// Without a certificate the existing info table is kept as it is.
			if (cert != null)
			{
				UpdateLibraryInfos(true);
			}

			Sort(null, false, LibraryTreeNodeComparer.Instance);
		}

		/// <summary>
		/// The new node has no parent, so it becomes a root. Bulk callers pass false and sort once
		/// afterwards.
		/// </summary>
		public void AddItem(long nItemId, bool sort)
		{
			var item = new LibraryTreeNode(this, null, nItemId);
			UnderlyingModel.AddRootNode(item);
			if (sort)
				Sort(null, false, LibraryTreeNodeComparer.Instance);
		}

		/// <summary>
		/// Yields the roots lazily. The direct cast throws if a root is not a LibraryTreeNode.
		/// </summary>
		internal IEnumerable<LibraryTreeNode> GetRootNodes()
		{
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				yield return (LibraryTreeNode)UnderlyingModel.Sentinel.GetChild(i);
			}
		}

		/// <summary>
		/// Only the roots are searched. The first match raises Changed with its index, and unknown
		/// ids are silently ignored.
		/// </summary>
		public void ModifyItem(long nItemId)
		{
			for (var i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				var node = UnderlyingModel.Sentinel.GetChild(i) as LibraryTreeNode;
				System.Diagnostics.Debug.Assert(node != null);
				if (node.ItemId == nItemId)
				{
					RaiseChanged(new TreeTableModelEventArgs(null, i, node));
					return;
				}
			}
		}

		/// <summary>
		/// Removes the last root with the id and returns the node to select next. For roots A,B,C,
		/// removing B returns C, removing C returns B, and removing the only root returns null. An
		/// unknown id also returns null.
		/// </summary>
		public LibraryTreeNode RemoveItem(long nItemId)
		{
			for (var i = UnderlyingModel.Sentinel.ChildCount - 1; i >= 0; --i)
			{
				var node = UnderlyingModel.Sentinel.GetChild(i) as LibraryTreeNode;
				System.Diagnostics.Debug.Assert(node != null);
				if (node.ItemId == nItemId)
				{
					UnderlyingModel.RemoveRootNode(i);
					if (i < UnderlyingModel.Sentinel.ChildCount)
						//If the selection follows
						return UnderlyingModel.Sentinel.GetChild(i) as LibraryTreeNode;
					else if (i > 0)
						// If the selection is at the end
						return UnderlyingModel.Sentinel.GetChild(i - 1) as LibraryTreeNode;
					else 
						return null; //No items
				}
			}
			return null;
		}

		/// <summary>
		/// Each call starts a fresh visited set, so nothing carries over between searches.
		/// </summary>
		public LibraryTreeNode FindNode(long nItemId)
		{
			var visitedItemIds = new LHashSet<long>();
			return FindNode(null, nItemId, visitedItemIds);
		}

		/// <summary>
		/// At each level a direct child match wins over deeper matches. Example: if item 5 has
		/// child 7 and 7 has child 5, then searching for a missing 9 visits 5 and then 7, and stops
		/// when it meets 5 again.
		/// </summary>
		private LibraryTreeNode FindNode(ITreeTableNode parentNode, long nItemId, ISet<long> visitedItemIds)
		{
			if (parentNode == null)
				parentNode = UnderlyingModel.Sentinel;

			// This scan guarantees that child nodes are found if they exist. This is necessary since the following scan
			// would get caught in an endless loop. If the item for which we search does not exist at all, then the second
			// scan is needed to detect this fact. Therefore both scans are needed.
			for (var i = 0; i < parentNode.ChildCount; i++)
			{
				var child = parentNode.GetChild(i) as LibraryTreeNode;
				if (child != null && child.ItemId == nItemId)
				{
					return child; // Found
				}
			}

			// This scan detects circular dependencies and thus is necessary to prevent an endless loop. Items that were
			// already visited are not searched again.
			for (var i = 0; i < parentNode.ChildCount; i++)
			{
				var child = parentNode.GetChild(i) as LibraryTreeNode;
				// An item id met a second time was already searched (shared dependency or cycle), so
				// its subtree is skipped and the search goes on with the next sibling.
				if (visitedItemIds.Contains(child.ItemId))
					continue; // Already searched
				// The id is recorded before descending, so any path that leads back to this item
				// is cut at its second appearance.
				visitedItemIds.Add(child.ItemId);
				if (child.ItemId == nItemId)
					return child; // Found

				child = FindNode(child, nItemId, visitedItemIds);
				if (child != null)
					return child;
			}
			return null;
		}

		internal ILibManObject GetLibManObject()
		{
			return _viewListener.GetLibManObject(false);
		}

		/// <summary>
		/// Rebuilds LibInfoTable from scratch in a new resolution context, then invalidates each
		/// root's children so they are rebuilt from the new table. Listeners are told only if
		/// refreshTreeImmediately is set.
		/// </summary>
		public void UpdateLibraryInfos(bool refreshTreeImmediately)
		{
			LibInfoTable.Clear();

			var ctx = APEnvironment.LibraryLoader.CreateResolutionContext();

			var libManObject = _viewListener.GetLibManObject(false); // LibManObject or Device LibManObject
			// includeUnassigned is true only outside a device. It both controls the union below
			// and is passed on to CollectLibraryInfos.
			var includeUnassigned = !_viewListener.IsLibManUnderDevice(libManObject);
			IEnumerable<ILibManItem> infos = libManObject.GetAllLibraries(false);

			var deviceLibManObject = libManObject as ILibManObject10;
			if (deviceLibManObject != null && includeUnassigned)
			{
				// Union drops items that equal ones already listed, by their default equality.
				infos = infos.Union(deviceLibManObject.GetAllDeviceResolvedItems(ctx));
			}

			var allLibManS_VirtPropLibManItems = new LibManItemLibraryInfos();

			LibraryTreeModelsProcessingLogic.CollectLibraryInfos(ctx, infos, LibInfoTable, allLibManS_VirtPropLibManItems, includeUnassigned);

			// Roots that are not LibraryTreeNode are skipped.
			for (var i = 0; i < Sentinel.ChildCount; ++i)
			{
				var n = Sentinel.GetChild(i) as LibraryTreeNode;
				if (n != null)
					n.InvalidateChildNodes();
			}

			if (refreshTreeImmediately)
				RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
		}

		/// <summary>
		/// The child count is read once before the loop, and only direct children of the pool node
		/// type are yielded.
		/// </summary>
		private IEnumerable<InheritedPoolLibraryTreeNode> GetInheritedPoolLibraryTreeNodes(LibraryTreeNode parentNode)
		{
			var iCountChildNodes = parentNode.ChildCount;
			for (int i = 0; i < iCountChildNodes; i++)
			{
				var iPoolTreeNode = parentNode.GetChild(i) as InheritedPoolLibraryTreeNode;
				if (iPoolTreeNode != null)
				{
					yield return iPoolTreeNode;
				}
			}
		}

		/// <summary>
		/// Collects pool nodes one level below grouping roots into a list. Roots that are not
		/// grouping nodes add nothing.
		/// </summary>
		private IEnumerable<InheritedPoolLibraryTreeNode> GetInheritedPoolLibraryTreeNodes()
		{
			var collectedPoolTreeNodes = new LList<InheritedPoolLibraryTreeNode>();

			var iCountChildNodes = Sentinel.ChildCount;
			for (int i = 0; i < iCountChildNodes; i++)
			{
				var grpNode = Sentinel.GetChild(i) as GroupingNode;
				if (grpNode != null)
				{
					collectedPoolTreeNodes.AddRange(GetInheritedPoolLibraryTreeNodes(grpNode));
					//Next level is not relevant
				}
			}
			return collectedPoolTreeNodes;
		}
	}
}
