/*
 * Draws and measures the object-node cell of a navigator tree table: an optional checkbox,
 * decorating icons, the object icon, and the label with an optional search highlight and an
 * underline for compile messages. While the node is hovered, action buttons also appear at the
 * right edge. GetCellAreas is the one layout routine, and DrawCell and GetEditableArea both take
 * their rectangles from it, so drawn parts and edit areas stay in step. GetPreferredWidth sums the
 * same parts separately. An optional external renderer can adjust the width and editable area or
 * take over drawing entirely.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.UtilitiesContrib;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.NavigatorControl
{
	class ObjectNodeRenderer : ITreeTableViewRenderer3
	{
		/// <summary>
		/// Returns the current search text to highlight. Only the first constructor sets it, so
		/// with an external renderer no highlight is drawn.
		/// </summary>
		private readonly Func<string> _highlightSubstringDelegate;
		/// <summary>
		/// Optional hook that can change the width, change the editable area or replace drawing. It
		/// is null when the first constructor is used.
		/// </summary>
		private readonly INavigatorControlObjectNodeRenderer _externalRenderer;
		private readonly object _renderingCallbackData;
		/// <summary>
		/// Supplies the Hovered state, which decides whether action buttons get space and are
		/// drawn.
		/// </summary>
		private readonly IHoveredNodeTracker _hoveredNodeTracker;

		private const string RENDERER_TYPE = "ObjectNode";

		/// <summary>
		/// Used when the built-in drawing is wanted together with search highlighting.
		/// </summary>
		internal ObjectNodeRenderer(Func<string> highlightSubstringDelegate, IHoveredNodeTracker hoveredNodeTracker)
		{
			this._highlightSubstringDelegate = highlightSubstringDelegate;
			this._hoveredNodeTracker = hoveredNodeTracker;
		}

		/// <summary>
		/// Used when a client renderer takes part; the callback data is handed back unchanged on
		/// each of its calls.
		/// </summary>
		internal ObjectNodeRenderer(INavigatorControlObjectNodeRenderer externalRenderer, object renderingCallbackData,
			IHoveredNodeTracker hoveredNodeTracker)
		{
			this._externalRenderer = externalRenderer;
			this._renderingCallbackData = renderingCallbackData;
			this._hoveredNodeTracker = hoveredNodeTracker;
		}

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) throw new ArgumentNullException("node");
			if (g == null) throw new ArgumentNullException("g");
			// The view is cast to Control to reach its Font, which the text measurement needs.
			Control view = (Control)node.View;
			if (view == null) throw new ArgumentException("The node is not associated with a view.", "node");
			
			INavigatorControlObjectNodeData objectNodeData = node.CellValues[nColumnIndex] as INavigatorControlObjectNodeData;

			// Example: a 16-pixel icon, a 60-pixel label and two 16-pixel action buttons give 16 +
			// 4 = 20, then + 60 = 80, + 4 = 84, + 32 = 116 and + 4 = 120. The 4 after the icon is
			// added even when there is no icon.
			int iNaturalWidth = (objectNodeData.Icon != null ? objectNodeData.Icon.Width : 0) + 4;
			// Measured in the node's own font style, since bold or italic text is wider; the
			// temporary font is disposed right after.
			using (Font font = new Font(view.Font, objectNodeData.FontStyle))
			{
				iNaturalWidth += TextRenderer.MeasureText(objectNodeData.Text, font).Width;
			}
			if (objectNodeData.DecoratingIcons != null)
				foreach (Icon icon in objectNodeData.DecoratingIcons)
					if (icon != null)
						iNaturalWidth += icon.Width;
			if (objectNodeData.Checkable)
				iNaturalWidth += IMAGE_CHECKED.Width;
			// Unlike GetCellAreas, which reserves button space only while hovered, this always
			// counts the buttons. The trailing 4 is added only if at least one button icon is
			// non-null.
			if (objectNodeData.ActionButtonIcons != null)
			{
				iNaturalWidth += 4;
				bool bAnyButtonSpaceReserved = false;
				foreach (Icon icon in objectNodeData.ActionButtonIcons)
				{
					if (icon == null)
						continue;
					iNaturalWidth += icon.Width;
					bAnyButtonSpaceReserved = true;
				}
				if (bAnyButtonSpaceReserved)
					iNaturalWidth += 4;
			}

			// The external renderer receives the computed width, and its return value replaces it.
			if (_externalRenderer != null)
				iNaturalWidth = _externalRenderer.GetPreferredWidth(g, objectNodeData, iNaturalWidth, _renderingCallbackData);

			return iNaturalWidth;
		}

		/// <summary>
		/// Lays out cell 0 left to right by shrinking a working rectangle as each part is placed:
		/// checkbox, decorating icons, then the object icon plus a 6-pixel gap; what remains is the
		/// text. A part that no longer fits gets Rectangle.Empty. Each part is centred vertically
		/// by (height - partHeight) / 2.
		/// </summary>
		public static void GetCellAreas(TreeTableViewNode node, IHoveredNodeTracker hoveredNodeTracker,
			bool verticalScrollBarIsVisible, out Rectangle rectCheck, out Rectangle[] rectsDecoratingIcons, out Rectangle rectIcon,
			out Rectangle rectText, out Rectangle rectEditableArea, out Rectangle[] rectsActionButtons)
		{
			INavigatorControlObjectNodeData objectNodeData = node.CellValues[0] as INavigatorControlObjectNodeData;

			Rectangle rect = node.GetBounds(0, CellBoundsPortion.ContentsWithPadding);
			if (objectNodeData.Checkable)
			{
				if (rect.Width >= IMAGE_CHECKED.Width) // check space available
				{
					rectCheck = new Rectangle(rect.Left, rect.Top + (rect.Height - IMAGE_CHECKED.Height) / 2, IMAGE_CHECKED.Width, IMAGE_CHECKED.Height);
					// for icon
					rect.X += IMAGE_CHECKED.Width;
					rect.Width -= IMAGE_CHECKED.Width;
				}
				else
					rectCheck = Rectangle.Empty;
			}
			else
				rectCheck = Rectangle.Empty;
            // The result array always has the same length as DecoratingIcons, so DrawCell can
            // index both with the same i.
            if (objectNodeData.DecoratingIcons != null)
            {
                rectsDecoratingIcons = new Rectangle[objectNodeData.DecoratingIcons.Length];
                for (int i = 0; i < objectNodeData.DecoratingIcons.Length; i++)
                {
                    if (objectNodeData.DecoratingIcons[i] != null && rect.Width > objectNodeData.DecoratingIcons[i].Width)
                    {
                        rectsDecoratingIcons[i] = new Rectangle(rect.Left, rect.Top + (rect.Height - objectNodeData.DecoratingIcons[i].Height) / 2,
                            objectNodeData.DecoratingIcons[i].Width, objectNodeData.DecoratingIcons[i].Height);
                        // for icon
                        rect.X += objectNodeData.DecoratingIcons[i].Width;
                        rect.Width -= objectNodeData.DecoratingIcons[i].Width;
                    }
                    else
                        rectsDecoratingIcons[i] = Rectangle.Empty;
                }
            }
            else
                rectsDecoratingIcons = new Rectangle[0];
			if (objectNodeData.Icon != null && rect.Width >= objectNodeData.Icon.Width)	// check space available
			{
				rectIcon = new Rectangle(rect.Left, rect.Top + (rect.Height - objectNodeData.Icon.Height) / 2,
					objectNodeData.Icon.Width, objectNodeData.Icon.Height);
				// for text
				rect.X += objectNodeData.Icon.Width + 6;
				rect.Width -= objectNodeData.Icon.Width + 6;
			}
			else
				rectIcon = Rectangle.Empty;

			// Buttons are placed only while the node is hovered. Otherwise the text keeps the full
			// remaining width and an empty array is returned.
			NavigatorControlObjectNodeState nodeState = GetObjectNodeState(node, hoveredNodeTracker);
			if ((nodeState & NavigatorControlObjectNodeState.Hovered) != 0 && objectNodeData.ActionButtonIcons != null)
			{
				// reserve space for buttons

				int rightMostX = ((Control)node.View).Width;	// Right edge of node is not always right edge of column ...
				if (verticalScrollBarIsVisible) rightMostX -= SystemInformation.VerticalScrollBarWidth;

				// The text area is first cut so it ends at the visible client edge: the view
				// width, minus the scroll bar width when the scroll bar is shown. Buttons then
				// line up with what the user can see.
				if (rect.Right > rightMostX)	// as far a possible
					rect.Width -= (rect.Right - rightMostX);

				bool bAnyButtonSpaceReserved = false;
				rectsActionButtons = new Rectangle[objectNodeData.ActionButtonIcons.Length];
				// Buttons are placed from last to first, each taking the rightmost free strip.
				// Example: a text area at X=22 with Width=178 and two 16-pixel buttons puts button
				// 1 at X=184 and button 0 at X=168. That leaves a width of 146, then 142 after the
				// 4-pixel gap.
				for (int i = objectNodeData.ActionButtonIcons.Length - 1; i >= 0; i--)
				{
					if (objectNodeData.ActionButtonIcons[i] != null && rect.Width >= objectNodeData.ActionButtonIcons[i].Width)
					{
						rectsActionButtons[i] = new Rectangle(rect.Left + rect.Width - objectNodeData.ActionButtonIcons[i].Width,
							rect.Top + (rect.Height - objectNodeData.ActionButtonIcons[i].Height) / 2, objectNodeData.ActionButtonIcons[i].Width,
							objectNodeData.ActionButtonIcons[i].Height);
						// for text
						rect.Width -= objectNodeData.ActionButtonIcons[i].Width;
						bAnyButtonSpaceReserved = true;
					}
					else
						rectsActionButtons[i] = Rectangle.Empty;
				}
				if (bAnyButtonSpaceReserved)
					rect.Width -= 4;
			}
			else
				rectsActionButtons = new Rectangle[0];

			// The editable area is the text area extended 3 pixels to the left; in the example
			// above that gives X=19 and Width=145. When no width is left, both areas come back
			// empty.
			if (rect.Width > 0)
			{
				rectEditableArea = rect;
				rectEditableArea.X -= 3;
				rectEditableArea.Width += 3;
				rectText = rect;
			}
			else
			{
				rectEditableArea = Rectangle.Empty;
				rectText = Rectangle.Empty;
			}
		}

		/// <summary>
		/// True only when the view's parent is a navigator control of this type that reports its
		/// vertical scroll bar as shown. Any null along the chain gives false.
		/// </summary>
		private bool IsVerticalScrollBarVisible(TreeTableViewNode node)
		{
			var isVerticalScrollBarApplicableNavigatorControl = (node?.View?.Parent) as _3S.ElreVia.NavigatorControl.NavigatorControl;
			return isVerticalScrollBarApplicableNavigatorControl?.IsVerticalScrollBarVisible() == true;
		}

		/// <summary>
		/// Starts from the editable area computed by GetCellAreas. An external renderer receives
		/// the cell bounds, the state, the data and that default, and its answer is used instead.
		/// </summary>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			Rectangle rect;
			GetCellAreas(node, this._hoveredNodeTracker, IsVerticalScrollBarVisible(node), out _, out _, out _, out _, out rect, out _);
			if (this._externalRenderer != null)
				rect = this._externalRenderer.GetEditableArea(g, node.GetBounds(nColumnIndex, CellBoundsPortion.ContentsWithPadding), ObjectNodeRenderer.GetObjectNodeState(node, this._hoveredNodeTracker), node.CellValues[nColumnIndex] as INavigatorControlObjectNodeData, rect, this._renderingCallbackData);
			return rect;
		}

		private static readonly StringFormat STRING_FORMAT;
		static ObjectNodeRenderer()
		{
			// clone generic string format to avoid that changes are inherited from other controls
			STRING_FORMAT = new StringFormat(StringFormat.GenericDefault);
			// Text is drawn on a single line, centred vertically and trimmed with an ellipsis.
			// HotkeyPrefix.None keeps an ampersand in a name as a literal character.
			STRING_FORMAT.Alignment = StringAlignment.Near;
			STRING_FORMAT.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces |
				StringFormatFlags.NoWrap;
			STRING_FORMAT.HotkeyPrefix = HotkeyPrefix.None;
			STRING_FORMAT.LineAlignment = StringAlignment.Center;
			STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
		}

		/// <summary>
		/// Both images are loaded once from embedded resources. The size of IMAGE_CHECKED is what
		/// layout and width use for the checkbox in either state.
		/// </summary>
		private static readonly Image IMAGE_CHECKED = ResourceHelper.LoadBitmap(typeof(ObjectNodeRenderer), "PELTELOR.ElreVia.NavigatorControl.Resources.Checked.bmp", Point.Empty);
		private static readonly Image IMAGE_UNCHECKED = ResourceHelper.LoadBitmap(typeof(ObjectNodeRenderer), "PELTELOR.ElreVia.NavigatorControl.Resources.Unchecked.bmp", Point.Empty);

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.", "node");

            
            // A column without a value draws nothing.
            if (nColumnIndex >= node.CellValues.Length)
                return;

            
            INavigatorControlObjectNodeData objectNodeData = node.CellValues[nColumnIndex] as INavigatorControlObjectNodeData;
            Rectangle rectCheck;
            Rectangle[] rectsDecoratingIcons;
            Rectangle rectIcon, rectText, rectActionButtons;
            Rectangle[] rectsActionButtons;
            // The variable in the fifth out slot receives the editable area, not button bounds;
            // the button positions come from rectsActionButtons.
            GetCellAreas(node, this._hoveredNodeTracker, IsVerticalScrollBarVisible(node), out rectCheck, out rectsDecoratingIcons, out rectIcon, out rectText, out rectActionButtons, out rectsActionButtons);

            // extended drawing of checkbox
            bool bCheckCompletelyRendered = false;
            // The external renderer draws first. If it returns true, it has drawn the whole cell
            // and the built-in drawing is skipped; otherwise the built-in parts are painted after
            // it.
            if (objectNodeData != null && this._externalRenderer != null)
                bCheckCompletelyRendered = this._externalRenderer.DrawCell(g, node.GetBounds(nColumnIndex, CellBoundsPortion.ContentsWithPadding),
                    GetObjectNodeState(node, this._hoveredNodeTracker), objectNodeData, this._renderingCallbackData);
            if (bCheckCompletelyRendered)
                return;

            if (objectNodeData == null)
                return;

            if (objectNodeData.Checkable) // render checkbox
            {
                g.DrawImageUnscaled(objectNodeData.Checked ? IMAGE_CHECKED : IMAGE_UNCHECKED, rectCheck);
            }
            
            // draw decorating icons
            if (objectNodeData.DecoratingIcons != null)
            {
                for (int i = 0; i < objectNodeData.DecoratingIcons.Length; i++)
                {
                    if (objectNodeData.DecoratingIcons[i] != null)
                        g.DrawIcon(objectNodeData.DecoratingIcons[i], rectsDecoratingIcons[i]);
                }
            }

            // draw icon
            if (objectNodeData.Icon != null)
                g.DrawImage(objectNodeData.Icon, rectIcon);

            NavigatorControlObjectNodeState nodeState = GetObjectNodeState(node, this._hoveredNodeTracker);
            // Uses the same hover condition as GetCellAreas, so rectsActionButtons has one entry
            // per icon here.
            if ((nodeState & NavigatorControlObjectNodeState.Hovered) != 0 && objectNodeData.ActionButtonIcons != null)
            {
                for (int i = 0; i < objectNodeData.ActionButtonIcons.Length; i++)
                    if (objectNodeData.ActionButtonIcons[i] != null)
                        g.DrawIcon(objectNodeData.ActionButtonIcons[i], rectsActionButtons[i]);
            }


            // renders a highlighting for any object name
            using (Brush brush = new SolidBrush(objectNodeData.BackColor))
            {
                // The background is filled before the highlight and the text so that both stay
                // visible on top of it.
                g.FillRectangle(brush, rectText);
            }
			
			// draw text
			TextFormatFlags frmt = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
			// The search text is fetched on every draw, so a changed filter shows at the next
			// repaint. Matching ignores case, and only the first occurrence is marked.
			string highlightSubstring = _highlightSubstringDelegate != null ? _highlightSubstringDelegate.Invoke() : null;
			int highlightPosition = !String.IsNullOrEmpty(highlightSubstring) ? objectNodeData.Text.IndexOf(highlightSubstring, StringComparison.OrdinalIgnoreCase) : -1;
			using (Font font = new Font(view.Font, objectNodeData.FontStyle))
			{
				if (highlightPosition >= 0)
				{
					string preHighlight = objectNodeData.Text.Substring(0, highlightPosition);
					string highlight = objectNodeData.Text.Substring(highlightPosition, highlightSubstring.Length);

					// The native api ignores leading and trailing whitespaces wherever they're situated.
					// The widths of the trimmed strings are calculated in relation to a left angled bracket. (For instance "<foo>")
					int preHighlightWidth = TextRenderer.MeasureText("<" + preHighlight + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
					int highlightWidth = TextRenderer.MeasureText("<" + highlight + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;

					// Example: for the label MyProgram and the search text prog, the prefix My is
					// measured. The yellow bar starts that many pixels into rectText and is as
					// wide as Prog.
					g.FillRectangle(Brushes.Yellow, new Rectangle(rectText.X + preHighlightWidth, rectText.Y, highlightWidth, rectText.Height));
				}

				// Drawn after the highlight so the letters sit over the yellow bar. EndEllipsis
				// shortens long names to fit rectText.
				TextRenderer.DrawText(g, objectNodeData.Text, font, rectText, objectNodeData.ForeColor, frmt);

				INavigatorControlObjectNodeData2 objectNodeData2 = objectNodeData as INavigatorControlObjectNodeData2;
				if (objectNodeData2 != null)
				{
					Rectangle subMessage = rectText;
					// The underline spans only the measured label width, not the whole text area,
					// using the same bracket measurement as the highlight.
					subMessage.Width = TextRenderer.MeasureText("<" + objectNodeData.Text + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
					// The node's own messages take precedence. The reference sub-message is shown
					// only when AssociatedMessages is null and the node is collapsed.
					if (objectNodeData2.AssociatedMessages != null)
						this.DrawMessageIndication(g, subMessage, objectNodeData2.AssociatedMessages, false);
					else if (objectNodeData2.ReferenceSubMessage != null && !node.Expanded)
						this.DrawMessageIndication(g, subMessage, new IAssociatedMessage[] { objectNodeData2.ReferenceSubMessage }, true);
				}
			}
        }

		#region COMPILE RESULT INDICATION
		/// <summary>
		/// Static analysis messages are treated as compile messages here and in IsCompileError.
		/// </summary>
		private static bool IsCompileWarning(IAssociatedMessage message)
		{
			return
				(message.CategoryGuid == GUID_COMPILEMESSAGECATEGORY ||
				message.CategoryGuid == GUID_STATICANALYSISMESSAGECATEGORY) &&
				message.Message.Severity == Severity.Warning;
		}

		private static bool IsPrecompileWarning(IAssociatedMessage message)
		{
			return (message.CategoryGuid == GUID_PRECOMPILEMESSAGECATEGORY && message.Message.Severity == Severity.Warning);
		}

		private static bool IsCompileOrPrecompileWarning(IAssociatedMessage message)
		{
			return
	(message.CategoryGuid == GUID_COMPILEMESSAGECATEGORY ||
	message.CategoryGuid == GUID_PRECOMPILEMESSAGECATEGORY ||
				message.CategoryGuid == GUID_STATICANALYSISMESSAGECATEGORY) &&
	message.Message.Severity == Severity.Warning;
		}

		/// <summary>
		/// Abort severity counts as an error.
		/// </summary>
		private static bool IsCompileError(IAssociatedMessage message)
		{
			return (
				(message.CategoryGuid == GUID_COMPILEMESSAGECATEGORY ||
				message.CategoryGuid == GUID_STATICANALYSISMESSAGECATEGORY) &&
				(message.Message.Severity == Severity.Error || message.Message.Severity == Severity.Abort));
		}

		private static bool IsPrecompileError(IAssociatedMessage message)
		{
			return (message.CategoryGuid == GUID_PRECOMPILEMESSAGECATEGORY &&
				(message.Message.Severity == Severity.Error ||
				 message.Message.Severity == Severity.Abort));
		}

		// template for indication of pre-compile-warnings or compile-warnings
		private void DrawMessageIndication(Graphics g, Rectangle rect, IEnumerable<IAssociatedMessage> messages, bool bIndicateSubMessages)
		{
			if (messages != null)
			{
				// One mark is chosen by priority: precompile error, then compile error, then
				// precompile warning, then compile warning. Precompile results get the wavy line
				// and compile results the double line. Errors are red, warnings are blue, and any
				// kind is grey when it indicates a child's message. Messages in other categories
				// draw nothing.
				IAssociatedMessage precompileError = messages.FirstOrDefault(p => IsPrecompileError(p));
				IAssociatedMessage compileError = messages.FirstOrDefault(p => IsCompileError(p));
				IAssociatedMessage precompileWarning = messages.FirstOrDefault(p => IsPrecompileWarning(p));
				IAssociatedMessage compileWarning = messages.FirstOrDefault(p => IsCompileWarning(p));
				
				if (precompileError != null)
				{
					this.DrawWavyMessageIndication(g, bIndicateSubMessages ? Pens.Gray : Pens.Red, rect);
				}
				else if (compileError != null)
				{
					this.DrawLineMessageIndication(g, bIndicateSubMessages ? Pens.Gray : Pens.Red, rect);
				}
				else if (precompileWarning != null)
				{
					this.DrawWavyMessageIndication(g, bIndicateSubMessages ? Pens.Gray : Pens.Blue, rect);
				}
				else if (compileWarning != null)
				{
					this.DrawLineMessageIndication(g, bIndicateSubMessages ? Pens.Gray : Pens.Blue, rect);
				}
			}
		}

		private void DrawLineMessageIndication(Graphics g, Pen pen, Rectangle rect)
		{
			// Two one-pixel lines, 3 and 1 pixels above the bottom edge.
			g.DrawLine(pen, rect.Left, rect.Bottom - 3, rect.Right, rect.Bottom - 3);
			g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
		}

		private void DrawWavyMessageIndication(Graphics g, Pen pen, Rectangle rect)
		{
			// Repeats a 4-pixel zigzag: a short rise from bottom-3 to bottom-4, then a fall to
			// bottom-2 two pixels further right.
			for (int i = rect.Left; i < rect.Right; i += 4)
			{
				g.DrawLine(pen, i, rect.Bottom - 3, i + 1, rect.Bottom - 4);
				g.DrawLine(pen, i + 1, rect.Bottom - 4, i + 3, rect.Bottom - 2);
			}
		}

		/// <summary>
		/// These are the only message categories the indication recognises.
		/// </summary>
		private static readonly Guid GUID_COMPILEMESSAGECATEGORY = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
		private static readonly Guid GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");
		public static readonly Guid GUID_STATICANALYSISMESSAGECATEGORY = new Guid("{220493A1-F49B-4416-9A3F-A545DB707CBE}");
		#endregion COMPILE RESULT INDICATION
		
		/// <summary>
		/// Plain label text for places that need the cell as a string; empty when the cell holds no
		/// object node data.
		/// </summary>
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null) throw new ArgumentNullException("node");
			INavigatorControlObjectNodeData objectNodeData = node.CellValues[nColumnIndex] as INavigatorControlObjectNodeData;
			if (objectNodeData == null)
				return string.Empty;
			return objectNodeData.Text;
		}

		/// <summary>
		/// Combines the Focused, Selected and Hovered flags. A node counts as hovered when its
		/// model node is the one the tracker reports; with a null tracker or no view it never is.
		/// </summary>
		public static NavigatorControlObjectNodeState GetObjectNodeState(TreeTableViewNode node, IHoveredNodeTracker hoveredNodeTracker)
		{
			NavigatorControlObjectNodeState nodeState = 0;
			if (node.Focused)
				nodeState |= NavigatorControlObjectNodeState.Focused;
			if (node.Selected)
				nodeState |= NavigatorControlObjectNodeState.Selected;
			if (hoveredNodeTracker != null && node.View != null && hoveredNodeTracker.HoveredNode == node.View.GetModelNode(node))
				nodeState |= NavigatorControlObjectNodeState.Hovered;
			return nodeState;
		}

		/// <summary>
		/// This cell type never asks for a tooltip.
		/// </summary>
		public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		public string RendererType
		{
			get { return RENDERER_TYPE; }
		}

		/// <summary>
		/// Describes the cell as string pairs. Colours, font style and label are always included;
		/// check state and checkbox image appear only for checkable nodes. Images are stored as
		/// Base64 through ImageConverterHelper.
		/// </summary>
		public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			Dictionary<string, string> representation = new Dictionary<string, string>();
			INavigatorControlObjectNodeData objectNodeData = node.CellValues[nColumnIndex] as INavigatorControlObjectNodeData;
			if (objectNodeData == null)
				return representation;

			representation["BackColor"] = objectNodeData.BackColor.ToString();
			representation["ForeColor"] = objectNodeData.ForeColor.ToString();
			representation["FontStyle"] = objectNodeData.FontStyle.ToString();
			representation["Label"] = objectNodeData.Text;
			if (objectNodeData.Checkable)
			{
				representation["Checked"] = objectNodeData.Checked.ToString();
				representation["CheckedImage"] = ImageConverterHelper.ImageToBase64Sting(objectNodeData.Checked ? IMAGE_CHECKED : IMAGE_UNCHECKED);
			}
			if (objectNodeData.DecoratingIcons != null)
			{
				// Icons are keyed by their index, so a null icon leaves a gap, for example
				// DecoratingIcon0 followed by DecoratingIcon2.
				for (int i = 0; i < objectNodeData.DecoratingIcons.Length; i++)
				{
					Icon decoratingIcon = objectNodeData.DecoratingIcons[i];
					if (decoratingIcon != null)
						representation[string.Format("DecoratingIcon{0}", i)] = ImageConverterHelper.ImageToBase64Sting(decoratingIcon.ToBitmap());
				}
			}
			if (objectNodeData.Icon != null)
				representation["Icon"] = ImageConverterHelper.ImageToBase64Sting(objectNodeData.Icon);
			return representation;
		}
	}
}
