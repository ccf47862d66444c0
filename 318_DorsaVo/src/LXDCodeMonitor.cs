			/*
			 * Wraps a code monitor element whose settings live entirely in its attribute
			 * collection, with each property reading or writing one attribute. Numeric properties
			 * parse and format through LXD.NUMERICFORMATPROVIDER on both sides, so a value written
			 * by a setter reads back through the matching getter.
			 */
			using System;

namespace DorsaVo
{
	public class LXDCodeMonitor : LXDElement
	{
		public const string LXD_CODEMONITOR = "CodeMonitor";
		public const string LXD_DISPLAYTYPE = "DisplayType";
		public const string LXD_INSTRUMENTTYPE = "InstrumentType";
		public const string LXD_LOWERLIMIT = "LowerLimit";
		public const string LXD_NUMBER = "Number";
		public const string LXD_SUBCODE = "SubCode";
		public const string LXD_TIMEBASE = "TimeBase";
		public const string LXD_UPPERLIMIT = "UpperLimit";

		/// <summary>
		/// These are string constants for attribute values; the DisplayType and InstrumentType
		/// properties store any string and do not check it against them.
		/// </summary>
		public const string LXD_LOG = "log";
		public const string LXD_BARGRAPH = "bargraph";
		public const string LXD_TEXT = "text";
		public const string LXD_POINTER = "pointer";

		public const string LXD_ACTUAL = "actual";
		public const string LXD_MIN = "min";
		public const string LXD_MAX = "max";

		public LXDCodeMonitor (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_CODEMONITOR;
		}

		//////////////////////////////////////////////////////////////////////////////
		// Public gettter/setter                                                    //
		//////////////////////////////////////////////////////////////////////////////
		public int Number
		{
			get {
				// Int32.Parse throws ArgumentNullException when the attribute is absent, so Number
				// must be set or loaded before it is read.
				return Int32.Parse (_attributes[LXD_NUMBER], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				// The indexer yields null for a missing attribute, so the first assignment adds
				// the key and later ones overwrite it.
				if (_attributes[LXD_NUMBER] == null)
					_attributes.Add (LXD_NUMBER, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_NUMBER] = value.ToString (LXD.NUMERICFORMATPROVIDER);
			}
		}

		public string DisplayType
		{
			get {
				// Returns null when the attribute is absent, and no parsing takes place.
				return _attributes[LXD_DISPLAYTYPE];
			}
			set {
				if (_attributes[LXD_DISPLAYTYPE] == null)
					_attributes.Add (LXD_DISPLAYTYPE, value);
				else
					_attributes[LXD_DISPLAYTYPE] = value;
			}
		}

		public string InstrumentType
		{
			get {
				return _attributes[LXD_INSTRUMENTTYPE];
			}
			set {
				if (_attributes[LXD_INSTRUMENTTYPE] == null)
					_attributes.Add (LXD_INSTRUMENTTYPE, value);
				else
					_attributes[LXD_INSTRUMENTTYPE] = value;
			}
		}

		public double LowerLimit
		{
			get {
				// Reading a limit that was never set throws, as with the integer properties.
				return Double.Parse (_attributes[LXD_LOWERLIMIT], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				// Each limit is stored separately, and LowerLimit is never compared with
				// UpperLimit.
				if (_attributes[LXD_LOWERLIMIT] == null)
					_attributes.Add (LXD_LOWERLIMIT, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_LOWERLIMIT] = value.ToString (LXD.NUMERICFORMATPROVIDER);
			}
		}

		public int SubCode
		{
			get {
				return Int32.Parse (_attributes[LXD_SUBCODE], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				if (_attributes[LXD_SUBCODE] == null)
					_attributes.Add (LXD_SUBCODE, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_SUBCODE] = value.ToString (LXD.NUMERICFORMATPROVIDER);
			}
		}

		public int TimeBase
		{
			get {
				return Int32.Parse (_attributes[LXD_TIMEBASE], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				if (_attributes[LXD_TIMEBASE] == null)
					_attributes.Add (LXD_TIMEBASE, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_TIMEBASE] = value.ToString (LXD.NUMERICFORMATPROVIDER);
			}
		}

		public double UpperLimit
		{
			get {
				return Double.Parse (_attributes[LXD_UPPERLIMIT], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				if (_attributes[LXD_UPPERLIMIT] == null)
					_attributes.Add (LXD_UPPERLIMIT, value.ToString (LXD.NUMERICFORMATPROVIDER));
				else
					_attributes[LXD_UPPERLIMIT] = value.ToString (LXD.NUMERICFORMATPROVIDER);
			}
		}
		
		//
		//////////////////////////////////////////////////////////////////////////////
	}
}
