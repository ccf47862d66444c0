/*
 * Builds a Var adapter whose module list becomes DefaultModule entries and whose max count and
 * placeholder support are set by the caller. Changes to max and to the module list are refused
 * once the inherited lock flag is set. Event methods forward to an optional generic extension
 * provider, and CallFunction exposes SetSupportPlaceholderObjects by name, with a boolean read
 * from the request.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceRepository;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class VarAdapterBuilder : AdapterBuilder,
        IBuilderVarAdapter3
    {
        /// <summary>
        /// Non-null once a module list has been accepted; it guards against setting the list twice.
        /// </summary>
        NodeBuilder _xmlModuleList;

		readonly IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

        public VarAdapterBuilder(BuilderContext context)
            : base(context, "Var")
        {
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl ();
        }
        public void SetMax(int nMax)
        {
            // Max has no duplicate check here; the lock flag is its only guard.
            if (_bLock)
                throw new ArgumentException("This VarAdapter is not allowed to change");
            _xmlElement.AddStringAttribute("max", nMax.ToString());
        }
        public void SetModuleList(IBuilderModuleList moduleList)
        {
            if (moduleList == null)
                throw new ArgumentNullException("moduleList");
            if (_bLock)
                throw new ArgumentException("This SlotAdapter is not allowed to change");
            if (_xmlModuleList == null)
            {
                // The cast requires a ModuleListBuilder. The list builder is locked, and each
                // module is cloned under the name DefaultModule, so two modules give two
                // DefaultModule children in list order.
                ModuleListBuilder builder = (ModuleListBuilder)moduleList;
                _xmlModuleList = builder.Value;
                builder.SetLock();
                foreach (NodeBuilder xmlModule in _xmlModuleList)
                {
                    NodeBuilder xmlDefaultModule = xmlModule.CloneNode("DefaultModule");
                    _xmlElement.AppendChild(xmlDefaultModule);
                }
            }
            else
                throw new ArgumentException("moduleList is already set");
        }

        public void SetSupportPlaceholderObjects(bool bEnable)
        {
            if (_xmlElement.GetAttribute("supportPlaceholderObjects") == null)
                _xmlElement.AddBoolAttribute("supportPlaceholderObjects", bEnable);
            else
                throw new ArgumentException("Only one supportPlaceholderObjects Attribute per var is allowed");
        }

		/// <summary>
		/// Without a provider from APEnvironment, all three event methods throw
		/// NotImplementedException.
		/// </summary>
		public void RaiseEvent (string stEvent, XmlDocument eventData)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.RaiseEvent (stEvent, eventData);
			else
				throw new NotImplementedException ();
		}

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

		public bool IsFunctionAvailable(string stFunction)
		{
			// Only this one name is offered, and the match is case-sensitive.
			if (stFunction == ("SetSupportPlaceholderObjects"))
				return true;

			return false;
		}

		public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument functionData)
		{
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("Output"));

            if (stFunction == ("SetSupportPlaceholderObjects"))
            {
                // XmlConvert.ToBoolean accepts true, false, 1 and 0 with surrounding whitespace,
                // and other text throws FormatException. A missing value child throws
                // NullReferenceException.
                bool bEnableSupport = XmlConvert.ToBoolean(functionData.DocumentElement["value"].InnerText);
                SetSupportPlaceholderObjects(bEnableSupport);
            }

            // An unknown name returns the empty Output document without changing the adapter.
            return doc;

		}
    }
}
