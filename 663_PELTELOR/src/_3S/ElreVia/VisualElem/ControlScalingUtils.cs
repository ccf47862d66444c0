/*
 * Tracks a control's size plus a margin on each side and scales that size by a factor.
 * NotifyScaling sets the factor and recomputes the result, and UpdateInitialSize replaces the base
 * size while keeping the last factor.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
	internal class ControlScalingUtils
	{
		internal ControlScalingUtils(Control control)
			: this(control, 0) {}

		internal ControlScalingUtils(Control control, int margin)
		{
			Debug.Assert(control != null, "control != null");
			// The margin is doubled to cover both sides. A 100x50 control with margin 5 gives an
			// initial size of 110x60 and MarginAsLocation (5,5).
			_margin = new Size(2 * margin, 2 * margin);
			_resultingSize = _initialSize = control.Size + _margin;
		}

		/// <summary>
		/// Width, Height of Component.
		/// </summary>
		internal Size InitialSize
		{
			get { return _initialSize; }
		}

		internal Size ResultingSize
		{
			get { return _resultingSize; }
		}

		internal Size ResultingSizeWithoutMargin
		{
			get { return _resultingSize - _margin; }
		}

		internal Point MarginAsLocation
		{
			get { return new Point(_margin.Width / 2, _margin.Height / 2); }
		}

		internal void NotifyScaling(SizeF factor)
		{
			_factor = factor;
			// With factor 1.5 the 110x60 example becomes 165x90, and ResultingSizeWithoutMargin
			// becomes 155x80. Math.Round rounds midpoints to even.
			_resultingSize.Width = (int)Math.Round(_initialSize.Width * factor.Width);
			_resultingSize.Height = (int)Math.Round(_initialSize.Height * factor.Height);
		}

		internal void UpdateInitialSize(Size newInitialSize)
		{
			// The new size is used as given, with no margin added. Until NotifyScaling has run,
			// the factor is zero and the result is 0x0.
			_initialSize = newInitialSize;
			_resultingSize.Width = (int)Math.Round(_initialSize.Width * _factor.Width);
			_resultingSize.Height = (int)Math.Round(_initialSize.Height * _factor.Height);
		}

		private Size _initialSize;
		private Size _resultingSize;
		private Size _margin;
		private SizeF _factor;
	}
}
