/*
 * Declares the contracts for working with an external installer: finding installations that match
 * a set of type GUIDs and versions, listing the add-ons those types need, installing add-ons,
 * creating installations and starting the installer with an argument string. Each numbered
 * interface extends the earlier ones and adds members, so a caller can test for the richest
 * version an implementation supports. Add-on information follows the same pattern, and
 * IAddOnInformation3 adds a language model version.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.InstallerIntegration
{
	/// <summary>
	/// Lets a caller choose the version to use for a package id from several add-on entries. It is
	/// taken by the IInstallerService2 overload of GetNecessaryAddOns and by the version-selecting
	/// PromptOpenProject.
	/// </summary>
	[ReleasedDelegate]
	public delegate Version AddOnVersionSelector(Guid packageId, IEnumerable<IAddOnInformation> addOnInfos);
	
	public enum AddOnAction
	{
		[ReleasedEnumMember]Missing,
		[ReleasedEnumMember]Update,
		[ReleasedEnumMember]Downgrade,
		[ReleasedEnumMember]Overshadow,
		[ReleasedEnumMember]Matching,
		[ReleasedEnumMember]Install,
		/// <summary>
		/// Unlike the members above, Ignore and Disable carry no ReleasedEnumMember attribute.
		/// </summary>
		Ignore,
		Disable
	}
	
	[ReleasedInterface]
	public interface IAddOnInformation
	{
		Guid Id { get; }
		string Id2 { get; }
		Version Version { get; }
		string Name { get; }
		string Action { get; }
	}
	
	[ReleasedInterface]
	public interface IAddOnInformation2 : IAddOnInformation
	{
		AddOnAction ActionType { get; }
	}
	
	[ReleasedInterface]
	public interface IAddOnInformation3 : IAddOnInformation2, IAddOnInformation
	{
		Version LanguageModelVersion { get; }
	}
	
	[ReleasedInterface]
	public interface IInstallation
	{
		string Name { get; }
		string Version { get; }
		string Location { get; }
		string Profile { get; }
	}
	
	[ReleasedInterface]
	public interface IInstallationConfigurationService
	{
		InstallationConfiguration GetInstallationConfiguration();
		string GetSerializedInstallationConfiguration();
	}
	
	[ReleasedInterface]
	public interface IInstallationProfile
	{
		string ProfileName { get; }
		Profile Profile { get; }
		string ProfilePath { get; }
		string InstallationDescription { get; }
	}

	[ReleasedInterface]
	public interface IInstallerService
	{
		IEnumerable<IInstallation> GetMatchingInstallations(IEnumerable<GuidAndVersion> typeGuids);
		void CreateNewInstallation(IEnumerable<GuidAndVersion> typeGuids, string projectPath);
		IEnumerable<IAddOnInformation> GetNecessaryAddOns(IEnumerable<GuidAndVersion> typeGuids);
		void InstallAddOns(IEnumerable<IAddOnInformation> addOns, string projectPath);
		int Start(string args);
		bool IsInstallerAvailable { get; }
	}

	[ReleasedInterface]
	public interface IInstallerService2 : IInstallerService
	{
		IEnumerable<IAddOnInformation> GetNecessaryAddOns(IEnumerable<GuidAndVersion> typeGuids, AddOnVersionSelector addOnVersionSelector);
	}

	[ReleasedInterface]
	public interface IInstallerService3 : IInstallerService2, IInstallerService
	{
		/// <summary>
		/// Takes plugin GUIDs, whereas GetNecessaryAddOns takes type GUIDs.
		/// </summary>
		IEnumerable<IAddOnInformation> GetNecessaryAddOnsByPlugin(IEnumerable<GuidAndVersion> pluginGuids);
		Version InstallerVersion { get; }
		IEnumerable<IInstallationProfile> GetAllProfiles();
	}
	
	[ReleasedInterface]
	public interface IInstallerService4 : IInstallerService3, IInstallerService2, IInstallerService
	{
		string GetInstallerLocation(KindOfExecutable executable);
	}
	
	[ReleasedInterface]
	public interface IInstallerService5 : IInstallerService4, IInstallerService3, IInstallerService2, IInstallerService
	{
		IEnumerable<IInstallationProfile> GetAllProfiles(Version maxVersion);
	}
}
