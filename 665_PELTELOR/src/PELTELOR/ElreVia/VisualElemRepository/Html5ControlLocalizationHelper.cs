using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Used to load the correct localized texts for a specific <see cref="VisualElementHTML5Wrapper"/>.
	/// </summary>
	internal class Html5ControlLocalizationHelper
	{
		/// <summary>
		/// Gets the <see cref="VisualElementHTML5Wrapper"/>.
		/// </summary>
		public VisualElementHTML5Wrapper Wrapper { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="Html5ControlLocalizationHelper"/>.
		/// </summary>
		internal Html5ControlLocalizationHelper(VisualElementHTML5Wrapper wrapper)
		{
			// Stores the wrapper whose AvailableInputs decide which installed inputs are picked.
			Wrapper = wrapper;
		}

		/// <summary>
		/// Try to get the Localization of the element's <see cref="VisualElementHTML5Wrapper.SignElement"/> category from the <see cref="APEnvironment.VisualElementRepository"/>.
		/// </summary>
		internal void GetCategoryLocalizationFromRepository(ref LocalizedEntity<string> localizedString, string defaultCategory)
		{
			// Takes the first installed element with the same non-null default category; if none
			// matches, the localization has no language entries and falls back to the default
			// category.
			IVisualElementIdentification9 element =
				APEnvironment.VisualElementRepository.AllInstalledElements
					.OfType<IVisualElementIdentification9>()
					.FirstOrDefault(el => el.DefaultCategory != null && el.DefaultCategory == defaultCategory);

			var locTexts = new Dictionary<string, string>();
			if (element != null)
			{
				locTexts = element.CategoryLocalization;
			}

			localizedString = new LocalizedEntity<string>(locTexts, defaultCategory);
		}

		/// <summary>
		/// Try to get the Localization of the element's <see cref="VisualElementHTML5Wrapper.NeededInputElements"/> from the <see cref="APEnvironment.VisualElementRepository"/>.
		/// </summary>
		internal void GetInputLocalizationFromRepository(ref IVisualElementInputInformation[] inputs)
		{
			// Replaces the inputs with the installed inputs whose names are listed by the wrapper,
			// matched by exact Name; unknown names are dropped without error.
			IVisualElementInputInformation[] installedInputs = APEnvironment.VisualElementRepository.AllInstalledInputs;

			inputs = installedInputs.Where(i => Wrapper.AvailableInputs.Contains(i.Name)).ToArray();
		}
	}
}
