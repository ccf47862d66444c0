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
  }
}
