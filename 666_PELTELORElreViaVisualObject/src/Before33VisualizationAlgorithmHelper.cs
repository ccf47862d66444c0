using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Standard algorithm helper for code generation up to version 3.3.
    /// Involves localizing the visualization itselves, which is really slow.
    /// </summary>
    /// 
    /// <since>3.5.14.0</since>
    [TypeGuid("{D94606DF-6B19-45C3-AA6E-4F551417DD0C}")]
    public class Before33VisualizationAlgorithmHelper : IVisualObjectSearchAlgorithms
    {
        /// <summary>
        /// Gets the visualization object specified by its full declared namespace path
        /// </summary>
        /// <param name="stPath">The path (for example, MyVisu.SubNamespace)</param>
        /// <param name="iProjectHandle">out: project handle of this visualization</param>
        /// <param name="gdObject">out: GUID of the visualization</param>
        /// <returns>true if the visualization was found</returns>
        public bool FindVisualization(string stPath, out int iProjectHandle, out Guid gdObject)
        {
            // Without a primary project there is no handle to search from, so this fails early
            // instead of passing a null reference on.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                throw new InvalidOperationException("FindVisualization must only be called when there is a primary project");
            }

            return ObjectUtils.FindVisualObjectBefore33(stPath, APEnvironment.Engine.Projects.PrimaryProject.Handle, out iProjectHandle, out gdObject);
        }

        /// <summary>
        /// Returns the full visualization name (path).
        /// </summary>
        /// <param name="iProjectHandle">Project handle where the visualization lives in</param>
        /// <param name="gdVisualization">GUID of the visualization</param>
        /// <returns>Visualization's path (i.e. MyVisu.SubNamespace.<em>VisuName</em>).</returns>
        public string GetVisualizationPath(int iProjectHandle, Guid gdVisualization)
        {
            IMetaObjectStub mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdVisualization);

            // GetMetaObjectStub is called before the type check, so a missing object fails there
            // and never reaches this exception.
            if (!typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType))
            {
                throw new ArgumentException("Object identification does not point to a visualization");
            }

            return GetVisuFullName(mosVisu);
        }

        /// <summary>
        /// Returns the full visualization name (path).
        /// </summary>
        /// <param name="gdVisualization">GUID of the visualization</param>
        /// <param name="iProjectHandleApp">Project handle for application</param>
        /// <param name="gdApp">GUID of application</param>
        /// <param name="iProjectHandle">Project handle where the visualization lives</param>
        /// <returns>Visualization's full name.</returns>
        public string GetVisualizationPath(int iProjectHandle, Guid gdVisualization, int iProjectHandleApp, Guid gdApp)
        {
            IMetaObjectStub mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdVisualization);

            if (!typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType))
            {
                throw new ArgumentException("Object identification does not point to a visualization");
            }

            IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandleApp, gdApp);
            // This message repeats the one for the visualisation check even though here the
            // application is the object being checked.
            if (!typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(mosApp.ObjectType))
            {
                throw new ArgumentException("Object identification does not point to a visualization");
            }

            return VisuNameUtilsBefore33.GetFullVisuname(mosVisu, mosApp);
        }

        /// <summary>
        /// Retrieves the library's display name for project handle p_iProjectHandle.
        /// </summary>
        public string GetLibraryDisplayName(int iProjectHandle)
        {
            return ObjectUtils.GetLibraryDisplayName(iProjectHandle);
        }

        /// <summary>
        /// Gets the visualization object specified by its full visu path name.
        /// This function is convenient for scanning visualization elements.
        /// </summary>
        /// <param name="stPath">The path (i.e. MyVisu.SubPath.MyVisu2). Last Element must be a Visualization.</param>
        /// <param name="iProjectHandle">out: project handle of the visualization</param>
        /// <param name="gdObject">out: GUID of the visualization</param>
        /// <returns>true if the visualization was found</returns>
        public bool FindVisualization(string stPath, int iSearchingProjectHandle, out int iProjectHandle, out Guid gdObject)
        {
            return ObjectUtils.FindVisualObjectBefore33(stPath, iSearchingProjectHandle, out iProjectHandle, out gdObject);
        }

        /// <summary>
        /// This is overridable so a subclass can add caching of namespace names without changing
        /// the lookup.
        /// </summary>
        protected virtual string GetVisuFullName(IMetaObjectStub mos)
        {
            return VisuNameUtilsBefore33.GetFullVisuname(mos);
        }
    }

}
