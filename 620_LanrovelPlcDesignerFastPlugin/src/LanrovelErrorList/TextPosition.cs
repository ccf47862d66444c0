/*
 * Packs a row number into bits 16 to 31 and a column number into bits 0 to 15 of one PositionId.
 */
using System;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  public class TextPosition
  {
    public static long ROWMASK = 0xFFFF0000;
    public static long COLUMNMASK = 0xFFFF;

    public long PositionId { get; set; }
    
    public int Row
    {
      // Mask shift: Bit 31 - Bit16, int is requested, 
      // cut Bits 17 - 32 and  shift to the right  
      get { return (int)(PositionId & ROWMASK) >> 16; } 
      // The setters OR bits in without clearing. On a new instance, Row = 3 then Column = 5 gives
      // 0x30005, but setting Row twice mixes both values.
      set { PositionId |= (Int64)(value & (ROWMASK >> 16)) << 16; }
    }

    public int Column { get { return (int)(PositionId & COLUMNMASK); } set { PositionId |= (Int64)(value & COLUMNMASK); } }

    public String Text { get; set; } = String.Empty;

    public TextPosition()
    { 
    }

    public TextPosition(long lPositionId)
    {
      this.PositionId = lPositionId;
    }
  }
}
