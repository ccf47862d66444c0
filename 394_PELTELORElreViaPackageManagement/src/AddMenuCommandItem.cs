using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// This interface represents a definition package item that is used to add menu commands and toolbar buttons.
    /// </summary>
    internal class AddMenuCommandItem : AbstractAddCommandItem, IAddMenuCommandItem2, IItemRequiresTargetProfile, IItemRequiresMultipleCalls, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Creates an instance of <see cref="AddMenuCommandItem"/> and initializes it from the given XmlElement.
        /// </summary>
        /// <param name="element">The XML element to initialize the new instance with.</param>
        /// <param name="package">The package that is currently being loaded.</param>
        /// <exception cref="ArgumentNullException"><paramref name="element"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.Xml.Schema.XmlSchemaException">The XML contents don't match the specified schema.</exception>
        internal AddMenuCommandItem(XmlElement element, Package package)
            : base(element, true, package)
        {
        }

        #region IDefinitionPackageItem Members

        /// <summary>
        /// Returns the kind of this item.
        /// </summary>
        public override ItemKind Kind
        {
            get
            {
                return ItemKind.AddMenuCommand;
            }
        }

        /// <summary>
        /// String for XmlHelper
        /// </summary>
        public override string NativeKindText
        {
            get { return "Add menu command"; }
        }

        /// <summary>
        /// Returns a collection of possible strings in all required languages
        /// </summary>
        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return GetLocalizedKindTexts("AddMenuCommandItem"); }
        }

        /// <summary>
        /// Is called by the item to get a string describing itself.
        /// </summary>
        /// <returns>The string that represents the kind of this item.</returns>
        public override string GetKindText()
        {
            return Properties.Resources.AddMenuCommandItem;
        }
        #endregion

        #region IAddMenuCommandItem Members

        /// <summary>
        /// Is called by the <see cref="IFrameConfiguration"/> implementation in ELREVIA to access the value of the <see cref="InsertionPath2"/> element in
        /// the package XML file.
        /// </summary>
        public IInsertionPath InsertionPath2
        {
            get
            {
                return this._insertionPath2;
            }
            set
            {
                this._insertionPath2 = value;
            }
        }
        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// Queries the online help keyword that should be associated with the package that has been selected.
        /// </summary>
        /// <returns>Always <see langword="null"/> as long as this is no built-in package.</returns>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Queries the online help URL that should be associated with the package that has been seleted.
        /// </summary>
        /// <returns>The help topic for adding menu commands.</returns>
        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_AddMenuCommand.htm";
        }
        #endregion

        #region IItem Members

        /// <summary>
        /// Is called by the associated <see cref="Package"/> to calculate the checksum for optimized update handling.
        /// </summary>
        /// <param name="context">The context in which to calculate the checksum.</param>
        /// <returns>The checksum of the source of this item or <see langword="null"/> if this information is not yet available.</returns>
        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            Debug.Assert(AbstractFrameConfigurationItem.s_cache != null);
            // The configuration comes from the shared cache per profile and call data, so this
            // checksum reflects the state queued by earlier items, not only what is on disk.
            IMenuConfiguration menuconfiguration = AbstractFrameConfigurationItem.s_cache.LoadMenuConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);

            // Find the command itself.
            ICommandMenuItem commandToAdd = menuconfiguration?.FindCommandMenuItem(CommandGuid);
            // A null checksum means the command is not installed in this target.
            if (commandToAdd == null)
                return null;

            // Collect all the names of the parent menus.
            List<string> allNames = new List<string>();
            IMenuItemBase parentMenu = commandToAdd?.Parent;
            if (parentMenu != null)
            {
                for (; parentMenu != null; parentMenu = parentMenu.Parent)
                {
                    // Only popup ancestors contribute names; the default name is added along with
                    // every translation, the same way GetSourceChecksum collects them.
                    if (parentMenu is IPopupMenuItem popupMenu)
                    {
                        foreach (var pair in popupMenu.LocalizedNames)
                        {
                            allNames.Add(pair.Value);
                        }
                        allNames.Add(popupMenu.DefaultName);
                    }
                }
            }
            // Build a standardized string that combines all the names.
            StringBuilder builder = new StringBuilder();
            // Nulls are dropped and the names sorted so the hash does not depend on menu depth
            // order or dictionary order. This lets it match GetSourceChecksum when the same set of
            // names is installed.
            foreach (string name in from x
                                    in allNames
                                    where x != null
                                    orderby x
                                    select x)
            {
                builder.AppendLine(name);
            }
            // Checksum it.
            using (SHA256 sha256 = SHA256.Create())
            {
                // UTF-16 bytes, hex-encoded lowercase without dashes: 32 hash bytes give a
                // 64-character string.
                byte[] hash = sha256.ComputeHash(Encoding.Unicode.GetBytes(builder.ToString()));
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// Is called by the associated <see cref="Package"/> to create the targets identified by the specified context.
        /// The implementation in this class configures the package manager to add the associated command to the menu configuration
        /// and insert it at the specified position.
        /// </summary>
        /// <param name="context">The context that identifies the target.</param>
        /// <param name="bNeedRestart">This enables default handling for the <see cref="IItem.CreateTarget"/> function, which only needs
        /// to configure the package manager to perform the actual action while this instance is still available. Later on, the actual
        /// action is performed by a different instance that is able to handle the information that has been queued up.</param>
        /// <exception cref="ArgumentNullException"><paramref name="context"/> or <paramref name="bNeedRestart"/> is <see langword="null"/>.</exception>
        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            if (context == null) throw new ArgumentNullException("context");

            Debug.Assert(s_cache != null);
            // The edits go to the cached configuration object; they reach disk only through
            // SaveConfiguration when the frame configuration is finalized.
            IMenuConfiguration menuConfiguration = s_cache.LoadMenuConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);

            IPopupMenuItem menuInsertionPath;
            if (this.InsertionPath2 != null)
            {
                // An existing submenu is looked up through every language first, so a menu already
                // installed under a translated name is reused instead of duplicated.
                menuInsertionPath = FindPopupMenuItem(menuConfiguration, this.InsertionPath2);
                if (menuInsertionPath == null)
                {
                    // Only the missing tail of the path is created; top levels that already exist
                    // are kept.
                    menuInsertionPath = CreatePopupMenuItem(menuConfiguration, this.InsertionPath2);
                }
            }
            else
            {
                menuInsertionPath = FindPopupMenuItem(menuConfiguration, this.InsertionPath);
                if (menuInsertionPath == null)
                {
                    menuInsertionPath = CreatePopupMenuItem(menuConfiguration, this.InsertionPath);
                }
            }

            int nInsertionIndex;
            // For the command itself, Before and After look only for a command GUID. A missing
            // reference falls back to the start for Before and to the end for After.
            switch (this.InsertionPosition.Where)
            {
                case Where.First:
                    {
                        nInsertionIndex = 0;
                        break;
                    }

                case Where.Last:
                    {
                        nInsertionIndex = menuInsertionPath.Items.Count;
                        break;
                    }

                case Where.Before:
                    {
                        nInsertionIndex = FindCommandMenuItem(menuInsertionPath.Items, this.InsertionPosition.CommandGuid);
                        // Before with an unknown reference command inserts at the top of the
                        // submenu.
                        if (nInsertionIndex < 0) nInsertionIndex = 0;
                        break;
                    }

                case Where.After:
                    {
                        nInsertionIndex = FindCommandMenuItem(menuInsertionPath.Items, this.InsertionPosition.CommandGuid);
                        // After goes one past the found index; for example, a reference at index 2
                        // puts the new command at 3.
                        if (nInsertionIndex >= 0) nInsertionIndex++;
                        else nInsertionIndex = menuInsertionPath.Items.Count;
                        break;
                    }

                default:
                    {
                        nInsertionIndex = menuInsertionPath.Items.Count;
                        break;
                    }
            }

            // The command is inserted first, so the separator inserted at the same index
            // afterwards lands directly above it.
            menuInsertionPath.Items.Insert(nInsertionIndex, menuConfiguration.CreateCommandMenuItem(this.CommandGuid));

            if (this.BeginGroup)
            {
                // The separator pushes the command down by one, so the separator starts the group
                // and the command follows it.
                menuInsertionPath.Items.Insert(nInsertionIndex, menuConfiguration.CreateSeparatorMenuItem());
            }

            // Saving is deferred: the delegate and its two strings are queued and applied later,
            // possibly by another instance, which is why only plain strings are passed.
            FinalizeFrameConfiguration(context, new FinalizationDelegate(this.SaveConfiguration), new[] { context.CurrentTargetProfile, context.CurrentCallDataValue }, out bNeedRestart);
        }

        /// <summary>
        /// Applies the pending changes to the <see cref="IFrameConfiguration"/>.
        /// </summary>
        /// <param name="finalizationData">The data as it has been specified to the queueing method.
        /// Must be an array of exactly two strings that contain the target profile to use and the package manager user and host to identify the target system.</param>
        /// <param name="bNeedRestart">Receives an indicator whether a restart is needed after this operation.</param>
        /// <exception cref="ArgumentException"><paramref name="finalizationData"/> is not an array of two strings, or it is <see langword="null"/>.</exception>
        private void SaveConfiguration(object finalizationData, out bool bNeedRestart)
        {
            string[] arstTargetAndCallData = finalizationData as string[];
            // This must be the two-element array built by the queueing calls, profile first and
            // then call data; anything else is rejected.
            if (arstTargetAndCallData == null || arstTargetAndCallData.Length != 2) throw new ArgumentException("finalizationData");

            Debug.Assert(s_cache != null);
            s_cache.SaveMenuConfiguration(arstTargetAndCallData[0], arstTargetAndCallData[1]);
            // Menu changes in a saved configuration always require a restart.
            bNeedRestart = true;
        }

        /// <summary>
        /// Is called by the associated <see cref="Package"/> to overwrite the targets identified by the specified context.
        /// The implementation in this class configures the package manager to save the menu configuration and
        /// updates the localized names of the popup menus along the insertion path.
        /// </summary>
        /// <param name="context">The context that identifies the target.</param>
        /// <param name="bNeedRestart">This enables default handling for the <see cref="IItem.CreateTarget"/> function, which only needs
        /// to configure the package manager to perform the actual action while this instance is still available. Later on, the actual
        /// action is performed by a different instance that is able to handle the information that has been queued up.</param>
        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // The save is only queued here, so the localization changes made next to the cached
            // configuration are still included when the queue runs.
            FinalizeFrameConfiguration(context, new FinalizationDelegate(this.SaveConfiguration), new[] { context.CurrentTargetProfile, context.CurrentCallDataValue }, out bNeedRestart);
            // Only the new-style path gets its translations refreshed; an item using the old
            // InsertionPath leaves the captions as they are.
            UpdateLocalizations(context);
        }

        /// <summary>
        /// Updates the localization entries for the command to be aligned with the entries in the package.
        /// </summary>
        /// <param name="context">The context at which the installation is targeted.</param>
        private void UpdateLocalizations(IPackageInstallationContext context)
        {
            IMenuConfiguration menuConfiguration = s_cache.LoadMenuConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
            if (this.InsertionPath2 != null)
            {
                var menuInsertionPath = FindPopupMenuItem(menuConfiguration, this.InsertionPath2);
                if (menuInsertionPath != null)
                {
                    foreach (var popup in InsertionPath2.Popups)
                    {
                        // Each popup is searched upward from the deepest found menu by its neutral
                        // default name, so a level whose default name differs is skipped silently.
                        var menu = this.GetMenu(menuInsertionPath, popup.Name.NeutralString);
                        if (menu != null)
                        {
                            this.UpdateMenuLocalization(menu, popup);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the localization of the given popup menu to contain the translations of the given popup.
        /// </summary>
        /// <param name="installedMenu">The menu to be updated.</param>
        /// <param name="updatedPopUp">The popup of the installed package which provides the new translations.</param>
        private void UpdateMenuLocalization(IMenuItemBase installedMenu, IPopup updatedPopUp)
        {
            if (installedMenu is IPopupMenuItem popupMenu)
            {
                foreach (var culture in updatedPopUp.Name.DefinedCultures)
                {
                    string newTranslation = updatedPopUp.Name.GetLocalizedString(culture);
                    // Cultures the package no longer defines are kept; entries are only added or
                    // replaced, never removed.
                    if (!popupMenu.LocalizedNames.ContainsKey(culture) || popupMenu.LocalizedNames[culture] != newTranslation)
                    {
                        popupMenu.LocalizedNames[culture] = newTranslation;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the item with the given neutral name in the hierarchy of the given popupMenu
        /// </summary>
        /// <param name="popupMenuItem">The item of the hierarchy above which to search</param>
        /// <param name="neutralName">The neutral name of the item to seach for.</param>
        /// <returns>The found item.</returns>
        private IMenuItemBase GetMenu(IPopupMenuItem popupMenuItem, string neutralName)
        {
            // The search starts at the item itself and walks toward the root, so it can only find
            // the item or one of its ancestors.
            IMenuItemBase item = popupMenuItem;
            while (item != null)
            {
                if (!(item is IPopupMenuItem))
                {
                    item = item.Parent;
                    continue;
                }
                else
                {
                    if ((item as IPopupMenuItem).DefaultName == neutralName)
                    {
                        return item;
                    }
                    item = item.Parent;
                }
            }
            return null;
        }

        /// <summary>
        /// Is called by the associated <see cref="Package"/> to delete the targets identified by the specified context.
        /// The implementation in this class configures the package manager to remove the associated command from the menu configuration.
        /// </summary>
        /// <param name="context">The context that identifies the target.</param>
        /// <param name="bNeedRestart">This enables default handling for the <see cref="IItem.CreateTarget"/> function, which only needs
        /// to configure the package manager to perform the actual action while this instance is still available. Later on, the actual
        /// action is performed by a different instance that is able to handle the information that has been queued up.</param>
        /// <exception cref="ArgumentNullException"><paramref name="context"/> or <paramref name="bNeedRestart"/> is <see langword="null"/>.</exception>
        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Set at the start so that the out parameter is assigned on every path, including the
            // early returns.
            bNeedRestart = false;

            if (context == null) throw new ArgumentNullException("context");

            Debug.Assert(s_cache != null);
            IMenuConfiguration menuConfiguration = s_cache.LoadMenuConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);

            IPopupMenuItem menuInsertionPath;
            if (InsertionPath2 != null)
            {
                menuInsertionPath = FindPopupMenuItem(menuConfiguration, this.InsertionPath2);
            }
            else
            {
                menuInsertionPath = FindPopupMenuItem(menuConfiguration, this.InsertionPath);
            }
            // A path that no longer exists means nothing to remove; no save is queued and no
            // restart is needed.
            if (menuInsertionPath == null)
            {
                bNeedRestart = false;
                return;
            }

            // Only the first matching command is removed; submenus created on install and any
            // BeginGroup separator are left in place.
            int nInsertionIndex = FindCommandMenuItem(menuInsertionPath.Items, CommandGuid);
            if (nInsertionIndex < 0)
            {
                bNeedRestart = false;
                return;
            }
            menuInsertionPath.Items.RemoveAt(nInsertionIndex);
            FinalizeFrameConfiguration(context, new FinalizationDelegate(this.SaveConfiguration), new[] { context.CurrentTargetProfile, context.CurrentCallDataValue }, out bNeedRestart);
        }

        /// <summary>
        /// Creates a new popup hierarchy consisting of the specified strings within the specified <see cref="IMenuConfiguration"/>.
        /// </summary>
        /// <param name="menuConfiguration">The <see cref="IMenuConfiguration"/> to create the popup hierarchy in.</param>
        /// <param name="lstInsertionPath">The localized strings to be used to create the popup hierarchy.</param>
        /// <returns>The last element of the new hierarchy.</returns>
        /// <remarks>Callers must prevent this function from being called with duplicate names in the hierarchy.</remarks>
        /// <overload>Creates a new popup hierarchy using either an <see cref="ILocalizedString"/>, or an <see cref="IInsertionPath"/>.</overload>
        private static IPopupMenuItem CreatePopupMenuItem(IMenuConfiguration menuConfiguration, ILocalizedString lstInsertionPath)
        {
            Debug.Assert(menuConfiguration != null);
            Debug.Assert(lstInsertionPath != null);

            IPopupMenuItem menu = null;
            // The loop grows the prefix length until a prefix is not found. For "A::B::C" where
            // only "A" exists, length 1 finds A and length 2 fails, so B and C are created under
            // A.
            for (int nNumberOfPathPartsToConsider = 1; ; nNumberOfPathPartsToConsider++)
            {
                IPopupMenuItem menuRoot = FindPopupMenuItem(menuConfiguration, lstInsertionPath, nNumberOfPathPartsToConsider);
                if (menuRoot != null)
                {
                    menu = menuRoot;
                    // The open-ended loop ends because a prefix longer than the path is truncated
                    // to the full path; if the whole path exists, the search at that length
                    // returns the last menu.
                    continue;
                }

                // Parts come from the neutral string; a translation with fewer parts leaves the
                // deeper levels without a caption in that culture.
                string[] arstPath = Split(lstInsertionPath.NeutralString);
                for (int nIndex = nNumberOfPathPartsToConsider - 1; nIndex < arstPath.Length; nIndex++)
                {
                    menuRoot = menuConfiguration.CreatePopupMenuItem(arstPath[nIndex]);
                    foreach (var culture in lstInsertionPath.DefinedCultures)
                    {
                        string[] arstLocalizedPath = Split(lstInsertionPath.GetLocalizedString(culture));
                        if (arstLocalizedPath != null && nIndex < arstLocalizedPath.Length)
                        {
                            menuRoot.LocalizedNames[culture] = arstLocalizedPath[nIndex];
                        }
                    }

                    if (menu == null)
                    {
                        // Old-style paths always append new submenus at the end, at top level or
                        // under the parent.
                        menuConfiguration.Items.Add(menuRoot);
                    }
                    else
                    {
                        menu.Items.Add(menuRoot);
                    }

                    menu = menuRoot;
                }
                // Reached after the first missing prefix; the inner loop has already created the
                // rest of the path.
                break;
            }
            return menu;
        }

        /// <summary>
        /// Creates a new popup hierarchy consisting of the specified strings within the specified <see cref="IMenuConfiguration"/>.
        /// </summary>
        /// <param name="menuConfiguration">The <see cref="IMenuConfiguration"/> to create the popup hierarchy in.</param>
        /// <param name="insertionPath">The <see cref="InsertionPath"/> from which build the structure hierarchy.</param>
        /// <returns>The last element of the new hierarchy.</returns>
        /// <remarks>Callers must prevent this function from being called with duplicate names in the hierarchy.</remarks>
        /// <overload>Creates a new popup hierarchy using either an <see cref="ILocalizedString"/>, or an <see cref="IInsertionPath"/>.</overload>
        private static IPopupMenuItem CreatePopupMenuItem(IMenuConfiguration menuConfiguration, IInsertionPath insertionPath)
        {
            Debug.Assert(menuConfiguration != null);
            Debug.Assert(insertionPath != null);

            IPopupMenuItem menu = null;
            for (int nNumberOfPathPartsToConsider = 1; ; nNumberOfPathPartsToConsider++)
            {
                IPopupMenuItem menuRoot = FindPopupMenuItem(menuConfiguration, insertionPath, nNumberOfPathPartsToConsider);
                if (menuRoot != null)
                {
                    menu = menuRoot;
                    continue;
                }

                // The new-style path creates the missing levels too, but places each one by its
                // own PopupInsertionPosition instead of appending.
                for (int nIndex = nNumberOfPathPartsToConsider - 1; nIndex < insertionPath.Popups.Length; nIndex++)
                {
                    menuRoot = menuConfiguration.CreatePopupMenuItem(insertionPath.Popups[nIndex].Name.NeutralString);
                    foreach (var culture in insertionPath.Popups[nIndex].Name.DefinedCultures)
                    {
                        menuRoot.LocalizedNames[culture] = insertionPath.Popups[nIndex].Name.GetLocalizedString(culture);
                    }

                    if (menu == null)
                    {
                        AddPopupMenuItem(menuConfiguration, menuConfiguration.Items, menuRoot, insertionPath.Popups[nIndex].InsertionPosition);
                    }
                    else
                    {
                        AddPopupMenuItem(menuConfiguration, menu.Items, menuRoot, insertionPath.Popups[nIndex].InsertionPosition);
                    }

                    menu = menuRoot;
                }
                break;
            }
            return menu;
        }

        /// <summary>
        /// Adds the given <see cref="PopupMenuItem"/> to the given item list, calculating the correct index from the given <see cref="PopupInsertionPosition"/>.
        /// </summary>
        /// <param name="menuConfiguration">The current menu configuration, used to create command menu items if the insertion position requires so. May not be <c>null</c>.</param>
        /// <param name="itemList">The (hierarchical) menu items to add the given popup to. May not be <c>null</c>.</param>
        /// <param name="item">The item to add to the list. May not be <c>null</c>.</param>
        /// <param name="position">The position of the inseretion. May not be <c>null</c>.</param>
        private static void AddPopupMenuItem(IMenuConfiguration menuConfiguration, IList<IMenuItemBase> itemList, IPopupMenuItem item, IPopupInsertionPosition position)
        {
            Debug.Assert(menuConfiguration != null);
            Debug.Assert(itemList != null);
            Debug.Assert(item != null);
            Debug.Assert(position != null);

            int insertionIndex;
            switch (position.Where)
            {
                case Where.First:
                    insertionIndex = 0;
                    break;
                case Where.Last:
                    insertionIndex = itemList.Count;
                    break;
                case Where.Before:
                    if (position.CommandGuid != Guid.Empty)
                    {
                        insertionIndex = FindCommandMenuItem(itemList, position.CommandGuid);
                    }
                    else
                    {
                        // A popup reference is matched against the neutral name and each localized
                        // name, ignoring ampersand accelerator marks.
                        insertionIndex = FindPopupMenuItem(itemList, position.PopupName);
                    }

                    if (insertionIndex < 0)
                    {
                        // A missing Before reference inserts first; a missing After reference
                        // appends last.
                        insertionIndex = 0;
                    }
                    break;
                case Where.After:
                    if (position.CommandGuid != Guid.Empty)
                    {
                        insertionIndex = FindCommandMenuItem(itemList, position.CommandGuid);
                    }
                    else
                    {
                        insertionIndex = FindPopupMenuItem(itemList, position.PopupName);
                    }
                    if (insertionIndex >= 0)
                    {
                        insertionIndex++;
                    }
                    else
                    {
                        insertionIndex = itemList.Count;
                    }
                    break;

                default:
                    insertionIndex = itemList.Count;
                    break;
            }

            itemList.Insert(insertionIndex, item);
        }

        /// <summary>
        /// Finds a popup (sub)menu by following the specified insertion path starting at the top level of the specified menu configuration.
        /// </summary>
        /// <param name="menuConfiguration">The menu configuration to search in.</param>
        /// <param name="lstInsertionPath">The insertion path specifying the popup (sub)menu to find.</param>
        /// <returns>The found menu item, or <see langword="null"/> if the given path don't exist in the menu (or at least not with the exact same final name).</returns>
        /// <overload>Finds a popup (sub)menu by following the specified insertion path starting at the top level of the specified menu configuration.</overload>
        private static IPopupMenuItem FindPopupMenuItem(IMenuConfiguration menuConfiguration, ILocalizedString lstInsertionPath)
        {
            // int.MaxValue means the full path is used; the truncation in the worker overload
            // never applies.
            return FindPopupMenuItem(menuConfiguration, lstInsertionPath, int.MaxValue);
        }

        /// <summary>
        /// Finds a popup (sub)menu by following the specified insertion path starting at the top level of the specified menu configuration.
        /// </summary>
        /// <param name="menuConfiguration">The menu configuration to search in.</param>
        /// <param name="insertionPath">The insertion path specifying the popup (sub)menu to find.</param>
        /// <returns>The found menu item, or <see langword="null"/> if the given path don't exist in the menu (or at least not with the exact same final name).</returns>
        /// <overload>Finds a popup (sub)menu by following the specified insertion path starting at the top level of the specified menu configuration.</overload>
        private static IPopupMenuItem FindPopupMenuItem(IMenuConfiguration menuConfiguration, IInsertionPath insertionPath)
        {
            return FindPopupMenuItem(menuConfiguration, insertionPath, int.MaxValue);
        }

        /// <summary>
        /// Finds a popup (sub)menu by following the specified insertion path starting at the top level of the specified menu configuration.
        /// </summary>
        /// <param name="menuConfiguration">The menu configuration to search in.</param>
        /// <param name="lstInsertionPath">The insertion path specifying the popup (sub)menu to find.</param>
        /// <param name="nNumberOfPathPartsToConsider">Denotes how many menus starting at the topmost level are to be respected. This
        /// allows to effectively search for partial menus, which is exactly what's needed when installing packages that may add new
        /// menus (they are created in case they don't exist).</param>
        /// <returns>The found menu item, or <see langword="null"/> if the given path don't exist in the menu (or at least not with the exact same final name).</returns>
        /// <overload>Finds a popup (sub)menu by following the specified insertion path starting at the top level of the specified menu configuration.</overload>
        private static IPopupMenuItem FindPopupMenuItem(IMenuConfiguration menuConfiguration, ILocalizedString lstInsertionPath, int nNumberOfPathPartsToConsider)
        {
            Debug.Assert(menuConfiguration != null);
            Debug.Assert(lstInsertionPath != null);

            // Slot 0 tries the neutral path, then each defined culture in turn; the first language
            // that resolves in the menu wins.
            for (int nCulture = 0; nCulture < lstInsertionPath.DefinedCultures.Length + 1; nCulture++)
            {
                string stPath;
                if (nCulture == 0) stPath = lstInsertionPath.NeutralString;
                else stPath = lstInsertionPath.GetLocalizedString(lstInsertionPath.DefinedCultures[nCulture - 1]);

                string[] arstPath = Split(stPath);
                // Truncating to a prefix lets the create routines find how much of the path
                // already exists.
                if (arstPath.Length > nNumberOfPathPartsToConsider)
                    Array.Resize(ref arstPath, nNumberOfPathPartsToConsider);

                var menuRet = menuConfiguration.FindPopupMenuItem(null, arstPath);
                if (menuRet != null)
                    return menuRet;
            }
            return null;
        }

        /// <summary>
        /// Finds a popup (sub)menu by following the specified insertion path starting at the top level of the specified menu configuration.
        /// </summary>
        /// <param name="menuConfiguration">The menu configuration to search in.</param>
        /// <param name="insertionPath">The insertion path specifying the popup (sub)menu to find.</param>
        /// <param name="nNumberOfPathPartsToConsider">Denotes how many menus starting at the topmost level are to be respected. This
        /// allows to effectively search for partial menus, which is exactly what's needed when installing packages that may add new
        /// menus (they are created in case they don't exist).</param>
        /// <returns>The found menu item, or <see langword="null"/> if the given path don't exist in the menu (or at least not with the exact same final name).</returns>
        /// <overload>Finds a popup (sub)menu by following the specified insertion path starting at the top level of the specified menu configuration.</overload>
        private static IPopupMenuItem FindPopupMenuItem(IMenuConfiguration menuConfiguration, IInsertionPath insertionPath, int nNumberOfPathPartsToConsider)
        {
            Debug.Assert(menuConfiguration != null);
            Debug.Assert(insertionPath != null);

            // Cultures are collected across all popups without duplicates; a popup that lacks a
            // culture contributes whatever GetLocalizedString returns for it.
            Dictionary<CultureInfo, object> definedCultures = new Dictionary<CultureInfo, object>();
            foreach (var popup in insertionPath.Popups)
            {
                foreach (var culture in popup.Name.DefinedCultures)
                {
                    definedCultures[culture] = null;
                }
            }
            List<CultureInfo> definedCultureList = new List<CultureInfo>(definedCultures.Keys);

            for (int nCulture = 0; nCulture < definedCultureList.Count + 1; nCulture++)
            {
                string[] arstPath;
                if (nCulture == 0)
                {
                    arstPath = Array.ConvertAll(insertionPath.Popups, popup => popup.Name.NeutralString);
                }
                else
                {
                    arstPath = Array.ConvertAll(insertionPath.Popups, popup => popup.Name.GetLocalizedString(definedCultureList[nCulture-1]));
                }

                if (arstPath.Length > nNumberOfPathPartsToConsider)
                    Array.Resize(ref arstPath, nNumberOfPathPartsToConsider);

                var menuRet = menuConfiguration.FindPopupMenuItem(null, arstPath);
                if (menuRet != null)
                    return menuRet;
            }
            return null;
        }

        /// <summary>
        /// Finds a popup (sub)menu by the specified name (NOT by a path, as opposed to the other function overloads) in the specified item list.
        /// </summary>
        /// <param name="itemList">The item list to search the specified popup (sub)menu in. This parameter may not be <see langword="null"/>.</param>
        /// <param name="lstName">The name of the popup (sub)menu to find.</param>
        /// <returns>The index of the found menu item, or <see langword="-1"/> if it doesn't exist in the item list (or at least not with the exact same name).</returns>
        private static int FindPopupMenuItem(IList<IMenuItemBase> itemList, ILocalizedString lstName)
        {
            Debug.Assert(itemList != null);
            Debug.Assert(lstName != null);

            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i] is IPopupMenuItem)
                {
                    IPopupMenuItem popup = (IPopupMenuItem) itemList[i];
                    if (StringEqualsIgnoreAmpersands(popup.DefaultName, lstName.NeutralString)) return i;
                    foreach (CultureInfo culture in lstName.DefinedCultures)
                    {
                        string stLocalized;
                        // A culture is compared only when the existing popup has a caption for it.
                        if (!popup.LocalizedNames.TryGetValue(culture, out stLocalized)) continue;
                        if (StringEqualsIgnoreAmpersands(stLocalized, lstName.GetLocalizedString(culture))) return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Compares the two given strings for equality after removing all ampersands ("&").
        /// </summary>
        /// <param name="st1">The first comparand. May be <c>null</c>.</param>
        /// <param name="st2">The second comparand. May be <c>null</c>.</param>
        /// <returns><c>true</c> if both given strings are equal after the removal of all ampersands, <c>false</c> if not.</returns>
        /// <remarks>This function additionally checks if both given strings are the same object in the first place.</remarks>
        private static bool StringEqualsIgnoreAmpersands(string st1, string st2)
        {
            // Two nulls count as equal here; a null compared with a non-null string does not.
            if (ReferenceEquals(st1, st2)) return true;
            if (st1 == null || st2 == null) return false;
            return st1.Replace("&", "") == st2.Replace("&", "");
        }

        /// <summary>
        /// Finds a command menu item in the specified item list.
        /// </summary>
        /// <param name="itemList">The item list to search the specified command in. This parameter may not be <see langword="null"/>.</param>
        /// <param name="commandGuid">The GUID of the command to be found.</param>
        /// <returns>The location of the found menu item in the specified item list, or <see langword="-1"/> if it doesn't exist in the item list.</returns>
        private static int FindCommandMenuItem(IList<IMenuItemBase> itemList, Guid commandGuid)
        {
            Debug.Assert(itemList != null);

            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i] is ICommandMenuItem && ((ICommandMenuItem) itemList[i]).CommandGuid == commandGuid) return i;
            }
            return -1;
        }

        /// <summary>
        /// Splits the specified string at occurences of the popup menu separator.
        /// </summary>
        /// <param name="st">The string to be split. Can be <see langword="null"/>, in which case an empty array is returned.</param>
        /// <returns>The string array that results from splitting the specified string.</returns>
        private static string[] Split(string st)
        {
            // RemoveEmptyEntries drops blank levels, so "A::::B" and "::A::B" both give "A" and
            // "B".
            if (st != null) return st.Split(SEPARATOR, StringSplitOptions.RemoveEmptyEntries);
            return new string[] { };
        }

        /// <summary>
        /// Separator for going down one hierarchy level in menu path text.
        /// </summary>
        private static readonly string[] SEPARATOR = { "::" };

        /// <summary>
        /// Is called by the client to determine whether installation of the package
        /// requires administrative permissions, and to react accordingly if they
        /// are not available.
        /// The implementation in this class returns <see langword="true"/> if the
        /// frame configuration can't provide the path of the menu configuration file,
        /// or if that file is not writable, and <see langword="false"/> otherwise.
        /// </summary>
        /// <param name="context">The context in which this item is to be installed.</param>
        /// <returns><see langword="true"/> if this item requires admin permissions, <see langword="false"/> otherwise.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="context"/> is <see langword="null"/>.</exception>
        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            Debug.Assert(s_cache != null);
            // Without the extended interface the file path is unknown, so elevation is requested.
            IFrameConfiguration2 frameConfiguration = s_cache.FrameConfiguration as IFrameConfiguration2;
            if (frameConfiguration == null)
                return true;
            string filePath = frameConfiguration.GetMenuConfigurationFilePath(context.CurrentTargetProfile, context.CurrentCallDataValue);
            // A null path does not require elevation; only an existing but non-writable file does.
            if (filePath != null && !Common.WriteAccess(filePath))
                return true;
            return false;
        }

        /// <summary>
        /// Returns indication whether restart is needed if item wants to install.
        /// </summary>
        /// <param name="context">Object provides necessary runtime information.</param>
        /// <returns>True if restart is needed, otherwise false.</returns>
        public override bool RequiresRestart(IPackageInstallationContext context)
        {
            return true;
        }

        /// <summary>
        /// Is called by the associated <see cref="Package"/> to determine whether the source specified in the package has changed since
        /// the target of this item was installed.
        /// </summary>
        /// <returns>The checksum of the source of this item or <see langword="null"/> if this information is not yet available.</returns>
        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            List<string> allNames = new List<string>();
            // Names of every popup level are hashed with all their translations, so a renamed
            // level or a changed translation alters the checksum and triggers an overwrite.
            if (InsertionPath2 != null)
            {
                foreach (var popup in InsertionPath2.Popups)
                {
                    foreach (var culture in popup.Name.DefinedCultures)
                    {
                        allNames.Add(popup.Name.GetLocalizedString(culture));
                    }
                    allNames.Add(popup.Name.NeutralString);
                }
            }
            else
            {
                if (this.InsertionPath != null)
                {
                    // old insertion path
                    foreach (var culture in this.InsertionPath.DefinedCultures)
                    {
                        allNames.Add(this.InsertionPath.GetLocalizedString(culture));
                    }
                    allNames.Add(this.InsertionPath.NeutralString);
                }
                else
                {
                    // no new & old insertion path
                    return "1";
                }
            }

            // Build a standardized string that combines all the names.
            StringBuilder builder = new StringBuilder();
            // The names are sorted and nulls dropped in the same way as GetTargetChecksum, so an
            // unchanged installation gives the same hash.
            foreach (string name in from x
                                    in allNames
                                    where x != null
                                    orderby x
                                    select x)
            {
                builder.AppendLine(name);
            }
            // Checksum it.
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hash = sha256.ComputeHash(Encoding.Unicode.GetBytes(builder.ToString()));
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }
        #endregion
    }
}
