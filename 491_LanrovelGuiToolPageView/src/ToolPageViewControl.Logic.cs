/*
 * Keeps a tab strip of add-in tool pages in step with the navigator's current selection, and shows
 * each add-in's control only when its tab is selected. UpdateToolPages is the hub: it tears down
 * the old pages, sets Context to none, one element or the whole selection, adds one tab per add-in
 * description, restores the tab last chosen for that context and shows it. Two flags, isUpdating
 * and removingTabPages, stop the tab control's Selected events from showing or memorizing pages
 * while pages are being rebuilt or cleared. Controls whose description asks for per-device caching
 * are kept in toolPageCache across rebuilds, while all others are released each time their page is
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Security.Contracts.Model;
using Lanrovel.Gui.Common;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Gui.ToolPageView
{
    public partial class ToolPageViewControl
    {
        private void UpdateToolPages()
        {
            // Re-entry guard: a selection change raised while a rebuild is already running is
            // dropped rather than nesting a second rebuild.
            if (isUpdating)
                return;
            isUpdating = true;
            try
            {
                if (Navigator == null) return;
                if (AddInManager == null) return;
                // Old pages are hidden and released before Context changes, so each control is
                // torn down against the context it was created for.
                RemoveAllToolPages();

                ReadOnlyCollection<IProjectElement> selectedElements = Navigator.SelectedElements;
                if (selectedElements == null || selectedElements.Count == 0)
                {
                    // No selection gives a null Context, which skips the page-building block and
                    // leaves the tab strip empty.
                    Context = null;
                }
                else if (selectedElements.Count > 1)
                {
                    // With several elements selected, the whole selection becomes the context, and
                    // add-ins and HasUserRights then see a collection instead of a single element.
                    Context = Navigator.SelectedElements;
                }
                else
                {
                    Context = Navigator.SelectedElements[0];
                }

                if (Context != null)
                {
                    // Image indexes are rebuilt from zero together with the pages, so stale images
                    // from the last selection never shift the new indexes.
                    imageList.Images.Clear();
                    foreach (var description in AddInManager.GetAddInControlDescriptions(Context))
                    {
                        // The tab holds only the description at first; the add-in control is
                        // created on first show, when ShowAddInControl replaces this Tag with the
                        // control.
                        TabPage page = new TabPage(description.Text) { Tag = description };
                        if (description.Image != null)
                        {
                            // The index is read before the add, so it points at the image about to
                            // be added; for example, if the first and third descriptions have
                            // images and the second has none, they get indexes 0 and 1 and the
                            // second tab shows no image.
                            page.ImageIndex = imageList.Images.Count;
                            imageList.Images.Add(description.Image);
                        }
                        ToolTabControl.TabPages.Add(page);
                    }
                    if (ToolTabControl.TabPages.Count == 0 && selectedElements.Count > 1)
                    {
                        // Just for multiple selection: When controller is selected and the controller is a non fast device,
                        // then not tool pages are provided, because for non fast devices multiple download is not supported.
                        // Then the render of the tabpages will be be seen as a bug. So a page with information is added.
                        AddToolPageMultipleSelection();
                    }

                    // Find memorized tab page.
                    SelectMemorizedTabPage();

                    // Adjust the tooltip
                    int key = 1;
                    // Tooltips follow tab order, including the information page, so the third tab
                    // reads as the control-key name plus F3.
                    foreach (TabPage item in ToolTabControl.TabPages)
                    {
                        // The pattern fills in the control-key name and the 1-based tab position.
                        item.ToolTipText = String.Format(CultureInfo.CurrentCulture,
                            "({0}+F{1})", Resources.CtrlKeyName, key);
                        key++;
                    }

                    // Fast working around to Keep the feature to fire an event by programmatically change of ToolTabControl's selected index.
                    isUpdating = false;
                    // isUpdating must be cleared first, since ShowAddInControl does nothing while
                    // it is set; tab selections made during the rebuild were ignored, so this call
                    // is what shows the selected page.
                    ShowAddInControl(ToolTabControl.SelectedTab);
                }
            }
            finally
            {
                isUpdating = false;
            }
        }

        /// <summary>
        /// Create Addincontrol or retrieves it from cache.
        /// </summary>
        private IAddInControl GetAddInControl(IAddInControlDescription addInControlDescription)
        {
            // Returns null when creation throws or the add-in returns nothing, so callers must
            // handle a missing control.
            tracing.EnterMethod(addInControlDescription);
            IAddInControl result = null;
            // Only per-device descriptions are looked up in the cache, keyed by description and
            // Context, which may be a whole selection.
            if (addInControlDescription.CacheMode == CacheMode.PerDevice) // migt occur on multiple device selection too.
            {
                result = toolPageCache.GetControl(addInControlDescription, Context);
            }

            try
            {
                if (result == null)
                {
                    // Rights are checked only when no cached control exists, so a cached control
                    // is reused without a new check.
                    bool check = HasUserRights(Context, addInControlDescription.RequiredUserRight);
                    if (check)
                    {
                        result = addInControlDescription.AddIn.GetControl(addInControlDescription, Context);
                        // Only non-null per-device controls are cached; every other control is
                        // created again on each rebuild and released by ReleaseAddInControl.
                        if (result != null && addInControlDescription.CacheMode == CacheMode.PerDevice)
                        {
                            toolPageCache.Add(addInControlDescription, Context, result);
                        }
                    }
                    else
                    {
                        // Without rights, a placeholder control takes the page instead of the
                        // add-in's control, built for the single device when the context is one.
                        var device = Context as IDevice;
                        if (device != null)
                        {
                            result = new MissingUserRightsControl(device, addInControlDescription);
                        }
                        else
                        {
                            result = new MissingUserRightsControlDevices(addInControlDescription);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A throwing add-in yields null, so its page stays empty rather than breaking the
                // rebuild.
                result = null;
                tracing.Exception("AddIn control creation crashed.", ex);
            }

            tracing.LeaveMethod(result);
            return result;
        }
        /// <summary>
        /// check if user has the required rights for the active context.
        /// if no device is selected it is assumed that the user has the rights.
        /// </summary>
        private bool HasUserRights(object context, UserRight requiredUserRight)
        {
            if (SecurityService == null)
            {
                // no service availbale. Must be fine then (e.g. Plugin)
                return true;
            }

            // The order matters: a single device is checked first, then a collection, then an
            // online folder; any other context counts as allowed.
            var device = context as IDevice;
            if (device != null)
            {
                return SecurityService.IsUserRightActive(device, requiredUserRight);
            }

            var devices = context as IEnumerable<IProjectElement>;
            if (devices != null)
            {
                // Every device in the collection needs the right; elements that are not devices
                // are skipped, so a collection with no devices, or an empty one, passes.
                foreach (var projectElement in devices)
                {
                    var dev = projectElement as IDevice;
                    if (dev == null)
                    {
                        continue;
                    }

                    if (!SecurityService.IsUserRightActive(dev, requiredUserRight))
                        return false;
                }

                return true;
            }

            var folder = context as IOnlineFolder;
            if (folder != null)
            {
                // For an online folder the devices are taken from the project manager's elements
                // of that folder, with the same all-devices rule.
                foreach (var projectElement in ProjectManager.GetElements(folder))
                {
                    var dev = projectElement as IDevice;
                    if (dev == null)
                    {
                        continue;
                    }

                    if (!SecurityService.IsUserRightActive(dev, requiredUserRight))
                        return false;
                }
            }
            return true;
        }

        private void AddToolPageMultipleSelection()
        {
            TabPage page = new TabPage(CommonResources.Information);
            ToolTabControl.TabPages.Add(page);
            MultipleSelectionControl multipleSelection = new MultipleSelectionControl();
            page.Controls.Add(multipleSelection);
            multipleSelection.Dock = DockStyle.Fill;
        }

        private void RemoveAllToolPages()
        {
            // The tab control is disabled during removal and enabled again in the finally block
            // even if a release throws.
            ToolTabControl.Enabled = false;
            try
            {
                // Each page is hidden before its control is released, so the add-in gets its hide
                // notice before the release.
                foreach (TabPage tabPage in ToolTabControl.TabPages)
                {
                    HideAddInControl(tabPage);
                    ReleaseAddInControl(tabPage);
                }
                try
                {
                    // Clearing the pages can raise Selected for the tabs that remain; the flag
                    // stops those events from showing controls or overwriting the memorized tab.
                    removingTabPages = true;
                    ToolTabControl.TabPages.Clear();
                }
                finally
                {
                    removingTabPages = false;
                }
            }
            finally
            {
                ToolTabControl.Enabled = true;
            }
        }

        private void ToolTabControl_Selected(object sender, TabControlEventArgs e)
        {
            // Besides showing the page, a user's tab choice is remembered for the current context
            // so the next rebuild can select it again.
            if (removingTabPages) return;
            ShowAddInControl(e.TabPage);
            MemorizeSelectedTabPage(e.TabPage);
        }

        private void ToolTabControl_Deselected(object sender, TabControlEventArgs e)
        {
            HideAddInControl(e.TabPage);
        }

        private void Navigator_SelectionChanged(object sender, EventArgs e)
        {
            // Selection changes may be raised off the UI thread; the handler re-enters itself on
            // the control's thread before touching any tabs.
            if (InvokeRequired)
            {
                Invoke(new EventHandler(Navigator_SelectionChanged), new object[] { sender, e });
                return;
            }
            UpdateToolPages();
        }

        private void AddInManager_OnBeforeShutDown(object sender, EventArgs e)
        {
            // Workaround: By cleanup devices, the project is deleted. Then the AddIn control must be deleted to 
            // release the control.
            toolPageCache.Clear();
            // The cache is cleared before Clear, which also clears it, so cached per-device
            // controls are dropped before the pages are released.
            Clear();
        }

        private void DeviceManager_DevicesRemoved(object sender, DevicesEventArgs e)
        {
            // Pages are removed first so no tab still shows a control for a removed device when
            // its cache entries are dropped.
            RemoveAllToolPages();
            foreach (var device in e.Devices)
            {
                RemoveToolPages(device);
            }

            // Once the last device is gone the whole cache is emptied, which also drops entries
            // keyed by multi-device selections.
            if (DeviceManager.Devices.Count == 0)
                toolPageCache.Clear();
        }

        private void ProjectManagerOnProjectElementsRemoved(object sender, ProjectElementsEventArgs projectElementsEventArgs)
        {
            foreach (var projectElement in projectElementsEventArgs.ProjectElements)
            {
                RemoveToolPages(projectElement);
            }
        }

        private void RemoveToolPages(object context)
        {
            if (context == null)
                return;
            // Cached controls and the memorized tab for this element are both dropped; the tab is
            // keyed by the element's hash code, as in MemorizeSelectedTabPage.
            toolPageCache.Remove(context);
            int hash = context.GetHashCode();
            if (selectedToolPage.ContainsKey(hash))
            {
                selectedToolPage.Remove(hash);
            }
        }

        private void MemorizeSelectedTabPage(TabPage p)
        {
            if (isUpdating) return;
            if (Context == null) return;
            if (p == null) return;
            if (p.Text == null) return;

            int hashcode;
            // Every multi-selection shares one key, so they all recall the same tab, while a
            // single element is keyed by its own hash code.
            if (Navigator.SelectedElements.Count > 1)
                hashcode = hashCodeAllDevices;
            else
                hashcode = Context.GetHashCode();

            if (selectedToolPage.ContainsKey(hashcode))
            {
                selectedToolPage.Remove(hashcode);
            }
            // The tab is remembered by its caption, so on restore the first page with the same
            // text is chosen; a newer choice replaces the older one.
            selectedToolPage.Add(hashcode, p.Text);
        }

        private void SelectMemorizedTabPage()
        {
            if (Context == null) return;

            int hashcode;
            if (Navigator.SelectedElements.Count > 1)
                hashcode = hashCodeAllDevices;
            else
                hashcode = Context.GetHashCode();

            if (!selectedToolPage.ContainsKey(hashcode))
                return;

            string toolpageName = selectedToolPage[hashcode];

            TabPage page = GetToolTab(toolpageName);
            if (page == null)
                return;

            // Runs inside a rebuild, so the Selected event raised here neither shows nor memorizes
            // the page; UpdateToolPages shows it afterwards.
            ToolTabControl.SelectTab(page);
        }

        private TabPage GetToolTab(string name)
        {
            return ToolTabControl.TabPages.Cast<TabPage>().Where(t => t.Text == name).FirstOrDefault();
        }

        private static void HideAddInControl(TabPage p)
        {
            if (p == null) return;

            // Only pages already shown hold an IAddInControl in Tag; pages still holding a
            // description have nothing to notify.
            IAddInControl control = p.Tag as IAddInControl;
            if (control != null)
            {
                control.OnHideAddInControl();
            }
            // The first child is taken as the add-in's hosted control, as added in
            // ShowAddInControl.
            if (p.Controls.Count > 0)
                p.Controls[0].Hide();
        }

        private static void ReleaseAddInControl(TabPage p)
        {
            if (p == null) return;
            IAddInControl control = p.Tag as IAddInControl;
            // Per-device controls are not released because they stay in toolPageCache for reuse;
            // only controls created for one show are handed back to their add-in.
            if (control != null
                && control.AddInControlDescription != null
                && control.AddInControlDescription.CacheMode != CacheMode.PerDevice)
                control.AddInControlDescription.AddIn.ReleaseAddInControl(control);
        }

        private void ShowAddInControl(TabPage p)
        {
            if (isUpdating) return;

            if (p == null) return;

            IAddInControl control = null;
            // A description in Tag means the page was never shown: the control is created, docked
            // into the page and then stored in Tag in place of the description.
            IAddInControlDescription addInControlDescription = p.Tag as IAddInControlDescription;
            if (addInControlDescription != null)
            {
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    control = GetAddInControl(addInControlDescription);
                    if (control == null)
                    {
                        // The finally block still restores the cursor when no control comes back,
                        // and the page is left empty.
                        return;
                    }

                    var addInControl = control.AddInControl;
                    if (addInControl != null)
                    {
                        p.Controls.Add(addInControl);
                        addInControl.Dock = DockStyle.Fill;
                    }
                    p.Tag = control;
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
            else
            {
                // On later shows Tag already holds the control, which is only made visible and
                // notified again.
                control = p.Tag as IAddInControl;
                if (control == null) return;
            }
            if (p.Controls.Count > 0)
                p.Controls[0].Show();
            control.OnShowAddInControl();
        }
        
        private static bool IsDataloggerAddIn(IAddIn addIn)
        {
            bool value = false;

            // Datalogger add-ins are recognized by comparing their runtime full type name with a
            // fixed name.
            var result = addIn.GetType().FullName.Equals("Lanrovel.AddIn.Datalogger.DataloggerAddIn");

            if (result)
                value = true;

            return value;
        }
    }
}
