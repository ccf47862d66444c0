using System;

namespace PELTELOR.ElreVia.AutoDeclare;
#pragma warning disable S2346 // Flags enumerations zero-value members should be named "None"
/// <summary>
/// Bits can be combined; None asks for no special handling.
/// </summary>
[Flags]
internal enum EInitValueFlags
{
   None = 0x00000,
   ReturnStringEvenIfDefaultValue = 0x00001,
   ArrayInit = 0x00002,
   ArrayOfArray = 0x00004,
   // An FB_Init parameter list: written even where it is empty.
   ParameterList = 0x00008,
}
