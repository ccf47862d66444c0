using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Licensing;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.CodeMeter;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Main
{
	/// <summary>
	/// This reporter checks for CodeMeter licenses and, if it finds any missing licenses,
	/// it will display a "Missing Licenses" dialog. Custom license schemes will be simply
	/// verified for a validity
	/// </summary>
	internal class LicensingInitializationReporter : ILicensingInitializationReporter2
	{
		/// <summary>
		/// Defaults to the first ReporterUsage value until a caller sets Usage.
		/// </summary>
		private ReporterUsage _usage;		

		/// <summary>
		/// Check the validity for all known license schemes.
		/// </summary>
		/// <param name="plugInInfo">the plug-in info for with the license will be checked</param>
		/// <returns>true if the checked license is valid, otherwise false</returns>
		public bool CheckLicense(PlugInInformation plugInInfo)
		{
			if (plugInInfo == null)
				throw new ArgumentNullException("plugInInfo");
			if (plugInInfo.LicenseProtectionData == null)
				throw new ArgumentNullException ("plugInInfo.LicenseProtectionData");
 
			// A licence array is tried only when its first entry is "CodeMeter"; any other scheme
			// counts as not licensed here.
			if (plugInInfo.LicenseProtectionData.Length > 0 && plugInInfo.LicenseProtectionData[0] == "CodeMeter")
			{
				if (_CheckLicense(plugInInfo.LicenseProtectionData))
					return true;
			}
 
			// The alternative licence is tried only after the primary one failed or was not a
			// CodeMeter scheme.
			if (plugInInfo.AlternativeLicenseProtectionData != null &&
			    plugInInfo.AlternativeLicenseProtectionData.Length > 0 &&
				plugInInfo.AlternativeLicenseProtectionData[0] == "CodeMeter")
			{
				if (_CheckLicense(plugInInfo.AlternativeLicenseProtectionData))
					return true;
			}
			
			return false;
		}

		/// <summary>
		/// Expected layout: [0] scheme, [1] comma-separated product codes, [2] feature code, [5..]
		/// flags such as "AllowNetwork"; a short array or bad feature code is caught below and
		/// returns false.
		/// </summary>
		private bool _CheckLicense(string[] licenseProtectionData)
		{
			try 
			{
				string[] productCodes = licenseProtectionData[1].Split(
					new char[] {','},
					StringSplitOptions.RemoveEmptyEntries);
				uint featureCode = uint.Parse(licenseProtectionData[2]);
				bool bAllowNetworkUsage = false;

				// Entries 3 and 4 are skipped; in ReportMissingLicenses they hold the two links.
				for (int i = 5; i < licenseProtectionData.Length; i++)
				{
					if (licenseProtectionData[i].Equals("AllowNetwork"))
					{
						bAllowNetworkUsage = true;
					}
				}

				IList<uint> codes = new List<uint>();
				// Product codes that do not parse are dropped rather than failing the check; "10,
				// 20,x" yields only 10, since " 20" parses too but "x" does not.
				foreach (string stCode in productCodes)
				{
					uint code;
					if (uint.TryParse(stCode, out code))
					{
						codes.Add(code);
					}
				}

				// just ensure that there is a CmDongle with which we can unprotect the plugin
				using (CodeMeterDongle cmDongle = CodeMeterDongle.FindByProductCode(codes, featureCode, bAllowNetworkUsage, false))
				{
					return (true);
				}
			} 
			catch
			{
				// parsing error, unknown format or license not found
			}

			return false;
		}

		/// <summary>
		/// Displays the "Missing License" dialog if the passed plug-ins have got CodeMeter license schemes and 
		/// if the CodeMeter license could not be found
		/// </summary>
		/// <param name="plugInInfos">the plug-ins to be checked</param>
		/// <returns>true if the process should continue and otherwise false</returns>
		public bool ReportMissingLicenses(IEnumerable<PlugInInformation> plugInInfos)
		{
			List<RequiredLicenseInfo> missingLicenses = new List<RequiredLicenseInfo>();

			if (plugInInfos != null)
			{
				foreach (PlugInInformation pluginInfo in plugInInfos)
				{
					// A null LicenseProtectionData throws here and is not caught; CheckLicense
					// rejects it with ArgumentNullException instead.
					if (pluginInfo.LicenseProtectionData.Length > 0 && pluginInfo.LicenseProtectionData[0] == "CodeMeter")
					{
						try 
						{
							// Only a single product code is accepted here, so a comma list that
							// CheckLicense allows fails to parse and the plug-in is left out of
							// the report.
							uint productCode = uint.Parse(pluginInfo.LicenseProtectionData[1]);
							uint featureCode = uint.Parse(pluginInfo.LicenseProtectionData[2]);
							string linkToWebshop = pluginInfo.LicenseProtectionData[3];
							string linkToASRServer = pluginInfo.LicenseProtectionData[4];
							missingLicenses.Add(new RequiredLicenseInfo(productCode, featureCode, pluginInfo.Title, pluginInfo.Description, pluginInfo.Company, linkToWebshop, linkToASRServer, false));
						}
						catch
						{
							// ignore incomplete license info, because a missing license cannot be reported without productcode feature code and so on
						}
					}
					else
					{
						// An empty array adds nothing, so such a plug-in is never reported.
						if (pluginInfo.LicenseProtectionData.Length > 0)
						{
							// license scheme is not known
							missingLicenses.Add(new RequiredLicenseInfo(0, 0, pluginInfo.Title, String.Format(Properties.Resources.UnknownLicenseSchemeX0, pluginInfo.LicenseProtectionData[0], pluginInfo.Description), pluginInfo.Company, "", "", false));
						}
					}
				}
			}

			// Called even with an empty list, so the dialog is shown whether or not anything is
			// missing.
			return ReportMissingLicences(missingLicenses);
		}

		/// <summary>
		/// Displays the "Missing License" dialog for all missing licenses and returns true if the process 
		/// should continue and otherwise false
		/// </summary>
		/// <param name="missingLicenses">the missing licenses to display or an empty list</param>
		/// <returns>true if the process should continue and otherwise false</returns>
		protected virtual bool ReportMissingLicences(List<RequiredLicenseInfo> missingLicenses)
		{
            MissingLicenseDialog dlg = new MissingLicenseDialog();
		    dlg.ShowInTaskbar = true;
            dlg.ShowIcon = true;
		    // The enum is mapped by name, so every ReporterUsage member needs a
		    // MissingLicenseDialogUsage member of the same name or Enum.Parse throws.
		    dlg.Initialize(missingLicenses, (MissingLicenseDialogUsage)Enum.Parse(typeof(MissingLicenseDialogUsage), Usage.ToString()));
        	dlg.ShowDialog();

			switch (dlg.Result)
			{
                case MissingLicenseDialogResult.Continue:
                    return true;	
				case MissingLicenseDialogResult.Exit:
					return false;
				default:
				    // Any other dialog result ends the process with exit code 1 here.
				    Environment.Exit(1);
					return false; // to keep the compiler happy
			}
		}

		/// <summary>
		/// Gets or sets the usage of a reporter.
		/// </summary>
		public ReporterUsage Usage
		{
			get
			{
				return _usage;
			}
			set
			{
				_usage = value;
			}
		}
	}
}
