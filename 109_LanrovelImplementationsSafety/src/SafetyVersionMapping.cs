using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Model.Device;
using System.Xml;

namespace Lanrovel.Implementations.Safety
{
	internal class SafetyVersionMapping
	{
		private const string VersionMappingFileName = "VersionMapping.xml";

		/// <summary>
		/// Gets the safety parameterset version. This method checks for a version mapping file ('VersionMapping.xml') 
		/// of the device LDP or parameterset LSP. If no mapping file exists the version value will be interpreted as 
		/// version number, e.g. 
		/// 11000 -> 1.10
		/// 25000 -> 2.50
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="safetyModule">The safety module.</param>
		/// <param name="versionValue">The version value.</param>
		/// <returns></returns>
		public Version GetSafetyParametersetVersion(IDevice device, IDeviceModule safetyModule, int? versionValue)
		{
			// No raw value means no device version, and the caller falls back to the description.
			if (!versionValue.HasValue)
			{
				return null;    
			}

			IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();

			string encodedType;
			FileInfo descriptionFile;

			if (safetyModule != null)
			{
				IDeviceModuleDescription description = descriptionManager.GetDescription(safetyModule);
				encodedType = description.Identity.EncodedType;
				descriptionFile = descriptionManager.GetDescriptionFile(description);
			}
			else
			{
				IDeviceDescription description = descriptionManager.GetDescription(device);
				encodedType = description.Identity.EncodedType;
				descriptionFile = descriptionManager.GetDescriptionFile(description);
			}

			IModuleRepositoryAccess modelRepositoryAccess = SystemManager.GetService<IModuleRepositoryAccess>();
			var manifest = modelRepositoryAccess.GetPackageManifest(descriptionFile);

			// search for version mapping file
			var mappingFiles = modelRepositoryAccess.GetModules(manifest, module => module.Name.IndexOf(VersionMappingFileName, StringComparison.OrdinalIgnoreCase) >= 0);
			// When a mapping file exists, a value it does not list yields null, with no numeric
			// conversion.
			if (mappingFiles.Count > 0)
			{
				// read mapping of version values -> versions
				var mapping = this.ReadVersionMapping(mappingFiles[0], encodedType);

				// check whether we have a mapping
				if (mapping.ContainsKey(versionValue.Value))
				{
					return mapping[versionValue.Value];
				}
			}
			else
			{
				// special handling for version value '1003'
				int value = versionValue.Value;
				// 1003 is treated as 10003, which converts to 1.0.
				if (value == 1003)
				{
					value = 10003;
				}

				// convert version value to version
				// no mapping file exists so we have to convert version value to version number
				// e.g.
				// 11000 -> 1.10
				// 25000 -> 2.50
				int temp = value / 100;	// 1000 -> 10 (2000 -> 20)
				int major = temp / 100; // 100 -> 1  (200 -> 2)
				int minor = temp - major*100; // 10 -> 10 (20 -> 20)
				return new Version(major, minor);
			}

			return null;
		}

		/// <summary>
		/// Reads the version mapping.
		/// </summary>
		/// <param name="mappingFile">The mapping file.</param>
		/// <param name="encodedType">Type of the encoded.</param>
		/// <returns>version mapping</returns>
		private IDictionary<int, Version> ReadVersionMapping(FileInfo mappingFile, string encodedType)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(mappingFile.FullName);

			// search for mapping 
			XmlElement mappingElement = this.GetMappingElement(doc, encodedType);

			// read mapping
			Dictionary<int, Version> mapping = new Dictionary<int, Version>();
			if (mappingElement != null)
			{
				XmlNodeList nodes = mappingElement.SelectNodes("Map");

				// Stop here if no nodes are available
				if (nodes == null)
				{
					return mapping;
				}

				foreach (XmlElement node in nodes)
				{
					string valueString = node.GetAttribute("Value");
					string versionString = node.GetAttribute("Version");
					int value;
					Version version;
					if (Int32.TryParse(valueString, NumberStyles.Number, CultureSettings.InvariantSettings, out value) && Version.TryParse(versionString, out version))
					{
						// Add throws on a repeated Value, which fails the whole mapping read.
						mapping.Add(value, version);
					}
				}
			}

			return mapping;
		}

		/// <summary>
		/// Gets the mapping element.
		/// </summary>
		/// <param name="doc">The doc.</param>
		/// <param name="encodedType">Type of the encoded.</param>
		/// <returns>XML element</returns>
		private XmlElement GetMappingElement(XmlDocument doc, string encodedType)
		{
			XmlNodeList nodes = doc.SelectNodes("/SafetyVersionMapping/Mapping");

			// Stop here if no nodes are found
			if (nodes == null)
			{
				return null;
			}

			foreach (XmlElement entryNode in nodes)
			{
				string mapEncoded = entryNode.GetAttribute("EncodedType");
				// The first Mapping whose EncodedType is a prefix of the device type applies, so
				// more specific entries must come before shorter ones.
				if (!string.IsNullOrEmpty(mapEncoded) && encodedType.StartsWith(mapEncoded))
				{
					return entryNode;
				}
			}
			return null;
		}
	}
}
