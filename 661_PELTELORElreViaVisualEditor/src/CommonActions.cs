using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.ProjectCompare;

using static VisuUtilities.MessageBoxUtils;
using MessageBoxUtils = VisuUtilities.MessageBoxUtils;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PELTELOR.ElreVia.VisualEditor
{
	#region VisualCommandHelper
	/// <summary>
	/// Helper class for command class
	/// </summary>
	abstract class VisualCommandHelper
	{
        #region common

        #region caching of ProjectHasVisualizations
        /// <summary>
        /// Static cache for ProjectHasVisualizations. It stays true until the first read of that
        /// property, and only after that read do the event handlers below keep it current.
        /// </summary>
        private static bool _bFirstCallForCaching = true;
        private static bool _projectHasVisusCache;
        private static void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            UpdateHasVisusCache();
        }
        private static void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            UpdateHasVisusCache();
        }
        private static void OnProjectSwitched(IProject oldProject, IProject newProject)
        {
            UpdateHasVisusCache();
        }
        /// <summary>
        /// Recounts the primary project's visualizations only, so objects added or removed in a
        /// library project can change the cached value only as far as the primary project's
        /// contents change.
        /// </summary>
        private static void UpdateHasVisusCache()
        {
            var objsVisu = AllVisualMetaObjectStubs;
            _projectHasVisusCache = objsVisu.Length > 0;
        }
        #endregion caching of ProjectHasVisualizations

        /// <summary>
        /// Executes the passed visuelement command for all visualizations within the application
        /// </summary>
        /// <param name="cmd">command to execute</param>
        public static void ExecuteForAllVisualObjects(IVisualObjectCommand cmd)
        {
            // When only the language model is refreshed, library projects are included. Otherwise
            // only the primary project's visualizations are modified.
            ICollection<IMetaObject> visuList = AllVisualMetaObjects(cmd.RefreshLanguageModelOnly);

            // don't block GUI if it is lengthy operation
            IProgressCallback iProgCallback = null;
            try
            {
                // The progress callback is created only for lengthy commands. Every later use
                // checks it for null, and the outer finally always closes it again, even if a step
                // throws.
                if (cmd.LenghtyOperation)
                {
                    iProgCallback = APEnvironment.Engine.StartLengthyOperation();
                    // The operation can't be aborted because each visualization is checked out and
                    // written back one after another. Stopping part-way would leave some screens
                    // changed and others not.
                    iProgCallback.Abortable = false;
                    // The task size equals the number of visualizations, and one TaskProgress step
                    // follows each modified visualization. In refresh-only mode no progress is
                    // reported, so the bar doesn't advance.
                    iProgCallback.NextTask(cmd.LenghtyOperationTitle, visuList.Count, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Unit_Visualizations"));
                }

                ArrayList errorsOccured = new ArrayList();
                foreach (IMetaObject metaObject in visuList)
                {
                    // for one visu: Exception is catched and collected in list, execution continues
                    IMetaObject metaObjectToModify = null;
                    try
                    {
                        if (cmd.RefreshLanguageModelOnly)
                        {
                            // only refresh
                            APEnvironment.LanguageModelMgr.PutLanguageModel(metaObject.Object as ILanguageModelProvider, false);
                        }
                        else
                        {
                            // modify
                            metaObjectToModify = APEnvironment.ObjectMgr.GetObjectToModify(metaObject);
                            IVisualObject visuToModify = metaObjectToModify.Object as IVisualObject;
                            cmd.Execute(visuToModify);

                            // The progress text is the name of the visualization just modified.
                            if (iProgCallback != null) iProgCallback.TaskProgress(visuToModify.MetaObject.Name);
                        }
                    }
                    catch (Exception exc)
                    {
                        errorsOccured.Add(exc.Message);
                    }
                    finally
                    {
                        // The object is written back even when cmd.Execute threw, as long as it
                        // was checked out. If GetObjectToModify itself failed, nothing is written
                        // back.
                        if (metaObjectToModify != null) APEnvironment.ObjectMgr.SetObject(metaObjectToModify, true, null);
                    }
                }
                if (errorsOccured.Count > 0)
                {
                    // show errors
                    string messageText = MessageBoxUtils.BuildMessageBoxText(errorsOccured, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FollowingProblemsOccured"), 10);
                    APEnvironment.MessageService.Error(messageText, "VisualEditor_ExecuteForAllVisualObjects_Error");
                }
            }            
            finally
            {
                if (iProgCallback != null) iProgCallback.Finish();
            }
        }

        public static bool ProjectHasVisualizations
        {
            get
            {
                // Register event handlers for added and removed objects
                // The events update the cached result
                if (_bFirstCallForCaching)
                {
                    APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
                    APEnvironment.ObjectMgr.ObjectAdded   += new ObjectEventHandler(OnObjectAdded);
                    // update if the project is switched
                    APEnvironment.Engine.Projects.PrimaryProjectSwitched   += new PrimaryProjectSwitchedEventHandler(OnProjectSwitched);

                    // Fill the cache before clearing the flag. If this scan throws, the flag stays
                    // set and the next read subscribes the handlers a second time.
                    UpdateHasVisusCache();
                    _bFirstCallForCaching = false;
                }

                return _projectHasVisusCache;
            }
        }


        #region helper methods/properties for dialogs
        /// <summary>
        /// Retrieves the available element names for the open / currently selected visualization
        /// </summary>
        /// <returns>An array containing the available element names</returns>
        public static string[] GetAvailableElements()
        {
            if (CurrentOpenVisualEditorWithinCompound != null)
            {
                return CurrentOpenVisualEditorWithinCompound.ObjectManager.AvailableElements;
            }
            else
            {
                return new string[] { };
            }
        }
        public static void AddVisualElement(string stName)
        {
            VisualEditor editor = CurrentOpenVisualEditorWithinCompound;
            if (editor != null)
            {
                IVisualElementIdentification ident = VisualObjectManager.Singleton.FindVisualElementIdentification(stName); 
                if (ident != null)
                {
                    IVisualElementCreator creator = new VisualElementCreatorByName(ident.TypeName, stName);
                    editor.AddVisualElement(creator, null, true, false);
                }
            }
        }

        #endregion helper methods/properties for dialogs
        /// <summary>
        /// Whether a visual editor is open
        /// </summary>
        public static bool VisualEditorActiveWithinCompound
        {
            get { return (CurrentOpenVisualEditorWithinCompound != null); }
        }

        /// <summary>
        /// Whether a visual editor is invoked as single / within a compound
        /// </summary>
        public static bool VisualEditorActive
        {
            get { return (CurrentOpenVisualEditor != null); }
        }
        /// <summary>
        /// Whether a compound visual editor is open
        /// </summary>
        public static bool CompoundVisualEditorActive
        {
            get { return CurrentOpenCompoundVisualEditorActive != null; }
        }
        /// <summary>
        /// Helper to get all tvobjects in a project
        /// </summary>
        /// <param name="bInclLibs">true, if objects of libraries should be returned too, 
        /// false if only the primary application objects should be returned</param>
        /// <returns>An ICollection of all visual meta objects in a project</returns>
        private static ICollection<IMetaObject> AllVisualMetaObjects(bool bInclLibs)
        {
            List<IMetaObject> allVisuList = new List<IMetaObject>();
            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                // && binds tighter than ||, so the primary project is always included. Library and
                // compiled-library projects are included only when bInclLibs is true.
                if (proj.Primary || bInclLibs && (proj.Library || proj.HasAttribute(ProjectAttributes.CompiledLibrary)))
                {
                    foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(proj.Handle))
                    {
                        IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, objGuid);
                        // use without generics since code is called dynamically (machine elements etc.
                        // which need to be derived from IVisualObject)
                        if (typeof(IVisualObject).IsAssignableFrom(metaObj.ObjectType))
                        {
                            // Each object is loaded for reading here. ExecuteForAllVisualObjects
                            // checks out a writable copy later, only if it modifies the object.
                            allVisuList.Add(APEnvironment.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.ObjectGuid));
                        }
                    }
                }
            }
            return allVisuList;
 
        }
        public static IMetaObjectStub[] AllVisualMetaObjectStubs
        {
            get
            {
                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                // With no primary project the result is an empty array, so
                // ProjectHasVisualizations becomes false.
                if (primaryProject == null)
                    return new IMetaObjectStub[0];

                Int32 intPrimProjHandle = primaryProject.Handle;
                Guid[] ProjObjGuids = APEnvironment.ObjectMgr.GetAllObjects(intPrimProjHandle);
                ArrayList VisuObjs = new ArrayList();
                foreach (Guid ProjObjGuid in ProjObjGuids)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(intPrimProjHandle, ProjObjGuid);
                    // use without generics since code is called dynamically (machine elements etc.
                    // which need to be derived from IVisualObject)
                    if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                        VisuObjs.Add(mos);
                }

                 // Copies the stubs into a typed array. If no visualization is found, this is an
                 // empty array, never null.
                 IMetaObjectStub[] stubs = new IMetaObjectStub[VisuObjs.Count];
                VisuObjs.CopyTo(stubs);
                return stubs;
            }
        }

        /// <summary>
        /// Offline means the editor has no online application, so OnlineApplication equals
        /// Guid.Empty. With no editor at all the result is false.
        /// </summary>
        public static bool IsCurrentOpenVisualEditorWithinCompoundOffline()
        {
            VisualEditor editor = CurrentOpenVisualEditorWithinCompoundElementList;
            if (editor != null && editor.OnlineState.OnlineApplication == Guid.Empty)
                return true;
            return false;
        }
        /// <summary>
        /// If the open visual editor is currently active, this property retrieves it, otherwise <c>null</c> is returned.
        /// If a <see cref="CompoundVisualEditor"/> is active, the inner <see cref="VisualEditor"/> is returned, 
        /// provided it contains the active page. 
        /// If a <see cref="CompoundVisualEditor"/> is active and the active page is no <see cref="VisualEditor"/>, <c>null</c>
        /// is returned.
        /// </summary>
        public static VisualEditor CurrentOpenVisualEditorWithinCompound
        {
            get
            {
                if (APEnvironment.Engine.Frame == null)
                return null;

                
                // A VisualEditor opened on its own is returned directly. Otherwise it is looked up
                // inside a compound editor.
                if (APEnvironment.Engine.Frame.ActiveView is VisualEditor)
                    return (VisualEditor)APEnvironment.Engine.Frame.ActiveView;

                CompoundVisualEditor compoundEditor = APEnvironment.Engine.Frame.ActiveView as CompoundVisualEditor;
                // A compound editor counts only if its visual editor page is the one shown. If
                // another tab is active, the result is null.
                if ((compoundEditor != null) && compoundEditor.VisualEditorActive)
                    return compoundEditor.VisualEditor as VisualEditor;

                return null; // no visual editor active
			}
		}


        /// <summary>
        /// If the open visual editor is currently active or the visual element list is activated page of a compound editor, this property retrieves it, otherwise <c>null</c> is returned.
        /// If a <see cref="CompoundVisualEditor"/> is active, the inner <see cref="VisualEditor"/> is returned, 
        /// provided it contains the active page. 
        /// If a <see cref="CompoundVisualEditor"/> is active and the active page is no <see cref="VisualEditor"/>, <c>null</c>
        /// is returned.
        /// </summary>
        public static VisualEditor CurrentOpenVisualEditorWithinCompoundElementList
        {
            get
            {
                if (APEnvironment.Engine.Frame == null)
                    return null;


                if (APEnvironment.Engine.Frame.ActiveView is VisualEditor)
                    return (VisualEditor)APEnvironment.Engine.Frame.ActiveView;

                CompoundVisualEditor compoundEditor = APEnvironment.Engine.Frame.ActiveView as CompoundVisualEditor;
                if (compoundEditor != null)
                {
                    // return if editor is shown or if it's tab page is selected (element list)
                    if (compoundEditor.VisualEditorActive || compoundEditor.IsTabPageShown(CompoundEditorTabPages.VisualElemList))
                        return compoundEditor.VisualEditor as VisualEditor;
                }
                return null; // no visual editor active
            }
        }


        /// <summary>
        /// If a visual editor opened as a single editor is currently active, this property retrieves it, otherwise <c>null</c> is returned.
        /// </summary>
        public static VisualEditor CurrentOpenVisualEditor
        {
            get
            {
                if (APEnvironment.Engine.Frame == null)
                    return null;
                
                // A VisualEditor inside a compound editor is not returned here, only a standalone
                // one.
                if (APEnvironment.Engine.Frame.ActiveView is VisualEditor)
                    return (VisualEditor)APEnvironment.Engine.Frame.ActiveView;
                else
                    return null; // no visual editor active
            }
        }
        /// <summary>
        /// If a compound visual editor is open, this property retrieves it, otherwise <c>null</c> is returned.
        /// </summary>
        public static CompoundVisualEditor CurrentOpenCompoundVisualEditorActive
        {
            get
            {
                if (APEnvironment.Engine.Frame == null)
                    return null;


                if (APEnvironment.Engine.Frame.ActiveView is CompoundVisualEditor)
                    return (CompoundVisualEditor)APEnvironment.Engine.Frame.ActiveView;
                else
                    return null;
            }
        }

        public static CompoundVisualEditor CurrentlyOpenCompoundVisualEditorInFront
        {
            get
            {
                if (APEnvironment.Engine.Frame == null)
                    return null;


                // Uses EditorViewInFront rather than ActiveView, so the compound editor is found
                // even when another view, such as a tool window, has focus.
                if (APEnvironment.Engine.Frame.EditorViewInFront is CompoundVisualEditor)
                {
                    return (CompoundVisualEditor)APEnvironment.Engine.Frame.EditorViewInFront;
                }
                else
                    return null;
            }
        }

		/// <summary>
		/// Whether a visual editor is currently open (<see cref="CompoundVisualEditor"/> or <see cref="VisualEditor"/>)
		/// </summary>
		public static bool CurrentlyOpenVisualEditor
		{
			get
			{
                if (APEnvironment.Engine.Frame == null)
                    return false;

                // Looks at every open editor view, not only the active one, so true means at least
                // one visual editor is open anywhere in the frame.
                foreach (IEditorView view in APEnvironment.Engine.Frame.GetEditorViews())
                {
                    if ((view is VisualEditor) || (view is CompoundVisualEditor))
                        return true;
                }

                return false;
			}
		}


		/// <summary>
		/// determines whether the textual editor commands are visible
		/// </summary>
		/// <param name="bContextMenu">true: whenever one editor is active; false: VisualEditor or CompoundVisualEditor must be focused editor</param>
		public static bool IsVisualEditorCommandVisible(bool bContextMenu)
		{
			// For the context menu, the visual editor only needs to be active, which includes
			// being the active page of a compound editor. For the main menu, the front editor view
			// must itself be a VisualEditor or a CompoundVisualEditor.
			if (bContextMenu)
			{
				return VisualCommandHelper.VisualEditorActiveWithinCompound;
			}
			else
			{
				if (APEnvironment.Engine.Frame == null)
					return false;

				if (APEnvironment.Engine.Frame.EditorViewInFront == null)
					return false;

				if (!(APEnvironment.Engine.Frame.EditorViewInFront is VisualEditor) &&
					!(APEnvironment.Engine.Frame.EditorViewInFront is CompoundVisualEditor))
					return false;
			}
			return true;
		}
        #endregion common


		/// <summary>
		/// Helper for changing or determining the selection state in a VisualEditor 
		/// </summary>
		public abstract class SelectionHelper
		{
			
            /// <summary>
			/// Whether objects are currently selected in the active visual editor
			/// </summary>
			public static bool IsAtLeastOneElementSelected
			{
				get { return AreAtLeastNElementsSelected(1); }
			}

			/// <summary>
			/// Whether at least two objects are currently selected in the active visual editor
			/// </summary>
			public static bool AreAtLeastTwoElementsSelected
			{
				get { return AreAtLeastNElementsSelected(2); }
			}

			/// <summary>
			/// Retrieves the selected elements of a <see cref="IVisualObject.VisualElemList"/> if a visual editor is active.
		    /// If no visual editor is active or no visual elements are selected, <c>null</c> is returned.
			/// </summary>
			public static IVisualElem[] SelectedElementsIf
			{
				get
				{
                    VisualEditor activeEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
				    // Returns null rather than an empty array when no editor or visual object is
				    // available, so callers must check for null.
				    return (activeEditor == null || activeEditor.CurrentVisualObject == null) 
						? null : activeEditor.CurrentVisualObject.VisualElemList.SelectedElements;
				}
			}

			/// <summary>
			/// Helper for retrieving whether at least n are selected 
			/// </summary>
			/// <param name="n">number of selected elements the method should test for</param>
			/// <returns>true, if the number of selected elements in an active visual editor is at least <paramref name="n"/>; false else</returns>
			private static bool AreAtLeastNElementsSelected(int n)
			{
                VisualEditor activeEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
				if (activeEditor == null)
					return false;

				// Uses the editor's SelectionCount rather than counting SelectedElements.
				return (activeEditor.SelectionCount >= n);
			}
		}

		public abstract class AlignmentHelper
		{
			public static bool Enabled
			{
				get
				{
                    VisualEditor activeEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
					if (activeEditor == null)
						return false;
					// A non-empty OnlineApplication means the editor is connected online. Layout
					// commands are then disabled so the screen isn't edited while online.
					if (activeEditor.OnlineState.OnlineApplication != Guid.Empty)  // no online changes
						return false;
					// Alignment needs a reference element plus at least one other element, so at
					// least 2 must be selected.
					return (activeEditor.SelectionCount > 1);
				}
			}
		}

		public abstract class VisualCommandTypeEnabledHelper
		{
			public static bool Enabled(VisualCommandType vcType)
			{
                VisualEditor activeEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
				if (activeEditor == null)
					return false;
                if (activeEditor.OnlineState.OnlineApplication != Guid.Empty)  // no online changes
                    return false;

				switch (vcType)
				{
					case VisualCommandType.MakeVerticalSpacingEqual:
					case VisualCommandType.MakeHorizontalSpacingEqual:
						// Equal spacing needs at least 3 elements, because 2 elements have only
						// one gap and there is nothing to equalize.
						return (activeEditor.SelectionCount > 2);

					case VisualCommandType.IncreaseHorizontalSpacing:
					case VisualCommandType.DecreaseHorizontalSpacing:
					case VisualCommandType.RemoveHorizontalSpacing:
					case VisualCommandType.IncreaseVerticalSpacing:
					case VisualCommandType.DecreaseVerticalSpacing:
					case VisualCommandType.RemoveVerticalSpacing:
						return (activeEditor.SelectionCount > 1);

					case VisualCommandType.MakeSameWidth:
					case VisualCommandType.MakeSameHeigth:
					case VisualCommandType.MakeSameSize:
						// Making sizes equal needs at least 2 elements: a reference element and
						// one to resize.
						if (activeEditor.SelectionCount <= 1)
							return false;
						foreach (IVisualElem elem in activeEditor.CurrentVisualObject.VisualElemList.SelectedElements)
						{
							// Polygons and lines are matched by element name. If any of them is
							// selected, the whole command is disabled, not just skipped for that
							// element.
							if (elem.ElementName == "Polygon" || elem.ElementName == "Line")
								return false;
						}
						return (true);

					case VisualCommandType.SizeToGrid:
						// Sizing to the grid works on a single element, so 1 selected element is
						// enough.
						if (activeEditor.SelectionCount == 0)
							return false;
						foreach (IVisualElem elem in activeEditor.CurrentVisualObject.VisualElemList.SelectedElements)
						{
							if (elem.ElementName == "Polygon" || elem.ElementName == "Line")
								return false;
						}
						return (true);

					// Command types not listed here are always disabled.
					default:
						return (false);
				}
			}
		}
		public abstract class OrderHelper
		{
            /// <summary>
            /// Determines whether visual element commands for order are allowed
            /// </summary>
			public static bool Enabled
			{
				get
				{
                    VisualEditor activeEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
                    // Ordering (bring forward, send back) only makes sense among siblings, so all
                    // selected elements must share the same nested parent, and the editor must be
                    // offline.
                    if (activeEditor != null && activeEditor.OnlineState.OnlineApplication == Guid.Empty &&
                        activeEditor.SelectionCount > 0 && activeEditor.HasSameNestedElementParent())
                    {
                        return true;
                    }
					else
						return false;
				}
			}
        }
	}
	#endregion

    #region command category

	/// <summary>
	/// Command category for commands that are bound to the visual editor and its tabs
	/// </summary>
    [TypeGuidAttribute("{A1E02DE2-F18A-4EA4-B2DC-56537264BC62}")]
    public class VisualEditorCommandCategory : ICommandCategory
    {
		public static Guid Guid
        {
            get
            {
                // Reads the Guid from this class's own TypeGuid attribute, so the category Guid
                // and the attribute can't drift apart. If the attribute is removed, attrs[0]
                // throws.
                object[] attrs = typeof(VisualEditorCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                return (((TypeGuidAttribute)attrs[0]).Guid);
            }
        }

		#region resource-based properties
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));
        
		public string Description
        {
            get { return(_resourceMgr.GetString("VisualEditorCommandCategoryDescription")); }
        }
        public string Text
        {
			get { return(_resourceMgr.GetString("VisualEditorCommandCategoryText")); }
        }
		#endregion resource-based properties
	}
    #endregion

    #region ExecuteFrameResizeCommand

    [TypeGuid("{41D4057B-4228-41DE-A57A-B6529B96FC38}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_reset_frame_size.html")]
    /// <summary>
    /// Command for resizing frames according to settings in visualElements
    /// </summary>
    public class ExecuteFrameResizeCommand : IStandardCommand
    {
        /// <summary>
        /// Batch command for resizing frames
        /// </summary>
        static readonly String[] BATCH_COMMAND = new String[] { @"visual", @"frameresize" };

		/// <summary>
		/// Retrieves the GUID of the category this command belongs to
		/// </summary>
		public Guid Category
		{
			get { return (VisualEditorCommandCategory.Guid); }
		}

		#region resource-based properties
		/// <summary>
		/// Retrieves the name of this command
		/// </summary>
		public String Name
		{
			get { return (Strings.FrameResize_Name); }
		}

		/// <summary>
		/// Retrieves the description of this command
		/// </summary>
		public String Description
		{
			get { return (Strings.FrameResize_Description); }
		}

		/// <summary>
		/// Retrieves the tool tip text for the resize frame command
		/// </summary>
		public String ToolTipText
		{
			get { return (Strings.FrameResize_Description); }
		}

		/// <summary>
		/// Retrieves the icon for this command
		/// </summary>
		public Icon SmallIcon
		{
			get { return (APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.VisualEditor.Resources.FrameResize.ico")); }
		}

		/// <summary>
		/// Retrieves the icon for this command
		/// </summary>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}
		#endregion resource-based properties

		/// <summary>
		/// Retrieves whether this command is enabled
		/// </summary>
		public Boolean Enabled
		{
			get 
            {
                VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
                // The command is enabled only if the editor itself reports that frame resizing is
                // allowed.
                return visualEditor == null ? false : visualEditor.IsFrameResizeCommandsEnabledState();
            }
		}

		/// <summary>
		/// Command for resizing frames
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

        /// <summary>
		/// Called after the command is successfully added to the User Interface
		/// </summary>
		public void AddedToUI()
		{

		}

		/// <summary>
		/// Retrieves the batch command arguments to <see cref="IExecutableCommand.ExecuteBatch"/>.
		/// </summary>
		/// <returns>
		/// batch command arguments
		/// </returns>
		public string[] CreateBatchArguments()
		{
            // The command takes no arguments.
            return new string[] { };
		}

		/// <summary>
		/// Executes this command with the given batch command arguments
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			// Execution looks only at a compound editor in front. A standalone VisualEditor counts
			// as enabled and visible, but running the command there does nothing.
			VisualEditor visualEditor = (VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront == null)
				? null : VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront.VisualEditor as VisualEditor;

			if (visualEditor != null)
				visualEditor.ExecuteFrameResizeCommand();
		}


		/// <summary>
		/// Retrieves whether this command is visible
		/// </summary>
		public Boolean IsVisible(Boolean bContextMenu)
		{
			return (VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList != null);
		}

        /// <summary>
        /// Called before the command is removed from the User Interface
        /// </summary>
        public void RemovedFromUI()
		{
		}
	}
    #endregion ExecuteFrameResizeCommand

    /// <summary>
	/// Stream to iterate the visual painting commands set in local repository
	/// </summary>
    public class PaintCommandStream : IEnumerable
	{	
		/// <summary>
		/// Enumerator class of repository commands
		/// </summary>
		private class CommandEnumerator : IEnumerator
		{
			/// <summary>
			/// The index starts before the first element, so Current is valid only after MoveNext
			/// has returned true.
			/// </summary>
			public CommandEnumerator(IVisualPaintCommand[] cmds)
			{
				m_arrCommands = cmds;
				m_iIndex = -1;
			}

			public void Reset()
			{
				m_iIndex = -1;
			}
			public object Current
			{
				get { return m_arrCommands[m_iIndex]; }
			}
			public bool MoveNext()
			{
				m_iIndex++;
				// Incrementing before the check means that once the end is reached, each further
				// MoveNext call keeps returning false.
				return m_iIndex < m_arrCommands.Length;
			}
			/// <summary>
			/// array of command strings
			/// </summary>
			private IVisualPaintCommand[] m_arrCommands;

			/// <summary>
			/// current index
			/// </summary>
			private int m_iIndex;

		} // class CommandEnumerator

		#region construction

		/// <summary>
		/// Starts with an empty array, so enumerating without any commands yields nothing.
		/// </summary>
		public PaintCommandStream()
			: this(new IVisualPaintCommand[] { })
		{
		}

		public PaintCommandStream(IVisualPaintCommand[] cmds)
		{
			m_Commands = cmds;
		}
		#endregion construction

		/// <summary>
		/// Returns the IEnumerator for this object.
		/// </summary>
		/// <returns>IEnumerator for this object</returns>
		public IEnumerator GetEnumerator()
		{
			// Each enumeration gets its own enumerator over the same array, so enumerations
			// running at the same time don't share a position.
			return new CommandEnumerator(m_Commands) ;
		}

		#region member variables

		/// <summary>
		/// Internal array with visual painting commands
		/// </summary>
		private IVisualPaintCommand[] m_Commands;

		#endregion member variables

	} // class PaintCommandStream


    /// <summary>
    /// Implementation of dif visual properties differ view
    /// </summary>
    [TypeGuid("{E272E32E-C9A1-456A-84F8-F3B60F944EFF}")]
    internal class VisualPropertiesDiffContentProvider : IDiffGenericSnippetProvider
    {


        #region IDiffGenericSnippetProvider member

        public IDiffGenericContentProviderBase Parent { get; set; }

        /// <summary>
        /// Accepting single differences is not supported, so visual properties are shown for
        /// comparison only.
        /// </summary>
        public bool AcceptSingle(_3S.ElreVia.ProjectCompare.IDiffGenericNodePair selection)
        {
            return false;
        }

        public bool CanAcceptSingle(_3S.ElreVia.ProjectCompare.IDiffGenericNodePair selection)
        {
            return false;
        }

        /// <summary>
        /// Called when the user has finished working with the tree control. Asks whether to commit if the tree is dirty.
        /// </summary>
        /// <param name="commit">Whether to do the commit. <c>false</c> if the user decides not to save the changes.</param>
        /// <param name="obj">The object to be changed.</param>
        public void Finish(IObject obj, bool commit)
        {

        }

        public _3S.ElreVia.ProjectCompare.IDiffGenericNode GetTree(IObject obj, _3S.ElreVia.ProjectCompare.IDiffGenericSnippetContext ctx)
        {
            VisualPropertyRootNode root = new VisualPropertyRootNode(Parent, Strings.VisualProperty, Icons.PropertiesSmall);
            IVisualPropertyGenericSnippetContext ctxVisProp = ctx as IVisualPropertyGenericSnippetContext;
            // If the context doesn't fit or has no meta object, the root is returned empty, so the
            // diff shows the category without any settings.
            if ((ctxVisProp == null) || (ctxVisProp.MetaObject == null))
                return root;            
            IVisualProperty6 vp = Utilities.GetVisualProperty(ctxVisProp.MetaObject);
            if(vp == null)            
                return root;
            // Each node pairs a displayed value with a setter that casts the value back to the
            // property's type. The value must therefore have exactly that type, or the cast
            // throws.
            root.AddChild(new SettingDiffNode(Parent, Strings.VisualProperty_UsageType, new VisualPropertyDiffNode(Parent, vp.UsageType, (IVisualProperty6 prop, Object value) => { prop.UsageType = (VisualUsageType)value; })));
            // The setter keeps the height captured from vp when this node was built, not the
            // target's current height. Only the width comes from the value.
            root.AddChild(new SettingDiffNode(Parent, Strings.VisualProperty_Width, new VisualPropertyDiffNode(Parent, vp.Size.Width, (IVisualProperty6 prop, Object value) => { prop.Size = new Size((Int32)value, vp.Size.Height); })));
            // The same applies in reverse here: the width is the one captured from vp.
            root.AddChild(new SettingDiffNode(Parent, Strings.VisualProperty_Height, new VisualPropertyDiffNode(Parent, vp.Size.Height, (IVisualProperty6 prop, Object value) => { prop.Size = new Size(vp.Size.Width, (Int32)value); })));
            root.AddChild(new SettingDiffNode(Parent, Strings.VisualProperty_VisuSizeMode, new VisualPropertyDiffNode(Parent, vp.VisuSizeMode, (IVisualProperty6 prop, Object value) => { prop.VisuSizeMode = (VisualVisuSizeMode)value; })));
            root.AddChild(new SettingDiffNode(Parent, Strings.VisualProperty_Internal, new VisualPropertyDiffNode(Parent, vp.Internal, (IVisualProperty6 prop, Object value) => { prop.Internal = (Boolean)value; })));
            root.AddChild(new SettingDiffNode(Parent, Strings.VisualProperty_DialogIsOpaque, new VisualPropertyDiffNode(Parent, vp.DialogIsOpaque, (IVisualProperty6 prop, Object value) => { prop.DialogIsOpaque = (Boolean)value; })));
            root.AddChild(new SettingDiffNode(Parent, Strings.VisualProperty_DialogIsOpaqueIsSet, new VisualPropertyDiffNode(Parent, vp.DialogIsOpaqueIsSet, (IVisualProperty6 prop, Object value) => { prop.DialogIsOpaqueIsSet = (Boolean)value; })));
            root.AddChild(new SettingDiffNode(Parent, Strings.VisualProperty_UseParentSize, new VisualPropertyDiffNode(Parent, vp.UseParentSizeProperties, (IVisualProperty6 prop, Object value) => { prop.UseParentSizeProperties = (Boolean)value; })));
            root.AddChild(new SettingDiffNode(Parent, Strings.VisualProperty_ToolboxCategory, new VisualPropertyDiffNode(Parent, vp.ToolboxCategory, (IVisualProperty6 prop, Object value) => { prop.ToolboxCategory = (String)value; })));
            root.AddChild(new SettingDiffNode(Parent, Strings.VisualProperty_ToolboxImageId, new VisualPropertyDiffNode(Parent, vp.ToolboxImageId, (IVisualProperty6 prop, Object value) => { prop.ToolboxImageId = (String)value; })));
            root.AddChild(new SettingDiffNode(Parent, Strings.VisualProperty_IsCustomCategory, new VisualPropertyDiffNode(Parent, vp.IsCustomCategory, (IVisualProperty6 prop, Object value) => { prop.IsCustomCategory = (Boolean)value; })));
            return root;
        }

        public bool IsDirty()
        {
            // Always false, so Finish is never asked to commit changes.
            return false;
        }


        #endregion
    }
    /// <summary>
	/// Root node of a Visual Properties node.
	/// </summary>
    internal sealed class VisualPropertyRootNode : CategoryDiffNode
    {
        /// <summary>
        /// CTor.
        /// </summary>
        /// <param name="provider">The reference provider.</param>
        /// <param name="text">The text shown in the GUI.</param>
        /// <param name="icon">The icon shown in the GUI.</param>
        internal VisualPropertyRootNode(_3S.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, String text, System.Drawing.Icon icon)
            : base(provider, text, icon)
        {
        }

        public override bool EqualsFlat(_3S.ElreVia.ProjectCompare.IDiffGenericNode other_)
        {
            // The root is a category only, so it always compares equal, and any differences come
            // from its child nodes.
            return true;
        }
    }
}
