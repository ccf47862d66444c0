/*
 * Base for view factories that build navigator tree controls: a derived class passes resource
 * names, docking and persistence settings, a filter string and a structured view GUID, and the
 * constructor turns the names into display text and icons. Create builds and configures a
 * navigator, wires it to the shared handlers in Common and remembers it through a WeakReference.
 * The factory also subscribes to the object manager's ObjectModified event and on each change
 * refreshes the affected nodes, and their collapsed ancestors, in every still-living view of that
 * project, dropping entries whose views have been collected.
 */
using System;
using System.Collections;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	public abstract class AbstractNavigatorFactory : IViewFactory
	{
		private const DockingPosition ALLOWED_DOCKING_POSITIONS = (DockingPosition)63;

		private readonly string _stName;
		private readonly string _stDescription;
		private readonly System.Drawing.Icon _smallIcon;
		private readonly System.Drawing.Icon _largeIcon;
		private readonly DockingPosition _defaultDockingPosition;
		private Guid _persistenceGuid;
		private readonly bool _bReadOnly;
		private readonly string _filter;
		private Guid _structuredViewGuid;

		/// <summary>
		/// Holds WeakReference entries so the factory does not keep closed views alive; both
		/// UpdateDecorations methods prune entries whose target has been collected.
		/// </summary>
		protected System.Collections.ArrayList _createdViews = new ArrayList();

		/// <summary>
		/// Derived classes should call this constructor.
		/// </summary>
		public AbstractNavigatorFactory(
			string stNameRes,
			string stDescriptionRes,
			string stSmallIconRes,
			string stLargeIconRes,
			DockingPosition defaultDockingPosition,
			Guid persistenceGuid,
			bool bReadOnly,
			string filter,
			Guid structuredViewGuid)
		{
			// Only the four resource names are checked; filter may be null, and FilterCallback
			// then treats it as "All".
			if (stNameRes == null)
				throw new ArgumentNullException("stNameRes");
			if (stDescriptionRes == null)
				throw new ArgumentNullException("stDescriptionRes");
			if (stSmallIconRes == null)
				throw new ArgumentNullException("stSmallIconRes");
			if (stLargeIconRes == null)
				throw new ArgumentNullException("stLargeIconRes");

			_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stNameRes);
			_stDescription = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stDescriptionRes);
			_smallIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractNavigatorFactory), stSmallIconRes);
			_largeIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractNavigatorFactory), stLargeIconRes);
			_defaultDockingPosition = defaultDockingPosition;
			_persistenceGuid = persistenceGuid;
			_bReadOnly = bReadOnly;
			_filter = filter;
			_structuredViewGuid = structuredViewGuid;

			// From here on every object modification in any project is routed through
			// OnObjectModified to UpdateDecorations.
			APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
		}

		/// <summary>
		/// Returns the <see cref="System.Drawing.Icon"/> to be used as rendered representation
		/// in tool boxes.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return _largeIcon; }
		}

		/// <summary>
		/// Returns a descriptive or further clarifying text.
		/// </summary>
		public string Description
		{
			get { return _stDescription; }
		}

		/// <summary>
		/// <see cref="IViewFactory.Create"/>
		/// </summary>
		public virtual IView Create()
		{
			INavigatorControl navigatorView = APEnvironment.CreateNavigatorControl(); 
			Debug.Assert(navigatorView != null);
			// Every node of the view is styled by Common.RenderingCallback, and this factory is
			// passed as the final argument.
			navigatorView.SetAppearance(_smallIcon, _largeIcon, _stName, 
				_defaultDockingPosition, ALLOWED_DOCKING_POSITIONS, 
				Common.RenderingCallback, this);
			navigatorView.PersistenceGuid = _persistenceGuid;
			navigatorView.ReadOnly = _bReadOnly;
			navigatorView.EnablePerformAction = true;
			navigatorView.ShowTools = true;
			navigatorView.SortAscending = true;
			navigatorView.SortByType = true;
			// Content is set before Refill so the first fill already uses the structured view and
			// FilterCallback, with the filter string handed to the callback as its data.
			navigatorView.SetContent(-1, _structuredViewGuid, Common.FilterCallback, _filter);
			navigatorView.Refill();

			// Handlers are attached after the initial Refill; each of them publishes the view's
			// selection to its project before doing anything else.
			navigatorView.PerformAction += Common.OnPerformAction;
			navigatorView.SelectionChanged += Common.OnSelectionChanged;
			navigatorView.FocusEnter += Common.OnFocusEnter;
			navigatorView.PopupContextMenu += Common.OnPopupContextMenu;

			// keep the reference to the created view
			_createdViews.Add(new WeakReference(navigatorView));

			return navigatorView;
		}

		/// <summary>
		/// Returns the name to be displayed and used for in tool boxes.
		/// </summary>
		public string Name
		{
			get { return _stName; }
		}

		/// <summary>
		/// Returns the <see cref="System.Drawing.Icon"/> to be used as rendered 
		/// image representation in tool boxes.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return _smallIcon; }
		}

		/// <summary>
		/// <see cref="IViewFactory.TypeGuid"/>
		/// </summary>
		public Guid TypeGuid
		{
			// Reads TypeGuidAttribute from the runtime type, that is the derived factory, without
			// inheriting it; a derived class that lacks the attribute makes the [0] index throw
			// IndexOutOfRangeException.
			get { return ((PELTELOR.ElreVia.Core.Components.TypeGuidAttribute)GetType().GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)[0]).Guid; }
		}

		/// <summary>
		/// Refreshes every node of each live navigator bound to the given project, using the object
		/// GUIDs of all its structured-view nodes.
		/// </summary>
		internal void UpdateDecorations(Core.IProject project)
		{
			Debug.Assert(project != null);

			// Iterating from the end lets RemoveAt drop dead references without skipping the entry
			// that follows.
			for (int i = _createdViews.Count - 1; i >= 0; --i)
			{
				INavigatorControl navigator = ((WeakReference)_createdViews[i]).Target as INavigatorControl;
				if (navigator != null && project.Handle == navigator.ProjectHandle)
				{
					Guid[] modifiedGuids = Array.ConvertAll(navigator.AllSVNodes, delegate (PELTELOR.ElreVia.Core.Objects.ISVNode svNode) { return svNode.ObjectGuid; });
					navigator.UpdateNodes(modifiedGuids);
				}
				else if (navigator == null)
				{
					// clean up yourself
					_createdViews.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// The supplied project handle can be negative, which means that the 
		/// primary project is used, if there is one.
		/// </summary>
		internal void UpdateDecorations(
			int nProjectHandle, params Guid[] objectGuids)
		{
			// If there is no primary project the handle stays negative, and only navigators whose
			// ProjectHandle equals that value are refreshed.
			if (nProjectHandle < 0)
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
					nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}

			for (int i = _createdViews.Count - 1; i >= 0; --i)
			{
				INavigatorControl navigator = ((WeakReference)_createdViews[i]).Target as INavigatorControl;
				if (navigator != null && navigator.ProjectHandle == nProjectHandle)
				{
					INavigatorControl3 nc3 = (navigator as INavigatorControl3);
					if (nc3 != null)
					{
						// For each modified object, walks up from the object itself through its
						// parents until an empty GUID or a missing object, refreshing each node
						// that is not expanded. Example: for C under B under A with only A
						// expanded, C and B are updated here, A is skipped, and the walk ends at
						// A's empty parent.
						foreach (Guid g in objectGuids)
						{
							Guid objGuid = g;
							while (objGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(
								nProjectHandle, objGuid))
							{
								if (!nc3.Expanded(objGuid))
								{
									navigator.UpdateNodes(new Guid[] { objGuid });
								}
								objGuid = APEnvironment.ObjectMgr.GetMetaObjectStub(
									nProjectHandle, objGuid).ParentObjectGuid;
							}
						}
					}
					
					// Refreshes the given objects themselves in every matching navigator,
					// including those that do not implement INavigatorControl3.
					navigator.UpdateNodes(objectGuids);
				}
				else if (navigator == null)
				{
					// clean up yourself
					_createdViews.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Forwards the event's project handle and its single object GUID, so one change refreshes
		/// that object and its collapsed ancestors.
		/// </summary>
		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			UpdateDecorations(e.ProjectHandle, e.ObjectGuid);
		}
	}
}
