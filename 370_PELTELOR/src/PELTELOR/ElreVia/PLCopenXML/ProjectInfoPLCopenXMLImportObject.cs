/*
 * Imports the project-level information object from a PLCopenXML content header. Import first
 * makes sure the project has an object at the fixed project-info GUID, creating one and adding it
 * at the top level if it is missing. It then fetches that object for modification, copies in the
 * header's three auto-generation flags and every project-info property, and writes it back with
 * SetObject. It returns the fixed project-info GUID whatever parent GUID was passed. The node has
 * no XML root element and no children.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class ProjectInfoPLCopenXMLImportObject : AbstractPLCopenXMLImportObject
	{
		#region Members

		private PLCopenXMLContentHeader _contentHeader;

		#endregion

		#region Constructors

		internal ProjectInfoPLCopenXMLImportObject(PLCopenXMLContentHeader contentHeader)
			: base(null, null)
		{
			_contentHeader = contentHeader;
		}

		#endregion

		#region IPLCopenXMLImportObject Members

		public override IPLCopenXMLImportObject[] Children
		{
			get { return null; }
		}

		public override string Name
		{
			get { return "Project Information"; }
		}

		public override PLCopenXMLObjectType Type
		{
			get { return PLCopenXMLObjectType.ProjectInfo; }
		}

		protected override IObjectFactory ObjectFactory
		{
			get { return s_objectFactory; }
		}

		public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
		{
			IProjectInfoObject3 projectInfo = null;
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, Common.GUID_PROJECTINFOOBJECT) == false)
			{
				projectInfo = APEnvironment.CreateProjectInfoObject();
				Debug.Assert(projectInfo != null);
				APEnvironment.ObjectMgr.AddObject(nProjectHandle, Guid.Empty, Common.GUID_PROJECTINFOOBJECT,
					projectInfo, "Project Information", -1);
			}
			// Fetched for modification whether it already existed or was just added; the changes
			// below are handed back to the object manager by SetObject.
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, Common.GUID_PROJECTINFOOBJECT);
			Debug.Assert(metaObject != null);

			projectInfo = metaObject.Object as IProjectInfoObject3;
			Debug.Assert(projectInfo != null);
			// set content header infos
			if (_contentHeader != null)
			{
				projectInfo.GenerateLibraryInfoFunctions = _contentHeader.AutogenerateLibraryInfoFunctions;
				projectInfo.GenerateProjectInfoFunctions = _contentHeader.AutogenerateProjectInfoFunctions;
				projectInfo.GeneratePropertyAccessorFunctions = _contentHeader.AutogeneratePropertyAccessorFunctions;
				foreach (KeyValuePair<string, object> entry in _contentHeader.ProjectInfoProperties)
				{
					projectInfo.PutValue(entry.Key, entry.Value);
				}
			}
			APEnvironment.ObjectMgr.SetObject(metaObject, true, null);

			metaObject = null;

			return Common.GUID_PROJECTINFOOBJECT;
		}

		public override bool AcceptsParentObject(IObject obj)
		{
			// Only a null parent is accepted, which matches Import adding the object with
			// Guid.Empty as its parent.
			return obj == null;
		}

		#endregion

		#region Privates

		/// <summary>
		/// Resolved once, when the type is first initialized, from the fixed project-info factory
		/// GUID.
		/// </summary>
		private static IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(Common.GUID_PROJECTINFOOBJECT_FACTORY);
	
		#endregion
	}


}
