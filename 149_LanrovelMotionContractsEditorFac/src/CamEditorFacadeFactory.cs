/*
 * Builds the editor facades by loading a separate implementation assembly from
 * CamEditorDefinitions.ApplicationPath and instantiating concrete classes named by string, so this
 * assembly needs no compile-time reference to them. Each create method goes through LoadInstance,
 * which turns any failure into null, so callers must check the result before use.
 */
using System;
using System.IO;
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public static class CamEditorFacadeFactory {
        public static ICamEditorFacade CreateNewCamEditorFacade(
            ControlCreatorDelegate createCamWrapperControlDelegate
        ) {
            var facade = LoadInstance<ICamEditorFacade>(Path.Combine(CamEditorDefinitions.ApplicationPath, "Lanrovel.Motion.Implementations.EditorFacade.dll"), "Lanrovel.Motion.Implementations.EditorFacade.View.CamEditorFacade");
            if (facade != null) {
                // The wrapper-control delegate is attached only when loading succeeded; on failure
                // the delegate is dropped and null is returned.
                facade.CreateCamWrapperControl = createCamWrapperControlDelegate;
            }
            return facade;
        }

        public static IDataFacade CreateNewDataFacade() {
            return LoadInstance<IDataFacade>(Path.Combine(CamEditorDefinitions.ApplicationPath, "Lanrovel.Motion.Implementations.EditorFacade.dll"), "Lanrovel.Motion.Implementations.EditorFacade.Data.DataFacade");
        }

        public static ITrackFileChecker CreateNewTrackFileChecker() {
            return LoadInstance<ITrackFileChecker>(Path.Combine(CamEditorDefinitions.ApplicationPath, "Lanrovel.Motion.Implementations.EditorFacade.dll"), "Lanrovel.Motion.Implementations.EditorFacade.Data.TrackFileChecker");
        }

        [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true)]
        internal static T LoadInstance<T>(string assemblyPath, string typeName)
            where T : class {
            // A missing file, an unknown type name (GetType returns null and CreateInstance then
            // throws) or a type without a public parameterless constructor all end in the catch
            // and return null. A type that loads but does not implement T also yields null through
            // the as cast.
            try {
                var type = Assembly.LoadFrom(assemblyPath).GetType(typeName);
                return Activator.CreateInstance(type) as T;
            } catch (Exception) {
                return null;
            }
        }
    }
}
