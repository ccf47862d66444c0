/*
 * Defines the find-and-replace scopes, which decide which objects are searched, and the SearchSet
 * that collects those objects and supplies their searchable text. Each filter has three Fill
 * overloads: one for an object stub, one for an object already loaded, and a bulk form that
 * gathers candidates from the environment. The candidates can be project objects, library objects,
 * open editors, the active editor or the selected tree nodes. Every filter adds objects through
 * AcceptObject, which keeps only objects that implement IFindReplace. SearchSet keeps one entry
 * per project handle and object GUID, each with an optional selection and an optional loaded
 * object. It caches the text blocks of the last object asked for, and every Put discards that
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// Base of every scope: subclasses decide which objects qualify, AcceptObject applies the
	/// shared IFindReplace test, and Unfill takes an object back out of the set.
	/// </summary>
	public abstract class AbstractSearchFilter : GenericObject2, ISearchFilter
	{
		public abstract string PersistentName { get; set; }
		public abstract string DisplayName { get; }
		public abstract void Fill(IMetaObjectStub mos, SearchSet searchSet);
		public abstract void Fill(IMetaObject metaObject, SearchSet searchSet);
		public abstract void Fill(SearchSet searchSet);

		/// <summary>
		/// Removes the entry with this project handle and GUID; nothing happens if no such entry
		/// exists.
		/// </summary>
		public void Unfill(int nProjectHandle, Guid objectGuid, SearchSet searchSet)
		{
			searchSet.Remove(nProjectHandle, objectGuid);
		}

		/// <summary>
		/// Tests the stub's ObjectType, so the object is not loaded just to check it; a null
		/// selection means the whole object is searched.
		/// </summary>
		protected void AcceptObject(IMetaObjectStub mos, SearchSet searchSet, IEnumerable<SourceRange> selection)
		{
			if (mos == null)
			{
				throw new ArgumentNullException("mos");
			}
			if (searchSet == null)
			{
				throw new ArgumentNullException("searchSet");
			}
			if (typeof(IFindReplace).IsAssignableFrom(mos.ObjectType))
			{
				searchSet.Put(mos, selection);
			}
		}

		/// <summary>
		/// Tests the live instance and passes it on, so SearchSet.GetBlocks can use it later
		/// instead of loading the object again.
		/// </summary>
		protected void AcceptObject(IMetaObject metaObject, SearchSet searchSet, IEnumerable<SourceRange> selection)
		{
			if (metaObject == null)
			{
				throw new ArgumentNullException("metaObject");
			}
			if (searchSet == null)
			{
				throw new ArgumentNullException("searchSet");
			}
			if (metaObject.Object is IFindReplace)
			{
				searchSet.Put(metaObject, selection);
			}
		}
	};
	public class SearchSet
	{
		/// <summary>
		/// One searched object, keyed by project handle plus object GUID.
		/// </summary>
		private class Item
		{
			internal Item(int projectHandle, Guid objectGuid)
			{
				ProjectHandle = projectHandle;
				ObjectGuid = objectGuid;
			}
			internal int ProjectHandle { get; private set; }
			internal Guid ObjectGuid { get; private set; }
			/// <summary>
			/// Null means the whole object; otherwise these ranges are searched one by one.
			/// </summary>
			internal IEnumerable<SourceRange> Selection { get; set; }
			/// <summary>
			/// Null when the object was added as a stub; GetBlocks then loads it for reading.
			/// </summary>
			internal IMetaObject MetaObject { get; set; }
		}
		/// <summary>
		/// Put reuses an existing entry through FindItem, so each key appears at most once in this
		/// list.
		/// </summary>
		private LList<Item> _list = new LList<Item>();

		internal void Remove(int projectHandle, Guid objectGuid)
		{
			// Scans from the end and stops at the first match, which is enough because no key is
			// ever stored twice.
			for (int i = _list.Count - 1; i >= 0; i--)
			{
				if (projectHandle == _list[i].ProjectHandle && objectGuid == _list[i].ObjectGuid)
				{
					_list.RemoveAt(i);
					break; // ==> return
				}
			}
		}

		/// <summary>
		/// Adds the object or updates its entry. A repeated Put replaces the selection and drops
		/// any loaded object stored earlier, so the latest call wins.
		/// </summary>
		internal void Put(IMetaObjectStub mos, IEnumerable<SourceRange> selection)
		{
			if (mos == null)
			{
				throw new ArgumentNullException("mos");
			}
			Item item = FindItem(mos.ProjectHandle, mos.ObjectGuid);
			if (item == null)
			{
				item = new Item(mos.ProjectHandle, mos.ObjectGuid);
				_list.Add(item);
			}
			item.Selection = selection;
			item.MetaObject = null;
			// The selection or object may have changed, so the cached blocks of the last object
			// could be stale.
			InvalidateCache();
		}

		/// <summary>
		/// Same add-or-update as the stub form, but keeps the loaded object for GetBlocks.
		/// </summary>
		internal void Put(IMetaObject metaObject, IEnumerable<SourceRange> selection)
		{
			if (metaObject == null)
			{
				throw new ArgumentNullException("metaObject");
			}
			Item item = FindItem(metaObject.ProjectHandle, metaObject.ObjectGuid);
			if (item == null)
			{
				item = new Item(metaObject.ProjectHandle, metaObject.ObjectGuid);
				_list.Add(item);
			}
			item.Selection = selection;
			item.MetaObject = metaObject;
			InvalidateCache();
		}

		/// <summary>
		/// Linear search by key; returns null when the object is not in the set.
		/// </summary>
		private Item FindItem(int projectHandle, Guid objectGuid)
		{
			foreach (Item item in _list)
			{
				if (item.ProjectHandle == projectHandle && item.ObjectGuid == objectGuid)
				{
					return item;
				}
			}
			return null;
		}

		internal int ObjectCount
		{
			get
			{
				return _list.Count;
			}
		}

		/// <summary>
		/// Looks the stub up again from the stored key on every call; index must lie in
		/// 0..ObjectCount-1.
		/// </summary>
		internal IMetaObjectStub GetObject(int index)
		{
			return APEnvironment.ObjectMgr.GetMetaObjectStub(_list[index].ProjectHandle, _list[index].ObjectGuid);
		}

		/// <summary>
		/// Cache for exactly one object, the last one passed to GetBlocks, so repeated calls for
		/// the same object skip collecting the blocks again.
		/// </summary>
		private IMetaObjectStub _cachedObject;
		private SearchableTextBlock[] _cachedTextBlocks;

		internal SearchableTextBlock[] GetBlocks(IMetaObjectStub mos)
		{
			if (mos == null)
			{
				throw new ArgumentNullException("mos");
			}
			// A hit needs the same key and a non-null block array; InvalidateCache sets both
			// fields to null.
			if (_cachedObject != null && _cachedObject.ProjectHandle == mos.ProjectHandle && _cachedObject.ObjectGuid == mos.ObjectGuid && _cachedTextBlocks != null)
			{
				return _cachedTextBlocks;
			}
			LList<SearchableTextBlock> collector = new LList<SearchableTextBlock>();
			// Walks every entry and collects blocks from each entry whose key matches the
			// requested object.
			for (int i = 0; i < _list.Count; i++)
			{
				if (mos.ProjectHandle == _list[i].ProjectHandle && mos.ObjectGuid == _list[i].ObjectGuid)
				{
					IMetaObject metaObject = _list[i].MetaObject;
					if (metaObject == null)
					{
						// Entries added as stubs have no stored object, so it is fetched for
						// reading here.
						metaObject = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
					}
					// With a selection, the object is asked once per range and the results are
					// joined in range order. For example, ranges (10,5) and (40,3) give two
					// GetSearchableTextBlocks calls.
					if (_list[i].Selection != null)
					{
						IFindReplace2 fr = metaObject.Object as IFindReplace2;
						if (fr == null)
						{
							// An object without IFindReplace2 cannot search a selection; the error
							// is reported and this entry contributes no blocks.
							APEnvironment.MessageService.Error(Strings.SelectionOnlyNotSupported, "SelectionOnlyNotSupported");
						}
						else
						{
							foreach (SourceRange sr in _list[i].Selection)
							{
								SearchableTextBlock[] blocks = fr.GetSearchableTextBlocks(sr.Position, sr.Length);
								if (blocks != null)
								{
									collector.AddRange(blocks);
								}
							}
						}
					}
					else if (metaObject.Object is IFindReplace)
					{
						// Without a selection, the object's whole set of blocks is used.
						SearchableTextBlock[] blocks = ((IFindReplace)metaObject.Object).GetSearchableTextBlocks();
						if (blocks != null)
						{
							collector.AddRange(blocks);
						}
					}
					// Runs backwards so removals do not shift indices still to be visited; blocks
					// with null Text are kept and only zero-length ones are removed.
					for (int j = collector.Count - 1; j >= 0; j--)
					{
						// Empty text blocks don't make sense in a "find all" list
						if (collector[j].Text != null && collector[j].Text.Length == 0)
						{
							collector.RemoveAt(j);
						}
					}
				}
			}
			// The result is cached even when it is empty, for example when the object is not in
			// the set.
			_cachedObject = mos;
			_cachedTextBlocks = collector.ToArray();
			return _cachedTextBlocks;
		}

		/// <summary>
		/// Called by both Put overloads so GetBlocks rebuilds the blocks for the next request.
		/// </summary>
		private void InvalidateCache()
		{
			_cachedObject = null;
			_cachedTextBlocks = null;
		}
	}
	/// <summary>
	/// Scope covering every object of the primary project.
	/// </summary>
	[TypeGuid("{1CEF3B81-31FE-4b76-93ED-0E8667FC2BFD}")]
	[StorageVersion("3.3.0.0")]
	public class EntireProjectSearchFilter : AbstractSearchFilter
	{
		#region Overrides

		/// <summary>
		/// The persistent name is the localized display name, and assigned values are ignored; the
		/// other filters do the same.
		/// </summary>
		public override string PersistentName
		{
			get
			{
				return DisplayName;
			}
			set
			{
				// ignore
			}
		}

		public override string DisplayName
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EntireProject");
			}
		}

		public override void Fill(IMetaObjectStub mos, SearchSet searchSet)
		{
			AcceptObject(mos, searchSet, null);
		}

		public override void Fill(IMetaObject metaObject, SearchSet searchSet)
		{
			AcceptObject(metaObject, searchSet, null);
		}

		/// <summary>
		/// Asks the object manager for all object GUIDs of the primary project and sends each stub
		/// through the stub overload. With no primary project, nothing is added.
		/// </summary>
		public override void Fill(SearchSet searchSet)
		{
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject != null)
			{
				Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(primaryProject.Handle);
				Debug.Assert(allObjects != null);
				foreach (Guid objectGuid in allObjects)
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, objectGuid);
					Debug.Assert(mos != null);
					Fill(mos, searchSet);
				}
			}
		}

		#endregion
	};
	/// <summary>
	/// Scope covering the primary project plus every loaded library project whose path ends in
	/// ".library".
	/// </summary>
	[TypeGuid("{0352153F-FFCF-4100-AFA1-54AD856294BD}")]
	[StorageVersion("3.5.10.0")]
	public class EntireProjectAndAllSourceLibrariesSearchFilter : AbstractSearchFilter
	{
		#region Overrides

		public override string PersistentName
		{
			get
			{
				return DisplayName;
			}
			set
			{
				// ignore
			}
		}

		public override string DisplayName
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EntireProjectAndAllSourceLibraries");
			}
		}

		public override void Fill(IMetaObjectStub mos, SearchSet searchSet)
		{
			AcceptObject(mos, searchSet, null);
		}

		public override void Fill(IMetaObject metaObject, SearchSet searchSet)
		{
			AcceptObject(metaObject, searchSet, null);
		}

		/// <summary>
		/// Adds the primary project first and then each qualifying library through AddAllObjects.
		/// </summary>
		public override void Fill(SearchSet searchSet)
		{
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject != null)
			{
				AddAllObjects(primaryProject, searchSet);
				// add all source libraries (self includes)
				foreach (IProject loadedProj in APEnvironment.Engine.Projects.Projects) // includes primary!
				{
					// Projects also contains the primary project, so the handle check stops it
					// being walked a second time; the path test ignores case.
					if (loadedProj != null && loadedProj.Library && loadedProj.Handle != primaryProject.Handle
						&& loadedProj.Path.EndsWith(".library", StringComparison.InvariantCultureIgnoreCase))
					{
						AddAllObjects(loadedProj, searchSet);
					}
				}
			}
		}

		/// <summary>
		/// Adds every object of one project, each going through the IFindReplace test in
		/// AcceptObject.
		/// </summary>
		private void AddAllObjects(IProject project, SearchSet searchSet)
		{
			Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
			Debug.Assert(allObjects != null);
			foreach (Guid objectGuid in allObjects)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objectGuid);
				Debug.Assert(mos != null);
				Fill(mos, searchSet);
			}
		}

		#endregion
	};
	/// <summary>
	/// Scope covering objects that are open in at least one editor view.
	/// </summary>
	[TypeGuid("{604C7FDF-7ABC-465d-978D-AC07D06688F2}")]
	[StorageVersion("3.3.0.0")]
	public class AllOpenEditorsSearchFilter : AbstractSearchFilter
	{
		#region Overrides

		public override string PersistentName
		{
			get
			{
				return DisplayName;
			}
			set
			{
				// ignore
			}
		}

		public override string DisplayName
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AllOpenEditors");
			}
		}

		/// <summary>
		/// Accepts the object only if the frame reports one or more editor views for it.
		/// </summary>
		public override void Fill(IMetaObjectStub mos, SearchSet searchSet)
		{
			IEditorView[] all = APEnvironment.Engine.Frame.GetEditorViews(mos);
			if (all != null && all.Length > 0)
			{
				AcceptObject(mos, searchSet, null);
			}
		}

		public override void Fill(IMetaObject metaObject, SearchSet searchSet)
		{
			if (metaObject == null)
			{
				throw new ArgumentNullException("metaObject");
			}
			// The frame is asked about views by stub, so the stub for this loaded object is looked
			// up first.
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid);
			Debug.Assert(mos != null);
			IEditorView[] all = APEnvironment.Engine.Frame.GetEditorViews(mos);
			if (all != null && all.Length > 0)
			{
				AcceptObject(metaObject, searchSet, null);
			}
		}

		/// <summary>
		/// Takes the frame's list of editor views. An object open in two views is put twice, but
		/// Put keeps a single entry for it.
		/// </summary>
		public override void Fill(SearchSet searchSet)
		{
			IEditorView[] editors = APEnvironment.Engine.Frame.GetEditorViews();
			if (editors != null && editors.Length > 0)
			{
				foreach (IEditorView editor in editors)
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(editor.Editor.ProjectHandle, editor.Editor.ObjectGuid);
					Debug.Assert(mos != null);
					AcceptObject(mos, searchSet, null);
				}
			}
		}

		#endregion
	};
	/// <summary>
	/// Scope covering only the object shown in the front editor.
	/// </summary>
	[TypeGuid("{A2A96612-46D4-4305-BA0D-C5D5128D974E}")]
	[StorageVersion("3.3.0.0")]
	public class ActiveEditorSearchFilter : AbstractSearchFilter
	{
		#region Overrides

		public override string PersistentName
		{
			get
			{
				return DisplayName;
			}
			set
			{
				// ignore
			}
		}

		public override string DisplayName
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ActiveEditor");
			}
		}

		public override void Fill(IMetaObjectStub mos, SearchSet searchSet)
		{
			if (mos == null)
			{
				throw new ArgumentNullException("mos");
			}
			// With no editor in front, nothing is accepted.
			IEditorView activeEditor = APEnvironment.Engine.Frame.EditorViewInFront;
			if (activeEditor != null)
			{
				if ((activeEditor.Editor.ProjectHandle == mos.ProjectHandle) && (activeEditor.Editor.ObjectGuid == mos.ObjectGuid))
				{
					AcceptObject(mos, searchSet, null);
				}
			}
		}

		public override void Fill(IMetaObject metaObject, SearchSet searchSet)
		{
			if (metaObject == null)
			{
				throw new ArgumentNullException("metaObject");
			}
			IEditorView activeEditor = APEnvironment.Engine.Frame.EditorViewInFront;
			if (activeEditor != null)
			{
				if ((activeEditor.Editor.ProjectHandle == metaObject.ProjectHandle) && (activeEditor.Editor.ObjectGuid == metaObject.ObjectGuid))
				{
					AcceptObject(metaObject, searchSet, null);
				}
			}
		}

		public override void Fill(SearchSet searchSet)
		{
			IEditorView activeEditor = APEnvironment.Engine.Frame.EditorViewInFront;
			if (activeEditor != null)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(activeEditor.Editor.ProjectHandle, activeEditor.Editor.ObjectGuid);
				Debug.Assert(mos != null);
				AcceptObject(mos, searchSet, null);
			}
		}

		#endregion
	};
	/// <summary>
	/// Scope covering the objects selected in the primary project's tree and every object below
	/// them.
	/// </summary>
	[TypeGuid("{A84D2782-2455-41F4-9BCA-440D5EDD3E3C}")]
	[StorageVersion("3.5.11.0")]
	public class SelectedObjectsRecursiveSearchFilter : AbstractSearchFilter
	{
		#region Overrides

		public override string PersistentName
		{
			get
			{
				return DisplayName;
			}
			set
			{
				// ignore
			}
		}

		public override string DisplayName
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SelectedObjectsRecursive");
			}
		}

		/// <summary>
		/// Accepts the object if it is a selected node or lies under one.
		/// </summary>
		public override void Fill(IMetaObjectStub mos, SearchSet searchSet)
		{
			if (mos == null)
			{
				throw new ArgumentNullException("mos");
			}
			if (IsSelectedNodeOrBelow(mos.ProjectHandle, mos.ObjectGuid))
			{
				AcceptObject(mos, searchSet, null);
			}
		}

		public override void Fill(IMetaObject metaObject, SearchSet searchSet)
		{
			if (metaObject == null)
			{
				throw new ArgumentNullException("metaObject");
			}
			IEditorView activeEditor = APEnvironment.Engine.Frame.EditorViewInFront;
			if (IsSelectedNodeOrBelow(metaObject.ProjectHandle, metaObject.ObjectGuid))
			{
				AcceptObject(metaObject, searchSet, null);
			}
		}

		/// <summary>
		/// Accepts each selected node and then walks its whole subtree.
		/// </summary>
		public override void Fill(SearchSet searchSet)
		{
			IEditorView activeEditor = APEnvironment.Engine.Frame.EditorViewInFront;
			ISVNode[] selNodes;
			selNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
			if (selNodes != null && selNodes.Length > 0)
			{
				foreach (ISVNode node in selNodes)
				{
					AcceptObject(node.GetMetaObjectStub(), searchSet, null);
					RecursiveAcceptChildren(node, searchSet);
				}
			}
		}

		/// <summary>
		/// Depth-first walk; the recursion goes as deep as the tree.
		/// </summary>
		private void RecursiveAcceptChildren(ISVNode parentNode, SearchSet searchSet)
		{
			foreach (ISVNode node in parentNode.Children)
			{
				AcceptObject(node.GetMetaObjectStub(), searchSet, null);
				if (node.ChildCount > 0)
				{
					RecursiveAcceptChildren(node, searchSet);
				}
			}
		}

		/// <summary>
		/// Only primary-project objects can match. An object matches if it is selected itself, or
		/// if walking up its parents reaches a selected node.
		/// </summary>
		private bool IsSelectedNodeOrBelow(int nProjectHandle, Guid guidObject)
		{
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
			if (proj.Handle != nProjectHandle)
				return false;

			ISVNode[] selNodes;
			selNodes = proj.SelectedSVNodes;
			if (selNodes == null || selNodes.Length == 0)
				return false;

			if (selNodes.Any(n => { return n.ObjectGuid == guidObject; }))
				return true;

			// is the object a descendent of one of the nodes?
			foreach (ISVNode root in selNodes)
			{
				// Finds the object in the root's structured view and climbs its parents. For
				// example, with folder F selected and object O in F/G: O's parent is G, G's parent
				// is F, which matches, so the result is true.
				ISVNode node = root.StructuredView.GetNode(guidObject);
				if (node != null)
				{
					for (ISVNode n = node.Parent; n != null; n = n.Parent)
					{
						if (n.ObjectGuid == root.ObjectGuid)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion
	};
	/// <summary>
	/// Scope covering only the selected text of the front editor.
	/// </summary>
	[TypeGuid("{BEF76F6D-397B-4e6d-A798-7320B2181965}")]
	[StorageVersion("3.3.0.0")]
	public class SelectionOnlySearchFilter : AbstractSearchFilter
	{
		#region Overrides

		public override string PersistentName
		{
			get
			{
				return DisplayName;
			}
			set
			{
				// ignore
			}
		}

		public override string DisplayName
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SelectionOnly");
			}
		}

		public override void Fill(IMetaObjectStub mos, SearchSet searchSet)
		{
			if (mos == null)
			{
				throw new ArgumentNullException("mos");
			}
			IEditorView activeEditor = APEnvironment.Engine.Frame.EditorViewInFront;
			if (activeEditor != null)
			{
				if ((activeEditor.Editor.ProjectHandle == mos.ProjectHandle) && (activeEditor.Editor.ObjectGuid == mos.ObjectGuid))
				{
					// Editors with multi-selection supply all their ranges; otherwise a single
					// range is read through SelectionHelper in the find-and-replace context.
					if (activeEditor is ISupportsMultiSelection)
					{
						AcceptObject(mos, searchSet, ((ISupportsMultiSelection)activeEditor).GetSelection());
					}
					else
					{
						long pos;
						int len;
						SelectionHelper.GetSelection(activeEditor, out pos, out len, SelectionContext.FindReplace);
						// The single selection becomes one SourceRange from pos with length len.
						AcceptObject(mos, searchSet, new SourceRange[] { new SourceRange(pos, len) });
					}
				}
			}
		}

		/// <summary>
		/// Same logic as the stub overload, but passes the loaded object along.
		/// </summary>
		public override void Fill(IMetaObject metaObject, SearchSet searchSet)
		{
			if (metaObject == null)
			{
				throw new ArgumentNullException("metaObject");
			}
			IEditorView activeEditor = APEnvironment.Engine.Frame.EditorViewInFront;
			if (activeEditor != null)
			{
				if ((activeEditor.Editor.ProjectHandle == metaObject.ProjectHandle) && (activeEditor.Editor.ObjectGuid == metaObject.ObjectGuid))
				{
					if (activeEditor is ISupportsMultiSelection)
					{
						AcceptObject(metaObject, searchSet, ((ISupportsMultiSelection)activeEditor).GetSelection());
					}
					else
					{
						long pos;
						int len;
						SelectionHelper.GetSelection(activeEditor, out pos, out len, SelectionContext.FindReplace);
						AcceptObject(metaObject, searchSet, new SourceRange[] { new SourceRange(pos, len) });
					}
				}
			}
		}

		/// <summary>
		/// Needs no key check, because the object is the front editor's own. For a single range it
		/// reads the selection directly from the editor.
		/// </summary>
		public override void Fill(SearchSet searchSet)
		{
			IEditorView activeEditor = APEnvironment.Engine.Frame.EditorViewInFront;
			if (activeEditor != null)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(activeEditor.Editor.ProjectHandle, activeEditor.Editor.ObjectGuid);
				Debug.Assert(mos != null);
				if (activeEditor is ISupportsMultiSelection)
				{
					AcceptObject(mos, searchSet, ((ISupportsMultiSelection)activeEditor).GetSelection());
				}
				else
				{
					long pos;
					int len;
					activeEditor.GetSelection(out pos, out len);
					AcceptObject(mos, searchSet, new SourceRange[] { new SourceRange(pos, len) });
				}
			}
		}

		#endregion
	};
}
