using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>
    /// Parameter bag for IX509UIService5.ServeUserConfigurationDialog, passed by ref so the dialog
    /// can write the chosen values back into the same object instead of the long out-parameter
    /// lists of the older overloads.
    /// </summary>
    [ReleasedClass]
    public class X509UiServiceUserConfigurationDialogParameters
    {
        /// <summary>
        /// The name of the user that is to be edited;
        /// may be null if a new user is added to the project
        /// </summary>
        public string ExistingUsername { get; set;}
	   
	    /// <summary>
	    /// The groups a user may potentially be a member of
	    /// </summary>
	    public string[] Groups { get;set;}

	    /// <summary>
	    /// The caption for the user configuration dialog;
	    /// may be null or empty, default will then be chosen.
	    /// </summary>
	    public string Caption { get;set;}
	
	    /// <summary>
	    /// If set to true, the given user is added as a completely new user to the project
	    /// </summary>
	    public bool IsAddingNewUser { get;set;}
	
	    /// <summary>
	    /// Indicates if the user is allowed to change the flags for e.g. requiring a password change:
	    /// 
	    /// true if the user may change the flags for password change requirement etc.;
	    /// 
	    /// false indicates that the user is not allowed to change these flags. In this case the flags specified
	    /// through the in/out parameters are immutable.
	    /// </summary>
	    public bool UserCanChangeFlags { get;set;}
	
	
	    /// <summary>
	    /// Indicates if the user needs to enter a password.
	    /// 
	    /// This property is ignored if a new user is added:
	    /// In this case, the user always needs to enter a new password.
	    /// </summary>
	    public bool UserMustEnterPassword { get;set;}
	
	    /// <summary>
	    /// Indicates if the user may change the comparison password.
	    /// </summary>
	    public bool UserCanChangePassword { get;set;}
	    
	    /// <summary>
	    /// Indicates if the user must change the comparison password on the next login.
	    /// </summary>
	    public bool UserMustChangePassword { get;set;}
	
	    /// <summary>
	    /// Contains an initial value for the new password, e.g. according to some policy etc.
	    /// </summary>
	    public string NewPassword { get;set;}

        /// <summary>
	    /// Contains an initial value for the old password
	    /// </summary>
	    public string OldPassword { get;set;}
	    
	    /// <summary>
	    /// Initially selected group of the user, may be null or empty.
	    /// </summary>
	    public string SelectedGroup { get;set;}
	    
	    /// <summary>
	    /// Amount of days the password is set to automatically expire.
	    /// </summary>
	    public int DaysValid { get;set;}
	    
	    /// <summary>
	    /// If set to true, the "keep old password" option will be checked initially
	    /// </summary>
	    public bool KeepPassword {get;set;}

        /// <summary>
        /// If set to true the old password field in the dialog is activated, otherwise it is deactivated
        /// </summary>
        public bool RequiresOldPassword { get; set; }

        /// <summary>
        /// The password policy including the regular expression for the size and kind of characters the password may contain.
        /// </summary>
        public IRuntimePasswordPolicy RuntimePasswordPolicy { get; set; }
    }
}
