/*
 * Describes one blacklist entry: a key of any type, a version threshold, whether installation is
 * to be prevented and a list of conditions. A plug-in condition pairs a plug-in Guid and a version
 * with one of five comparison modes.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class BlackListEntry<T>
	{
		public BlackListEntry(T key, Version versionOlderThan, bool preventInstallation)
		{
			Key = key;
			VersionOlderThan = versionOlderThan;
			PreventInstallation = preventInstallation;
		}
		public T Key { get; private set; }
		public Version VersionOlderThan { get; private set; }
		/// <summary>
		/// The constructor does not set this, so it stays null until a caller assigns it.
		/// </summary>
		public List<Condition> Conditions { get; set; }
		public bool PreventInstallation { get; private set; }

		public abstract class Condition
		{
			protected Condition() {}
		}
		
		public class PlugInCondition : Condition
		{
			public PlugInCondition(Guid plugIn, Version version, VersionCompare compare)
			{
				PlugIn = plugIn;
				Version = version;
				Compare = compare;
			}
			public Guid PlugIn { get; private set; }
			public Version Version { get; private set; }
			public VersionCompare Compare { get; private set; }
		}

		public enum VersionCompare
		{
			Equal,
			NewerOrEqual,
			Newer,
			OlderOrEqual,
			Older
		}
	}
}
