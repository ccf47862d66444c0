using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using IVisualizationStyle = PELTELOR.ElreVia.VisualStyles.IVisualizationStyle;

namespace PELTELOR.ElreVia.VisualEditor
{
	// In no part: written from its callers, the editor view (its toolbox, tag toolbox, element list icons and
	// ImageHashtable) and its object watcher, which clears the tree builder when a library manager or a device changes
	// (the installed elements or the target's available elements may then differ).
	internal partial class VisualObjectManager
	{
		// The tree builder: the installed elements in the toolbox's order, built once from the repository, and the
		// element images rendered for the toolbox, by element and size.
		private IVisualElementIdentification[] _toolBoxElements;
		private readonly Dictionary<string, Image> _toolBoxElementImages = new Dictionary<string, Image>();

		/// <summary>Drops the installed elements and the images the toolbox was built from.</summary>
		internal void ClearTreeBuilder()
		{
			_toolBoxElements = null;
			_toolBoxElementImages.Clear();
		}

		/// <summary>
		/// The toolbox items of an editor: a pointer per category, then an item per installed element (one per sub
		/// element where the element has sub elements) in the element's category, ordered by the elements' sort flags.
		/// Elements the repository hides and elements the target does not offer (the editor's tables of the target's
		/// available, additional, not available and inverse available elements, checked as the visual object's type
		/// checker checks the elements) are left out unless bAllElements is set. The items get the element's icons and,
		/// unless bIconsOnly is set, its image in the editor's style of the preferred size.
		/// </summary>
		internal ToolboxItems GetAvailableToolBoxItems(VisualEditor editor, bool bAllElements, Hashtable htAvailable, Hashtable htAdditionalAvailable,
			Hashtable htNotAvailable, Hashtable htInverseAvailable, IVisualInformationService2 informationService, int nPreferedImageSize, bool bIconsOnly)
		{
			IVisualizationStyle style = bIconsOnly ? null : Utilities.DeriveStyleCached(editor.ProjectHandle, editor.ObjectGuid);
			List<IToolBoxItem> pointers = new List<IToolBoxItem>();
			List<IToolBoxItem> items = new List<IToolBoxItem>();
			foreach (IVisualElementIdentification element in GetToolBoxElements())
			{
				if (!bAllElements && (!IsVisible(element) || !IsAvailableOnTarget(element.Name, htAvailable, htAdditionalAvailable, htNotAvailable, htInverseAvailable)))
					continue;

				VisualToolBoxCategory category = string.IsNullOrEmpty(element.Category) ? VisualToolBoxCategory.Singleton : new VisualToolBoxCategory(element.Category, element.Category);
				VisualPointerToolBoxItem pointer = new VisualPointerToolBoxItem(category);
				if (!pointers.Contains(pointer))
					pointers.Add(pointer);

				string[] subElements = element.SubElementTypes;
				if (subElements == null || subElements.Length == 0)
				{
					items.Add(CreateElementItem(element, -1, category, style, nPreferedImageSize));
					continue;
				}
				for (int i = 0; i < subElements.Length; i++)
					items.Add(CreateElementItem(element, i, category, style, nPreferedImageSize));
			}
			pointers.AddRange(items);
			return new ToolboxItems(pointers);
		}

		/// <summary>
		/// Whether the target offers the element, as the visual object's element type checker decides it: an inverse
		/// available element only where the available or additional available elements name it, only the available
		/// elements where these name one that is not inverse available, and none of the not available elements.
		/// </summary>
		internal static bool IsAvailableOnTarget(string stName, Hashtable htAvailable, Hashtable htAdditionalAvailable, Hashtable htNotAvailable, Hashtable htInverseAvailable)
		{
			if (htInverseAvailable.ContainsKey(stName) && !htAvailable.ContainsKey(stName) && !htAdditionalAvailable.ContainsKey(stName))
				return false;
			if (htAvailable.Count > 0 && !htAvailable.ContainsKey(stName))
			{
				foreach (object available in htAvailable.Keys)
				{
					if (!htInverseAvailable.ContainsKey(available))
						return false;
				}
			}
			return !htNotAvailable.ContainsKey(stName);
		}

		private IVisualElementIdentification[] GetToolBoxElements()
		{
			if (_toolBoxElements == null)
			{
				// Ordered by the elements' sort flags; elements of one flag keep the repository's order.
				_toolBoxElements = APEnvironment.VisualElementRepository.AllInstalledElements
					.OrderBy(element => (element as IVisualElementIdentification4)?.GetSortFlag() ?? 0).ToArray();
			}
			return _toolBoxElements;
		}

		private static bool IsVisible(IVisualElementIdentification element)
		{
			IVisualElementIdentification4 element4 = element as IVisualElementIdentification4;
			return element4 == null || element4.Visible;
		}

		private VisualElemToolBoxItem CreateElementItem(IVisualElementIdentification element, int nSubElement, VisualToolBoxCategory category,
			IVisualizationStyle style, int nPreferedImageSize)
		{
			IVisualElementIdentification6 element6 = element as IVisualElementIdentification6;
			string stName = element6 != null && !string.IsNullOrEmpty(element6.LocalizedName) ? element6.LocalizedName : element.Name;
			if (nSubElement != -1)
			{
				string[] localizedSubElements = element6 != null ? element6.LocalizedSubElementTypes : null;
				stName = localizedSubElements != null && nSubElement < localizedSubElements.Length && !string.IsNullOrEmpty(localizedSubElements[nSubElement])
					? localizedSubElements[nSubElement] : element.SubElementTypes[nSubElement];
			}

			Icon smallIcon = IconOf(element.SmallIcons, nSubElement);
			Icon largeIcon = IconOf(element.LargeIcons, nSubElement);
			Image image = null;
			if (style != null)
			{
				string stKey = element.TypeName + "." + element.InstallationLibrary + "." + nPreferedImageSize.ToString();
				if (!_toolBoxElementImages.TryGetValue(stKey, out image))
				{
					IVisualElementIdentification8 element8 = element as IVisualElementIdentification8;
					image = element8 != null ? element8.GetImageWithPreferedImageSize(style, nPreferedImageSize) : element.GetImage(style);
					_toolBoxElementImages[stKey] = image;
				}
			}
			return new VisualElemToolBoxItem(smallIcon, largeIcon, image, element, nSubElement, stName, element.Description ?? string.Empty, category);
		}

		/// <summary>The icon of the sub element where each sub element has one, else the element's first icon.</summary>
		private static Icon IconOf(Icon[] icons, int nSubElement)
		{
			if (icons == null || icons.Length == 0)
				return null;
			return nSubElement >= 0 && nSubElement < icons.Length ? icons[nSubElement] : icons[0];
		}
	}
}
