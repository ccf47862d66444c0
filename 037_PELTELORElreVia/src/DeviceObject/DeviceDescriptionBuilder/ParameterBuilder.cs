using System;
using System.Xml;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Class is used to add a Parameter in a XML Device Description.
	/// </summary>
	internal class ParameterBuilder : BuilderBase, IBuilderParameter14
	{
		/// <summary>
		/// The allowed named children are passed to the base class; InsertChild uses this list to
		/// place Name, Unit, Description, FilterFlags and Custom.
		/// </summary>
		private static string[] s_childNames = new string[] { "Name", "Unit", "Description", "FilterFlags", "Custom" };

		private readonly SetFilterHelper _setFilterHelper;
		private readonly SetUnitHelper _setUnitHelper;
		private readonly SetDescriptionHelper _setDescriptionHelper;
		private readonly CustomTypeHelper _customTypeHelper;
		/// <summary>
		/// All Set... attribute methods write to this Attributes child, not to the Parameter
		/// element itself.
		/// </summary>
		private readonly NodeBuilder _xmlAttributes;

		/// <summary>
		/// Creates an object of a Parameter.
		/// </summary>
		/// <param name="context">Builder context object.</param>
		/// <param name="nParameterId">Number of the parameter.</param>
		/// <param name="stType">Type of the parameter.</param>
		/// <param name="name">The display name of the parameter.</param>
		/// <param name="defaultValueType">Default value of the parameter.</param>
		public ParameterBuilder(BuilderContext context, int nParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValueType)
			: base(context, s_childNames)
		{
			_xmlElement = new NodeBuilder("Parameter");
			_xmlElement.AddStringAttribute("ParameterId", nParameterId.ToString());

			// The type name is normalized by the context before its syntax is checked, so the
			// check and the stored value both use the normalized form.
			stType = _context.MakeTypeName(stType);

			if (!_context.IsTypeSyntaxOk(stType))
			{
				throw new ArgumentException("stType is not a correct Type");
			}
			_xmlElement.AddStringAttribute("type", stType);

			// Attributes is created before Default so that it comes first among the children in
			// the written XML.
			_xmlAttributes = _xmlElement.AppendChild("Attributes");

			// A null default value still produces an empty Default element, so every parameter has
			// exactly one default node.
			if (defaultValueType != null)
			{
				ValueTypeBuilder b = (ValueTypeBuilder)defaultValueType;
				_xmlElement.AppendChild(b.Value);
				// The value type is locked after its node is attached, because the node is now
				// part of this parameter.
				b.SetLock();
			}
			else
			{
				_xmlElement.AppendChild("Default");
			}

			// The Name node is created without a parent and then placed by InsertChild according
			// to s_childNames.
			NodeBuilder node = base.AddStringRef(null, "Name", name);
			InsertChild(node);

			_setFilterHelper = new SetFilterHelper(this);
			_setUnitHelper = new SetUnitHelper(this);
			_setDescriptionHelper = new SetDescriptionHelper(this);
			_customTypeHelper = new CustomTypeHelper(this);
		}

		#region IBuilderParameter Members

		/// <summary>
		/// Sets the attribute which determines whether the relevant parameter should be read and written to the device.
		/// </summary>
		/// <param name="bDownload">Is the parameter read and write to the device?</param>
		public void SetAttributeDownload(bool bDownload)
		{
			// Each attribute may be set only once per parameter. A second call throws
			// ArgumentException instead of overwriting the first value; the other Set... methods
			// follow the same rule.
			if (_xmlAttributes.GetAttribute("download") == null)
			{
				_xmlAttributes.AddBoolAttribute("download", bDownload);
			}
			else
			{
				throw new System.ArgumentException("Only one download Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets the attribute which sets whether the tag should be displayed in the parameter dialog or not.
		/// </summary>
		/// <param name="bFunctional">Should the tag be displayed in the parameter dialog or not?</param>
		public void SetAttributeFunctional(bool bFunctional)
		{
			if (_xmlAttributes.GetAttribute("functional") == null)
			{
				_xmlAttributes.AddBoolAttribute("functional", bFunctional);
			}
			else
			{
				throw new System.ArgumentException("Only one functional Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets the attribute which determines whether online access to the respective parameter is permitted, and - if this is the case - if it is read-only or read/write access.
		/// </summary>
		/// <param name="onlineAccess">Which kind of access is permitted.</param>
		public void SetAttributeOnlineAccess(AccessRight onlineAccess)
		{
			if (_xmlAttributes.GetAttribute("onlineaccess") == null)
			{
				// An AccessRight value not handled by the switch falls back to "readwrite".
				string strAccess = "readwrite";
				switch (onlineAccess)
				{
					case AccessRight.ReadWrite:
						strAccess = "readwrite";
						break;
					case AccessRight.Read:
						strAccess = "read";
						break;
					case AccessRight.Write:
						strAccess = "write";
						break;
					case AccessRight.None:
						strAccess = "none";
						break;
				}
				_xmlAttributes.AddStringAttribute("onlineaccess", strAccess);
			}
			else
			{
				throw new System.ArgumentException("Only one onlineaccess Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets the attribute which determines whether offline access to the respective parameter is permitted, and - if this is the case - if it is read-only or read/write access.
		/// </summary>
		/// <param name="offlineAccess">Which kind of access is permitted.</param>
		public void SetAttributeOfflineAccess(AccessRight offlineAccess)
		{
			if (_xmlAttributes.GetAttribute("offlineaccess") == null)
			{
				// An AccessRight value not handled by the switch falls back to "readwrite".
				string strAccess = "readwrite";
				switch (offlineAccess)
				{
					case AccessRight.ReadWrite:
						strAccess = "readwrite";
						break;
					case AccessRight.Read:
						strAccess = "read";
						break;
					case AccessRight.Write:
						strAccess = "write";
						break;
					case AccessRight.None:
						strAccess = "none";
						break;
				}
				_xmlAttributes.AddStringAttribute("offlineaccess", strAccess);
			}
			else
			{
				throw new System.ArgumentException("Only one offlineaccess Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// In the parameter, inserts an XmlElement with the elements of the parameter type (structure) which is defined by the parameter.
		/// </summary>
		/// <param name="xmlCustomType">XmlElement with parameter type.</param>
		public void AddCustomType(XmlElement xmlCustomType)
		{
			_customTypeHelper.AddCustomType(xmlCustomType);
		}

		/// <summary>
		/// In the parameter, inserts an XmlElement with the elements of the parameter type (structure) which is defined by the parameter.
		/// </summary>
		/// <param name="stCustomType">A String with customer type.</param>
		public void AddCustomType(string stCustomType)
		{
			_customTypeHelper.AddCustomType(stCustomType);
		}

		/// <summary>
		/// Sets the attribute which displays the parameter type, and if the parameter is an input or output parameter.
		/// </summary>
		/// <param name="channelType">Which channel type will be set.</param>
		public void SetAttributeChannel(ChannelType channelType)
		{
			if (_xmlAttributes.GetAttribute("channel") == null)
			{
				// A ChannelType value not handled by the switch is written as "none".
				string strChannelType = "none";
				switch (channelType)
				{
					case ChannelType.Input:
						strChannelType = "input";
						break;
					case ChannelType.Output:
						strChannelType = "output";
						break;
					case ChannelType.OutputReadOnly:
						strChannelType = "output_readonly";
						break;
					case ChannelType.None:
						strChannelType = "none";
						break;
				}
				_xmlAttributes.AddStringAttribute("channel", strChannelType);
			}
			else
			{
				throw new System.ArgumentException("Only one channel Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets the attribute which specifies the parameter is used to transmit a diagnostic ID.
		/// </summary>
		/// <param name="diagType">Which kind of diag type will be set.</param>
		public void SetAttributeDiag(DiagType diagType)
		{
			// SetAttributeDiag writes the same "channel" attribute as SetAttributeChannel, so only
			// one of these two calls can succeed per parameter.
			if (_xmlAttributes.GetAttribute("channel") == null)
			{
				// A DiagType value not handled by the switch is written as "none".
				string strDiagType = "none";
				switch (diagType)
				{
					case DiagType.Diagnosis:
						strDiagType = "diag";
						break;
					case DiagType.Acknowledge:
						strDiagType = "diagAck";
						break;
					case DiagType.None:
						strDiagType = "none";
						break;
				}
				_xmlAttributes.AddStringAttribute("channel", strDiagType);
			}
			else
			{
				throw new System.ArgumentException("Only one channel Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets the attribute which determines whether the respective parameter should be displayed in the download structure of the device editor.
		/// </summary>
		/// <param name="bCreateDownloadStructure">Should the respective parameter be displayed in the download structure of the device editor?</param>
		public void SetAttributeCreateDownloadStructure(bool bCreateDownloadStructure)
		{
			if (_xmlAttributes.GetAttribute("createDownloadStructure") == null)
			{
				_xmlAttributes.AddBoolAttribute("createDownloadStructure", bCreateDownloadStructure);
			}
			else
			{
				throw new System.ArgumentException("Only one createDownloadStructure Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets the attribute which determines whether the Host parameter or the parameter of the selected slot module should be mapped.
		/// </summary>
		/// <param name="bCreateInHostConnector">
		///		<b>true</b> means: the host parameter is mapped, if the list of permitted slot modules are empty.
		/// </param>
		public void SetCreateInHostConnector(bool bCreateInHostConnector)
		{
			if (_xmlAttributes.GetAttribute("createInHostConnector") == null)
			{
				_xmlAttributes.AddBoolAttribute("createInHostConnector", bCreateInHostConnector);
			}
			else
			{
				throw new System.ArgumentException("Only one createInHostConnector Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets the attribute which determines whether a separate structure with an xml element should be created.
		/// </summary>
		/// <param name="bCreateInChildConnector">
		///		<b>true</b> means: an xml element is created.
		/// </param>
		public void SetCreateInChildConnector(bool bCreateInChildConnector)
		{
			if (_xmlAttributes.GetAttribute("createInChildConnector") == null)
			{
				_xmlAttributes.AddBoolAttribute("createInChildConnector", bCreateInChildConnector);
			}
			else
			{
				throw new System.ArgumentException("Only one createInChildConnector Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets the attribute which specifies the parameter is an online parameter for a device.
		/// </summary>
		/// <param name="bOnlineParameter">
		///		<b>true</b> means: an online parameter.
		/// </param>
		public void SetOnlineParameter(bool bOnlineParameter)
		{
			if (_xmlAttributes.GetAttribute("onlineparameter") == null)
			{
				_xmlAttributes.AddBoolAttribute("onlineparameter", bOnlineParameter);
			}
			else
			{
				throw new System.ArgumentException("Only one onlineparameter Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Determines if the parameter should have a manually changeable address by means of the Parameter stool or not.
		/// </summary>
		/// <param name="bNoManualAddress">If the parameter should not be manually addressable, set the parameter to true.</param>
		public void SetNoManualAddress(bool bNoManualAddress)
		{
			if (_xmlAttributes.GetAttribute("noManualAddress") == null)
			{
				_xmlAttributes.AddBoolAttribute("noManualAddress", bNoManualAddress);
			}
			else
			{
				throw new System.ArgumentException("Only one noManualAddress Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets the attribute which specifies a fixed address for the parameter.
		/// </summary>
		/// <param name="stFixedAddress">The fixed address.</param>
		public void SetFixedAddress(string stFixedAddress)
		{
			if (_xmlAttributes.GetAttribute("fixedAddress") == null)
			{
				_xmlAttributes.AddStringAttribute("fixedAddress", stFixedAddress);
			}
			else
			{
				throw new System.ArgumentException("Only one fixedAddress Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets the attribute which specifies the parameter is a logical parameter.
		/// </summary>
		/// <param name="bLogicalParameter">
		///		<b>true</b> means: a logical parameter.
		/// </param>
		public void SetLogicalParameter(bool bLogicalParameter)
		{
			if (_xmlAttributes.GetAttribute("logicalParameter") == null)
			{
				_xmlAttributes.AddBoolAttribute("logicalParameter", bLogicalParameter);
			}
			else
			{
				throw new System.ArgumentException("Only one logicalParameter Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Through this attribute the freedom from interferences on registers and interrupts is controled.
		/// </summary>
		/// <param name="bMapOnlyNew">
		///		<b>true</b> means: interference free.
		/// </param>
		public void SetMapOnlyNew(bool bMapOnlyNew)
		{
			if (_xmlAttributes.GetAttribute("mapOnlyNew") == null)
			{
				_xmlAttributes.AddBoolAttribute("mapOnlyNew", bMapOnlyNew);
			}
			else
			{
				throw new System.ArgumentException("Only one mapOnlyNew Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets the attribute which specifies the size of the parameter in bytes.
		/// </summary>
		/// <param name="ulMapSize">Value in bytes.</param>
		public void SetMapSize(ulong ulMapSize)
		{
			if (_xmlAttributes.GetAttribute("mapSize") == null)
			{
				// The value is written in decimal, so 4 bytes becomes mapSize="4".
				_xmlAttributes.AddStringAttribute("mapSize", ulMapSize.ToString());
			}
			else
			{
				throw new System.ArgumentException("Only one mapSize Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Specifies mapping offset.
		/// </summary>
		/// <param name="ulMapOffset">Value in bytes.</param>
		public void SetMapOffset(ulong ulMapOffset)
		{
			if (_xmlAttributes.GetAttribute("mapOffset") == null)
			{
				_xmlAttributes.AddStringAttribute("mapOffset", ulMapOffset.ToString());
			}
			else
			{
				throw new System.ArgumentException("Only one mapOffset Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Specifies online change is enabled.
		/// </summary>
		/// <param name="bEnabled">Enabled</param>
		public void SetOnlineChangeEnabled(bool bEnabled)
		{
			if (_xmlAttributes.GetAttribute("OnlineChangeEnabled") == null)
			{
				_xmlAttributes.AddBoolAttribute("OnlineChangeEnabled", bEnabled);
			}
			else
			{
				throw new System.ArgumentException("Only one OnlineChangeEnabled Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Specifies trace system recording is enabled for the parameter.
		/// </summary>
		/// <param name="bEnabled">Enabled</param>
		public void SetTraceSystemRecord(bool bEnabled)
		{
			if (_xmlAttributes.GetAttribute("TraceSystemRecord") == null)
			{
				_xmlAttributes.AddBoolAttribute("TraceSystemRecord", bEnabled);
			}
			else
			{
				throw new System.ArgumentException("Only one TraceSystemRecord Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Specifies the parameter is a constant value.
		/// </summary>
		/// <param name="bEnabled">Enabled</param>
		public void SetConstantValue(bool bEnabled)
		{
			if (_xmlAttributes.GetAttribute("constantValue") == null)
			{
				_xmlAttributes.AddBoolAttribute("constantValue", bEnabled);
			}
			else
			{
				throw new System.ArgumentException("Only one constantValue Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Specifies a driver specific attribute.
		/// </summary>
		/// <param name="stDriverSpecific">parameter name of the driver</param>
		public void SetDriverSpecific(string stDriverSpecific)
		{
			if (_xmlAttributes.GetAttribute("driverSpecific") == null)
			{
				_xmlAttributes.AddStringAttribute("driverSpecific", stDriverSpecific);
			}
			else
			{
				throw new System.ArgumentException("Only one driverSpecific Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Specifies an URL of the online help for the parameter. The URL 
		/// is also supported for parameter situated in structures,
		/// tables or parameter records. 
		/// Additional, it is not supported for hardware parameters.
		/// </summary>
		/// <param name="stUrl">URL of the help</param>
		public void SetOnlineHelpUrl(string stUrl)
		{
			if (_xmlAttributes.GetAttribute("onlineHelpUrl") == null)
			{
				_xmlAttributes.AddStringAttribute("onlineHelpUrl", stUrl);
			}
			else
			{
				throw new System.ArgumentException("Only one onlineHelpUrl Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Specifies if the parameter has an alway or only conditional mapping.
		/// Conditional mapping are considered by the availibale mapping algorithms.
		/// </summary>
		/// <param name="bAlwaysMapping">Sets if parameter have an alway or only conditional mapping.</param>
		public void SetAlwaysMapping(bool bAlwaysMapping)
		{
			if (_xmlAttributes.GetAttribute("alwaysmapping") == null)
			{
				_xmlAttributes.AddBoolAttribute("alwaysmapping", bAlwaysMapping);
			}
			else
			{
				throw new System.ArgumentException("Only one alwaysmapping Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Specifies the mapping mode for an "always" parameter.
		/// </summary>
		/// <param name="mode">Sets the always mapping mode.</param>
		public void SetAlwaysMappingMode(AlwaysMappingMode mode)
		{
			if (_xmlAttributes.GetAttribute("alwaysmappingMode") == null)
			{
				// A mode not handled by the switch is written as an empty attribute value.
				string stMode = string.Empty;
				switch (mode)
				{
					case AlwaysMappingMode.OnlyIfUnused:
						stMode = "OnlyIfUnused";
						break;
					case AlwaysMappingMode.AlwaysInBusCycle:
						stMode = "AlwaysInBusCycle";
						break;
				}
				_xmlAttributes.AddStringAttribute("alwaysmappingMode", stMode);
			}
			else
			{
				throw new System.ArgumentException("Only one alwaysmappingMode Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Defines a variable, which should used in Bus Variable Dialog.
		/// </summary>
		/// <param name="stVariable">Should used in Bus Variable Dialog</param>
		public void SetInstanceVariable(string stVariable)
		{
			if (_xmlAttributes.GetAttribute("instanceVariable") == null)
			{
				_xmlAttributes.AddStringAttribute("instanceVariable", stVariable);
			}
			else
			{
				throw new System.ArgumentException("Only one instanceVariable Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Set value of read-only variables before fieldbus communication starts in ElreVia (preptional).
		/// </summary>
		/// <param name="bAccess">Value of read-only variables</param>
		public void SetPreparedValueAccess(bool bAccess)
		{
			if (_xmlAttributes.GetAttribute("preparedValueAccess") == null)
			{
				_xmlAttributes.AddBoolAttribute("preparedValueAccess", bAccess);
			}
			else
			{
				throw new System.ArgumentException("Only one preparedValueAccess Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets if it shoud use the I/O-Refactoring for the parameter. Dynamic arrays are not
		/// supported by the refactoring.
		/// </summary>
		/// <param name="bEnable">Value of read-only variables</param>
		public void SetUseRefactoring(bool bEnable)
		{
			if (_xmlAttributes.GetAttribute("useRefactoring") == null)
			{
				_xmlAttributes.AddBoolAttribute("useRefactoring", bEnable);
			}
			else
			{
				throw new System.ArgumentException("Only one useRefactoring Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets if it shoud disabled for the parameter.
		/// </summary>
		/// <param name="bDisable">Set to disable</param>
		public void SetDisableMapping(bool bDisable)
		{
			if (_xmlAttributes.GetAttribute("disableMapping") == null)
			{
				_xmlAttributes.AddBoolAttribute("disableMapping", bDisable);
			}
			else
			{
				throw new System.ArgumentException("Only one disableMapping Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets if it shoud use for the parameter output channel the bidirectional feature. 
		/// Correct Attribute usage is only in combination with "channel=output".
		/// </summary>
		/// <param name="bEnable">Value of bidirectional mode</param>
		public void SetBidirectionalOutput(bool bEnable)
		{
			if (_xmlAttributes.GetAttribute("bidirectionaloutput") == null)
			{
				_xmlAttributes.AddBoolAttribute("bidirectionaloutput", bEnable);
			}
			else
			{
				throw new System.ArgumentException("Only one bidirectionaloutput Attribute per Parameter is allowed");
			}
		}

		/// <summary>
		/// Sets if it should use for the parameter I/O mapping. 
		/// Correct Attribute usage is only in combination with "channel=output".
		/// </summary>
		/// <param name="bEnable">Value of bidirectional mode</param>
		public void SetSafetyChannel(bool bEnable)
		{
			if (_xmlAttributes.GetAttribute("safetychannel") == null)
			{
				_xmlAttributes.AddBoolAttribute("safetychannel", bEnable);
			}
			else
			{
				throw new System.ArgumentException("Only one safetychannel Attribute per Parameter is allowed");
			}
		}

		#endregion

		#region IBuilderSetDescription Members

		/// <summary>
		/// Adds a DescriptionID with guid_description bitmap file path Id to the existing parameter.
		/// </summary>
		/// <param name="description">Identification of the string which should be added.</param>
		/// <param name="stIdPath">The guid_description bitmap file path Id (Path of the file guid_description.bmp).</param>
		public void SetDescription(IBuilderStringRef description, string stIdPath)
		{
			// This overload requires an IdPath; for a description without one, use the
			// single-argument overload.
			if (!String.IsNullOrEmpty(stIdPath))
			{
				NodeBuilder node = AddStringRef(null, "Description", description);
				node.AddStringAttribute("IdPath", stIdPath);
				// InsertChild places the Description node according to s_childNames rather than
				// appending it at the end.
				InsertChild(node);
			}
			else
			{
				throw new ArgumentException("stIdPath must not be null or empty");
			}
		}
		/// <summary>
		/// Adds a DescriptionID to the existing parameter.
		/// </summary>
		/// <param name="description">Identification of the string which should be added.</param>
		public void SetDescription(IBuilderStringRef description)
		{
			_setDescriptionHelper.SetDescription(description);
		}

		#endregion

		#region IBuilderSetUnit Members

		/// <summary>
		/// Adds a UnitID with guid_unit bitmap file path Id to the existing parameter.
		/// </summary>
		/// <param name="unit">Identification of the string which should be added.</param>
		/// <param name="stIdPath">The guid_unit bitmap file path Id (Path of the file guid_unit.bmp).</param>
		public void SetUnit(IBuilderStringRef unit, string stIdPath)
		{
			// This overload requires an IdPath; for a unit without one, use the single-argument
			// overload.
			if (!String.IsNullOrEmpty(stIdPath))
			{
				NodeBuilder node = AddStringRef(null, "Unit", unit);
				node.AddStringAttribute("IdPath", stIdPath);
				InsertChild(node);
			}
			else
			{
				throw new ArgumentException("stIdPath must not be null or empty");
			}
		}

		/// <summary>
		/// Adds a UnitID to the existing parameter.
		/// </summary>
		/// <param name="unit">Identification of the string which should be added.</param>
		public void SetUnit(IBuilderStringRef unit)
		{
			_setUnitHelper.SetUnit(unit);
		}

		#endregion

		#region IBuilderSetFilter Members

		/// <summary>
		/// Assigns a parameter filter to the existing parameter.
		/// </summary>
		/// <param name="stFilterList">Names of the parameter filters which should be assigned. For each other parameter filter there should be a comma.</param>
		public void SetFilter(string stFilterList)
		{
			_setFilterHelper.SetFilter(stFilterList);
		}

		#endregion

		#region IBuilderSetDescription2 Members

		/// <summary>
		/// Adds the transferred logical NameID with the guid_description bitmap file path Id to an existing parameter.
		/// </summary>
		/// <param name="name">Identification of the string which should be added.</param>
		/// <param name="stIdPath">The guid_description bitmap file path Id (Path of the file guid_description.bmp).</param>
		public void SetName(IBuilderStringRef name, string stIdPath)
		{
			// A second Name node is added through InsertChild next to the one created by the
			// constructor.
			if (!String.IsNullOrEmpty(stIdPath))
			{
				NodeBuilder node = AddStringRef(null, "Name", name);
				node.AddStringAttribute("IdPath", stIdPath);
				InsertChild(node);
			}
			else
			{
				throw new ArgumentException("stIdPath must not be null or empty");
			}
		}

		#endregion
	}
}
