/*
 * Category types for the logger view. ComponentInfo, keyed by a numeric id, can receive its name
 * later and announces it through NameChanged.
 */
using System;
using PELTELOR.ElreVia.Logging;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public abstract class AbstractCategory
	{
		protected string _stName;

		public abstract string Name
		{
			get;
			set;
		}

		public bool IsNameValid { get { return _stName != null; } }

		public override string ToString()
		{
			return Name;
		}
	}

	public class ComponentInfo : AbstractCategory
	{
		public const uint ALL_COMPONENTS = 0xFFFFFFFF;

		readonly uint _uiCmpId;

		public ComponentInfo( uint uiCmpId )
		{
			_uiCmpId = uiCmpId;
			if( _uiCmpId == ALL_COMPONENTS )
			{
				_stName = Strings.Logger_AllComponents;
			}
		}

		public override string Name
		{
			get
			{
				if (_stName != null)
				{
					return _stName;
				}
				else
				{
					// Until a name is set, the id is shown in uppercase hex inside angle brackets,
					// e.g. id 4660 gives "<1234>".
					return String.Format( "<{0:X}>", _uiCmpId );
				}
			}
			set
			{
				_stName = value;
				if (NameChanged != null)
				{
					NameChanged( this, new EventArgs() );
				}
			}
		}

		public uint CmpId
		{
			get
			{
				return _uiCmpId;
			}
		}

		public void ClearEvents()
		{
			// Drops every NameChanged subscriber, including rows still waiting for a name.
			NameChanged = null;
		}

		public event EventHandler NameChanged;

		public bool Active
		{
			get;
			set;
		}
	}
}
