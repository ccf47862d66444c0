/*
 * Smart tag that offers to declare a local variable. It supplies an icon and two labels, one for
 * declaring in the object itself and one for declaring in its parent, and leaves the rest to its
 * base class.
 */
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.AutoDeclare
{
	[DebuggerDisplay("{Text}")]
	internal sealed class DeclareVarLocalSmartTag : AbstractDeclareVarSmartTag, ISmartTag
	{
		internal DeclareVarLocalSmartTag(SmartTagCreationParameters creationParameters) :
			base(creationParameters)
		{ }

		public override Icon Icon { get { return Common.GetIcon("VarSmall"); } }

		protected override string DeclareInObjectText { get { return Strings.DeclareVarLocalSmartTagName; } }

		protected override string DeclareInParentObjectText { get { return Strings.DeclareVarLocalInParentSmartTagName; } }
	}
}
