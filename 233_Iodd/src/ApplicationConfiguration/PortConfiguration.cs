/*
 * Holds the IO-Link port settings in two forms. The first is six typed properties, each storing a
 * clone tagged with a fixed role. The second is the generic ConfigurationSettingList, which Read,
 * Validate and Write work on. Call ReInitializeGenericData after setting the typed properties,
 * otherwise Write does not see them. After Read, only the list is filled. The copy constructor
 * copies both forms.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Iodd.ApplicationConfiguration
{
	/// <summary>
	/// Settings of the IO-Link port itself (validation and backup method, revision check, cycle
	/// time, error and warning response). Like the signal pools, the typed settings are written
	/// through the generic list that ReInitializeGenericData fills.
	/// </summary>
	public class PortConfiguration
	{
		public const string ConstPortConfiguration = "PortConfiguration";

		private ConfigurationSettingAllowedValue validationMethod;
		private ConfigurationSettingAllowedValue backupMethod;
		private ConfigurationSettingAllowedValue revisionIdCheck;
		private ConfigurationSettingLinearValue portCycleTime;
		private ConfigurationSettingAllowedValue errorResponse;
		private ConfigurationSettingAllowedValue warningResponse;

		public PortConfiguration() { }

		internal PortConfiguration(PortConfiguration original)
		{
			if (original == null)
				return;

			// The typed values are assigned through the setters, so each one is cloned again under
			// its role instead of being shared.
			ValidationMethod = original.ValidationMethod;
			BackupMethod = original.BackupMethod;
			RevisionIdCheck = original.RevisionIdCheck;
			PortCycleTime = original.PortCycleTime;
			ErrorResponse = original.ErrorResponse;
			WarningResponse = original.WarningResponse;

			if (original.ConfigurationSettingList != null)
			{
				ConfigurationSettingList = new List<ConfigurationSetting>();
				foreach (var f in original.ConfigurationSettingList)
				{
					// Null entries are dropped, and each clone keeps the role of its original.
					if (f != null)
						ConfigurationSettingList.Add(f.GetClone(f.Role));
				}
			}
		}

		public IList<ConfigurationSetting> ConfigurationSettingList { get; set; }

		/// <summary>
		/// Each setter stores whatever GetClone returns for its fixed role, cast back to the
		/// property's type. Assigning null clears the property.
		/// </summary>
		public ConfigurationSettingAllowedValue ValidationMethod { get => validationMethod; set => validationMethod = value?.GetClone("ValidationMethod") as ConfigurationSettingAllowedValue; }
		public ConfigurationSettingAllowedValue BackupMethod { get => backupMethod; set => backupMethod = value?.GetClone("BackupMethod") as ConfigurationSettingAllowedValue; }
		public ConfigurationSettingAllowedValue RevisionIdCheck { get => revisionIdCheck; set => revisionIdCheck = value?.GetClone("RevisionIdCheck") as ConfigurationSettingAllowedValue; }
		public ConfigurationSettingLinearValue PortCycleTime { get => portCycleTime; set => portCycleTime = value?.GetClone("PortCycleTime") as ConfigurationSettingLinearValue; }
		public ConfigurationSettingAllowedValue ErrorResponse { get => errorResponse; set => errorResponse = value?.GetClone("ErrorResponse") as ConfigurationSettingAllowedValue; }
		public ConfigurationSettingAllowedValue WarningResponse { get => warningResponse; set => warningResponse = value?.GetClone("WarningResponse") as ConfigurationSettingAllowedValue; }

		/// <summary>
		/// Only the generic list is read; the typed properties stay null.
		/// </summary>
		public static PortConfiguration Read(XmlElement xmlPortConfiguration)
		{
			if (xmlPortConfiguration == null)
				throw new ArgumentNullException(nameof(xmlPortConfiguration));

			PortConfiguration portConfiguration = new PortConfiguration();
			XmlNodeList xmlNodeList = xmlPortConfiguration.SelectNodes(ConfigurationSetting.ConstConfigurationSetting);
			// When the element has no settings, the list stays null rather than empty. Entries
			// that ConfigurationSetting.Read returns as null are skipped.
			if (xmlNodeList != null && 0 < xmlNodeList.Count)
			{
				portConfiguration.ConfigurationSettingList = new List<ConfigurationSetting>();
				foreach (var node in xmlNodeList)
				{
					if (node is XmlElement xmlElement && ConfigurationSetting.Read(xmlElement) is ConfigurationSetting setting)
						portConfiguration.ConfigurationSettingList.Add(setting);
				}
			}
			return portConfiguration;
		}

		public string Validate()
		{
			if (ConfigurationSettingList == null)
				return null;

			// Each setting is validated before its SubIndexOffset is compared with the earlier
			// ones, and the first error of either kind is returned. Example: offsets 1, 2 and 1
			// fail on the third entry as a duplicate.
			List<ConfigurationSetting> known = new List<ConfigurationSetting>();
			foreach (var setting in ConfigurationSettingList)
			{
				string errorText = setting.Validate();
				if (errorText != null)
					return GetType().Name + ": " + errorText;
				foreach (var item in known)
				{
					if (setting.SubIndexOffset == item.SubIndexOffset)
						return string.Format("{0}: Multiple configuration settings with SubIndexOffset={1}", GetType().Name, setting.SubIndexOffset);
				}
				known.Add(setting);
			}
			return null;
		}

		internal static void Write(PortConfiguration portConfiguration, XmlDocument cfgXmlDocument, XmlElement parentElement)
		{
			XmlElement xmlElement = cfgXmlDocument.CreateElement(ConstPortConfiguration);
			parentElement.AppendChild(xmlElement);
			// A null list writes an empty PortConfiguration element.
			if (portConfiguration.ConfigurationSettingList != null)
			{
				foreach (var setting in portConfiguration.ConfigurationSettingList)
					ConfigurationSetting.Write(setting, cfgXmlDocument, xmlElement);
			}
		}

		/// <summary>
		/// Replaces the generic list with the typed settings that are set.
		/// </summary>
		public void ReInitializeGenericData()
		{
			// The order is fixed: ValidationMethod, BackupMethod, RevisionIdCheck, PortCycleTime,
			// ErrorResponse, WarningResponse, with unset properties skipped. Anything the list
			// held before, such as settings from Read, is discarded.
			List<ConfigurationSetting> list = new List<ConfigurationSetting>();
			foreach (ConfigurationSetting setting in new ConfigurationSetting[] { ValidationMethod, BackupMethod, RevisionIdCheck, PortCycleTime, ErrorResponse, WarningResponse })
			{
				if (setting != null)
					list.Add(setting);
			}
			ConfigurationSettingList = list;
		}
	}
}
