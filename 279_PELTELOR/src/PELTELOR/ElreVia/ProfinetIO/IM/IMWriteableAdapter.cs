using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.IM
{
	/// <summary>
	/// The writable I&amp;M values of a device as the I&amp;M form edits them (written from the form and the I&amp;M data
	/// dialog): function and location tag (I&amp;M1), date (I&amp;M2) and descriptor (I&amp;M3). A value can be changed only
	/// where the device has that record; a change marks its record for writing.
	/// </summary>
	internal class IMWriteableAdapter
	{
		private readonly IM1 im1;
		private readonly IM2 im2;
		private readonly IM3 im3;
		private string function;
		private string location;
		private string date;
		private string description;

		internal IMWriteableAdapter(IM1 im1, IM2 im2, IM3 im3)
		{
			this.im1 = im1;
			this.im2 = im2;
			this.im3 = im3;
			this.function = im1 != null ? im1.IM_Tag_Function.Trim() : string.Empty;
			this.location = im1 != null ? im1.IM_Tag_Location.Trim() : string.Empty;
			this.date = im2 != null ? im2.IM_Date.Trim() : string.Empty;
			this.description = im3 != null ? im3.IM_Descriptor.Trim() : string.Empty;
		}

		internal bool IM1_Updated { get; private set; }

		internal bool IM2_Updated { get; private set; }

		internal bool IM3_Updated { get; private set; }

		internal string Function
		{
			get { return function; }
			set { if (value != function) { function = value; IM1_Updated = true; } }
		}

		internal string Location
		{
			get { return location; }
			set { if (value != location) { location = value; IM1_Updated = true; } }
		}

		internal string Date
		{
			get { return date; }
			set { if (value != date) { date = value; IM2_Updated = true; } }
		}

		internal string Description
		{
			get { return description; }
			set { if (value != description) { description = value; IM3_Updated = true; } }
		}

		/// <summary>Whether the device has the record that holds this value.</summary>
		internal bool CanUpdate(IMProperty property)
		{
			switch (property)
			{
				case IMProperty.Function:
				case IMProperty.Location:
					return im1 != null;
				case IMProperty.Date:
					return im2 != null;
				case IMProperty.Description:
					return im3 != null;
				default:
					return false;
			}
		}

		/// <summary>Whether the record that holds this value has been changed.</summary>
		internal bool IsUpdated(IMProperty property)
		{
			switch (property)
			{
				case IMProperty.Function:
				case IMProperty.Location:
					return IM1_Updated;
				case IMProperty.Date:
					return IM2_Updated;
				case IMProperty.Description:
					return IM3_Updated;
				default:
					return false;
			}
		}
	}
}
