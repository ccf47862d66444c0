/*
 * Holds the attribute block of an IPC element as four independent string attributes, with no child
 * elements. Each getter returns null while its attribute is absent. Each setter adds the attribute
 * on first assignment and overwrites it afterwards.
 */
namespace DorsaVo
{
	/// <summary>
	/// Summary description for LXDIpcAttributes.
	/// </summary>
	public class LXDIpcAttributes : LXDElement
	{
		public const string LXD_IPCATTRIBUTES = "IpcAttributes";
		public const string LXD_OSCILLOSCOPEACCESS = "OscilloscopeAccess";
		public const string LXD_MAPPINGRX = "MappingRx";
		public const string LXD_MAPPINGTX = "MappingTx";
		public const string LXD_OVERWRITTEN = "ParameterOverwritten";

		#region constructor

		public LXDIpcAttributes(LXDElement parentLXDElement) 
			: base(parentLXDElement)
		{
			_elementName = LXD_IPCATTRIBUTES;
		}

		#endregion

		#region public properties

		/// <summary>
		/// Values are stored and returned exactly as given, without parsing, so interpreting them
		/// is left to the caller.
		/// </summary>
		public string OscilloscopeAccess
		{ get
			{
				return _attributes[LXD_OSCILLOSCOPEACCESS];
			}
			set
			{
				if(_attributes[LXD_OSCILLOSCOPEACCESS] == null)
				{
					_attributes.Add(LXD_OSCILLOSCOPEACCESS, value);
				}
				else
				{
					_attributes[LXD_OSCILLOSCOPEACCESS] = value;
				}
			}
		}

		public string MappingRx
		{ get
			{
				return _attributes[LXD_MAPPINGRX];
			}
			set
			{
				if(_attributes[LXD_MAPPINGRX] == null)
				{
					_attributes.Add(LXD_MAPPINGRX, value);
				}
				else
				{
					_attributes[LXD_MAPPINGRX] = value;
				}
			}
		}

		public string MappingTx
		{ get
			{
				return _attributes[LXD_MAPPINGTX];
			}
			set
			{
				if(_attributes[LXD_MAPPINGTX] == null)
				{
					_attributes.Add(LXD_MAPPINGTX, value);
				}
				else
				{
					_attributes[LXD_MAPPINGTX] = value;
				}
			}
		}

		/// <summary>
		/// As with the other three properties, nothing checks the value's form; any string,
		/// including one that is not a flag, is accepted.
		/// </summary>
		public string ParameterOverwritten
		{ get
			{
				return _attributes[LXD_OVERWRITTEN];
			}
			set
			{
				if(_attributes[LXD_OVERWRITTEN] == null)
				{
					_attributes.Add(LXD_OVERWRITTEN, value);
				}
				else
				{
					_attributes[LXD_OVERWRITTEN] = value;
				}
			}
		}

		#endregion
	}
}
