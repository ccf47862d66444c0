/*
 * Models an ApplicationVariable element whose data are all XML attributes. Text values are
 * returned exactly as stored, while Index, SubIndex and IsCode are converted on every get and set.
 * When one of those three attributes is absent, it reads as 0 or false instead of throwing.
 */
using System;

namespace DorsaVo
{
	/// <summary>
	/// Application variable
	/// </summary>
	public class LXDApplicationVariable : LXDElement
	{
		public const string LXD_APPLICATIONVARIABLE		= "ApplicationVariable";
		public const string LXD_DATATYPE				= "DataType";
		public const string LXD_NAME					= "Name";
		public const string LXD_INDEX					= "Index";
		public const string LXD_SUBINDEX				= "SubIndex";
		public const string LXD_ISCODE					= "IsCode";
		public const string LXD_INITIALIZINGVALUE		= "InitializingValue";

		public LXDApplicationVariable(LXDElement parentLXDElement) : base(parentLXDElement)
  		{
			_elementName = LXD_APPLICATIONVARIABLE;
		}

		public string DataType
		{
			get
			{
				return _attributes[LXD_DATATYPE];
			}
			set
			{
				if(_attributes[LXD_DATATYPE]==null)
				{
					_attributes.Add( LXD_DATATYPE, value );
				}
				else
				{
					_attributes[LXD_DATATYPE] = value;
				}
			}
		}

		public string Name
		{
			get
			{
				return _attributes[LXD_NAME];
			}
			set
			{
				if(_attributes[LXD_NAME]==null)
				{
					_attributes.Add( LXD_NAME, value );
				}
				else
				{
					_attributes[LXD_NAME] = value;
				}
			}
		}

		/// <summary>
		/// Parsed as UInt32 with LXD.NUMERICFORMATPROVIDER on every read. Malformed or negative
		/// text throws rather than falling back to 0.
		/// </summary>
		public uint Index
		{
			get
			{
				if(_attributes[LXD_INDEX] == null)
				{
					return 0;
				}
				else
				{
					return UInt32.Parse(_attributes[LXD_INDEX],LXD.NUMERICFORMATPROVIDER);
				}
			}
			set
			{
				if(_attributes[LXD_INDEX]==null)
				{
					_attributes.Add( LXD_INDEX, value.ToString(LXD.NUMERICFORMATPROVIDER) );
				}
				else
				{
					_attributes[LXD_INDEX] = value.ToString(LXD.NUMERICFORMATPROVIDER);
				}
			}
		}

		/// <summary>
		/// Limited to byte range. Stored text such as "256" makes Byte.Parse throw an
		/// OverflowException on read.
		/// </summary>
		public byte SubIndex
		{
			get
			{
				if(_attributes[LXD_SUBINDEX] == null)
				{
					return 0;
				}
				else
				{
					return Byte.Parse(_attributes[LXD_SUBINDEX],LXD.NUMERICFORMATPROVIDER);
				}
			}
			set
			{
				if(_attributes[LXD_SUBINDEX]==null)
				{
					_attributes.Add( LXD_SUBINDEX, value.ToString(LXD.NUMERICFORMATPROVIDER) );
				}
				else
				{
					_attributes[LXD_SUBINDEX] = value.ToString(LXD.NUMERICFORMATPROVIDER);
				}
			}
		}

		/// <summary>
		/// Written in lower case as "true" or "false". Boolean.Parse ignores case, so the value
		/// round-trips, but text such as "1" throws a FormatException on read.
		/// </summary>
		public bool IsCode
		{
			get
			{
				if(_attributes[LXD_ISCODE] == null)
				{
					return false;
				}
				else
				{
					return bool.Parse(_attributes[LXD_ISCODE]);
				}
			}
			set
			{
				if(_attributes[LXD_ISCODE]==null)
				{
					_attributes.Add( LXD_ISCODE, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
				}
				else
				{
					_attributes[LXD_ISCODE] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
				}
			}
		}

		/// <summary>
		/// Kept as free text with no conversion, regardless of DataType.
		/// </summary>
		public string InitializingValue
		{
			get
			{
				return _attributes[LXD_INITIALIZINGVALUE];
			}
			set
			{
				if(_attributes[LXD_INITIALIZINGVALUE]==null)
				{
					_attributes.Add(LXD_INITIALIZINGVALUE, value);
				}
				else
				{
					_attributes[LXD_INITIALIZINGVALUE] = value;
				}
			}
		}
	}
}
