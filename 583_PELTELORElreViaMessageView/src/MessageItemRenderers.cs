using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.MessageView
{
	/// <summary>
	/// Defines the renderer which stores the singleton for the MessageView icons.
	/// </summary>
	internal class MessageItemRendererWithIcon : IconLabelTreeTableViewRenderer
	{
		/// <summary>
		/// The shared instance of this renderer.
		/// </summary>
		internal static readonly MessageItemRendererWithIcon Singleton = new MessageItemRendererWithIcon();

		/// <summary>
		/// Shared renderer for the description column; the row's text colour comes from the message
		/// where it sets one.
		/// </summary>
		internal MessageItemRendererWithIcon() : base(false)
		{
		}

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			TreeTableView view = node == null ? null : node.View;
			MessageItem item = view == null ? null : view.GetModelNode(node) as MessageItem;
			IMessage2 message = item == null ? null : item.Message as IMessage2;

			// An empty FontColor falls back to the base colour; a new brush is made on each call.
			if(message != null && message.FontColor != System.Drawing.Color.Empty)
				return new System.Drawing.SolidBrush(message.FontColor);
			else
				return base.GetForeColorBrush(node, nColumnIndex);
		}
	}

	/// <summary>
	/// Implements the renderer for the column of the message view that contains the command/details button.
	/// </summary>
	internal class MessageItemDetailsRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// The shared instance of this renderer.
		/// </summary>
		internal static readonly MessageItemDetailsRenderer Singleton = new MessageItemDetailsRenderer();

		private static readonly StringFormat _centerFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

		/// <summary>
		/// Initializes the current instance.
		/// </summary>
		internal MessageItemDetailsRenderer() : base(false)
		{
		}

		/// <summary>
		/// Draws a cell of the details column.
		/// </summary>
		/// <param name="node">The node where the renderer is rendering this cell.</param>
		/// <param name="nColumnIndex">The index of the column in node where the renderer is rendering this cell.</param>
		/// <param name="g"><see cref="Graphics"/> object where to draw the cell.</param>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			try
			{
				// The button is drawn only for messages that provide a details handler; other
				// cells stay empty.
				MessageItem mi = node.View.GetModelNode(node) as MessageItem;
				if (mi == null)
					return;

				IMessage3 message = mi.Message as IMessage3;
				if (message == null || message.DetailsHandler == null)
					return;

				Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
				// Shrinking by one pixel on every side leaves a one-pixel margin, e.g. a 20 by 16
				// cell gives an 18 by 14 button.
				bounds.X++;
				bounds.Y++;
				bounds.Width -= 2;
				bounds.Height -= 2;

				ControlPaint.DrawButton(g, bounds, ButtonState.Flat);

				g.DrawString("...", node.View.Font, Brushes.Black, bounds, _centerFormat);
			}
			catch { }
		}
	}

	/// <summary>
	/// Defines the renderer which stores the singleton for the MessageView project, object and position columns.
	/// </summary>
	internal class MessageItemRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// The shared instance of this renderer.
		/// </summary>
		internal static readonly MessageItemRenderer Singleton = new MessageItemRenderer();

		internal MessageItemRenderer() : base(false)
		{
		}

		/// <summary>
		/// Same colour rule as the description column.
		/// </summary>
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			TreeTableView view = node == null ? null : node.View;
			MessageItem item = view == null ? null : view.GetModelNode(node) as MessageItem;
			IMessage2 message = item == null ? null : item.Message as IMessage2;

			if(message != null && message.FontColor != System.Drawing.Color.Empty)
				return new System.Drawing.SolidBrush(message.FontColor);
			else
				return base.GetForeColorBrush(node, nColumnIndex);
		}
	}
}
