/*
 * Models an input signal pool: its Binary or Analog type, a generic list of configuration
 * settings, the parameters it feeds (destination usages) and an optional destination parameter,
 * plus ten typed settings such as inversion and the min and max input and output values. Read
 * builds an instance from a SignalPool XML element. Write emits the same element shape that Read
 * parses, so the two must change together. Validate reports the first problem as text, or null
 * when there is none. Write and Validate look only at ConfigurationSettingList, so a typed setting
 * reaches them only after ReInitializeGenericData copies the typed settings into that list.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Iodd.ApplicationConfiguration
{
	public class InputSignalPool
	{
		/// <summary>
		/// Element and attribute names used in the XML, and role strings handed to GetClone when a
		/// typed setting is stored.
		/// </summary>
		public const string ConstSignalPool = "SignalPool";
		public const string ConstType = "Type";
		public const string ConstBinary = "Binary";
		public const string ConstAnalog = "Analog";
		public const string ConstDestinationUsage = "DestinationUsage";
		public const string ConstDestinationParameter = "DestinationParameter";
		public const string ConstSettingRoleInversion = "Inversion";
		public const string ConstSettingRoleInputType = "InputType";
		public const string ConstSettingRoleInputValidBits = "InputValidBits";
		public const string ConstSettingRoleMinInputValue = "MinInputValue";
		public const string ConstSettingRoleMaxInputValue = "MaxInputValue";
		public const string ConstSettingRoleMinOutputValue = "MinOutputValue";
		public const string ConstSettingRoleMaxOutputValue = "MaxOutputValue";
		public const string ConstSettingRoleOutputType = "OutputType";
		public const string ConstSettingRoleOutputValidBits = "OutputValidBits";
		public const string ConstSettingRoleActivation = "Activation";

		
		/// <summary>
		/// Type can only be set here or in the copy constructor; all lists and settings start out
		/// null.
		/// </summary>
		public InputSignalPool(SignalPoolType type)
		{
			this.Type = type;
		}

		/// <summary>
		/// Builds new lists and new Parameter objects from original and copies settings through
		/// GetClone; a null original yields an instance with the default Type and nothing else set.
		/// </summary>
		public InputSignalPool(InputSignalPool original)
		{
			if (original == null)
				return;

			this.Type = original.Type;

			// Each assignment below goes through the property setter, which calls GetClone again
			// with that property's own role constant, so what is stored is a clone of the clone
			// made here.
			if (original.Inversion != null)
				this.Inversion = original.Inversion.GetClone(ConstSettingRoleInversion) as ConfigurationSettingAllowedValue;
			if (original.InputType != null)
				this.InputType = original.InputType.GetClone(ConstSettingRoleInputType) as ConfigurationSettingAllowedValue;
			if (original.InputValidBits != null)
				this.InputValidBits = original.InputValidBits.GetClone(ConstSettingRoleInputValidBits) as ConfigurationSettingLinearValue;
			if (original.MinInputValue != null)
				this.MinInputValue = original.MinInputValue.GetClone(ConstSettingRoleMinInputValue) as ConfigurationSettingLinearValue;
			if (original.MaxInputValue != null)
				this.MaxInputValue = original.MaxInputValue.GetClone(ConstSettingRoleMaxInputValue) as ConfigurationSettingLinearValue;

			if (original.OutputType != null)
				this.OutputType = original.OutputType.GetClone(ConstSettingRoleOutputType) as ConfigurationSettingAllowedValue;
			if (original.OutputValidBits != null)
				this.OutputValidBits = original.OutputValidBits.GetClone(ConstSettingRoleOutputValidBits) as ConfigurationSettingLinearValue;
			if (original.MinOutputValue != null)
				this.MinOutputValue = original.MinOutputValue.GetClone(ConstSettingRoleMinOutputValue) as ConfigurationSettingLinearValue;
			if (original.MaxOutputValue != null)
				this.MaxOutputValue = original.MaxOutputValue.GetClone(ConstSettingRoleMaxOutputValue) as ConfigurationSettingLinearValue;

			if (original.Activation != null)
				this.Activation = original.Activation.GetClone(ConstSettingRoleMaxOutputValue) as ConfigurationSettingAllowedValue;

			// Null entries in the source list are dropped; each remaining setting is cloned with
			// its own Role.
			if (original.ConfigurationSettingList != null)
			{
				this.ConfigurationSettingList = new List<ConfigurationSetting>();
				foreach (var f in original.ConfigurationSettingList)
				{
					if (f != null)
						this.ConfigurationSettingList.Add(f.GetClone(f.Role));
				}
			}

			if (original.DestinationUsageList != null)
			{
				this.DestinationUsageList = new List<Parameter>();
				foreach (var f in original.DestinationUsageList)
				{
					// Only Index and SubIndex are carried over into the new Parameter.
					this.DestinationUsageList.Add(new Parameter(f.Index, f.SubIndex));
				}
			}

			if (original.DestinationParameter != null)
				this.DestinationParameter = new Parameter(original.DestinationParameter.Index, original.DestinationParameter.SubIndex);
		}

		public SignalPoolType Type
		{
			get;
		}

		/// <summary>
		/// Generic settings that Write serializes and Validate checks; it stays null rather than
		/// empty when Read found none.
		/// </summary>
		public IList<ConfigurationSetting> ConfigurationSettingList { get; set; }

		/// <summary>
		/// Parameters this pool feeds; from outside the assembly it changes only through
		/// AddDestinationUsage, RemoveDestinationUsage and ClearDestinationUsageList.
		/// </summary>
		public List<Parameter> DestinationUsageList { get; internal set; }

		public Parameter DestinationParameter { get; set; }

		/// <summary>
		/// Parses a SignalPool element; each child list is created only when at least one matching
		/// child exists, so a pool without such children keeps null lists.
		/// </summary>
		public static InputSignalPool Read(XmlElement xmlSignalPool)
		{
			if (xmlSignalPool == null)
				throw new ArgumentNullException(nameof(xmlSignalPool));

			SignalPoolType? type = null;
			// GetAttribute returns an empty string when Type is missing, which falls through to
			// the exception, as does any spelling other than exactly Binary or Analog because
			// Equals compares case-sensitively.
			string attributeType = xmlSignalPool.GetAttribute(ConstType);
			if (attributeType.Equals(ConstBinary))
				type = SignalPoolType.Binary;
			else if (attributeType.Equals(ConstAnalog))
				type = SignalPoolType.Analog;
			else
				throw new Exception("Invalid value for attribute Type");

			InputSignalPool signalPool = new InputSignalPool(type.Value);

			// Relative XPath, so only direct ConfigurationSetting children are picked up; entries
			// for which ConfigurationSetting.Read returns null are skipped without error.
			XmlNodeList xmlNodeList = xmlSignalPool.SelectNodes("ConfigurationSetting");
			if (xmlNodeList != null && 0 < xmlNodeList.Count)
			{
				signalPool.ConfigurationSettingList = new List<ConfigurationSetting>();
				foreach (var node in xmlNodeList)
				{
					if (node is XmlElement xmlElement)
					{
						var configurationSetting = ConfigurationSetting.Read(xmlElement);
						if (configurationSetting != null)
							signalPool.ConfigurationSettingList.Add(configurationSetting);
					}
				}
			}

			xmlNodeList = xmlSignalPool.SelectNodes(ConstDestinationUsage);
			if (xmlNodeList != null && 0 < xmlNodeList.Count)
			{
				signalPool.DestinationUsageList = new List<Parameter>();
				foreach (var node in xmlNodeList)
				{
					if (node is XmlElement xmlElement)
					{
						var parameter = Parameter.Read(xmlElement);
						if (parameter != null)
							signalPool.DestinationUsageList.Add(parameter);
					}
				}
			}

			// Only the first DestinationParameter child is read; any further ones are ignored.
			if (xmlSignalPool.SelectSingleNode(ConstDestinationParameter) is XmlElement xmlDestinationParameter)
				signalPool.DestinationParameter = Parameter.Read(xmlDestinationParameter);

			return signalPool;
		}

		/// <summary>
		/// Returns the first problem as text prefixed with the class name, or null. Each setting
		/// must validate and have a distinct SubIndexOffset, each destination usage must validate
		/// and be unique by Index and SubIndex, and the destination parameter must validate.
		/// </summary>
		public string Validate()
		{
			if (this.ConfigurationSettingList != null && 0 < this.ConfigurationSettingList.Count)
			{
				List<ConfigurationSetting> filteredList = new List<ConfigurationSetting>();
				foreach (var setting in this.ConfigurationSettingList)
				{
					string errorText = setting.Validate();
					if (errorText != null)
						return this.GetType().Name + ": " + errorText;

					// Each setting is compared against the ones already accepted; for offsets 1,
					// 2, 1 the third setting reports SubIndexOffset=1.
					foreach (var item in filteredList)
					{
						if (setting.SubIndexOffset == item.SubIndexOffset)
							return string.Format("{0}: Multiple configuration settings with SubIndexOffset={1}", this.GetType().Name, setting.SubIndexOffset);
					}
					filteredList.Add(setting);
				}
			}

			if (this.DestinationUsageList != null && 0 < this.DestinationUsageList.Count)
			{
				List<Parameter> filteredParameterList = new List<Parameter>();
				foreach (var parameter in this.DestinationUsageList)
				{
					string errorText = parameter.Validate();
					if (errorText != null)
						return this.GetType().Name + ": DestinationUsage: " + errorText;

					foreach (var item in filteredParameterList)
					{
						// Example: Index 26 with SubIndex 3 appearing twice reports 0x001A:3, the
						// index padded to four hex digits.
						if (parameter.Index == item.Index && parameter.SubIndex == item.SubIndex)
							return string.Format("{0}: Multiple used destinations 0x{1:X4}:{2:D}", this.GetType().Name, parameter.Index, parameter.SubIndex);
					}
					filteredParameterList.Add(parameter);
				}
			}

			if (this.DestinationParameter != null)
			{
				string errorText = this.DestinationParameter.Validate();
				if (errorText != null)
					return this.GetType().Name + ": DestinationParameter: " + errorText;
			}

			return null;
		}

		/// <summary>
		/// Appends a SignalPool element to parentElement. Type is written by its enum name, which
		/// matches the Binary and Analog strings Read accepts. Typed settings are not written
		/// directly, only what ConfigurationSettingList holds.
		/// </summary>
		internal static void Write(InputSignalPool inputSignalPool, XmlDocument cfgXmlDocument, XmlElement parentElement)
		{
			XmlElement eleSignalPool = cfgXmlDocument.CreateElement(ConstSignalPool);
			parentElement.AppendChild(eleSignalPool);

			XmlAttribute attType = cfgXmlDocument.CreateAttribute(ConstType);
			attType.Value = inputSignalPool.Type.ToString();
			eleSignalPool.Attributes.Append(attType);

			if (inputSignalPool.ConfigurationSettingList != null)
			{
				foreach (ConfigurationSetting configurationSetting in inputSignalPool.ConfigurationSettingList)
					ConfigurationSetting.Write(configurationSetting, cfgXmlDocument, eleSignalPool);
			}

			if (inputSignalPool.DestinationUsageList != null)
			{
				foreach (Parameter parameter in inputSignalPool.DestinationUsageList)
					Parameter.Write(ConstDestinationUsage, parameter, cfgXmlDocument, eleSignalPool);
			}

			if (inputSignalPool.DestinationParameter != null)
				Parameter.Write(ConstDestinationParameter, inputSignalPool.DestinationParameter, cfgXmlDocument, eleSignalPool);
		}

		/// <summary>
		/// A null parameter is ignored; duplicates are not checked here, only later by Validate.
		/// </summary>
		public void AddDestinationUsage(Parameter parameter)
		{
			if (parameter == null)
				return;

			if (DestinationUsageList == null)
				DestinationUsageList = new List<Parameter>();

			DestinationUsageList.Add(parameter);
		}

		/// <summary>
		/// Matches by Index and SubIndex rather than by reference, and removes at most one entry
		/// even when several match.
		/// </summary>
		public void RemoveDestinationUsage(Parameter parameter)
		{
			if (parameter == null)
				return;

			if (DestinationUsageList == null)
				return;

			Parameter found = null;
			foreach (var item in this.DestinationUsageList)
			{
				if (item.Index == parameter.Index && item.SubIndex == parameter.SubIndex)
				{
					found = item;
					break;
				}
			}

			if (found != null)
				this.DestinationUsageList.Remove(found);
		}

		public void ClearDestinationUsageList()
		{
			// Leaves an empty list object in place rather than setting the property to null; does
			// nothing when the list was never created.
			DestinationUsageList?.Clear();
		}




		/// <summary>
		/// Backing field; the setter stores what GetClone returns for the Inversion role instead of
		/// the passed object, and null clears it.
		/// </summary>
		ConfigurationSettingAllowedValue inversion;

		public ConfigurationSettingAllowedValue Inversion
		{
			get
			{
				return this.inversion;
			}
			set
			{
				this.inversion = value?.GetClone(InputSignalPool.ConstSettingRoleInversion) as ConfigurationSettingAllowedValue;
			}
		}



		/// <summary>
		/// Same clone-on-set pattern with the InputType role; the as cast turns a clone of another
		/// type into null.
		/// </summary>
		ConfigurationSettingAllowedValue inputType;

		public ConfigurationSettingAllowedValue InputType
		{
			get
			{
				return this.inputType;
			}
			set
			{
				this.inputType = value?.GetClone(InputSignalPool.ConstSettingRoleInputType) as ConfigurationSettingAllowedValue;
			}
		}




		/// <summary>
		/// Linear-value settings follow the same pattern, cast to ConfigurationSettingLinearValue.
		/// </summary>
		ConfigurationSettingLinearValue inputValidBits;

		public ConfigurationSettingLinearValue InputValidBits
		{
			get
			{
				return this.inputValidBits;
			}
			set
			{
				this.inputValidBits = value?.GetClone(InputSignalPool.ConstSettingRoleInputValidBits) as ConfigurationSettingLinearValue;
			}
		}



		ConfigurationSettingLinearValue minInputValue;

		public ConfigurationSettingLinearValue MinInputValue
		{
			get
			{
				return this.minInputValue;
			}
			set
			{
				this.minInputValue = value?.GetClone(InputSignalPool.ConstSettingRoleMinInputValue) as ConfigurationSettingLinearValue;
			}
		}


		ConfigurationSettingLinearValue maxInputValue;

		public ConfigurationSettingLinearValue MaxInputValue
		{
			get
			{
				return this.maxInputValue;
			}
			set
			{
				this.maxInputValue = value?.GetClone(InputSignalPool.ConstSettingRoleMaxInputValue) as ConfigurationSettingLinearValue;
			}
		}



		ConfigurationSettingLinearValue minOutputValue;

		public ConfigurationSettingLinearValue MinOutputValue
		{
			get
			{
				return this.minOutputValue;
			}
			set
			{
				this.minOutputValue = value?.GetClone(InputSignalPool.ConstSettingRoleMinOutputValue) as ConfigurationSettingLinearValue;
			}
		}


		ConfigurationSettingLinearValue maxOutputValue;

		public ConfigurationSettingLinearValue MaxOutputValue
		{
			get
			{
				return this.maxOutputValue;
			}
			set
			{
				this.maxOutputValue = value?.GetClone(InputSignalPool.ConstSettingRoleMaxOutputValue) as ConfigurationSettingLinearValue;
			}
		}



		ConfigurationSettingAllowedValue outputType;

		public ConfigurationSettingAllowedValue OutputType
		{
			get
			{
				return this.outputType;
			}
			set
			{
				this.outputType = value?.GetClone(InputSignalPool.ConstSettingRoleOutputType) as ConfigurationSettingAllowedValue;
			}
		}



		ConfigurationSettingLinearValue outputValidBits;

		public ConfigurationSettingLinearValue OutputValidBits
		{
			get
			{
				return this.outputValidBits;
			}
			set
			{
				this.outputValidBits = value?.GetClone(InputSignalPool.ConstSettingRoleOutputValidBits) as ConfigurationSettingLinearValue;
			}
		}




		/// <summary>
		/// Cloned with the Activation role on every set, including the assignment made by the copy
		/// constructor.
		/// </summary>
		ConfigurationSettingAllowedValue activation;

		public ConfigurationSettingAllowedValue Activation
		{
			get
			{
				return this.activation;
			}
			set
			{
				this.activation = value?.GetClone(InputSignalPool.ConstSettingRoleActivation) as ConfigurationSettingAllowedValue;
			}
		}


		/// <summary>
		/// Replaces ConfigurationSettingList with the non-null typed settings in a fixed order,
		/// from inversion through activation, and discards any other entries it held. The list
		/// holds the same objects the properties return, so a later edit to one is seen through
		/// both. Example: with only Inversion and MaxInputValue set, the list has those two
		/// entries.
		/// </summary>
		public void ReInitializeGenericData()
		{
			List<ConfigurationSetting> configurationSettings = new List<ConfigurationSetting>();

			if (this.Inversion != null)
				configurationSettings.Add(this.Inversion);
			if (this.InputType != null)
				configurationSettings.Add(this.InputType);
			if (this.InputValidBits != null)
				configurationSettings.Add(this.InputValidBits);
			if (this.MinInputValue != null)
				configurationSettings.Add(this.MinInputValue);
			if (this.MaxInputValue != null)
				configurationSettings.Add(this.MaxInputValue);
			if (this.MinOutputValue != null)
				configurationSettings.Add(this.MinOutputValue);
			if (this.MaxOutputValue != null)
				configurationSettings.Add(this.MaxOutputValue);
			if (this.OutputType != null)
				configurationSettings.Add(this.OutputType);
			if (this.OutputValidBits != null)
				configurationSettings.Add(this.OutputValidBits);
			if (this.Activation != null)
				configurationSettings.Add(this.Activation);

			this.ConfigurationSettingList = configurationSettings;
		}

		/// <summary>
		/// Example: an analog pool gives InputSignalPool: Analog, using the runtime type name.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}: {1}", this.GetType().Name, this.Type);
		}
	}
}
