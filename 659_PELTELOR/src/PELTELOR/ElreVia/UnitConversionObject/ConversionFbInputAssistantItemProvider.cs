/*
 * Supplies the input assistant with icons, a provider name and documentation text for generated
 * code items. Only GetDocumentation builds text; the HTML and embedded-item documentation methods
 * return null, so those items have no extra documentation.
 */
namespace PELTELOR.ElreVia.UnitConversionObject
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ApplicationObject;

	/// <summary>
	/// This TypeGuid is the same value as Guids.ConversionInputAssistantItemProvider.
	/// </summary>
	[TypeGuid("{4AFFD912-251D-4CCD-8481-638B190BC706}")]
	sealed class ConversionFbInputAssistantItemProvider : IGeneratedCodeInputAssistantItemProvider2
	{
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UnitConversionObject.Resources.STSmall.ico");
			}
		}

		public string GetHtmlDocumentation(string stItem)
		{
			return null;
		}

		public string Provider
		{
			get { return Strings.UnitConversion; }
		}

		public Icon GetEmbeddedItemIcon(string stItem, string stParentItem)
		{
			return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UnitConversionObject.Resources.STMethodSmall.ico");
		}

		public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
		{
			return null;
		}

		/// <summary>
		/// The "_Impl" suffix is stripped before formatting, so "Speed_Impl" becomes "Speed".
		/// Because EndsWith has already matched, LastIndexOf finds exactly that suffix, and Remove
		/// cuts from there to the end. Names without the suffix are formatted unchanged.
		/// </summary>
		public string GetDocumentation(string stItem)
		{
			// remove _Impl for generated code
			if (stItem.EndsWith("_Impl"))
			{
				int index = stItem.LastIndexOf("_Impl");
				stItem = stItem.Remove(index);
			}
			return string.Format(Strings.UnitConvInputAssistantdocu, stItem);
		}

		public string GetEmbeddedItemDocumentation(string stItem, string stParentItem)
		{
			return null;
		}
	}
}
