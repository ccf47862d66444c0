using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    /// <summary>
    /// Performs all modifications of the library manager list which are allowed to be undone.
    /// </summary>
    public class LibManUndoRedoPerformer : ILibManUndoRedoPerformer
    {
        private readonly LibraryTreeModel _libraryTreeModel;
        private readonly ILibManViewListener _viewListener;
        private readonly IEditor _editor;

        /// <summary>
        /// Creates a new instance of <see cref="LibManUndoRedoPerformer"/> which modifies the library
        /// manage specified by the views listener using the given editor to save the changes and using
        /// the given tree model to update the view.
        /// </summary>
        /// <param name="viewListener">The viwe listener to retrieve the library manager from.</param>
        /// <param name="editor">The editor to save the changes.</param>
        /// <param name="libraryTreeModel">The tree model to update.</param>
        internal LibManUndoRedoPerformer(ILibManViewListener viewListener, IEditor editor, LibraryTreeModel libraryTreeModel)
        {
            _viewListener = viewListener;
            _editor = editor;
            _libraryTreeModel = libraryTreeModel;
        }

        /// <summary>
        /// Gets the view listener of this instance.
        /// </summary>
        public ILibManViewListener ViewListener
        {
            get { return _viewListener; }
        }

        /// <summary>
        /// Performs the addition of a managed library identified by its name to the library manager list.
        /// </summary>
        /// <param name="nItemId">The ID of the library.</param>
        /// <param name="stName">The unique descriptive name of the library.</param>
        /// <param name="stNamespace">A namespace for this instance or <c>null</c> if the
        /// instances namespace shouldn't be changed.</param>
        /// <param name="attributes">The extended attributes.</param>
        /// <param name="parameterValues">The values to be set for resolution parameters</param>
        /// <param name="replaceByPlaceholderIfPossible">Indicates whether this library should be replaced by a placeholder library</param>
        /// <returns>A unique ID to be able to undo the addition or -1 if no library with the given
        /// name could be found, it is already in the library list or the user cancels the addition.
        /// </returns>
        public long DoAddManagedLibrary(long nItemId, string stName, string stNamespace, ExtendedLibManItemAttributes attributes, IDictionary<string, IExpression> parameterValues, bool replaceByPlaceholderIfPossible)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");

            // Passing true asks for a writable object. Null means the view is read-only, so
            // nothing is changed.
            var libManObject = _viewListener.GetLibManObject(true);
            if (libManObject == null)
                return -1; // view is only used for display

            IManagedLibraryRepository unused;
            IManagedLibrary managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(stName, out unused);

            // A license prompt cancelled by the user, or a verification failure, aborts the add
            // before any item is created.
            if (!CheckLibraryBeforeAdd(stName, managedLibrary))
                return -1;

            var libManObject2 = libManObject as ILibManObject2;

            ILibManItem newLibManItem;
            // The newer interface creates the item from the name and the requested ID, so an undo
            // or redo can restore the same ID. The older path needs a library that was found and
            // assigns its own ID.
            if (libManObject2 != null)
                newLibManItem = libManObject2.CreateManagedLibManItem(stName, nItemId);
            else if (managedLibrary != null)
                newLibManItem = libManObject.CreateManagedLibManItem(managedLibrary);
            else
                return -1;

            System.Diagnostics.Debug.Assert(newLibManItem != null);
            // Duplicates are rejected with a warning instead of being added a second time.
            if (libManObject.Contains(newLibManItem))
            {
                string stMessage = String.Format(Strings.ManagedLibraryAlreadyInserted, stName);
                APEnvironment.MessageService.Warning(stMessage);
                return -1;
            }

            if (stNamespace != null)
                newLibManItem.Namespace = stNamespace;

            // Attributes are written before Add, so the item enters the list already complete.
            attributes.WriteToItem(newLibManItem);

            if (parameterValues != null)
            {
                // Set parameter values
                var libManObj11 = libManObject as ILibManObject11;
                if (libManObj11 != null)
                {
                    // Parameter values are written into the dictionary the object returns for this
                    // item name. Existing keys are overwritten and other keys are kept.
                    var values = libManObj11.GetParameterValues(newLibManItem.Name);
                    foreach (var kvp in parameterValues)
                    {
                        values[kvp.Key] = kvp.Value;
                    }
                }
            }

            libManObject.Add(newLibManItem);

            // Order: refresh the library infos, then add the tree node, then save. The tree node
            // relies on the refreshed infos to show its state.
            _viewListener.UpdateLibraryInfos(false);
            _libraryTreeModel.AddItem(newLibManItem.Id, true);
            _editor.Save(true);

            // The item's actual ID is returned as the undo handle. It is -1 on every path that
            // aborts.
            return newLibManItem.Id;
        }

        private static bool CheckLibraryBeforeAdd(string stName, IManagedLibrary managedLibrary)
        {
            // A library that is not found only produces the error message here. Whether the add
            // goes on depends on the checks below and on the creation branch in the caller.
            if (managedLibrary == null)
            {
                string stMessage1 = String.Format(Strings.ManagedLibraryNotFound, stName);
                APEnvironment.MessageService.Error(stMessage1);
            }

            if (!CheckLicense(managedLibrary))
            {
                return false;
            }

            var library6 = managedLibrary as IManagedLibrary6;
            if (library6 != null)
            {
                // Newer libraries are rejected only when they support verification and fail it.
                if (library6.SupportsVerification && !library6.IsVerified())
                {
                    // The newly added version is not properly verified. Don't add.
                    string stMessage = String.Format(Strings.ManagedLibraryNotVerified, managedLibrary.DisplayName);
                    APEnvironment.MessageService.Error(stMessage);
                    return false;
                }
            }
            else
            {
                var library4 = managedLibrary as IManagedLibrary4;

                // If no Library official version: discard for signed projects
                if (library4 != null
                    && APEnvironment.ProjectInfoServices.GetActivateSigning(library4.ProjectInfo, out _))
                {
                    if (library4.PublicKeyToken() == null || !library4.IsVerified())
                    {
                        string stMessage = string.Format(Strings.ManagedLibraryNotVerified, library4.DisplayName);
                        APEnvironment.MessageService.Error(stMessage);
                        return false;
                    }
                }
            }

            return true;
        }

        private static bool CheckLicense(IManagedLibrary managedLibrary)
        {
            // A null library, or one without license information, passes the check.
            var licInfo = (managedLibrary as IManagedLibrary5) ?.RequiredLicenseInfo;
            if (licInfo != null && !licInfo.CheckLicense())
            {
                string stMessage = String.Format(Strings.LicenseRequiredPromptAdd2, licInfo.NoLicenseText);
                // A missing license only blocks the add when the user does not choose OK. The
                // default answer is OK.
                if (APEnvironment.MessageService.Prompt(stMessage, PromptChoice.OKCancel, PromptResult.OK)
                    != PromptResult.OK)
                {
                    return false;
                }
            }
                return true;
        }

        /// <summary>
        /// Adds a placeholder library. Returns its ID, or -1 if the object is read-only, the
        /// default resolution is unknown, placeholders are not supported, or the item is a
        /// duplicate.
        /// </summary>
        public long DoAddPlaceholderLibrary(long nItemId, string stPlaceholderName, string stDefaultResolution, Guid resolverGuid, string stNamespace, ExtendedLibManItemAttributes attributes)
        {
            if (stPlaceholderName == null)
                throw new ArgumentNullException("stPlaceholderName");

            if (stDefaultResolution == null)
                throw new ArgumentNullException("stDefaultResolution");

            var libManObject = _viewListener.GetLibManObject(true);
            if (libManObject == null)
                return -1; // view is only used for display

            if (APEnvironment.ManagedLibraryMgr.FindLibrary(stDefaultResolution, out _) == null)
            {
                // This method is also used to re-create the item when undoing its deletion, so check if the
                // default resolution is available.
                string stMsg = String.Format(Strings.ManagedLibraryNotFound, stDefaultResolution);
                APEnvironment.MessageService.Error(stMsg);
                return -1;
            }

            ILibManItem newItem;
            var libManObject3 = libManObject as ILibManObject3;
            if (libManObject3 != null)
            {
                newItem = libManObject3.CreatePlaceholderLibManItem(stPlaceholderName, stDefaultResolution, nItemId);
            }
            else
            {
                APEnvironment.MessageService.Error(Strings.PlaceholderLibrariesNotSupported);
                return -1;
            }

            System.Diagnostics.Debug.Assert(newItem != null);

            var item = newItem as IPlaceholderLibManItem2;
            if (item != null)
            {
                // The resolver GUID can only be set on items that implement the extended
                // placeholder interface. Other items keep their default.
                item.ResolverGuid = resolverGuid;
            }

            if (libManObject.Contains(newItem))
            {
                string stMessage = String.Format(Strings.PlaceholderLibraryAlreadyInserted, stPlaceholderName);
                APEnvironment.MessageService.Warning(stMessage);
                return -1;
            }

            if (stNamespace != null)
                newItem.Namespace = stNamespace;

            attributes.WriteToItem(newItem);

            libManObject.Add(newItem);

            _viewListener.UpdateLibraryInfos(false);
            _libraryTreeModel.AddItem(newItem.Id, true);
            _editor.Save(true);

            return newItem.Id;
        }

        /// <summary>
        /// Performs the change of the namespace of a ILibManItem in the library manager list.
        /// </summary>
        /// <param name="nItemId">The ID of the library.</param>
        /// <param name="stNamespace">The new namespace for the item.</param>
        /// <returns>The old namespace of the library.</returns>
        public string DoChangeNamespace(long nItemId, string stNamespace)
        {
            // The old value is read from the read-only object first, so it is returned even when
            // writing is not allowed. The undo step then holds a value even if nothing changed.
            var libManObject = _viewListener.GetLibManObject(false);
            System.Diagnostics.Debug.Assert(libManObject != null);

            var item = libManObject.Find(nItemId);
            System.Diagnostics.Debug.Assert(item != null);
            string stOldNamespace = item.Namespace;

            // change is allowed - return the old namespace to be able to undo it later
            libManObject = _viewListener.GetLibManObject(true);
            if (libManObject != null)
            {
                // view allows to change while at the same time the model allows to write onto it
                item = libManObject.Find(nItemId);
                System.Diagnostics.Debug.Assert(item != null);
                item.Namespace = stNamespace;
                _libraryTreeModel.ModifyItem(item.Id);
                _editor.Save(true);
            }
            return stOldNamespace;
        }

        /// <summary>
        /// Performs the change of the extended attributes of a library in the library manager list.
        /// </summary>
        /// <param name="nItemId">The ID of the library.</param>
        /// <param name="attributes">New attributes for the item.</param>
        /// <param name="oldAttributes">The old attributes of the item.</param>
        public void DoChangeExtendedAttributes(long nItemId, ExtendedLibManItemAttributes attributes, out ExtendedLibManItemAttributes oldAttributes)
        {
            var libManObject = _viewListener.GetLibManObject(false);
            System.Diagnostics.Debug.Assert(libManObject != null);

            var item = libManObject.Find(nItemId);
            // The current attributes are captured before any write, so the undo can restore them.
            oldAttributes = ExtendedLibManItemAttributes.CreateFromItem(item);

            // change is allowed - return the old attributes to be able to undo it later
            libManObject = _viewListener.GetLibManObject(true);
            if (libManObject != null)
            {
                // view allows to change while at the same time the model allows to write onto it
                item = libManObject.Find(nItemId);
                attributes.WriteToItem(item);
                _editor.Save(true);
            }
        }

        /// <summary>
        /// Performs the change of the default resolution of a PlaceholderLibManItem in the library manager list.
        /// </summary>
        /// <param name="nItemId">The ID of the library.</param>
        /// <param name="stDefaultResolution">The new default resolution for the item.</param>
        /// <returns>The old default resolution of the library.</returns>
        public string DoChangeDefaultResolution(long nItemId, string stDefaultResolution)
        {
            var libManObject = _viewListener.GetLibManObject(false);
            System.Diagnostics.Debug.Assert(libManObject != null);

            var item = libManObject.Find(nItemId) as IPlaceholderLibManItem;
            System.Diagnostics.Debug.Assert(item != null);
            string oldResolution = item.DefaultResolution;

            // change is allowed - return the old resolution to be able to undo it later
            libManObject = _viewListener.GetLibManObject(true);
            if (libManObject != null)
            {
                // view allows to change while at the same time the model allows to write onto it
                item = libManObject.Find(nItemId) as IPlaceholderLibManItem;
                System.Diagnostics.Debug.Assert(item != null);

                // release first to unregister the library
                item.Release();

                item.DefaultResolution = stDefaultResolution;

                // now load with new resolution (if available)
                item.Load();

                _viewListener.UpdateLibraryInfos(false);
                _libraryTreeModel.ModifyItem(item.Id);
                _editor.Save(true);
            }
            return oldResolution;
        }

        /// <summary>
        /// Performs the deletion of a library in the library manager list.
        /// </summary>
        /// <param name="nItemId">The ID of the library.</param>
        /// <returns>The deleted library or <c>null</c> if it has not been deleted.</returns>
        public ILibManItem DoDelete(long nItemId)
        {
            var libManObject = _viewListener.GetLibManObject(true);
            if (libManObject == null)
                return null; // no modifications are allowed

            var li = libManObject.Find(nItemId);
            // System libraries are removed only after explicit confirmation. The default answer
            // here is Cancel.
            if (li.SystemLibrary)
            {
                string stMessage = String.Format(Strings.PromptRemoveSystemLibrary, li.Name);
                if (APEnvironment.MessageService.Prompt(stMessage, PromptChoice.OKCancel, PromptResult.Cancel)
                    != PromptResult.OK)
                {
                    return null;
                }
            }

            libManObject.Remove(nItemId);

            _viewListener.UpdateLibraryInfos(false);
            _libraryTreeModel.RemoveItem(nItemId);
            _editor.Save(true);

            // The removed item is returned so that an undo can add it again.
            return li;
        }
    }
}
