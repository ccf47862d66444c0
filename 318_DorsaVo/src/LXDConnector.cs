/*
 * Base class for function block connectors; LXDInput and LXDOutput derive from it and replace the
 * tag name. Name and DataType are raw string attributes. AlwaysVisible, VarInOut and Visible are
 * booleans written in lower case and read back with Boolean.Parse, each with its own default for
 * an absent attribute.
 */
using System;

namespace DorsaVo
{
	/// <summary>
	/// Function block connector.
	/// </summary>
	public class LXDConnector : LXDElement
	{
		public const string LXD_FBCONNECTOR		= "FBConnector";
		public const string LXD_NAME			= "Name";
		public const string LXD_DATATYPE		= "DataType";
		public const string LXD_ALWAYSVISIBLE	= "AlwaysVisible";
		public const string LXD_VISIBLE			= "Visible";
		public const string LXD_VARINOUT		= "VarInOut";

		public LXDConnector(LXDElement parentLXDElement) : base (parentLXDElement)
  		{
			_elementName = LXD_FBCONNECTOR;
		}

		/// <summary>
		/// An absent attribute reads as false.
		/// </summary>
		public bool AlwaysVisible
		{
			get
			{
				if(_attributes[LXD_ALWAYSVISIBLE] == null)
				{
					return false;
				}
				else
				{
					return Boolean.Parse(_attributes[LXD_ALWAYSVISIBLE]);
				}
			}
			// Writes "true" or "false" in lower case. Boolean.Parse accepts any case on read, but
			// "1" or "0" throw.
			set
			{
				if(_attributes[LXD_ALWAYSVISIBLE]==null)
				{
					_attributes.Add(LXD_ALWAYSVISIBLE, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());;
				}
				else
				{
					_attributes[LXD_ALWAYSVISIBLE] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
				}
			}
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
				if(_attributes[LXD_NAME] == null)
				{
					_attributes.Add(LXD_NAME, value);
				}
				else
				{
					_attributes[LXD_NAME] = value;
				}
			}
		}

		/// <summary>
		/// Defaults to false when absent, and is stored like AlwaysVisible.
		/// </summary>
		public bool VarInOut
		{
			get
			{
				if (_attributes[LXD_VARINOUT] == null)
				{
					return false;
				}
				else
				{
					return Boolean.Parse(_attributes[LXD_VARINOUT]);
				}
			}
			set
			{
				if (_attributes[LXD_VARINOUT] == null)
				{
					_attributes.Add(LXD_VARINOUT, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant()); ;
				}
				else
				{
					_attributes[LXD_VARINOUT] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
				}
			}
		}

		/// <summary>
		/// Unlike the other two flags, an absent Visible attribute reads as true, so a connector
		/// counts as visible unless the attribute says "false".
		/// </summary>
		public bool Visible
		{
			get
			{
				if(_attributes[LXD_VISIBLE] == null)
				{
					return true;
				}
				else
				{
					return Boolean.Parse(_attributes[LXD_VISIBLE]);
				}
			}
			set
			{
				if(_attributes[LXD_VISIBLE]==null)
				{
					_attributes.Add(LXD_VISIBLE, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());;
				}
				else
				{
					_attributes[LXD_VISIBLE] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
				}
			}
		}
	}

}
