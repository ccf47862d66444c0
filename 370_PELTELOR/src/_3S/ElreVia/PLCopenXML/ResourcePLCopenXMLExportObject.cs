using System;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.VarDeclObject;

using PELTELOR.ElreVia.Utilities;
using TaskConfig = PELTELOR.ElreVia.TaskConfig;

namespace _3S.ElreVia.PLCopenXML
{
	/// <summary>
	/// This class represents a resource export object
	/// </summary>
	internal class ResourcePLCopenXMLExportObject : AbstractPLCopenXMLExportObject
	{
		private IPLCopenXMLExportObject[] _children;
		private IApplicationObject _applicationObject;
		private bool _bChildApplication;

		/// <summary>
		/// Constructor for a resource export object
		/// </summary>
		/// <param name="parent">The parent export object</param>
		/// <param name="nProjectHandle">The handle of the project the object belongs to</param>
		/// <param name="objectGuid">The object guid of the object</param>
		/// <param name="applicationObject">The application object for this object</param>
		internal ResourcePLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IApplicationObject applicationObject)
			: base(parent, nProjectHandle, objectGuid)
		{
			// Stays null when no sub-object yields an export object, so Children is null rather
			// than an empty array and callers must check for null.
			LList<IPLCopenXMLExportObject> children = null;
			IObjectManager objectMgr = APEnvironment.ObjectMgr;
			IMetaObjectStub metaStub = objectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			// Task configuration children are flattened: the configuration itself is tried as a
			// child, and its tasks are added directly as children of this resource so Export can
			// find them by type.
			foreach (Guid guid in metaStub.SubObjectGuids)
			{
				IMetaObjectStub childStub = objectMgr.GetMetaObjectStub(metaStub.ProjectHandle, guid);


				// CreateObject returns null for object kinds that have no export representation;
				// those are skipped.
				IPLCopenXMLExportObject child = CreateObject(this, metaStub.ProjectHandle, guid);
				if (child != null)
				{
					if(children == null)
					{
						children = new LList<IPLCopenXMLExportObject>();
					}
					children.Add(child);
				}
                // Tasks are collected whether or not the task configuration itself produced an
                // export object.
                if (typeof(TaskConfig.ITaskConfigObject).IsAssignableFrom(childStub.ObjectType))
                {
                    foreach (Guid taskGuid in childStub.SubObjectGuids)
                    {
                        IPLCopenXMLExportObject taskChild = CreateObject(this, metaStub.ProjectHandle, taskGuid);
                        if (taskChild != null)
                        {
                            if (children == null)
                            {
                                children = new LList<IPLCopenXMLExportObject>();
                            }
                            children.Add(taskChild);
                        }
                    }
                }
            }

			// A resource whose parent is itself an application is a nested application and can
			// only be exported together with that parent.
			IMetaObjectStub parentStub = objectMgr.GetMetaObjectStub(nProjectHandle, metaStub.ParentObjectGuid);
			_bChildApplication = typeof(IApplicationObject).IsAssignableFrom(parentStub.ObjectType);
			_children = (children != null) ? children.ToArray() : null;
			_applicationObject = applicationObject;
		}

		#region IPLCopenXMLExportObject Members

		/// <summary>
		/// Gets the export objects's children
		/// </summary>
		/// <returns>The export object's children</returns>
		public override IPLCopenXMLExportObject[] Children
		{
			get { return _children; }
		}

		/// <summary>
		/// Gets the type of the export object
		/// </summary>
		public override PLCopenXMLObjectType Type
		{
			// The resource is reported as an Application, so a nested resource appears among its
			// parent's Application children.
			get { return PLCopenXMLObjectType.Application; }
		}

		/// <summary>
		/// Gets a value indicating whether the object can only be exported when its parent is exported.
		/// </summary>
		public override bool RequiresParentObject
		{
			get 
			{
				return _bChildApplication;
			}
		}

		#endregion
		
		#region AbstractPLCopenXMLExportObject Members

		/// <summary>
		/// Performes the export of this export object to the given writer
		/// </summary>
		/// <param name="writer">The xml-writer where the object is exported to</param>
		/// <param name="settings">The export settings</param>
		/// <param name="reporter">The export reporter; may be null</param>
		internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
		{
			// Child order matters: tasks, then global variable lists, then everything else inside
			// addData; the first two are written as plain resource content, the rest as vendor
			// data blocks.
			writer.WriteStartElement("resource");
			writer.WriteAttributeString("name", this.Name);

            // Tracks whether an addData element has been opened; each helper opens it on first use
            // so it is written at most once and closed once at the end.
            bool bWriteAddData = false;
			if (_children != null)
			{
				// write all tasks first
				foreach (AbstractPLCopenXMLExportObject child in _children)
				{
					// Unmarked tasks are left out entirely, not written as empty elements.
					if (child.Type == PLCopenXMLObjectType.Task)
					{
						if(child.MarkedForExport)
						{
							child.Export(writer, settings, reporter);
						}
					}
				}

				// write all existing global variable lists next
				foreach (AbstractPLCopenXMLExportObject child in _children)
				{
					if (child.Type == PLCopenXMLObjectType.GlobalVariableList)
					{
						if(child.MarkedForExport)
						{
							child.Export(writer, settings, reporter);
						}
					}
				}

                ExportChildrenEx(writer, "http://www.vendor.example/plcopenxml/datatype", PLCopenXMLObjectType.DataType, settings, reporter, ref bWriteAddData);
                ExportChildrenEx(writer, "http://www.vendor.example/plcopenxml/interface", PLCopenXMLObjectType.Interface, settings, reporter, ref bWriteAddData);
                ExportChildrenEx(writer, "http://www.vendor.example/plcopenxml/pou", PLCopenXMLObjectType.POU, settings, reporter, ref bWriteAddData);
                ExportChildrenEx(writer, "http://www.vendor.example/plcopenxml/application", PLCopenXMLObjectType.Application, settings, reporter, ref bWriteAddData);
                ExportChildrenEx(writer, "http://www.vendor.example/plcopenxml/union", PLCopenXMLObjectType.VariantDataType, settings, reporter, ref bWriteAddData);
                ExportChildrenEx(writer, "http://www.vendor.example/plcopenxml/libraries", PLCopenXMLObjectType.LibraryManager, settings, reporter, ref bWriteAddData);
                ExportChildrenEx(writer, "http://www.vendor.example/plcopenxml/customobject", PLCopenXMLObjectType.CustomerSpecificObject, settings, reporter, ref bWriteAddData);
            }
            // Build, object id and customer data are written even when there are no children,
            // still into the shared addData element.
            IBuildProperty buildProperty = this._applicationObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
            ExportBuildProperty(writer, buildProperty, ref bWriteAddData);
            if(settings.ExportFolderStructure)
            {
                ExportObjectId(writer, _applicationObject.MetaObject.ObjectGuid, ref bWriteAddData);
            }
            
            ExportCustomerAddData(writer, ref bWriteAddData, _applicationObject, PLCopenXMLObjectType.Application, reporter);
           
            // Only close addData if one of the helpers opened it; otherwise the resource end tag
            // would be written in its place.
            if(bWriteAddData)
            {
                writer.WriteEndElement(); // addData
            }
            writer.WriteEndElement(); // resource


        }

        #endregion
    }
}
