using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.ObjectCommands
{
	#region AddObjectListCommand
	/// <summary>
	/// Command class for adding an object.
	/// The available objects are determined via <see cref="IObjectManager.ObjectFactoryManager" />.
	/// </summary>
	[TypeGuid("{A960311A-5FD0-4db6-8368-BD1CAF82E967}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_add_object.htm")] // cmd "Add Object":  ELREVIA-HLP ID
	[AssociatedOnlineHelpTopic("core.objectcommands.objects.chm::/add_object.htm")]                             // CoreDev-HLP ID
	public class AddObjectListCommand : IListCommand3
	{
		/// <summary>
		/// Caches some of the listcommand's entirely static content and some
		/// things that change only rarely.
		/// </summary>
		private Cache _cache = new Cache();


		/// <summary>
		/// Gets the subcommand icons of the command.
		/// </summary>
		public Icon[] SubcommandIcons
		{
			get 
			{ 
				// Rebuilds the subcommand list only if the selection changed since the last call,
				// so the icons line up index for index with Subcommands.
				_cache.Update();
				return Array.ConvertAll(_cache.Items, 
					delegate(CacheItem ci) { return ci.Icon; });
			}
		}

		/// <summary>
		/// Creates batch arguments for the specified subcommand.
		/// </summary>
		/// <param name="nIndex">Index into the subcommand array returned by IListCommand.Subcommands</param>
		/// <param name="bInvokedByContextMenu">Whether the context menu invoked this command</param>
		/// <returns></returns>
		public string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu)
		{
			// The index is the only argument, so ExecuteBatch must see the same cache contents as
			// the menu did; a selection change between them can shift or drop the entry.
			return new string[] { nIndex.ToString() };
		}
		/// <summary>
		/// Gets the names of the subcommands.
		/// </summary>
        public string[] Subcommands
		{
			get 
			{
				// Same refresh as SubcommandIcons; both arrays come from the same Items in the
				// same sorted order.
				_cache.Update();
				return Array.ConvertAll(_cache.Items,
				delegate(CacheItem ci) { return ci.Text; });
			}
		}


		/// <summary>
		/// Creates batch arguments for the specified subcommand.
		/// </summary>
		/// <param name="nIndex">Index into the subcommand array returned by IListCommand.Subcommands</param>
		/// <returns>Arguments to pass to <see cref="ExecuteBatch"/></returns>
		public string[] CreateBatchArguments(int nIndex)
		{
			return CreateBatchArguments(nIndex, true);
		}


		/// <summary>Reacts on the command being added to environment's user interface and registers at IProjectBroker.PrimaryProjectSwitched. </summary>
		public void AddedToUI()
		{
            // Selection handlers are moved from project to project in OnPrimaryProjectSwitched,
            // which is only reached while this subscription is in place.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
		}

		/// <summary>Reacts on the command being removed from environment's user interface and unregisters from IProjectBroker.PrimaryProjectSwitched.</summary>
		public void RemovedFromUI()
		{
            APEnvironment.Engine.Projects.PrimaryProjectSwitched -= new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
		}

		/// <summary>See <see cref="ICommand.Category">ICommand</see> for a description.</summary>
		public Guid Category
		{
			get { return ObjectCommandCategory.Guid; }
		}

		/// <summary>See <see cref="ICommand.Name">ICommand</see> for a description.</summary>
		public string Name
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(ObjectCommands.Strings), "AddObjectListName"); }
		}
        
        /// <summary>See <see cref="ICommand.Description">ICommand</see> for a description.</summary>
		public string Description
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(ObjectCommands.Strings), "AddObjectListDescription"); }
		}

		/// <summary>See <see cref="ICommand.ToolTipText">ICommand</see> for a description.</summary>
		public string ToolTipText
		{
			get { return Name; }
		}

		/// <summary>See <see cref="ICommand.SmallIcon">ICommand</see> for a description.</summary>
		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ObjectCommands.Resources.AddObject.ico"); }
		}

		/// <summary>See <see cref="ICommand.LargeIcon">ICommand</see> for a description.</summary>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>Returns whether the command is executable.</summary>
		/// <returns>The command is executable if there is an active project and there are objects that can be added.</returns>
		public bool Enabled
		{
			get
			{
				// With no primary project Update would find no factories anyway; this check avoids
				// building the list at all.
				if(APEnvironment.Engine.Projects.PrimaryProject == null)
					return false;
				
				_cache.Update();
				// Empty when more than one object is selected, when nothing passes the
				// relationship checks, or when the navigator filter removes everything.
				return _cache.Items.Length != 0;
			}
		}

		/// <summary>See <see cref="ICommand.IsVisible">ICommand</see> for a description.</summary>
		public bool IsVisible(bool bContextMenu)
		{
			if(!bContextMenu)
				return true;
			else
				return ObjectCommandHelper.IsVisibleInContextMenu(true, false);
		}


		/// <summary>
		/// See <see cref="IBatchableCommand.BatchCommand"/> for a description.
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		private static readonly string[] BATCH_COMMAND = new string[] { "object", "addlist" };

		/// <summary>
		/// See <see cref="IBatchableCommand.ExecuteBatch"/> for a description.
		/// </summary>
		/// <param name="arguments">The arguments for this command.</param>
		public void ExecuteBatch(string[] arguments)
		{
			if(arguments == null)
				throw new ArgumentNullException("arguments");

			// Exactly one argument, the factory index, is accepted.
			if(arguments.Length < 1)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
			else if(arguments.Length > 1)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
			
			// The add dialog needs a frame window to be shown over, so the command cannot run
			// without a user interface.
			if(APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			int nObjectFactoryIndex = -1;
			try
			{
				// A value that parses but falls outside Items is not caught here and throws from
				// the array access below.
				nObjectFactoryIndex = int.Parse(arguments[0]);
			}
			catch
			{
				throw new BatchWrongArgumentTypeException(BatchCommand, 0, typeof(int).FullName);
			}

			AddObjectNoListDialog dialog = new AddObjectNoListDialog();
			// Refreshes the cache for the current selection first; when nothing is selected,
			// InsertionSVNode is null.
			_cache.Update();
			dialog.Initialize(_cache.InsertionSVNode, _cache.Items[nObjectFactoryIndex].Factory);
			if(dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				// An empty guid means no object was reported, and a completely initialized object
				// needs no follow-up editing, so the editor opens only for the rest.
				if(dialog.ObjectGuid != Guid.Empty && !dialog.CompletelyInitialized)
				{
					if(APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle,
						dialog.ObjectGuid))
					{
						IObjectWithCustomEditHandling editObjectHandling =
							APEnvironment.ObjectMgr.GetObjectToRead(
								APEnvironment.Engine.Projects.PrimaryProject.Handle, dialog.ObjectGuid).Object as
							IObjectWithCustomEditHandling;

						// Objects that do not implement the custom edit interface are always
						// opened; those that do may suppress it.
						if(editObjectHandling == null || !editObjectHandling.PreventImmediateEditing)
							ObjectCommandHelper.EditObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, dialog.ObjectGuid);
					}
				}
			}
		}
		

		#region Private
		/// <summary>
		/// Returns true when a new object of the factory's type may be created under the given
		/// parent; a null parent means the project root.
		/// </summary>
		private static bool CheckObjectRelationships(int projectHandle, IMetaObject parentMetaObject, IObjectFactory factory)
		{
			Debug.Assert(factory != null);

			// no restrictions for folders
			if(typeof(IFolderObject).IsAssignableFrom(factory.ObjectType))
				return true;

            // Any object may also go directly into a folder, so folder parents skip both
            // relationship checks.
            if (parentMetaObject != null && typeof(IFolderObject).IsAssignableFrom(parentMetaObject.Object.GetType()))
                return true;

			// check parent restrictions
			bool accepted = true;
			if(parentMetaObject != null)
			{
				accepted = accepted && APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsChildObject(projectHandle, 
					parentMetaObject.Object, factory.ObjectType, factory.EmbeddedObjectTypes);
			}
            // The parent check runs even with a null parent so that root-level restrictions
            // declared by the factory still apply.
            IObject parentOfFactory = parentMetaObject != null ? parentMetaObject.Object : null;

            accepted = accepted && 
                APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsParentObject(projectHandle, factory, parentOfFactory);
			return accepted;
		}
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// Moves the selection handler to the new project so only the primary project's
			// selection invalidates the cache.
			if( oldProject != null )
				oldProject.SelectionChanged -= new ProjectChangedEventHandler(OnSelectionChanged);
			if( newProject != null )
				newProject.SelectionChanged += new ProjectChangedEventHandler(OnSelectionChanged);

			// The old list belongs to the previous project; Clear forces the next Update to
			// rebuild even if the selected guids happen to match.
			_cache.Clear();
		}
		private void OnSelectionChanged(IProject project)
		{
			_cache.Clear();
		}
		#endregion

		/// <summary>
		/// Caches some of the listcommand's entirely static content and some
		/// things that change only rarely.
		/// </summary>
		private class Cache
		{
			/// <summary>
			/// Set by Clear so Update rebuilds once even when the new selection equals the stored
			/// one, for example both empty.
			/// </summary>
			private bool _justCleared;

			/// <summary>
			/// Gets all valid subcommands.
			/// </summary>
			public CacheItem[] Items { get; private set; }
            
			/// <summary>
			/// Gets the node at which the object is inserted.
			/// </summary>
			public ISVNode InsertionSVNode { get; private set; }

			/// <summary>
			/// Contains the guids of the objects selected at the last call to Update().
			/// </summary>
			private HashSet<Guid> _selectedObjectGuids = new HashSet<Guid>();


			/// <summary>
			/// Constructs the instance and calls Clear() to initialize it.
			/// </summary>
			public Cache()
			{
				Clear();
			}
            
			/// <summary>
			/// Clears all of the cached values.
			/// </summary>
			public void Clear()
			{
				InsertionSVNode = null;
				Items = new CacheItem[0];
				_selectedObjectGuids.Clear();
				_justCleared = true;
			}

			/// <summary>
			/// Updates the cache.
			/// </summary>
			public void Update()
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				ISVNode[] selectedNodes = project?.SelectedSVNodes;

				Dictionary<Guid, ISVNode> selectedSVNodesByGuid = new Dictionary<Guid, ISVNode>();
				if(selectedNodes != null)
				{
					foreach(ISVNode sv in selectedNodes)
						selectedSVNodesByGuid[sv.ObjectGuid] = sv;
				}

				// An unchanged selection keeps the previous Items, including the filter result
				// from the navigator callback.
				if(!_justCleared && _selectedObjectGuids.SetEquals(selectedSVNodesByGuid.Keys))
					return;

				_justCleared = false;

				InsertionSVNode = null;
				_selectedObjectGuids = new HashSet<Guid>(selectedSVNodesByGuid.Keys);

				// Adding is offered for no selection or exactly one selected object only.
				if(_selectedObjectGuids.Count > 1)
				{   
					Items = new CacheItem[0];
					return;
				}

				IMetaObject parentMO = null;

				if(selectedSVNodesByGuid.Count == 1)
				{
					InsertionSVNode = selectedSVNodesByGuid.First().Value;

					// set parentguid to first parentnode which is not a folder to provide the right
					// restriction checks.
					ISVNode svParent = InsertionSVNode;
					// Folders impose no rules, so the checks run against the nearest non-folder
					// ancestor; if there is none, parentMO stays null and root rules apply.
					while(svParent != null && svParent.IsFolder)
						svParent = svParent.Parent;

					if(svParent != null)
						parentMO = svParent.GetObjectToRead();
				}

				List<IObjectFactory> workList = new List<IObjectFactory>();
                if (project != null)
                {
                    foreach (IObjectFactory factory in APEnvironment.ObjectMgr.ObjectFactoryManager.Factories)
                    {
                        bool bGood = false;
                        // A factory whose check throws is left out instead of breaking the whole
                        // menu.
                        try
                        {
                            if (parentMO != null)
                            {
                                if (CheckObjectRelationships(project.Handle, parentMO, factory))
                                    bGood = true;
                            }
                            else
                            {
                                if (CheckObjectRelationships(project.Handle, null, factory))
                                    bGood = true;
                            }
                        }
                        catch { } // ignore exceptions
                        // Factories without a wizard page are never listed, since the add dialog
                        // is driven by it.
                        if (bGood && factory.WizardPage != null)
                            workList.Add(factory);
                    }
                }
				// Sorted by name so subcommand indices stay stable for a given selection and
				// factory set.
				workList.Sort(delegate(IObjectFactory f1, IObjectFactory f2) { return String.Compare(f1.Name, f2.Name); });
				
				// filter with project explorers callback:
				INavigatorControl ctrl = ActiveNavigatorControl;
				if(ctrl != null && ctrl is INavigatorControl7)
				{
					NavigatorControlAddObjectFilterCallback callback = ((INavigatorControl7)ctrl).AddObjectFilterCallback;
					if(callback != null)
					{
						// Removal is collected first because the list cannot be changed while it
						// is being enumerated.
						List<IObjectFactory> toRemoveFactories = new List<IObjectFactory>();
						foreach(IObjectFactory of in workList)
						{
							// The active navigator may hide further factories; false from the
							// callback drops the entry.
							if(!callback(ctrl, of, ctrl.CallbackData))
								toRemoveFactories.Add(of);
						}
						foreach(IObjectFactory of in toRemoveFactories)
							workList.Remove(of);
					}
				}

				Items = Array.ConvertAll(workList.ToArray(),
					delegate(IObjectFactory factory) { return new CacheItem(factory); }
				);
			}
            private static INavigatorControl ActiveNavigatorControl
            {
                get
                {
                    if (APEnvironment.Engine.Frame == null)
                        return null;

                    // Null when the active view is not a navigator, and then no extra filtering
                    // happens.
                    return APEnvironment.Engine.Frame.ActiveView as INavigatorControl;
                }
            }

		}

		private class CacheItem
		{
			public IObjectFactory Factory { get; private set;  }
			public string Text { get; private set; }
			public Icon Icon { get; private set; }

			public CacheItem(IObjectFactory factory)
			{
				Factory = factory;
				// The trailing dots mark a menu entry that opens a dialog.
				Text = Factory.Name + "...";
				Icon = Factory.SmallIcon;
			}
		}
	}
	#endregion
}
