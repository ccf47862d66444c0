using System;
using System.IO;
using Lanrovel.Adapters.Communication.Rfid.Contracts;

namespace Lanrovel.SmartMotor.Model
{
	/// <summary>
	/// Implementation of the SD Data set format 1
	/// </summary>
	public class DataSetFormat1 : DataSet
	{
		/// <summary>
		/// Creates a new DataSet instance
		/// </summary>
		public  DataSetFormat1()
			: base(1)
		{
		}

		/// <summary>
		/// Reads all unprotected sectors
		/// </summary>
		/// <param name="rfid">The rfid</param>
		public override void Read(IRfidMouseServices rfid)
		{
			// Each call re-reads all four sectors. Sectors that fail verification are not removed,
			// so a sector stored by an earlier Read stays in place.
			Tracing.EnterMethod(rfid);

			// The damage flags are reset first so that a failure from a previous Read does not
			// persist after a good one.
			IdentDataDamaged = false;
			UserDataDamaged = false;
			FactoryDataDamaged = false;

			// read drive Id data
			Tracing.Debug("Reading sector 0");
			// Sector addresses are 0x20 blocks apart: 0x0000, 0x0020, 0x0040 and 0x0060. The block
			// counts differ per sector and must match the layout on the chip, otherwise the
			// trailing checksum is not at the end of the returned data.
			byte[] data = rfid.ReadMultipleBlocks(0x0000, 27);
			if (VerifyDataAndChecksum(data))
				StoreSector(0, data);
			else
				IdentDataDamaged = true;

			// read drive error data
			Tracing.Debug("Reading sector 1");
			// Error data has no damage flag. A bad checksum here only leaves sector 1 absent, so
			// DecodeTo skips the error fields.
			data = rfid.ReadMultipleBlocks(0x0020, 15);
			if (VerifyDataAndChecksum(data))
				StoreSector(1, data);

			// read user data
			Tracing.Debug("Reading sector 2");
			// The user sector is read at block 0x40, the address Write uses, so a written image
			// can be read back and verified.
			data = rfid.ReadMultipleBlocks(0x0040, 15);
			if (VerifyDataAndChecksum(data))
				StoreSector(2, data);
			else
				UserDataDamaged = true;

			// read factory data
			Tracing.Debug("Reading sector 3");
			// If this check fails, sector 3 is absent and RestoreDefaultSettings cannot be used
			// until a later Read succeeds.
			data = rfid.ReadMultipleBlocks(0x0060, 15);
			if (VerifyDataAndChecksum(data))
				StoreSector(3, data);
			else
				FactoryDataDamaged = true;

			// Sector IDs stored here must stay 0 to 3, because DecodeTo, Write and
			// RestoreDefaultSettings look them up by these numbers.
			Tracing.LeaveMethod();
		}

		/// <summary>
		/// Encodes the parameter set to the format byte array 
		/// </summary>
		/// <param name="parameterSet">The parameter set</param>
		/// <returns>The byte array without padding bytes</returns>
		public override void EncodeFrom(ParameterSet parameterSet)
		{
			/*
			If you need to add some more datasets, this table represents the data set  1 memory structure. 
				Sec.	Adress	SD		U1		U2		SD ID
				N0		0x1F	HC		RS		RS		Header data Drive-ID
				 Pin	0x0F				W		shared (W = user/admin)
				S1		0x10						Speed 1
				S2		0x11						Speed 2
				S3		0x12						Speed 3
				S4		0x13						Speed 4
				S5		0x14						Speed 5
				ta		0x1C						Acceleration time
				te		0x20						Deceleration time
				Eco		0x24						EM-Control - Economy
				Sf		0x25						Switching frequency
				uBr		0x26						Brake chopper reduction threshold
				df		0x27						Filter Oscillation damping
				Ig		0x28						Motor mode Imax			 
				oC		0x2A						Motor overload setting (Curve)
				oI		0x2C						Motor overload initial value
				        Reserved
				  		0x2F	CR				End of data set check sum
			*/

			byte[] data = new byte[64];
			// The offsets in this method must equal those in DecodeTo, because a sector written
			// here is read back by the same offsets. The buffer is 64 bytes: fields occupy 0x00 to
			// 0x39 and the checksum takes the last 4 bytes (0x3C to 0x3F).
			parameterSet.ParameterSetName .WriteValueBytes(data, 0); // 16 chars 
			// NewPin, not Pin, is stored in the PIN field. DecodeTo loads this one field into both
			// Pin and NewPin, so a changed PIN takes effect on the next write.
			parameterSet.NewPin           .WriteValueBytes(data, 16);// 2 bytes, shared
			parameterSet.Speed1           .WriteValueBytes(data, 18);// 2 bytes, user
			parameterSet.Speed2           .WriteValueBytes(data, 20);// 2 bytes, user
			parameterSet.Speed3           .WriteValueBytes(data, 22);// 2 bytes, user
			parameterSet.Speed4           .WriteValueBytes(data, 24);// 2 bytes, user
			parameterSet.Speed5           .WriteValueBytes(data, 26);// 2 bytes, user
			// The acceleration and deceleration times take 4 bytes each (0x1C and 0x20). That is
			// why MotorControlEco starts at 0x24 and not right after a 2-byte field.
			parameterSet.AccelerationTime .WriteValueBytes(data, 28);// 4 bytes, user
			parameterSet.DecelerationTime .WriteValueBytes(data, 32);// 4 bytes, user
			// Four 1-byte fields follow at 0x24 to 0x27, so ImaxInMotorMode at 40 (0x28) returns
			// to 2-byte alignment.
			parameterSet.MotorControlEco  .WriteValueBytes(data, 36);// 1 byte , user
			parameterSet.SwitchingFrequency.WriteValueBytes(data, 37);// 1 byte , user
			parameterSet.ReductionBrakeChopperThreshold   .WriteValueBytes(data, 38); // 1 byte , user
			parameterSet.FilterTimeOscillationDamping     .WriteValueBytes(data, 39); // 1 byte , user
			parameterSet.ImaxInMotorMode  .WriteValueBytes(data, 40);// 2 bytes, user
			parameterSet.SettingOfMotorOverload           .WriteValueBytes(data, 42); // 2 bytes, user
			parameterSet.InitialValueMotorOverload        .WriteValueBytes(data, 44); // 2 bytes, user
			parameterSet.ThresholdMotorBrake              .WriteValueBytes(data, 46); // 2 bytes, user
			parameterSet.ValueBrakeResistor               .WriteValueBytes(data, 48); // 2 bytes, user
			parameterSet.RatedPowerBrakeResistor.WriteValueBytes(data, 50); // 2 bytes, user
			parameterSet.HeatCapacityBrakeResistor.WriteValueBytes(data, 52); // 2 bytes, user
			parameterSet.VminBoost     .WriteValueBytes(data, 54); // 2 bytes, user
			// The last parameter ends at 0x39. The bytes from 0x3A up to the checksum are not
			// parameters in this format.
			parameterSet.OscillationDampingInfluence.WriteValueBytes(data, 56); // 2 bytes, user
			
			// reserved
			data[0x3A] = 0xFF;
			// The reserved bytes 0x3A and 0x3B are set to 0xFF explicitly, because the new array
			// holds zeros. They are part of the CRC, so their value changes the checksum.
			data[0x3B] = 0xFF;

			// The CRC covers bytes 0 to 59 (64 - 4). It is stored in the last 4 bytes in
			// BitConverter's platform byte order, so VerifyDataAndChecksum over all 64 bytes gives
			// zero on the next Read.
			byte[] checksum = BitConverter.GetBytes(Checksum.GetCrcChecksum(data, 0, data.Length - 4));
			// Only the encoded image in memory is replaced. Nothing reaches the chip until Write
			// is called.
			checksum.CopyTo(data, data.Length - 4);
			// This replaces any sector 2 read from the chip and clears nothing else. Sectors 0, 1
			// and 3 keep whatever Read stored.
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
				ti		0x48	Product classification. e.g. "8200 vector"	Do not care about it since its valid for both formats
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
				<<free>>		Free to use for future purpose			Do not care about it since its valid for both formats 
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
				<<free>>		Free to use for future purpose	Do not care about it since its valid for both formats 
				CR		0x7F	Checksum all data	
			*/

			byte[] data = GetSector(0);
			// Each sector is decoded only if it passed verification on Read. When a sector is
			// absent, the matching parameters keep their previous values instead of being cleared.
			if (data != null)
			{
				// These offsets are one past the table addresses above. The table gives the end of
				// the previous field, and each value starts on the next byte: 0x03 becomes 0x04
				// and 0x07 becomes 0x08.
				parameterSet.MaterialNumber    .ReadAndStoreValueBytes(data, 0x04);
				parameterSet.HardwareVersion   .ReadAndStoreValueBytes(data, 0x08);
				parameterSet.Motor             .ReadAndStoreValueBytes(data, 0x18);
				parameterSet.Gearbox           .ReadAndStoreValueBytes(data, 0x28);
				parameterSet.Brake             .ReadAndStoreValueBytes(data, 0x3C);
				parameterSet.SerialNumber      .ReadAndStoreValueBytes(data, 0x4C);
				// GearRatio occupies 0x64 to 0x67, so the 1-byte fields Rotation (0x68) and
				// BrResistor (0x69) follow directly.
				parameterSet.GearRatio         .ReadAndStoreValueBytes(data, 0x64);
				parameterSet.Rotation          .ReadAndStoreValueBytes(data, 0x68);
				parameterSet.BrResistor        .ReadAndStoreValueBytes(data, 0x69);
				parameterSet.MaxForImaxInMotorMode .ReadAndStoreValueBytes(data, 0x6A);
			}

			data = GetSector(1);
			if (data != null)
			{
				// Error offsets are relative to the start of the sector read at block 0x20. They
				// are not the header-relative addresses in the table, so 0x20 in the table is 0x00
				// here.
				parameterSet.Error1            .ReadAndStoreValueBytes(data, 0x00);
				parameterSet.Error2            .ReadAndStoreValueBytes(data, 0x04);
				parameterSet.Error3            .ReadAndStoreValueBytes(data, 0x08);
				parameterSet.Error4            .ReadAndStoreValueBytes(data, 0x0C);
				parameterSet.ElapsedHourMeter  .ReadAndStoreValueBytes(data, 0x10);
				parameterSet.PowerOnTimeMeter  .ReadAndStoreValueBytes(data, 0x14);
				parameterSet.FirmwareVersion   .ReadAndStoreValueBytes(data, 0x18);
				// Format 1 stops after DeviceType. The utilisation fields at the end of this
				// sector are decoded only in format 3.
				parameterSet.DeviceType        .ReadAndStoreValueBytes(data, 0x28);
			}

			data = GetSector(2);
			if (data != null)
			{

				// User sector offsets here must stay identical to EncodeFrom, otherwise a
				// read-modify-write cycle would move values between fields.
				parameterSet.ParameterSetName  .ReadAndStoreValueBytes(data, 0x00);
				// Pin and NewPin are filled from the same stored field, so the dump and the next
				// EncodeFrom start from the PIN currently on the chip.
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
			}
		}

		/// <summary>
		/// Writes a dump file with the specfied format
		/// </summary>
		/// <param name="fileStream">The file stream</param>
		/// <param name="parameterSet">The set of parameters</param>
		public static void WriteDumpFile(Stream fileStream, ParameterSet parameterSet)
		{
			// The one-byte padding fills the two reserved bytes of the user and factory parts.
			byte[] padding = new byte[] { 0xFF };			
			// Despite its name, padding16 holds 4 bytes of 0xFF. Each loop pass therefore adds 4
			// bytes: 4 passes add 16 bytes and 16 passes add 64.
			byte[] padding16 = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };

			// part 0
			uint checksum = uint.MaxValue;
			// The first 4 bytes name the layout, so a reader can tell a format 1 dump from a
			// format 3 dump before parsing further.
			checksum = WriteDumpEntry(fileStream, BitConverter.GetBytes(1u), checksum); // identifier for the format 1
			// Identification values are written in sector order: the format identifier, then
			// MaterialNumber through MaxForImaxInMotorMode.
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
			// The part checksum is written at this point and then fed back into the CRC. The
			// padding after it continues that CRC, but the result is discarded when the next part
			// resets it.
			checksum = WriteDumpEntry(fileStream, BitConverter.GetBytes(checksum), checksum);

			// The 0xFF fill follows the part checksum. Any change to the entries above also shifts
			// where this fill starts.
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
			// Format 1 error data ends at DeviceType, matching DecodeTo. The utilisation values
			// are not dumped in this format.
			checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.DeviceType), checksum);
			// The checksum is taken after DeviceType, with no reserved bytes before it.
			checksum = WriteDumpEntry(fileStream, BitConverter.GetBytes(checksum), checksum);

			// Sixteen passes add 64 bytes of 0xFF after the error checksum.
			for (int i = 0; i < 16; ++i)
			{
				checksum = WriteDumpEntry(fileStream, padding16, checksum);
			}

			//Part 2 and 3 are parameter sets, data written an extra time for user and factory value settings
			//Part 2 is user, on reading this part the "Pin" entry will be overriden by the "NewPin" entry
			//Part 3 is factory, only the "NewPin" entry will be read as "Pin"
			for (int part = 0; part < 2; ++part)
			{
				// Each parameter-set part restarts its CRC, so the user and factory parts carry
				// identical checksums.
				checksum = uint.MaxValue;
				checksum = WriteDumpEntry(fileStream, parameterSet.GetParameter(ParameterId.ParameterSetName), checksum);
				// Pin, not NewPin, is written in the PIN position of both parts. As the comment
				// above says, a reader replaces it with NewPin for the user part.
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
				// These two bytes stand for the reserved bytes 0x3A and 0x3B of the user sector
				// and are written as 0xFF, as in EncodeFrom.
				checksum = WriteDumpEntry(fileStream, padding, checksum);
				checksum = WriteDumpEntry(fileStream, padding, checksum);
				// The part checksum follows the two reserved bytes and is included in the running
				// CRC, as in parts 0 and 1.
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
