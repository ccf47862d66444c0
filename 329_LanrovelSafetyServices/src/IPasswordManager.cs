/*
 * Tracks the active password hash with a timer that can be started, stopped, resumed from an
 * existing stopwatch or reset to default; PasswordExpired reports expiry and LogOnStatusChanged
 * signals log-on changes.
 */
using System;
using System.Diagnostics;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public interface IPasswordManager
{
	void StartTimer( PasswordHash password );
	void StopTimer();
	void ResumeTimer( Stopwatch passwordSetStopwatch, PasswordHash password );
	void ResetTimerToDefault();

	bool PasswordExpired { get; }
	PasswordHash CalculatePasswordHash( string password );

	PasswordHash ActivePassword { get; }
	event EventHandler<LogOnEventArgs> LogOnStatusChanged;
	Stopwatch PasswordSetStopwatch { get; }
}
