/*
 * Fill color editor that pairs a named-color picker with a transparency control. The transparency
 * control is always initialized with rectAlpha, a cached copy of its own bounds, which is
 * refreshed after construction and whenever its size changes. SetSelectedNamedColor first selects
 * the color in the picker, then passes that color's alpha to the transparency control through
 * SetTranspColor.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem.Trace.Common;


namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
	public partial class FIllColorSetting : UserControl
	{
		#region Member Variables
		
		/// <summary>
		/// Copy of colorAlphaControl's bounds in this control's coordinates, passed to every
		/// Initialize call; it goes stale if the bounds change without UpdateRectAlpha running.
		/// </summary>
		private Rectangle rectAlpha;
		
		#endregion
		
		public FIllColorSetting()
		{
			
			this.InitializeComponent();
			// Must follow InitializeComponent, because the bounds it copies come from the
			// resources applied there.
			this.UpdateRectAlpha();
		}
		
		#region public member functions
		
		/// <summary>
		/// Two Initialize calls run: first with an alpha one step away (A=0 gives 1, A=200 gives
		/// 199), then with the exact alpha, so the control always ends at color.A.
		/// </summary>
		public void SetTranspColor(Color color)
		{
			// correction to enable direct select of transparency equalt to 0
			if (color.A > 0) 
			{
				colorAlphaControl.Initialize(rectAlpha, Convert.ToInt32(color.A-1), color);
			}
			else
			{
				colorAlphaControl.Initialize(rectAlpha, Convert.ToInt32(color.A+1), color);
			}
			colorAlphaControl.Initialize(rectAlpha, Convert.ToInt32(color.A), color);
		}
		
		public void SetSelectedNamedColor(INamedStyleColor color, int iColor)
		{
			this.styleColorSelectionControl.SetSelectedNamedColor(color, iColor);
			// The alpha is taken from the picker's SelectedNamedColor after selection, not from
			// the argument, so the transparency shown matches what the picker holds.
			this.SetTranspColor(this.styleColorSelectionControl.SelectedNamedColor.OriginalColor);
		}
		
		#endregion
		
		#region private member functions
		
		private void UpdateRectAlpha()
		{
			this.rectAlpha = new Rectangle( this.colorAlphaControl.Bounds.Left, 
			                               this.colorAlphaControl.Bounds.Top, 
			                               this.colorAlphaControl.Bounds.Width,
			                               this.colorAlphaControl.Bounds.Height );
		}
		
		#endregion
		
		#region event handlers
		
		void OnColorAlphaSizeChanged(object sender, EventArgs e)
		{
			this.UpdateRectAlpha();
		}
		
		void OnColorAlphaLocationChanged(object sender, EventArgs e)
		{
			this.UpdateRectAlpha();
		}
		
		#endregion
		
	}
}
