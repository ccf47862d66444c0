/*
 * Event data for IPasswordManager.LogOnStatusChanged, carrying whether a user is now logged in.
 */
namespace Lanrovel.Safety.Services;

public class LogOnEventArgs
	: EventArgs
{
	public bool UserLoggedIn
	{
		get;
		set;
	}
}
