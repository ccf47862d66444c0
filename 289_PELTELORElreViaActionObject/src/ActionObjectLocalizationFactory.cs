/*
 * Collects localizable texts for action objects by passing the action's implementation, as an
 * embedded object, to the localization manager's helper, and accepts any type assignable to
 * IActionObject.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ActionObject
{
	[TypeGuid("{E6E29847-87B1-4D07-9AE9-44A506AC5E32}")]
	public class ActionObjectLocalizationFactory : ILocalizationFactory
	{
		#region ILocalizationFactory Members

		public string Name 
		{
			get { return "Action Object Localization Factory"; }
		}

		public IList<ILocalizableText> GetLocalizableTexts(IObject obj, LocalizationEventArgs args)
		{
			LList<ILocalizableText> localizableTexts = new LList<ILocalizableText>();
            
            // When no localization manager is available, the empty list is returned.
            if (APEnvironment.LocalizationManagerOrNull != null)
            {
                // Only IActionObject2 instances contribute texts; other objects give an empty
                // list.
                IActionObject2 actionObject = obj as IActionObject2;
                if (actionObject != null)
                    localizableTexts.AddRange(APEnvironment.LocalizationManagerOrNull.Helper.GetLocalizableTextsForEmbeddedObjects(args, new IEmbeddedObject[] { actionObject.Implementation }));
            }

			return localizableTexts;
		}

		public bool AcceptsObjectType(Type objectType)
		{
			// Any type implementing or deriving from IActionObject is accepted, not only the
			// interface itself.
			return typeof(IActionObject).IsAssignableFrom(objectType);
		}

		#endregion
	}
}
