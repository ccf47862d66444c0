/*
 * Combinable bit flags: StdDialogsValid | StdDialogs gives 3, and UserMgmtDialogsValid |
 * UserMgmtDialogs gives 12.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject
{
  [Flags]
  public enum ReferencingFlags
  {
    None = 0,
    StdDialogsValid = 1,
    StdDialogs = 2,
    UserMgmtDialogsValid = 4,
    UserMgmtDialogs = 8,
  }
}
