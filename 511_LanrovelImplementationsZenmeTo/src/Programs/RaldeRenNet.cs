/*
 * Represents the combined product family by merging the installation lists of its Smart and
 * Professional variants. Its own registry entry and Versioned flag are not used by that merge. The
 * per-key readers throw because the variants supply their own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using Lanrovel.Implementations.ZenmeTo.Model;
using Microsoft.Win32;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
	internal class RaldeRenNet : ProgramBase, IProgram
	{
		private readonly RaldeRenNetSmart raldeRenNetSmart = new RaldeRenNetSmart();
		private readonly RaldeRenNetProfessional raldeRenNetProfessional = new RaldeRenNetProfessional();

		public override string Name { get { return "RaldeRenNet"; } }
		public override bool Versioned { get { return true; } }

		/// <summary>
		/// Smart entries come first, then Professional ones; the merged list is neither
		/// deduplicated nor re-sorted. Each variant's property is evaluated twice, once for the
		/// null check and once for the items, and each evaluation reads the registry.
		/// </summary>
		public override ReadOnlyCollection<IExecutableInfo> ExecutableInfos
		{
			get
			{
				List<IExecutableInfo> executableInfos = new List<IExecutableInfo>();
				if (raldeRenNetSmart.ExecutableInfos != null)
				{
					executableInfos.AddRange(raldeRenNetSmart.ExecutableInfos);
				}
				if (raldeRenNetProfessional.ExecutableInfos != null)
				{
					executableInfos.AddRange(raldeRenNetProfessional.ExecutableInfos);
				}
				return new ReadOnlyCollection<IExecutableInfo>(executableInfos);
			}
		}

		protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries
		{
			get { return new[] { new ExecutableRegistryEntry(@"INOSOFT GmbH\RaldeRen", "ExePath") }; }
		}

		/// <summary>
		/// Throws ApplicationException if the base per-key pipeline runs on this class instead of
		/// on one of the variants.
		/// </summary>
		protected override FileInfo GetExecutableProgram(RegistryKey applicationRegistryKey, string executableValueName)
		{
			throw new ApplicationException("This method should not be used, because it is implemented at the classes RaldeRenNetSmart or RaldeRenNetProfessional");
		}

		/// <summary>
		/// Starts without the navigator argument, unlike the base default of true.
		/// </summary>
		public override bool UseNavigatorStartArgument { get { return false; } }

		protected override string GetServicePack(RegistryKey applicationRegistryKey)
		{
			throw new ApplicationException("This method should not be used, because it is implemented at the classes RaldeRenNetSmart or RaldeRenNetProfessional");
		}

		protected override string GetServicePackVersion(RegistryKey applicationRegistryKey)
		{
			throw new ApplicationException("This method should not be used, because it is implemented at the classes RaldeRenNetSmart or RaldeRenNetProfessional");
		}

		protected override string GetDisplayName(RegistryKey versionedKey, Version version)
		{
			throw new ApplicationException("This method should not be used, because it is implemented at the classes RaldeRenNetSmart or RaldeRenNetProfessional");
		}
	}
}
