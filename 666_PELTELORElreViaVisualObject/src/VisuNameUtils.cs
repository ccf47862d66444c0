using PELTELOR.ElreVia.Core;
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;

namespace PELTELOR.ElreVia.VisualObject
{
	#region VisuNameUtils

    /// <summary>
    /// Internal utility class with methods to obtain the runtime name of a visualization.
    /// </summary>
    static class VisuNameUtils
    {
        /// <summary>Returns the runtime name of the specified visualization.</summary>
        /// <param name="vo">Visualization for that to return the runtime name.</param>
        /// <param name="bBefore33">True if the compatibility version of the project to which this visu belongs is before 3.3 else false.</param>
        /// <param name="gdSearchingApplication">The guid of the application of the primary project in which we are searching visu objects.</param>
        /// <returns>runtime name</returns>
        public static string GetFullVisuname(IVisualObject vo, Guid gdSearchingApplication, bool bBefore33)
        {
            // Builds the name from the meta object stub looked up by project handle and object
            // guid, not from vo itself.
            if (vo == null)
                throw new ArgumentNullException("vo");
            if (vo.MetaObject == null)
                throw new ArgumentException("vo");
            var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid);

            // Projects older than 3.3 use the separate naming rules in VisuNameUtilsBefore33.
            if (bBefore33)
                return VisuNameUtilsBefore33.GetFullVisuname(mos);
            return GetFullVisuname(mos, gdSearchingApplication);
        }

        /// <summary>Returns the runtime name of the specified visualization.</summary>
        /// <param name="mosVisu">Visualization for that to return the runtime name.</param>
        /// <param name="gdSearchingApplication">The guid of the application of the primary project in which we are searching visu objects.</param>
        /// <returns>runtime name</returns>
        public static string GetFullVisuname(IMetaObjectStub mosVisu, Guid gdSearchingApplication)
        {
            // This overload always checks that the stub really is a visualization.
            return GetFullVisuname(mosVisu, gdSearchingApplication, true);
        }

        /// <summary>Returns the runtime name of the specified visualization.</summary>
        /// <param name="mosVisu">Visualization for that to return the runtime name.</param>
        /// <param name="gdSearchingApplication">The guid of the application of the primary project in which we are searching visu objects.</param>
        /// <param name="bCheckForVisu">True if we have to check whether the passed object is a visu.</param>
        /// <returns>runtime name</returns>
        public static string GetFullVisuname(IMetaObjectStub mosVisu, Guid gdSearchingApplication, bool bCheckForVisu)
        {
            if (mosVisu == null)
                throw new ArgumentNullException("mosVisu");
            // Throws ArgumentException when the object type does not implement IVisualObject,
            // unless bCheckForVisu is false.
            if (bCheckForVisu && !typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType))
                throw new ArgumentException("mosVisu");

            string stFullname = mosVisu.Name;

            // Visualizations from the primary project keep their plain name; those from other
            // projects are prefixed with their namespace. Example: "Main" in a project mapped to
            // "Lib" becomes "Lib.Main".
            if (mosVisu.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                string stNamespace = ProjectHandleToNamespaceMapping.Singleton.GetProjectNamespace(mosVisu.ProjectHandle, gdSearchingApplication);
                // Without a mapped namespace the plain name is returned even for another project.
                if (!string.IsNullOrEmpty(stNamespace))
                    stFullname = string.Format("{0}.{1}", stNamespace, stFullname);
            }

            return stFullname;
        }
    }

	#endregion

}
