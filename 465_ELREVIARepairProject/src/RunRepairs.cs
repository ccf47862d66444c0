/*
 * Loads a project file through the object manager into a fresh temporary directory, caches a
 * metadata stub for every object in it, runs the parent-GUID repair on those stubs and saves the
 * result to a new file. The stub dictionary is shared with WrongParentObjectGuidRepair, which
 * replaces its entries as it modifies objects. On every path out of Run, a loaded project is
 * closed and the temporary directory deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.RepairProject
{
    public class RunRepairs
    {
        /// <summary>
        /// Resolved in the constructor, which throws when no IObjectManager8 system instance
        /// exists, so Run uses it without null checks.
        /// </summary>
        private readonly IObjectManager8 _objectManager;

        /// <summary>
        /// Keyed by object GUID and filled by GetAllObjects; Dictionary.Add throws on an existing
        /// key, so a second Run on the same instance fails at the first object already listed.
        /// </summary>
        private readonly Dictionary<Guid, IMetaObjectStub> _metaObjectStubs = new Dictionary<Guid, IMetaObjectStub>();

        //--------------------------------------------------------------------------------------------------------------
        public RunRepairs()
        {
            _objectManager = ComponentManager.Singleton.TryGetSystemInstance<IObjectManager8>();
            if (_objectManager == null)
            {
                throw new InvalidOperationException("IObjectManager8 was not found.");
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        public void Run(string sourcePath, string destinationPath)
        {
            // A random name under the system temp path gives each run its own working directory,
            // which LoadProject receives and the finally block removes.
            string tmpDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            LongPathDirectory.CreateDirectory(tmpDir, false, true);

            // -1 marks that no project is loaded, so the finally block skips CloseProject when
            // loading failed or threw.
            int projectHandle = -1;
            try
            {
                string projectName = Path.GetFileName(sourcePath);
                using (AuthFileStream sourceFileStream = LongPathFile.Open(sourcePath, FileMode.Open))
                {
                    Console.Out.WriteLine("Load project: " + sourcePath);
                    projectHandle = _objectManager.LoadProject(sourceFileStream, projectName, tmpDir);
                    _objectManager.GetProfile(projectHandle, out _, out var profileName);
                    Console.Out.WriteLine("Profile: " + profileName);
                }

                // Returning here still runs the finally block, so the temporary directory is
                // cleaned up.
                if (projectHandle < 0)
                {
                    return;
                }

                GetAllObjects(projectHandle);

                WrongParentObjectGuidRepair wrongParentObjectGuidRepair =
                    new WrongParentObjectGuidRepair(_objectManager, _metaObjectStubs);
                if (wrongParentObjectGuidRepair.Detect())
                {
                    wrongParentObjectGuidRepair.Fix();
                }

                string fileName = Path.GetFileName(destinationPath);
                // CreateNew makes the open fail when the destination already exists; that
                // exception is caught below, and the existing file is not overwritten.
                using (AuthFileStream destinationFileStream = LongPathFile.Open(destinationPath,
                           FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, 0x400,
                           FileOptions.None))
                {
                    Console.Out.WriteLine("Save project: " + destinationPath);
                    _objectManager.SaveProject(projectHandle, destinationFileStream, fileName);
                    _objectManager.GetProfile(projectHandle, out _, out string profileName);
                    Console.Out.WriteLine("Profile: " + profileName);
                }
            }
            catch (Exception exception)
            {
                // Errors are printed and not rethrown; the caller sees Run return normally.
                Console.Error.WriteLine("Error: " + exception.Message);
            }
            finally
            {
                // The project is closed only if the handle is valid and the object manager still
                // reports it as existing.
                if (projectHandle >= 0 && _objectManager.ExistsProject(projectHandle))
                {
                    _objectManager.CloseProject(projectHandle);
                }

                if (!String.IsNullOrEmpty(tmpDir) && LongPathDirectory.Exists(tmpDir))
                {
                    LongPathDirectory.SafeDeleteDir(tmpDir, true);
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void GetAllObjects(int projectHandle)
        {
            // Every object GUID in the project gets its stub cached; Detect later walks this whole
            // set.
            Guid[] allObjects = _objectManager.GetAllObjects(projectHandle);
            foreach (Guid objectGuid in allObjects)
            {
                IMetaObjectStub metaObjectStub = _objectManager.GetMetaObjectStub(projectHandle, objectGuid);
                _metaObjectStubs.Add(objectGuid, metaObjectStub);
            }
        }
    }
}
