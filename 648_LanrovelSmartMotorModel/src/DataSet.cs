using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Adapters.Communication.Rfid.Contracts;
using System.IO;

namespace Lanrovel.SmartMotor.Model
{
	/// <summary>
	/// Abstraction of the SmartControllers Data format. It is a wrapper class around the data which is stored on the SmartController´s internal memory chip.  
	/// </summary>
	public abstract class DataSet
	{
		/// <summary>
		/// Create a DataSet of the specified Format
		/// </summary>
		/// <param name="format">The format ID</param>
		/// <returns>A new dataset instance</returns>
		public static DataSet Create(uint format)
		{
            // Only formats 1 and 3 have a layout class. Any other format ID aborts with
            // UnknownDataFormat instead of returning null.
            switch (format)
            {
                case 1:
                    return new DataSetFormat1();
                case 3:
                    return new DataSetFormat3();
                default:
                    throw new RfidException(RfidError.UnknownDataFormat);
            }
        }

        /// <summary>
        /// Raw sector images keyed by sector ID: 0 is drive identification, 1 is drive error data,
        /// 2 is user settings and 3 is factory settings. A sector whose checksum failed on reading
        /// is never stored, so its key is absent.
        /// </summary>
        private readonly Dictionary<uint, byte[]> sectors = new Dictionary<uint, byte[]>();

		/// <summary>
		/// Creates a new DataSet with the specified Format
		/// </summary>
		/// <param name="format">The format ID</param>
		protected DataSet(uint format)		
		{
			// Tracing is fetched before anything else so that derived classes can trace from their
			// own constructors and Read calls.
			Tracing = SystemManager.GetTracing(this);
			Format = format;
		}

		/// <summary>
		/// Gets or sets the tag Id of the rfid tag. It is the unique chip id.
		/// </summary>
		public string TagId
		{
			get; set;
		}

		/// <summary>
		/// Gets the format of this dataset
		/// </summary>
		public uint Format
		{
			get; private set;
		}

		/// <summary>
		/// Determines whether the drive ID data is damaged
		/// </summary>
		public bool IdentDataDamaged { get; protected set; }

		/// <summary>
		/// Determines whether the user data is damaged
		/// </summary>
		public bool UserDataDamaged { get; protected set; }

		/// <summary>
		/// Determines whether the factory mode data is damaged
		/// </summary>
		public bool FactoryDataDamaged { get; protected set; }

		/// <summary>
		/// Gets the engineering tracing
		/// </summary>
		protected ITracing Tracing
		{
			get;
		}

		/// <summary>
		/// Stores a sector on the RFID chip
		/// </summary>
		/// <param name="sector">Sector ID</param>
		/// <param name="data">Sector data</param>
		protected void StoreSector(uint sector, byte[] data)
		{
            // The array is stored by reference, so later changes to the caller's buffer also
            // change the stored sector.
            sectors[sector] = data;
		}

		/// <summary>
		/// Gets the sector of the RFID chip
		/// </summary>
		/// <param name="sector">Sector ID</param>
		/// <returns>The sector data</returns>
		protected byte[] GetSector(uint sector)
		{
            // A missing sector yields null rather than an exception. DecodeTo relies on this to
            // skip sectors that were damaged or never read.
            if(!sectors.ContainsKey(sector))
            {
                return null;
            }
            return sectors[sector];
		}

		/// <summary>
		/// Decodes the tag´s data to the parameter set
		/// </summary>
		/// <param name="parameterSet">The parameter set</param>
		public abstract void DecodeTo(ParameterSet parameterSet);

		/// <summary>
		/// Writes the whole dataset to the RFID chip
		/// </summary>
		/// <param name="rfid">The rfid</param>
		public virtual void Write(IRfidMouseServices rfid)
		{
			Tracing.EnterMethod(rfid);

			// Only the user sector (2) is written, at block 64 (0x40), the same address Read uses
			// for user data. Identification, error and factory sectors are never written here. A
			// nonzero result from the reader is treated as failure.
			if (rfid.WriteMultipleBlocks(64, GetSector(2)) != 0)
				throw new RfidException(RfidError.WriteError);

			Tracing.LeaveMethod();
		}

		/// <summary>
		/// Restores the default settings by setting the user area = factory area
		/// </summary>
		/// <param name="rfid">The rfid device</param>
		public virtual void RestoreDefaultSettings(IRfidMouseServices rfid)
		{
			Tracing.EnterMethod(rfid);

			// This requires a Read in which the factory sector passed its checksum. If
			// FactoryDataDamaged is set, sector 3 is absent and this is null.
			byte[] factorySettings = GetSector(3);
			// The factory image is cloned so that sectors 2 and 3 never share one array. Otherwise
			// a later EncodeFrom or edit of the user copy would also alter the factory copy.
			StoreSector(2, (byte[])factorySettings.Clone());
			// The factory image already carries its own valid trailing checksum, so it can be
			// written without re-encoding.
			Write(rfid);

			Tracing.LeaveMethod();
		}

		/// <summary>
		/// Encodes the parameter set to the tag dataset 
		/// </summary>
		/// <param name="parameterSet"></param>
		public abstract void EncodeFrom(ParameterSet parameterSet);

		/// <summary>
		/// Reads all unprotected sectors
		/// </summary>
		/// <param name="rfid">The rfid</param>
		public abstract void Read(IRfidMouseServices rfid);

		/// <summary>
		/// Verifies the data and its checksum
		/// </summary>
		/// <param name="data">The data</param>
		/// <returns><c>true</c> if the checksum is valid</returns>
		protected static bool VerifyDataAndChecksum(byte[] data)
		{
			// A null read means the reader returned nothing. This aborts the whole Read with
			// ReadError instead of marking only that sector as damaged.
			if (data == null)
				throw new RfidException(RfidError.ReadError);

			// The block carries its checksum at its end. Running the CRC over data plus stored
			// checksum leaves a zero residue when both match, so no separate comparison is needed.
			return Checksum.GetCrcChecksum(data) == 0;
		}

		/// <summary>
		/// Writes the parameter to the given file stream and appends the data to the checksum
		/// </summary>
		/// <param name="fileStream">The file stream</param>
		/// <param name="parameter">The parameter</param>
		/// <param name="checksum">The previous checksum</param>
		/// <returns>The new checksum</returns>
		protected static uint WriteDumpEntry(Stream fileStream, Parameter parameter, uint checksum)
		{
			// The parameter's raw value bytes are written unchanged, so the dump shows exactly
			// what is on the chip and not a formatted value.
			return WriteDumpEntry(fileStream, parameter.GetValueBytes(), checksum);
		}

		/// <summary>
		/// Writes the byte data to the given file stream and appends the data to the checksum
		/// </summary>
		/// <param name="fileStream">The file stream</param>
		/// <param name="value">The value to write</param>
		/// <param name="checksum">The previous checksum</param>
		/// <returns>The new checksum</returns>
		protected static uint WriteDumpEntry(Stream fileStream, byte[] value, uint checksum)
		{
			// The stream receives exactly the given bytes with no length prefix or separator. A
			// reader must know every entry's size from the layout order.
			fileStream.Write(value, 0, value.Length);

			// The CRC is chained: the returned value must be passed into the next call, so entries
			// have to be written in file order for the checksum to match.
			return Checksum.GetCrcChecksum(value, checksum);
		}
	}
}
