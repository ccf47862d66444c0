using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>
    /// Instances of GVL localization factories create localizable texts for GVL objects. 
    /// </summary>
    [TypeGuid("{BDA87A51-96CD-4105-BCD3-9E546B93F039}")]
    public class GVLLocalizationFactory : ILocalizationFactory
    {
        #region ILocalizationFactory Member

        /// <summary>
        /// Gets the name of the localization factory.
        /// </summary>
        /// <value>The name of the localization factory.</value>
        public String Name
        {
            get { return "GVL Object Localization Factory"; }
        }

        /// <summary>
        /// Gets localizable texts from methods.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="args">The localization event args.</param>
        /// <returns>All localizable texts contained in the object.</returns>
        public IList<ILocalizableText> GetLocalizableTexts(IObject obj, LocalizationEventArgs args)
        {
            LList<ILocalizableText> texts = new LList<ILocalizableText>();

            // Without a localization manager, an empty list is returned.
            if (APEnvironment.LocalizationManagerOrNull != null)
            {
                IGVLObject gvlObject = obj as IGVLObject;
                if (gvlObject != null)
                {
                    // Texts come only from the embedded objects, such as the declaration.
                    texts.AddRange(APEnvironment.LocalizationManagerOrNull.Helper.GetLocalizableTextsForEmbeddedObjects(args, gvlObject.EmbeddedObjects));
                }
            }
            return texts;
        }

        /// <summary>
        /// Determines whether the factory can create localizable texts for the specified object type.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <returns>Returns <c>true</c> if the factory accepts the type; otherwise <c>false</c></returns>
        public Boolean AcceptsObjectType(Type objectType)
        {
            // Accepts any type that implements IGVLObject, including derived list types.
            return typeof(IGVLObject).IsAssignableFrom(objectType);
        }

        #endregion
    }
}
