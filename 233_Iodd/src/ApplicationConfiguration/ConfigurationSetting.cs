using System;
using System.Globalization;
using System.Xml;

namespace Iodd.ApplicationConfiguration
{
	/// <summary>
	/// One configuration value of a signal pool or of the port, addressed by its SubIndexOffset
	/// from the configuration base address. Read gives this generic form; the typed settings
	/// (linear value, allowed value) keep their device value in ValueText as well.
	/// </summary>
	public class ConfigurationSetting
	{
		public const string ConstConfigurationSetting = "ConfigurationSetting";
		public const string ConstRole = "Role";
		public const string ConstSubIndexOffset = "SubIndexOffset";
		public const string ConstId = "Id";
		public const string ConstValueType = "ValueType";
		public const string ConstValue = "Value";

		/// <summary>
		/// How ValueText is to be taken: a raw device value, a scaled value or a text.
		/// </summary>
		public enum ParameterValueType
		{
			NonScaled,
			Scaled,
			VISIBLE_STRING,
		}

		public ConfigurationSetting(string role, int subIndexOffset, string id, ParameterValueType valueType, string valueText)
		{
			Role = role;
			SubIndexOffset = subIndexOffset;
			Id = id;
			ValueType = valueType;
			ValueText = valueText;
		}

		public string Role { get; internal set; }

		public int SubIndexOffset { get; set; }

		public string Id { get; set; }

		public ParameterValueType ValueType { get; protected set; }

		public virtual string ValueText { get; set; }

		/// <summary>
		/// Copy of this setting under the given role.
		/// </summary>
		public virtual ConfigurationSetting GetClone(string role)
		{
			return new ConfigurationSetting(role, SubIndexOffset, Id, ValueType, ValueText);
		}

		public virtual string Validate()
		{
			if (0 > SubIndexOffset || 255 < SubIndexOffset)
				return string.Format("{0} {1}: Invalid SubIndexOffset {2}", GetType().Name, Role, SubIndexOffset);
			if (ValueText == null)
				return string.Format("{0} {1}: Missing value", GetType().Name, Role);
			return null;
		}

		/// <summary>
		/// Returns null when SubIndexOffset is missing or not a number.
		/// </summary>
		public static ConfigurationSetting Read(XmlElement xmlConfigurationSetting)
		{
			if (xmlConfigurationSetting == null)
				throw new ArgumentNullException(nameof(xmlConfigurationSetting));

			if (!int.TryParse(xmlConfigurationSetting.GetAttribute(ConstSubIndexOffset), NumberStyles.Integer, CultureInfo.InvariantCulture, out int subIndexOffset))
				return null;

			ParameterValueType valueType = ParameterValueType.NonScaled;
			string textValueType = xmlConfigurationSetting.GetAttribute(ConstValueType);
			if (!string.IsNullOrEmpty(textValueType) && !Enum.TryParse(textValueType, out valueType))
				return null;

			string id = xmlConfigurationSetting.GetAttribute(ConstId);
			return new ConfigurationSetting(xmlConfigurationSetting.GetAttribute(ConstRole), subIndexOffset, string.IsNullOrEmpty(id) ? null : id,
				valueType, xmlConfigurationSetting.HasAttribute(ConstValue) ? xmlConfigurationSetting.GetAttribute(ConstValue) : null);
		}

		internal static void Write(ConfigurationSetting configurationSetting, XmlDocument cfgXmlDocument, XmlElement parentElement)
		{
			XmlElement xmlElement = cfgXmlDocument.CreateElement(ConstConfigurationSetting);
			parentElement.AppendChild(xmlElement);
			if (!string.IsNullOrEmpty(configurationSetting.Role))
				xmlElement.SetAttribute(ConstRole, configurationSetting.Role);
			xmlElement.SetAttribute(ConstSubIndexOffset, configurationSetting.SubIndexOffset.ToString(CultureInfo.InvariantCulture));
			if (!string.IsNullOrEmpty(configurationSetting.Id))
				xmlElement.SetAttribute(ConstId, configurationSetting.Id);
			xmlElement.SetAttribute(ConstValueType, configurationSetting.ValueType.ToString());
			if (configurationSetting.ValueText != null)
				xmlElement.SetAttribute(ConstValue, configurationSetting.ValueText);
		}

		public override string ToString()
		{
			return string.Format("{0} {1}: SubIndexOffset={2}, Value={3}", GetType().Name, Role, SubIndexOffset, ValueText);
		}
	}
}
