/*
 * Export object for a union data type. While bNotImplementedYet is true, which is its initial
 * value, CanBeExported returns false and Export only reports a not-supported warning. When the
 * flag is false, Export writes a Union element containing the signature's variables, attributes,
 * build property and comment.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.IecXchange
{
	internal class UnionIecXchangeExportObject : AbstractIecXchangeExportObject
	{
		// --------------------------------------------------------------------
		private readonly IDUTObject _dutObject;
		/// <summary>
		/// This flag gates both CanBeExported and Export, and it starts as true.
		/// </summary>
		internal bool bNotImplementedYet = true;
		// --------------------------------------------------------------------

		// --------------------------------------------------------------------
		internal UnionIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IDUTObject dutObject)
			: base(parent, node)
		{
			this._dutObject = dutObject;
		}
		// --------------------------------------------------------------------
		public override IecXchangeObjectType Type
		{
			get
			{ return IecXchangeObjectType.Union; }
		}
		// --------------------------------------------------------------------
		internal override bool CanBeExported(out string reason)
		{
			// The reason text is filled in even when the method returns true.
			reason = string.Format (Resources.ExportWarning_NotSupportedByNorm, "Unions", Name);
			return !bNotImplementedYet;
		}
		// --------------------------------------------------------------------
		internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
		{
			// The flag is set before any check, so unmarked or unsupported unions are not warned
			// about again in the command's post-export loop.
			HasBeenExported = true;
			if (!MarkedForExport)
			{ return; }

			if (bNotImplementedYet)
			{
				reporter.ReportWarning(ProjectHandle, ObjectGuid, string.Format (Resources.ExportWarning_NotSupportedByNorm, "Unions", Name));
				return;
			}

			// A signature is built from the meta object only when none is found and the object is
			// excluded from the build. Otherwise a missing signature is reported as an error.
			ISignature sig = AbstractIecXchangeExportObject.FindSignature(ObjectGuid);
			IBuildProperty pro = _dutObject.MetaObject.GetProperty ( AbstractIecXchangeExportObject.GUID_BUILDPROPERTY) as IBuildProperty;
			if (sig == null && AbstractIecXchangeExportObject.IsExcludedFromBuild(_dutObject.MetaObject))
			{ sig = AbstractIecXchangeExportObject.CreateSignature(_dutObject.MetaObject); }
			if (sig == null)
			{
				reporter.ReportError(ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
				return;
			}

			// The Union element is attached to the parent before it is filled.
			XElement structElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Union", new XAttribute ("name", Name));
			elem.Add(structElem);
			// get AllMembers including inherited ones
			LList<IVariable> sigVars = new LList<IVariable>();
			foreach (IVariable variable in sig.All)
			{
				// Members whose original name contains a double underscore, such as a__b, are left
				// out.
				if (!variable.OrgName.Contains("__"))
				{ sigVars.Add(variable); }
			}
			AbstractIecXchangeExportObject.ExportVariables(structElem, ProjectHandle, ObjectGuid, sigVars, reporter);
			AbstractIecXchangeExportObject.ExportAttributes(structElem, sig);
			AbstractIecXchangeExportObject.ExportBuildProperty(structElem, pro);
			// The documentation is written only when the signature has a non-empty comment.
			ISignature3 sig3 = sig as ISignature3;
			if (sig3 != null && !string.IsNullOrEmpty(sig3.Comment))
			{ AbstractIecXchangeExportObject.ExportDocumentation(structElem, sig3.Comment); }
		}
		// --------------------------------------------------------------------
	}
}
