/*
 * Reads alarm records and their timestamp range from a device's alarm database over an online
 * service channel. The caller must call Initialize first, since it stores the device, the
 * application stub and the byte order that every request uses. Each request names the application
 * by its ASCII name, runs the service, then walks the reply tags. The public methods wrap private
 * single-attempt calls in a retry loop that repeats while the device reports ERRCODE_SQLITE_BUSY.
 * Read results are pushed into an IAlarmStorageServiceClientConsumer callback object rather than
 * returned, with optional richer callbacks when the consumer implements the extended interfaces.
 */
using System;
using System.Text;
using System.Threading;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Service
{
    sealed class AlarmStorageServiceClient
    {
	    /// <summary>
	    /// Every request in this class is created under this command group; only the command ID
	    /// differs between calls.
	    /// </summary>
	    private const int COMMAND_GROUP_ALARM_MANAGER = 24; // API_ALARM_DATABASE_ACCESS_COMMAND_GROUP
	    /// <summary>
	    /// Reply code that makes both retry loops try again rather than fail at once.
	    /// </summary>
	    private const ushort ERRCODE_SQLITE_BUSY = 30435; // SQLITE_BUSY

	    private const ushort ERRCODE_OK = 0; // AR_E_OK
	    /// <summary>
	    /// Upper bound on attempts in each retry loop; the loops also pass it to Thread.Sleep, so
	    /// each busy reply costs a 50 ms pause, about 2.5 s of waiting at most.
	    /// </summary>
	    private const int COUNT_RETRIES = 50;

	    private IOnlineDevice _onlineDevice;
	    /// <summary>
	    /// Picks the UTF-16 byte order for decoding string latch variables in Read.
	    /// </summary>
	    private Core.LanguageModel.ByteOrder _byteOrder;
        
        private IMetaObjectStub _mosAppl;
        private System.Guid _gdAppl;

	    /// <summary>
	    /// Must run before any other member, because all of them dereference _onlineDevice and
	    /// _mosAppl; the byte order is looked up once here from the application's object GUID.
	    /// </summary>
	    internal void Initialize(IOnlineDevice onlineDevice, IMetaObjectStub mosAppl) 
        {
		    _onlineDevice = onlineDevice;
		    
            _mosAppl = mosAppl;
		    _gdAppl = mosAppl.ObjectGuid;

		    _byteOrder = AlarmConfigurationEditors.Common.Utils.GetByteOrder(_gdAppl);
	    }

        /// <summary>
        /// One attempt without retry: it returns true only if the reply holds a ReturnCode tag,
        /// whatever its value, so false means no usable answer rather than an error code. The
        /// outputs keep their defaults (zero, empty table) when the data tag is missing.
        /// </summary>
        bool GetMinMaxTimestamps(out long lMinTimestamp, out long lMaxTimestamp, out int iCountAlarms, out bool bTableIsEmpty, out ushort usReturnCode)
        {
            bool bRetVal = false;

            lMinTimestamp = 0;
            lMaxTimestamp = 0;
            iCountAlarms = 0;
            bTableIsEmpty = true;
            usReturnCode = 0;

            ITaggedServiceWriter svcWriter = _onlineDevice.CreateService(COMMAND_GROUP_ALARM_MANAGER, (int)CommandIDs.GetMinMaxTimestamps);
            
            // The application name is written as an ASCII data tag and padded with zero bytes to
            // the tag alignment; every request in this class starts the same way.
            IDataNodeWriter appNameWriter = ((IComplexNodeWriter)svcWriter).AddDataTag((int)TagIDs.AppName, ContentAlignment.Align40);
            appNameWriter.Write(_mosAppl.Name, System.Text.Encoding.ASCII);
            appNameWriter.AlignWithFillByte(0);
            
            IServiceReader svcReader = _onlineDevice.ExecuteService(svcWriter);
            try
            {
                foreach (IServiceTagReader tagRead in svcReader)
                {
                    switch (tagRead.TagId)
                    {
                        case (int)TagIDs.ReturnCode:
                            bRetVal = true;
                            usReturnCode = tagRead.ReadUShort();
                            break;
                        // The fields must be read in this exact order and width: two longs, an
                        // int, then one byte where only the value 1 means the table is empty.
                        case (int)TagIDs.MinMaxTimestampsAndNumAlarms:
                            lMinTimestamp = tagRead.ReadLong();
                            lMaxTimestamp = tagRead.ReadLong();
                            iCountAlarms = tagRead.ReadInt();
                            bTableIsEmpty = (1 == tagRead.ReadByte());
                            break;
                    }
                }
            }
            finally
            {
                // The reader is closed even when a tag read throws, so the channel is released on
                // every path.
                if (null != svcReader)
                    svcReader.Close();
            }

            return bRetVal;
        }

        /// <summary>
        /// Retries the single attempt while it reports busy, so on success the outputs come from
        /// the last attempt. A missing reply throws at once with no retry. A busy reply on all 50
        /// attempts throws the busy message. Any other non-zero code throws with that code
        /// formatted into the message.
        /// </summary>
        internal void GetMinMaxTimestamps(out long lMinTimestamp, out long lMaxTimestamp, out int iCountAlarms, out bool bTableIsEmpty)
        {
            lMinTimestamp = 0;
            lMaxTimestamp = 0;
            iCountAlarms = 0;
            bTableIsEmpty = true;

            ushort usErrCode = ERRCODE_SQLITE_BUSY;

            int iRetries = 0;
            while ((ERRCODE_SQLITE_BUSY == usErrCode) && (iRetries < COUNT_RETRIES))
            {
                if (false == GetMinMaxTimestamps(out lMinTimestamp, out lMaxTimestamp, out iCountAlarms, out bTableIsEmpty, out usErrCode))
                    throw new Exception(Strings.AlarmStorageExportGetMinMaxTimestampsNoResponse_Error);

                if (ERRCODE_SQLITE_BUSY == usErrCode)
                {
                    // Sleeps COUNT_RETRIES milliseconds before the next attempt; the counter only
                    // advances on busy replies.
                    Thread.Sleep(COUNT_RETRIES);
                    iRetries++;
                }
            }

            if (ERRCODE_SQLITE_BUSY == usErrCode)
                throw new Exception(Strings.AlarmStorageExportGetMinMaxTimestampsBusy_Error);
            else if (ERRCODE_OK != usErrCode)
                throw new Exception(string.Format(Strings.AlarmStorageExportGetMinMaxTimestamps_Error, usErrCode));

            return;
        }

        /// <summary>
        /// One read attempt: it sends the row limit, the time range, the direction and the
        /// continuation flag, then feeds each alarm record in the reply to the consumer. It returns
        /// the more-data flag from the FactState tag, not the success of the call. The method
        /// throws only after the reader is closed, and only if no ReturnCode tag arrived.
        /// </summary>
        bool Read(long lFromTimestamp, long lToTimestamp, bool bReadAscending, bool bCallContinueReading, short sMaxRowsToRead, IAlarmStorageServiceClientConsumer consumer, out int iEffectiveNumberOfRowsRead, out ushort usReturnCode)
        {
            bool bRetVal = false;

            usReturnCode = 0;
            iEffectiveNumberOfRowsRead = 0;

            ITaggedServiceWriter svcWriter = _onlineDevice.CreateService(COMMAND_GROUP_ALARM_MANAGER, (int)CommandIDs.Read);
                    
            IDataNodeWriter appNameWriter = ((IComplexNodeWriter)svcWriter).AddDataTag((int)TagIDs.AppName, ContentAlignment.Align40);
            appNameWriter.Write(_mosAppl.Name, System.Text.Encoding.ASCII);
            appNameWriter.AlignWithFillByte(0);
            
            IDataNodeWriter maxRowsToRead = ((IComplexNodeWriter)svcWriter).AddDataTag((int)TagIDs.MaxRowsToRead, ContentAlignment.Align40);
            maxRowsToRead.Write(sMaxRowsToRead);
            maxRowsToRead.AlignWithFillByte(0);

            IDataNodeWriter readRequest = ((IComplexNodeWriter)svcWriter).AddDataTag((int)TagIDs.TimestampsAndDirection, ContentAlignment.Align40);
            readRequest.Write(lFromTimestamp);
            readRequest.Write(lToTimestamp);
            // Booleans travel as single bytes, 1 for true and 0 for false, after the two
            // timestamps and before the zero padding.
            readRequest.Write(Convert.ToByte(bReadAscending));
            readRequest.Write(Convert.ToByte(bCallContinueReading));
            
            readRequest.AlignWithFillByte(0);

            IServiceReader svcReader = _onlineDevice.ExecuteService(svcWriter);
            IServiceTagEnumerator tagEnumerator = svcReader.GetEnumerator();
            IServiceTagEnumerator alarmDataEnumerator = null;
            IServiceTagReader alarmDataReader = null;
            bool bReturnCodeReceived = false;

            // The optional extended interfaces are found once per call; a null result means those
            // tags are skipped or their values dropped.
            IAlarmStorageServiceClientConsumer2 extendedConsumer = consumer as IAlarmStorageServiceClientConsumer2;
            IAlarmStorageServiceClientConsumer3 extendedConsumer3 = consumer as IAlarmStorageServiceClientConsumer3;

            try
            {
                while ( tagEnumerator.MoveNext() ) {
                    IServiceTagReader tagRead = tagEnumerator.Current;
                    int aTagId = tagRead.TagId;
                    switch (aTagId)
                    {
                        case (int)TagIDs.ReturnCode:
                            bReturnCodeReceived = true;
                            usReturnCode = tagRead.ReadUShort();
                            break;
                        // Holds the row count, a latch-variable count passed straight to the
                        // consumer, and a trailing byte where 1 sets the return value.
                        case (int)TagIDs.FactState:
                            iEffectiveNumberOfRowsRead = tagRead.ReadShort();
                            consumer.LatchVarCountRead(tagRead.ReadByte());
                            bRetVal = (1 == tagRead.ReadByte());
                            break;
                        case (int)TagIDs.AlarmData:
                            // start a group of getters for one alarm record
                            // is terminated by "AfterLastAlarm"
                            consumer.BeforeNewAlarm();

                            alarmDataEnumerator = tagRead.GetEnumerator();
                            // The nested enumerator walks the sub-tags of one record, so the
                            // consumer gets that record's callbacks between BeforeNewAlarm and the
                            // next BeforeNewAlarm or AfterLastAlarm.
                            while ( alarmDataEnumerator.MoveNext() ) {
                                alarmDataReader = alarmDataEnumerator.Current;
                                switch ( alarmDataReader.TagId ) {
                                    // Nine fields in fixed order: four timestamps, trigger value,
                                    // group ID, alarm ID, state and trigger type.
                                    case (int)TagIDs.Timestamps:
                                        consumer.TimestampLastRead(alarmDataReader.ReadLong());
                                        consumer.TimestampActiveRead(alarmDataReader.ReadLong());
                                        consumer.TimestampInactiveRead(alarmDataReader.ReadLong());
                                        consumer.TimestampAcknowledgeRead(alarmDataReader.ReadLong());
                                        consumer.TriggerValueRead(alarmDataReader.ReadULong());
                                        consumer.AlarmGroupIDRead(alarmDataReader.ReadUInt());
                                        consumer.AlarmIDRead(alarmDataReader.ReadUInt());
                                        consumer.StateRead(alarmDataReader.ReadByte());
                                        consumer.TriggerTypeRead(alarmDataReader.ReadByte());
                                        break;
                                    case (int)TagIDs.LatchVarStr:
                                        {
                                            short sIndex = alarmDataReader.ReadShort();
                                            // The type is carried in a ushort but only its low
                                            // byte is kept.
                                            byte byVariableType = (byte)(alarmDataReader.ReadUShort());
                                            // ANSI values decode with the system default code
                                            // page. Any other type decodes as UTF-16 in the
                                            // device's byte order, for example BigEndianUnicode
                                            // when the application is not little-endian.
                                            string strValue = alarmDataReader.ReadString(
                                                (byVariableType == (byte)EVariableType.ANSI) ? Encoding.Default : ((_byteOrder == Core.LanguageModel.ByteOrder.LittleEndianness) ? Encoding.Unicode : Encoding.BigEndianUnicode));

                                            // The string is always read, but it reaches the
                                            // consumer only through the third interface; plain
                                            // consumers never see it.
                                            if (null != extendedConsumer3)
                                                extendedConsumer3.LatchVarRead(sIndex, strValue, byVariableType);
                                        }
                                        break;
                                    case (int)TagIDs.LatchVar:
                                        {
                                            short sIndex = alarmDataReader.ReadShort();
                                            byte byVariableType = (byte)(alarmDataReader.ReadUShort());
                                            ulong ulValue = alarmDataReader.ReadULong();
                                            
                                            consumer.LatchVarRead(sIndex, ulValue, byVariableType);
                                        }
                                        break;
                                    // When the consumer lacks the second interface the four
                                    // offsets are not read; the enumerator still moves on to the
                                    // next sub-tag.
                                    case (int)TagIDs.VisuSelectors:
                                        if ( null != extendedConsumer )
                                        {
                                            extendedConsumer.OffsetLastRead( alarmDataReader.ReadShort() );
                                            extendedConsumer.OffsetActiveRead(alarmDataReader.ReadShort());
                                            extendedConsumer.OffsetInactiveRead(alarmDataReader.ReadShort());
                                            extendedConsumer.OffsetAcknowledgeRead(alarmDataReader.ReadShort());
                                        }
                                        break;
                                }
                            }

                            break;
                    }
                }

                // just for safety: just in case the last record has also been read
                consumer.AfterLastAlarm();
            }
            finally
            {
                if (null != svcReader)
                    svcReader.Close();
            }

            if ( !bReturnCodeReceived )
                throw new Exception( Strings.AlarmStorageExportReadNoResponse_Error );

            return bRetVal;
        }

        /// <summary>
        /// Retry wrapper around the single attempt. Each busy attempt may already have fed records
        /// and an AfterLastAlarm call to the consumer before the next attempt repeats the request,
        /// so the consumer can see records more than once. The return value and the row count come
        /// from the last attempt.
        /// </summary>
        bool Read(long lFromTimestamp, long lToTimestamp, bool bReadAscending, bool bCallContinueReading, short sMaxRowsToRead, out int iEffectiveNumberOfRowsRead, IAlarmStorageServiceClientConsumer consumer)
        {
            iEffectiveNumberOfRowsRead = 0;
            bool bRetVal = false;

            ushort usErrCode = ERRCODE_SQLITE_BUSY;

            int iRetries = 0;
            while ((ERRCODE_SQLITE_BUSY == usErrCode) && (iRetries < COUNT_RETRIES))
            {
                bRetVal = Read(lFromTimestamp, lToTimestamp, bReadAscending, bCallContinueReading, sMaxRowsToRead, consumer, out iEffectiveNumberOfRowsRead, out usErrCode);
                if (ERRCODE_SQLITE_BUSY == usErrCode)
                {
                    Thread.Sleep(COUNT_RETRIES);
                    iRetries++;
                }
            }

            // Reached once the code is not busy or after 50 busy replies; only ERRCODE_OK returns
            // normally.
            if (ERRCODE_SQLITE_BUSY == usErrCode)
                throw new Exception(Strings.AlarmStorageExportReadBusy_Error);
            else if (ERRCODE_OK != usErrCode)
                throw new Exception(string.Format(Strings.AlarmStorageExportRead_Error, usErrCode));

            return bRetVal;
        }

        /// <summary>
        /// Starts a read, with the continuation flag sent as false.
        /// </summary>
        internal bool Read(long lFromTimestamp, long lToTimestamp, bool bReadAscending, short sMaxRowsToRead, IAlarmStorageServiceClientConsumer consumer, out int iEffectiveNumberOfRowsRead)
        {
            return Read(lFromTimestamp, lToTimestamp, bReadAscending, false, sMaxRowsToRead, out iEffectiveNumberOfRowsRead, consumer);
        }

        /// <summary>
        /// Same request as Read with the continuation flag set to true; the other arguments are
        /// sent unchanged.
        /// </summary>
        internal bool ContinueReading(long lFromTimestamp, long lToTimestamp, bool bReadAscending, short sMaxRowsToRead, IAlarmStorageServiceClientConsumer consumer, out int iEffectiveNumberOfRowsRead)
        {
            return Read(lFromTimestamp, lToTimestamp, bReadAscending, true, sMaxRowsToRead, out iEffectiveNumberOfRowsRead, consumer);
        }
    }
}
