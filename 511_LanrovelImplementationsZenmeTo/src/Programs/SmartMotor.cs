/*
 * Detects a versioned program from two registry locations, each with its own executable value
 * name, and hides it unless the user holds a license at level L1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;
using Lanrovel.Engineering.EasyLicense.Contracts.Services;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using Lanrovel.Implementations.ZenmeTo.Model;
using Microsoft.Win32;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
	public class SmartMotor : ProgramBase, IProgram
	{
		public override string Name { get { return "Smart Motor"; } }
		public override bool Versioned { get { return true; } }
		public override bool Hide
		{
			get
			{
				// hide if base class chooses to hide
				if (base.Hide) { return true; }

				// hide if the user does not have a valid license for this product
				var licenseSupplier = SystemManager.GetService<ILicenseSupplier>();
				// The license service is asked again on every read of Hide.
				return !licenseSupplier.HasLicense(LicenseLevel.L1);
			}
		}
		protected override string GetDisplayName(RegistryKey versionedKey, Version version)
		{
			// Version 2.1.300 gives the fixed prefix followed by 2.1.
			return string.Format(CultureInfo.InvariantCulture, "Lanrovel Smart Motor {0}.{1}", version.Major,
				version.Minor);
		}

		protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries
		{
			// Both entries are read under HKLM and HKCU, and their results are merged before
			// duplicate filtering.
			get { return new []{  new ExecutableRegistryEntry(@"Lanrovel\EASYStarter", "ExePathSmartMotor"),
								      new ExecutableRegistryEntry(@"Lanrovel\EASYStarter.SmartMotor", "ExePath") }; }
		}
	}
}
