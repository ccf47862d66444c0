#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
	/// <summary>
	/// Represents a node in a populated library tree.
	/// </summary>
	public class LibraryTreeNode : ITreeTableNode2
	{
		/// <summary>
		/// Represents the index of the property that serves as the node name.
		/// </summary>
		protected const int COLIDX_NAME = 0;

		/// <summary>
		/// Represents the index of the property that specifies the namespace of the library.
		/// </summary>
		protected const int COLIDX_NAMESPACE = 1;

		/// <summary>
		/// Represents the index of the property that indicates the version used by an application.
		/// </summary>
		protected const int COLIDX_EFFECTIVEVERSION = 2;

		/// <summary>
		/// Set once the unavailable-library change has been raised, so the model is notified at
		/// most once per node instance.
		/// </summary>
		private bool _bChangeRaised;

		/// <summary>
		/// Creates a new instance of the class <see cref="LibraryTreeNode"/>.
		/// </summary>
		/// <param name="model">Tree model</param>
		/// <param name="parentNode">Parent node</param>
		/// <param name="nItemId">Library item id</param>
		public LibraryTreeNode(LibraryTreeModel model, LibraryTreeNode parentNode, long nItemId)
			: this(model, parentNode)
		{
			// The id is resolved against the library manager object on every access to Item; the
			// node holds no reference to the item itself.
			_nItemId = nItemId;
		}

		/// <summary>
		/// Creates a new instance of the class <see cref="LibraryTreeNode"/>.
		/// </summary>
		/// <param name="model">Tree model</param>
		/// <param name="parentNode">Parent node</param>
		protected LibraryTreeNode(LibraryTreeModel model, LibraryTreeNode parentNode)
		{
			// The parent may be null for top-level nodes, but every member that reads library data
			// goes through the model, so it is required.
			if (model == null)
			{
				throw new ArgumentNullException(nameof(model));
			}

			_model = model;
			_parentNode = parentNode;
		}

		internal void RaiseChangedInCaseOfUnavailableLibrary()
		{
			if (!_bChangeRaised)
			{
				_bChangeRaised = true;
				// The event carries no path and a column of -1, so listeners get this node only
				// and must refresh it as a whole.
				_model?.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
			}
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			// Equality rests on ItemId alone, so two nodes for the same library under different
			// parents compare equal; GetHashCode must stay in step.
			return obj is LibraryTreeNode nodes && ItemId == nodes.ItemId;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return ItemId.GetHashCode();
		}

		/// <summary>
		/// Gets the identifier of the library item.
		/// </summary>
		public virtual long ItemId => _nItemId;

		/// <summary>
		/// Gets the library item.
		/// </summary>
		/// <exception cref="LibManException">Can not access the library</exception>
		public virtual ILibManItem Item
		{
			get
			{
				ILibManObject libManObject = _model.GetLibManObject();
				Debug.Assert(libManObject != null);
				// May return null when the id no longer resolves; callers below treat a null item
				// as a missing library.
				return libManObject.Find(_nItemId);
			}
		}

		private LibraryInfo GetLibraryInfoUnsafe()
		{
			ILibManItem item = Item;

			// Null when the item is gone or the info table has no entry; GetLibraryInfoSafe turns
			// this into a dummy.
			return item == null
				? null
				: _model.LibInfoTable.GetLibraryInfoOfItem(item);
		}

		private LibraryInfo CreateDummyInfo()
		{
			// The dummy reports an error and no children, so a node without data renders as a leaf
			// in the error state.
			return new LibraryInfo(null, LibraryState.Unknown, string.Empty, string.Empty, null, false, false)
			{
				ErrorState = LibraryErrorState.Error,
				HasChildren = false
			};
		}

		/// <summary>
		/// Gets information about the represented library.
		/// If there is no matching information at all, a dummy information object is retrieved (never null).
		/// </summary>
		public virtual LibraryInfo GetLibraryInfoSafe()
		{
			var info = GetLibraryInfoUnsafe();

			return info ?? CreateDummyInfo();
		}

		/// <summary>
		/// Gets UI data about the <see cref="ILibManItem"/> behind this node.
		/// </summary>
		public virtual LibraryTreeNodeData GetNodeData()
		{
			// The unsafe variant is used so that a missing entry can be told apart from a real one
			// and the other flags are left false.
			var info = GetLibraryInfoUnsafe();
			var lmi = Item;

			bool       hasUntrustedSelfSignedCert = false;
			bool       sourceLibrary              = false;
			bool       hasExpiredTSACert          = false;
			var        verificationState          = default(ESignedLibraryVerificationStates);

			bool systemLibrary, parameterList;
			if (info == null)
			{
				info = CreateDummyInfo();
				systemLibrary = false;
				parameterList = false;
			}
			else
			{
				systemLibrary = SystemLibrary;
				var lmi3 = lmi as ILibManItem3;
				// Only items that expose a name are checked, and a list counts only when it holds
				// at least one parameter value.
				parameterList = lmi3 != null && ((ILibManObject11)_model.GetLibManObject()).GetParameterValues(lmi3.Name).Count > 0;

				try
				{
					sourceLibrary = Common.IsSourceLibrary(lmi);

					var library = Common.GetReferencedLibrary(lmi, out _) as IManagedLibrary9;
					if (library != null && library.SupportsVerification && library.IsVerified() && library.Certificate != null)
					{
						if (Common.IsCertificateWorthToCheck(library))
						{
							hasUntrustedSelfSignedCert = APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(library.Certificate);
						}
						verificationState = library.VerificationState;
					}
					// Runs even when the library is null or unverified, so the helper must accept
					// those cases.
					hasExpiredTSACert = Common.IsTSACertificateExpired(library);
				}
				catch (ApplicationException)
				{
					// A failure while inspecting the referenced library keeps the display data but
					// marks the node unavailable with an error.
					info = new LibraryInfo(info.DisplayName, LibraryState.Unavailable, info.NodeText, info.EffectiveVersion, info.ResolutionByDevice,
						info.ExplicitlyRedirected, info.LibInPool)
					{
						ErrorState = LibraryErrorState.Error
					};
				}
			}

			return new LibraryTreeNodeData
			{
				Info                                     = info,
				SourceLibrary                            = sourceLibrary,
				SystemLibrary                            = systemLibrary,
				HasParameterList                         = parameterList,
				HasUntrustedSelfSignedCertificate        = hasUntrustedSelfSignedCert,
				SignedLibraryVerificationStates          = verificationState,
				HasExpiredTSACertificate                 = hasExpiredTSACert
			};
		}

		/// <summary>
		/// Gets a value indicating whether this node has children.
		/// </summary>
		public virtual bool HasChildren => GetLibraryInfoSafe().HasChildren;

		/// <summary>
		/// Gets the number of children.
		/// </summary>
		public virtual int ChildCount => ChildNodes.Length;

		/// <summary>
		/// Gets the contents of a cell in the tree.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">An invalid column index was passed.</exception>
		public virtual object GetValue(int nColumnIndex)
		{
			var item = Item;
			switch (nColumnIndex)
			{
				case COLIDX_NAME:
					// The name column returns the whole node data object rather than text, so its
					// renderer can choose icons from the flags.
					return GetNodeData();
				case COLIDX_NAMESPACE:
					return item == null ? string.Empty : item.Namespace;
				case COLIDX_EFFECTIVEVERSION:
					return GetEffectiveVersion();
				default:
					throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
			}
		}

		/// <summary>
		/// Sets the content of a cell in the tree. Not supported.
		/// </summary>
		/// <exception cref="InvalidOperationException"> Always.</exception>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("The specified cell is not modifiable.");
		}

		/// <summary>
		/// Gets the index of the specified node below this node.
		/// </summary>
		public virtual int GetIndex(ITreeTableNode node)
		{
			var lmNode = node as LibraryTreeNode;
			if (lmNode != null)
			{
				// Children are matched by ItemId, not by reference, so a separately created node
				// for the same library is still found.
				for (int i = 0; i < ChildNodes.Length; i++)
				{
					if (ChildNodes[i].ItemId == lmNode.ItemId)
					{
						return i;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Swaps two child nodes of this node.
		/// </summary>
		public virtual void SwapChildren(int nIndex1, int nIndex2)
		{
			// This reorders the cached array only; a later InvalidateChildNodes rebuilds the
			// children in sorted order and drops the swap.
			var child1 = ChildNodes[nIndex1];
			ChildNodes[nIndex1] = ChildNodes[nIndex2];
			ChildNodes[nIndex2] = child1;
		}

		/// <summary>
		/// Returns the node below this node at the specified index.
		/// </summary>
		public virtual ITreeTableNode GetChild(int nIndex)
		{
			return ChildNodes[nIndex];
		}

		/// <summary>
		/// Should return true if the value of the specified cell can be set.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Gets the parent node of this node.
		/// </summary>
		public ITreeTableNode Parent => _parentNode;

		#region Private and interior methods

		protected readonly LibraryTreeModel _model;
		private readonly LibraryTreeNode  _parentNode;
		private readonly long             _nItemId;

		private LibraryTreeNode[] _childNodes;

		private string GetEffectiveVersion()
		{
			var info = GetLibraryInfoSafe();

			if (info.ResolutionByDevice != null)
			{
				// The version strings of all devices are compared after parsing; null or
				// unparsable names count as an empty version. For example, devices on versions 3.5
				// and 3.6 give two distinct values, and "multiple values" is shown.
				if (info.ResolutionByDevice.Values.Distinct().Select(displayName =>
				{
					if (displayName != null)
					{
						try
						{
							return Common.ParseDisplayName(displayName, out _, out ILibraryVersion version, out _)
								? version.ToString()
								: string.Empty;
						}
						catch
						{
						}
					}

					return string.Empty;
				}).Distinct().Count() > 1)
				{
					return Strings.MultipleValues;
				}
			}

			// One version across all devices, or no per-device data, falls back to the single
			// effective version.
			return info.EffectiveVersion;
		}

		/// <summary>
		/// Indicates whether the library represented by this node is a system library.
		/// This property by definition returns false for dummy nodes.
		/// </summary>
		public bool SystemLibrary
		{
			get
			{
				ILibManItem item = Item;
				if (item == null)
				{
					return false;
				}

				if (item.SystemLibrary)
				{
					return true;
				}

				// A dependency of a system library counts as a system library as well, checked
				// recursively up the parent chain.
				var parent = Parent as LibraryTreeNode;
				return parent != null && parent.SystemLibrary;
			}
		}

		private void FillChildNodes(ILibraryResolutionContext ctx)
		{
			// Stops expansion when the library already appears among its ancestors, which keeps
			// cyclic dependencies from making the tree infinite.
			if (LibraryComparer.IsLibOwnAncestor(this))
			{
				_childNodes = Array.Empty<LibraryTreeNode>();
				return;
			}

			try
			{
				// if lib was resolved by itself, do not iterate dependencies
				if (Item.TryLoad(ctx) != null)
				{
					_childNodes = Array.Empty<LibraryTreeNode>();
					return;
				}

				// Item is assumed non-null here; a null item throws and is caught below, leaving
				// no children.
				var dependencies = new LList<ILibManItem>(Item.GetDependencies(ctx));

				// remove library dependencies that should not be shown in Library Manager
				for (int i = dependencies.Count - 1; i >= 0; i--)
				{
					var attributes = dependencies[i] as IExtendedLibManItemAttributes;
					if (attributes != null && attributes.HideWhenReferencedAsDependency)
					{
						dependencies.RemoveAt(i);
					}
				}

				_childNodes = new LibraryTreeNode[dependencies.Count];

				for (int i = 0; i < dependencies.Count; i++)
				{
					// Children are built through the virtual pair so that subclasses produce nodes
					// of their own type.
					_childNodes[i] = CreateNewInstance(GetCreationData(dependencies[i]));
				}
				// Sorted by node text without regard to case, so the display order does not depend
				// on the dependency order.
				Array.Sort(_childNodes, LibraryTreeNodeComparer.Instance);
			}
			catch
			{
				// Any failure while resolving dependencies shows the node with no children instead
				// of breaking the tree.
				_childNodes = Array.Empty<LibraryTreeNode>();
			}
		}

		/// <summary>
		/// Gets a value that is passed to <see cref="CreateNewInstance"/> as an argument of type <c>creationData</c>.
		/// Derived classes must override this method.
		/// </summary>
		protected virtual object GetCreationData(ILibManItem item)
		{
			// The base class creates children by id; CreateNewInstance expects a long.
			return item.Id;
		}

		/// <summary>
		/// Creates a new instance of this class or a sub-class.
		/// <c>creationData</c> must match <see cref="GetCreationData"/>. Must not return null.
		/// Derived classes must override this method.
		/// </summary>
		protected virtual LibraryTreeNode CreateNewInstance(object creationData)
		{
			if (creationData is long id)
			{
				return new LibraryTreeNode(_model, this, id);
			}

			Debug.Assert(false, string.Format("Invalid usage of CreateNewInstance(object creationData) with data <{0}>", creationData));
			return null;
		}

		internal void InvalidateChildNodes()
		{
			// Clears the whole cached subtree so that the next access rebuilds it from current
			// dependencies.
			if (_childNodes != null)
			{
				foreach (var child in _childNodes)
				{
					child.InvalidateChildNodes();
				}

				_childNodes = null;
			}
		}

		/// <summary>
		/// Gets all child nodes without referencing different libraries.
		/// </summary>
		public LibraryTreeNode[] ChildNodes => GetChildNodes(null);

		/// <summary>
		/// Gets all child nodes, providing a (nullable) library resolution context to override the default behavior.
		/// </summary>
		public LibraryTreeNode[] GetChildNodes(ILibraryResolutionContext ctx)
		{
			// Children are built once and cached; a context passed after the first fill is ignored
			// until invalidation.
			if (_childNodes == null)
			{
				FillChildNodes(ctx);
			}

			return _childNodes;
		}

		#endregion

		#region ITreeTableNode2 Members

		/// <summary>
		/// Gets the tooltip text of the specified column.
		/// </summary>
		/// <remarks>
		/// If more than one device is contained within the same project, those devices may use different library versions, which must be clarified in the tooltip.
		/// </remarks>
		/// <param name="nColumnIndex">Column index</param>
		/// <returns>Tooltip text</returns>
		public virtual string GetToolTipText(int nColumnIndex)
		{
			if (nColumnIndex == COLIDX_EFFECTIVEVERSION)
			{
				return GetToolTipTextEffectiveVersion();
			}

			if (nColumnIndex == COLIDX_NAME)
			{
				return GetToolTipTextName();
			}

			return null;
		}

		#endregion

		private string GetToolTipTextEffectiveVersion()
		{
			var sb = new StringBuilder();

			try
			{
				var nodeData = GetNodeData();

				AppendDeviceResolutions(sb, nodeData);
				if (nodeData.Info.ExplicitlyRedirected)
				{
					sb.AppendLine(Strings.ExplicitlyRedirected);
				}

				if (nodeData.Info.LibInPool && nodeData.HasParameterList)
				{
					sb.AppendLine(Strings.ParamListInPool);
				}

				if (nodeData.HasUntrustedSelfSignedCertificate)
				{
					sb.AppendLine(Strings.UntrustedSelfSignedCertificate_Hint);
				}

				nodeData.AddVerificationStateHints(sb);

				if (nodeData.HasExpiredTSACertificate)
				{
					sb.AppendLine(Strings.ExpiredTSACertificate_Hint);
				}
			}
			catch
			{
				// no tool tip at all if getting the text results in some error
			}

			// Null rather than an empty string means no tooltip is shown, including when building
			// the text failed.
			return sb.Length > 0
				? sb.ToString()
				: null;
		}

		private void AppendDeviceResolutions(StringBuilder sb, LibraryTreeNodeData nodeData)
		{
			IDictionary<Guid, string> dictResolutionsByDevice = nodeData.Info.ResolutionByDevice;
			// Throws if ResolutionByDevice is null; the caller catches this and shows no tooltip.
			if (!dictResolutionsByDevice.Any())
			{
				return;
			}

			int nProjectHandle = _model.GetLibManObject().MetaObject.ProjectHandle;

			foreach (var resolutionByDevice in dictResolutionsByDevice)
			{
				// Devices whose names cannot be resolved are skipped individually so that the rest
				// are still listed.
				try
				{
					string deviceName       = APEnvironment.ObjectMgr.GetFullName(nProjectHandle, resolutionByDevice.Key);
					string libDisplayName = resolutionByDevice.Value;
					if (string.IsNullOrEmpty(libDisplayName))
					{
						sb.AppendLine(string.Format(Strings.ResolutionInDeviceNot, deviceName));
					}
					else
					{
						sb.AppendLine(string.Format(Strings.ResolutionInDevice, deviceName, libDisplayName));
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Allows derived classes to append additional text to the name tooltip.
		/// </summary>
		/// <param name="sb">StringBuilder to receive the text</param>
		protected virtual void AppendAdditionalToolTipTextName(StringBuilder sb)
		{
		}

		[SuppressMessage("Minor Code Smell", "S3458:Empty \"case\" clauses that fall through to the \"default\" should be omitted", Justification = "It is intented to show explicitly that the case 'Unknown' is handled exactly as the default case")]
		private string GetToolTipTextName()
		{
			var sb   = new StringBuilder();
			var data = GetNodeData();

			// Certificate and verification hints take precedence and replace the state explanation
			// entirely.
			if (data.HasUntrustedSelfSignedCertificate || data.HasVerificationStateToTreatAsUnsigned() || data.HasExpiredTSACertificate)
			{
				sb = new StringBuilder();
				if (data.HasUntrustedSelfSignedCertificate)
				{
					sb.AppendLine(Strings.UntrustedSelfSignedCertificate_Hint);
				}

				data.AddVerificationStateHints(sb);

				if (data.HasExpiredTSACertificate)
				{
					sb.AppendLine(Strings.ExpiredTSACertificate_Hint);
				}

				return sb.ToString();
			}

			string libraryStateExplanation;
			switch (data.Info.State)
			{
				case LibraryState.Available:
					libraryStateExplanation = data.SourceLibrary
						? Strings.IconExplanationSourceLibrary
						: Strings.IconExplanationUnsigned;
					break;
				case LibraryState.Unavailable:
					libraryStateExplanation = Strings.IconExplanationNotAvailable;
					break;
				case LibraryState.UnavailableOptional:
				case LibraryState.UnavailableNotRequired:
					libraryStateExplanation = Strings.IconExplanationNotAvailableOptional;
					break;
				case LibraryState.Unlicensed:
					libraryStateExplanation = Strings.IconExplanationUnlicensed;
					break;
				case LibraryState.Tampered:
					libraryStateExplanation = Strings.IconExplanationTampered;
					break;
				case LibraryState.SignedLegacy:
					libraryStateExplanation = Strings.IconExplanationSignedLegacy;
					break;
				case LibraryState.SignedWithCertificate:
					libraryStateExplanation = data.Info.AtLeastOneUnsignedDependency
						? Strings.IconExplanationSignedAtLeastOneUnsignedDependency
						: Strings.IconExplanationSigned;
					break;
				case LibraryState.Unknown:
				default:
					// sb is always empty at this point, so the Unknown and unlisted states give no
					// tooltip.
					return sb.Length > 0
						? sb.ToString()
						: null;
			}

			sb = new StringBuilder();
			sb.Append(data.Info.DisplayName + "\r\n" + libraryStateExplanation);
			return sb.ToString();
		}

		#region Supported operations

		internal virtual string GetOrderCriterion()
		{
			var info = GetLibraryInfoSafe();
			// The sort key used by LibraryTreeNodeComparer; dummy info gives an empty string.
			return info.NodeText;
		}

		/// <summary>
		/// Indicates whether the Delete operation is supported for the node.
		/// This behavior is inherited also by subclasses.
		/// </summary>
		internal virtual bool SupportsDelete => true;

		/// <summary>
		/// Indicates whether the Properties operation is supported for the node.
		/// This behavior is inherited also by subclasses.
		/// </summary>
		internal virtual bool SupportsProperties => true;

		/// <summary>
		/// Indicates whether the Details operation is supported for the node.
		/// This behavior is inherited also by subclasses.
		/// </summary>
		internal virtual bool SupportsDetails => true;

		/// <summary>
		/// Indicates whether the Copy operation is supported for the node.
		/// This behavior is inherited also by subclasses.
		/// </summary>
		internal virtual bool SupportsCopy => true;

		/// <summary>
		/// Indicates whether the Export operation is supported for the node.
		/// This behavior is inherited also by subclasses.
		/// </summary>
		internal virtual bool SupportsExport => true;

		#endregion
	}

	internal class LibraryTreeNodeComparer : IComparer
	{
		internal static readonly LibraryTreeNodeComparer Instance = new LibraryTreeNodeComparer();

		// Hide constructor
		private LibraryTreeNodeComparer()
		{
		}

		///<summary>
		/// Compare two nodes for their position in a displayed image
		///</summary>
		///<param name="x">first object to compare</param>
		///<param name="y">second object to compare</param>
		///<returns>See <see cref="IComparable.CompareTo"/></returns>
		public int Compare(object x, object y)
		{
			// The casts throw unless both arguments are LibraryTreeNode; only child node arrays
			// are sorted with this comparer.
			string a = ((LibraryTreeNode) x).GetOrderCriterion();
			string b = ((LibraryTreeNode) y).GetOrderCriterion();
			// ReSharper disable once StringCompareIsCultureSpecific.2
			return string.Compare(a, b, true);
		}
	}
}
