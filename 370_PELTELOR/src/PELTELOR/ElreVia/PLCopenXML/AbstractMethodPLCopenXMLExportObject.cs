/*
 * Base for method export objects: it marks them as Method-typed leaves that have no children and
 * must sit under a parent object, and passes the constructor arguments straight to the shared
 * export base.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System;
namespace PELTELOR.ElreVia.PLCopenXML
{
	internal abstract class AbstractMethodPLCopenXMLExportObject : AbstractPLCopenXMLExportObject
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
				return PLCopenXMLObjectType.Method;
			}
		}

		public override bool RequiresParentObject
		{
			get
			{
				return true;
			}
		}

		protected AbstractMethodPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid)
			: base(parent, nProjectHandle, objectGuid)
		{
		}
	}
}
