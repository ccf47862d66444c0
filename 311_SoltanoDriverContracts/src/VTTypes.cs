using System.Diagnostics.CodeAnalysis;

namespace Soltano.Driver.Contracts
{
  /// <summary>Describes Lanrovel data types.
  /// For i386 machines (according to System.Runtime.InteropServices.VarEnum)</summary>
  public enum VTTypes 
  {
    Empty = 0,
    I2 = 2,
    I4 = 3,
    R4 = 4,
    R8 = 5,
    Bstr = 8,
    Bool = 11,
    I1 = 16,
    UI1 = 17,
    UI2 = 18,
    UI4 = 19,
    I8 = 20,
    UI8 = 21,
    /// <summary>
    /// Equals the byte type 17 combined with the array flag 8192.
    /// </summary>
    UI1Arr = 8209,
    /// <summary>Raw data block (VarEnum VT_BLOB).</summary>
    CanBlank = 65,

    // Names the drivers and protocols use for the types above
    Eklschar = I1,
    Eklbyte = UI1,
    Eklint = I2,
    Eklword = UI2,
    Eklint32 = I4,
    Eklword32 = UI4,
    Eklint64 = I8,
    Eklword64 = UI8,
    Eklfloat = R4,
    Eklreal = R8,
    Eklstring = Bstr,
    Eklbool = Bool,
    Eklsbyte = UI1Arr,
    VtSInt8 = I1,
    VtUInt8 = UI1,
    VtSInt16 = I2,
    VtUInt16 = UI2,
    VtSInt32 = I4,
    VtUInt32 = UI4,
    VtRFloat = R4,
    VtBool = Bool,
  }
}
