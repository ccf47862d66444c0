/*
 * Finds visualization and trace objects through the object manager on behalf of one requesting
 * object in one project. The constructor stores that project handle and object guid, and every
 * collect method works from them. Application items come from walking up the requesting object's
 * ancestors. Pool items are parentless visualizations from the own project or from every other
 * open project. Trace items come from scanning the own project for traces placed directly under an
 * application. An empty object guid makes the application and trace collections return empty
 * arrays.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualObject;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Summary description for VisualizationCollector.
	/// </summary>
	public class VisualizationCollector
	{
	    private int  _iProjHandle;
        private Guid _gdReqObj;

		public VisualizationCollector(int nProjHandle, Guid gdRequestingObject)
		{
			_iProjHandle = nProjHandle;
		    _gdReqObj    = gdRequestingObject;
		}

		/// <summary>
		/// Collects all application-visualization-objects
		/// </summary>
		public VisualizationInputAssistantItem[] CollectApplicationItems()
		{
			ArrayList alAppVisus = new ArrayList();
	
		    // Without a requesting object there is no parent chain to walk.
		    if (_gdReqObj == Guid.Empty)
		        return new VisualizationInputAssistantItem[0];

            IMetaObjectStub moParent = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjHandle, this._gdReqObj);
            // Qualified names of all found visualizations are built relative to this first parent,
            // however far up the walk they were found.
            Guid firstParent = moParent.ParentObjectGuid;
           
            // collect all visulizattions of application
            while (moParent.ParentObjectGuid != Guid.Empty)
			{
                moParent = APEnvironment.ObjectMgr.GetMetaObjectStub(moParent.ProjectHandle, moParent.ParentObjectGuid);

                foreach (Guid childGuid in moParent.SubObjectGuids)
                {
                    IMetaObjectStub childObj = APEnvironment.ObjectMgr.GetMetaObjectStub(moParent.ProjectHandle, childGuid);
                    if (typeof(IVisualObject).IsAssignableFrom(childObj.ObjectType))
                        alAppVisus.Add(new VisualizationInputAssistantItem(childObj.Name, Common.GetQualifiedName(childObj, moParent.ProjectHandle, firstParent), childObj));
                }
			}

			VisualizationInputAssistantItem[] allAppVisus = new VisualizationInputAssistantItem[alAppVisus.Count];
			alAppVisus.CopyTo(allAppVisus);

		    return allAppVisus;
		}

		public VisualizationInputAssistantItem[] CollectProjectPoolItems()
		{
		    return CollectPoolItems(_iProjHandle, this.SearchingAppGuid);
		}

		public VisualizationInputAssistantItem[] CollectLibraryPoolItems()
		{
			ArrayList alVisus = new ArrayList();
            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                // The requesting project is skipped, so only the pools of the other open projects
                // count as library items.
                if (proj.Handle != this._iProjHandle)
                {
                    alVisus.AddRange(CollectPoolItems(proj.Handle, this.SearchingAppGuid));
                }
            }

			VisualizationInputAssistantItem[] ret = new VisualizationInputAssistantItem[alVisus.Count];
			alVisus.CopyTo(ret);
			return ret;
		}

        private Guid SearchingAppGuid
        {
            get
            {
                // The parent of the requesting object serves as the application context for
                // qualified names, and with no requesting object it is Guid.Empty.
                if (this._gdReqObj == Guid.Empty)
                    return Guid.Empty;
                else 
                    return APEnvironment.ObjectMgr.GetMetaObjectStub(this._iProjHandle, this._gdReqObj).ParentObjectGuid;
            }
        }

		private VisualizationInputAssistantItem[] CollectPoolItems(int nProjectHandle, Guid gdSearchingApp)
		{
			ArrayList alPoolVisus = new ArrayList();

			foreach (Guid childGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub childObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, childGuid);
				// Keeps only parentless visualizations that are not hidden internal ones. The
				// qualified name is computed with the requesting project's handle even when
				// another project is being scanned.
				if (!Utilities.IsHiddenInternalVisualization(childObj)
					&& Guid.Empty == childObj.ParentObjectGuid
					&& typeof(IVisualObject).IsAssignableFrom(childObj.ObjectType))
					alPoolVisus.Add(new VisualizationInputAssistantItem(childObj.Name, Common.GetQualifiedName(childObj, this._iProjHandle, gdSearchingApp), childObj));
			}

			VisualizationInputAssistantItem[] arr = new VisualizationInputAssistantItem[alPoolVisus.Count];
			alPoolVisus.CopyTo(arr);
			return arr;
		}

		public static string GetTracePath(int iProjectHandle, System.Guid gdTrace, int iProjectHandleApp, System.Guid gdApp)
		{
			IMetaObjectStub mosTrace = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdTrace);
			if (!typeof(ITraceObject).IsAssignableFrom(mosTrace.ObjectType))
				throw new ArgumentException("Object identification does not point to a trace");
			IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandleApp, gdApp);
			if (!typeof(IApplicationObject).IsAssignableFrom(mosApp.ObjectType))
				throw new ArgumentException("Object identification does not point to a trace");

			return GetFullTracename(mosTrace, mosApp);
		}

		public static string GetFullTracename(IMetaObjectStub mosTrace, IMetaObjectStub mosApp)
		{
			if (mosTrace == null)
				throw new ArgumentNullException("mosTrace");
			if (!typeof(ITraceObject).IsAssignableFrom(mosTrace.ObjectType))
				throw new ArgumentException("mosTrace");

			if (mosApp == null)
				throw new ArgumentNullException("mosApp");
			if (!typeof(IApplicationObject).IsAssignableFrom(mosApp.ObjectType))
				throw new ArgumentException("mosApp");

			// The walk starts at the application, not at the trace, so the path is made of the
			// trace's own name plus the application's ancestry.
			IMetaObjectStub currentObject = mosApp;
			string stTraceName = mosTrace.Name;
			while(true)
			{
				// Only device and application objects add a segment, and any other ancestor is
				// passed over. Example: trace T under application App under device Dev gives
				// App.T, then Dev.App.T, and the walk stops because Dev has no parent.
				if  (typeof(IDeviceObject).IsAssignableFrom(currentObject.ObjectType) 
					|| typeof(IApplicationObject).IsAssignableFrom(currentObject.ObjectType))
					stTraceName = currentObject.Name + "." + stTraceName;
			
				if (currentObject.ParentObjectGuid == Guid.Empty)
					break;
				currentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(currentObject.ProjectHandle, currentObject.ParentObjectGuid);
			}
			return stTraceName;
		}

		/// <summary>
		/// Collects all traces of the current application
		/// </summary>
		public TraceInputAssistantItem[] CollectTraceItems()
		{
			ArrayList alTraces = new ArrayList();

			// The requesting object is only checked for being empty, and the scan below is not
			// limited to its application.
			if (_gdReqObj == Guid.Empty) 
				return new TraceInputAssistantItem[0];

            foreach (Guid childGuid in APEnvironment.ObjectMgr.GetAllObjects(this._iProjHandle))
            {
                IMetaObjectStub childObj = APEnvironment.ObjectMgr.GetMetaObjectStub(this._iProjHandle, childGuid);
                if (childObj.ParentObjectGuid != Guid.Empty)
                {
                    IMetaObjectStub parentObj = APEnvironment.ObjectMgr.GetMetaObjectStub(this._iProjHandle, childObj.ParentObjectGuid);

                    // A trace counts only if its direct parent is an application object, so traces
                    // placed deeper are skipped.
                    if (typeof(ITraceObject).IsAssignableFrom(childObj.ObjectType)
                        && typeof(IApplicationObject).IsAssignableFrom(parentObj.ObjectType))
                    {
                        alTraces.Add(new TraceInputAssistantItem(childObj.Name, GetFullTracename(childObj, parentObj), childObj));
                    }
                }
            }

			TraceInputAssistantItem[] allTraces = new TraceInputAssistantItem[alTraces.Count];
			alTraces.CopyTo(allTraces);
			return allTraces;
		}
}
}
