/*
 * Rebuilds an ST implementation object from an IEC exchange element named ST, reading back the
 * text the exporter wrote.
 */
using System.Xml.Linq;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using ELREVIA.IecXchange;

namespace _3S.ElreVia.STObject.IecXchange
{
	[TypeGuid("{1A38C67C-976C-4819-8D6B-A5092E5AAA54}")]
	class BodyImporter : IIecXchangeBodyImporter
	{
		public bool CanImportBody(
			XElement element,
			IObject owningObject)
		{
			// Only the local name is compared, so an ST element in any namespace is accepted.
			return element.Name.LocalName == "ST";
		}

		public IImplementationObject ImportBody(
			XElement element,
			IObject owningObject,
			IIecXchangeReporter reporter)
		{
			var stImplObj = new STImplementationObject();
			// The owning object's id generator is attached before the text is filled in.
			stImplObj.TextDocument.SetUniqueIdGenerator(owningObject.UniqueIdGenerator);
			stImplObj.TextDocument.Text = element.Value;
			return stImplObj;
		}
	}
}
