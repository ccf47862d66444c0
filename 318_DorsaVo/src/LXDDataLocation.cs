namespace DorsaVo
{
	/// <summary>
	/// Summary description for LXDDataLocation.
	/// </summary>
	public class LXDDataLocation : LXDElement
	{
		public const string LXD_DATALOCATION = "DataLocation";
		public const string LXD_AREA = "Area";
		public const string LXD_BASEOFFSET = "BaseOffset";
		public const string LXD_VARIABLEOFFSET = "VariableOffset";

		#region constructor

		/// <summary>
		/// Has no IsAllowedChildType or CreateChild override, so any child handling is left to the
		/// base class.
		/// </summary>
		public LXDDataLocation(LXDElement parentLXDElement) 
			: base(parentLXDElement)
		{
			_elementName = LXD_DATALOCATION;
		}


		#endregion

		#region public properties
		/// <summary>
		/// The first write adds the attribute and later writes replace it.
		/// </summary>
		public string Area
		{ get
			{
				return _attributes[LXD_AREA];
			}
			set
			{
				if(_attributes[LXD_AREA] == null)
				{
					_attributes.Add(LXD_AREA, value);
				}
				else
				{
					_attributes[LXD_AREA] = value;
				}
			}		
		}

		/// <summary>
		/// offset in data block of corresponding drive object if this pointer is used
		/// </summary>
		public string BaseOffset
		{ get
			{
				return _attributes[LXD_BASEOFFSET];
			}
			set
			{
				if(_attributes[LXD_BASEOFFSET] == null)
				{
					_attributes.Add(LXD_BASEOFFSET, value);
				}
				else
				{
					_attributes[LXD_BASEOFFSET] = value;
				}
			}		
		}

		/// <summary>
		/// variable part of identifier for corresponding data block of drive object
		/// if this pointer is used
		/// number of option slot ([01]), station name, ...
		/// Option Id ([01]) or Component Id (PLC-Config) 
		/// or CpObjectId
		/// </summary>
		public string VariableOffset
		{ get
			{
				return _attributes[LXD_VARIABLEOFFSET];
			}
			set
			{
				if(_attributes[LXD_VARIABLEOFFSET] == null)
				{
					_attributes.Add(LXD_VARIABLEOFFSET, value);
				}
				else
				{
					_attributes[LXD_VARIABLEOFFSET] = value;
				}
			}		
		}
		#endregion


	}
}
