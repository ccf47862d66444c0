using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	// In no part: written from its callers (the view's element creation by mouse, by drag and drop and for its
	// dummy element, and the element added by name in CommonActions). An element is created by the element factory
	// from the repository's identification, with the toolbox item's sub element. Also the empty group of the
	// grouping (GroupingHelper).
	internal partial class VisualObjectManager
	{
		/// <summary>Creates the element a toolbox item stands for.</summary>
		internal IVisualElem CreateElementFromToolbox(VisualElemToolBoxItem item, string stElemIdentifier, int nId, IVisualElemEditiorContext context,
			bool bInitByDefault, IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig)
		{
			return new VisualElemFactory().Create(item.ElementIdentification, stElemIdentifier, nId, context, bInitByDefault,
				item.SubElementName, hotkeysProvider, hotkeysConfig);
		}

		/// <summary>
		/// Creates the empty group that the grouping of elements fills (GroupingHelper): the installed element named
		/// "Group", initialized as a new element; null where no group element is installed.
		/// </summary>
		internal IVisualElem5 CreateGroupElement(IVisualElemEditiorContext context, string stElemIdentifier, int nId,
			IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig)
		{
			IVisualElementIdentification group = FindVisualElementIdentification("Group");
			if (group == null)
				return null;
			return new VisualElemFactory().Create(group, stElemIdentifier, nId, context, true, null, hotkeysProvider, hotkeysConfig) as IVisualElem5;
		}

		/// <summary>The installed element of the given type and name, or null.</summary>
		internal IVisualElementIdentification FindVisualElementIdentification(string stTypeName, string stName)
		{
			foreach (IVisualElementIdentification element in APEnvironment.VisualElementRepository.AllInstalledElements)
			{
				if (element.TypeName == stTypeName && element.Name == stName)
					return element;
			}
			return null;
		}
	}

	/// <summary>Creates the element of a toolbox item.</summary>
	internal class VisualElementCreatorByToolboxItem : IVisualElementCreator
	{
		private readonly VisualElemToolBoxItem _item;

		internal VisualElementCreatorByToolboxItem(VisualElemToolBoxItem item)
		{
			_item = item;
		}

		public IVisualElem Create(string stElemIdentifer, int nId, IVisualElemEditiorContext context, bool bInitByDefault,
			IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig)
		{
			return VisualObjectManager.Singleton.CreateElementFromToolbox(_item, stElemIdentifer, nId, context, bInitByDefault, hotkeysProvider, hotkeysConfig);
		}
	}

	/// <summary>Creates an installed element by its type and name; none when no such element is installed.</summary>
	internal class VisualElementCreatorByName : IVisualElementCreator
	{
		private readonly string _stTypeName;
		private readonly string _stName;

		internal VisualElementCreatorByName(string stTypeName, string stName)
		{
			_stTypeName = stTypeName;
			_stName = stName;
		}

		public IVisualElem Create(string stElemIdentifer, int nId, IVisualElemEditiorContext context, bool bInitByDefault,
			IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig)
		{
			IVisualElementIdentification element = VisualObjectManager.Singleton.FindVisualElementIdentification(_stTypeName, _stName);
			if (element == null)
				return null;
			return new VisualElemFactory().Create(element, stElemIdentifer, nId, context, bInitByDefault, null, hotkeysProvider, hotkeysConfig);
		}
	}
}
