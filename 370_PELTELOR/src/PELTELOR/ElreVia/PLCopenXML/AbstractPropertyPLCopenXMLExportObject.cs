/*
 * Base for property export objects: Property-typed leaves whose Children is null and which require
 * a parent object; the internal constructor only forwards parent, project handle and object GUID
 * to the shared base.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System;
namespace PELTELOR.ElreVia.PLCopenXML
{
	internal abstract class AbstractPropertyPLCopenXMLExportObject : AbstractPLCopenXMLExportObject
	{
		public override IPLCopenXMLExportObject[] Children
		{
			get
			{
				return null;
			}
		}

		public override PLCopenXMLObjectType Type
		{
			get
			{
				return PLCopenXMLObjectType.Property;
			}
		}

		public override bool RequiresParentObject
		{
			get
			{
				return true;
			}
		}

		internal AbstractPropertyPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid)
			: base(parent, nProjectHandle, objectGuid)
		{
		}
	}
}
