/*
 * Opens the project behind a managed library and reports a certificate-related failure as a
 * returned exception rather than a thrown one.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    //! <exclude/>
    public static class ProjectLoaderService
    {
        /// <summary>
        /// Returns null on success, and also when the operation is cancelled for another reason, in
        /// which case project stays null. Other exceptions from opening propagate.
        /// </summary>
        public static Exception TryLoadLibraryInternal(IManagedLibrary library, string stPath, out bool bIsCompiledLibrary, out IProject project)
        {
            bIsCompiledLibrary = false;
            project = null;

            // Virtual libraries already hold their project, so only the compiled flag is read from
            // its attributes.
            if (library is IVirtualManagedLibrary virtualManagedLibrary)
            {
                project = virtualManagedLibrary.GetProject();
                bIsCompiledLibrary = project.HasAttribute(ProjectAttributes.CompiledLibrary);
            }
            else
            {
                bIsCompiledLibrary = ProjectStructureHelper.IsCompiledLibrary(stPath);
                // The file is opened read-only as a library, marked either as compiled or as
                // providing a language model.
                Guid primaryLibraryAttributes = bIsCompiledLibrary ? ProjectAttributes.CompiledLibrary.Guid : ProjectAttributes.ProvidesLanguageModel;
                LList<Guid> attributes = new LList<Guid>
                {
                    ProjectAttributes.Library.Guid,
                    ProjectAttributes.ReadOnly,
                    primaryLibraryAttributes
                };
                try
                {
                    project = APEnvironment.Engine.Projects.OpenProject(stPath, attributes.ToArray());
                }
                catch (SilentOperationCancelledException ex)
                {
                    if (ex.InnerException is X509UsageException)
                    {
                        return new ManagedLibraryNotVerifiedException(library.DisplayName);
                    }
                }
            }
            return null;
        }
    }
}
