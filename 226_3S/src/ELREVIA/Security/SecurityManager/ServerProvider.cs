/*
 * Declares the contracts for choosing download servers and checking password policy. An
 * ISecureServerProvider lists the server URLs for each ServerUsage and decides whether a source's
 * DownloadUrl is acceptable for that usage. An IPasswordPolicyValidator judges a password and
 * grades it with a PasswordScore.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.Security.SecurityManager
{
	[ReleasedInterface]
	public interface IDownloadFromServerInfo
	{
		Uri DownloadUrl { get; }
	}

	[ReleasedInterface]
	public interface IPasswordPolicyValidator
	{
		/// <summary>
		/// The out parameter must be assigned on every return, so callers receive a score even when
		/// the password is rejected.
		/// </summary>
		bool IsValid(string password, out PasswordScore score);

		string PasswordPolicyHint { get; }
	}

	[ReleasedInterface]
	public interface ISecureServerProvider
	{
		IEnumerable<string> GetServerUrls(ServerUsage usage);

		bool IsValidServerAddress(ServerUsage usage, IDownloadFromServerInfo downloadFromServerInfo);
	}

	[ReleasedEnum]
	public enum PasswordScore
	{
		// No score yet: where the security manager (644) starts a password's scoring.
		[ReleasedEnumMember]
		Blank = 0,
		[ReleasedEnumMember]
		VeryWeak = 10,
		[ReleasedEnumMember]
		Weak = 20,
		[ReleasedEnumMember]
		Better = 30,
		[ReleasedEnumMember]
		Medium = 40,
		[ReleasedEnumMember]
		Good = 50,
		[ReleasedEnumMember]
		VeryGood = 60
	};

	[ReleasedEnum]
	public enum ServerUsage
	{
		[ReleasedEnumMember]
		DeviceDownload = 0,
		[ReleasedEnumMember]
		LibraryDownload = 1
	}
}
