using System;
using System.Globalization;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
	/// <summary>
	/// A value of a parameter record (a record data reference of the GSDML description): where it sits and what type it
	/// has, as ValueRef gives it, and the values the description allows for it, read in its data type. Written from its
	/// callers, the record data editor, its tree nodes and tooltips.
	/// </summary>
	class DataRef : ValueRef
	{
		internal DataRef (RecordDataRefT recordDataRef) : base (recordDataRef)
		{
			TypeCode typeCode = this.TypeCode;
			this.AllowedValues = ValueList<IConvertible>.Create (recordDataRef.AllowedValues,
				txt => (IConvertible)Convert.ChangeType (txt, typeCode, CultureInfo.InvariantCulture));
		}

		/// <summary>The allowed values and ranges; empty where the description allows any value of the type.</summary>
		internal ValueList<IConvertible> AllowedValues { get; private set; }

		internal static DataRef Create (RecordDataRefT recordDataRef)
		{
			return new DataRef (recordDataRef);
		}
	}
}
