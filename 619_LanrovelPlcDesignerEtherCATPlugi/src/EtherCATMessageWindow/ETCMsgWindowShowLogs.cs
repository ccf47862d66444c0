/*
 * Shows the EtherCAT logger entries of one selected online device in a ListView, with three
 * buttons that count and filter information, warning and error entries. Selecting a master drops
 * the previous device and resolves the new one. If that device is connected, it opens a logger
 * service handler, takes a shared connection and sends the first asynchronous request; later,
 * application login and logout events reopen or close that connection. Polling alternates between
 * timer and callback: OnTimerTick sends one request and stops the timer, and LoggerEntries starts
 * it again once the answer is processed. Received entries are kept on the device object, so filter
 * changes rebuild the list without asking the device again.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATMessageWindow
{
   /// <summary>
   /// Holds only counters and filter flags itself; the entries, handles and connection state live
   /// in currentLogDevice, which is null whenever no device is being logged.
   /// </summary>
   internal class ETCMsgWindowShowLogs
   {
      private ListView listView;
      private ImageList imageList;
      private Timer timer;
      private Button btnMsg;
      private Button btnWarn;
      private Button btnErr;

      /// <summary>
      /// Set once the login and logout handlers are attached, so repeated selections do not attach
      /// them twice; Destroy detaches them and clears it.
      /// </summary>
      private bool initOnlineEventsDone = false;
      private ETCMsgLogOnlineDevice currentLogDevice;
      /// <summary>
      /// Component ID whose entries are shown; GetListViewItem drops entries of every other
      /// component.
      /// </summary>
      private uint currentLogCmpId;

      private int nInformations;    // i in the btn msq
      private int nWarnings;        // w in the btn warn
      private int nErrors;          // e in the btn error

      /// <summary>
      /// When true, entries of that severity are counted but not listed; each Pressed method
      /// toggles its flag and rebuilds the list.
      /// </summary>
      private bool showInformationOff;
      private bool showWarningOff;  
      private bool showErrorOff;

      /// <summary>
      /// Background of a button whose severity is shown; a hidden severity gets the system control
      /// color instead.
      /// </summary>
      private Color btnBackColorOn = Color.Lavender;

      public ETCMsgWindowShowLogs(ListView listView, ImageList imageList, Timer timer,
                                   Button btnMsg, Button btnWarn, Button btnErr)
      {
         this.listView = listView;
         this.imageList = imageList;
         this.timer = timer;
         this.btnMsg  = btnMsg;
         this.btnWarn = btnWarn;
         this.btnErr  = btnErr;
         this.btnMsg.BackColor  = btnBackColorOn;
         this.btnWarn.BackColor = btnBackColorOn;
         this.btnErr.BackColor  = btnBackColorOn;
         // No polling until a logger connection is opened.
         timer.Enabled = false;
         return;
      }

      // new node is the master : log a different logger
      public void NewNetworkMasterSelection(ETCMsgWindowSelectionItem item)
      {
         if (item == null) { return; }

         if (!this.initOnlineEventsDone)
         {
            APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler (OnlineMgr_AfterApplicationLogin);
            APEnvironment.OnlineMgr.BeforeApplicationLogout += new BeforeApplicationLogoutEventHandler(OnlineMgr_BeforeApplicationLogout);
            initOnlineEventsDone = true;
         }         

         // log the nex device
         IProject project = APEnvironment.Engine.Projects.PrimaryProject;
         // Releases the shared connection of the previously logged device before its object is
         // replaced; LogOut also stops the timer.
         this.LogOut();
         currentLogDevice = new ETCMsgLogOnlineDevice();
         currentLogCmpId  = item.LogCmpId;
         // Reads the device object through the primary project, then asks the online manager for
         // its online device by the object's GUID.
         IDeviceObject deviceObj = (APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, item.OnlineDevice.ObjectGuid).Object) as IDeviceObject;
         currentLogDevice.onlineDevice = (IOnlineDevice3)APEnvironment.OnlineMgr.GetOnlineDevice(deviceObj.MetaObject.ObjectGuid);
         currentLogDevice.asyncCallBackGetLoggerEntries = new AsyncCallback(LoggerEntries);        

         // A device that is not connected yet gets no request here; the AfterApplicationLogin
         // handler opens the connection later.
         if (currentLogDevice.onlineDevice.IsConnected)
         {
            this.OpenNewLoggerConnection();
         }
         return;
      }

      private void OpenNewLoggerConnection()
      {
         if (currentLogDevice == null) { return; }

         // Clear also calls LogOut, so any shared connection still held is released before a new
         // logger service handler is created.
         Clear();
         currentLogDevice.Clear();
         currentLogDevice.loggerServiceHandler = currentLogDevice.onlineDevice.CreateLoggerServiceHandler();
         LogIn();
         // Starts polling in addition to the request LogIn has already sent.
         this.timer.Enabled = true;
         return;
      }

      public void ProjectClosed()
      {
         // Clears the list and counters, logs out and forgets the device;
         // RemoveLoggingOnlineDevice does exactly the same.
         this.Clear();
         this.currentLogDevice = null;
         return;
      }

      public void RemoveLoggingOnlineDevice()
      {
         this.Clear();
         this.currentLogDevice = null;
         return;
      }

      public void ButtonInormationPressed()
      {
         // Pressing once hides informations and pressing again shows them; the count in the button
         // text still includes hidden entries.
         showInformationOff = !showInformationOff;
         if (showInformationOff)
         {
            btnMsg.BackColor = System.Drawing.SystemColors.Control;
         }
         else
         {
            btnMsg.BackColor = btnBackColorOn;
         }
         RedrawListView();
         return;
      }

      public void ButtonWarningPressed()
      {
         showWarningOff = !showWarningOff;
         if (showWarningOff)
         {
            btnWarn.BackColor = System.Drawing.SystemColors.Control;
         }
         else
         {
            btnWarn.BackColor = btnBackColorOn;
         }
         RedrawListView();
         return;
      }

      public void ButtonErrorPressed()
      {
         showErrorOff = !showErrorOff;
         if (showErrorOff)
         {
            btnErr.BackColor = System.Drawing.SystemColors.Control;
         }
         else
         {
            btnErr.BackColor = btnBackColorOn;
         }
         RedrawListView();
         return;
      }
      

      ///////////////////////////////////////////////////////////
      // Timer 
      ///////////////////////////////////////////////////////////
      public void OnTimerTick()
      {
         if (this.currentLogDevice != null && this.currentLogDevice.loggerServiceHandler != null)
         {
            // the lastEvent and the lastTimeStamp are used for asking for different events.
            ((ILoggerServiceHandler2)this.currentLogDevice.loggerServiceHandler).BeginGetLoggerEntries(this.currentLogDevice.asyncCallBackGetLoggerEntries,
                                                                             this,
                                                                             this.currentLogDevice.lastLoggerEntryHandle,
                                                                             this.currentLogDevice.lastLoggerEntryTimestampTick,
                                                                             "EtherCAT");
         }
         // Stopped after each request; LoggerEntries enables it again when an answer arrives, so
         // the next request waits for the current round trip.
         this.timer.Enabled = false;
         return;
      }

      ///////////////////////////////////////////////////////////
      // Event handler  
      ///////////////////////////////////////////////////////////
      private void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
      {
         // After login the connection is rebuilt from scratch: list cleared, new handler, shared
         // connect, first request.
         this.OpenNewLoggerConnection();
         return;
      }
      
      private void OnlineMgr_BeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
      {
         // Releases the shared connection before the application logs out; the entries already
         // listed stay visible.
         this.LogOut();
         return;
      }

      ///////////////////////////////////////////////////////////
      // Private methods  
      ///////////////////////////////////////////////////////////
      private void LogIn()
      {
         // Needs a resolved online device and no connection already held, so repeated calls never
         // connect twice.
         if (this.currentLogDevice == null || this.currentLogDevice.onlineDevice == null) { return; }
         if (this.currentLogDevice.connected) { return; }

         try
         {
            // The shared connection is taken with this object as owner; LogOut releases it with
            // the same object.
            this.currentLogDevice.onlineDevice.SharedConnect(this);
            this.currentLogDevice.connected = true;
            ((ILoggerServiceHandler2)this.currentLogDevice.loggerServiceHandler).BeginGetLoggerEntries(this.currentLogDevice.asyncCallBackGetLoggerEntries, this, 
                                                                             this.currentLogDevice.lastLoggerEntryHandle, 
                                                                             this.currentLogDevice.lastLoggerEntryTimestampTick,
                                                                            "EtherCAT");
         }
         catch
         {
            return;
         }
         return;
      }

      private void LogOut()
      {
         try
         {
            // Polling stops even when no device is set.
            this.timer.Enabled = false;
            if (this.currentLogDevice == null) { return; }
            if (this.currentLogDevice.connected)
            {
               this.currentLogDevice.connected = false;
               this.currentLogDevice.onlineDevice.SharedDisconnect(this);
               // Without a handler, OnTimerTick and LoggerEntries do nothing until
               // OpenNewLoggerConnection creates a new one.
               this.currentLogDevice.loggerServiceHandler = null;
            }
         }
         catch
         {
            return;
         }
         return;
      }

      public void Destroy()
      {
         Clear();
         currentLogDevice = null;
         if (initOnlineEventsDone)
         {
            // A new delegate for the same target and method compares equal, so this removes the
            // handlers attached in NewNetworkMasterSelection.
            APEnvironment.OnlineMgr.AfterApplicationLogin -= new PELTELOR.ElreVia.Core.Online.AfterApplicationLoginEventHandler(OnlineMgr_AfterApplicationLogin);
            APEnvironment.OnlineMgr.BeforeApplicationLogout -= new PELTELOR.ElreVia.Core.Online.BeforeApplicationLogoutEventHandler(OnlineMgr_BeforeApplicationLogout);
            initOnlineEventsDone = false;
         }
         return;
      }
      private void LoggerEntries(IAsyncResult result)
      {
         // Answers that arrive after the device was dropped or logged out are discarded.
         if (this.currentLogDevice == null || this.currentLogDevice.loggerServiceHandler == null) { return; }

         if (result.IsCompleted)
         {
            try
            {
               ILoggerEntries[] entries = this.currentLogDevice.loggerServiceHandler.EndGetLoggerEntries(result);
               // Nothing new arrived, so polling simply continues.
               if (entries == null || entries.Length == 0)
               {
                  this.timer.Enabled = true;
                  return;
               }

               // First answer: the whole array is shown, walked from the last entry to the first
               // so the newest ends up on top.
               if (this.currentLogDevice.loggerEntries == null || this.currentLogDevice.loggerEntries.Length == 0)
               {
                  System.Collections.ArrayList al = new System.Collections.ArrayList(entries.Length);
                  for (int i = entries.Length - 1; i >= 0; i--)
                  {
                     ILoggerEntries priviousEntry = null;
                     if (i > 0)
                     {
                        priviousEntry = entries[i - 1];
                     }
                     ListViewItem item = GetListViewItem(entries[i], priviousEntry);
                     if (item != null)
                     {
                        al.Add(item);
                     }
                  }
                  listView.Items.AddRange((ListViewItem[])al.ToArray(typeof(ListViewItem)));
               }
               else
               {
                  // Later answers: only indices beyond the length of the stored array count as
                  // new, each inserted at row 0; e.g. 10 stored and 13 received adds entries 10,
                  // 11 and 12, with 12 on top.
                  for (int i = currentLogDevice.loggerEntries.Length; i < entries.Length; i++)
                  {
                     ILoggerEntries priviousEntry = null;
                     if (i > 0)
                     {
                        // The preceding entry lets GetListViewItem skip an entry that repeats its
                        // handle.
                        priviousEntry = entries[i - 1];
                     }
                     ListViewItem item = GetListViewItem(entries[i], priviousEntry);
                     if (item != null)
                     {
                        listView.Items.Insert(0, item);
                     }
                  }
               }
               // The full array is kept for RedrawListView, and its last handle and timestamp go
               // with the next request so the device can answer from there.
               this.currentLogDevice.loggerEntries = entries;
               this.currentLogDevice.lastLoggerEntryHandle = entries[entries.Length - 1].EntryHandle;
               this.currentLogDevice.lastLoggerEntryTimestampTick = entries[entries.Length - 1].TimestampTick;

               WriteNumberIntoButtons();
               this.timer.Enabled = true;  // read cyclic
            }
            catch
            {
               return;
            }
         }
         return;
      }


      private void WriteNumberIntoButtons()
      {
         // Replaces the text before the first space with the current count, e.g. "3 Errors"
         // becomes "5 Errors" when nErrors is 5; each button text must contain a space.
         btnMsg.Text  = string.Format("{0}{1}", this.nInformations.ToString(), btnMsg.Text.Substring(btnMsg.Text.IndexOf(' ')));
         btnWarn.Text = string.Format("{0}{1}", this.nWarnings.ToString(), btnWarn.Text.Substring(btnWarn.Text.IndexOf(' ')));
         btnErr.Text  = string.Format("{0}{1}", this.nErrors.ToString(), btnErr.Text.Substring(btnErr.Text.IndexOf(' ')));
      }

      private void RedrawListView()
      {
         // Nothing is redrawn before the first answer has been stored.
         if (currentLogDevice == null || currentLogDevice.loggerEntries == null) { return; }

         ILoggerEntries[] entries = this.currentLogDevice.loggerEntries;
         listView.Items.Clear();
         
         // Recounted from zero because GetListViewItem increments a counter for every entry it
         // accepts.
         nInformations  = 0;
         nWarnings      = 0;
         nErrors        = 0;

         System.Collections.ArrayList al = new System.Collections.ArrayList(entries.Length);
         for (int i = entries.Length - 1; i >= 0; i--)
         {
            ILoggerEntries priviousEntry = null;
            if (i > 0)
            {
               priviousEntry = entries[i - 1];
            }
            ListViewItem item;
            item = GetListViewItem(entries[i], priviousEntry);
            if (item != null)
            {
               al.Add(item);
            }
         }
         listView.Items.AddRange((ListViewItem[])al.ToArray(typeof(ListViewItem)));
      }

      private ListViewItem GetListViewItem(ILoggerEntries entry, ILoggerEntries priviousEntry)
      {
         // Drops entries of other components and any entry whose handle equals that of the entry
         // just before it in the array.
         if (entry.CmpID != this.currentLogCmpId || (priviousEntry != null && entry.EntryHandle == priviousEntry.EntryHandle))
         {
            return null;
         }

         // Das ist eine Spezial-Anzeige im Logger die wir nicht sehen wollen
         if (entry.Info == "-----")
         {
            return null;
         }

         ListViewItem item = new ListViewItem("");

         // Each severity is counted before its filter is checked, so the button counts include
         // hidden entries; image index 0 to 3 picks the icon, and a severity not listed here is
         // still shown, without an icon.
         switch (entry.GetSeverity())
         {
            case LogSeverity.Log_Information:
               nInformations++;
               if (showInformationOff) { return null; }
               item.ImageIndex = 0;
               break;
            case LogSeverity.Log_Warning:
               nWarnings++;
               if (showWarningOff) { return null; }
               item.ImageIndex = 1;
               break;
            case LogSeverity.Log_Error:
               nErrors++;
               if (this.showErrorOff) { return null; }
               item.ImageIndex = 2;
               break;
            case LogSeverity.Log_ExceptionError:
               nErrors++;
               if (this.showErrorOff) { return null; }
               item.ImageIndex = 3;
               break;
         }

         // Columns are an empty first text beside the icon, then the time stamp in the first short
         // general date/time pattern of the UI culture, then the message text.
         item.SubItems.Add(entry.TimeStamp.GetDateTimeFormats('g', System.Globalization.CultureInfo.CurrentUICulture)[0]);
         item.SubItems.Add(entry.Info);
         return item;
      }

      private void Clear()
      {
         // Logs out first, so Clear always ends the shared connection as well.
         LogOut();
         timer.Enabled = false;
         nInformations = 0;
         nWarnings = 0;
         nErrors = 0;
         listView.Items.Clear();
         WriteNumberIntoButtons();
         return;
      }
   }
}
