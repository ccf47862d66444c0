/*
 * Records a toggle of a network's out-comment state so it can be undone and redone. Undo toggles
 * the network held as old, and Redo toggles the one held as new. Each fetches the editor's
 * implementation object anew and does nothing when none is returned. Both return null.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia;

using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	internal class NetworkToggleCommentAction : AbstractAction
	{
		private PELTELOR.ElreVia.Safety.NWLObject.INetwork _inwNew;
		private PELTELOR.ElreVia.Safety.NWLObject.INetwork _inwOld;

		public NetworkToggleCommentAction(NWLEditor editor, int iIndexNW, PELTELOR.ElreVia.Safety.NWLObject.INetwork inwNew, PELTELOR.ElreVia.Safety.NWLObject.INetwork inwOld)
			: base(editor, iIndexNW)
		{
			_inwNew = inwNew;
			_inwOld = inwOld;
		}

		/// <summary>
		/// The action's description is always an empty string.
		/// </summary>
		public override string Description
		{
			get
			{
				string stDescription = string.Empty;

				return stDescription;
			}
		}

		public override object Undo()
		{
			ISafetyNWLImplementationObject implObject = Editor.GetImplementationObject(false);

			// Undo also skips the toggle when no old network was given, while Redo passes the new
			// network on unchecked.
			if (implObject != null && _inwOld != null)
			{
				Editor.ToggleDeclarationOutCommentState(implObject, _inwOld);
			}

			return null;
		}

		public override object Redo()
		{
			ISafetyNWLImplementationObject implObject = Editor.GetImplementationObject(false);

			if (implObject != null)
			{
				Editor.ToggleDeclarationOutCommentState(implObject, _inwNew);
			}

			return null;
		}

		public override void InvalidateLanguage(PELTELOR.ElreVia.Safety.NWLObject.INetworkWithIL inwil)
		{
		}
	}
}
