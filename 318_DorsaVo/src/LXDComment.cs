/*
 * Models a Comment symbol in a diagram. It inherits the localized text handling of
 * LXDLocalizedElement and adds layout and style attributes. Position and size are unsigned
 * integers; BackColor, ForeColor and Layer are signed integers. All of these are parsed on every
 * read with LXD.NUMERICFORMATPROVIDER and read as 0 when absent. Alignment is stored as plain
 * text.
 */
using System;

namespace DorsaVo
{
	/// <summary>
	/// Comment symbol.
	/// </summary>
	public class LXDComment : LXDLocalizedElement
	{
		public const string LXD_COMMENT		= "Comment";
		public const string LXD_XPOS			= "XPos";
		public const string LXD_YPOS			= "YPos";
		public const string LXD_WIDTH			= "Width";
		public const string LXD_HEIGHT		= "Height";
		public const string LXD_BACKCOLOR	= "BackColor";
		public const string LXD_FORECOLOR	= "ForeColor";
		public const string LXD_LAYER			= "Layer";
		public const string LXD_ALIGNMENT		= "Alignment";

		/// <summary>
		/// Assigned after the base constructor has run, so the element carries this tag name rather
		/// than whatever the base set.
		/// </summary>
		public LXDComment(LXDElement parentLXDElement) : base (parentLXDElement)
  		{
			_elementName = LXD_COMMENT;
		}

		/// <summary>
		/// Checks for presence before parsing, and an absent attribute reads as 0, so "no position"
		/// and position 0 cannot be told apart. Text such as "-5" makes UInt32.Parse throw. YPos,
		/// Width and Height behave the same way.
		/// </summary>
		public uint XPos
		{
			get
			{
				if(_attributes[LXD_XPOS]!=null)
				{
					return UInt32.Parse(_attributes[LXD_XPOS],LXD.NUMERICFORMATPROVIDER);
				}
				else
				{
					return 0;
				}
			}
			set
			{
				if(_attributes[LXD_XPOS]==null)
				{
					_attributes.Add(LXD_XPOS, value.ToString(LXD.NUMERICFORMATPROVIDER));
				}
				else
				{
					_attributes[LXD_XPOS] = value.ToString(LXD.NUMERICFORMATPROVIDER);
				}
			}
		}

		public uint YPos
		{
			get
			{
				if(_attributes[LXD_YPOS]!=null)
				{
					return UInt32.Parse(_attributes[LXD_YPOS],LXD.NUMERICFORMATPROVIDER);
				}
				else
				{
					return 0;
				}
			}
			set
			{
				if(_attributes[LXD_YPOS]==null)
				{
					_attributes.Add(LXD_YPOS, value.ToString(LXD.NUMERICFORMATPROVIDER));
				}
				else
				{
					_attributes[LXD_YPOS] = value.ToString(LXD.NUMERICFORMATPROVIDER);
				}
			}
		}

		/// <summary>
		/// Unsigned, so a zero width is the smallest value this accessor can produce or store.
		/// </summary>
		public uint Width
		{
			get
			{
				if(_attributes[LXD_WIDTH]!=null)
				{
					return UInt32.Parse(_attributes[LXD_WIDTH],LXD.NUMERICFORMATPROVIDER);
				}
				else
				{
					return 0;
				}
			}
			set
			{
				if(_attributes[LXD_WIDTH]==null)
				{
					_attributes.Add(LXD_WIDTH, value.ToString(LXD.NUMERICFORMATPROVIDER));
				}
				else
				{
					_attributes[LXD_WIDTH] = value.ToString(LXD.NUMERICFORMATPROVIDER);
				}
			}
		}

		public uint Height
		{
			get
			{
				if(_attributes[LXD_HEIGHT]!=null)
				{
					return UInt32.Parse(_attributes[LXD_HEIGHT],LXD.NUMERICFORMATPROVIDER);
				}
				else
				{
					return 0;
				}
			}
			set
			{
				if(_attributes[LXD_HEIGHT]==null)
				{
					_attributes.Add(LXD_HEIGHT, value.ToString(LXD.NUMERICFORMATPROVIDER));
				}
				else
				{
					_attributes[LXD_HEIGHT] = value.ToString(LXD.NUMERICFORMATPROVIDER);
				}
			}
		}

		/// <summary>
		/// Parsed as a signed Int32, so negative text is accepted here, unlike the position and
		/// size fields. ForeColor uses the same rule.
		/// </summary>
		public int BackColor
		{
			get
			{
				if(_attributes[LXD_BACKCOLOR]!=null)
				{
					return Int32.Parse(_attributes[LXD_BACKCOLOR],LXD.NUMERICFORMATPROVIDER);
				}
				else
				{
					return 0;
				}
			}
			set
			{
				if(_attributes[LXD_BACKCOLOR]==null)
				{
					_attributes.Add(LXD_BACKCOLOR, value.ToString(LXD.NUMERICFORMATPROVIDER));
				}
				else
				{
					_attributes[LXD_BACKCOLOR] = value.ToString(LXD.NUMERICFORMATPROVIDER);
				}
			}
		}

		public int ForeColor
		{
			get
			{
				if(_attributes[LXD_FORECOLOR]!=null)
				{
					return Int32.Parse(_attributes[LXD_FORECOLOR],LXD.NUMERICFORMATPROVIDER);
				}
				else
				{
					return 0;
				}
			}
			set
			{
				if(_attributes[LXD_FORECOLOR]==null)
				{
					_attributes.Add(LXD_FORECOLOR, value.ToString(LXD.NUMERICFORMATPROVIDER));
				}
				else
				{
					_attributes[LXD_FORECOLOR] = value.ToString(LXD.NUMERICFORMATPROVIDER);
				}
			}
		}

		/// <summary>
		/// Also signed, so negative layer numbers round-trip through the setter and getter.
		/// </summary>
		public int Layer
		{
			get
			{
				if(_attributes[LXD_LAYER]!=null)
				{
					return Int32.Parse(_attributes[LXD_LAYER],LXD.NUMERICFORMATPROVIDER);
				}
				else
				{
					return 0;
				}
			}
			set
			{
				if(_attributes[LXD_LAYER]==null)
				{
					_attributes.Add(LXD_LAYER, value.ToString(LXD.NUMERICFORMATPROVIDER));
				}
				else
				{
					_attributes[LXD_LAYER] = value.ToString(LXD.NUMERICFORMATPROVIDER);
				}
			}
		}

		/// <summary>
		/// Stored and returned as text with no check against any fixed set of values.
		/// </summary>
		public string Alignment
		{
			get
			{
				return _attributes[LXD_ALIGNMENT];
			}
			set
			{
				if(_attributes[LXD_ALIGNMENT] == null)
				{
					_attributes.Add(LXD_ALIGNMENT, value);
				}
				else
				{
					_attributes[LXD_ALIGNMENT] = value;
				}
			}
		}			
	}

}
