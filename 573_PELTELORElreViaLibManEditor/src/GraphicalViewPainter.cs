/*
 * Draws a read-only block diagram of a POU signature on a WinForms control. When the object
 * supplies its own preview, that preview is painted instead. Otherwise GraphicalViewPainter.Paint
 * gathers the signature's variables, orders them and drops the hidden ones. It then measures every
 * input, in-out and output label to size a box, and draws a shadow, the box, the title, the left
 * and right pin columns and an optional 32x32 icon. GraphicalViewHelper holds the shared string
 * formats and colours. It also decides whether a variable is a safety type, which changes both the
 * box fill and how its pin is drawn.
 */
using System;
using System.Linq;
using System.Security;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUImage;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal static class GraphicalViewHelper
	{
		/// <summary>
		/// Shared text layouts for left, centred and right-aligned labels. All three disable
		/// wrapping, clipping and hotkey-prefix handling, so an '&amp;' in a name is drawn
		/// literally.
		/// </summary>
		internal static readonly StringFormat SF_LEFT;
		internal static readonly StringFormat SF_CENTER;
		internal static readonly StringFormat SF_RIGHT;
		internal static readonly Color COLOR_STANDARDFILL;

		/// <summary>
		/// Built-in safety colours. GetFillColor and DrawPin replace each one with an OEM
		/// customization value from the section and keys below, but only when that stored value is
		/// a Color.
		/// </summary>
		private static readonly Color COLOR_SAFETYFILL_DEFAULT;
		private static readonly Color COLOR_SAFETYLINE_DEFAULT;
		private static readonly Color COLOR_SAFETYLINEBORDER_DEFAULT;

		private const string OEMCUSTOMIZATION_SECTION_COLORSAFETY = "LibManEditor";
		private const string OEMCUSTOMIZATION_KEY_COLORSAFETYFILL = "ColorSafetyFill";
		private const string OEMCUSTOMIZATION_KEY_COLORSAFETYLINE = "ColorSafetyLine";
		private const string OEMCUSTOMIZATION_KEY_COLORSAFETYLINEBORDER = "ColorSafetyLineBorder";

		/// <summary>
		/// Initialises the colours and builds three string formats. They differ only in horizontal
		/// alignment and are all top-aligned on the line.
		/// </summary>
		static GraphicalViewHelper()
		{
			COLOR_STANDARDFILL = Color.FromArgb(226, 234, 247);
			COLOR_SAFETYFILL_DEFAULT = Color.FromArgb(255, 255, 185);
			COLOR_SAFETYLINE_DEFAULT = Color.FromArgb(250, 250, 5);
			COLOR_SAFETYLINEBORDER_DEFAULT = Color.FromArgb(240, 240, 10);

			SF_LEFT = new StringFormat(StringFormat.GenericDefault);
			SF_LEFT.Alignment = StringAlignment.Near;
			SF_LEFT.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			SF_LEFT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			SF_LEFT.LineAlignment = StringAlignment.Near;
			SF_LEFT.Trimming = StringTrimming.None;

			SF_CENTER = new StringFormat(StringFormat.GenericDefault);
			SF_CENTER.Alignment = StringAlignment.Center;
			SF_CENTER.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			SF_CENTER.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			SF_CENTER.LineAlignment = StringAlignment.Near;
			SF_CENTER.Trimming = StringTrimming.None;

			SF_RIGHT = new StringFormat(StringFormat.GenericDefault);
			SF_RIGHT.Alignment = StringAlignment.Far;
			SF_RIGHT.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			SF_RIGHT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			SF_RIGHT.LineAlignment = StringAlignment.Near;
			SF_RIGHT.Trimming = StringTrimming.None;
		}

		/// <summary>
		/// Scans the display-type text and takes its first identifier token. The token counts as a
		/// safety type when its Operator lies in either of two contiguous ranges,
		/// SafeAny..SafeUsint or SafeTime..SafeLtime, so the result depends on the declaration
		/// order of that enum. If no identifier can be matched, the method returns false.
		/// </summary>
		internal static bool IsSafetyVariable(VariableInfo variableInfo)
		{
			string stType = variableInfo.DisplayType.ToString();
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
			IToken token;
			if (scanner.Match(TokenType.Identifier, false, out token) > 0)
			{
				Operator @operator = scanner.GetOperator(token);
				if (@operator >= Operator.SafeAny && @operator <= Operator.SafeUsint
					|| @operator >= Operator.SafeTime && @operator <= Operator.SafeLtime)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns the safety fill as soon as one input, in-out or output variable has a safety
		/// type. Other variables, such as locals, are ignored. An empty list, or a list with no
		/// such variable, gives the standard fill.
		/// </summary>
		internal static Color GetFillColor(IEnumerable<VariableInfo> variableInfos)
		{
			foreach (VariableInfo variableInfo in variableInfos)
			{
				if (variableInfo.Variable.GetFlag(VarFlag.Input)
					|| variableInfo.Variable.GetFlag(VarFlag.InOutVar)
					|| variableInfo.Variable.GetFlag(VarFlag.Output))
				{
					if (IsSafetyVariable(variableInfo))
					{
						Color color=COLOR_SAFETYFILL_DEFAULT;
						if (APEnvironment.Engine.OEMCustomization.HasValue(OEMCUSTOMIZATION_SECTION_COLORSAFETY, OEMCUSTOMIZATION_KEY_COLORSAFETYFILL))
						{
							object value=APEnvironment.Engine.OEMCustomization.GetValue(OEMCUSTOMIZATION_SECTION_COLORSAFETY, OEMCUSTOMIZATION_KEY_COLORSAFETYFILL);
							if (value is Color)
							 color=(Color)value;
						}
						return color;
					}
				}
			}
			return COLOR_STANDARDFILL;
		}

		/// <summary>
		/// A safety pin is drawn three pixels thick: a centre line in the line colour at y, with
		/// border-coloured lines at y-1 and y+1. Any other pin is a single black line.
		/// </summary>
		internal static void DrawPin(Graphics g, int x1, int x2, int y, VariableInfo variableInfo)
		{
			if (IsSafetyVariable(variableInfo))
			{
				Color color=COLOR_SAFETYLINE_DEFAULT;
				if (APEnvironment.Engine.OEMCustomization.HasValue(OEMCUSTOMIZATION_SECTION_COLORSAFETY, OEMCUSTOMIZATION_KEY_COLORSAFETYLINE))
				{
					object value=APEnvironment.Engine.OEMCustomization.GetValue(OEMCUSTOMIZATION_SECTION_COLORSAFETY, OEMCUSTOMIZATION_KEY_COLORSAFETYLINE);
					if (value is Color)
						color=(Color)value;
				}

				Color border=COLOR_SAFETYLINEBORDER_DEFAULT;
				if (APEnvironment.Engine.OEMCustomization.HasValue(OEMCUSTOMIZATION_SECTION_COLORSAFETY, OEMCUSTOMIZATION_KEY_COLORSAFETYLINEBORDER))
				{
					object value=APEnvironment.Engine.OEMCustomization.GetValue(OEMCUSTOMIZATION_SECTION_COLORSAFETY, OEMCUSTOMIZATION_KEY_COLORSAFETYLINEBORDER);
					if (value is Color)
						border=(Color)value;
				}

				using (Pen pen = new Pen(color))
				{
					g.DrawLine(pen, x1, y, x2, y);
				}
				using (Pen pen = new Pen(border))
				{
					g.DrawLine(pen, x1, y - 1, x2, y - 1);
					g.DrawLine(pen, x1, y + 1, x2, y + 1);
				}
			}
			else
			{
				g.DrawLine(Pens.Black, x1, y, x2, y);
			}
		}

		internal static void GetVariableName(VariableInfo variableInfo, out string stVariableName, out string stInitialValue)
		{
			stVariableName = variableInfo.Variable.OrgName;
			stInitialValue = string.Empty;

			if (variableInfo.Variable.GetFlag(VarFlag.Input)
				&& variableInfo.ExpInitialValue != null
				&& APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0))
			{
				stVariableName = "[" + stVariableName;
				stInitialValue = string.Format(" := {0}]", variableInfo.ExpInitialValue.ToString());
			}
		}

		/// <summary>
		/// Walks the list backwards so that RemoveAt never shifts an index that has not been
		/// checked yet. The list must be mutable.
		/// </summary>
		internal static void RemoveHiddenVariables(IList<VariableInfo> list, ISignature signature)
		{
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (VisibilityUtil.IsHiddenVariable(signature, list[i].Variable, ~GUIHidingFlags.GUIHidingFlags_AllExceptTabsRef))
				{
					list.RemoveAt(i);
				}
			}
		}
	}

	internal class GraphicalViewPainter
	{
		/// <summary>
		/// Identifies the object property that carries the rendered POU icon shown in the box
		/// centre.
		/// </summary>
		private static readonly Guid GUID_POUIMAGEPROPERTY = new Guid("{BB741845-1EC5-4be9-BB0D-2CF7058AF574}");
		
		private readonly ISignature _signature;
		private readonly int _nProjectHandle;
		private readonly Guid _objectGuid;
		private readonly Guid _appGuid;
		/// <summary>
		/// Set only when the object itself implements IGraphicalPreviewProvider. When it is set, it
		/// takes over painting completely.
		/// </summary>
		private readonly IGraphicalPreviewProvider _provider;

		/// <summary>
		/// Reads the object once at construction. If the object is missing or provides no preview,
		/// _provider stays null and Paint draws the diagram from the signature.
		/// </summary>
		internal GraphicalViewPainter(ISignature signature, int nProjectHandle, Guid objectGuid, Guid appGuid)
		{
			_signature = signature;
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_appGuid = appGuid;

			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
			if (metaObject != null)
				_provider = metaObject.Object as IGraphicalPreviewProvider;
		}

		internal void Paint(Control graphicalView, PaintEventArgs e)
		{
			// Clear background
			e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);

			// A custom preview wins, even when a signature is also present. Without either one,
			// only the white background remains.
			if (_provider != null)
			{
				_provider.Paint(e.Graphics, e.ClipRectangle);
				return;
			}
			else if (_signature == null)
				return;

			// A hidden signature shows as an empty white area instead of a box.
			if (VisibilityUtil.IsHiddenSignature(_signature, ~GUIHidingFlags.GUIHidingFlags_AllExceptTabsRef))
			{
				return;
			}

			int nMaxInput = 0;
			int nMaxOutput = 0;
			// 36 is the minimum box height and also the gap kept between the input and output
			// columns.
			int nMarginTopBottom = 36;
			int nMarginLeftRight = 36;
			int nLineHeight = 0;
			int nWidth = 0;
			int nHeight = 0;

			ILMPreCompileSet psignature = APEnvironment.LMServiceProvider.PreCompileService.GetPrecompileSetOfSignature(_signature);
			IList<VariableInfo> returnList, safetyList, nonSafetyList, allList;
			Common.GetAllVariables(psignature, _signature, _appGuid, out returnList, out safetyList, out nonSafetyList, out allList);

			// ToList yields a mutable list, which RemoveHiddenVariables needs. Hidden variables
			// are dropped after ordering, so the visible pins keep their ordered positions.
			allList = GraphicalLanguagePinOrdering.OrderVariables(_signature, allList).ToList();
			GraphicalViewHelper.RemoveHiddenVariables(allList, _signature);

			// These per-kind lists are used only for measuring and row counting. The draw methods
			// walk allList again, so pins keep the combined order.
			IList<VariableInfo> inputs = allList.Where(v => v.Variable.GetFlag(VarFlag.Input)).ToList();
			IList<VariableInfo> inouts = allList.Where(v => v.Variable.GetFlag(VarFlag.InOutVar)).ToList();
			IList<VariableInfo> outputs = allList.Where(v => v.Variable.GetFlag(VarFlag.Output)).ToList();

			// Both fonts are disposed at the end of Paint.
			Font fontBold = new Font(graphicalView.Font, FontStyle.Bold);
			Font fontItalic = new Font(graphicalView.Font, FontStyle.Italic);

			// Inputs are measured as "name: type" plus the initial-value suffix. The widest one
			// sets the half-width of the input column, and every row sets the shared line height.
			foreach (VariableInfo variableInfo in inputs)
			{
				string stVariableName, stInitialValue;
				GraphicalViewHelper.GetVariableName(variableInfo, out stVariableName, out stInitialValue);

				string stIn = string.Format("{0}: {1}{2}", stVariableName, variableInfo.DisplayType, stInitialValue);
				SizeF size = e.Graphics.MeasureString(stIn, graphicalView.Font);
				nMaxInput = Math.Max(nMaxInput, (int)size.Width);
				nLineHeight = Math.Max(nLineHeight, (int)size.Height);
			}
			foreach (VariableInfo variableInfo in inouts)
			{
				string stInOut = string.Format("{0}: {1}", variableInfo.Variable.OrgName, variableInfo.DisplayType);
				SizeF size = e.Graphics.MeasureString(stInOut, graphicalView.Font);
				// In-outs share the input column but reserve 16 extra pixels.
				nMaxInput = Math.Max(nMaxInput, (int)size.Width + 16);
				nLineHeight = Math.Max(nLineHeight, (int)size.Height);
			}
			foreach (VariableInfo variableInfo in outputs)
			{
				string stVariableName = variableInfo.Variable.OrgName;
				string stOut = string.Format("{0}: {1}", stVariableName, variableInfo.DisplayType);
				SizeF size = e.Graphics.MeasureString(stOut, graphicalView.Font);
				nMaxOutput = Math.Max(nMaxOutput, (int)size.Width);
				nLineHeight = Math.Max(nLineHeight, (int)size.Height);
			}

			// The bold title also competes for the line height. Its width can force the box wider.
			SizeF size2 = e.Graphics.MeasureString(_signature.OrgName, fontBold);
			int nMaxCenter = (int)size2.Width;
			nLineHeight = Math.Max(nLineHeight, (int)size2.Height);

			// Both columns get the wider half, plus the 36-pixel gap. For example, inputs of 100,
			// outputs of 80 and a title of 120 give max(120, 2*100+36) = 236.
			nWidth = Math.Max(nMaxCenter, 2 * Math.Max(nMaxInput, nMaxOutput) + nMarginLeftRight);
			// The number of rows is the larger side, with one extra line for the title. For
			// example, 3 inputs, 1 in-out, 2 outputs and a line height of 15 give max(36, 4*15) +
			// 15 = 75.
			nHeight = Math.Max(nMarginTopBottom, Math.Max(inputs.Count + inouts.Count, outputs.Count) * nLineHeight) + nLineHeight;

			// The box starts 16 pixels in from the corner, leaving room for the left pins and the
			// title.
			Rectangle rect = new Rectangle(16, 16, nWidth, nHeight);
			Color fillColor;
			Color darkColor;
			// The shadow is drawn first. The box outline drawn next then covers the innermost
			// shadow line on the right and bottom edges.
			rect = DrawShadow(e, allList, rect, out fillColor, out darkColor);
			DrawBox(e, rect, fillColor, darkColor);
			e.Graphics.DrawString(_signature.OrgName, fontBold, Brushes.Black, rect.X + rect.Width / 2, rect.Y, GraphicalViewHelper.SF_CENTER);

			// Both columns start one line below the title, so y is reset before the outputs are
			// drawn.
			int y = rect.Y + nLineHeight;
			DrawInputs(graphicalView, e, nLineHeight, allList, fontItalic, rect, y);

			y = rect.Y + nLineHeight;
			DrawOutputs(graphicalView, e, nLineHeight, allList, fontItalic, rect, y);

			// The icon is optional. Any exception while fetching or drawing it is swallowed, so
			// the rest of the diagram still shows.
			try
			{
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
				System.Diagnostics.Debug.Assert(metaObject != null);

				IPOUImageProperty property = metaObject.GetProperty(GUID_POUIMAGEPROPERTY) as IPOUImageProperty;
				if (property != null && property.RenderedImage != null)
				{
					// Centres the 32x32 icon horizontally, and vertically within the area below
					// the title line.
					e.Graphics.DrawImage(property.RenderedImage, rect.X + rect.Width / 2 - 16, rect.Y + nLineHeight + (rect.Height - nLineHeight) / 2 - 16, 32, 32);
				}
			}
			catch
			{
			}

			fontBold.Dispose();
			fontItalic.Dispose();
		}

		private static void DrawBox(PaintEventArgs e, Rectangle rect, Color fillColor, Color darkColor)
		{
			using (Brush brush = new SolidBrush(fillColor))
			using (Pen pen = new Pen(darkColor))
			{
				e.Graphics.FillRectangle(brush, rect);
				e.Graphics.DrawRectangle(pen, rect);
			}
		}


		/// <summary>
		/// Chooses the fill colour and a darkened outline colour for DrawBox. It then draws four
		/// right and bottom lines offset by 0 to 3 pixels, fading out. The alpha values are 255 -
		/// i*255/4, that is 255, 192, 128 and 64. The rectangle is returned unchanged.
		/// </summary>
		private static Rectangle DrawShadow(PaintEventArgs e, IList<VariableInfo> allList, Rectangle rect, out Color fillColor, out Color darkColor)
		{
			fillColor = GraphicalViewHelper.GetFillColor(allList);
			darkColor = ControlPaint.Dark(fillColor);

			for (int i = 0; i < 4; i++)
			{
				using (Pen pen = new Pen(Color.FromArgb(255 - (i * 255 / 4), darkColor)))
				{
					e.Graphics.DrawLine(pen,
						rect.Left + i,
						rect.Bottom + i,
						rect.Right + i,
						rect.Bottom + i);
					e.Graphics.DrawLine(pen,
						rect.Right + i,
						rect.Top + i,
						rect.Right + i,
						rect.Bottom + i);
				}
			}

			return rect;
		}

		/// <summary>
		/// Draws the rows for inputs and in-outs in allList order. The name is left-aligned at the
		/// box edge. The grey italic type follows at the name width plus 4 pixels. The initial
		/// value, if any, follows directly after the type, measured in the regular font. Each row
		/// adds a pin of nLineHeight pixels to the left of the box, at mid-row.
		/// </summary>
		private static void DrawInputs(Control graphicalView, PaintEventArgs e, int nLineHeight, IList<VariableInfo> allList, Font italicFont, Rectangle rect, int y)
		{
			foreach (VariableInfo variableInfo in allList)
			{
				if (variableInfo.Variable.GetFlag(VarFlag.Input) || variableInfo.Variable.GetFlag(VarFlag.InOutVar))
				{
					string stVariableName, stInitialValue;
					GraphicalViewHelper.GetVariableName(variableInfo, out stVariableName, out stInitialValue);

					int offsetType = (int)e.Graphics.MeasureString(stVariableName, graphicalView.Font).Width + 4;
					int offsetInit = (int)e.Graphics.MeasureString(variableInfo.DisplayType.ToString(), graphicalView.Font).Width;

					e.Graphics.DrawString(stVariableName, graphicalView.Font, Brushes.Black, rect.X, y, GraphicalViewHelper.SF_LEFT);
					e.Graphics.DrawString(variableInfo.DisplayType.ToString(), italicFont, Brushes.DarkGray, rect.X + offsetType, y, GraphicalViewHelper.SF_LEFT);
					if (!string.IsNullOrEmpty(stInitialValue))
						e.Graphics.DrawString(stInitialValue, graphicalView.Font, Brushes.Black, rect.X + offsetType + offsetInit, y, GraphicalViewHelper.SF_LEFT);

					GraphicalViewHelper.DrawPin(e.Graphics, rect.X - nLineHeight, rect.X - 1, y + nLineHeight / 2, variableInfo);
					
					y += nLineHeight;
				}
			}
		}

		/// <summary>
		/// Output rows mirror the input rows. The name is right-aligned to the box edge, and the
		/// type is right-aligned so that it ends 4 pixels before the name. The pin extends
		/// nLineHeight pixels to the right of the box.
		/// </summary>
		private static void DrawOutputs(Control graphicalView, PaintEventArgs e, int nLineHeight, IList<VariableInfo> allList, Font italicFont, Rectangle rect, int y)
		{
			foreach (VariableInfo variableInfo in allList)
			{
				if (variableInfo.Variable.GetFlag(VarFlag.Output))
				{
					int offsetType = (int)e.Graphics.MeasureString(variableInfo.Variable.OrgName, graphicalView.Font).Width + 4;

					e.Graphics.DrawString(variableInfo.Variable.OrgName, graphicalView.Font, Brushes.Black, rect.Right, y, GraphicalViewHelper.SF_RIGHT);
					e.Graphics.DrawString(variableInfo.DisplayType.ToString(), italicFont, Brushes.DarkGray, rect.Right - offsetType, y, GraphicalViewHelper.SF_RIGHT);

					GraphicalViewHelper.DrawPin(e.Graphics, rect.Right + 1, rect.Right + nLineHeight, y + nLineHeight / 2, variableInfo);

					y += nLineHeight;
				}
			}
		}
	}
}
