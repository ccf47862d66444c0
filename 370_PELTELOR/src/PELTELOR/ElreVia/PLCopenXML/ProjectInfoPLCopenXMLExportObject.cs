/*
 * Export object for project information: a leaf of ProjectInformation type that needs no parent
 * object. It stores the project info object it is given, but its Export method writes nothing, so
 * this object adds no XML to the output.
 */
using PELTELOR.ElreVia.ProjectInfoObject;
using System;
using System.Xml;
namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class ProjectInfoPLCopenXMLExportObject : AbstractPLCopenXMLExportObject
	{
		private IProjectInfoObject _projectInfoObject;

		public override IPLCopenXMLExportObject[] Children
		{
			get
			{
				return null;
			}
		}

		public override bool RequiresParentObject
		{
			get
			{
				return false;
			}
		}

		public override PLCopenXMLObjectType Type
		{
			get
			{
				return PLCopenXMLObjectType.ProjectInformation;
			}
		}

		internal ProjectInfoPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IProjectInfoObject projectInfoObject)
			: base(parent, nProjectHandle, objectGuid)
		{
			_projectInfoObject = projectInfoObject;
		}

		internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
		{
		}
	}
}
