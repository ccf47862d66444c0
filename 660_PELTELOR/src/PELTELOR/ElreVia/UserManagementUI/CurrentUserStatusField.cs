using System.Text;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>This status field is added to the ElreVia application status bar and shows the name of the logged-on user.</summary>
	[TypeGuidAttribute("{6C58C857-A1E5-4ef7-BFEE-88FDF1056403}")]
	public class CurrentUserStatusField : ITextStatusField
	{
		#region ITextStatusField Members

		string _stCurrentUser;
		string _stNobody;

		/// <summary>Width needed for the display of this status.</summary>
		public int Width
		{
			get { return 240; }
		}

		/// <summary>Command invoked when user double-clicks in status item field.</summary>
		public ICommand DoubleClickCommand
		{
			// A new command instance is returned on every read.
			get { return new ChangeUserCommand(); }
		}

		/// <summary>The back color of status field when displaying plain text</summary>
		public Color BackColor
		{
			get { return Color.Transparent; }
		}

		/// <summary>The foreground color of status field when displaying plain text</summary>
		public Color ForeColor
		{
			get { return Color.Black; }
		}

		/// <summary>Invisible if not set or always set to <c>false</c></summary>
		public bool Visible
		{
			get { return true; }
		}

		/// <summary>Content for the status field, if ContentType is <b>Text</b>.</summary>
		public string Text
		{
			get
			{
				// Both labels are fetched from the resources on first use and then kept for the
				// lifetime of this field.
				if (_stCurrentUser == null)
				{
					_stCurrentUser = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectUser");
				}

				if (_stNobody == null)
				{
					_stNobody = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Nobody");
				}

				IProject primProj = APEnvironment.Engine.Projects.PrimaryProject;

				// With no primary project, -1 is passed on as the handle.
				int primaryHandle = (primProj != null) ? primProj.Handle : -1;

				IUser user = null;

				ISession session = APEnvironment.UserManagement.GetSession(primaryHandle);
				
				// An ISession4 session is shown by NonPromotedLoggedOnUserId, any other session by
				// LoggedOnUserId. A null session leaves the user null.
				if (session is ISession4)
					user = APEnvironment.UserManagement.GetUsers(primaryHandle)[((ISession4)session).NonPromotedLoggedOnUserId];
				else
					if (session != null)
						user = APEnvironment.UserManagement.GetUsers(primaryHandle)[session.LoggedOnUserId];

				// For example "Project User: Nobody" when no user is found for the session.
				return _stCurrentUser + ": " + ((user != null) ? user.Name : _stNobody);
			}
		}

		#endregion
	}
}
