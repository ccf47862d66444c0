/*
 * Turns one raw paint-command record into a command object. CreateCommand wraps the bytes in a
 * ReadHelper with the given byte order and length, reads the first DWord as the command tag, and
 * passes that same reader to the matching command's constructor, which parses the rest of the
 * record. Several tags share one command class and differ only by the boolean arguments passed. A
 * tag that has no case produces a DummyPaintCommand instead of an exception.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{	
	/// <summary>
	/// Factory for (offline and online) visualization paint commands.
	/// </summary>
	[TypeGuid("{C6449597-27C0-4DBA-8193-859707482397}")]
	public class PaintCommandFactory : IOnlinePaintCommandFactoryEx, IVisualPaintCommandFactoryEx
	{
		/// <summary>
		/// Creates a paint command object from the given data
		/// </summary>
		/// <param name="data"></param>
		/// <param name="bIntelByteOrder"></param>
		/// <param name="dwLen"></param>
		/// <returns></returns>
		public IVisualPaintCommand CreateCommand(byte[] data, bool bIntelByteOrder, uint dwLen)
		{
			// The byte-order flag and dwLen go straight to the reader, and this one reader is
			// later handed to the chosen constructor.
			ReadHelper rh = new ReadHelper(data, bIntelByteOrder, dwLen);

			// The tag must be read first, because each constructor below expects the reader to
			// stand at the start of its own payload; reading anything else first would shift every
			// field.
			CommandTag tag = (CommandTag)rh.ReadDWord();
			switch (tag)
			{
				// The false flag selects the plain layout; DrawRectangle2Points reuses this class
				// with true for the two-point rectangle form.
				case CommandTag.DrawRect:
					return new DrawRectCommand(rh, false);
				case CommandTag.DrawBitmap:
					return new DrawBitmapCommand(rh);
				case CommandTag.DrawImage:
					return new DrawImageCommand(rh);
				case CommandTag.DrawPolygon:
					return new DrawPolygonCommand(rh);
				// The second argument is true for the W variants and the third is true for the
				// 2Points variants, so DrawTextW2Points passes (true, true).
				case CommandTag.DrawTextA:
					return new DrawTextCommand(rh, false, false);
				case CommandTag.DrawTextW:
					return new DrawTextCommand(rh, true, false);
				case CommandTag.SetFill:
					return new SetFillCommand(rh);
				case CommandTag.SetLine:
					return new SetLineCommand(rh);
				case CommandTag.SetFont:
					return new SetFontCommand(rh);
				case CommandTag.InvalidateRect:
					return new InvalidateRectCommand(rh);
				case CommandTag.ClipRect:
					return new ClipRectCommand(rh);
				case CommandTag.UnClipRect:
					return new UnClipRectCommand(rh);
				case CommandTag.OpenEditControl:
					return new OpenEditControlCommand(rh);
				case CommandTag.EditControlResponse:
					return new EditBoxResponseCommand(rh);
				case CommandTag.DrawTooltipA:
					return new DrawTooltipCommand(rh, false);
				case CommandTag.DrawTooltipW:
					return new DrawTooltipCommand(rh, true);
				case CommandTag.ExecuteCommand:
					return new ExecuteCommandCommand(rh);
				case CommandTag.SetRenderLocation:
					return new SetRenderLocationCommand(rh);
				case CommandTag.ExecuteClientProgram:
					return new ExecuteClientProgramCommand(rh);
				// The button command reads its rectangle, a pressed byte and a type byte; type
				// values other than 1 to 4 fall back to an implementation that draws a placeholder
				// frame with text.
				case CommandTag.DrawButtonOnClient:
					return new DrawButtonOnClientCommand(rh);
				case CommandTag.SetCursor:
					return new SetCursorCommand(rh);
				case CommandTag.OpenEditControl2:
					return new OpenEditControlWithFlagsCommand(rh);
				case CommandTag.CreateNativeControl:
					return new CreateNativeControlCommand(rh);
				case CommandTag.CallNativeControlMethod:
					return new CallNativeControlMethodCommand(rh);
				case CommandTag.MoveNativeControl:
					return new MoveNativeControlCommand(rh);
				case CommandTag.ShowNativeControl:
					return new ShowNativeControlCommand(rh);
				// One class serves both gradient tags; this false and the true passed for
				// SetGradientFillOptimized are the only difference.
				case CommandTag.SetGradientFill:
					return new SetGradientFillCommand(rh, false);
				case CommandTag.DrawRectRelative:
					return new DrawRectRelativeCommand(rh);
				case CommandTag.StartMeasureString:
					return new StartMeasureStringCommand(rh);
				case CommandTag.MeasureStringA:
					return new MeasureStringCommand(rh, false);
				case CommandTag.MeasureStringW:
					return new MeasureStringCommand(rh, true);
				case CommandTag.EndMeasureString:
					return new EndMeasureStringCommand(rh);
				case CommandTag.DrawPie:
					return new DrawPieCommand(rh);
				case CommandTag.SetVisualizationName:
					return new SetVisualizationName(rh);
				case CommandTag.DrawPixels:
					return new DrawPixelsCommand(rh);
				case CommandTag.DrawRectangle2Points:
					return new DrawRectCommand(rh, true);
				case CommandTag.DrawTextA2Points:
					return new DrawTextCommand(rh, false, true);
				case CommandTag.DrawTextW2Points:
					return new DrawTextCommand(rh, true, true);
				case CommandTag.SetGradientFillOptimized:
					return new SetGradientFillCommand(rh, true);
				case CommandTag.StartMeasureString2:
					return new StartMeasureString2Command(rh);
				case CommandTag.MeasureString2A:
					return new MeasureString2Command(rh, false);
				case CommandTag.MeasureString2W:
					return new MeasureString2Command(rh, true);
				case CommandTag.EndMeasureString2:
					return new EndMeasureString2Command(rh);
				case CommandTag.DrawPolygonF:
					return new DrawPolygonFCommand(rh);
				case CommandTag.DrawRectangleF:
					return new DrawRectFCommand(rh, false);
				case CommandTag.DrawRectangle2PointsF:
					return new DrawRectFCommand(rh, true);
				case CommandTag.SetConfigValue:
					return new SetConfigValueCommand(rh);
				// Both file-transfer tags ignore the reader; on execution the command only adds a
				// warning message and, for an online renderer, posts an event, with true selecting
				// the streaming message text.
				case CommandTag.FileTransfer:
					return new FileTransferDialogCommand(false);
				case CommandTag.FileStreamingDialog:
					return new FileTransferDialogCommand(true);
				case CommandTag.SetAntialiasing:
					return new SetAntialiasingCommand(rh);
				case CommandTag.SetRadius:
					return new SetRoundedRectangleRadiusCommand(rh);
				case CommandTag.MeasureStringWithFlagsA:
					return new MeasureStringWithFlagsCommand(rh, false);
				case CommandTag.MeasureStringWithFlagsW:
					return new MeasureStringWithFlagsCommand(rh, true);
				case CommandTag.SetCompositingMode:
					return new SetCompositingModeCommand(rh);
				case CommandTag.SetTooltipStyle:
					return new SetTooltipStyleCommand(rh);
				// An unrecognised tag returns a DummyPaintCommand instead of throwing, and the
				// bytes after the tag stay unread.
				default:
					return new DummyPaintCommand();
			}
		}
	}
}
