using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using PELTELOR.ElreVia.LibManEditor.LibraryRepository;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Node of the dependency tree shown in the dependencies dialog. Each node stands for one library and has a
	/// child for each library it depends on. A library that already appears among the node's ancestors gets no
	/// children, so cyclic dependencies do not recurse. Placeholders (names starting with '#') and libraries that
	/// cannot be found have no children.
	/// </summary>
	internal class ManagedLibraryDepNode : ITreeTableNode
	{
		/// <summary>
		/// Creates a dependency node and, recursively, its children.
		/// </summary>
		/// <param name="parent">Parent node or null for root nodes.</param>
		/// <param name="stDisplayName">Display name of the library. For placeholders, a trailing resolver part after
		/// the last '#' is removed.</param>
		public ManagedLibraryDepNode(ManagedLibraryDepNode parent, string stDisplayName)
		{
			// A null name is rejected because the name is both trimmed and compared with
			// ancestors.
			if (stDisplayName == null)
			{
				throw new ArgumentNullException("stDisplayName");
			}

			_stDisplayName = TrimResolverGuid(stDisplayName);
			_parent = parent;

			// Placeholders are never looked up, so they keep a null library and get no children.
			if (!_stDisplayName.StartsWith("#"))
			{
				_managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(_stDisplayName, out var repos);
			}

			if (_managedLibrary != null)
			{
				_libraryIcon = LibraryIconProvider.DetermineLibraryIcon(_managedLibrary, out _eLibraryState);

				// Walks up the ancestors; if the same name already appears there, the node gets no
				// children so that cyclic dependencies end. Example: A depends on B, B on A gives
				// A, B, A with the last A empty.
				var parentDependencyNode = parent;
				while (parentDependencyNode != null)
				{
					if (parentDependencyNode.DisplayName == _stDisplayName)
					{
						_children = new ManagedLibraryDepNode[0];
						return;
					}

					var parentNode = parentDependencyNode.Parent as ManagedLibraryDepNode;
					parentDependencyNode = parentNode;
				}

				// Each dependency creates a child recursively, so the whole tree is built in the
				// constructor.
				string[] dependents = _managedLibrary.Dependencies;
				_children = new ManagedLibraryDepNode[dependents.Length];
				for (int i = 0; i < dependents.Length; i++)
				{
					_children[i] = new ManagedLibraryDepNode(this, dependents[i]);
				}
			}
			else
			{
				_children = new ManagedLibraryDepNode[0];
			}
		}

		#region functions, all belonging to ITreeTableNode

		/// <summary>
		/// Content of column:
		/// 0 - The name of the library and its image.
		/// 1 - The version of the library.
		/// 2 - The company of the library.
		/// </summary>
		/// <param name="nColumnIndex">The column index.</param>
		/// <returns>The value of the column.</returns>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					if (_managedLibrary != null)
					{
						// Libraries without their own icon fall back to the dependent-library
						// image.
						Image imgLibraryIcon = _libraryIcon == null ? s_imageDependentLibrary : Bitmap.FromHicon(_libraryIcon.Handle);

						// A signed library with at least one direct dependency that is not signed
						// is shown with the plain signed icon.
						if (LibraryState.SignedWithCertificate == _eLibraryState &&	IsAtLeastOneDependentLibraryUnsigned())
						{
							// If at least one dependent library is not signed, the library is shown with the plain signed icon.
							imgLibraryIcon = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(ManagedLibraryDepNode), "PELTELOR.ElreVia.LibManEditor.Resources.SignedLibrary.ico").Handle);
						}

						return new IconLabelTreeTableViewCellData(imgLibraryIcon, _managedLibrary.Title);
					}
					else
					{
						// Placeholders use the dependent image; names that cannot be resolved use
						// the unavailable image.
						if (_stDisplayName != null && _stDisplayName.StartsWith(@"#"))
						{
							return new IconLabelTreeTableViewCellData(s_imageDependentLibrary, _stDisplayName);
						}
						else
						{
							return new IconLabelTreeTableViewCellData(s_imageUnavailableLibrary, _stDisplayName);
						}
					}
				case 1:
					if (_managedLibrary == null)
					{
						return string.Empty;
					}

					return _managedLibrary.Version.ToString();
				case 2:
					if (_managedLibrary == null || _managedLibrary.Company == null)
					{
						return string.Empty;
					}

					return _managedLibrary.Company;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// The dependency nodes are read-only; setting a value throws.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		/// <summary>
		/// Returns the zero based index of the given node among the children of this node.
		/// </summary>
		/// <param name="node">The ITreeTableNode we need the zero based index position for.</param>
		/// <returns>-1 if not found or the zero based index.</returns>
		public int GetIndex(ITreeTableNode node)
		{
			// Returns -1 when the node is not a direct child.
			var childrenOfMine = _children;
			return Array.IndexOf(childrenOfMine, node);
		}

		/// <summary>
		/// Swaps the children at the two given indices.
		/// </summary>
		/// <param name="nIndex1">First node</param>
		/// <param name="nIndex2">Second node</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			ManagedLibraryDepNode nodeToReplace = _children[nIndex1];
			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = nodeToReplace;
		}

		/// <summary>
		/// Returns the child at the given index.
		/// </summary>
		/// <param name="nIndex">Index to the node that we are interested in</param>
		/// <returns>The child node for the library at the given index.</returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		/// <summary>
		/// Dependency nodes are not editable.
		/// </summary>
		/// <param name="nColumnIndex">-</param>
		/// <returns>Constant result</returns>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// The parent of the node in dependency view; null for root nodes.
		/// </summary>
		public ITreeTableNode Parent => _parent;

		/// <summary>
		/// Number of the dependencies we have found.
		/// </summary>
		public int ChildCount => _children.Length;

		/// <summary>
		/// Return true when there are children else false is returned.
		/// </summary>
		public bool HasChildren => _children.Length != 0;

		#endregion

		#region internal functions

		/// <summary>
		/// The state of the library of this node.
		/// </summary>
		internal LibraryState LibraryState => _eLibraryState;

		/// <summary>
		/// Check whether at least one depended library is unsigned.
		/// </summary>
		/// <returns>True if at least one depended library is unsigned.</returns>
		private bool IsAtLeastOneDependentLibraryUnsigned()
		{
			if (!HasChildren)
			{
				return false;
			}

			// Only direct children are checked, not deeper levels.
			for (int i = 0, children = ChildCount; i < children; i++)
			{
				var iTreeTableNode = GetChild(i) as ManagedLibraryDepNode;
				if (iTreeTableNode != null
				    && LibraryState.SignedWithCertificate != iTreeTableNode.LibraryState)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// For a placeholder name (starting with '#') the part from the last '#' on is removed.
		/// </summary>
		/// <param name="stDisplayName">The name of the library.</param>
		/// <returns>The library name without the resolver part.</returns>
		private static string TrimResolverGuid(string stDisplayName)
		{
			if (stDisplayName.StartsWith(@"#"))
			{
				// i > 0 requires a second '#' after the leading one. Example: "#Name#Resolver"
				// becomes "#Name", and "#Name" stays unchanged.
				int i = stDisplayName.LastIndexOf(@"#", StringComparison.OrdinalIgnoreCase);
				if (i > 0)
				{
					return stDisplayName.Substring(0, i);
				}
			}

			return stDisplayName;
		}
		#endregion

		#region local definitions

		/// <summary>
		/// Text to be shown in the title column.
		/// </summary>
		public string DisplayName => _stDisplayName;

		/// <summary>
		/// Text to be shown in the title column.
		/// </summary>
		private readonly string _stDisplayName;

		/// <summary>
		/// The managed library belonging to this dependency node; null if not found.
		/// </summary>
		private readonly IManagedLibrary _managedLibrary;

		/// <summary>
		/// The parent of the dependency node; null for root nodes.
		/// </summary>
		private readonly ManagedLibraryDepNode _parent;

		/// <summary>
		/// The nodes of the libraries this library depends on.
		/// </summary>
		private ManagedLibraryDepNode[] _children;

		/// <summary>
		/// The library icon of this node if not null.
		/// </summary>
		private readonly Icon _libraryIcon;

		/// <summary>
		/// The state of the library of this node.
		/// </summary>
		private readonly LibraryState _eLibraryState;

		/// <summary>
		/// Zero based index of the title column. Never change it!
		/// </summary>
		private const int COLUMN_TITLE = 0;

		/// <summary>
		/// Zero based index of the version column. Never change it!
		/// </summary>
		private const int COLUMN_VERSION = 1;

		/// <summary>
		/// Zero based index of the company column. Never change it!
		/// </summary>
		private const int COLUMN_COMPANY = 2;

		/// <summary>
		/// Loads the images for unavailable and dependent libraries.
		/// </summary>
		static ManagedLibraryDepNode()
		{
			// These images are loaded once for all nodes, when the type is first used.
			var imgUnavailableLibraryIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryTreeNode), @"PELTELOR.ElreVia.LibManEditor.Resources.UnavailableLibrary.ico");
			var imgDependentLibraryIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryTreeNode), @"PELTELOR.ElreVia.LibManEditor.Resources.DependentLibrary.ico");
			s_imageUnavailableLibrary = Bitmap.FromHicon(imgUnavailableLibraryIcon.Handle);
			s_imageDependentLibrary = Bitmap.FromHicon(imgDependentLibraryIcon.Handle);
		}

		/// <summary>
		/// Image that must be displayed for the library when it cannot be resolved.
		/// </summary>
		private static Image s_imageUnavailableLibrary;

		/// <summary>
		/// Image that is displayed for placeholders and for libraries without own icon.
		/// </summary>
		private static Image s_imageDependentLibrary;
		#endregion


	}
}
