/*
 * Builds a Connector element. The constructor writes the moduleType and interface attributes and
 * places the first adapter. Parameters go through AddParameterHelper, bound to the
 * HostParameterSet name, and driver info goes through SetDriverInfoHelper, which shares that
 * parameter helper. Most Set methods add one attribute and throw ArgumentException on a second
 * call, with the attribute's presence as the guard. Child order is kept by hand: InterfaceName
 * first, then adapters in call order, and other children are added through AppendChild or
 * InsertChild. Event calls are forwarded to a generic extension provider, and CallFunction offers
 * AddAdditionalInterface by name.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceRepository;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class ConnectorBuilder : BuilderBase,
        IBuilderConnector7
    {
		/// <summary>
		/// Null when APEnvironment could not create a provider, and then the three event methods
		/// throw NotImplementedException.
		/// </summary>
		readonly IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
		readonly AddParameterHelper _addParameterHelper;
		readonly SetDriverInfoHelper _setDriverInfoHelper;

        /// <summary>
        /// Kept so that adapters can be inserted after the InterfaceName child and so that a second
        /// SetInterfaceName is refused.
        /// </summary>
        NodeBuilder _xmlInterfaceName;
        /// <summary>
        /// The last adapter placed; each new adapter goes directly after it.
        /// </summary>
        NodeBuilder _xmlAdapter;
		NodeBuilder _xmlAppearance;

        #region IBuilderConnector
        public ConnectorBuilder(BuilderContext context, int nModuleType, string stInterface, IBuilderAdapter adapter)
            : base(context)
        {
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl ();
            _xmlElement = new NodeBuilder("Connector");
            _xmlElement.AddStringAttribute("moduleType", nModuleType.ToString());
            _xmlElement.AddStringAttribute("interface", stInterface);
            // The adapter is attached before any SetInterfaceName call can happen, so at
            // construction it is always prepended as the first child.
            AddAdapter(adapter);
			// The parameter helper is created before the driver info helper because the driver
			// info helper receives it.
			_addParameterHelper = new AddParameterHelper (this, "HostParameterSet");
			_setDriverInfoHelper = new SetDriverInfoHelper (this, _addParameterHelper);
        }

		/// <summary>
		/// Runs the extended driver info path but discards its result and returns null.
		/// </summary>
		[Obsolete ("This Methode is obsolete !")]
        public IBuilderDriverInfo SetDriverInfo(bool bNeedsBusCycle)
        {
			_setDriverInfoHelper.SetExtendedDriverInfo (bNeedsBusCycle);
			return null;
        }

        public void SetConnectorRole(ConnectorRole role)
        {
            // The role attribute is the guard, so a second call throws even with the same role. An
            // unknown enum value throws before anything is written.
            if (_xmlElement.GetAttribute("role") == null)
            {
                string stRole;
                if (role == ConnectorRole.Parent)
                    stRole = "parent";
                else if (role == ConnectorRole.Child)
                    stRole = "child";
                else
                    throw new ArgumentException("Unknown ConnectorRole");
                _xmlElement.AddStringAttribute("role", stRole);
            }
            else
                throw new ArgumentException("Only one role Attribute per Connector is allowed");
        }
        public void SetInterfaceName(IBuilderStringRef name)
        {
            if (_xmlInterfaceName == null)
            {
                // AddStringRef gets a null parent, and the returned node is then prepended. This
                // keeps InterfaceName first even when adapters already exist, so [A] becomes
                // [InterfaceName, A].
                _xmlInterfaceName = AddStringRef(null, "InterfaceName", name);
                _xmlElement.PrependChild(_xmlInterfaceName);
            }
            else
                throw new ArgumentException("Only one InterfaceName per Connector is allowed");
        }
        public void SetExplicit(bool bExplicit)
        {
            // Single-write pattern: it is the presence of the attribute, not its value, that
            // blocks a repeat.
            if (_xmlElement.GetAttribute("explicit") == null)
                _xmlElement.AddBoolAttribute("explicit", bExplicit);
            else
                throw new ArgumentException("Only one explicit Attribute per Connector is alowed");
        }
        public void SetHostPath(int nHostPath)
        {
            if (_xmlElement.GetAttribute("hostpath") == null)
                _xmlElement.AddStringAttribute("hostpath", nHostPath.ToString());
            else
                throw new ArgumentException("Only one hostpath Attribute per Connector is alowed");
        }
        public void SetConnectorId(int nConnectorId)
        {
            if (_xmlElement.GetAttribute("connectorId") == null)
                _xmlElement.AddStringAttribute("connectorId", nConnectorId.ToString());
            else
                throw new ArgumentException("Only one connectorId Attribute per Connector is alowed");
        }

        public void AddAdapter(IBuilderAdapter adapter)
        {
            // Only AdapterBuilder instances are accepted; any other IBuilderAdapter implementation
            // fails this cast with InvalidCastException. The adapter builder is locked as soon as
            // its node is taken.
            AdapterBuilder builder = ((AdapterBuilder)adapter);
            NodeBuilder xmlAdapter = builder.Value;
            builder.SetLock();

            // Worked order: the constructor adds A as the first child, SetInterfaceName gives
            // [InterfaceName, A], and AddAdapter(B) inserts after A, giving [InterfaceName, A, B].
            if (_xmlAdapter != null)
            {
                _xmlElement.InsertAfter(xmlAdapter, _xmlAdapter);
                _xmlAdapter = xmlAdapter;
                return;
            }

            // The first adapter goes before everything else, or right after InterfaceName if that
            // already exists.
            if (_xmlInterfaceName == null)
            {
                _xmlElement.PrependChild(xmlAdapter);
            }
            else
                _xmlElement.InsertAfter(xmlAdapter, _xmlInterfaceName);
            _xmlAdapter = xmlAdapter;
        }

        public void AddAdditionalInterface(string stInterface)
        {
            // There is no duplicate check; each call appends another AdditionalInterface at the
            // end.
            NodeBuilder xmlAdditional = new NodeBuilder("AdditionalInterface");
            xmlAdditional.AddStringAttribute("interface", stInterface);
            _xmlElement.AppendChild(xmlAdditional);
        }

		public IBuilderParameter AddParameter(int nParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValueType)
		{
			return _addParameterHelper.AddParameter(nParameterId, stType, name, defaultValueType);
		}

		public IBuilderParameterSection AddParameterSection(IBuilderStringRef name)
		{
			return _addParameterHelper.AddParameterSection(name);
		}

		public IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bNeedsBusCycle)
		{
			return _setDriverInfoHelper.SetExtendedDriverInfo (bNeedsBusCycle);
		}

		/// <summary>
		/// These event methods pass straight through to the provider, and without a provider each
		/// one throws NotImplementedException.
		/// </summary>
		public void AttachToEvent (string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.AttachToEvent (stEvent, callback);
			else
				throw new NotImplementedException ();
		}

		public void DetachFromEvent (string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.DetachFromEvent (stEvent, callback);
			else
				throw new NotImplementedException ();
		}

		public void RaiseEvent (string stEvent, System.Xml.XmlDocument eventData)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.RaiseEvent (stEvent, eventData);
			else
				throw new NotImplementedException ();
		}

		/// <summary>
		/// Must list exactly the names that CallFunction acts on; the comparison is case-sensitive.
		/// </summary>
		public bool IsFunctionAvailable(string stFunction)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");

			if (stFunction == ("AddAdditionalInterface"))
				return true;

			return false;
		}

		public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument functionData)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");

			if (functionData == null)
				throw new ArgumentNullException("functionData");

			// Every call returns a fresh document with an empty Output root, and an unknown
			// function name returns it without any change.
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.AppendChild(doc.CreateElement("Output"));

			if (stFunction == "AddAdditionalInterface")
			{
				// Reads the inner text of the root's child element named value, so a root holding
				// <value>MyIf</value> adds AdditionalInterface with interface MyIf. If there is no
				// value child, the indexer yields null and InnerText throws
				// NullReferenceException.
				AddAdditionalInterface(functionData.DocumentElement["value"].InnerText);
			}
			return doc;
		}

		public void AddShowEditor(string stEditor)
		{
			// Appearance is created and inserted only once; later calls add more ShowEditor
			// children to the same node.
			if (_xmlAppearance == null)
			{
				_xmlAppearance = new NodeBuilder("Appearance");
				InsertChild(_xmlAppearance);
			}
			_xmlAppearance.AppendChild("ShowEditor", stEditor);
		}

		public void AddConstraint(uint uiMaxNumber, bool bCheckRecursive, int nDeviceType, string stDeviceId, string stVersion)
		{
			// The constraint goes through InsertChild first and is filled afterwards. The device
			// reference uses the attribute form from DeviceRefIdentificationBuilder, so an empty
			// version is left out.
			NodeBuilder xmlConstraint = new NodeBuilder("Constraint");
			xmlConstraint.AddStringAttribute("MaxNumber", uiMaxNumber.ToString());
			xmlConstraint.AddBoolAttribute("CheckRecursive", bCheckRecursive);
			InsertChild(xmlConstraint);
			DeviceRefIdentificationBuilder id = new DeviceRefIdentificationBuilder(_context, nDeviceType, stDeviceId, stVersion);
			xmlConstraint.AppendChild(id.Value); 
		}

		public void AddConstraint(uint uiMaxNumber, bool bCheckRecursive, string stModuleId)
		{
			// This variant refers to a local module by its id instead of a device reference.
			NodeBuilder xmlConstraint = new NodeBuilder("Constraint");
			xmlConstraint.AddStringAttribute("MaxNumber", uiMaxNumber.ToString());
			xmlConstraint.AddBoolAttribute("CheckRecursive", bCheckRecursive);
			InsertChild(xmlConstraint);
			xmlConstraint.AppendChild("LocalModuleId", stModuleId);
		}

		public void AddAllowOnly(int nDeviceType, string stDeviceId, string stVersion)
		{
			// The same two forms as AddConstraint, without MaxNumber or CheckRecursive.
			NodeBuilder xmlAllowOnly = new NodeBuilder("AllowOnly");
			InsertChild(xmlAllowOnly);
			DeviceRefIdentificationBuilder id = new DeviceRefIdentificationBuilder(_context, nDeviceType, stDeviceId, stVersion);
			xmlAllowOnly.AppendChild(id.Value);;
		}

		public void AddAllowOnly(string stModuleId)
		{
			NodeBuilder xmlAllowOnly = new NodeBuilder("AllowOnly");
			InsertChild(xmlAllowOnly);
			xmlAllowOnly.AppendChild("LocalModuleId", stModuleId);
		}

		/// <summary>
		/// The setters below follow the single-write pattern: bool values go through
		/// AddBoolAttribute and numbers through ToString.
		/// </summary>
		public void SetAlwaysMapping(bool bAlwaysMapping)
		{
			if (_xmlElement.GetAttribute("alwaysmapping") == null)
				_xmlElement.AddBoolAttribute("alwaysmapping", bAlwaysMapping);
			else
				throw new ArgumentException("Only one alwaysmapping Attribute per Connector is allowed");
		}

		public void SetHideInStatusPage(bool bHideInStatusPage)
		{
			if (_xmlElement.GetAttribute("hideInStatusPage") == null)
				_xmlElement.AddBoolAttribute("hideInStatusPage", bHideInStatusPage);
			else
				throw new ArgumentException("Only one hideInStatusPage Attribute per Connector is alowed");
		}

		/// <summary>
		/// SetUpdateAllowes to finetune the statuspage manuell update
		/// </summary>
		/// <param name="bUpdateAllowed">bool</param>
		public void SetUpdateAllowes(bool bUpdateAllowed)
		{
			if (_xmlElement.GetAttribute("updateAllowed") == null)
				_xmlElement.AddBoolAttribute("updateAllowed", bUpdateAllowed);
			else
				throw new ArgumentException("Only one updateAllowed Attribute per connector is allowed");
		}

		public void SetAlwaysMappingDisabled(bool bAlwaysMappingDisabled)
		{
			if (_xmlElement.GetAttribute("alwaysmappingDisabled") == null)
				_xmlElement.AddBoolAttribute("alwaysmappingDisabled", bAlwaysMappingDisabled);
			else
				throw new ArgumentException("Only one alwaysmappingDisabled Attribute per connector is allowed");
		}

        public void SetInitialStatusFlag(uint uiInitialStatusFlag)
        {
            // The flag is written as decimal text, so 5 becomes "5".
            if (_xmlElement.GetAttribute("initialStatusFlag") == null)
                _xmlElement.AddStringAttribute("initialStatusFlag", uiInitialStatusFlag.ToString());
            else
                throw new ArgumentException("Only one initialStatusFlag Attribute per connector is allowed");
        }

        public void SetUseBlobInitConst(bool bEnabled)
        {
            if (_xmlElement.GetAttribute("useBlobInitConst") == null)
                _xmlElement.AddBoolAttribute("useBlobInitConst", bEnabled);
            else
                throw new ArgumentException("Only one useBlobInitConst Attribute per connector is allowed");
        }

        #endregion

		#region IBuilderConnector4 Members

		public void SetAlwaysMappingMode(AlwaysMappingMode mode)
		{
			if(_xmlElement.GetAttribute("alwaysmappingMode") == null)
			{
                // Any mode other than OnlyIfUnused or AlwaysInBusCycle writes an empty
                // alwaysmappingMode attribute, which still blocks later calls.
                string str = String.Empty;
                switch(mode)
                {
                    case AlwaysMappingMode.OnlyIfUnused:
                        str="OnlyIfUnused";
                        break;
                    case AlwaysMappingMode.AlwaysInBusCycle:
                        str="AlwaysInBusCycle";
                        break;
                    default:
                        str = String.Empty;
                        break;
                }
                _xmlElement.AddStringAttribute("alwaysmappingMode", str);
			}
			else
				throw new ArgumentException("Only one alwaysmappingMode Attribute per Connector is alowed");
		}

		#endregion
    }
}
