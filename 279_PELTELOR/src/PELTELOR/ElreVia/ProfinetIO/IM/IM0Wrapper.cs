using System.Globalization;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.IM
{
	/// <summary>The rows of the I&amp;M form: the read-only I&amp;M0 values, then the writable I&amp;M1 to I&amp;M3 ones.</summary>
	internal enum IMProperty
	{
		VendorID,
		OrderID,
		SerialNumber,
		HardwareRevision,
		SoftwareRevision,
		Profile,
		IMVersion,
		Location,
		Function,
		Date,
		Description
	}

	/// <summary>
	/// The I&amp;M0 record of a device as the I&amp;M form shows it (written from the form and the I&amp;M data dialog): the
	/// vendor and profile IDs in hex, the software revision with its prefix (V1.2.3), the I&amp;M version as major.minor.
	/// </summary>
	internal class IM0Wrapper
	{
		internal IM0Wrapper(IM0 im0)
		{
			this.Im0 = im0;
		}

		internal IM0 Im0 { get; private set; }

		internal string VendorID
		{
			get { return string.Format(CultureInfo.InvariantCulture, "0x{0:X4}", (Im0.VendorIDHigh << 8) | Im0.VendorIDLow); }
		}

		internal string OrderID
		{
			get { return Im0.OrderID != null ? Im0.OrderID.Trim() : string.Empty; }
		}

		internal string IM_Serial_Number
		{
			get { return Im0.IM_Serial_Number != null ? Im0.IM_Serial_Number.Trim() : string.Empty; }
		}

		internal string IM_Hardware_Revision
		{
			get { return Im0.IM_Hardware_Revision.ToString(CultureInfo.InvariantCulture); }
		}

		internal string IM_Software_Revision
		{
			get
			{
				IM_Software_Revision sw = Im0.IM_Software_Revision;
				return sw == null ? string.Empty : string.Format(CultureInfo.InvariantCulture, "{0}{1}.{2}.{3}",
					sw.SWRevisionPrefix, sw.IM_SWRevision_Functional_Enhancement, sw.IM_SWRevision_Bug_Fix, sw.IM_SWRevision_Internal_Change);
			}
		}

		internal string IM_Profile
		{
			get { return string.Format(CultureInfo.InvariantCulture, "0x{0:X4}", Im0.IM_Profile_ID); }
		}

		internal string IM_Version
		{
			get
			{
				IM_Version version = Im0.IM_Version;
				return version == null ? string.Empty : string.Format(CultureInfo.InvariantCulture, "{0}.{1}", version.IM_Version_Major, version.IM_Version_Minor);
			}
		}
	}
}
