using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Label renderer of the repository's text columns; the search text to highlight is read
	/// through the delegate on every use.
	/// </summary>
	internal class MyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		internal Func<string> HighlightSubstringDelegate { get; private set; }

		public MyLabelTreeTableViewRenderer(Func<string> highlightSubstringDelegate)
			: base(false)
		{
			HighlightSubstringDelegate = highlightSubstringDelegate;
		}
	}
}
