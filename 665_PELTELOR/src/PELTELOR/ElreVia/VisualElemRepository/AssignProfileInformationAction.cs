/*
 * File-system actions for the undo framework, plus a write action that serializes profile
 * information. Deleting is split in two steps: Redo renames the file or folder to a GUID name in
 * the same folder, and Undo renames it back. Only Finish removes the renamed item for good. The
 * create actions make a folder or file on Redo and remove it on Undo. Read-only content makes a
 * delete fail at Redo time, before anything is moved.
 */
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class WriteProfileInfoFileAction : AbstractWriteFileAction
    {
        private VisualElemRepository.Profiles.ProfileInformation _profileInfo;

        public WriteProfileInfoFileAction(string stFileName, VisualElemRepository.Profiles.ProfileInformation profileInfo) : base(stFileName)
        {
            if (profileInfo == null)
            {
                throw new ArgumentNullException("profileInfo");
            }

            _profileInfo = profileInfo;
        }

        public override void WriteToFile(System.IO.Stream stream)
        {
            LoadSaveHelper.SaveObject(this._profileInfo, stream);
        }
    }

    public abstract class DeleteActionBase : IUndoAction
    {
        private string _stElement;
        private string _stRootFolder;
        /// <summary>
        /// Guid.Empty until the first Redo; each Redo picks a fresh GUID that names the renamed
        /// item.
        /// </summary>
        private Guid _gdRenameName;

        protected abstract bool Exists();
        protected abstract void Rename(bool bToGuid);
        protected abstract void Delete();

        protected DeleteActionBase(string stPath)
        {
            // The fields are set before Exists runs because the derived Exists reads ElementPath.
            // Calling the abstract method from the constructor works because the derived classes
            // keep no state of their own.
            this._stRootFolder = System.IO.Path.GetDirectoryName(stPath);
            this._stElement = System.IO.Path.GetFileName(stPath);

            if (!this.Exists())
            {
                throw new System.IO.IOException(string.Format("'{0}' does not exist.", stPath));
            }
        }

        #region IUndoAction

        public object Undo()
        {
            // Undo only moves the item back if a Redo has renamed it.
            if (this._gdRenameName != Guid.Empty)
            {
                this.Rename(false);
            }

            return null;
        }

        public object Redo()
        {
            this._gdRenameName = Guid.NewGuid();
            this.Rename(true);

            return null;
        }

        public void Finish()
        {
            // After Undo the renamed path no longer exists, so Delete finds nothing and the
            // element stays; after Redo it is removed for good.
            this.Delete();
        }

        #endregion

        protected string ElementPath
        {
            get
            {
                return System.IO.Path.Combine(this._stRootFolder, this._stElement);
            }
        }

        /// <summary>
        /// Built in the same folder as the element, so the rename is a move within one folder.
        /// </summary>
        protected string RenamedElementPath
        {
            get
            {
                return System.IO.Path.Combine(this._stRootFolder, this._gdRenameName.ToString());
            }
        }
    }

    public class DeleteFolderAction : DeleteActionBase
    {
        public DeleteFolderAction(string stPath) : base(stPath)
        {
        }

        protected override bool Exists()
        {
            return System.IO.Directory.Exists(ElementPath);
        }

        protected override void Rename(bool bToGuid)
        {
            if (bToGuid)
            {
                // Checks files only, in all subfolders; a single read-only file blocks the whole
                // delete before anything moves.
                if (this.AnySubElementReadonly())
                {
                    throw new UnauthorizedAccessException(string.Format(Strings.AccessDenied_Pattern, ElementPath));
                }

                System.IO.Directory.Move(ElementPath, RenamedElementPath);
            }
            else
            {
                System.IO.Directory.Move(RenamedElementPath, ElementPath);
            }
        }

        protected override void Delete()
        {
            if (System.IO.Directory.Exists(RenamedElementPath))
            {
                System.IO.Directory.Delete(RenamedElementPath, true);
            }
        }

        private bool AnySubElementReadonly()
        {
            foreach (string stFile in System.IO.Directory.GetFiles(ElementPath, "*", System.IO.SearchOption.AllDirectories))
            {
                if ((PELTELOR.ElreVia.Utilities.AuthFile.GetAttributes(stFile) & System.IO.FileAttributes.ReadOnly) != 0)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class DeleteFileAction : DeleteActionBase
    {
        public DeleteFileAction(string stPath) : base(stPath)
        {
        }

        protected override void Delete()
        {
            if (PELTELOR.ElreVia.Utilities.AuthFile.Exists(RenamedElementPath))
            {
                PELTELOR.ElreVia.Utilities.AuthFile.Delete(RenamedElementPath);
            }
        }

        protected override bool Exists()
        {
            return PELTELOR.ElreVia.Utilities.AuthFile.Exists(ElementPath);
        }

        protected override void Rename(bool bToGuid)
        {
            if (bToGuid)
            {
                if ((PELTELOR.ElreVia.Utilities.AuthFile.GetAttributes(ElementPath) & System.IO.FileAttributes.ReadOnly) != 0)
                {
                    throw new System.UnauthorizedAccessException(string.Format(Strings.AccessDenied_Pattern, ElementPath));
                }

                // Probes whether the file can really be deleted before renaming it.
                if (!this.CouldDelete(ElementPath))
                {
                    throw new System.UnauthorizedAccessException(string.Format(Strings.AccessDenied_Pattern, ElementPath));
                }

                PELTELOR.ElreVia.Utilities.AuthFile.Move(ElementPath, RenamedElementPath);
            }
            else
            {
                PELTELOR.ElreVia.Utilities.AuthFile.Move(RenamedElementPath, ElementPath);
            }
        }

        private bool CouldDelete(string stFile)
        {
            // A bare random name, so the probe copy goes into the current working directory.
            string stPath = System.IO.Path.GetRandomFileName();
            // We know that we don't need to undo the copy
            bool bFilesWereOverwritten = false;

            try
            {
                // Copy first, then delete the original; the result is true only if both succeed.
                // When the delete went through, finally copies the probe back without overwrite,
                // and the probe copy is deleted in any case.
                PELTELOR.ElreVia.Utilities.AuthFile.Copy(stFile, stPath, true);
                PELTELOR.ElreVia.Utilities.AuthFile.Delete(stFile);

                // If we have already deleted we don't need to copy it back
                bFilesWereOverwritten = true;

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (bFilesWereOverwritten)
                {
                    PELTELOR.ElreVia.Utilities.AuthFile.Copy(stPath, stFile, false);
                }

                PELTELOR.ElreVia.Utilities.AuthFile.Delete(stPath);
            }
        }
    }

    public class CreateFolderAction : IUndoAction
    {
        private string _stPath;

        public CreateFolderAction(string stPath)
        {
            // Refuses an existing folder; Undo later deletes the folder recursively, including
            // whatever was put into it after Redo.
            if (System.IO.Directory.Exists(stPath))
            {
                throw new System.IO.IOException(string.Format("'{0}' already exists.", stPath));
            }

            this._stPath = stPath;
        }

        #region IUndoAction Members

        public object Undo()
        {
            if (System.IO.Directory.Exists(this._stPath))
            {
                System.IO.Directory.Delete(this._stPath, true);
            }

            return null;
        }

        public object Redo()
        {
            System.IO.Directory.CreateDirectory(this._stPath);

            return null;
        }

        public void Finish()
        {
        }

        #endregion
    }

    public class CreateFileAction : IUndoAction
    {
        private string _stPath;

        public CreateFileAction(string stPath)
        {
            // Rejects a path where a directory already exists.
            if (System.IO.Directory.Exists(stPath))
            {
                throw new System.IO.IOException(string.Format("'{0}' already exists.", stPath));
            }

            this._stPath = stPath;
        }

        #region IUndoAction Members

        public object Undo()
        {
            // Deletes the file only if it is present, so Undo before any Redo does nothing.
            if (PELTELOR.ElreVia.Utilities.AuthFile.Exists(this._stPath))
            {
                PELTELOR.ElreVia.Utilities.AuthFile.Delete(this._stPath);
            }

            return null;
        }

        public object Redo()
        {
            PELTELOR.ElreVia.Utilities.AuthFile.Create(this._stPath);

            return null;
        }

        public void Finish()
        {
        }

        #endregion
    }
}
