/*
 * Turns GSDML text IDs into localized string references on a device-description builder. The
 * constructor indexes the profile's external text list once, the primary language by text ID and
 * each further language by its code, and every later lookup reads those indexes. One shared
 * StringRefIDFactory maps each text ID to a StringRef ID, so the primary entry and every
 * translation of a text get the same ID. Texts without a GSDML text ID, such as vendor names, go
 * through a second path that makes a fresh unique ID and caches the created reference.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

using DevDescBuilder = PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	internal class StringRefFactory
	{
		private readonly DevDescBuilder.IBuilder2 builder;
		private readonly ISO15745Profile gsd;

		/// <summary>
		/// Keys are GSDML TextId values; a duplicate TextId keeps the last text read.
		/// </summary>
		private readonly LDictionary<string, ExternalTextT> primaryLanguage = new LDictionary<string, ExternalTextT>();
		/// <summary>
		/// The outer key is each Language element's lang attribute and the inner key is the TextId.
		/// </summary>
		private readonly LDictionary<string, LDictionary<string, ExternalTextT>> languages = new LDictionary<string, LDictionary<string, ExternalTextT>>();
		private readonly StringRefIDFactory idFactory = new StringRefIDFactory();
		private readonly Dictionary<string, DevDescBuilder.IBuilderStringRef> devdescRefs = new Dictionary<string, DevDescBuilder.IBuilderStringRef>();
		/// <summary>
		/// Keyed by vendor name text, so repeated modules from the same vendor reuse one reference.
		/// </summary>
		private readonly Dictionary<string, DevDescBuilder.IBuilderStringRef> vendorNames = new Dictionary<string, DevDescBuilder.IBuilderStringRef>();

		public LDictionary<string, ExternalTextT> PrimaryLanguage { get { return primaryLanguage; } }
		public LDictionary<string, LDictionary<string, ExternalTextT>> Languages { get { return languages; } }


		public StringRefFactory(DevDescBuilder.IBuilder2 builder, ISO15745Profile gsd)
		{
			this.builder = builder;
			this.gsd = gsd;

			// A profile without an ExternalTextList leaves both indexes empty, so later text
			// lookups find nothing.
			ApplicationProcessTExternalTextList textList = gsd.ProfileBody.ApplicationProcess.ExternalTextList;
			if (textList != null)
			{
				// PrimaryLanguage-Texts
				foreach (ExternalTextT text in textList.PrimaryLanguage)
				{
					primaryLanguage[text.TextId] = text;
				}

				// Languages-Texts
				if (textList.Language != null)
				{
					foreach (LanguageT lang in textList.Language)
					{
						LDictionary<string, ExternalTextT> lan = new LDictionary<string, ExternalTextT>();
						languages[lang.lang] = lan;
						foreach (ExternalTextT text in lang.Text)
						{
							lan[text.TextId] = text;
						}
					}
				}
			}

		}

		internal DevDescBuilder.IBuilderStringRef CreateStringRef(IODataTDataItem item)
		{
			return CreateStringRef(item.TextId);
		}

		internal DevDescBuilder.IBuilderStringRef CreateStringRef(IODataTDataItemBitDataItem item)
		{
			return CreateStringRef(item.TextId);
		}

		internal DevDescBuilder.IBuilderStringRef CreateStringRef(ExternalTextRefT textParam)
		{
			return CreateStringRef(textParam.TextId);
		}

		internal DevDescBuilder.IBuilderStringRef CreateStringRef(InterfaceSubmoduleItemT interfaceSubmodul)
		{
			return CreateStringRef(interfaceSubmodul.TextId);
		}

		internal DevDescBuilder.IBuilderStringRef CreateStringRef(BuiltInPortSubmoduleItemT portSubmodul)
		{
			return CreateStringRef(portSubmodul.TextId);
		}

		internal DevDescBuilder.IBuilderStringRef CreateStringRef(CategoryItemT category)
		{
			return CreateStringRef(category.TextId);
		}

		/// <summary>
		/// Adds the primary text under the empty language key and each translation under its
		/// language code, all with the same ref ID. Only the primary reference is returned, so a
		/// text ID missing from the primary language gives null even if it is translated.
		/// </summary>
		private DevDescBuilder.IBuilderStringRef CreateStringRef(string textID)
		{
			DevDescBuilder.IBuilderStringRef primaryText = null;

			ExternalTextT text;
			if (primaryLanguage.TryGetValue(textID, out text))
			{
				string refID = idFactory.CreateStringRefID(text.TextId);
				string devText = GetValue(text);
				primaryText = builder.AddStringRef("", refID, devText);
			}

			foreach (var ln in languages)
			{
				LDictionary<string, ExternalTextT> lang = ln.Value;
				if (lang.TryGetValue(textID, out text))
				{
					string refID = idFactory.CreateStringRefID(text.TextId);
					string devText = GetValue(text);
					DevDescBuilder.IBuilderStringRef builderStringRef = builder.AddStringRef(ln.Key, refID, devText);
				}
			}
			return primaryText;
		}

		/// <summary>
		/// Returns the primary-language text passed through PNScanInfo.BuildIecIdentifier, or null
		/// when the text ID has no primary entry.
		/// </summary>
		internal string CreateIOName(string textID)
		{
			ExternalTextT text;
			if (primaryLanguage.TryGetValue(textID, out text))
			{
				string value = GetValue(text);
				value = PELTELOR.ElreVia.ProfinetIO.Online.PNScanInfo.BuildIecIdentifier(value);
				return value;
			}
			return null;
		}


		private string GetValue(ExternalTextT text)
		{
			// Empty <Text Value="" /> must get a blank
			if (!string.IsNullOrEmpty(text.Value))
				return text.Value;
			return " ";
		}

		internal DevDescBuilder.IBuilderStringRef GetStringRef(string identifier, string value)
		{
			DevDescBuilder.IBuilderStringRef strRef = null;
			if (!devdescRefs.TryGetValue(identifier, out strRef))
			{
				return CreateStringRef(identifier, value);
			}
			return strRef;
		}

		/// <summary>
		/// Each call registers a new reference even for a repeated identifier, with IDs such as
		/// vendorText, vendorText_1 and vendorText_2.
		/// </summary>
		internal DevDescBuilder.IBuilderStringRef CreateStringRef(string identifier, string value)
		{
			string refID = idFactory.CreateUniqueStringRefID(identifier);
			DevDescBuilder.IBuilderStringRef builderStringRef = builder.AddStringRef("", refID, value);
			devdescRefs[refID] = builderStringRef;
			return builderStringRef;
		}

		/// <summary>
		/// The module's own vendor name wins over the device identity's. A name seen before returns
		/// its earlier reference.
		/// </summary>
		internal DevDescBuilder.IBuilderStringRef GetVendorName(ModuleInfoT moduleInfoT)
		{
			string vendorName = string.Empty;
			if (moduleInfoT != null && moduleInfoT.VendorName != null)
			{
				vendorName = moduleInfoT.VendorName.Value;
			}
			else
			{
				vendorName = gsd.ProfileBody.DeviceIdentity.VendorName.Value;
			}

			DevDescBuilder.IBuilderStringRef builderStringRef = null;
			if (!vendorNames.TryGetValue(vendorName, out builderStringRef))
			{
				builderStringRef = CreateStringRef("vendorText", vendorName);
				vendorNames[vendorName] = builderStringRef;
			}
			return builderStringRef;
		}
	}
}
