/*
 * Drives a page-by-page wizard over a fixed list of entries, keeping the wizard's NavigationIndex
 * in step with the entries list and the parallel list of navigation captions. Initialize must be
 * called first. Back, Next and GotoStart then move the index, ask SwitchControl to change pages,
 * and put the index back when every candidate page refuses. SwitchControl runs the hide and show
 * callbacks of both pages and copies the shared download data (firmware, connection id, settings
 * and credentials) from the page being left to the page being shown. Before leaving the second
 * page, Next pings the entered address and stays put if it does not answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Gui.Wizard;
using Lanrovel.OSLoader.Contracts;
using Lanrovel.OSLoader.Properties;

namespace Lanrovel.OSLoader
{
  using Lanrovel.Common.Resources;
  using Lanrovel.Engineering.Firmware.Contracts.Model;

  internal class MyWizardController : IWizardController, IMyWizardControllerEx
  {
    /// <summary>
    /// The constructors fill entries and navigation together, so index i in one list matches index
    /// i in the other, and the wizard's NavigationIndex addresses both.
    /// </summary>
    private readonly List<IDefaultWizardEntry> entries = new List<IDefaultWizardEntry>();
    private readonly List<string> navigation = new List<string>();
    private IWizard currentWizard;

    /// <summary>
    /// Developer pages are kept only if they are suitable with no firmware chosen; every other page
    /// is kept. Both constructors apply the same filtering.
    /// </summary>
    public MyWizardController(IEnumerable<IDefaultWizardEntry> wizardEntries)
    {
      this.navigation.Clear();
      this.entries.Clear();
      foreach (IDefaultWizardEntry defaultWizardEntry in wizardEntries)
      {
        if (!(defaultWizardEntry is IDeveloperControl) || ((IDeveloperControl) defaultWizardEntry).Suitable((IFirmware) null))
        {
          this.navigation.Add(defaultWizardEntry.NavigationText);
          this.entries.Add(defaultWizardEntry);
        }
      }
    }

    public MyWizardController(params IDefaultWizardEntry[] wizardEntries)
    {
      this.navigation.Clear();
      this.entries.Clear();
      foreach (IDefaultWizardEntry defaultWizardEntry in wizardEntries)
      {
        if (!(defaultWizardEntry is IDeveloperControl) || ((IDeveloperControl) defaultWizardEntry).Suitable((IFirmware) null))
        {
          this.navigation.Add(defaultWizardEntry.NavigationText);
          this.entries.Add(defaultWizardEntry);
        }
      }
    }

    public IWizard Wizard
    {
      get { return this.currentWizard; }
    }

    /// <summary>
    /// Needs at least one entry, since the first page is shown unconditionally. If that page is a
    /// developer page that refuses to show without firmware, the wizard moves on with Next;
    /// otherwise its Next button is hidden. When the first page is not an IMyWizardEntry, the
    /// method returns with no button update beyond Cancel and Finish.
    /// </summary>
    public void Initialize(IWizard wizard)
    {
      this.currentWizard = wizard;
      this.currentWizard.Initialize((IWizardController) this);
      this.currentWizard.CancelEnabled = true;
      this.currentWizard.FinishEnabled = true;
      this.currentWizard.SetNavigation((IEnumerable<string>) this.navigation, 0);
      this.currentWizard.SetControl(this.entries[0].WizardControl);
      IMyWizardEntry entry = this.entries[0] as IMyWizardEntry;
      if (entry == null)
      {
        return;
      }

      if (!CheckControl(null, entry))
      {
        this.Next();
      }
      else
      {
        entry.ShowNextButton = false;
        this.UpdateNavigationButtons(entry);
      }
    }

    public void Back()
    {
      if (this.currentWizard.NavigationIndex == 0)
      {
        return;
      }

      int oldIndex = this.currentWizard.NavigationIndex;
      IDefaultWizardEntry oldEntry = this.entries[this.currentWizard.NavigationIndex];
      bool hasSwitched;
      IDefaultWizardEntry newEntry;
      // Walks backwards past pages that refuse to show; stops at index 0, and if that page also
      // refused, the index returns to the page still shown.
      do
      {
        --this.currentWizard.NavigationIndex;
        newEntry = this.entries[this.currentWizard.NavigationIndex];
        hasSwitched = this.SwitchControl(oldEntry, newEntry, false);
      } while (hasSwitched == false && this.currentWizard.NavigationIndex > 0);

      // On a failed switch the buttons keep their old state, but the log still names the last page
      // tried.
      if (hasSwitched)
        this.UpdateNavigationButtons(newEntry as IMyWizardEntry);
      else
        this.currentWizard.NavigationIndex = oldIndex;
      EnvironmentInitialisation.LogFile.WriteLogLineInternalInfo(0,
        string.Format(CultureSettings.RegionalSettings, Resources.Logging_SwitchBack, newEntry.NavigationText), 0, "");
    }

    public void Next()
    {
      // Returning here on the last page also guarantees that there are at least two entries, so
      // entries[1] below exists.
      if (this.currentWizard.NavigationIndex >= this.entries.Count - 1)
      {
        return;
      }
      
      IDefaultWizardEntry oldEntry = this.entries[this.currentWizard.NavigationIndex];
      
      //Check if host ip is valid
      if (oldEntry == this.entries[1])
      {
        // Lets the page store its input before ConnectionId is read; SwitchControl calls
        // BeforeHide again if the move goes ahead.
        oldEntry.BeforeHide();

        string connectionId = (oldEntry as IMyWizardEntry)?.ConnectionId;

        IPAddress ip;
        // An empty id, or one that is not an IP address, skips the reachability check and the move
        // continues.
        if (!string.IsNullOrEmpty(connectionId) && IPAddress.TryParse(connectionId, out ip))
        {
          try
          {
            using (Ping ping = new Ping())
            {
              // Waits up to 3000 ms; any status other than Success keeps the wizard on this page.
              PingReply reply = ping.Send(connectionId, 3000);
              if (reply == null || reply.Status != IPStatus.Success)
              {
                ShowWarningAndDisableNext(connectionId, oldEntry);
                return;
              }
            }
          }
          catch (PingException)
          {
            ShowWarningAndDisableNext(connectionId, oldEntry);
            return;
          }
          catch (ArgumentException)
          {
            ShowWarningAndDisableNext(connectionId, oldEntry);
            return;
          }

        }
      }

      int oldIndex = this.currentWizard.NavigationIndex;
      bool hasSwitched;
      IDefaultWizardEntry newEntry;
      // Skips forward past pages that refuse to show, stopping at the last page; if that page
      // also refused, the index returns to the page still shown.
      do
      {
        ++this.currentWizard.NavigationIndex;
        newEntry = this.entries[this.currentWizard.NavigationIndex];
        hasSwitched = this.SwitchControl(oldEntry, newEntry, true);
      } while (hasSwitched == false && this.currentWizard.NavigationIndex < this.entries.Count - 1);

      if (hasSwitched)
        this.UpdateNavigationButtons(newEntry as IMyWizardEntry);
      else
        this.currentWizard.NavigationIndex = oldIndex;
      EnvironmentInitialisation.LogFile.WriteLogLineInternalInfo(0,
        string.Format(CultureSettings.RegionalSettings, Resources.Logging_SwitchNext, newEntry.NavigationText), 0, "");
    }

    /// <summary>
    /// Only a PreparationCommunication page shows the warning text; for any other page, only the
    /// Next button is disabled.
    /// </summary>
    private void ShowWarningAndDisableNext(string connectionId, IDefaultWizardEntry oldEntry)
    {
      currentWizard.NextEnabled = false;

      (oldEntry as PreparationCommunication)?.ShowWarning(string.Format(CultureSettings.RegionalSettings, Resources.PreparationControl_ParticipantNotFound, connectionId));
    }

    /// <summary>
    /// Cancel and Finish are forwarded to whichever page is current.
    /// </summary>
    public void Cancel()
    {
      this.entries[this.currentWizard.NavigationIndex].Cancel();
    }

    public void Finish()
    {
      this.entries[this.currentWizard.NavigationIndex].Finish();
    }

    /// <summary>
    /// Jumps straight to the first page without skipping refused pages; if that page refuses, the
    /// index is restored and the current page stays.
    /// </summary>
    public void GotoStart()
    {
      if (this.currentWizard.NavigationIndex == 0)
      {
        return;
      }

      int oldIndex = this.currentWizard.NavigationIndex;
      IDefaultWizardEntry oldEntry = this.entries[this.currentWizard.NavigationIndex];
      this.currentWizard.NavigationIndex = 0;
      IDefaultWizardEntry newEntry = this.entries[this.currentWizard.NavigationIndex];
      if (this.SwitchControl(oldEntry, newEntry, false))
        UpdateNavigationButtons(newEntry as IMyWizardEntry);
      else
        this.currentWizard.NavigationIndex = oldIndex;
      EnvironmentInitialisation.LogFile.WriteLogLineInternalInfo(0,
        string.Format(CultureSettings.RegionalSettings, Resources.Logging_SwitchStart, newEntry.NavigationText), 0, "");
    }

    public void RefreshNavigationButtons()
    {
      // Before Initialize there is no wizard, so the call does nothing.
      if ((object) this.currentWizard != null)
      {
        IDefaultWizardEntry entry = this.entries[this.currentWizard.NavigationIndex];
        UpdateNavigationButtons(entry as IMyWizardEntry);
      }
    }

    /// <summary>
    /// The developer pages suitable for the newly chosen firmware are enabled for it.
    /// </summary>
    public void UpdateDevelopControls(IFirmware firmware)
    {
      // Pages not suitable for this firmware are left as they are; nothing is disabled here.
      foreach (IDeveloperControl developerControl in this.entries.OfType<IDeveloperControl>())
      {
        if (developerControl.Suitable(firmware))
          developerControl.Enable(firmware);
      }
    }

    /// <summary>
    /// Sets the buttons from the position first, then lets the page only turn them off. Example
    /// with four entries at index 3: Back on, Next off, Finish shown, Cancel off, Start shown and
    /// enabled. A page with ShowNextButton false then also hides Finish. A null entry keeps the
    /// positional values.
    /// </summary>
    private void UpdateNavigationButtons(IMyWizardEntry myWizardEntry)
    {
      this.currentWizard.BackEnabled = this.currentWizard.NavigationIndex > 0;
      this.currentWizard.NextEnabled = this.currentWizard.NavigationIndex < this.entries.Count - 1;
      this.currentWizard.FinishVisible = this.currentWizard.NavigationIndex == this.entries.Count - 1;
      this.currentWizard.CancelEnabled = this.currentWizard.NavigationIndex < this.entries.Count - 1;
      this.currentWizard.StartVisible = this.currentWizard.NavigationIndex == this.entries.Count - 1;
      this.currentWizard.StartEnabled = this.currentWizard.NavigationIndex == this.entries.Count - 1;
      if (null != myWizardEntry)
      {
        currentWizard.BackEnabled &= myWizardEntry.ShowBackButton;
        currentWizard.NextEnabled &= myWizardEntry.ShowNextButton;
        currentWizard.FinishVisible &= myWizardEntry.ShowNextButton;
        currentWizard.StartEnabled &= myWizardEntry.ShowBackToStartButton;
      }

    }

    private static void HandOverData(IMyWizardEntry myOldWizardEntry, IMyWizardEntry myNewWizardEntry)
    {
      // Copies one way from the page being left; the button flags and Next stay per page.
      myNewWizardEntry.Firmware = myOldWizardEntry.Firmware;
      myNewWizardEntry.ConnectionId = myOldWizardEntry.ConnectionId;
      myNewWizardEntry.CommSetting1 = myOldWizardEntry.CommSetting1;
      myNewWizardEntry.CommSetting2 = myOldWizardEntry.CommSetting2;
      myNewWizardEntry.CommSetting3 = myOldWizardEntry.CommSetting3;
      myNewWizardEntry.CommSetting4 = myOldWizardEntry.CommSetting4;
      myNewWizardEntry.DownloadConnection = myOldWizardEntry.DownloadConnection;
      myNewWizardEntry.Credentials = myOldWizardEntry.Credentials;
    }

    /// <summary>
    /// Returns false without touching either page when CheckControl refuses, which lets the
    /// callers' loops try the next candidate. The order is both Before callbacks, data hand-over,
    /// control swap, then both After callbacks, so the new page's AfterShow already sees the
    /// handed-over data.
    /// </summary>
    private bool SwitchControl(IDefaultWizardEntry oldEntry, IDefaultWizardEntry newEntry, bool next)
    {
      IMyWizardEntry myOldWizardEntry = oldEntry as IMyWizardEntry;
      IMyWizardEntry myNewWizardEntry = newEntry as IMyWizardEntry;
      if (!CheckControl(myOldWizardEntry, myNewWizardEntry))
      {
        return false;
      }

      if (myOldWizardEntry != null)
        myOldWizardEntry.Next = next;
      oldEntry.BeforeHide();
      newEntry.BeforeShow();
      if ((null != myOldWizardEntry) && (null != myNewWizardEntry))
      {
        HandOverData(myOldWizardEntry, myNewWizardEntry);
      }
      this.currentWizard.SetControl(newEntry.WizardControl);
      oldEntry.AfterHide();
      newEntry.AfterShow();
      return true;
    }

    /// <summary>
    /// Pages that are not developer controls always pass. A developer page must be both suitable
    /// for and willing to show with the old page's firmware. That firmware is null when there is no
    /// old IMyWizardEntry, as in Initialize.
    /// </summary>
    private static bool CheckControl(IMyWizardEntry oldEntry, IMyWizardEntry newEntry)
    {
      IDeveloperControl developerControl = newEntry as IDeveloperControl;
      if (developerControl != null)
      {
        if (!developerControl.Suitable(oldEntry != null ? oldEntry.Firmware : null))
        {
          return false;
        }

        if (!developerControl.Show(oldEntry != null ? oldEntry.Firmware : null))
        {
          return false;
        }
      }
      return true;
    }
  }
}
