using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Object to hold access rights of a visualization
	/// </summary>
	[TypeGuid("{DDA8FB5A-E974-4696-9C31-85AED5B08E18}")]
	[StorageVersion("3.5.2.0")]
	public class VisuAccessRightInfo : GenericObject2, IVisuAccessRightInfo
	{
		[StorageVersion("3.5.2.0")]
		[DefaultSerialization("AccessRight")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private	VisuAccessRightType	_accessRight;

		/// <summary>
		/// Defaults to an empty string, which ToString reports as the default settings entry.
		/// </summary>
		[StorageVersion("3.5.2.0")]
		[DefaultSerialization("GroupName")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string _groupName = string.Empty;

		/// <summary>
		/// -1 is the group id until one is assigned.
		/// </summary>
		[StorageVersion("3.5.2.0")]
		[DefaultSerialization("GroupId")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private	int	_groupId = -1;

		#region Constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public VisuAccessRightInfo() 
            : base()
		{
		}
		/// <summary>
		/// Constructor with initialisation
		/// </summary>
		/// <param name="stGroupName">Group Name</param>
		/// <param name="iId">Group Id</param>
		/// <param name="eAccessRight">Access Right</param>
		public VisuAccessRightInfo( string stGroupName, int iId, VisuAccessRightType eAccessRight) : base()
		{
			// Unlike the GroupName setter, the constructor stores a null name as given.
			_groupName = stGroupName;
			_groupId = iId;
			_accessRight = eAccessRight;
		}
		#endregion

		#region Interface Property Access
		/// <summary>
		/// Get or Set the GroupName
		/// </summary>
		public string GroupName
		{
			get { return _groupName ; }
			// A null name is ignored and the previous name is kept.
			set { if (value != null) _groupName = value ; } 
		}
		/// <summary>
		/// Get or Set the GroupId
		/// </summary>
		public int GroupId
		{
			get { return _groupId ; }
			set { _groupId = value ; } 
		}
		/// <summary>
		/// Get or Set the Access Right
		/// </summary>
		public VisuAccessRightType AccessRight
		{
			get { return _accessRight ; }
			set { _accessRight = value ; } 
		}
		#endregion

		#region override methods
		/// <summary>
		/// Override of the ToString method for debugging purposes
		/// </summary>
		public override string ToString()
		{
			string debugString = string.Empty;
			// An empty group name marks the default entry, shown without its access right.
			if ( _groupName == string.Empty) 
			{
				debugString = "Defaultsettings";
			}
			else 
			{
				debugString = _groupName;
				debugString += " rights are set: ";
				debugString += _accessRight.ToString();
			}
			return debugString;
		}
		#endregion

	}
}
