using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.POUObject
{
    /// <summary>
    /// Localization factory for pou objects.
    /// </summary>
    [TypeGuid("{7DA9A1EA-1E34-4ECD-BF70-AAA32D8B4680}")]
    public class POUObjectLocalizationFactory : ILocalizationFactory
    {
        /// <summary>
        /// Returns the name taht identifies that factory.
        /// </summary>
        /// <value>The name of the factory.</value>
        public string Name
        {
            get { return "POU Object Localization Factory"; }
        }

        /// <summary>
        /// <p>Determines all <see cref="ILocalizableText"/>s of an object with all embedded texts.</p>
        /// <p><b>Invariant: </b>If one <see cref="ILocalizationFactory"/> accepts the object type, for each instance of this object type, 
        /// <see cref="ILocalizationFactory.GetLocalizableTexts(IObject, LocalizationEventArgs)"/> does not return null, but an empty list
        /// if there's nothing to localize.</p>
        /// </summary>
        /// <param name="obj">The object to retrieve the localizable texts of.</param>
        /// <param name="args">Arguments combined for that localization context, describing the purpose 
        /// of the localization operation.</param>
        /// <returns>A list of determined localizable texts.</returns>
        public IList<ILocalizableText> GetLocalizableTexts(IObject obj, LocalizationEventArgs args)
        {
            // Never returns null. It returns an empty list when there is no localization manager
            // or the object is not a POU, as the invariant above requires.
            LList<ILocalizableText> res = new LList<ILocalizableText>();
            if (APEnvironment.LocalizationManagerOrNull == null)
                return res;

            IPOUObject pou = obj as IPOUObject;
            if (pou == null)
                return res;

            // Texts embedded in both the interface and the implementation are collected together.
            res.AddRange(APEnvironment.LocalizationManagerOrNull.Helper.GetLocalizableTextsForEmbeddedObjects(args, pou.Interface, pou.Implementation));
            return res;
        }

        /// <summary>
        /// Returns whether this factory supports an object of a certain type.
        /// </summary>
        /// <param name="objectType">Type of the object to check for.</param>
        /// <returns>
        ///   <c>true</c> if this factory supports an object of a certain type; otherwise, <c>false</c>.
        /// </returns>
        public bool AcceptsObjectType(Type objectType)
        {
            // Accepts IPOUObject itself and any type implementing it; this must stay consistent
            // with the cast in GetLocalizableTexts.
            return typeof(IPOUObject).IsAssignableFrom(objectType);
        }
    }
}
