/*
 * Packs an application's compiled code and download metadata into a compact download image and
 * writes it to a caller-supplied BinaryWriter. Configure builds one in-memory buffer per code area
 * of the download info, each with a header carrying device, flag and version data. Generate places
 * the code pieces into these buffers, appends the application info, area table, function tables,
 * blobs and, for header version 3, an area checksum table to the first buffer, and refreshes each
 * header and its CRC. Later passes pad earlier areas to their maximal size when later areas hold
 * code and patch the new sizes into the first area's table. Finally every buffer holding more than
 * a header is copied to the output; Generate calls Configure itself, and Error discards a file
 * output.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.IO;
    using System.Linq;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.TargetSettings;
    using PELTELOR.ElreVia.ProjectInfoObject;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.DeviceObject;

    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Holds the output writer, the per-area buffers built by Configure and the blob providers
    /// gathered at construction; Configure rebuilds the area list on each call.
    /// </summary>
    internal class CompactDownloadStream
    {
        /// <summary>
        /// One code area's image: a growable memory buffer written through a BinaryWriter, the
        /// header describing it and the download area it targets. All writes, reads and the CRC
        /// pass share one stream position, so SetAreaSize and the CRC pass restore the position
        /// they found.
        /// </summary>
        internal class CompactDownloadCodeArea
        {
            /// <summary>
            /// Backing store; a MemoryStream grows as it is written and fills any gap left by a
            /// seek past its end with zero bytes.
            /// </summary>
            readonly MemoryStream memstream = new MemoryStream();
            readonly BinaryWriter binwriter;
            internal CompactDownloadHeader CDHeader;
            internal IArea4 area;
            /// <summary>
            /// The header is built with the same bPritatro and header version as the rest of the
            /// download; the area is kept for the size, index and maximal size checks in Generate.
            /// </summary>
            public CompactDownloadCodeArea(bool bPritatro, IArea4 Area, uint uiHeaderVersion)
            {
                binwriter = new BinaryWriter(memstream);
                CDHeader = new CompactDownloadHeader(bPritatro, uiHeaderVersion);
                area = Area;
            }
            internal void Write(byte data)
            {
                binwriter.Write(data);
            }
            internal void Write(byte[] data)
            {
                binwriter.Write(data);
            }
            internal void Write(char[] data)
            {
                binwriter.Write(data);
            }
            internal void Write(byte[] data, int index, int count)
            {
				binwriter.Write(data, index, count);
            }
            /// <summary>
            /// Seeks to an absolute offset before writing, so code pieces land at their destination
            /// offsets inside the area; seeking past the current end leaves a zero-filled gap.
            /// </summary>
            internal void Write(byte[] data, long Offset)
            {
                StreamPosition = Offset;
                Write(data);
            }
            internal void Write(uint data)
            {
                binwriter.Write(data);
            }
            internal int Read(byte[] buffer, int offset, int count)
            {
                return binwriter.BaseStream.Read(buffer, offset, count);
            }
            internal long StreamPosition
            {
                get
                {
                    return binwriter.BaseStream.Position;
                }
                set
                {
                    // BinaryWriter.Seek takes an int offset, so the position is narrowed to int
                    // here.
                    binwriter.Seek((int)value, SeekOrigin.Begin);
                }
            }
            internal long StreamLength
            {
                get
                {
                    return binwriter.BaseStream.Length;
                }
            }
            /// <summary>
            /// Flushes first so pending bytes are included, and returns a copy of the whole buffer
            /// regardless of the current position.
            /// </summary>
            internal byte[] Stream
            {
                get
                {
                    binwriter.Flush();
                    return (binwriter.BaseStream as MemoryStream).ToArray();
                }
            }
            /// <summary>
            /// Pads with zero bytes from the current position up to the next multiple of 4; at
            /// position 13 it writes three zeros and stops at 16, at 16 it writes nothing.
            /// </summary>
            internal void AlignContent()
            {
                byte nul = 0x00;
                while (StreamPosition % 4 != 0)
                {
                    binwriter.Write(nul);
                    StreamPosition = binwriter.BaseStream.Position;
                }
            }
            /// <summary>
            /// Rounds the ASCII byte count of a string up to a multiple of 4: "abcde" has 5 bytes
            /// and yields 8, "abcd" yields 4.
            /// </summary>
            internal long AlignedSize(string st)
            {
                long size = Encoding.ASCII.GetByteCount(st);
                if (size % 4 != 0)
                    return size + (4 - (size % 4));
                else
                    return size;
            }
            #region CRC
            /// <summary>
            /// Writes the header with a zero CRC first, so the checksum pass reads the current
            /// header values with the CRC field zeroed, then writes it again carrying the computed
            /// CRC. Call it only after the sizes in CDHeader are final, because each size change
            /// needs a new CRC.
            /// </summary>
            internal void UpdateHeader()
            {
                CDHeader.Crc = 0;
                CDHeader.Write(binwriter);
                this.UpdateCrc();
                CDHeader.Write(binwriter);
            }
            /// <summary>
            /// Computes a CRC32 over the whole buffer from offset 0 in 256-byte blocks plus a final
            /// partial block; a 600-byte buffer gives two full blocks and an 88-byte remainder that
            /// is passed to Finish.
            /// </summary>
            private void UpdateCrc()
            {
                CRC32 crc = new CRC32();
                int BUF_SIZE = 256;
                int count = (int)this.StreamLength / BUF_SIZE;
                int rest = (int)this.StreamLength - (count * BUF_SIZE);
                byte[] buffer = new byte[BUF_SIZE];

                // Reading moves the shared stream position, so the caller's position is saved here
                // and restored at the end.
                long oldPosition = this.StreamPosition;
                this.StreamPosition = 0;
                for (int i = 0; i < count; i++)
                {
                    this.Read(buffer, 0, BUF_SIZE);
                    crc.Update(buffer, BUF_SIZE);
                }
                this.Read(buffer, 0, rest);
                CDHeader.Crc = crc.Finish(buffer, rest);

                // Requires that the caller was positioned at the end of the buffer, or that the
                // buffer holds only the header; otherwise it throws, after the new CRC has already
                // been stored in CDHeader.
                if (this.StreamLength != oldPosition && this.StreamLength != CDHeader.HeaderSize)
                    throw new Exception();

                this.StreamPosition = oldPosition;

            }
            #endregion
            /// <summary>
            /// Flushes the writer and returns the current buffer length as a uint.
            /// </summary>
            internal uint CopyTo(Stream destination)
            {
                binwriter.Flush();
                return (uint)binwriter.BaseStream.Length;
            }
            /// <summary>
            /// Overwrites the size field of one entry in this buffer's area table and then restores
            /// the position. Entries are 8 bytes (32-bit size, 16-bit index, 16-bit flags, as
            /// AddAreaTable writes them), so Index 2 lands at OffsetAreaTable + 16; the caller
            /// passes the size already converted to bytes.
            /// </summary>
            internal void SetAreaSize(int Index, byte[] size)
            {
                long old = this.StreamPosition;
                this.StreamPosition = CDHeader.OffsetAreaTable + Index * 0x8;
                this.Write(size);
                this.StreamPosition = old;
            }
        }
        #region Properties
        /// <summary>
        /// Converter created in Configure from bPritatro; the numeric fields the Add methods write
        /// into the tables all pass through it.
        /// </summary>
        protected ConvertHelper _ch;
        /// <summary>
        /// One buffer per area flagged as code, in the order those areas appear in the download
        /// info; entry 0 is the first code area and carries all the tables.
        /// </summary>
        protected List<CompactDownloadCodeArea> _liCDCAreas;
        /// <summary>
        /// Output writer; Generate appends the finished area buffers to it and Error closes it.
        /// </summary>
        protected BinaryWriter _binwriter;
        /// <summary>
        /// Set by Configure when it receives a non-null application; AddCode, AddApplicationInfo
        /// and Generate read the application from here.
        /// </summary>
        protected IOnlineApplicationObject5 _oapplobj;
        protected ITargetSettings _target;
        #endregion
        #region Constructor
        /// <summary>
        /// Stores the output writer and gathers the blob providers once; nothing is written until
        /// Generate.
        /// </summary>
        public CompactDownloadStream(BinaryWriter binwriter)
        {
            _binwriter = binwriter;
            GetCompactDownloadBlobProviders();
        }
        #endregion
        #region Configure
        /// <summary>
        /// Fills the first code area's header with device identity, compiler version and a flag
        /// word, chooses the header version from the target's runtime version, and creates one
        /// buffer per code area. Example flag word: from 0x2, a boot application on download adds
        /// 0x4 and byte addressing adds 0x00020000, giving 0x00020006. At least one area must be
        /// flagged as code, because the first list entry is indexed without a check.
        /// </summary>
        public void Configure(IOnlineApplicationObject5 oapplobj, IDeviceIdentification deviceIdentification, bool bPritatro, IDownloadInfo dli)
        {
            uint uiFlags = 0x00000002;//TargetFlag_ByteAddressing

            if (oapplobj != null)
            {
                _oapplobj = oapplobj;
                if (oapplobj.BootApplicationSettings.CreateBootApplicationOnDownload)
                {
                    uiFlags |= 0x04;//CDFlags_RemanentData
                }
            }

            _ch = new ConvertHelper(bPritatro);

            // Runtime version, byte addressing and code segment header size all come from the
            // target settings found for this device identification.
            _target  = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
            string rt = LocalTargetSettings.RuntimeVersion.GetStringValue(_target);
            Version rtv;
            try
            {
                rtv = new Version(rt);
            }
            catch
            {
                // unknown runtime version
                rtv = new Version(3, 5, 13, 0);
            }
            if (LocalTargetSettings.ByteAddressing.GetBoolValue(_target))
                uiFlags |= 0x00020000;
            // Bit-word addressing comes from the application's precompile memory settings rather
            // than from the target settings.
            if (((IMemorySettings3)((ILMPouSet)APEnvironment.LMServiceProvider.PreCompileService.GetPreCompileSet(oapplobj.ApplicationGuid)).MemorySettings).BitWordAddressing)
                uiFlags |= 0x00040000;

            // These two flags depend on the concrete application type; an application that is not
            // a child, or not an OnlineApplication, leaves them clear.
            IChildOnlineApplicationObject childApp = oapplobj as IChildOnlineApplicationObject;
            if (childApp != null && childApp.KeepApplicationOnParentOnlineChange)
            {
                uiFlags |= 0x00080000;//KeepParentOnOnlineChange
            }
            OnlineApplication onlineApp = oapplobj as OnlineApplication;
            if(onlineApp != null && onlineApp.StopParentAppsOnException == true)
            {
                uiFlags |= 0x01000000;//StopParentAppsOnException
            }

            // Symbolic access in sync with the IEC cycle is read from the device object owning the
            // application, when it exposes IDeviceObject15.
            IDeviceObject15 devobj = OnlineDevice.GetDeviceObjectFromGuid(oapplobj.DeviceGuid) as IDeviceObject15;
            if (devobj != null && devobj.AllowSymbolicVarAccessInSyncWithIecCycle)
                uiFlags |= 0x00100000;// DDF_SYMBOLICVARACCESSMODE_SYNCWITHIECCYCLE

            if (rtv < new Version(3, 5, 14, 0))
            {
                _uiHeaderVersion = 2;
                if ((uint)LocalTargetSettings.CodeSegmentHeaderSize.GetIntValue(_target) < 0x68)
                    throw new Exception(string.Format(Strings.WrongTargetSetting, "memory-layout\\code-segment-header-size"));
            }
            else
                _uiHeaderVersion = 3;


            // Only areas with the Code flag get a buffer; each header records the area's size,
            // index and flags cast to uint and ushort.
            _liCDCAreas = new List<CompactDownloadCodeArea>();
            for (int i = 0; i < dli.Areas.Length; i++)
            {
                IArea area = dli.Areas[i];
                if (area.Flags.HasFlag(DataSegmentFlags.Code))
                {
                    CompactDownloadCodeArea cdca = new CompactDownloadCodeArea(bPritatro, area as IArea4, _uiHeaderVersion);
                    cdca.CDHeader.CodeAreaSize = (uint)area.Size;
                    cdca.CDHeader.CodeAreaIndex = (ushort)area.Index;
                    cdca.CDHeader.CodeAreaFlags = (ushort)area.Flags;
                    _liCDCAreas.Add(cdca);
                }
            }
            // Device and compiler data are stored only in the first code area's header.
            _liCDCAreas[0].CDHeader.DeviceType = (uint)deviceIdentification.Type;
            _liCDCAreas[0].CDHeader.DeviceId = _ch.ConvertIdToNumber(deviceIdentification.Id);
            _liCDCAreas[0].CDHeader.DeviceVersion = ConvertHelper.ConvertVersionToNumber(deviceIdentification.Version);
            _liCDCAreas[0].CDHeader.Flags = uiFlags;
            _liCDCAreas[0].CDHeader.CompilerVersion = ConvertHelper.ConvertVersionToNumber(APEnvironment.CompilerVersionMgr.CompilerVersionToUse().ToString());
        }
        #endregion
        #region Generate

        /// <summary>
        /// Returns 0 without writing when there are no code pieces or no output stream. Otherwise
        /// it returns the output stream length after all buffers are appended, which also counts
        /// any bytes the stream held before.
        /// </summary>
        public uint Generate(IOnlineApplicationObject5 oapplobj, IDeviceIdentification deviceIdentification, bool bPritatro, IDownloadInfo dli)
        {
            if (dli.CodePieces == null || dli.CodePieces.Length == 0)
                return 0;
            if (_binwriter == null || _binwriter.BaseStream == null)
                return 0;

            this.Configure(oapplobj, deviceIdentification, bPritatro, dli);

            // Copy Head
            // Calc AreaTable
            // Write Code
            int indexArea = 0;
            // indexArea counts only code areas, so it walks _liCDCAreas in the order Configure
            // filled it while AreaIndex walks all areas.
            for (int AreaIndex = 0; AreaIndex < dli.Areas.Length; AreaIndex++)
            {
                if (dli.Areas[AreaIndex].Flags.HasFlag(DataSegmentFlags.Code))
                {
                    // Pieces are matched by destination area number against the position in
                    // dli.Areas and sorted by offset so AddCode can detect overlaps; ToArray runs
                    // the filter inside this iteration, while AreaIndex still holds its current
                    // value.
                    ICodePiece[] pieces = dli.CodePieces
                        .Where(w => w.Destination.Area == AreaIndex)
                        .ToArray()
                        .OrderBy(x => x.Destination.Offset)
                        .ToArray();
                    AddCode(_liCDCAreas[indexArea], pieces);
                    // Each Add method computes its section size from the stream position relative
                    // to an offset in the header, so the sections rely on being appended back to
                    // back in this order.
                    if (indexArea == 0)
                    {
                        //Application Info has to be transmitted in first code area
                        AddApplicationInfo(_liCDCAreas[0], (_oapplobj as IOnlineApplicationObject2).ApplicationName, dli.CodeId, dli.DataId);
                        AddAreaTable(_liCDCAreas[0], dli.Areas);
                        AddFunctionTable(_liCDCAreas[0], dli);
                        AddExternalFunctionTable(_liCDCAreas[0], dli.ExternalReferences);
                        AddRegisterIecFunctions(_liCDCAreas[0], oapplobj);
                        AddGenericBlobs(_liCDCAreas[0], oapplobj, deviceIdentification, bPritatro, dli);
                        if (_uiHeaderVersion >= 3)
                            AddAreaCRCTable(_liCDCAreas[0], dli.Areas);

                    }
                    // For now the buffer length serves as both total size and size in the area;
                    // both are revised in the next pass if the area gets padded.
                    _liCDCAreas[indexArea].CDHeader.TotalSize = (uint)_liCDCAreas[indexArea].StreamLength;
                    _liCDCAreas[indexArea].CDHeader.SizeInArea = (uint)_liCDCAreas[indexArea].StreamLength;

                    // Stores the sizes and a fresh CRC in the header bytes of the buffer.
                    _liCDCAreas[indexArea].UpdateHeader();
                    indexArea++;
                }
            }
            indexArea = 0;
            while (indexArea < _liCDCAreas.Count)
            {
                // An area whose content exceeds its download size stops the download with an
                // exception giving the index, the area size and the required bytes.
                if (_liCDCAreas[indexArea].StreamLength > _liCDCAreas[indexArea].area.Size)
                {
                    throw new Exception(string.Format("Code area too short: area_{0} has {1} bytes, but {2} bytes should be written.",
                        _liCDCAreas[indexArea].area.Index, _liCDCAreas[indexArea].area.Size, _liCDCAreas[indexArea].StreamLength));
                }

                // The last code area is never padded; an earlier one is padded only when some
                // later area has code.
                if (_liCDCAreas.Count - 1 > indexArea) // ignore last loaded area 
                {
                    uint uiSumOfLaterAreas = 0x00;
                    for (int i = indexArea + 1; i < _liCDCAreas.Count; i++)
                    {
                        // Only SizeCode counts here, so later areas holding tables or headers but
                        // no code do not trigger padding.
                        uiSumOfLaterAreas += (uint)_liCDCAreas[i].CDHeader.SizeCode;
                    }
                    if (uiSumOfLaterAreas > 0x00)//All areas except last are dynamic in size
                    {
                        // Writing one zero byte at MaximalAreaSize - 1 makes the buffer exactly
                        // MaximalAreaSize bytes long, with zeros after the content, and leaves the
                        // position at the end as UpdateHeader requires.
                        _liCDCAreas[indexArea].StreamPosition = _liCDCAreas[indexArea].area.MaximalAreaSize - 1;
                        _liCDCAreas[indexArea].Write((byte)0);
                        _liCDCAreas[indexArea].CDHeader.TotalSize = (uint)_liCDCAreas[indexArea].StreamLength;
                        _liCDCAreas[indexArea].CDHeader.SizeInArea = (uint)_liCDCAreas[indexArea].StreamLength;

                        _liCDCAreas[indexArea].UpdateHeader();

                        // The area table lives in the first code area, so the padded size is
                        // patched there and that header and CRC are refreshed afterwards.
                        _liCDCAreas[0].SetAreaSize(_liCDCAreas[indexArea].area.Index,
                            _ch.ConvertUint32((uint)_liCDCAreas[indexArea].StreamLength));
                        _liCDCAreas[0].UpdateHeader();

                        // TotalSize becomes the sum of SizeInArea over all code areas; padded
                        // sizes 0x1000 and 0x800 plus a last area of 0x300 give 0x1B00, and every
                        // header then gets that total and a new CRC.
                        uint uiTotalSize = 0;
                        foreach (CompactDownloadCodeArea cdCodeArea in _liCDCAreas)
                            uiTotalSize += cdCodeArea.CDHeader.SizeInArea;

                        foreach (CompactDownloadCodeArea cdCodeArea in _liCDCAreas)
                        {
                            cdCodeArea.CDHeader.TotalSize = uiTotalSize;
                            cdCodeArea.UpdateHeader();
                        }
                    }
                }

                // A code area that received no code has its size in the first area's table set to
                // zero.
                if (_liCDCAreas[indexArea].CDHeader.SizeCode == 0)
                {
                    _liCDCAreas[0].SetAreaSize(_liCDCAreas[indexArea].area.Index,
                        _ch.ConvertUint32(0));
                    _liCDCAreas[0].UpdateHeader();
                }

                indexArea++;
            }
            // Buffers holding only their header are skipped; the rest are appended one after
            // another in list order.
            indexArea = 0;
            while (indexArea < _liCDCAreas.Count)
            {
                if (_liCDCAreas[indexArea].StreamLength > _liCDCAreas[indexArea].CDHeader.HeaderSize)
                {
                    _binwriter.Write(_liCDCAreas[indexArea].Stream, 0, (int)_liCDCAreas[indexArea].StreamLength);
                }
                indexArea++;
            }
            // Both writer and base stream are flushed so the returned length reflects everything
            // written.
            _binwriter.Flush();
            _binwriter.BaseStream.Flush();

            return (uint)_binwriter.BaseStream.Length;
        }
        #endregion
        /// <summary>
        /// Writes each non-empty code piece at its destination offset, in the ascending order
        /// Generate supplies. A piece starting before the end of the previous write counts as an
        /// overlap and throws; a piece at 0x100 with 0x20 bytes ends at 0x120, so a next piece at
        /// 0x110 fails. SizeCode becomes the end of the last write minus OffsetCode, and stays
        /// unchanged when nothing reaches past OffsetCode.
        /// </summary>
        internal void AddCode(CompactDownloadCodeArea CodeArea, ICodePiece[] codePieces)
        {
            foreach (ICodePiece cp in codePieces)
            {
                if (cp.Code == null || cp.Code.Length == 0)
                    continue;

                //Codesegmente sollten aufsteigend nacheinander sein (auch das Error-Ausschreiben ist kritisch bzw. umgekehrt das erstmalige Ausschreiben)
                if (cp.Destination.Offset < CodeArea.StreamPosition)
                {
                    // The compile context is searched for a variable located exactly at the
                    // piece's area and offset; the first match is named in the exception,
                    // otherwise "?" is used.
                    ICompileContext cc = APEnvironment.LanguageModelMgr.GetCompileContext(_oapplobj.ApplicationGuid);
                    if (cc != null)
                    {
                        foreach (ISignature sig in cc.AllSignatures)
                        {
                            foreach (IVariable v in sig.All)
                            {
                                if (v.DataLocation != null && v.DataLocation.Area == cp.Destination.Area && v.DataLocation.Offset == cp.Destination.Offset)
                                {
                                    throw new Exception(string.Format(Strings.CompactDownloadFailedOverlapping, cp.Destination.Area, cp.Destination.Offset, sig.OrgName + "." + v.Name));
                                }
                            }
                        }
                    }
                    throw new Exception(string.Format(Strings.CompactDownloadFailedOverlapping, cp.Destination.Area, cp.Destination.Offset, "?"));
                }
                // Gaps between pieces are zero-filled by the memory stream.
                CodeArea.Write(cp.Code, cp.Destination.Offset);
            }
            if ((uint)CodeArea.StreamPosition > CodeArea.CDHeader.OffsetCode)
                CodeArea.CDHeader.SizeCode = (uint)CodeArea.StreamPosition - CodeArea.CDHeader.OffsetCode;
        }
        /// <summary>
        /// Writes the code and data GUIDs (16 bytes each), the UTF-8 application name with a
        /// terminating zero, then project, author, version, description and profile as ASCII
        /// strings, and a flag word that is always 0 here. Each string is padded to a 4-byte
        /// boundary; a two-byte name gives 32 + 2 + 1 = 35 bytes, padded to 36.
        /// </summary>
        public void AddApplicationInfo(CompactDownloadCodeArea CodeArea, string appName, Guid guidCodeId, Guid guidDataId)
        {
            CodeArea.Write(guidCodeId.ToByteArray());
            CodeArea.Write(guidDataId.ToByteArray());
            CodeArea.Write(System.Text.Encoding.UTF8.GetBytes(appName));
            CodeArea.Write((byte)0x00);
            CodeArea.AlignContent();

            uint uiFlags = 0;
            string sVersion, sAuthor, sProfile, sDescription, sProject;
            uint lastModification;
            GetApplicationInfo(_oapplobj.ApplicationGuid, out sProject, out sVersion, out sAuthor, out sDescription, out sProfile, out lastModification);
            try
            {
                byte[] workbuffer;

                // Each field is cut to at most 254 bytes, so with its terminating zero it takes at
                // most 255; a 300-byte author gives 254 + 1 = 255, padded to 256. Characters
                // outside ASCII become the ASCII encoding's fallback character.
                workbuffer = System.Text.Encoding.ASCII.GetBytes(sProject);
                CodeArea.Write(workbuffer, 0, Math.Min(workbuffer.Length, 254));
                CodeArea.Write((byte)0x00); // ensure termination
                CodeArea.AlignContent();

                workbuffer = System.Text.Encoding.ASCII.GetBytes(sAuthor);
                CodeArea.Write(workbuffer, 0, Math.Min(workbuffer.Length, 254));
                CodeArea.Write((byte)0x00); // ensure termination
                CodeArea.AlignContent();

                workbuffer = System.Text.Encoding.ASCII.GetBytes(sVersion);
                CodeArea.Write(workbuffer, 0, Math.Min(workbuffer.Length, 254));
                CodeArea.Write((byte)0x00); // ensure termination
                CodeArea.AlignContent();

                workbuffer = System.Text.Encoding.ASCII.GetBytes(sDescription);
                CodeArea.Write(workbuffer, 0, Math.Min(workbuffer.Length, 254));
                CodeArea.Write((byte)0x00); // ensure termination
                CodeArea.AlignContent();

                workbuffer = System.Text.Encoding.ASCII.GetBytes(sProfile);
                CodeArea.Write(workbuffer, 0, Math.Min(workbuffer.Length, 254));
                CodeArea.Write((byte)0x00); // ensure termination
                CodeArea.AlignContent();

                CodeArea.Write(_ch.ConvertUint32(uiFlags));
            }
            catch (EndOfBufferException)
            {
            }
            // The section size covers everything written since OffsetApplicationInfo, also when an
            // EndOfBufferException cut the fields short.
            CodeArea.CDHeader.SizeApplicationInfo = (uint)CodeArea.StreamPosition - CodeArea.CDHeader.OffsetApplicationInfo;
        }
        /// <summary>
        /// Writes one 8-byte entry per area of the download, code or not: 32-bit size, 16-bit
        /// index, 16-bit flags, so five areas give a 40-byte table. SetAreaSize later overwrites
        /// the size fields in place.
        /// </summary>
        public void AddAreaTable(CompactDownloadCodeArea CodeArea, IArea[] areas)
        {
            foreach (IArea area in areas)
            {
                CodeArea.Write(_ch.ConvertUint32((uint)area.Size));
                CodeArea.Write(_ch.ConvertUint16((ushort)area.Index));
                CodeArea.Write(_ch.ConvertUint16((ushort)area.Flags));
            }
            CodeArea.CDHeader.SizeAreaTable = (uint)CodeArea.StreamPosition - CodeArea.CDHeader.OffsetAreaTable;
        }
        /// <summary>
        /// Writes 8-byte location entries: a 16-bit word, the 16-bit area and the 32-bit offset.
        /// Code init, global init pointer, global exit pointer, reloc code and download POU pointer
        /// are always written; target info and segment info follow only when the download info
        /// implements IDownloadInfo2 or IDownloadInfo4. A missing location is written as 0xFFFF,
        /// 0xFFFF, 0xFFFFFFFF. The table is 40, 48 or 56 bytes.
        /// </summary>
        public void AddFunctionTable(CompactDownloadCodeArea CodeArea, IDownloadInfo dli)
        {
            ushort dummy = 0;
            CodeArea.Write(_ch.ConvertUint16(dummy));
            CodeArea.Write(_ch.ConvertUint16(dli.CodeInitLocation.Area));
            CodeArea.Write(_ch.ConvertUint32((uint)dli.CodeInitLocation.Offset));
            CodeArea.Write(_ch.ConvertUint16(dummy));
            CodeArea.Write(_ch.ConvertUint16(dli.GlobalInitPointerLocation.Area));
            CodeArea.Write(_ch.ConvertUint32((uint)dli.GlobalInitPointerLocation.Offset));
            CodeArea.Write(_ch.ConvertUint16(dummy));
            CodeArea.Write(_ch.ConvertUint16(dli.GlobalExitPointerLocation.Area));
            CodeArea.Write(_ch.ConvertUint32((uint)dli.GlobalExitPointerLocation.Offset));
            CodeArea.Write(_ch.ConvertUint16(dummy));
            CodeArea.Write(_ch.ConvertUint16(dli.RelocCodeLocation.Area));
            CodeArea.Write(_ch.ConvertUint32((uint)dli.RelocCodeLocation.Offset));

            if (dli.DownloadPOUPointerLocation != null)
            {
                CodeArea.Write(_ch.ConvertUint16(dummy));
                CodeArea.Write(_ch.ConvertUint16(dli.DownloadPOUPointerLocation.Area));
                CodeArea.Write(_ch.ConvertUint32((uint)dli.DownloadPOUPointerLocation.Offset));
            }
            else
            {
                uint loc = 0xffffffff;
                dummy = 0xffff;
                CodeArea.Write(_ch.ConvertUint16(dummy));
                CodeArea.Write(_ch.ConvertUint16(dummy));
                CodeArea.Write(_ch.ConvertUint32(loc));
            }

            // ------  target info since 3.4.1.0 ------
            if (dli is IDownloadInfo2)
            {
                IDataLocation targetInfoLoc = (dli as IDownloadInfo2).TargetInformationLocation;
                if (targetInfoLoc != null)
                {
                    CodeArea.Write(_ch.ConvertUint16(dummy));
                    CodeArea.Write(_ch.ConvertUint16(targetInfoLoc.Area));
                    CodeArea.Write(_ch.ConvertUint32((uint)targetInfoLoc.Offset));
                }
                else
                {
                    uint loc = 0xffffffff;
                    dummy = 0xffff;
                    CodeArea.Write(_ch.ConvertUint16(dummy));
                    CodeArea.Write(_ch.ConvertUint16(dummy));
                    CodeArea.Write(_ch.ConvertUint32(loc));
                }
            }

            // ------  segment info since 3.5.17.0 ------
            if (dli is IDownloadInfo4)
            {
                IDataLocation segmentInfoLoc = (dli as IDownloadInfo4).SegmentInfoLocation;
                if (segmentInfoLoc != null)
                {
                    CodeArea.Write(_ch.ConvertUint16(dummy));
                    CodeArea.Write(_ch.ConvertUint16(segmentInfoLoc.Area));
                    CodeArea.Write(_ch.ConvertUint32((uint)segmentInfoLoc.Offset));
                }
                else
                {
                    uint loc = 0xffffffff;
                    dummy = 0xffff;
                    CodeArea.Write(_ch.ConvertUint16(dummy));
                    CodeArea.Write(_ch.ConvertUint16(dummy));
                    CodeArea.Write(_ch.ConvertUint32(loc));
                }
            }

            CodeArea.CDHeader.SizeFunctionTable = (uint)CodeArea.StreamPosition - CodeArea.CDHeader.OffsetFunctionTable;
        }
        /// <summary>
        /// Writes one entry per external reference: three 32-bit words (signature CRC, the entry's
        /// index, the library version number), the pointer's 32-bit offset and 16-bit area, then
        /// the name with a terminating zero, padded to 4 bytes. Without IExternalReference2 the
        /// three words are zero. A name "abc" gives 12 + 6 + 3 + 1 = 22 bytes, padded to 24.
        /// </summary>
        public void AddExternalFunctionTable(CompactDownloadCodeArea CodeArea, IExternalReference[] extRefs)
        {
            for (long i = 0; i < extRefs.Length; i++)
            {
                IExternalReference2 extRef = extRefs[i] as IExternalReference2;

                // Signature-CRC
                if (extRef != null)
                {
                    uint crc = extRef.CRC;

                    // signature CRC
                    CodeArea.Write(_ch.ConvertUint32(crc));

                    // abi version (unused)
                    CodeArea.Write(_ch.ConvertUint32((uint)i));

                    // number version of this external reference
                    uint ulNumberVersion = 0;
                    string extLibVersion;
                    string extLibPath;
                    string extLibName;
                    // The library version is parsed out of the library path display name; an empty
                    // version, or one ConvertVersionToNumber rejects, gives 0.
                    DownloadCommand.ParseDisplayName(extRef.Signature.LibraryPath, out extLibPath, out extLibVersion, out extLibName);
                    if (extLibVersion != null && extLibVersion != "")
                    {
                        try
                        {
                            ulNumberVersion = ConvertHelper.ConvertVersionToNumber(extLibVersion);
                        }
                        catch
                        {
                            ulNumberVersion = 0;
                        }
                    }
                    CodeArea.Write(_ch.ConvertUint32(ulNumberVersion));

                }
                else // old offline prog
                {
                    // zero
                    uint nul = 0;
                    CodeArea.Write(_ch.ConvertUint32(nul));
                    CodeArea.Write(_ch.ConvertUint32(nul));
                    CodeArea.Write(_ch.ConvertUint32(nul));
                }

                //PointerLocation
                CodeArea.Write(_ch.ConvertUint32((uint)extRefs[i].PointerLocation.Offset));
                CodeArea.Write(_ch.ConvertUint16((ushort)extRefs[i].PointerLocation.Area));
                //name
                CodeArea.Write((extRefs[i].Name).ToCharArray());
                // The name went through the writer's default UTF-8 encoding, so non-ASCII
                // characters take more than one byte before this terminator.
                CodeArea.Write((byte)0x00);
                CodeArea.AlignContent();
            }
            CodeArea.CDHeader.SizeExternalFunctionTable = (uint)CodeArea.StreamPosition - CodeArea.CDHeader.OffsetExternalFunctionTable;
        }
        /// <summary>
        /// Writes one entry per signature carrying the RegisterInRuntime attribute: a 16-bit zero,
        /// the function pointer's 16-bit area and 32-bit offset, the signature CRC, a channel
        /// number that stays 0, the library version number, then the name with a terminating zero
        /// padded to 4 bytes. The name is OrgName alone, or library path and OrgName joined by a
        /// dot when the path is set.
        /// </summary>
        public void AddRegisterIecFunctions(CompactDownloadCodeArea CodeArea, IOnlineApplicationObject5 oapplobj)
        {
            try
            {
                ISignature[] signatures = APEnvironment.LanguageModelMgr.GetCompileContext(oapplobj.ApplicationGuid).AllSignatures;
                uint CDChannel = 0;
                foreach (ISignature sig in signatures)
                {
                    if (sig.HasAttribute(Attributes.RegisterInRuntime.Name))
                    {
                        CodeArea.Write(_ch.ConvertUint16(0));   //DUMMY
                        CodeArea.Write(_ch.ConvertUint16(sig.FPDataLocation.Area));
                        CodeArea.Write(_ch.ConvertUint32((uint)sig.FPDataLocation.Offset));
                        uint crc = 0;
                        try
                        {
                            // A missing or non-numeric CRC attribute leaves the CRC at 0, since
                            // any exception from parsing is swallowed.
                            crc = uint.Parse(sig.GetAttributeValue(PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_SIGNATURE_CRC));
                        }
                        catch
                        {
                        }
                        CodeArea.Write(_ch.ConvertUint32(crc));
                        CodeArea.Write(_ch.ConvertUint32(CDChannel));

                        uint ulNumberVersion = 0;
                        string extLibVersion;
                        string extLibPath;
                        string extLibName;
                        DownloadCommand.ParseDisplayName(sig.LibraryPath, out extLibPath, out extLibVersion, out extLibName);
                        if (extLibVersion != null && extLibVersion != "")
                        {
                            try
                            {
                                ulNumberVersion = ConvertHelper.ConvertVersionToNumber(extLibVersion);
                            }
                            catch
                            {
                                ulNumberVersion = 0;
                            }
                        }
                        CodeArea.Write(_ch.ConvertUint32(ulNumberVersion));

                        if (String.IsNullOrEmpty(sig.LibraryPath))
                            CodeArea.Write((sig.OrgName).ToCharArray());
                        else
                        {
                            string fullName = sig.LibraryPath + "." + sig.OrgName;
                            CodeArea.Write(fullName.ToCharArray());
                        }
                        CodeArea.Write((byte)0x00);
                        CodeArea.AlignContent();
                    }
                }
            }
            catch (EndOfBufferException)
            {
            }
            CodeArea.CDHeader.SizeRegisterIecFunctionTable = (uint)CodeArea.StreamPosition - CodeArea.CDHeader.OffsetRegisterIecFunctionTable;

        }
        // write the varoius parts of the Blob.
        public void AddGenericBlobs(CompactDownloadCodeArea CodeArea,
                                    IOnlineApplicationObject5 oapplobj ,
                                    IDeviceIdentification deviceIdentification ,
                                    bool bPritatro ,
                                    IDownloadInfo dli)
        {
            // Asks each blob provider, in list order, for data and appends each non-empty blob
            // behind a three-word header: the generic target constant, the reflected part returned
            // by the provider and the blob length. Blobs are not padded to 4 bytes.
            this._nCurrentProviderIndex = 0;
            // Base address of the blob section: _CodeAreaStartAddress plus the header's blob
            // offset.
            uint   uiGenericStartOffset = this._CodeAreaStartAddress + CodeArea.CDHeader.OffsetBlob;
            
            foreach (ICompactDownloadBlobProvider cpbProvider in this._CompactDownloadBlobProviderList)
            {
                // Each provider is told where its data will start: base, plus blob bytes already
                // added, plus its own TLV header. With SizeBlob starting at 0, a TLV header of H
                // bytes and a first blob of 100 bytes, the first provider gets base + H and the
                // second base + 100 + 2H.
                uint   uiBlobDestAdr     = uiGenericStartOffset + CodeArea.CDHeader.SizeBlob + (uint)CompactDownloadHeader.StructSize_BlobTLVHeader;
                uint   uiTargetConstant  = CompactDownloadHeader.ProjectGenericTargetParameter;
                uint   uiReflectedPart ;
                byte[] oBlobData         = cpbProvider.ProvideBlob(oapplobj , deviceIdentification , bPritatro , dli , uiBlobDestAdr , out uiReflectedPart);
                
                // A null or empty blob adds nothing, not even a header, though the provider index
                // still advances.
                if (null != oBlobData   &&  0 != oBlobData.Length)
                {
                    //add main header to code area
                    CodeArea.CDHeader.SizeBlob += (uint)(oBlobData.Length + CompactDownloadHeader.StructSize_BlobTLVHeader);
                    //add main header to stream
                    CodeArea.Write(_ch.ConvertUint32(uiTargetConstant));
                    CodeArea.Write(_ch.ConvertUint32(uiReflectedPart));
                    CodeArea.Write(_ch.ConvertUint32((uint)oBlobData.Length));
                    
                    //add generic parameter to stream
                    CodeArea.Write(oBlobData);
                }
                ++this._nCurrentProviderIndex;
            }
        }
        
        // Write AreaCRC information
        #region AreaCRCTable
        public void AddAreaCRCTable(CompactDownloadCodeArea CodeArea, IArea[] areas)
        {
            // Writes one 32-bit checksum per area of the download, in area table order:
            // IArea2.Checksum, replaced by IPersistentArea.Checksum when the area implements that
            // too, and 0 when it implements neither.
            foreach (IArea area in areas)
            {
                uint uiArea_CRC = 0;
                    
                // Read property value from IArea2
                IArea2 area2Interface = area as IArea2;

                if (area2Interface != null)
                    uiArea_CRC = area2Interface.Checksum;

                // Read property value from IPersistentArea
                IPersistentArea persistentAreaInterface = area as IPersistentArea;

                if (persistentAreaInterface != null)
                    uiArea_CRC = persistentAreaInterface.Checksum;

                CodeArea.Write(_ch.ConvertUint32(uiArea_CRC));
            }

            CodeArea.CDHeader.SizeAreaCRCTable = (uint)CodeArea.StreamPosition - CodeArea.CDHeader.OffsetAreaCRCTable;
        }
        #endregion

        /// <summary>
        /// Fixed identifiers used to find the project info object and the application info property
        /// in the object manager.
        /// </summary>
        private static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        private static readonly Guid GUID_APPLICATIONINFOOBJECTPROPERTY = new Guid("{86B3EDF4-9DCC-4f07-85B0-CCB2D559C8B0}");

        /// <summary>
        /// Version, author and description come from the application's info property first, then
        /// from the project info object, and default to empty strings; without a primary project
        /// they and the project name stay null. The last modification time is the current UTC time
        /// in whole seconds since the Unix epoch, cast to uint.
        /// </summary>
        private void GetApplicationInfo(Guid guidApplication, out string stProjectName, out string stVersion, out string stAuthor, out string stDescription,
                                        out string stProfile, out uint nLastModification)
        {
            IApplicationInfoObjectProperty appInfoObjProp = null;

            stProjectName = null;
            stVersion = null;
            stAuthor = null;
            stDescription = null;

            //Project
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                // The project name is the project file name without its extension.
                stProjectName = System.IO.Path.GetFileNameWithoutExtension(APEnvironment.Engine.Projects.PrimaryProject.Path);

                //Metaobject-Daten aus Application holen
                if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication))
                {
                    appInfoObjProp = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication).GetProperty(GUID_APPLICATIONINFOOBJECTPROPERTY) as IApplicationInfoObjectProperty;
                }

                PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject prjInfoObj = GetProjectInfoObject(APEnvironment.Engine.Projects.PrimaryProject.Handle);

                if (appInfoObjProp != null)
                {
                    if (appInfoObjProp.ContainsValue("Version"))
                        stVersion = appInfoObjProp.GetValue("Version") as string;
                    if (appInfoObjProp.ContainsValue("Author"))
                        stAuthor = appInfoObjProp.GetValue("Author") as string;
                    if (appInfoObjProp.ContainsValue("Description"))
                        stDescription = appInfoObjProp.GetValue("Description") as string;
                }

                // A project version counts only as an IVersion object, converted with ToString;
                // any other value type is ignored.
                if ((stVersion == null) && (prjInfoObj != null) && prjInfoObj.ContainsValue("Version"))
                {
                    PELTELOR.ElreVia.ProjectInfoObject.IVersion prjVersion = prjInfoObj.GetValue("Version") as PELTELOR.ElreVia.ProjectInfoObject.IVersion;
                    if (prjVersion != null)
                        stVersion = prjVersion.ToString();
                }
                if ((stAuthor == null) && (prjInfoObj != null) && prjInfoObj.ContainsValue("Author"))
                    stAuthor = prjInfoObj.GetValue("Author") as string;
                if ((stDescription == null) && (prjInfoObj != null) && prjInfoObj.ContainsValue("Description"))
                    stDescription = prjInfoObj.GetValue("Description") as string;


                if (stVersion == null)
                    stVersion = String.Empty;
                if (stAuthor == null)
                    stAuthor = String.Empty;
                if (stDescription == null)
                    stDescription = String.Empty;
            }

            //Profile
            stProfile = APEnvironment.ProfileName;

            //LastModification
            DateTime adtLastModification = DateTime.UtcNow;
            uint m_adtLastModification = (uint)(adtLastModification - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            nLastModification = m_adtLastModification;
        }
        /// <summary>
        /// Discards the output: a file-backed stream is closed and its file deleted through
        /// AuthFile if it exists; any other stream is closed through the writer.
        /// </summary>
        public void Error()
        {
            System.IO.FileStream stream = _binwriter.BaseStream as System.IO.FileStream;
            if (stream != null)
            {
                string fileName = stream.Name;
                stream.Close();
                if (AuthFile.Exists(fileName))
                {
                    AuthFile.Delete(fileName);
                }
            }
            else
                _binwriter.Close();
        }

        
        #region Target-Info
        /// <summary>
        /// Returns the project's info object, or null when it cannot be read or has another type;
        /// any exception from the object manager is swallowed.
        /// </summary>
        private static PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject GetProjectInfoObject(int nProjectHandle)
        {
            try
            {
                PELTELOR.ElreVia.Core.Objects.IMetaObject metaobj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, GUID_PROJECTINFOOBJECT);
                System.Diagnostics.Debug.Assert(metaobj != null);
                return
                    metaobj.Object as PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        //IDownloadInfo.CodeAreaStartAddress
        readonly uint _CodeAreaStartAddress;
        #region ICompactDownloadBlobProviders
        
        /// <summary>
        /// Header version used for all area buffers; 2 until Configure picks 2 or 3 from the
        /// runtime version.
        /// </summary>
        protected   uint   _uiHeaderVersion = 2;

        /// <summary>
        /// Filled once by the constructor; AddGenericBlobs walks it on every Generate.
        /// </summary>
        readonly LList<ICompactDownloadBlobProvider>  _CompactDownloadBlobProviderList = new LList<ICompactDownloadBlobProvider>();
        /// <summary>
        /// Position of the provider being asked for a blob; reset to 0 before and advanced after
        /// each provider in AddGenericBlobs.
        /// </summary>
        int _nCurrentProviderIndex;

        /// <summary>
        /// Adds every provider returned by APEnvironment.TryCreateFirstCompactDownloadBlob; an
        /// empty result leaves the list empty and Generate then writes no blobs.
        /// </summary>
        private void GetCompactDownloadBlobProviders()
        {
            foreach (ICompactDownloadBlobProvider cpbProvider in APEnvironment.TryCreateFirstCompactDownloadBlob())
            {
                this._CompactDownloadBlobProviderList.Add(cpbProvider);
                this._nCurrentProviderIndex = 0;
            }
        }

        #endregion
    }
}
