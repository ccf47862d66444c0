// Contracts of the visual object (PELTELOR.ElreVia.VisualObject) that no part declares, written from their callers
// in 164, 666 and 661 (members only where a caller uses them).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The action a hotkey starts (IHotkeyInput.InputAction): a standard input action or the mouse events.
	/// </summary>
	[ReleasedInterface]
	public interface IHotkeyAction
	{
	}

	/// <summary>
	/// A hotkey action that hands mouse events on; code generation gives it a helper input action.
	/// </summary>
	[ReleasedInterface]
	public interface IExecuteMouseAction : IHotkeyAction
	{
		IInputAction CodeGenerationHelp { get; set; }
	}

	/// <summary>
	/// Finds the elements of a visual object that hotkeys may name.
	/// </summary>
	[ReleasedInterface]
	public interface IVisualElementForHotkeysProvider
	{
		IVisualElem GetElementById(IObject obj, int nElementId);
		ICollection<IVisualElem> GetAllElements(IObject obj);
	}

	/// <summary>
	/// A user of the visualization's user management (666's VisuUser).
	/// </summary>
	[ReleasedInterface]
	public interface IVisuUser : IGenericObject
	{
		int Id { get; set; }
		string Name { get; set; }
		string FullName { get; set; }
		string Password { get; set; }
		string Group { get; set; }
		string Description { get; set; }
		bool IsDeactivated { get; set; }
		bool IsEmpty { get; }
	}

	/// <summary>
	/// A user who may belong to several groups.
	/// </summary>
	[ReleasedInterface]
	public interface IVisuUser2 : IVisuUser
	{
		IEnumerable<string> Groups { get; set; }
	}

	/// <summary>
	/// The users of the visualization's user management (666's VisuUserList).
	/// </summary>
	[ReleasedInterface]
	public interface IVisuUserList : IGenericObject, IEnumerable
	{
		IVisuUser Create(string stName, bool bCreateDefaultPW);
		IVisuUser Create(string stName, string stFullName, string stPassword, string stGroup, string stDescription, bool bDeactive, bool bEncryptPW);
		IVisuUser this[int id] { get; }
		IVisuUser this[string stName] { get; }
		void RemoveUserByUserid(int id);
		void ChangeGroupNameInUser(int id, string newGroup);
		void AddUserToObject(IVisuUser user, int index, IVisuUserManagement userMgmt);
		void MoveUser(int iOldIndex, int iNewIndex);
		IVisuUser[] GetAll();
		void Dump(TextWriter textwriter, IVisuGroupList groups, IVisuUserManagement UserMgmt);
		void ClearUserList();
	}

	/// <summary>
	/// The users, with users of several groups.
	/// </summary>
	[ReleasedInterface]
	public interface IVisuUserList2 : IVisuUserList
	{
		void ChangeGroupNameInUser(int id, string oldGroup, string newGroup);
		IVisuUser Create(string stName, string stFullName, string stPassword, IEnumerable<string> stGroups, string stDescription, bool bDeactive, bool bEncryptPW);
	}

	/// <summary>
	/// The visualization's user management: its users and groups (666's VisuUserManagement).
	/// </summary>
	[ReleasedInterface]
	public interface IVisuUserManagement : IGenericObject
	{
		IVisuUserList GetUser();
		IVisuGroupList GetGroups();
		int GetNumberofGroups();
		int GetNumberofUsers();
		int GetNewGroupId();
		int GetNewUserId();
		int GetActualGroupId();
		void SetActualGroupId(int ID);
		int GetActualUserId();
		void SetActualUserId(int ID);
		string GetMD5Hash(string stToEncrypt);
	}

	[ReleasedInterface]
	public interface IVisuUserManagement2 : IVisuUserManagement
	{
		bool ChangeToStartVisuAtLogout { get; set; }
	}

	[ReleasedInterface]
	public interface IVisuUserManagement3 : IVisuUserManagement2
	{
		bool ApplyLoginRestrictions { get; set; }
		int MaxNumberOfAutenthicationAttempts { get; set; }
		int UserLockout { get; set; }
	}

	[ReleasedInterface]
	public interface IVisuUserManagement4 : IVisuUserManagement3
	{
		bool RtsBased { get; set; }
	}

	/// <summary>
	/// A provider of what the current target offers (hotkeys, constraints), as TargetProvidersSearcher hands them out:
	/// callers read it through the provider interfaces that extend it.
	/// </summary>
	[ReleasedInterface]
	public interface IAvailableTargetProvider
	{
	}

	/// <summary>
	/// A message of the check of a visualization's interface (VisualInterfaceService.GetErrorMessages, the frame
	/// interface checker's DoChecks): its text, severity and source position.
	/// </summary>
	[ReleasedInterface]
	public interface IVisualInterfaceErrorMessage
	{
		/// <exclude/>
		long SourcePosition { get; }

		/// <exclude/>
		string Message { get; }

		/// <exclude/>
		PELTELOR.ElreVia.Core.Messages.Severity Severity { get; }
	}
}
