/*
 * A user group for visualizations: id, name, automatic log-off with time value and unit, right to
 * change user, description and name index. It also manages its members by user id.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>Schnittstelle für die Klasse VisuGroup</summary>
	[ReleasedInterface("VisualObject", null, null)]
	public interface IVisuGroup : IGenericObject, IArchivable, ICloneable, IComparable
	{
		int Id { get; set; }

		string Name { get; set; }

		bool AutoLogOff { get; set; }

		int LogOffTimeValue { get; set; }

		TimeUnit LogOffTimeUnit { get; set; }

		bool RightToChangeUser { get; set; }

        string Description { get; set; }

        string GroupNameIndex { get; set; }
		
        #region user management methods

        void AddMember(IVisuUser user);

		void RemoveMember(int userId);

		bool IsMember(int userId);

		/// <summary>
		/// Resolves the group's members against a user list passed in by the caller.
		/// </summary>
		IVisuUser[] GetAllUserMembers(IVisuUserList userList);

		bool HasUserMembers();

		void DeleteAllUserMember();

		bool IsEmpty { get; }
        #endregion

    }

    /// <summary>
    /// Extends the group with a settable mapped group name.
    /// </summary>
    [ReleasedInterface("VisualObject", "3.5.5.0", "3.5.5.10")]
	public interface IVisuGroup2 : IVisuGroup
	{
		string MappedGroupName { get; set; }
	}
}
