/*
 * Keeps the pages in a list whose position is the wizard's navigation index, and answers the
 * view's button calls by moving that index. Every page change goes through SwitchTo, which tells
 * the old page its direction, copies shared data between IMyWizardEntry pages and runs the hide
 * and show callbacks in a fixed order. Initialize must run before any button call, since the other
 * methods read Wizard.
 */
using System.Collections.Generic;
using Lanrovel.Gui.Wizard;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// Drives the loader wizard: moves between the pages, hands the shared state of the page left
    /// to the page shown and sets the buttons from the page's wishes.
    /// </summary>
    internal class MyWizardController : IWizardController
    {
        /// <summary>
        /// Page order is the order handed to the constructor; Initialize reads entries[0], so at
        /// least one entry is needed.
        /// </summary>
        private readonly List<IDefaultWizardEntry> entries;

        public MyWizardController(params IDefaultWizardEntry[] wizardEntries)
        {
            entries = new List<IDefaultWizardEntry>(wizardEntries);
        }

        public IWizard Wizard { get; private set; }

        public void Initialize(IWizard wizard)
        {
            Wizard = wizard;
            // Hands the view this controller, so its buttons reach Back, Next and the others.
            Wizard.Initialize(this);
            Wizard.CancelEnabled = true;
            // Finish is enabled only here; RefreshNavigationButtons changes just its visibility.
            Wizard.FinishEnabled = true;
            var navigation = new List<string>();
            foreach (IDefaultWizardEntry entry in entries)
            {
                navigation.Add(entry.NavigationText);
                (entry as IMyWizardEntry)?.InitWizard();
            }

            // The names are set before the first page is shown, so index 0 is marked. The first
            // page gets BeforeShow and AfterShow but no hide calls.
            Wizard.SetNavigation(navigation, 0);
            entries[0].BeforeShow();
            Wizard.SetControl(entries[0].WizardControl);
            entries[0].AfterShow();
            RefreshNavigationButtons();
        }

        public void Back()
        {
            if (Wizard.NavigationIndex > 0)
            {
                SwitchTo(Wizard.NavigationIndex - 1, false, false);
            }
        }

        public void Next()
        {
            if (Wizard.NavigationIndex < entries.Count - 1)
            {
                SwitchTo(Wizard.NavigationIndex + 1, true, false);
            }
        }

        public void GotoStart()
        {
            if (Wizard.NavigationIndex > 0)
            {
                SwitchTo(0, false, true);
            }
        }

        public void Cancel()
        {
            // Cancel and Finish are left to the current page; the controller changes no page for
            // them.
            entries[Wizard.NavigationIndex].Cancel();
        }

        public void Finish()
        {
            entries[Wizard.NavigationIndex].Finish();
        }

        /// <summary>
        /// Sets the buttons again, e.g. after a page changed what it wants to show.
        /// </summary>
        public void RefreshNavigationButtons()
        {
            // Example with three pages: on index 0, Back is off and Start and Finish are hidden.
            // On index 2, Next is off and Finish and Start are visible, with Start enabled only if
            // the page asks for it. Pages that are not IMyWizardEntry get the defaults.
            int index = Wizard.NavigationIndex;
            var entry = entries[index] as IMyWizardEntry;
            Wizard.BackEnabled = index > 0 && (entry == null || entry.ShowBackButton);
            Wizard.NextEnabled = index < entries.Count - 1 && (entry == null || entry.ShowNextButton);
            Wizard.FinishVisible = index == entries.Count - 1;
            Wizard.CancelEnabled = true;
            Wizard.StartVisible = index == entries.Count - 1;
            Wizard.StartEnabled = index == entries.Count - 1 && (entry == null || entry.ShowBackToStartButton);
        }

        private void SwitchTo(int newIndex, bool next, bool toStart)
        {
            IDefaultWizardEntry oldEntry = entries[Wizard.NavigationIndex];
            IDefaultWizardEntry newEntry = entries[newIndex];
            var oldState = oldEntry as IMyWizardEntry;
            var newState = newEntry as IMyWizardEntry;
            if (oldState != null)
            {
                // Set before BeforeHide so the page being left knows whether the move is forward,
                // back, or to the start.
                oldState.Next = next;
                oldState.ToStart = toStart;
            }

            oldEntry.BeforeHide();
            // Copied after BeforeHide, so values a page sets there reach the next page. The button
            // wishes, the Next and ToStart flags and IntrenalNavigationIndex stay with each page.
            if (oldState != null && newState != null)
            {
                newState.ApplicationData = oldState.ApplicationData;
                newState.Connection = oldState.Connection;
                newState.Device = oldState.Device;
                newState.ConnectionControlIsInitialized = oldState.ConnectionControlIsInitialized;
                newState.UseNonBusServerCommunication = oldState.UseNonBusServerCommunication;
                newState.FtpUser = oldState.FtpUser;
                newState.FtpPassword = oldState.FtpPassword;
                newState.RebootDeviceAfterDownload = oldState.RebootDeviceAfterDownload;
                newState.DeviceListForceReset = oldState.DeviceListForceReset;
            }

            // The index is set first so the new page and RefreshNavigationButtons see the new
            // position; the old page's AfterHide runs only once the new control is in place.
            Wizard.NavigationIndex = newIndex;
            newEntry.BeforeShow();
            Wizard.SetControl(newEntry.WizardControl);
            oldEntry.AfterHide();
            newEntry.AfterShow();
            RefreshNavigationButtons();
        }
    }
}
