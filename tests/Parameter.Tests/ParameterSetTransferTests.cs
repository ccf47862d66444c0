/*
 * Runs the parameter-set download, complete download, upload and save services end to end against
 * a fake drive. Each test starts the environment, takes a service from SystemManager and creates a
 * device around a Drive, or around no strategy at all. It then configures a transfer through the
 * service, executes it with a handler, and checks the transfer state, what the drive received and
 * ParameterEnvironment.DeviceLog. The exact log sequences it expects record the order of
 * controller, application and drive steps. Drive fields such as Succeeds and CanSetDefaults are
 * set before a transfer to steer its outcome.
 */
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.FactorySettings.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Moq;
using Xunit;
using Services = Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;

namespace Parameter.Tests
{
    public class ParameterSetTransferTests
    {
        /// <summary>The device side of the transfers: it takes, gives and stores parameter sets.</summary>
        private class Drive : IParameterSetDownload, ICompleteParameterSetDownload, IParameterSetUpload, ISaveParameterSet, ISetLanrovelDefaultSetting
        {
            /// <summary>
            /// Steers download, upload and save alike: false makes download and save return false
            /// and upload return null.
            /// </summary>
            public bool Succeeds = true;
            /// <summary>
            /// Changes only the capability the service reads; SetLanrovelDefaultSetting itself
            /// still logs and returns true, so a failure with this false shows the service checked
            /// the capability and never called the drive.
            /// </summary>
            public bool CanSetDefaults = true;
            public int SetNumber;
            /// <summary>
            /// Stays null until a download reaches the drive, so a null after Execute proves the
            /// write never happened.
            /// </summary>
            public IDictionary<int, ReadOnlyCollection<IParameterValue>> Received;
            public IDictionary<AbstractFile, string> ReceivedSafety;
            /// <summary>
            /// Empty by default, so an upload on an unconfigured drive succeeds with no values.
            /// </summary>
            public ReadOnlyCollection<IParameterValue> Stored = new ReadOnlyCollection<IParameterValue>(new IParameterValue[0]);

            public bool HasParameterSetDownload => true;
            public int NumberOfParameterSets => 4;
            public bool HasParameterSetUpload => true;
            public bool CanSaveParameterSet => true;
            public bool CanSetLanrovelDefaultSetting => CanSetDefaults;
            public string EndingMessage => "stored";

            /// <summary>
            /// Logs "download" before anything else, keeps the set number and the dictionary
            /// reference, then reports one progress step whose text "written" the handler is
            /// expected to collect.
            /// </summary>
            public bool DownloadParameterSet(int parameterSetNumber, Dictionary<int, ReadOnlyCollection<IParameterValue>> values, IParameterSetTransferNotification notification)
            {
                ParameterEnvironment.DeviceLog.Add("download");
                SetNumber = parameterSetNumber;
                Received = values;
                notification.NotifyProgress(1, 1, "written");
                return Succeeds;
            }

            /// <summary>
            /// Keeps the safety dictionary as given but copies the values into a new Dictionary
            /// before delegating. A complete download therefore also logs "download" and reports
            /// progress, and Received holds the copy rather than the caller's dictionary.
            /// </summary>
            public bool DownloadParameterSet(int parameterSetNumber, IDictionary<int, ReadOnlyCollection<IParameterValue>> values, IDictionary<AbstractFile, string> safetyData, IParameterSetTransferNotification notification)
            {
                ReceivedSafety = safetyData;
                return DownloadParameterSet(parameterSetNumber, new Dictionary<int, ReadOnlyCollection<IParameterValue>>(values), notification);
            }

            /// <summary>
            /// True only for a non-empty dictionary; the empty one used in the complete-download
            /// test gives false.
            /// </summary>
            public bool LoadSafetyData(IDictionary<AbstractFile, string> safetyData) => safetyData.Count > 0;

            /// <summary>
            /// Reports one parameter error on every call before returning, so even a successful
            /// upload carries exactly one entry in ParameterErrors.
            /// </summary>
            public ReadOnlyCollection<IParameterValue> UploadParameterSet(IParameterSetTransferNotification notification)
            {
                notification.NotifyError(new Mock<IParameterResult>().Object);
                return Succeeds ? Stored : null;
            }

            public bool SaveParameterSet(IParameterSetTransferNotification notification)
            {
                ParameterEnvironment.DeviceLog.Add("save");
                return Succeeds;
            }

            public bool SetLanrovelDefaultSetting(IParameterSetTransferNotification notification)
            {
                ParameterEnvironment.DeviceLog.Add("defaults");
                return true;
            }

            public void Abort() { }
        }

        /// <summary>
        /// Puts all values under key 1. With no arguments, key 1 still exists but maps to an empty
        /// array, which the download service must still treat as nothing to write.
        /// </summary>
        private static Dictionary<int, IEnumerable<IParameterValue>> Values(params IParameterValue[] values) =>
            new Dictionary<int, IEnumerable<IParameterValue>> { { 1, values } };

        // The download job as the program runs it: the service from the module hands out the
        // transfer, the options load the defaults first and save afterwards; the controller is
        // inhibited and the application stopped around the write, and the save service tells its
        // subscribers that the set was stored.
        [Fact]
        public void DownloadWritesTheSetBetweenStopAndStartAndSavesIt()
        {
            ParameterEnvironment.Start();
            var download = SystemManager.GetService<Services.IParameterSetDownload>();
            var save = SystemManager.GetService<Services.ISaveParameterSet>();
            var drive = new Drive();
            var device = ParameterEnvironment.CreateDevice(drive);
            var saved = new List<bool>();
            // The handler filters on the device because the save service's event is shared by all
            // devices; one entry is expected for each stored set.
            save.SaveParameterSetFinished += (s, e) => { if (e.Device == device) saved.Add(e.Success); };

            Assert.True(download.HasParameterSetDownload(device));
            Assert.Equal(4, download.NumberOfParameterSets(device));
            var transfer = download.GetParameterSetDownloadTransfer(device);
            // These six flags switch on every step whose entry the log assertion below expects.
            download.SetStartStopOptions(transfer, true, true, true, true, true, true);
            var value = ParameterEnvironment.Value(new CodeId(100, 0), 1500);
            // Set number 3 must come back unchanged as drive.SetNumber.
            download.SetValuesToDownload(transfer, 3, Values(value));
            var handler = new ParameterEnvironment.Handler();
            transfer.Execute(handler);

            Assert.Equal(TransferState.Successful, transfer.State);
            Assert.Equal(3, drive.SetNumber);
            // Same, not Equal: the value object reaches the drive itself, under key 1.
            Assert.Same(value, drive.Received[1].Single());
            // Inhibit and stop come before any drive call, defaults come before the write and save
            // comes after it, and start and enable are undone in reverse order.
            Assert.Equal(new[] { "controller Inhibit", "application Stopped", "defaults", "download", "save", "application Running", "controller Enabled" }, ParameterEnvironment.DeviceLog);
            // Exactly one true entry: the save step raised the finished event once, carrying the
            // drive's result.
            Assert.Equal(new[] { true }, saved);
            // The progress text sent from Drive.DownloadParameterSet passed through the transfer
            // to the handler.
            Assert.Contains("written", handler.Messages);
        }

        // A download fails before touching the device when there is nothing to write or no strategy,
        // and is skipped (device left stopped) when the requested defaults cannot be loaded.
        [Fact]
        public void DownloadFailsWithoutValuesStrategyOrDefaults()
        {
            ParameterEnvironment.Start();
            var download = SystemManager.GetService<Services.IParameterSetDownload>();
            var value = ParameterEnvironment.Value(new CodeId(100, 0), 1500);

            var empty = download.GetParameterSetDownloadTransfer(ParameterEnvironment.CreateDevice(new Drive()));
            // Key 1 with no values still counts as nothing to download, so the transfer fails with
            // exactly this message.
            download.SetValuesToDownload(empty, 1, Values());
            var handler = new ParameterEnvironment.Handler();
            empty.Execute(handler);
            Assert.Equal(TransferState.Failed, empty.State);
            Assert.Equal("There are no parameter values to download.", handler.Errors.Single());

            // A device with no strategy. Together with the empty transfer above, it must leave the
            // device log empty: neither transfer reached stop or the drive.
            var noStrategy = download.GetParameterSetDownloadTransfer(ParameterEnvironment.CreateDevice());
            download.SetValuesToDownload(noStrategy, 1, Values(value));
            noStrategy.Execute(new ParameterEnvironment.Handler());
            Assert.Equal(TransferState.Failed, noStrategy.State);
            Assert.Empty(ParameterEnvironment.DeviceLog);

            // The drive reports it cannot set defaults while the options request them.
            var drive = new Drive { CanSetDefaults = false };
            var noDefaults = download.GetParameterSetDownloadTransfer(ParameterEnvironment.CreateDevice(drive));
            download.SetStartStopOptions(noDefaults, true, true, true, true, true, false);
            download.SetValuesToDownload(noDefaults, 1, Values(value));
            noDefaults.Execute(new ParameterEnvironment.Handler());
            Assert.Equal(TransferState.Failed, noDefaults.State);
            // Received is still null, so the drive's download was never called.
            Assert.Null(drive.Received);
            // Only inhibit and stop ran. Defaults, download and restart are all skipped, leaving
            // the device stopped.
            Assert.Equal(new[] { "controller Inhibit", "application Stopped" }, ParameterEnvironment.DeviceLog);
        }

        // The complete download hands the safety data to the device with the values, and starts the
        // device again even when the device refused the set.
        [Fact]
        public void CompleteDownloadSendsSafetyDataAndRestartsAfterAFailure()
        {
            ParameterEnvironment.Start();
            var download = SystemManager.GetService<Services.ICompleteParameterSetDownload>();
            // The drive refuses the set, so the download step returns false.
            var drive = new Drive { Succeeds = false };
            var device = ParameterEnvironment.CreateDevice(drive);
            var safety = new Dictionary<AbstractFile, string>();

            // False because the dictionary is empty; the transfer below is still built with that
            // same dictionary.
            Assert.False(download.LoadSafetyData(device, safety));
            var transfer = download.GetParameterSetDownloadTransfer(device);
            // With these options, only the application stop and start appear in the log, not
            // controller steps.
            download.SetStartStopOptions(transfer, false, true, true, false);
            download.SetValuesToDownload(transfer, 1, Values(ParameterEnvironment.Value(new CodeId(5, 1), 7)), safety);
            transfer.Execute(new ParameterEnvironment.Handler());

            // The drive gets the very dictionary instance the caller passed, not a copy.
            Assert.Same(safety, drive.ReceivedSafety);
            Assert.Equal(TransferState.Failed, transfer.State);
            // "application Running" follows the refused download, so the restart runs despite the
            // failure; no save is attempted.
            Assert.Equal(new[] { "application Stopped", "download", "application Running" }, ParameterEnvironment.DeviceLog);
            // A device without a strategy reports no download at all.
            Assert.False(download.HasParameterSetDownload(ParameterEnvironment.CreateDevice()));
        }

        // The upload job: the values the device gives are kept on the transfer, a parameter that could
        // not be read is listed without failing it; no values fail it.
        [Fact]
        public void UploadKeepsTheDeviceValuesAndParameterErrors()
        {
            ParameterEnvironment.Start();
            var upload = SystemManager.GetService<Services.IParameterSetUpload>();
            var drive = new Drive { Stored = new ReadOnlyCollection<IParameterValue>(new[] { ParameterEnvironment.Value(new CodeId(1, 0), 3) }) };
            var device = ParameterEnvironment.CreateDevice(drive);

            Assert.True(upload.HasParameterSetUpload(device));
            var transfer = upload.GetParameterSetUploadTransfer(device);
            transfer.Execute(new ParameterEnvironment.Handler());
            Assert.Equal(TransferState.Successful, transfer.State);
            // The transfer exposes the drive's own collection rather than a copy.
            Assert.Same(drive.Stored, transfer.ParameterValues);
            // The error reported by UploadParameterSet lands in ParameterErrors but neither sets
            // HasError nor fails the transfer.
            Assert.Single(transfer.ParameterErrors);
            Assert.False(transfer.HasError);

            // Same device, but the drive now returns null, which must fail the transfer.
            drive.Succeeds = false;
            var failed = upload.GetParameterSetUploadTransfer(device);
            failed.Execute(new ParameterEnvironment.Handler());
            Assert.Equal(TransferState.Failed, failed.State);

            // No strategy: the transfer fails with HasError set and reports exactly one error to
            // the handler.
            var none = upload.GetParameterSetUploadTransfer(ParameterEnvironment.CreateDevice());
            var handler = new ParameterEnvironment.Handler();
            none.Execute(handler);
            Assert.True(none.HasError);
            Assert.Equal(TransferState.Failed, none.State);
            Assert.Single(handler.Errors);
        }

        // The save job as the loader runs it: the service checks the device, hands out the transfer,
        // and the finished event carries the device's result.
        [Fact]
        public void SaveStoresTheSetAndReportsTheResult()
        {
            ParameterEnvironment.Start();
            var save = SystemManager.GetService<Services.ISaveParameterSet>();
            // The drive refuses to store the set.
            var drive = new Drive { Succeeds = false };
            var device = ParameterEnvironment.CreateDevice(drive);
            var results = new List<bool>();
            save.SaveParameterSetFinished += (s, e) => { if (e.Device == device) results.Add(e.Success); };

            Assert.True(save.CanSaveParameterSet(device));
            // A device without a strategy cannot save.
            Assert.False(save.CanSaveParameterSet(ParameterEnvironment.CreateDevice()));
            var transfer = save.GetSaveParameterSetTransfer(device);
            transfer.Execute(new ParameterEnvironment.Handler());

            Assert.Equal(TransferState.Failed, transfer.State);
            // The ending message comes from the drive even though the save failed.
            Assert.Equal("stored", transfer.EndingMessage);
            // The event fired once, carrying the drive's false result.
            Assert.Equal(new[] { false }, results);
        }
    }
}
