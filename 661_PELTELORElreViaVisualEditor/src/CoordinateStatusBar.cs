/*
 * Status bar field showing the active visual editor's mouse position text, with a fixed width of
 * 240, a transparent background and no double-click command.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.VisualEditor
{
#pragma warning disable 612
	[TypeGuid("{2543EC53-3CA4-4036-8299-8294AAAA799C}")]
#pragma warning restore 612
	public class CoordinateStatusBar : ITextStatusField
	{
		public int Width
		{
			get { return 240; }
		}

		public ICommand DoubleClickCommand
		{
			get { return null; }
		}

		public Color BackColor
		{
			get { return Color.Transparent; }
		}

		public Color ForeColor
		{
			get { return SystemColors.ControlText; }
		}

		public bool Visible
		{
			get
			{
				// Shown only while the active view is a VisualEditor or a CompoundVisualEditor.
				if (APEnvironment.Engine.Frame != null && (APEnvironment.Engine.Frame.ActiveView is VisualEditor || APEnvironment.Engine.Frame.ActiveView is CompoundVisualEditor))
					return true;
				return false;
			}
		}

		public string Text
		{
			get
			{
				if (APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.ActiveView != null)
				{
					// A compound editor is unwrapped to its inner editor, which must cast to
					// VisualEditor. Any other view, or no frame, gives an empty string.
					if (APEnvironment.Engine.Frame.ActiveView is CompoundVisualEditor)
						return ((VisualEditor)((CompoundVisualEditor)APEnvironment.Engine.Frame.ActiveView).VisualEditor).MousePositionString;
					else if (APEnvironment.Engine.Frame.ActiveView is VisualEditor)
						return ((VisualEditor)APEnvironment.Engine.Frame.ActiveView).MousePositionString;
					else
						return string.Empty;
				}
				else
					return string.Empty;
			}
		}
	}
}
