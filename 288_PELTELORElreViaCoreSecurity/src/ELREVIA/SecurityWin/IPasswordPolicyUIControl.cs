using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.SecurityWin
{
    [ReleasedInterface]
	public interface IPasswordPolicyUIControl
	{
        /// <summary>
        /// The control whose appearance IsValidPasswordAndUpdateControl changes when checking a
        /// password.
        /// </summary>
        Control Control { get; }

		/// <summary>
		/// Checks if the password is valid and modifies the 
		/// control if necessary
		/// </summary>
		Boolean IsValidPasswordAndUpdateControl(String password);
	}

    [ReleasedInterface]
	public interface IPasswordPolicyUIControlFactory
	{
		/// <summary>
		/// Each call is meant to yield a control for one dialog.
		/// </summary>
		IPasswordPolicyUIControl Create();
	}
}
