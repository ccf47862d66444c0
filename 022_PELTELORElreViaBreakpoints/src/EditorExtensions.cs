/*
 * Builds a display text "full object name - position text" for a source position, from either an
 * editor or a project handle and object guid.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Breakpoints
{
   internal static class EditorExtensions
   {
      public static string GetLocationText(this IEditor editor, long nPosition)
      {
         return GetLocationText(editor.ProjectHandle, editor.ObjectGuid, nPosition);
      }

      public static string GetLocationText(int projectHandle, Guid objectGuid, long nPosition)
      {
         // Any exception from the name lookup, object read or position text results in an empty
         // string instead of propagating.
         try
         {
            string projectLocation = APEnvironment.ObjectMgr.GetFullName(projectHandle, objectGuid);
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            System.Diagnostics.Debug.Assert(mo != null);
            string sourceCodeLocation = mo.Object.GetPositionText(nPosition);
            return projectLocation + @" - " + sourceCodeLocation;
         }
         catch
         {
            return string.Empty;
         }
      }
   }
}
