/*
 * Base of the status field customizations: it carries the Guid of the original status field, and
 * each getter mirrors one IStatusField property (ForeColor, BackColor, Width, Visible,
 * DoubleClickCommand) while receiving the original field. The icon, owner-drawn, progress and text
 * variants extend it in the same way.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ICustomizedStatusField
	{
		Guid OriginalStatusFieldGuid { get; }
		Color GetForeColor (IStatusField originalStatusField);
		Color GetBackColor (IStatusField originalStatusField);
		int GetWidth (IStatusField originalStatusField);
		bool IsVisible (IStatusField originalStatusField);
		ICommand GetDoubleClickCommand (IStatusField originalStatusField);
	}
}
