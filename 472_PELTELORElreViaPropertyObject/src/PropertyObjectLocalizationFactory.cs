/*
 * Collects the localizable texts of property objects and property accessor objects by passing
 * their embedded parts to the localization manager's helper. It also tells the localization
 * framework which object types it handles: AcceptsObjectType decides whether a type is served, and
 * GetLocalizableTexts gathers the texts. When no localization manager is present, nothing is
 * collected.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectLocalization.LocalizationObjects;

namespace PELTELOR.ElreVia.PropertyObject
{
    [TypeGuid("{C1612672-B478-43BD-A4A3-9726E9B698FF}")]
    public class PropertyObjectLocalizationFactory : ILocalizationFactory
    {
        #region ILocalizationFactory Members

        public string Name
        {
            get { return "Property Object Localization Factory"; }
        }



        public IList<ILocalizableText> GetLocalizableTexts(IObject obj, LocalizationEventArgs args)
        {
            var textList = new LList<ILocalizableText>();

            // Without a localization manager the result is an empty list rather than null, so
            // callers can iterate it without a check.
            if (APEnvironment.LocalizationManagerOrNull == null)
            {
                return textList;
            }

            var propertyObj = obj as IPropertyObject;
            if (propertyObj != null)
            {
                // A property object contributes only its interface part.
                textList.AddRange( APEnvironment.LocalizationManagerOrNull.Helper.GetLocalizableTextsForEmbeddedObjects(args, new IEmbeddedObject[] { propertyObj.Interface }));
            }

            var propertyAccessorObj = obj as IPropertyAccessorObject;
            if (propertyAccessorObj != null)
            {
                // An accessor contributes both its interface part and its implementation part. An
                // object implementing both interfaces gets the texts of both branches appended.
                textList.AddRange( APEnvironment.LocalizationManagerOrNull.Helper.GetLocalizableTextsForEmbeddedObjects(args, new IEmbeddedObject[] { propertyAccessorObj.Interface, propertyAccessorObj.Implementation }));
            }
            return textList;
        }

        public bool AcceptsObjectType(Type objectType)
        {
            // IsAssignableFrom also accepts any type that implements or derives from either
            // interface.
            if(typeof(IPropertyObject).IsAssignableFrom(objectType))
            {
                return true;
            }

            if(typeof(IPropertyAccessorObject).IsAssignableFrom(objectType))
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
