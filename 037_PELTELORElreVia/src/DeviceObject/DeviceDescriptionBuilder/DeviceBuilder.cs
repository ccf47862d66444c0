/*
 * Fills the context's shared Device node with its identification, info and boolean flags, so every
 * setter writes directly into the document being built. It also acts as a generic interface
 * extension provider. Event calls go to a provider created at construction, and the hideVersion
 * and hideInCatalogue flags can be set through CallFunction.
 */
using System;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceRepository;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class DeviceBuilder : DeviceBuilderBase, IBuilderDevice5
	{
		private readonly IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

		public DeviceBuilder(BuilderContext context, bool bHideInCatalogue, IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo)
			: base(context)
		{
			// This may be null; the event methods then throw NotSupportedException.
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();

			_xmlElement = _context.Device;
			_xmlElement.AddBoolAttribute("hideInCatalogue", bHideInCatalogue);
			// The arguments must be the concrete builders; their nodes are appended in this order
			// after hideInCatalogue is set.
			_xmlElement.AppendChild(((DeviceIdentificationBuilder)deviceIdentification).Value);
			_xmlElement.AppendChild(((DeviceInfoBuilder)deviceInfo).Value);
		}

		public void SetShowParamsInDevDescOrder(bool bEnable)
		{
			_xmlElement.AddBoolAttribute("showParamsInDevDescOrder", bEnable);
		}

		#region IBuilderdevice

		public void SetDownloadParamsInDevDescOrder(bool bEnable)
		{
			_xmlElement.AddBoolAttribute("downloadParamsDevDescOrder", bEnable);
		}

		public void SetOnlineHelpUrl(String stUrl)
		{
			_xmlElement.AddStringAttribute("onlineHelpUrl", stUrl);
		}
		#endregion

		#region IBuilderDevice3

		public void SetHideVersion(bool bHideVersion)
		{
			this._xmlElement.AddBoolAttribute("hideVersion", bHideVersion);
		}

		#endregion

		public void SetHideInCatalogue(bool bHideInCatalogue)
		{
			this._xmlElement.AddBoolAttribute("hideInCatalogue", bHideInCatalogue);
		}


		#region IGenericInterfaceExtensionProvider Memebers

		public void AttachToEvent(String stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null) {
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			}
			else {
				throw new NotSupportedException();
			}
		}

		public void DetachFromEvent(String stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null) {
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			}
			else {
				throw new NotSupportedException();
			}
		}

		public void RaiseEvent(String stEvent, XmlDocument eventData)
		{
			if (_baseGenericInterfaceExtensionProvider != null) {
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			}
			else {
				throw new NotSupportedException();
			}
		}

		public bool IsFunctionAvailable(String stFunction)
		{
			// Reports exactly the function names that CallFunction handles.
			if (stFunction == "hideVersion" ||
				stFunction == "hideInCatalogue") {
				return true;
			}
			return false;
		}

		public XmlDocument CallFunction(String stFunction, XmlDocument functionData)
		{
			// The returned document holds only an empty Output element; the call has effect only
			// through the setters.
			XmlDocument output = new XmlDocument();
			output.AppendChild(output.CreateElement("Output"));

			switch (stFunction) {
			case "hideVersion": {
					// Expects the root of functionData to have a child named value that holds an
					// XML boolean such as "true" or "1".
					bool value = System.Xml.XmlConvert.ToBoolean(functionData.DocumentElement["value"].InnerText);
					SetHideVersion(value);
				}
				break;
			case "hideInCatalogue": {
					bool value = System.Xml.XmlConvert.ToBoolean(functionData.DocumentElement["value"].InnerText);
					SetHideInCatalogue(value);
				}
				break;
			// Unknown names are ignored and still return the empty Output.
			default:
				break;
			}


			return output;
		}

		#endregion
		
	}
}
