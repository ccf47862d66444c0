using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibManObject;
using guid = System.Guid;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Resolves information for the placeholder CmpTargetVisu.
    /// </summary>
    [TypeGuid("{26CB9457-8EDB-4537-8BD2-170C3DE77D60}")]
    public class VisuLibraryResolver : ILibraryPlaceholderResolution3
    {
        #region ILibraryPlaceholderResolution3 Members

        /// <summary>
        /// Resolves the given placeholder.
        /// </summary>
        /// <param name="tarset">The target settings object.</param>
        /// <param name="appObjectGuid">The object GUID of the application for which the placeholder has to be resolved.
        /// If Guid.Empty is passed, then the primary application has to be considered.</param>
        /// <param name="stPlaceholderName">The placeholder to be resolved.</param>
        /// <param name="stDefaultLibrary">The default library.</param>
        /// <param name="bConsiderRedirection">Determines whether to consider a target redirection when resolving the placeholder.</param>
        /// <param name="stDefaultNamespace">The default namespace. May be null, if no namespaces are supported.</param>
        /// <param name="stResolutionInfo">May be empty. Gets assigned by each resolver with an informational
        /// or error message about how the placeholder was resolved.</param>
        /// <param name="bHasBeenRedirected">Determines whether a target redirection has been applied.</param>
        /// <returns>The resolved library path or null, if this resolver has no special handling for the given placeholder.</returns>
        public string ResolvePlaceholder(ITargetSettings tarset, guid appObjectGuid, string stPlaceholderName,
            string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, 
            out bool bHasBeenRedirected)
        {
            // All out parameters are assigned up front because C# requires them on every path,
            // including the null return for other placeholders.
            stResolutionInfo = string.Empty;
            stDefaultNamespace = string.Empty;
            bHasBeenRedirected = false;

            // Plain string equality, so the match is ordinal and case sensitive.
            if (stPlaceholderName == "CmpTargetVisu")
            {
                // use the library placeholder resolution service to resolve std placeholders
                string stResolution = APEnvironment.PlaceholderResolution.ResolvePlaceholder(tarset, appObjectGuid, 
                    stPlaceholderName, stDefaultLibrary, bConsiderRedirection, out stDefaultNamespace, out stResolutionInfo, 
                    out bHasBeenRedirected);

                // The standard resolution is passed through the device check, which may replace
                // stResolutionInfo and return an empty path.
                return CheckResolution(tarset, appObjectGuid, stResolution, ref stResolutionInfo);
            }
            return null;
        }

        /// <summary>
        /// Returns the names of all placeholders that are handled by this resolver.
        /// </summary>
        public string[] GetPlaceholderNames(ITargetSettings tarset)
        {
            return new[] { "CmpTargetVisu" };
        }

        #endregion

        #region ILibraryPlaceholderResolution2 Members

        /// <summary>
        /// Resolves the given placeholder.
        /// </summary>
        /// <param name="tarset">The target settings object.</param>
        /// <param name="stPlaceholderName">The placeholder to be resolved.</param>
        /// <param name="stDefaultLibrary">The default library.</param>
        /// <param name="stDefaultNamespace">The default namespace. May be null, if no namespaces are supported.</param>
        /// <returns>The resolved library path or null, if this resolver has no special handling for the given placeholder.</returns>
        public string ResolvePlaceholder(ITargetSettings tarset, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
        {
            stDefaultNamespace = string.Empty;

            // Only the exact name CmpTargetVisu is handled; every other name returns null.
            if (stPlaceholderName == "CmpTargetVisu")
            {
                // use the library placeholder resolution service to resolve std placeholders
                string stResolution = APEnvironment.PlaceholderResolution.ResolvePlaceholder(tarset, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace);

                //pass empty arguments, because this method does not provide an appObjectGuid
                string stResolutionInfo = string.Empty;
                // With guid.Empty no application is looked up, so on devices with only optional
                // support this overload always yields an empty path.
                return CheckResolution(tarset, guid.Empty, stResolution, ref stResolutionInfo);
            }
            return null;
        }

        

        #endregion
  
        #region Helper Methods

        /// <summary>
        /// The placeholder should only be redirected, if relevant for the current device.
        /// </summary>
        private static string CheckResolution(ITargetSettings tarset, guid appGuid, string stResolution, ref string stResolutionInfo)
        {
            // An empty string, unlike null, still reports the placeholder as handled by this
            // resolver, just with no library.
            if (stResolution == null)
            {
                return string.Empty;
            }

            var helper = new VisualizationTargetsettings(tarset);
            // Full device support returns the path without touching the project.
            if (helper.SupportsTargetVisualization)
            {
                return stResolution;
            }

            // Optional support needs a target visualization in the application's manager that is
            // not excluded from build.
            if (helper.SupportsTargetVisualizationOptionally && ExistsRelevantTargetvisuObject(appGuid))
            {
                return stResolution;
            }

            // Only this rejection path overwrites the info from the standard service.
            stResolutionInfo = Strings.ResolutionInfo_TargetvisuResolver;
            return string.Empty;
        }

        /// <summary>
        /// Checks if in the managermodule of the application a targetvisu-object exists which should be considered for build.
        /// </summary>
        /// <returns>True if an according object has been found, false otherwise.</returns>
        private static bool ExistsRelevantTargetvisuObject(guid appGuid)
        {
            // Yields null without a primary project, for guid.Empty, or for a GUID unknown in the
            // primary project.
            IMetaObjectStub appStub = TryGetPrimaryProjectApplication(appGuid);

            if (appStub != null)
            {
                IMetaObjectStub applicationManager = Utilities.FindAccordingVisualManagerStub(appStub.ProjectHandle, appStub.ObjectGuid);
                if (applicationManager != null)
                {
                    var clientsCollection = new ClientsCollection(applicationManager.ProjectHandle, applicationManager.ObjectGuid);
                    if (clientsCollection.ContainsTargetvisu)
                    {
                        // First() relies on ContainsTargetvisu meaning at least one is returned,
                        // otherwise it throws; only the first object is checked.
                        var targetVisu = clientsCollection.GetTargetVisus().First();
                        if (Utilities.IsExcludedFromBuild(targetVisu.MetaObjectStub) == false)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;            
        }
        #endregion

        static IMetaObjectStub TryGetPrimaryProjectApplication(guid appGuid)
        {
            //fool-proofed for cases when VisuLibraryResolver is used within library management all over <= V4.1
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return null;
            }
            
            // guid.Empty makes the whole check false, so the primary application is never searched
            // for here.
            if (appGuid == guid.Empty)
            {
                return null;
            }

            // Existence is checked before fetching the stub so an unknown GUID yields null here;
            // only the primary project is searched.
            if (!APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid))
            {
                return null;
            }

            return APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
        }
    }
}
