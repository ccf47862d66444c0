/*
 * Checks loaded library projects and returns, rather than throws, an exception describing the
 * first problem found, or null.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System.Linq;

namespace PELTELOR.ElreVia.LibManObject
{
    //! <exclude/>
    public static class Verifier
    {
        /// <summary>
        /// Looks at objects whose type provides a language model but is not a library manager. Each
        /// one is read and checked, through the object's own meta object, for incomplete
        /// deserialization. The first such object marks a ManagedLibrary instance as incomplete and
        /// yields an exception naming the project and the object.
        /// </summary>
        public static ManagedLibraryIncompletelyLoadedException VerifyLibraryForIncompletelyLoadedObjects(IProject project,
            IManagedLibrary library)
        {
            var desiredObjects = APEnvironment.ObjectMgr.GetAllObjects(project.Handle)
                .Select(gd => APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, gd))
                .Where(mos => typeof(ILanguageModelProvider2).IsAssignableFrom(mos.ObjectType) &&
                              !typeof(ILibManObject).IsAssignableFrom(mos.ObjectType));
            if (desiredObjects.Any())
            {
                foreach (var metaObject in desiredObjects)
                {
                    IMetaObject5 mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, metaObject.ObjectGuid) as IMetaObject5;
                    mo = (mo?.Object?.MetaObject) as IMetaObject5;
                    if (mo?.DeserializedIncompletely == true)
                    {
                        if (library is ManagedLibrary managedLibrary)
                        {
                            managedLibrary.Incomplete = true;
                        }
                        return new ManagedLibraryIncompletelyLoadedException(project.Id, mo.Name);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only libraries implementing IManagedLibrary6 that support verification and fail it
        /// produce an exception; all others give null.
        /// </summary>
        public static Exception VerifyLegacySignedCompiledLibrary(IManagedLibrary library)
        {
            var connLib = library as IManagedLibrary6;
            if (connLib != null && connLib.SupportsVerification && !connLib.IsVerified())
            {
                return new ManagedLibraryNotVerifiedException(library.DisplayName);
            }
            return null;
        }
    }
}
