using System;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Builds the header of a compact download image and writes it at the start of a stream in the
    /// target's byte order.
    /// </summary>
    class CompactDownloadHeader
    {
        /// <summary>The size of the header before each blob: its target constant, its reflected part and its length.</summary>
        internal const int StructSize_BlobTLVHeader = 12;

        /// <summary>The target constant of the blobs the blob providers give: the project's generic target parameters.</summary>
        internal const uint ProjectGenericTargetParameter = 1;

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="bPritatro"></param>
        public CompactDownloadHeader(Boolean bPritatro, uint uiHeaderVersion)
        {
            // Fixed tag value written first by Write; the CRC starts at 0 and is set later through
            // Crc.
            _header.uiHeaderTag = 0x1234ABCD;
            _header.uiHeaderVersion = uiHeaderVersion;

            _header.uiCrc = 0x00;
            _bPritatro = bPritatro;
        } //contstructor

        /// <summary>
        /// Gets the Header tag of this object.
        /// </summary>
        public uint HeaderTag
        {
            get { return _header.uiHeaderTag; }
        } //HeaderTag

        /// <summary>
        /// Gets the header version of this object.
        /// </summary>
        public uint HeaderVersion
        {
            get { return _header.uiHeaderVersion; }
        } //HeaderVersion

        /// <summary>
        /// Gets the header size of this object.
        /// </summary>
        public uint HeaderSize
        {
            get 
            { 
                // Version 3 and later add two 4-byte fields (area CRC table offset and size): 104
                // + 8 = 112 bytes.
                return HeaderVersion <= 2 ? 104u : 112u;  
            }
        } //HeaderSize

        /// <summary>
        /// Gets or sets the total size of this object.
        /// </summary>
        public uint TotalSize
        {
            get 
            { 
                return _header.uiTotalSize;
            }
            set
            {
                _header.uiTotalSize = value;
            }
        } //TotalSize

        /// <summary>
        /// Gets or sets the device type of this object.
        /// </summary>
        public uint DeviceType
        {
            get 
            { 
                return _header.uiDeviceType; 
            }
            set
            {
                _header.uiDeviceType = value;
            }
        } //DeviceType

        /// <summary>
        /// Gets or sets the device id of this object.
        /// </summary>
        public uint DeviceId
        {
            get
            {
                return _header.uiDeviceId;
            }
            set
            {
                _header.uiDeviceId = value;
            }
        } //DeviceId

        /// <summary>
        /// Gets or sets the device version of this object.
        /// </summary>
        public uint DeviceVersion
        {
            get 
            {
                return _header.uiDeviceVersion;
            }
            set
            {
                _header.uiDeviceVersion = value;
            }
        } //DeviceVersion

        /// <summary>
        /// Gets or sets the flags of this object.
        /// </summary>
        public uint Flags
        {
            get 
            { 
                return _header.uiFlags;
            }
            set
            {
                _header.uiFlags = value;
            }
        } //Flags

        /// <summary>
        /// Gets or sets the compiler version of this object.
        /// </summary>
        public uint CompilerVersion
        {
            get 
            { 
                return _header.uiCompilerVersion; 
            }
            set
            {
                _header.uiCompilerVersion = value;
            }
        } //CompilerVersion

        /// <summary>
        /// Gets or sets the code area size of this object.
        /// </summary>
        public uint CodeAreaSize
        {
            get 
            { 
                return _header.uiCodeAreaSize; 
            }
            set
            {
                _header.uiCodeAreaSize = value;
                // Each size setter recomputes all offsets, so the offsets always follow the
                // current sizes and any offset set directly is overwritten by the next size
                // change.
                UpdateOffsets();
            }
        } //CodeAreaSize

        /// <summary>
        /// Gets or sets the code area index of this object.
        /// </summary>
        public ushort CodeAreaIndex
        {
            get 
            { 
                return _header.usCodeAreaIndex; 
            }
            set
            {
                _header.usCodeAreaIndex = value;
            }
        } //CodeAreaIndex

        /// <summary>
        /// Gets or sets the code area flags of this object.
        /// </summary>
        public ushort CodeAreaFlags
        {
            get 
            { 
                return _header.usCodeAreaFlags; 
            }
            set
            {
                _header.usCodeAreaFlags = value;
            }
        } //CodeAreaFlags

        /// <summary>
        /// Gets or sets the code offset of this object.
        /// </summary>
        public uint OffsetCode 
        {
            get 
            { 
                return _header.uiOffsetCode; 
            }
            set
            {
                _header.uiOffsetCode = value;
            }
        } //OffsetCode

        /// <summary>
        /// Gets or sets the code size of this object.
        /// </summary>
        public uint SizeCode
        {
            get 
            { 
                // The code size is kept outside the header struct because Write does not output
                // it; it only places the sections that follow the code.
                return _uiSizeCode; 
            }
            set
            {
                _uiSizeCode = value;
                UpdateOffsets();
            }
        } //SizeCode

        /// <summary>
        /// Gets or sets the size in area of this object.
        /// </summary>
        public uint SizeInArea
        {
            get
            {
                return _header.uiSizeInArea;
            }
            set
            {
                _header.uiSizeInArea = value;
                UpdateOffsets();
            }
        } //SizeInArea

        /// <summary>
        /// Gets or sets the application info offset of this object.
        /// </summary>
        public uint OffsetApplicationInfo
        {
            get 
            { 
                return _header.uiOffsetApplicationInfo; 
            }
            set
            {
                _header.uiOffsetApplicationInfo = value;
            }
        } //OffsetApplicationInfo

        /// <summary>
        /// Gets or sets the size of the application info of this object.
        /// </summary>
        public uint SizeApplicationInfo
        {
            get 
            { 
                return _header.uiSizeApplicationInfo; 
            }
            set
            {
                _header.uiSizeApplicationInfo = value;
                UpdateOffsets();
            }
        } //SizeApplicationInfo

        /// <summary>
        /// Gets or sets the offset of the area table of this object.
        /// </summary>
        public uint OffsetAreaTable
        {
            get 
            { 
                return _header.uiOffsetAreaTable; 
            }
            set
            {
                _header.uiOffsetAreaTable = value;
            }
        } //OffsetAreaTable

        /// <summary>
        /// Gets or sets the size of the area table of this object.
        /// </summary>
        public uint SizeAreaTable
        {
            get 
            { 
                return _header.uiSizeAreaTable; 
            }
            set
            {
                _header.uiSizeAreaTable = value;
                UpdateOffsets();
            }
        } //SizeAreaTable

        /// <summary>
        /// Gets or sets the offset of the function table of this object.
        /// </summary>
        public uint OffsetFunctionTable
        {
            get 
            { 
                return _header.uiOffsetFunctionTable; 
            }
            set
            {
                _header.uiOffsetFunctionTable = value;
            }
        } //OffsetFunctionTable

        /// <summary>
        /// Gets or sets the size of the function table of this object.
        /// </summary>
        public uint SizeFunctionTable
        {
            get 
            { 
                return _header.uiSizeFunctionTable; 
            }
            set
            {
                _header.uiSizeFunctionTable = value;
                UpdateOffsets();
            }
        } //SizeFunctionTable

        /// <summary>
        /// Gets or sets the offset of the external function table of this object.
        /// </summary>
        public uint OffsetExternalFunctionTable
        {
            get 
            {
                return _header.uiOffsetExternalFunctionTable;
            }
            set
            {
                _header.uiOffsetExternalFunctionTable = value;
            }
        } //OffsetExternalFunctionTable

        /// <summary>
        /// Gets or sets the size of the external function table of this object.
        /// </summary>
        public uint SizeExternalFunctionTable
        {
            get 
            { 
                return _header.uiSizeExternalFunctionTable; 
            }
            set
            {
                _header.uiSizeExternalFunctionTable = value;
                UpdateOffsets();
            }
        } //SizeExternalFunctionTable

        /// <summary>
        /// Gets or sets the offset of the register iec fonction table of this object.
        /// </summary>
        public uint OffsetRegisterIecFunctionTable
        {
            get 
            { 
                return _header.uiOffsetRegisterIecFunctionTable;
            }
            set
            {
                _header.uiOffsetRegisterIecFunctionTable = value;
            }
        } //OffsetRegisterIecFunctionTable

        /// <summary>
        /// Gets or sets the size of the register iec function table of this object.
        /// </summary>
        public uint SizeRegisterIecFunctionTable
        {
            get
            {
                return _header.uiSizeRegisterIecFunctionTable;
            }
            set
            {
                _header.uiSizeRegisterIecFunctionTable = value;
                UpdateOffsets();
            }
        } //SizeRegisterIecFunctionTable

        /// <summary>
        /// Gets or sets the offset of the blob of this object.
        /// </summary>
        public uint OffsetBlob
        {
            get 
            { 
                return _header.uiOffsetBlob; 
            }
            set
            {
                _header.uiOffsetBlob = value;
            }
        } //OffsetBlob

        /// <summary>
        /// Gets or sets the size of the blob of this object.
        /// </summary>
        public uint SizeBlob
        {
            get 
            { 
                return _header.uiSizeBlob; 
            }
            set
            {
                _header.uiSizeBlob = value;
                UpdateOffsets();
            }
        } //SizeBlob

        /// <summary>
        /// Gets or sets the offset of the area crc table of this object.
        /// </summary>
        public uint OffsetAreaCRCTable
        {
            get 
            { 
                return _header.uiOffsetAreaCRCTable; 
            }
            set
            {
                _header.uiOffsetAreaCRCTable = value;
            }
        } //OffsetAreaCRCTable

        /// <summary>
        /// Gets or sets the size of the area crc table of this object.
        /// </summary>
        public uint SizeAreaCRCTable
        {
            get 
            { 
                return _header.uiSizeAreaCRCTable; 
            }
            set
            {
                _header.uiSizeAreaCRCTable = value;
                UpdateOffsets();
            }
        } //SizeAreaCRCTable

        /// <summary>
        /// Gets or sets the crc of this object.
        /// </summary>
        public uint Crc
        {
            get
            { 
                return _header.uiCrc; 
            }
            set
            {
                _header.uiCrc = value;
            }
        } //Crc


        /// <summary>
        /// Update the offsets according the CompactDownloadHeader contents.
        /// </summary>
        public void UpdateOffsets()
        {
            // via version dependent constant
            OffsetCode = HeaderSize;
            // Sections are laid out back to back after the header. For example, version 3 with
            // SizeCode 200 and SizeApplicationInfo 40 gives code at 112, application info at 312
            // and the area table at 352.
            OffsetApplicationInfo = OffsetCode + SizeCode;
            OffsetAreaTable = OffsetApplicationInfo + SizeApplicationInfo;
            OffsetFunctionTable = OffsetAreaTable + SizeAreaTable;
            OffsetExternalFunctionTable = OffsetFunctionTable + SizeFunctionTable;
            OffsetRegisterIecFunctionTable = OffsetExternalFunctionTable + SizeExternalFunctionTable;
            OffsetBlob = OffsetRegisterIecFunctionTable + SizeRegisterIecFunctionTable;
            // The sums are unchecked uint arithmetic, so sizes whose total exceeds uint.MaxValue
            // wrap around silently.
            OffsetAreaCRCTable = OffsetBlob + SizeBlob;
        }

        /// <summary>
        /// Writes the compact download header to the BinaryWriter.
        /// </summary>
        /// <param name="writer">The specified writer.</param>
        public void Write(System.IO.BinaryWriter writer)
        {
        	ConvertHelper convert = new ConvertHelper(_bPritatro);
            
	        // The header is written over the first bytes of the stream and the position is
	        // restored afterwards, so it can be written after the body without moving the caller's
	        // write position.
	        Int64 uiBackup = writer.BaseStream.Position;                    //save where we were in stream
	        writer.BaseStream.Position = 0x00;                  //put header at position 0
	        convert.WriteUint32(writer, HeaderTag);
	        convert.WriteUint32(writer, HeaderVersion);
	        // The size is computed from the version, not taken from the stored uiHeaderSize field.
	        convert.WriteUint32(writer, HeaderSize);
	        convert.WriteUint32(writer, SizeInArea);
	        convert.WriteUint32(writer, DeviceType);
	        convert.WriteUint32(writer, DeviceId);
	        convert.WriteUint32(writer, DeviceVersion);
	        convert.WriteUint32(writer, Flags);
	        convert.WriteUint32(writer, CompilerVersion);
	        convert.WriteUint32(writer, CodeAreaSize);
	        // The two 16-bit fields together take one 32-bit slot, which keeps the following
	        // fields 4-byte aligned.
	        convert.WriteUint16(writer, CodeAreaIndex);
	        convert.WriteUint16(writer, CodeAreaFlags);
	        convert.WriteUint32(writer, OffsetCode);
	        convert.WriteUint32(writer, TotalSize);
	        convert.WriteUint32(writer, OffsetApplicationInfo);
	        convert.WriteUint32(writer, SizeApplicationInfo);
	        convert.WriteUint32(writer, OffsetAreaTable);
	        convert.WriteUint32(writer, SizeAreaTable);
	        convert.WriteUint32(writer, OffsetFunctionTable);
	        convert.WriteUint32(writer, SizeFunctionTable);
	        convert.WriteUint32(writer, OffsetExternalFunctionTable);
	        convert.WriteUint32(writer, SizeExternalFunctionTable);
	        convert.WriteUint32(writer, OffsetRegisterIecFunctionTable);
	        convert.WriteUint32(writer, SizeRegisterIecFunctionTable);
	        convert.WriteUint32(writer, OffsetBlob);
	        convert.WriteUint32(writer, SizeBlob);
	        convert.WriteUint32(writer, Crc);
	        // Must stay in step with HeaderSize: 27 fields totalling 104 bytes for versions up to
	        // 2, plus 8 bytes from version 3 on.
	        if (HeaderVersion >= 3)
	        {
	            convert.WriteUint32(writer, OffsetAreaCRCTable);
	            convert.WriteUint32(writer, SizeAreaCRCTable);
	        }
	
	        writer.BaseStream.Position = uiBackup;                             //reset position
        }


        /// <summary>
        /// The code header
        /// </summary>
        public struct CodeHeader
        {
            public uint uiHeaderTag;
            public uint uiHeaderVersion;
            public uint uiHeaderSize;
            public uint uiSizeInArea;
            public uint uiDeviceType;
            public uint uiDeviceId;
            public uint uiDeviceVersion;
            public uint uiFlags;
            public uint uiCompilerVersion;
            public uint uiCodeAreaSize;
            public ushort usCodeAreaIndex;
            public ushort usCodeAreaFlags;
            public uint uiOffsetCode;
            public uint uiTotalSize;
            public uint uiOffsetApplicationInfo;
            public uint uiSizeApplicationInfo;
            public uint uiOffsetAreaTable;
            public uint uiSizeAreaTable;
            public uint uiOffsetFunctionTable;
            public uint uiSizeFunctionTable;
            public uint uiOffsetExternalFunctionTable;
            public uint uiSizeExternalFunctionTable;
            public uint uiOffsetRegisterIecFunctionTable;
            public uint uiSizeRegisterIecFunctionTable;
            public uint uiOffsetBlob;
            public uint uiSizeBlob;
            public uint uiCrc;
            public uint uiOffsetAreaCRCTable;
            public uint uiSizeAreaCRCTable;
        }
        private CodeHeader _header;

        private readonly Boolean _bPritatro;
        private uint _uiSizeCode;

	} //CompactDownloadHeader

} //namespace
