using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualEditor
{
	// In no part: written from its callers (the editor view's ObjectManager, the dialogs' element list and the
	// element added by name in CommonActions). The elements that can be instantiated are the repository's installed
	// elements, named as the element list dialogs show and hand them back.
	internal partial class VisualObjectManager : IVisualObjectManager
	{
		/// <summary>The names of the installed elements.</summary>
		public string[] AvailableElements
		{
			get
			{
				IVisualElementIdentification[] elements = APEnvironment.VisualElementRepository.AllInstalledElements;
				string[] names = new string[elements.Length];
				for (int i = 0; i < elements.Length; i++)
					names[i] = elements[i].Name;
				return names;
			}
		}

		/// <summary>The installed element of the given name, or null.</summary>
		internal IVisualElementIdentification FindVisualElementIdentification(string stName)
		{
			foreach (IVisualElementIdentification element in APEnvironment.VisualElementRepository.AllInstalledElements)
			{
				if (element.Name == stName)
					return element;
			}
			return null;
		}
	}
}
