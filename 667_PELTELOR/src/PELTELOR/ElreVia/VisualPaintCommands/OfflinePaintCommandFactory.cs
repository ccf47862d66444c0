/*
 * Builds offline paint commands from byte buffers. CreateCommand reads a leading 4-byte tag with
 * ReadHelper and passes that same reader to the matching command constructor, so each constructor
 * continues reading after the tag. CreateDrawBitmap works in the other direction: it serializes a
 * draw-image command into a little-endian, aligned byte list with WriteDWord and WriteWord, then
 * parses that list back through CreateCommand. The writer's padding mirrors the reader's
 * alignment, so both sides must agree on field order and sizes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    /// <summary>
    /// Factory class for offline paint commands
    /// </summary>
    [TypeGuid("{906C5EBD-1B6B-41DB-A24A-380CE6CB62B1}")]
    public class OfflinePaintCommandFactory : IOfflinePaintCommandFactoryEx3
    {
        #region helper methods

        /// <summary>
        /// Pads the list to a multiple of 4, then writes val least significant byte first; for
        /// example, 0x11223344 appends 44 33 22 11.
        /// </summary>
        private void WriteDWord( List<byte> cmd, uint val)
        {
            Align( cmd, 4 );
            byte[] bArray = new byte[]
				{
					(byte) (val & 0xff),
					(byte) ((val & 0xff00) >> 8),
					(byte) ((val & 0xff0000) >> 16),
					(byte) ((val & 0xff000000) >> 24)
				};
			cmd.AddRange( bArray );
        }

		private void WriteWord( List<byte> cmd, ushort val )
		{
			// Pads to an even count first, because ReadHelper.ReadWord moves to a 2-byte boundary
			// before it reads.
			Align( cmd, 2 );
			byte[] bArray = new byte[]
				{
					(byte) (val & 0xff),
					(byte) ((val & 0xff00) >> 8)
				};
			cmd.AddRange( bArray );
		}

		private void Align( List<byte> cmd, int alignBase )
		{
			// Number of zero bytes needed to reach the next multiple of alignBase; for example, a
			// Count of 6 with base 4 gives 2, and a Count of 8 gives 0.
			uint alignAmount = (uint)(cmd.Count % alignBase != 0 ? (alignBase - cmd.Count % alignBase) : 0);
			for( int i = 0; i < alignAmount; i++ )
			{
				cmd.Add( 0 );
			}
		}

		#endregion

        #region IOfflinePaintCommandFactory Members

        public IVisualPaintCommand CreateDrawBitmap( String stBitmapId, Rectangle rect, uint dwImageFlags, uint dwTransparentColor, byte[] horiFact, byte[] vertFact )
        {      
			Rectangle offsetRect = rect;
			// The bitmap id is encoded as UTF-8 or in the system default code page, depending on
			// the visual project setting.
			System.Text.Encoding enc = EncodingHelper.GetEncodingCheckUTF8();
			byte[] stzBitmapId = new byte[enc.GetByteCount( stBitmapId )];
			enc.GetBytes( stBitmapId, 0, stBitmapId.Length, stzBitmapId, 0 );

			List<byte> commandBytes = new List<byte>();
			// The tag comes first because CreateCommand reads it to choose
			// OfflineDrawImageCommand.
			WriteDWord( commandBytes, (uint) CommandTag.DrawImage );
			WriteWord( commandBytes, 0 );
			// The length field holds the encoded byte count, matching the bytes appended after it,
			// which can exceed the character count once UTF-8 needs more than one byte per
			// character.
			WriteWord( commandBytes, (ushort) stzBitmapId.Length );
			commandBytes.AddRange( stzBitmapId );
			// The corners follow as X,Y word pairs in the order top-left, top-right, bottom-right,
			// bottom-left; for example, rect (10,20,30,40) writes 10,20 40,20 40,60 10,60. The
			// ushort cast keeps only the low 16 bits of each coordinate.
			WriteWord( commandBytes, (ushort) offsetRect.X );
			WriteWord( commandBytes, (ushort) offsetRect.Y );
			WriteWord( commandBytes, (ushort) (offsetRect.X + offsetRect.Width) );
			WriteWord( commandBytes, (ushort) offsetRect.Y );
			WriteWord( commandBytes, (ushort) (offsetRect.X + offsetRect.Width) );
			WriteWord( commandBytes, (ushort) (offsetRect.Y + offsetRect.Height) );
			WriteWord( commandBytes, (ushort) offsetRect.X );
			WriteWord( commandBytes, (ushort) (offsetRect.Y + offsetRect.Height) );
			WriteDWord( commandBytes, dwImageFlags );
			WriteDWord( commandBytes, dwTransparentColor );
            // The factor arrays are appended raw, with no alignment and no length field, and each
            // one is skipped when it is null.
            if(horiFact != null)
			    commandBytes.AddRange(horiFact);
            if(vertFact != null)
			    commandBytes.AddRange(vertFact);			

			// The buffer is parsed as Intel byte order to match the little-endian writes above,
			// and dwLen is the full byte count.
			return CreateCommand( commandBytes.ToArray(), true, (uint)commandBytes.Count );
        }

        public IVisualPaintCommand CreateCommand( byte[] data, bool bIntelByteOrder, uint dwLen )
		{
			// The reader starts at index 0, so the first DWord it reads is the tag.
			ReadHelper rh = new ReadHelper( data, bIntelByteOrder, dwLen );
			switch( (CommandTag) rh.ReadDWord() )
			{
				case CommandTag.DrawRect:
					return new OfflineDrawRectCommand( rh, false );
				case CommandTag.DrawBitmap:
					return new OfflineDrawBitmapCommand( rh );
				case CommandTag.DrawImage:
					return new OfflineDrawImageCommand( rh );
				case CommandTag.DrawImageOffline:
					return new OfflineDrawImageCommand2( rh );
				case CommandTag.DrawPolygon:
					return new OfflineDrawPolygonCommand( rh );
				case CommandTag.DrawTextA:
					// ANSI and wide text share one class; the second argument selects wide-string
					// decoding, and the third is true only for the 2Points tags further down.
					return new OfflineDrawTextCommand( rh, false, false );
				case CommandTag.DrawTextW:
					return new OfflineDrawTextCommand( rh, true, false );
				case CommandTag.SetFill:
					return new SetFillCommand( rh );
				case CommandTag.SetRadius:
					return new SetRoundedRectangleRadiusCommand( rh );
				case CommandTag.SetLine:
					return new SetLineCommand( rh );
				case CommandTag.SetFont:
					return new SetFontCommand( rh );
				case CommandTag.InvalidateRect:
					return new OfflineInvalidateRectCommand( rh );
				case CommandTag.DrawButtonOnClient:
					return new OfflineDrawButtonOnClientCommand( rh );
				case CommandTag.ClipRect:
					return new OfflineClipRectCommand( rh );
				case CommandTag.UnClipRect:
					return new OfflineUnClipRectCommand( rh );
				case CommandTag.CreateNativeControl:
					return new CreateNativeControlCommand( rh );
				case CommandTag.CallNativeControlMethod:
					return new CallNativeControlMethodCommand( rh );
				case CommandTag.MoveNativeControl:
					return new MoveNativeControlCommand( rh );
				case CommandTag.ShowNativeControl:
					return new ShowNativeControlCommand( rh );
				case CommandTag.SetGradientFill:
					return new SetGradientFillCommand( rh, false );
				case CommandTag.DrawPie:
					return new OfflineDrawPieCommand( rh );
				case CommandTag.DrawPixels:
					return new OfflineDrawPixelsCommand( rh );
				case CommandTag.DrawRectangle2Points:
					return new DrawRectCommand( rh, true );
				case CommandTag.DrawTextA2Points:
					return new DrawTextCommand( rh, false, true );
				case CommandTag.DrawTextW2Points:
					return new DrawTextCommand( rh, true, true );
				case CommandTag.SetGradientFillOptimized:
					return new SetGradientFillCommand( rh, true );
				case CommandTag.DrawPolygonF:
					return new DrawPolygonFCommand( rh );
				case CommandTag.DrawRectangleF:
					return new DrawRectFCommand( rh, false );
				case CommandTag.DrawRectangle2PointsF:
					return new DrawRectFCommand( rh, true );
				case CommandTag.SetAntialiasing:
					return new SetAntialiasingCommand( rh );
				// An unknown tag produces a DummyPaintCommand instead of an exception, and the
				// rest of the buffer is left unread.
				default:
					return new DummyPaintCommand();
			}          
		}

		#endregion

        #region IOfflinePaintCommandFactoryEx2 Members

        /// <summary>
        /// Create a 'draw HTML5 control' paint command.
        /// </summary>
        /// <param name="rect">Rectangle where the HTML5 control shall be displayed.</param>
        /// <param name="bitmap">Bitmap which will be shown as representation of the HTML5 control.</param>
        /// <returns>Paint command for drawing a HTML5 control on a certain rectangle.</returns>
        public IVisualPaintCommand CreateDrawHTML5Control( Rectangle rect, Bitmap bitmap = null )
        {
            // No bytes are parsed here; the rectangle and the optional bitmap go straight to the
            // command.
            return new DrawHTML5ControlCommand( rect, bitmap );
        }
        #endregion
    }
}
