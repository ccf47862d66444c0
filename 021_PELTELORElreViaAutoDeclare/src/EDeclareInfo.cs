/*
 * Bit flags for how an auto-declared variable is placed; each member is its own bit, so members
 * combine with bitwise OR.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.AutoDeclare;

[Flags]
[SuppressMessage("Critical Code Smell", "S2346:Flags enumerations zero-value members should be named \"None\"", Justification = "I prefer 'Undefined' instead of 'None'")]
internal enum EDeclareInfo
{
   /// <summary>
   /// Zero sets no bit, so HasFlag(Undefined) is true for every value.
   /// </summary>
   Undefined                  = 0x00000,

   VarLocal                   = 0x00001, // ローカル変数
   InstanceVar                = 0x00004, // インスタンス変数
   DeclareInParentObject      = 0x00010, // 親オブジェクトで宣言
   StructureMember            = 0x00020, // 構造体のメンバ
   VarInput                   = 0x00040, // 入力変数
}
