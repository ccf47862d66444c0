/*
 * Stores the Function, Dll and Parameter attributes of an IpcReadAdapter element as plain strings,
 * with no child elements and no parsing. Getters return null for absent attributes, and setters
 * add an attribute on first use and overwrite it afterwards.
 */
namespace DorsaVo
{
	/// <summary>
	/// Summary description for LXDIpcReadAdapter.
	/// </summary>
	public class LXDIpcReadAdapter : LXDElement
	{
		/// <summary>
		/// LXDIpc.CreateChild matches this element name to build this class while reading.
		/// </summary>
		public const string LXD_LXDIPCREADADAPTER = "IpcReadAdapter";
		public const string LXD_FUNCTION = "Function";
		public const string LXD_DLL = "Dll";
		public const string LXD_PARAMETER = "Parameter";


		#region constructor

		public LXDIpcReadAdapter(LXDElement parentLXDElement) 
			: base(parentLXDElement)
		{
			_elementName = LXD_LXDIPCREADADAPTER;
		}

		#endregion

		#region public properties


		public string Function
		{ get
			{
				return _attributes[LXD_FUNCTION];
			}
			set
			{
				if(_attributes[LXD_FUNCTION] == null)
				{
					_attributes.Add(LXD_FUNCTION, value);
				}
				else
				{
					_attributes[LXD_FUNCTION] = value;
				}
			}
		}

		public string Dll
		{ get
			{
				return _attributes[LXD_DLL];
			}
			set
			{
				if(_attributes[LXD_DLL] == null)
				{
					_attributes.Add(LXD_DLL, value);
				}
				else
				{
					_attributes[LXD_DLL] = value;
				}
			}
		}

		public string Parameter
		{ get
			{
				return _attributes[LXD_PARAMETER];
			}
			set
			{
				if(_attributes[LXD_PARAMETER] == null)
				{
					_attributes.Add(LXD_PARAMETER, value);
				}
				else
				{
					_attributes[LXD_PARAMETER] = value;
				}
			}
		}
		#endregion
	}
}
