using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Object to hold hotkey for a visualization
	/// </summary>
	[TypeGuid("{AFDE2F51-2A57-4A62-91B1-144A99B167C9}")]
	[StorageVersion("3.5.5.0")]
	public class VisuAccessRightInHotkey : GenericObject2, IVisuAccessRightInHotkey
	{
		[StorageVersion("3.5.5.0")]
		[DefaultSerialization("OperableAccess")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private bool	_bOperable;

		/// <summary>
		/// Defaults to an empty string, which ToString reports as the default settings entry.
		/// </summary>
		[StorageVersion("3.5.5.0")]
		[DefaultSerialization("GroupName")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string _groupName = string.Empty;

		/// <summary>
		/// -1 is the group id until one is assigned.
		/// </summary>
		[StorageVersion("3.5.5.0")]
		[DefaultSerialization("GroupId")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private	int	_groupId = -1;

		#region Constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public VisuAccessRightInHotkey()
			: base()
		{
		}
		/// <summary>
		/// Constructor with initialisation
		/// </summary>
		/// <param name="stGroupName">Group Name</param>
		/// <param name="iId">Group Id</param>
		/// <param name="bAccessRight">Access Right</param>
		public VisuAccessRightInHotkey(string stGroupName, int iId, bool bAccessRight)
			: base()
		{
			// Unlike the GroupName setter, the constructor stores a null name as given.
			_groupName = stGroupName;
			_groupId = iId;
			_bOperable = bAccessRight;
		}
		#endregion

		#region Interface Property Access
		/// <summary>
		/// Get or Set the GroupName
		/// </summary>
		public string GroupName
		{
			get { return _groupName; }
			// A null name is ignored and the previous name is kept.
			set { if (value != null) _groupName = value; }
		}
		/// <summary>
		/// Get or Set the GroupId
		/// </summary>
		public int GroupId
		{
			get { return _groupId; }
			set { _groupId = value; }
		}
		/// <summary>
		/// Get or Set the Access Right
		/// </summary>
		public bool IsOperable
		{
			get { return _bOperable; }
			set { _bOperable = value; }
		}
		#endregion

		#region override methods
		/// <summary>
		/// Override of the ToString method for debugging purposes
		/// </summary>
		public override string ToString()
		{
			string debugString = string.Empty;
			// An empty group name marks the default entry, shown without its operable flag.
			if (_groupName == string.Empty)
			{
				debugString = "Defaultsettings";
			}
			else
			{
				debugString = _groupName;
				debugString += " is operable: ";
				debugString += _bOperable.ToString();
			}
			return debugString;
		}
		#endregion

	}
}
