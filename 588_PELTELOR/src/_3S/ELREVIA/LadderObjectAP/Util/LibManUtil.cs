/*
 * Maps a signature to the handle of the project it comes from. A signature with a null or empty
 * library path belongs to the primary project. Otherwise, the loaded projects are searched for one
 * whose Id equals the path, ignoring case.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ELREVIA.LadderObject;

namespace _3S.ELREVIA.LadderObjectAP.Util
{
    /// <summary>
    ///     Provides utility methods for the library manager.
    /// </summary>
    public static class LibManUtil
    {
        #region Methods

        internal static IProject GetProjectByLibraryId(string stLibraryId)
        {
            return APEnvironment.Engine.Projects.Projects.FirstOrDefault(project =>
                string.Compare(project.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0);
        }

        internal static int GetProjectHandleForSignature(ISignature sign)
        {
            // Stays -1 when the library path names no loaded project.
            var projectHandle = -1;
            if (string.IsNullOrEmpty(sign.LibraryPath))
            {
                projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else
            {
                var project = GetProjectByLibraryId(sign.LibraryPath);
                if (project != null)
                {
                    projectHandle = project.Handle;
                }
            }

            return projectHandle;
        }

        #endregion
    }
}
