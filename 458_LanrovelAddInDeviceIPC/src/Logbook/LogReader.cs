/*
 * Reads the device's logbook on a BackgroundWorker thread and turns it into semicolon-separated
 * text rows. A run loads the log description XML if it isn't loaded yet, then reads the device's
 * last log index. It then has the device export the entries above the previous run's last index
 * into a temp file, uploads that file, verifies its CRC and parses the binary entries. Message,
 * application, facility and severity ids become text through the description XML, and message
 * parameters are decoded from the entry bytes into the message's %n!…! placeholders. Status texts
 * and per-entry progress are raised during the work; the finished rows are raised from
 * RunWorkerCompleted.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Resources;
using System.Xml;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts;
using Lanrovel.Model.Device;
using DorsaVo;

namespace Lanrovel.AddIn.DeviceIPC.Logbook
{
    public class LogReader : BackgroundWorker
    {
        /// <summary>
        /// Issues the numbered device commands in UploadLogFile: 301 with start, end and path, and
        /// 303 with the path.
        /// </summary>
        private readonly C18CommandIPC c18Command = new C18CommandIPC();
        /// <summary>
        /// Addresses the exported file for GciManager; {0} gets the same GUID file name the device
        /// was told to write under \temp\.
        /// </summary>
        public const string FileAddressTemplateLogExport = "Adr=\"/Temp\" Name=\"{0}\" Type=\"Log\" Attr=\"RAM\"";
        /// <summary>
        /// Captured at construction; status texts, numeric fallbacks and cache clearing use this
        /// culture, whatever the worker thread's culture is.
        /// </summary>
        private readonly CultureInfo currentUICulture;
        /// <summary>
        /// GetResourceSet with createIfNotExists and tryParents both true, so a culture without its
        /// own resources falls back to its parents.
        /// </summary>
        private ResourceSet currentResourceSet;
        private ICommunication communication;
        private IConnectionManager connectionManager;
        private IGciManager gciManager;
        private IDescriptionManager descriptionManager;
        private ILxdDescriptionManager lxdDescriptionManager;
        /// <summary>
        /// Highest log index delivered by an earlier run, 0 before the first; each run starts just
        /// above it.
        /// </summary>
        private uint lastReadIndex;
        /// <summary>
        /// Loaded once on the first run; null means not loaded yet.
        /// </summary>
        private XmlDocument logDescriptionsXml;
        /// <summary>
        /// Raised from RunWorkerCompleted with the decoded entries and their text rows.
        /// </summary>
        public event EventHandler<LogbookDataEventArgs> LogbookEntriesReady;
        /// <summary>
        /// Raised on the worker thread right after the description XML is first loaded.
        /// </summary>
        public event EventHandler<EventArgs> UpdateFilterContent;
        /// <summary>
        /// Carries a status text for each upload stage; raised on the worker thread.
        /// </summary>
        public event EventHandler<LogbookDataEventArgs> ShowMessage;

        /// <summary>
        /// Device is set before Connection is fetched for it, and reading ConnectionManager here
        /// triggers the lazy service injection. Cancellation support is enabled so that CancelAsync
        /// from the extension sets CancellationPending.
        /// </summary>
        public LogReader(IDevice device)
        {
            this.currentUICulture = CultureInfo.CurrentUICulture;
            this.currentResourceSet = StringResources.ResourceManager.GetResourceSet(currentUICulture, true, true);
            Device = device;
            Connection = ConnectionManager.GetConnection(device);
            WorkerSupportsCancellation = true;
            DoWork += LogReader_DoWork;
            RunWorkerCompleted += LogReader_RunWorkerCompleted;
        }

        /// <summary>
        /// Each [Dependency] property here follows one pattern: a get that finds its backing field
        /// null calls SystemManager.InjectServices(this) and then returns the field, and the setter
        /// is the target of the property injection the attribute marks.
        /// </summary>
        [Dependency]
        public ICommunication Communication
        {
            get
            {
                if (communication == null)
                {
                    SystemManager.InjectServices(this);
                }
                return communication;
            }
            set { communication = value; }
        }

        /// <summary>
        /// Used in the constructor to obtain the device connection.
        /// </summary>
        [Dependency]
        public IConnectionManager ConnectionManager
        {
            get
            {
                if (connectionManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return connectionManager;
            }
            set { connectionManager = value; }
        }

        /// <summary>
        /// Used in UploadLogFile to size and read the exported file.
        /// </summary>
        [Dependency]
        public IGciManager GciManager
        {
            get
            {
                if (gciManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return gciManager;
            }
            set { gciManager = value; }
        }

        /// <summary>
        /// Used by LoadLogDescriptions to find the device description.
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            get
            {
                if (descriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return descriptionManager;
            }
            set { descriptionManager = value; }
        }

        /// <summary>
        /// Supplies the lxd file name and the LDP archive in LoadLogDescriptions.
        /// </summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            get
            {
                if (lxdDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return lxdDescriptionManager;
            }
            set { lxdDescriptionManager = value; }
        }

        /// <summary>
        /// Device the log is read from; set once in the constructor.
        /// </summary>
        private IDevice Device { get; set; }

        /// <summary>
        /// Connection for Device from ConnectionManager; used by the two index reads.
        /// </summary>
        private IConnection Connection { get; set; }

        /// <summary>
        /// Runs after DoWork on the synchronization context that started the worker. A cancelled
        /// run or a null Result (nothing new, or a failed upload) delivers nothing.
        /// </summary>
        private void LogReader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                if (e.Result is LogEntry[] logEntries)
                {
                    InsertLogEntries(logEntries);
                }
            }
        }

        /// <summary>
        /// Joins each entry's seven fields with ';' in the extension's header order. Number and
        /// Time go through string concatenation, so Time is formatted with the thread's current
        /// culture.
        /// </summary>
        private void InsertLogEntries(LogEntry[] logEntries)
        {
            List<string> logbookDocument = new List<string>();
            currentUICulture.ClearCachedData();

            foreach (LogEntry entry in logEntries)
            {
                logbookDocument.Add(entry.Number + ";" + entry.Time + ";" + entry.Message + ";"
                                    + entry.ApplicationText + ";" + entry.Process + ";" + entry.Facility + ";" + entry.Severity);
            }

            LogbookDataEventArgs logbookEntriesReadyEventArgs = new LogbookDataEventArgs{LogEntries = logEntries, LogbookEntries = new ReadOnlyCollection<string>(logbookDocument)};
            LogbookEntriesReady?.Invoke(this, logbookEntriesReadyEventArgs);
        }

        /// <summary>
        /// Builds a UDINT item definition for code 54 and reads it over the connection's channel;
        /// an error in either step yields 0. The cast unboxes, so the value read must be a boxed
        /// uint.
        /// </summary>
        private uint ReadStartIndex()
        {
            IResult<IConnection, IItemDefinition> itemDefResult = Communication.CreateItemDefinitionByCode(Connection, 54, 0, ItemDataType.Udint, 0);
            if (itemDefResult.HasError )
            {
                return 0;
            }

            IResult<IItemDefinition, object> startIndex = Communication.Read(Connection.Channel, itemDefResult.ResultObject);
            if (startIndex.HasError)
            {
                return 0;
            }

            return (uint)startIndex.ResultObject;
        }

        /// <summary>
        /// Same read as ReadStartIndex but for code 57; the 0 returned on error makes DoWork see
        /// nothing new.
        /// </summary>
        private uint ReadLastIndex()
        {
            IResult<IConnection, IItemDefinition> itemDefResult = Communication.CreateItemDefinitionByCode(Connection, 57, 0, ItemDataType.Udint, 0);
            if (itemDefResult.HasError )
            {
                return 0;
            }

            IResult<IItemDefinition, object> startIndex = Communication.Read(Connection.Channel, itemDefResult.ResultObject);
            if (startIndex.HasError)
            {
                return 0;
            }

            return (uint)startIndex.ResultObject;
        }

        /// <summary>
        /// Worker-thread body. Example: the previous run read up to 120 and ReadLastIndex gives
        /// 150, so entries 121 to 150 are exported and lastReadIndex becomes 150; a later run with
        /// the device still at 150 returns early with a null Result.
        /// </summary>
        private void LogReader_DoWork(object sender, DoWorkEventArgs e)
        {
            // A null Result means RunWorkerCompleted inserts nothing.
            e.Result = null;

            // Loaded before any entry is parsed because every text lookup queries
            // logDescriptionsXml.
            if (logDescriptionsXml == null)
            {
                LoadLogDescriptions();
                NotifyUpdateFilterContent();
            }
            if (CancellationPending)
            {
                e.Cancel = true;
            }
            // Get LastIndex
            uint lastIndex = ReadLastIndex();
            // Also covers a failed read, since 0 never exceeds lastReadIndex.
            if (lastIndex <= lastReadIndex)
            {
                return;
            }

            // Get StartIndex
            uint startIndex = lastReadIndex + 1;
            // startIndex is 0 only when lastReadIndex + 1 wraps, that is, when lastReadIndex is
            // uint.MaxValue; the device's start index is then read instead.
            if (startIndex == 0)
            {
                startIndex = ReadStartIndex();
            }

            // Upload log file
            if (CancellationPending)
            {
                e.Cancel = true;
            }

            // UploadLogFile returns null on any failure; cancellation noticed after it returns
            // discards the entries.
            e.Result = UploadLogFile(startIndex, lastIndex);
            if (CancellationPending)
            {
                e.Cancel = true;
                e.Result = null;
            }

            // Save last index
            lastReadIndex = lastIndex;
        }

        private void NotifyUpdateFilterContent()
        {
            UpdateFilterContent?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Runs the stages in order: export, upload, delete, checksum, parse. Each stage shows a
        /// status text first. A failed export, upload or checksum shows a failure text and returns
        /// null; any exception is traced and also ends in null.
        /// </summary>
        private LogEntry[] UploadLogFile(uint startIndex, uint lastIndex)
        {
            try
            {
                // A new GUID name per upload gives every export its own file.
                string fileName = string.Format(CultureInfo.InvariantCulture, "{0}.log", Guid.NewGuid());
                string start = startIndex.ToString(CultureInfo.InvariantCulture);
                string end = lastIndex.ToString(CultureInfo.InvariantCulture);
                // Device-side path for the export and delete commands; logFileName below addresses
                // the same file for GciManager.
                string tempDirPath = @"\temp\" + fileName;

                // export log
                NotifyShowMessage(currentResourceSet.GetString(nameof(StringResources.ExportLogBook)));
                // Start and end are passed as invariant-culture decimal strings, e.g. "121" and
                // "150", together with the device path.
                if (!c18Command.Execute(Device, 301, new[] { start, end, tempDirPath }))
                {
                    NotifyShowMessage(currentResourceSet.GetString(nameof(StringResources.ExportLogBookFailed)));
                    return null;
                }

                // upload transfer file
                NotifyShowMessage(currentResourceSet.GetString(nameof(StringResources.UploadLogBook)));
                IGciConnection gciConnection = GciManager.GetGciConnection(Device);
                string logFileName = String.Format(CultureInfo.InvariantCulture, FileAddressTemplateLogExport, fileName);
                // The buffer is sized from the reported file size, cast to int.
                var totalSize = (int)GciManager.GetFileSize(gciConnection, logFileName).FileSize;
                byte[] logFileData = new byte[totalSize];
                // A MemoryStream over a fixed array can't grow, so data beyond the reported size
                // throws NotSupportedException, which lands in the catch below.
                BinaryWriter transferFileWriter = new BinaryWriter(new MemoryStream(logFileData));
                bool result = GciManager.ReadFile(gciConnection, logFileName, transferFileWriter);
                // Closing the writer also closes its stream; logFileData still holds the bytes for
                // the reader created below.
                transferFileWriter.Close();

                if (!result)
                {
                    NotifyShowMessage(currentResourceSet.GetString(nameof(StringResources.UploadLogBookFailed)));
                    return null;
                }

                // delete transfer file
                if (!c18Command.Execute(Device, 303, new[] { tempDirPath }))
                {
                    SystemManager.GetTracing(this).Warn("Deleting logbook transfer file failed.");
                }

                // analyze log file
                NotifyShowMessage(currentResourceSet.GetString(nameof(StringResources.AnalyzingLogBook)));
                BinaryReader transferFileReader = new BinaryReader(new MemoryStream(logFileData));

                // check checksum
                if (!CheckChecksum(transferFileReader))
                {
                    NotifyShowMessage(currentResourceSet.GetString(nameof(StringResources.InvalidChecksum)));
                    transferFileReader.Close();
                    return null;
                }

                // CheckChecksum moved the position, and ReadLogFile must start at the file header.
                transferFileReader.BaseStream.Seek(0, SeekOrigin.Begin);
                LogEntry[] logEntries = ReadLogFile(transferFileReader);
                transferFileReader.Close();

                NotifyShowMessage(currentResourceSet.GetString(nameof(StringResources.ReadLogBookSucceeded)));
                return logEntries;
            }
            catch (Exception ex)
            {
                // Catches transfer errors as well as the InvalidDataException thrown by
                // ReadLogFile and ReadLogEntry on inconsistent data.
                SystemManager.GetTracing(this).Exception("Upload IPC logbook failed!", ex);
                NotifyShowMessage(currentResourceSet.GetString(nameof(StringResources.ReadLogBookFailed)));

                return null;
            }
        }

        /// <summary>
        /// Runs the ShowMessage handlers synchronously on the calling thread, which is the worker
        /// thread during an upload.
        /// </summary>
        private void NotifyShowMessage(string message)
        {
            LogbookDataEventArgs eventArgs = new LogbookDataEventArgs{MessageText = message};
            ShowMessage?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Bytes 0–3 are skipped and bytes 4–7 hold the stored checksum. The buffer has the full
        /// file length; its first eight positions stay zero and the rest receive the file from
        /// offset 8 on. GetCRCChecksum of that buffer must equal the stored value.
        /// </summary>
        private static bool CheckChecksum(BinaryReader reader)
        {
            reader.ReadUInt32(); // file version is not required in this context

            var checksum = reader.ReadUInt32();
            var fileLength = (int)reader.BaseStream.Length;
            
            byte[] logFileBytes = new byte[fileLength];
            reader.Read(logFileBytes, 8, fileLength - 8); // first 8 bytes are not included in checksum.
            
            var fileChecksum = Checksum.GetCRCChecksum(logFileBytes);

            return checksum == fileChecksum;
        }

        private LogEntry[] ReadLogFile(BinaryReader reader)
        {
            reader.ReadUInt32(); // HeaderSize
            reader.ReadUInt32(); // FileVersion
            reader.ReadUInt32(); // LostLogEntryCount
            reader.ReadUInt32(); // EntryCountMax
            reader.ReadUInt64(); // CreationDate
            reader.ReadUInt64(); // LastWrittenInDate
            var numberOfLogEntries = reader.ReadUInt32();

            reader.ReadUInt32(); // OccurredIndexAtLastWrittenDate

            // The header is 40 bytes: four uint32 fields, two uint64 dates, the entry count and
            // one more uint32. Example: a 1040-byte file leaves 1000 bytes, so at most 1000 / 26 =
            // 38 entries are accepted.
            long remainingBytes = reader.BaseStream.Length - reader.BaseStream.Position;
            if (numberOfLogEntries > remainingBytes / MinimumLogEntrySize)
            {
                throw new InvalidDataException("Logbook entry count exceeds file size.");
            }

            // Sized only after the check, so a corrupt count can't allocate more entries than the
            // remaining bytes could hold.
            var logEntries = new LogEntry[numberOfLogEntries];

            for (var i = 0; i < numberOfLogEntries; i++)
            {
                logEntries[i] = ReadLogEntry(reader);
                // Called directly instead of through ReportProgress, so ProgressChanged handlers
                // run on the worker thread; the value is the zero-based entry index (0, 1, 2 for
                // three entries).
                OnProgressChanged(new ProgressChangedEventArgs(i, null));
            }

            return logEntries;
        }

        /// <summary>
        /// Fixed part of an entry: 2 offset + 4 number + 2 application + 4 process + 8 timestamp +
        /// 1 severity + 2 facility + 2 message + 1 parameter count = 26 bytes.
        /// </summary>
        private const int MinimumLogEntrySize = 26;

        /// <summary>
        /// Reads one entry from the current position. Its first field is the byte distance from the
        /// entry's start to the next entry, and after decoding the position jumps there, which
        /// skips any parameter bytes not consumed.
        /// </summary>
        private LogEntry ReadLogEntry(BinaryReader reader)
        {
            var currentBaseStreamPosition = reader.BaseStream.Position;

            var offsetNextEntry = reader.ReadUInt16();
            // A zero offset would leave the position unchanged, and an end beyond the stream would
            // seek past the data.
            if (offsetNextEntry == 0 || currentBaseStreamPosition + offsetNextEntry > reader.BaseStream.Length)
            {
                throw new InvalidDataException("Logbook entry offset is out of range.");
            }
            var number = reader.ReadUInt32();
            var applicationId = reader.ReadUInt16();
            var processId = reader.ReadUInt32();
            // The timestamp is a Windows FILETIME (100 ns ticks since 1601) read as UTC.
            var timestamp = reader.ReadUInt64(); var time = DateTime.FromFileTimeUtc((long)timestamp);
            var severityId = reader.ReadByte();
            var facilityId = reader.ReadUInt16();
            var messageId = reader.ReadUInt16();

            var paramCount = reader.ReadByte();
            // An id without a description yields just the number, which has no placeholders, so no
            // parameter bytes are read for it.
            var messageText = GetMessageText(messageId);
            var message = ReadParameterString(messageText, paramCount, reader);
            var thisEntry = new LogEntry(number, time, message,
                GetApplicationText(applicationId),
                string.Format(CultureInfo.InvariantCulture, "{0:x8}", processId),
                GetFacilityText(facilityId),
                GetSeverityText(severityId));

            reader.BaseStream.Seek(currentBaseStreamPosition + offsetNextEntry, SeekOrigin.Begin);
            return thisEntry;
        }

        /// <summary>
        /// For each parameter number 1 to paraCount it looks for %n!…! in the format, and reads no
        /// bytes when that is absent. Otherwise the stream gives two format bytes, a length byte
        /// and the value. The format's conversion type picks the decoder, while the stream bytes
        /// decide width and wide or narrow. Example: "Port %1!u! closed" with bytes 0, 'u', 2,
        /// 0x15, 0x00 gives "Port 21 closed".
        /// </summary>
        private static string ReadParameterString(string formatString, ushort paraCount, BinaryReader reader)
        {
            var result = formatString;
            for (var i = 1; i <= paraCount; i++)
            {
                var placeholder = GetPlaceholder(formatString, i);
                if (placeholder != null)
                {
                    var field1 = Convert.ToChar(reader.ReadByte());
                    var field2 = Convert.ToChar(reader.ReadByte());
                    var length = reader.ReadByte();

                    // Normalises so an 'l' marker sits in field1: bytes 'c','l' are handled as
                    // 'l','c'.
                    if (field2 == 'l' && field1 != 'l')
                    {
                        var temp = field2;
                        field2 = field1;
                        field1 = temp;
                    }

                    string replacement = null;
                    switch (placeholder.Type)
                    {
                        case 'd':
                        case 'i':
                        case 'o':
                            // Only 4- and 2-byte integers are decoded; other lengths reach the
                            // byte skip below.
                            if (length == 4)
                            {
                                replacement = reader.ReadInt32().ToString();
                            }
                            else if (length == 2)
                            {
                                replacement = reader.ReadInt16().ToString();
                            }

                            break;

                        case 'X':
                        case 'x':
                            if (length == 4)
                            {
                                // Hex without padding, two's complement for negatives: an Int16 of
                                // -1 gives "ffff".
                                replacement = reader.ReadInt32().ToString("x", CultureInfo.InvariantCulture);
                            }
                            else if (length == 2)
                            {
                                replacement = reader.ReadInt16().ToString("x", CultureInfo.InvariantCulture);
                            }

                            break;

                        case 'u':
                            if (length == 4)
                            {
                                replacement = reader.ReadUInt32().ToString();
                            }
                            else if (length == 2)
                            {
                                replacement = reader.ReadUInt16().ToString();
                            }

                            break;

                        case 'C':
                        case 'c':
                            // A wide character when field1 is 'l' or the bytes are 0 and 'c': two
                            // bytes little-endian, e.g. 0x41 0x00 gives "A". Otherwise a 1-byte
                            // value is shown as its decimal number, so 0x41 gives "65".
                            if ((field1 == 'l') || ((field1 == 0) && (field2 == 'c')))
                            {
                                if (length == 2)
                                {
                                    ushort b0 = reader.ReadByte();
                                    replacement = Convert.ToChar(((ushort)(reader.ReadByte() << 8)) | b0).ToString();
                                }
                            }
                            else if (length == 1)
                            {
                                replacement = reader.ReadByte().ToString();
                            }

                            break;
                        case 'S':
                        case 's':
                            // Wide strings are read as UTF-16 units, two bytes per step up to
                            // length; narrow strings read length bytes as UTF-8.
                            if ((field1 == 'l') || ((field1 == 0) && (field2 == 's')))
                            {
                                string text = "";
                                for (int j = 0; j < length; j += 2)
                                {
                                    text += Convert.ToChar(reader.ReadUInt16()).ToString();
                                }
                                replacement = text;
                            }
                            else
                            {
                                byte[] data = new byte[length];
                                for (int j = 0; j < length; j++)
                                {
                                    data[j] = reader.ReadByte();
                                }
                                replacement = Encoding.UTF8.GetString(data);
                            }
                            break;
                    }

                    // Replace changes every occurrence of the placeholder text. When no decoder
                    // matched the type and length, the value's bytes are skipped so the next
                    // parameter stays aligned.
                    if (replacement != null)
                    {
                        result = result.Replace(placeholder.Value, replacement);
                    }
                    else
                    {
                        for (int j = 0; j < length; j++)
                        {
                            reader.ReadByte();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Matches %n!, an optional one-character prefix, a conversion type and a closing !.
        /// Example "%2!lu!": the first '!' is at index 2, so the number is "2", and 6 - 2 = 4 &gt;
        /// 3 gives prefix 'l' and type 'u'. For "%2!u!", 5 - 2 = 3, so the prefix is '\0' and the
        /// type sits at index 3.
        /// </summary>
        private static Placeholder GetPlaceholder(string formatString, int parameterNumber)
        {
            // The prefix class also admits space and '|' characters.
            Regex regex = new Regex(string.Format(CultureInfo.InvariantCulture, @"%{0}!" +
                                                                                 @"[h | l | w ]?" + // conversion prefix
                                                                                 @"[c|C|d|i|o|u|x|X|e|E|f|g|G|a|A|n|p|s|S|Z]!", parameterNumber)); // conversion type

            Match m = regex.Match(formatString);
            if (m.Success)
            {
                try
                {
                    int index = m.Value.IndexOf('!');
                    int argument;
                    if (int.TryParse(m.Value.Substring(1, index - 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out argument))
                    {
                        char field1 = '\0';
                        if ((m.Value.Length - index) > 3)
                        {
                            field1 = m.Value[index + 1];
                        }
                        char field2 = m.Value[index + (field1 == '\0' ? 1 : 2)];
                        return new Placeholder(field1, field2, m.Value);
                    }
                }
                catch (Exception)
                {
                    // Any exception while splitting the match counts as no placeholder.
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the device description, then its lxd file name and LDP archive. It extracts one
        /// XML file into a new GUID-named temp subdirectory, closes the LDP, loads the XML and
        /// deletes the extracted file.
        /// </summary>
        private void LoadLogDescriptions()
        {
            IDeviceDescription iDeviceDescription = DescriptionManager.GetDescription(Device);

            //Get lxd name for Parameter Description 
            string iLxdName = LxdDescriptionManager.GetLxd(iDeviceDescription).FileName;
            Engineering.Ldp.LDP lDP = LxdDescriptionManager.GetLdp(iDeviceDescription);

            string fileName = "LogDescription.xml";
            // A German UI culture gets the German descriptions; every other language uses the
            // default file.
            if (currentUICulture.TwoLetterISOLanguageName == "de")
                fileName = "LogDescriptionde.xml";

            var tempDir = SystemManager.TemporaryDirectory.CreateSubdirectory(Guid.NewGuid().ToString());
            lDP.ExportDataFiles(iLxdName, new List<string>() { fileName }, tempDir.FullName);

            lDP.Close();

            FileInfo extractedFile = new FileInfo(Path.Combine(tempDir.FullName, fileName));

            logDescriptionsXml = new XmlDocument();
            // With no resolver, external references such as DTDs or entities aren't fetched while
            // loading.
            logDescriptionsXml.XmlResolver = null;
            logDescriptionsXml.Load(extractedFile.FullName);

            extractedFile.Delete();
        }

        /// <summary>
        /// Null until the first run has loaded the descriptions.
        /// </summary>
        public XmlDocument LogDescriptionsXml
        {
            get { return logDescriptionsXml; }
            private set { logDescriptionsXml = value; }
        }

        /// <summary>
        /// XPath lookup by the Number attribute returns the first match's text, or the id in
        /// decimal when there is none; e.g. application 7 without an entry shows "7".
        /// </summary>
        private string GetApplicationText(ushort applicationId)
        {
            string xpath = string.Format(CultureInfo.InvariantCulture, @"LogDescription/ApplicationList/Application[@Number={0}]", applicationId);
            var node = logDescriptionsXml.SelectNodes(xpath);
            if ((node == null) || (node.Count == 0))
            {
                return applicationId.ToString(currentUICulture);
            }

            return node[0].InnerText;
        }

        /// <summary>
        /// Same lookup as GetApplicationText, over the severity list.
        /// </summary>
        private string GetSeverityText(byte severityId)
        {
            string xpath = string.Format(CultureInfo.InvariantCulture, @"LogDescription/SeverityList/Severity[@Number={0}]", severityId);
            var node = logDescriptionsXml.SelectNodes(xpath);
            if ((node == null) || (node.Count == 0))
            {
                return severityId.ToString(currentUICulture);
            }

            return node[0].InnerText;
        }

        private string GetFacilityText(ushort facilityId)
        {
            string xpath = string.Format(CultureInfo.InvariantCulture, @"LogDescription/FacilityList/Facility[@Number={0}]", facilityId);
            var node = logDescriptionsXml.SelectNodes(xpath);
            string defaultText = facilityId.ToString(currentUICulture);

            if (node == null)
            {
                return defaultText;
            }

            // Without an exact match the id is taken apart as bits, in document order. Example: id
            // 5 with facilities 1 "A", 2 "B", 4 "C" gives "A, C". An id of 0 returns an empty
            // string at the first facility whose Number parses.
            if (node.Count == 0)
            {
                var facilities = logDescriptionsXml.SelectNodes(@"LogDescription/FacilityList/Facility");
                string result = string.Empty;

                foreach (XmlNode facility in facilities)
                {
                    if ((facility.Attributes != null) && (facility.Attributes["Number"] != null))
                    {
                        var number = facility.Attributes["Number"].Value;
                        ushort vNumber;
                        if ((number != null) && (ushort.TryParse(number, out vNumber)))
                        {
                            ushort diff = (ushort)(vNumber & facilityId);
                            if (diff != 0)
                            {
                                result += facility.InnerText + ", ";
                                facilityId -= diff;
                            }

                            if (facilityId == 0)
                            {
                                result = result.Trim(',', ' ');
                                return result;
                            }
                        }
                    }
                }

                // Bits left uncovered fall back to the original id, since defaultText was computed
                // before facilityId changed.
                return defaultText;
            }

            return node[0].InnerText;
        }

        /// <summary>
        /// A missing message id returns the number as text, which ReadParameterString then leaves
        /// unchanged.
        /// </summary>
        private string GetMessageText(ushort messageId)
        {
            string xpath = string.Format(CultureInfo.InvariantCulture, @"LogDescription/MessageList/Message[@Number={0}]", messageId);
            var node = logDescriptionsXml.SelectNodes(xpath);
            if ((node == null) || (node.Count == 0))
            {
                return messageId.ToString(currentUICulture);
            }

            return node[0].InnerText;
        }

        /// <summary>
        /// Parsed form of one format placeholder; Value is the exact matched text that gets
        /// replaced, and Type chooses the decoder.
        /// </summary>
        class Placeholder
        {
            public Placeholder(char prefix, char type, string value)
            {
                Prefix = prefix;
                Type = type;
                Value = value;
            }

            public char Prefix { get; private set; }

            public char Type { get; private set; }

            public string Value { get; private set; }
        }
    }
}
