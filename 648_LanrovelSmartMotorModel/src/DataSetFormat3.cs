using System;
using System.IO;
using Lanrovel.Adapters.Communication.Rfid.Contracts;

namespace Lanrovel.SmartMotor.Model
{
	/// <summary>
	/// Implementation of the SD dataset format 3
	/// </summary>
	public class DataSetFormat3 : DataSet
	{
		/// <summary>
		/// Creates a new DataSet instance
		/// </summary>
		public  DataSetFormat3()
			: base(3)
		{
		}

		/// <summary>
		/// Reads all unprotected sectors
		/// </summary>
		/// <param name="rfid">The rfid</param>
		public override void Read(IRfidMouseServices rfid)
		{
			// Same procedure as format 1, except that the error sector is read as 16 blocks
			// instead of 15.
			Tracing.EnterMethod(rfid);

			// The damage flags are cleared first so that one good Read removes a failure reported
			// earlier.
			IdentDataDamaged = false;
			UserDataDamaged = false;
			FactoryDataDamaged = false;

			// read drive Id data
			Tracing.Debug("Reading sector 0");
			// The drive identification sector is read as 27 blocks from address 0. A failed
			// checksum sets IdentDataDamaged and leaves sector 0 absent.
			byte[] data = rfid.ReadMultipleBlocks(0x0000, 27);
			if (VerifyDataAndChecksum(data))
				StoreSector(0, data);
			else
				IdentDataDamaged = true;

			// read drive error data
			Tracing.Debug("Reading sector 1");
			// Format 3 reads one block more for the error sector than format 1. The extra data
			// carries the utilisation values that DecodeTo reads at 0x3C and 0x3D.
			data = rfid.ReadMultipleBlocks(0x0020, 16);
			// Error data has no damage flag. On a checksum failure, sector 1 simply stays absent.
			if (VerifyDataAndChecksum(data))
				StoreSector(1, data);

			// read user data
			Tracing.Debug("Reading sector 2");
			// The user sector is read at 0x40, the block address Write uses for the encoded image.
			data = rfid.ReadMultipleBlocks(0x0040, 15);
			if (VerifyDataAndChecksum(data))
				StoreSector(2, data);
			else
				UserDataDamaged = true;

			// read factory data
			Tracing.Debug("Reading sector 3");
			// The factory sector is read only. RestoreDefaultSettings copies it to sector 2 and
			// writes that, and nothing writes it back to block 0x60.
			data = rfid.ReadMultipleBlocks(0x0060, 15);
			if (VerifyDataAndChecksum(data))
				StoreSector(3, data);
			else
				FactoryDataDamaged = true;

			// After Read, each sector ID from 0 to 3 is present only if its checksum was valid.
			Tracing.LeaveMethod();
		}

		/// <summary>
		/// Encodes the parameter set to the format byte array 
		/// </summary>
		/// <param name="parameterSet">The parameter set</param>
		/// <returns>The byte array without padding bytes</returns>
		public override void EncodeFrom(ParameterSet parameterSet)
		{
			// Same 64-byte user image as format 1, with one extra field at 0x3A. The offsets must
			// equal the ones in DecodeTo below.
			byte[] data = new byte[64];
			parameterSet.ParameterSetName  .WriteValueBytes(data, 0x00); // 16 chars 
			// As in format 1, NewPin is stored in the PIN field, and DecodeTo fills both Pin and
			// NewPin from it.
			parameterSet.NewPin            .WriteValueBytes(data, 0x10); // 2 bytes, shared
			parameterSet.Speed1            .WriteValueBytes(data, 0x12); // 2 bytes, user
			parameterSet.Speed2            .WriteValueBytes(data, 0x14); // 2 bytes, user
			parameterSet.Speed3            .WriteValueBytes(data, 0x16); // 2 bytes, user
			parameterSet.Speed4            .WriteValueBytes(data, 0x18); // 2 bytes, user
			parameterSet.Speed5            .WriteValueBytes(data, 0x1A); // 2 bytes, user
			// The 4-byte time fields occupy 0x1C to 0x23. Shifting either one moves every field
			// after it.
			parameterSet.AccelerationTime  .WriteValueBytes(data, 0x1C); // 4 bytes, user
			parameterSet.DecelerationTime  .WriteValueBytes(data, 0x20); // 4 bytes, user
			parameterSet.MotorControlEco   .WriteValueBytes(data, 0x24); // 1 byte , user
			parameterSet.SwitchingFrequency.WriteValueBytes(data, 0x25); // 1 byte , user
			parameterSet.ReductionBrakeChopperThreshold    .WriteValueBytes(data, 0x26); // 1 byte , user
			parameterSet.FilterTimeOscillationDamping      .WriteValueBytes(data, 0x27); // 1 byte , user
			parameterSet.ImaxInMotorMode   .WriteValueBytes(data, 0x28); // 2 bytes, user
			parameterSet.SettingOfMotorOverload            .WriteValueBytes(data, 0x2A); // 2 bytes, user
			parameterSet.InitialValueMotorOverload         .WriteValueBytes(data, 0x2C); // 2 bytes, user
			parameterSet.ThresholdMotorBrake               .WriteValueBytes(data, 0x2E); // 2 bytes, user
			parameterSet.ValueBrakeResistor                .WriteValueBytes(data, 0x30); // 2 bytes, user
			parameterSet.RatedPowerBrakeResistor.WriteValueBytes(data, 0x32); // 2 bytes, user
			parameterSet.HeatCapacityBrakeResistor         .WriteValueBytes(data, 0x34); // 2 bytes, user
			parameterSet.VminBoost          .WriteValueBytes(data, 0x36); // 2 bytes, user
			// The last 2-byte field ends at 0x39, so DevicesMechanicallyCoupled fits in the first
			// reserved byte.
			parameterSet.OscillationDampingInfluence       .WriteValueBytes(data, 0x38); // 2 bytes, user

			// This byte replaces the first reserved 0xFF byte of format 1. Format 1 decoding does
			// not read 0x3A, so a format 1 reader ignores it.
			parameterSet.DevicesMechanicallyCoupled.WriteValueBytes(data, 0x3A); // 1 bytes, user
			
			// reserved
			data[0x3B] = 0xFF;

			// The CRC covers the first 60 bytes and is stored in the last 4 bytes, so a verify
			// over all 64 bytes gives zero.
			byte[] checksum = BitConverter.GetBytes(Checksum.GetCrcChecksum(data, 0, data.Length - 4));
			// This changes only the image in memory. Write must follow for the chip to change.
			checksum.CopyTo(data, data.Length - 4);
			// This replaces sector 2. The factory copy in sector 3 keeps its own separate array.
			StoreSector(2, data);
		}

		/// <summary>
		/// Decodes the tag´s data to the parameter set
		/// </summary>
		/// <param name="parameterSet">The parameter set</param>
		public override void DecodeTo(ParameterSet parameterSet)
		{
			/*
				Data structure description
				N0		0x1F	Header info drive SD-ID	
				AA		0x03	Material number				
				bb		0x07	Hardware version of drive	
				cc		0x09	Reserved					
				M		0x17	Motor name				
				G		0x27	Gearbox name				
				B		0x37	Brake name				
				Ss		0x4B	Serial number			
				rr		0x64	Reserved					
				r+		0x65	Gear ratio				
				r$		0x68	Motor revolution			
				BR		0x69	BR-resistor				
				Im		0x6A	Imax for motor mode			
				<<free>>		Free to use for future purpose	
				CR		0x7F	Checksum all data	
			 
				N1		0x1F	Header info drive error	
				e1		0x20	Error message 1			
				e2		0x24	Error message 2			
				e3		0x28	Error messages 3			
				e4		0x2C	Error messages 4			
				U1		0x30	Total power-on time drive in units fo 0,25 s per 10 Ms
				U3		0x34	Power-on time drive since last enable in ms	
				U5		0x38	Firmware version number range product. e.g. 23007088 0205 2100	
				ti		0x48	Product classification. e.g. "8200 vector"	
				k%		0x59	Max device utilization since last reading	
				kBR		0x5A	Max BR utilization since last reading	
				 		<<free>>		
				CR		0x7F	Checksum all data	
				N3		0x1F	Header info User-Data Setting 1	
				P		0x2F	Pin	
				S1		0x30	Speed 1					
				S2		0x32	Speed 2						
				S3		0x34	Speed 3					
				S4		0x36	Speed 4						
				S5		0x38	Speed 5						
				ta		0x3C	Acceleration time		
				te		0x40	Deceleration time		
				Eco		0x44	Eco Function			
				Sf		0x45	Switching frequency			
				uBr		0x46	Brake chopper reduction threshold			
				df		0x47	Filter Oscillation damping		
				Ig		0x48	Motor mode Imax			
				oC		0x4A	Motor overload setting (Curve)			
				oI		0x4C	Motor overload initial value			
				uM		0x4E	Threshold motor brake			
				uBw		0x50	Value brake resistor		
				Pw		0x52	Rated power brake resistor			
				Wcap		0x54	Heat capacity brake resistor			
				Ubst		0x56	Vmin boost			
				UBd		0x58	Oscillation damping influence			
				2 mech		0x5A	2 devices mechanically coupled	
				<<free>>		Free to use for future purpose			
				CR		0x7F	Checksum all data	
			 
				N2		0x1F	Header info User-Data Setting 2	
				 P		0x2F	Pin						
				 S1		0x30	Speed 1						
				 S2		0x32	Speed 2						
				 S3		0x34	Speed 3						
				 S4		0x36	Speed 4					
				 S5		0x38	Speed 5					
				 ta		0x3C	Acceleration time	
				 te		0x40	Deceleration time		
				 Eco		0x44	Eco					
				 Sf		0x45	Switching frequency	
				uBr		0x46	Brake chopper reduction threshold		
				df		0x47	Filter Oscillation damping		
				 Ig		0x48	Motor mode Imax	
				 oC		0x4A	Motor overload setting (Curve)		
				 oI		0x4C	Motor overload initial value			
				uM		0x4E	Threshold motor brake	
				uBw		0x50	Value brake resistor	
				 Pw		0x52	Rated power brake resistor	
				 Wcap		0x54	Heat capacity brake resistor	
				 Ubst		0x56	Vmin boost	
				UBd		0x58	Oscillation damping influence
				2 mech		0x5A	2 devices mechanically coupled	
				<<free>>		Free to use for future purpose	
				CR		0x7F	Checksum all data	
			*/

			byte[] data = GetSector(0);
			// Absent sectors are skipped, so their parameters keep whatever values they held
			// before this call.
			if (data != null)
			{
				// Identification offsets are the same as in format 1. Each is one byte past the
				// end address given in the table.
				parameterSet.MaterialNumber    .ReadAndStoreValueBytes(data, 0x04);
				parameterSet.HardwareVersion   .ReadAndStoreValueBytes(data, 0x08);
				parameterSet.Motor             .ReadAndStoreValueBytes(data, 0x18);
				parameterSet.Gearbox           .ReadAndStoreValueBytes(data, 0x28);
				parameterSet.Brake             .ReadAndStoreValueBytes(data, 0x3C);
				parameterSet.SerialNumber      .ReadAndStoreValueBytes(data, 0x4C);
				parameterSet.GearRatio         .ReadAndStoreValueBytes(data, 0x64);
				parameterSet.Rotation          .ReadAndStoreValueBytes(data, 0x68);
				parameterSet.BrResistor        .ReadAndStoreValueBytes(data, 0x69);
				parameterSet.MaxForImaxInMotorMode.ReadAndStoreValueBytes(data, 0x6A);
			}

			// Error sector offsets count from the start of the data read at block 0x20.
			data = GetSector(1);
			if (data != null)
			{
				parameterSet.Error1            .ReadAndStoreValueBytes(data, 0x00);
				parameterSet.Error2            .ReadAndStoreValueBytes(data, 0x04);
				parameterSet.Error3            .ReadAndStoreValueBytes(data, 0x08);
				parameterSet.Error4            .ReadAndStoreValueBytes(data, 0x0C);
				parameterSet.ElapsedHourMeter  .ReadAndStoreValueBytes(data, 0x10);
				parameterSet.PowerOnTimeMeter  .ReadAndStoreValueBytes(data, 0x14);
				parameterSet.FirmwareVersion   .ReadAndStoreValueBytes(data, 0x18);
				parameterSet.DeviceType        .ReadAndStoreValueBytes(data, 0x28);
				// These two 1-byte utilisation values exist only in format 3. They lie in the
				// extra block that Read fetches for this format.
				parameterSet.MaximumDeviceUtilisation.ReadAndStoreValueBytes(data, 0x3C);
				parameterSet.MaximumBrUtilisation.ReadAndStoreValueBytes(data, 0x3D);
			}

			// User-data offsets must stay equal to EncodeFrom, so a write followed by a read
			// returns the same values.
			data = GetSector(2);
			if (data != null)
			{					
				parameterSet.ParameterSetName  .ReadAndStoreValueBytes(data, 0x00);
				// Pin and NewPin both take the PIN stored on the chip. EncodeFrom later writes
				// NewPin back to the same field.
				parameterSet.Pin               .ReadAndStoreValueBytes(data, 0x10); //also fill Pin with the same value, because it will be written to the user copy during write	
				parameterSet.NewPin            .ReadAndStoreValueBytes(data, 0x10); // also fill NewPin with the same value
				parameterSet.Speed1            .ReadAndStoreValueBytes(data, 0x12);
				parameterSet.Speed2            .ReadAndStoreValueBytes(data, 0x14);
				parameterSet.Speed3            .ReadAndStoreValueBytes(data, 0x16);
				parameterSet.Speed4            .ReadAndStoreValueBytes(data, 0x18);
				parameterSet.Speed5            .ReadAndStoreValueBytes(data, 0x1A);
				parameterSet.AccelerationTime  .ReadAndStoreValueBytes(data, 0x1C);
				parameterSet.DecelerationTime  .ReadAndStoreValueBytes(data, 0x20);
				parameterSet.MotorControlEco   .ReadAndStoreValueBytes(data, 0x24);
				parameterSet.SwitchingFrequency.ReadAndStoreValueBytes(data, 0x25);
				parameterSet.ReductionBrakeChopperThreshold.ReadAndStoreValueBytes(data, 0x26);
				parameterSet.FilterTimeOscillationDamping  .ReadAndStoreValueBytes(data, 0x27);
				parameterSet.ImaxInMotorMode   .ReadAndStoreValueBytes(data, 0x28);
				parameterSet.SettingOfMotorOverload        .ReadAndStoreValueBytes(data, 0x2A);
				parameterSet.InitialValueMotorOverload     .ReadAndStoreValueBytes(data, 0x2C);
				parameterSet.ThresholdMotorBrake           .ReadAndStoreValueBytes(data, 0x2E);
				parameterSet.ValueBrakeResistor            .ReadAndStoreValueBytes(data, 0x30);
				parameterSet.RatedPowerBrakeResistor.ReadAndStoreValueBytes(data, 0x32);
				parameterSet.HeatCapacityBrakeResistor.ReadAndStoreValueBytes(data, 0x34);
				parameterSet.VminBoost         .ReadAndStoreValueBytes(data, 0x36);
				parameterSet.OscillationDampingInfluence.ReadAndStoreValueBytes(data, 0x38);
				// This field is the only difference from format 1 decoding of the user sector.
				parameterSet.DevicesMechanicallyCoupled.ReadAndStoreValueBytes(data, 0x3A);
			}
		}

		/// <summary>
		/// Writes a dump file with the specfied format
		/// </summary>
		/// <param name="fileStream">The file stream</param>
		/// <param name="parameterSet">The set of parameters</param>
		public static void WriteDumpFile(Stream fileStream, ParameterSet parameterSet)
		{
			// The one-byte padding stands for reserved bytes, and padding16 is 4 bytes of 0xFF
			// despite its name.
			byte[] padding = new byte[] { 0xFF };			
			byte[] padding16 = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };

			// part 0
			uint checksum = uint.MaxValue;
			// This identifier lets a reader choose the format 3 layout for the parts that follow.
			checksum = WriteDumpEntry(fileStream, BitConverter.GetBytes(3u), checksum); // identifier for the format 3
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.MaterialNumber), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.HardwareVersion), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Motor), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Gearbox), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Brake), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.SerialNumber), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.GearRatio), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Rotation), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.BrResistor), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.MaxForImaxInMotorMode), checksum);
			// The part checksum is written and then also fed into the CRC. Only the written value
			// matters, because the next part restarts the CRC.
			checksum = WriteDumpEntry(fileStream, BitConverter.GetBytes(checksum), checksum);

			// Four passes add 16 bytes of 0xFF after the identification checksum.
			for (int i = 0; i < 4; ++i)
			{
				checksum = WriteDumpEntry(fileStream, padding16, checksum);
			}

			// part 1
			checksum = uint.MaxValue;
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Error1), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Error2), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Error3), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Error4), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.ElapsedHourMeter), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.PowerOnTimeMeter), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.FirmwareVersion), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.DeviceType), checksum);
			// The utilisation values are dumped only in format 3, in the same order as DecodeTo
			// reads them.
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.MaximumDeviceUtilisation), checksum);
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.MaximumBrUtilisation), checksum);
			// Two 0xFF bytes follow the utilisation values before the part checksum.
			checksum = WriteDumpEntry(fileStream, padding, checksum);
			checksum = WriteDumpEntry(fileStream, padding, checksum);
			checksum = WriteDumpEntry(fileStream, BitConverter.GetBytes(checksum), checksum);

			// This part is padded with 15 passes (60 bytes), compared with 16 in format 1.
			for (int i = 0; i < 15; ++i)
			{
				checksum = WriteDumpEntry(fileStream, padding16, checksum);
			}

			//Part 2 and 3 are parameter sets, data written an extra time for user and factory value settings
			//Part 2 is user, on reading this part the "Pin" entry will be overriden by the "NewPin" entry
			//Part 3 is factory, only the "NewPin" entry will be read as "Pin"
			for (int part = 0; part < 2; ++part)
			{
				// Each parameter-set part restarts its CRC so that it can be verified on its own.
				checksum = uint.MaxValue;
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.ParameterSetName), checksum);
				// Pin is written in the PIN position of both parts. A reader replaces it with
				// NewPin for the user part.
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Pin), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Speed1), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Speed2), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Speed3), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Speed4), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.Speed5), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.AccelerationTime), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.DecelerationTime), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.MotorControlEco), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.SwitchingFrequency), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.ReductionBrakeChopperThreshold), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.FilterTimeOscillationDamping), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.ImaxInMotorMode), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.SettingOfMotorOverload), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.InitialValueMotorOverload), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.ThresholdMotorBrake), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.ValueBrakeResistor), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.RatedPowerBrakeResistor), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.HeatCapacityBrakeResistor), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.VminBoost), checksum);
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.OscillationDampingInfluence), checksum);
				// DevicesMechanicallyCoupled sits at 0x3A, in the same position as EncodeFrom. The
				// single padding byte that follows stands for reserved byte 0x3B.
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.DevicesMechanicallyCoupled), checksum);
				checksum = WriteDumpEntry(fileStream, padding , checksum);
				// The part checksum follows the reserved byte and is chained into the CRC like the
				// other part checksums.
				checksum = WriteDumpEntry(fileStream, BitConverter.GetBytes(checksum), checksum);

				// Sixteen passes add 64 bytes of 0xFF after each parameter-set part.
				for (int i = 0; i < 16; ++i)
				{
					checksum = WriteDumpEntry(fileStream, padding16, checksum);
				}
			}
		}
	}
}
