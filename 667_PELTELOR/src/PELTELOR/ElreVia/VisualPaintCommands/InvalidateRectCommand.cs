/*
 * Clears a stored rectangle to the background when painted and registers it as invalid when
 * invalidation is requested. The flags word is optional in the stream; the constructor decides
 * from the command length whether to read it. Flag bit 0x01 switches the clear to the
 * IVisualEditorRenderer2 overload with false.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{7CCAA450-ADB2-433C-A301-2BF2716F19BC}")]
	[StorageVersion("3.3.0.0")]
	public class InvalidateRectCommand : RectangleCommandBase, IVisualInvalidateCommand
	{
		#region Private/Protected Fields

		private uint _dwFlags;
		const uint NO_CLEAR_BACKGROUND = 0x01;

		#endregion Private/Protected Fields


		#region Constructors

		public InvalidateRectCommand() : base() {}

		public InvalidateRectCommand(ReadHelper rh) : base()
		{
			//	we have to take care about version changes. for V01 we have no flag field.
			int iStartIndexForVersionCheck = rh.ReadIndex;

			int left = rh.ReadShort();
			int top = rh.ReadShort();
			int right = rh.ReadShort();
			int bottom = rh.ReadShort();
			Rectangle = GetRectangle(left, top, right, bottom);

			int iCurrentIndexForVersionCheck = rh.ReadIndex;

			// The flags are read only when CommandLen is at least the bytes just consumed plus 4
			// plus 8; otherwise _dwFlags stays 0 and Execute takes the plain clear.
			if((rh.CommandLen >= (iCurrentIndexForVersionCheck - iStartIndexForVersionCheck + 4 + 8)))
			{
				_dwFlags = rh.ReadDWord();
			}
		}

		#endregion Constructors




		#region Pubic Methods

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			if((_dwFlags & NO_CLEAR_BACKGROUND) == 0)
				rend.ClearToBackground(Rectangle);
			else
			{
				(rend as PELTELOR.ElreVia.VisualEditor.IVisualEditorRenderer2).ClearToBackground(Rectangle, false);
			}
		}

		/// <summary>
		/// Called separately from Execute and adds the rectangle to the invalid area whatever the
		/// flags are.
		/// </summary>
		public void ExecuteInvalidate(IVisualEditorRenderer rend)
		{
			rend.AddInvalidRect(Rectangle);
		}

		public override string ToString()
		{
			return "InvalidateRectCommand:\n\t" + base.ToString();
		}

		#endregion Public Methods

	};
}
