/*
 * Gathers the licences that installed plug-ins and managed libraries require and matches them
 * against installed licences, as a base class whose subclasses supply the dongle check and the
 * firm codes of a container. Both collectors build their list on the first call, keep it in a
 * static field shared by every instance and subclass, and copy it into the caller's list on later
 * calls. GetFirmCodesToDisplay merges the required firm codes with the container's codes, and
 * CheckRequiredLicenses appends a wrapper for each requirement no valid installed licence meets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LicenseManagement;
// The licence manager's licences; the dongle part (470) holds an ILicenseInfo too.
using ILicenseInfo = PELTELOR.ElreVia.LicenseManagement.ILicenseInfo;
using LicenseState = PELTELOR.ElreVia.LicenseManagement.LicenseState;
// A required licence (470's RequiredLicenseInfo) tells its firm codes through the dongle part's ILicenseInfo2.
using ILicenseInfo2 = PELTELOR.ElreVia.CodeMeter.ILicenseInfo2;
using System.Windows.Forms;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace LicenseManager
{
	public abstract class BaseLicenseProvider
	{
		protected abstract bool IsPatchProtectionDongle(CodeMeterDongleInfo dongleInfo);

		/// <summary>
		/// Supplies firm codes that GetFirmCodesToDisplay adds after those of the required
		/// licences.
		/// </summary>
		protected abstract IEnumerable<uint> GetAPLicenseFirmCodes(ILicenseContainer container);

		/// <summary>
		/// True only when the product code equals the helper constant and the firm code is one of
		/// the two listed values.
		/// </summary>
		protected bool IsPatchProtectionLicense(CodeMeterLicenseInfo licenseInfo)
		{
			return licenseInfo.ProductCode == LicenseHelper.PATCHPROTECTION_PRODUCTCODE
				&& (licenseInfo.FirmCode == 5000304u
					|| licenseInfo.FirmCode == 6000437u);
		}

		/// <summary>
		/// Null until the first call; after that, new plug-ins are not picked up.
		/// </summary>
		private static List<RequiredLicenseInfo> _requiredPlugInLicenseInfos;
		protected static void CollectRequiredPlugInLicenses(List<RequiredLicenseInfo> list)
		{
			if (_requiredPlugInLicenseInfos != null)
			{
				list.AddRange(_requiredPlugInLicenseInfos);
				return;
			}

			// The cache is assigned before the loop because AddRequiredPlugInLicenseInfo adds
			// straight into it.
			_requiredPlugInLicenseInfos = new List<RequiredLicenseInfo>();

			foreach (var id in ComponentManager.Singleton.PlugInCache.GetPlugInsFast())
			{
				foreach (var version in ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(id))
				{
					var plugInInfo = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(new PlugInName(id, version));

					//Only required LicenseProtectionData and valid license restrictions (CodeMeter, FirmCode, ProductCode) will be added to our list
					AddRequiredPlugInLicenseInfo(plugInInfo);
				}
			}

			list.AddRange(_requiredPlugInLicenseInfos);
		}

		/// <summary>
		/// Reads LicenseProtectionData positionally: [0] protection marker, [1] firm code, [2]
		/// product code, [3] activation URL, [4] activation mail, [5..] flags. Any parse failure or
		/// array too short throws into the empty catch, so that plug-in adds no entry.
		/// </summary>
		private static void AddRequiredPlugInLicenseInfo(PlugInInformation plugInInformation)
		{
			if (plugInInformation?.LicenseProtectionData == null)
				return;

			if (plugInInformation.LicenseProtectionData.Length == 0)
				return;

			if (plugInInformation.LicenseProtectionData[0] != "CodeMeter")
				return;

			try
			{
				var firmCode = uint.Parse(plugInInformation.LicenseProtectionData[1]);
				var productCode = uint.Parse(plugInInformation.LicenseProtectionData[2]);

				var activationUrl = plugInInformation.LicenseProtectionData[3];
				var activationMail = plugInInformation.LicenseProtectionData[4];

				var firmCodes = new List<uint>() { firmCode };

				// Valid alternative data replaces product code, URL and mail, but the primary firm
				// code stays the first constructor argument.
				if (plugInInformation.AlternativeLicenseProtectionData != null &&
				    plugInInformation.AlternativeLicenseProtectionData.Length != 0 &&
				    plugInInformation.AlternativeLicenseProtectionData[0] == "CodeMeter")
				{
					productCode = uint.Parse(plugInInformation.AlternativeLicenseProtectionData[2]);
					activationUrl = plugInInformation.AlternativeLicenseProtectionData[3];
					activationMail = plugInInformation.AlternativeLicenseProtectionData[4];

					// Comma-separated codes; entries that do not parse are skipped, e.g.
					// "200,x,300" adds 200 and 300.
					foreach (var fc in plugInInformation.AlternativeLicenseProtectionData[1].Split(','))
					{
						if (uint.TryParse(fc, out var res))
						{
							firmCodes.Add(res);
						}
					}
				}

				bool allowNetwork = false;

				// The flag may appear at any index from 5 on; its position does not matter.
				for (int i = 5; i < plugInInformation.LicenseProtectionData.Length; i++)
				{
					if (plugInInformation.LicenseProtectionData[i].Equals("AllowNetwork"))
						allowNetwork = true;
				}

				//prevent duplicated firmcodes
				var distinct = new HashSet<uint>(firmCodes);

				_requiredPlugInLicenseInfos.Add(new RequiredLicenseInfo(
					firmCode, distinct.ToList(),
					productCode, plugInInformation.Title, plugInInformation.Description, plugInInformation.Company, activationUrl, activationMail, allowNetwork));
			}
			catch
			{
				//do nothing
			}
		}


		private static List<RequiredLicenseInfo> _requiredLibraryLicenseInfos;
		protected static void CollectRequiredLibraryLicenses(List<RequiredLicenseInfo> list)
		{
			if (_requiredLibraryLicenseInfos != null)
			{
				list.AddRange(_requiredLibraryLicenseInfos);
				return;
			}

			// With no library manager the cache stays null, so the next call tries again.
			var libMan = APEnvironment.TryCreateManagedLibraryMgr();
			if (libMan == null)
				return;

			_requiredLibraryLicenseInfos = new List<RequiredLicenseInfo>();

			foreach (IManagedLibrary library in libMan.GetAllLibraries(false))
			{
				// Libraries without IManagedLibrary5 or without this kind of licence info are
				// skipped.
				var libLicenseInfo = (library as IManagedLibrary5)?.RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo;
				if (libLicenseInfo == null)
					continue;

				// E.g. title "Util" and version 3.5 give "Util, 3.5".
				string title = $"{library.Title}, {library.Version}";
				string description = GetProjectInfoValue(library, "Description");
				string company = library.Company;

				var firmCodes = new List<uint>() { libLicenseInfo.FirmCode };
				if ((libLicenseInfo as ICodeMeterLibraryLicenseInfo2)?.AlternativeFirmCodes != null)
				{
					firmCodes.AddRange((libLicenseInfo as ICodeMeterLibraryLicenseInfo2).AlternativeFirmCodes);
				}

				//prevent duplicated firmcodes
				var distinct = new HashSet<uint>(firmCodes);

				// Libraries never allow network licences here.
				_requiredLibraryLicenseInfos.Add(new RequiredLicenseInfo(
					libLicenseInfo.FirmCode, distinct.ToList(),
					libLicenseInfo.ProductCode, title, description, company, libLicenseInfo.ActivationUrl, libLicenseInfo.ActivationMail, false));
			}

			list.AddRange(_requiredLibraryLicenseInfos);
		}

		private static string GetProjectInfoValue(IManagedLibrary library, string key)
		{
			// Returns the value as a string when ProjectInfo exists and its ContainsValue check
			// for the key succeeds; otherwise an empty string.
			return library.ProjectInfo != null && library.ProjectInfo.ContainsValue(key) ? library.ProjectInfo.GetValue(key).ToString() : string.Empty;
		}

		/// <summary>
		/// A HashSet holds each primary and alternative firm code once, so overlaps between
		/// licences and the container do not repeat.
		/// </summary>
		protected uint[] GetFirmCodesToDisplay(ILicenseContainer container, IList<RequiredLicenseInfo> requiredLicenses)
		{
			HashSet<uint> firmCodes = new HashSet<uint>(); // distinct firm codes
			if (requiredLicenses != null)
			{
				firmCodes.AddRange(requiredLicenses.Select(l => l.FirmCode));
				firmCodes.AddRange(requiredLicenses.SelectMany(l => l.FirmCodes));
			}

			//add all runtimes licenses also
			firmCodes.AddRange(GetAPLicenseFirmCodes(container));

			return firmCodes.ToArray();
		}

		/// <summary>
		/// Mutates licenses in place, so the caller's list grows by one entry per unmet
		/// requirement.
		/// </summary>
		protected void CheckRequiredLicenses(List<RequiredLicenseInfo> requiredLicenses, List<ILicenseInfo> licenses)
		{
			if (requiredLicenses.Any()) // check for required licenses
			{
				foreach (var requiredLicense in requiredLicenses)
				{
					// Only the first valid licence with the same product code is checked, whatever
					// its firm code.
					var installedLicence = licenses.FirstOrDefault(license => license.ProductCode == requiredLicense.ProductCode && license.State == LicenseState.Valid);
					if (installedLicence != null)
					{
						// Met only when the requirement lists the installed firm code: required
						// product 7 with codes 100 and 200 against a valid product 7 licence with
						// firm 300 is not met.
						if (requiredLicense is ILicenseInfo2 licInfo2 && licInfo2.FirmCodes.Contains(installedLicence.FirmCode))
							continue;
					}
					licenses.Add(new LicenseInfoWrapper(requiredLicense));
				}
			}
		}

		/// <summary>
		/// Deferred filter; the array is read when the result is enumerated.
		/// </summary>
		protected IEnumerable<CodeMeterLicenseInfo> GetLicensesWithValidFirmCodes(CodeMeterLicenseInfo[] licenses)
		{
			return licenses.Where(l => l.FirmCode != 0); // lic(es) with 0-firm code is (are) useless for us
		}

		protected BaseLicenseProvider()
		{
		}
	}
}
