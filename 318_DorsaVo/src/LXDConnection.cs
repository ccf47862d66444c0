/*
 * Models a Connection element that links function blocks. Source, AdditionalSourceIdentifier,
 * Destination and Visualization are plain string attributes with no parsing or validation.
 * LXDConnectionList creates these nodes and can sort them by Source and then Destination.
 */
namespace DorsaVo
{
	/// <summary>
	/// Represents a connection between Function blocks.
	/// </summary>
	public class LXDConnection : LXDElement
	{
		public const string LXD_CONNECTION				= "Connection";
		public const string LXD_SOURCE					= "Source";
		public const string LXD_ADDITIONALSOURCEIDENTIFIER				= "AdditionalSourceIdentifier";
		public const string LXD_DESTINATION				= "Destination";
		public const string LXD_VISUALIZATION			= "Visualization";

		public LXDConnection(LXDElement parentLXDElement) : base (parentLXDElement)
  		{
			_elementName = LXD_CONNECTION;  // tag name "Connection"
		}

		/// <summary>
		/// Source and Destination are the keys LXDConnectionList sorts by, with Source compared
		/// first.
		/// </summary>
		public string Source
		{
			get
			{
				return _attributes[LXD_SOURCE];
			}
			set
			{
				if(_attributes[LXD_SOURCE]==null)
				{
					_attributes.Add( LXD_SOURCE, value );
				}
				else
				{
					_attributes[LXD_SOURCE] = value;
				}
			}
		}

		/// <summary>
		/// Stored next to Source, but not one of the sort keys, so two connections differing only
		/// here keep no defined relative order after sorting.
		/// </summary>
		public string AdditionalSourceIdentifier
		{
			get
			{
				return _attributes[LXD_ADDITIONALSOURCEIDENTIFIER];
			}
			set
			{
				if(_attributes[LXD_ADDITIONALSOURCEIDENTIFIER]==null)
				{
					_attributes.Add( LXD_ADDITIONALSOURCEIDENTIFIER, value );
				}
				else
				{
					_attributes[LXD_ADDITIONALSOURCEIDENTIFIER] = value;
				}
			}
		}

		public string Destination
		{
			get
			{
				return _attributes[LXD_DESTINATION];
			}
			set
			{
				if(_attributes[LXD_DESTINATION]==null)
				{
					_attributes.Add( LXD_DESTINATION, value );
				}
				else
				{
					_attributes[LXD_DESTINATION] = value;
				}
			}
		}

		/// <summary>
		/// Kept verbatim as a string; nothing in this class interprets it.
		/// </summary>
		public string Visualization
		{
			get
			{
				return _attributes[LXD_VISUALIZATION];
			}
			set
			{
				if(_attributes[LXD_VISUALIZATION] == null)
				{
					_attributes.Add(LXD_VISUALIZATION, value);
				}
				else
				{
					_attributes[LXD_VISUALIZATION] = value;
				}
			}
		}

	}
}
