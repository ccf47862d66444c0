using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Licensing;
using PELTELOR.ElreVia.CodeMeter;

namespace PELTELOR.ElreVia.RepTool
{
	#region class ConsoleLicensingInitializationReporter
	/// <summary>This class implements the <see cref="ILicensingInitializationReporter"/> interface to report missing licenses to the console.</summary>
	internal sealed class ConsoleLicensingInitializationReporter : ILicensingInitializationReporter
	{
		#region private class members
		private bool _bReportMissingPlugins;
		#endregion

		#region constructors
		/// <summary>Initializes a new instance of the <see cref="ConsoleLicensingInitializationReporter"/> class.</summary>
		/// <param name="bReportMissingPlugins">Specifies whether missing plug-ins should be reported or not.</param>
		internal ConsoleLicensingInitializationReporter(bool bReportMissingPlugins)
		{
			_bReportMissingPlugins = bReportMissingPlugins;
		}
		#endregion

		#region ILicensingInitializationReporter Members

		/// <summary>Returns a <c>bool</c> that indicates whether the license is valid.</summary>
		/// <param name="plugInInfo">A <see cref="PlugInInformation"/> object.</param>
		/// <returns>A <c>bool</c> value that indicates whether the license is valid or not.</returns>
		/// <exception cref="ArgumentNullException">Thrown if the specified parameter is <c>null</c>.</exception>
		/// <remarks>
		/// <para>This method is a callback method of the ElreVia licensing system.
		/// It is called from the ElreVia licensing system once for each plug-in to verify whether or not the license
		/// protection is valid for a specific plug-in.</para>
		/// <para><b>Warning</b>: The "Tag" member of the specified plug-in may be used by the ElreVia licensing system
		/// and may be modified.</para>
		/// </remarks>
		public bool CheckLicense(PlugInInformation plugInInfo)
		{
			if (plugInInfo == null)
			{
				throw new ArgumentNullException("plugInInfo");
			}

			if (plugInInfo.LicenseProtectionData == null)
			{
				throw new ArgumentNullException("plugInInfo.LicenseProtectionData");
			}

			// Only CodeMeter entries are checked. The primary data is tried first, then the
			// alternative data, and the first one that succeeds wins.
			if (plugInInfo.LicenseProtectionData.Length > 0 && plugInInfo.LicenseProtectionData[0] == "CodeMeter")
			{
				if (_CheckLicense(plugInInfo.LicenseProtectionData))
				{
					return true;
				}
			}

			if (plugInInfo.AlternativeLicenseProtectionData != null && plugInInfo.AlternativeLicenseProtectionData.Length > 0 && plugInInfo.AlternativeLicenseProtectionData[0] == "CodeMeter")
			{
				if (_CheckLicense(plugInInfo.AlternativeLicenseProtectionData))
				{
					return true;
				}
			}

			return false;
		}

		private bool _CheckLicense(string[] licenseProtectionData)
		{
			try
			{
				// Index 1 holds a comma-separated list of product codes, so "10,20" yields two
				// codes, 10 and 20.
				string[] sProductCodes = licenseProtectionData[1].Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
				uint nFirmCode = uint.Parse(licenseProtectionData[2]);
				bool bAllowNetwork = false;
				// Options start at index 5. Indices 3 and 4 are not read here.
				for (int i = 5; i < licenseProtectionData.Length; i++)
				{
					if (licenseProtectionData[i].Equals("AllowNetwork"))
					{
						bAllowNetwork = true;
					}
				}
				
				IList<uint> productCodes = new List<uint>();
				foreach (string s in sProductCodes)
				{
					uint productCode;
					// Entries that do not parse as a uint are dropped rather than failing the
					// whole check.
					if (uint.TryParse(s, out productCode))
					{
						productCodes.Add(productCode);
					}
				}
				// The dongle handle is disposed of immediately, so success means only that the
				// lookup returned without throwing.
				using (CodeMeterDongle.FindByProductCode(productCodes, nFirmCode, bAllowNetwork, false))
				{
					return true;
				}
			}
			catch
			{
			}
			// This is reached when any step throws, such as a short array, a bad firm code or no
			// matching dongle, so every failure reports as unlicensed.
			return false;
		}

		/// <summary>Reports missing licenses for a set of plug-ins.</summary>
		/// <param name="plugInInfos">Error plug-in infos.</param>
		/// <returns>A <c>bool</c> value that indicates whether the program should Abort (<c>true</c>) or Continue (<c>false</c>).</returns>
		/// <remarks>
		/// <para>This method is a callback method called from the ElreVia licensing system once
		/// to notify about a plug-in set with missing licenses.</para>
		/// </remarks>
		public bool ReportMissingLicenses(IEnumerable<PlugInInformation> plugInInfos)
		{
			if (plugInInfos != null && _bReportMissingPlugins)
			{
				// The header is printed once, and only if at least one CodeMeter plug-in is
				// listed.
				bool bWriteHead = false;
				foreach (PlugInInformation pi in plugInInfos)
				{
					if (pi.LicenseProtectionData.Length > 0 && pi.LicenseProtectionData[0] == "CodeMeter")
					{
						if (bWriteHead == false)
						{
							Console.WriteLine("Some of your plug-ins require a license. However, no dongle with the suitable licenses could be found on your computer");
							Console.WriteLine();
							Console.WriteLine("Name / Company / Description / FirmCode / ProductCode");
							Console.WriteLine("-------------------------------------------------------------------------------------------------------------------------------------------------");
							bWriteHead = true;
						}
						try
						{
							// Index 1 is parsed here as a single number, and a row whose fields do
							// not parse is skipped without output.
							uint nProductCode = uint.Parse(pi.LicenseProtectionData[1]);
							uint nFirmCode = uint.Parse(pi.LicenseProtectionData[2]);
							Console.WriteLine(string.Format("{0} / {1} / {2} / {3} / {4}", pi.Title, pi.Company, pi.Description, nFirmCode, nProductCode));
						}
						catch { }
					}
				}
				// When reporting is enabled the process always ends with exit code 1, so the
				// return below is reached only when reporting is off or the set is null.
				Environment.Exit(1);
			}

			return false;
		}

		#endregion
	}
	#endregion
}
