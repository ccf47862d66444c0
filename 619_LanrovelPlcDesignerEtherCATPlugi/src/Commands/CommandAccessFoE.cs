/*
 * Provides an online command that opens a dialog for FoE file transfers between the host and a
 * slave behind the logged-in controller. Download and Upload both begin with GetAccess, which
 * finds the active application's online device. Each direction stages the file at a temporary path
 * on the controller, and the monitoring service moves it between that path and the slave. After
 * each service request the code polls with the returned mailbox handle until the result is no
 * longer pending. Every step writes a status line into the one dialog that the command owns.
 */
using System;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.Commands
{
    [TypeGuid("{4C51C5E6-F747-4539-ACE1-50E681E15BE4}")]
    public class CommandAccessFoE : IStandardCommand
    {
        /// <summary>
        /// Declares the GUID for the category of online commands.
        /// </summary>
        private static readonly Guid GUID_ONLINECOMMANDCATEGORY = new Guid("{8ddbe3c7-2966-4ba9-a27b-7db46265241d}");

        /// <summary>Description of the command for command line use</summary>
        private static readonly string[] BATCH_COMMAND = new string[2] { "view", "FoE File Transfer" };

        /// <summary>
        /// Returns an empty array, so the batch form of this command carries no arguments;
        /// ExecuteBatch ignores whatever it receives anyway.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>Standard command</summary>
        public void AddedToUI()
        {
            // dummy
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        public Guid Category
        {
            get
            {
                return GUID_ONLINECOMMANDCATEGORY;
            }
        }

        public string Description
        {
            get
            {
                return this.Name;
            }
        }

        /// <summary>
        /// True only when a primary project exists, it has an active application, and the online
        /// manager knows that application and reports it logged in; each missing piece yields false
        /// rather than an exception.
        /// </summary>
        public bool Enabled
        {
            get
            {
                if (PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject != null)
                {
                    Guid CurrentAppID = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
                    if (CurrentAppID == Guid.Empty)
                        return false;

                    PELTELOR.ElreVia.Core.Online.IOnlineApplication oa = PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr.GetApplication(CurrentAppID);
                    if (oa == null)
                        return false;

                    if (!oa.IsLoggedIn)
                        return false;

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Ignores the arguments, hands the single form instance this command and shows it modally,
        /// so the call returns only once the dialog closes; the same form is reused across calls,
        /// which is why Download and Upload clear its messages first.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            frm.Init(this);
            frm.ShowDialog();
        }

        /// <summary>
        /// Shows the command everywhere except in context menus.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        public string Name
        {
            get
            {
                return "FoE File Transfer";
            }
        }

        public void RemovedFromUI()
        {
            // dummy
        }

        /// <summary>
        /// Both icons resolve to null, so the command has no icon of either size.
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return this.LargeIcon;
            }
        }

        public string ToolTipText
        {
            get
            {
                return this.Description;
            }
        }

        /// <summary>
        /// Single dialog created with the command and shared by all calls; every status line from
        /// GetAccess, Download and Upload goes into it.
        /// </summary>
        private readonly CommandAccessFoEForm frm = new CommandAccessFoEForm();

        /// <summary>
        /// Repeats the checks of Enabled at execution time, additionally requires the online device
        /// to support IOnlineDevice3, and writes an (E) line naming the first check that failed; on
        /// failure the out parameter is null and the caller must stop.
        /// </summary>
        private bool GetAccess(out IOnlineDevice3 online)
        {

            Guid CurrentAppID = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
            if (CurrentAppID == Guid.Empty)
            {
                frm.Message("(E) no active application");
                online = null;
                return false;
            }

            IOnlineDevice3 od = APEnvironment.LanrovelUtilities.Online.GetOnlineDeviceFromApplication(CurrentAppID) as IOnlineDevice3;
            if (od == null)
            {
                frm.Message("(E) no online device");
                online = null;
                return false;
            }

            PELTELOR.ElreVia.Core.Online.IOnlineApplication oa = PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr.GetApplication(CurrentAppID);
            if (oa == null || oa.IsLoggedIn == false)
            {
                frm.Message("(E) no login into device");
                online = null;
                return false;
            }

            online = od;
            return true;
        }

        private string GetTmpFilePath(uint slave, string targetFile)
        {
            return String.Format("/tmp/mon@{0}@{1}", slave, targetFile);
        }


        /// <summary>
        /// Sends a host file to slaveFile in two stages: the file is first transferred to the
        /// controller staging path, then the monitoring service is told to move it to the slave
        /// with the given password, timeout and maximum size. Every failure ends the method with an
        /// (E) message; nothing is returned to the caller.
        /// </summary>
        public void Download(uint slave, string slaveFile, string hostFilePath, uint password, uint timeout, uint maxSize)
        {
            frm.MessageClear();
            frm.Message("(I) start download");

            IOnlineDevice3 online;
            if (!GetAccess(out online))
                return;

            // open
            frm.Message("(I) open file " + hostFilePath);
            // Checked before opening so that a missing file yields a message instead of an
            // exception from File.OpenRead.
            if (!File.Exists(hostFilePath))
            {
                frm.Message(String.Format("(E) error - file {0} do not exist!", hostFilePath));
                return;
            }

            FileStream fs = File.OpenRead(hostFilePath);

            string tmp = GetTmpFilePath(slave, slaveFile);
            string msg = String.Format("(I) upload slave={0}, tmp={1} => host={2}", slaveFile, tmp, hostFilePath);
            frm.Message(msg);

            IFileDownload2 upload = online.CreateFileDownload(fs, tmp) as IFileDownload2;

            // Starts the asynchronous transfer of the host stream to the staging path on the
            // controller.
            IAsyncResult r = upload.BeginDownload(true, null, null);

            DownloadProgress dlState;
            long fileSize = -1;
            long charsTransferred = 0;

            // Polls on the UI thread, with DoEvents keeping the dialog repainting; the loop also
            // ends when the connection drops or when progress reaches WaitForRemoteResult, so it
            // does not wait for the remote confirmation.
            while (!r.IsCompleted && online.IsConnected)
            {
                System.Windows.Forms.Application.DoEvents();

                upload.GetProgress(r, out dlState, out charsTransferred, out fileSize);

                if (dlState == DownloadProgress.WaitForRemoteResult)
                    break;
            }

            // The service call below reports failure in two ways: a false return means the request
            // itself failed, while a result other than ErrOk means the device rejected it. A zero
            // mailbox is refused as well, because that handle is what the result queries use.
            uint result = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ErrOk;
            uint errorcode = 0;
            UInt64 mailbox = 0x0;

            // inform device
            if (!APEnvironment.LanrovelEssential.LanrovelMonitoringService.WriteCommandSlaveFoEDownload(online, out result, out errorcode, out mailbox, slave, password, timeout, maxSize, slaveFile, tmp))
            {
                frm.Message(String.Format("(E) WriteCommandSlaveFoEDownload returns error. result={0}, errorcode=0x{1:X}, mailbox=0x{2:X}", result, errorcode, mailbox));
                return;
            }

            if (result != APEnvironment.LanrovelEssential.LanrovelMonitoringService.ErrOk)
            {
                frm.Message(String.Format("(E) WriteCommandSlaveFoEDownload error. result={0}, errorcode=0x{1:X}, mailbox=0x{2:X}", result, errorcode, mailbox));
                return;
            }

            if (mailbox == 0)
            {
                frm.Message(String.Format("(E) WriteCommandSlaveFoEUpload error. invalid mailbox=0x{0:X}", mailbox));
                return;
            }

            frm.Message(String.Format("(I) WriteCommandSlaveFoEDownload done. result={0}, mailbox=0x{1:X}", result, mailbox));

            // check result
            while (true)
            {

                // Queries the request by mailbox: ErrPending repeats after a 3-second pause, ErrOk
                // ends the loop, and any other result aborts. There is no limit on the number of
                // rounds, and Thread.Sleep blocks the UI thread during each pause.
                if (!APEnvironment.LanrovelEssential.LanrovelMonitoringService.WriteCommandSlaveFoEDownloadResult(online, mailbox, out result, out errorcode))
                {
                    frm.Message(String.Format("(E) WriteCommandSlaveFoEDownloadResult returns error. result={0}, errorcode=0x{1:X}, mailbox=0x{2:X}", result, errorcode, mailbox));
                    return;
                }

                if (result != APEnvironment.LanrovelEssential.LanrovelMonitoringService.ErrOk &&
                   result != APEnvironment.LanrovelEssential.LanrovelMonitoringService.ErrPending)
                {
                    frm.Message(String.Format("(E) WriteCommandSlaveFoEDownloadResult error. result={0}, errorcode=0x{1:X}, mailbox=0x{2:X}", result, errorcode, mailbox));
                    return;
                }

                if (result == APEnvironment.LanrovelEssential.LanrovelMonitoringService.ErrOk)
                {
                    frm.Message(String.Format("(I) WriteCommandSlaveFoEDownloadResult OK. result={0}, mailbox=0x{1:X}", result, mailbox));
                    break;
                }

                Thread.Sleep(3000);
            }

            frm.Message("(I) download finished");
            // Lets the dialog show the final lines before the method returns.
            System.Windows.Forms.Application.DoEvents();

            frm.Message("(I) done!");
        }

        /// <summary>
        /// Fetches slaveFile into hostFilePath, reversing Download's order: the monitoring service
        /// first copies the slave file into the controller staging path, and only after it reports
        /// ErrOk is that staging file transferred to the host.
        /// </summary>
        public void Upload(uint slave, string slaveFile, string hostFilePath, uint password, uint timeout, uint maxSize)
        {
            frm.MessageClear();
            frm.Message("(I) start upload");

            IOnlineDevice3 online;
            if (!GetAccess(out online))
                return;

            string tmp = GetTmpFilePath(slave, slaveFile);
            string msg = String.Format("(I) upload slave={0}, tmp={1} => host={2}", slaveFile, tmp, hostFilePath);
            frm.Message(msg);

            uint result = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ErrOk;
            uint errorcode = 0;
            UInt64 mailbox = 0x0;

            // inform device
            if (!APEnvironment.LanrovelEssential.LanrovelMonitoringService.WriteCommandSlaveFoEUpload(online, out result, out errorcode, out mailbox, slave, password, timeout, maxSize, slaveFile, tmp))
            {
                frm.Message(String.Format("(E) WriteCommandSlaveFoEUpload returns error. result={0}, errorcode=0x{1:X}, mailbox=0x{2:X}", result, errorcode, mailbox));
                return;
            }

            if (result != APEnvironment.LanrovelEssential.LanrovelMonitoringService.ErrOk)
            {
                frm.Message(String.Format("(E) WriteCommandSlaveFoEUpload error. result={0}, errorcode=0x{1:X}, mailbox=0x{2:X}", result, errorcode, mailbox));
                return;
            }

            if (mailbox == 0)
            {
                frm.Message(String.Format("(E) WriteCommandSlaveFoEUpload error. invalid mailbox=0x{0:X}", mailbox));
                return;
            }

            frm.Message(String.Format("(I) WriteCommandSlaveFoEUpload done. result={0}, mailbox=0x{1:X}", result, mailbox));

            // check result
            while (true)
            {

                // Same polling as in Download: pending repeats after 3 seconds, ErrOk ends the
                // loop, and anything else aborts before any data reaches the host.
                if (!APEnvironment.LanrovelEssential.LanrovelMonitoringService.WriteCommandSlaveFoEUploadResult(online, mailbox, out result, out errorcode))
                {
                    frm.Message(String.Format("(E) WriteCommandSlaveFoEUploadResult returns error. result={0}, errorcode=0x{1:X}, mailbox=0x{2:X}", result, errorcode, mailbox));
                    return;
                }

                if (result != APEnvironment.LanrovelEssential.LanrovelMonitoringService.ErrOk &&
                   result != APEnvironment.LanrovelEssential.LanrovelMonitoringService.ErrPending)
                {
                    frm.Message(String.Format("(E) WriteCommandSlaveFoEUploadResult error. result={0}, errorcode=0x{1:X}, mailbox=0x{2:X}", result, errorcode, mailbox));
                    return;
                }

                if (result == APEnvironment.LanrovelEssential.LanrovelMonitoringService.ErrOk)
                {
                    frm.Message(String.Format("(I) WriteCommandSlaveFoEUploadResult OK. result={0}, mailbox=0x{1:X}", result, mailbox));
                    break;
                }

                Thread.Sleep(3000);
            }


            // Buffers the whole staged file in memory; the host file is written only after the
            // transfer loop ends.
            var stream = new System.IO.MemoryStream();
            IFileUpload3 upload = online.CreateFileUpload(stream, tmp) as IFileUpload3;

            IAsyncResult r = upload.BeginUpload(true, null, null);

            PELTELOR.ElreVia.Core.Online.UploadProgress state;
            long fileSize = -1;
            long charsTransferred = 0;

            // Same exit conditions as the download loop: completion, a lost connection, or
            // WaitForRemoteResult.
            while (!r.IsCompleted && online.IsConnected)
            {
                System.Windows.Forms.Application.DoEvents();
                upload.GetProgress(r, out state, out charsTransferred, out fileSize);

                if (state == PELTELOR.ElreVia.Core.Online.UploadProgress.WaitForRemoteResult)
                    break;
            }


            frm.Message("(I) upload finished");
            System.Windows.Forms.Application.DoEvents();

            // write
            frm.Message("(I) write to file " + hostFilePath);
            // Creates or overwrites the host file with whatever the stream holds at this point.
            File.WriteAllBytes(hostFilePath, stream.ToArray());

            frm.Message("(I) done!");

        }
    }
}
