using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.MethodObject
{
	/// <summary>
	/// Collects the localizable strings of IMethodObjects.
	/// </summary>
	[TypeGuid("{98E6AA95-BFC4-41EB-A852-735F3B35660A}")]
	public class MethodObjectLocalizationFactory : ILocalizationFactory
	{
		#region ILocalizationFactory Members

		/// <summary>
		/// The name of this localization factory.
		/// </summary>
		public string Name
		{
			get 
			{
				return "Method Object Localization Factory";
			}
		}

		/// <summary>
		/// Gets all localizable strings from a given object. 
		/// If the object is an IMethodObject, the strings from the interface and implementation will be returned.
		/// </summary>
		/// <param name="obj">The object to inspect.</param>
		/// <param name="args">Additional arguments.</param>
		/// <returns>A ICollection of ILocalizableText.</returns>
        public IList<ILocalizableText> GetLocalizableTexts(IObject obj, LocalizationEventArgs args)
        {
            // Stays empty when no localization manager is available, so the caller gets an empty
            // list rather than null.
            LList<ILocalizableText> collection = new LList<ILocalizableText>();
            if (APEnvironment.LocalizationManagerOrNull != null)
            {
                IInterfaceMethodObject method = obj as IInterfaceMethodObject;
                if (method != null)
                {
                    // Interface methods have only a declaration, so only that part is searched for
                    // texts.
                    collection.AddRange(APEnvironment.LocalizationManagerOrNull.Helper.GetLocalizableTextsForEmbeddedObjects(args,
                        method.Interface));
                }

                // An object implementing both interfaces contributes texts from both branches.
                IPOUMethodObject pouMeth = obj as IPOUMethodObject;
                if (pouMeth != null)
                {
                    // Function block methods contribute texts from both their declaration and
                    // their implementation.
                    collection.AddRange(APEnvironment.LocalizationManagerOrNull.Helper.GetLocalizableTextsForEmbeddedObjects(args,
                        pouMeth.Interface, pouMeth.Implementation));
                }
            }

            return collection;
        }

		/// <summary>
		/// Gets a value indicating whether the localization factory accepts a given object type.
		/// </summary>
		/// <param name="objectType">The object type.</param>
		/// <returns>True if supported. </returns>
		public bool AcceptsObjectType(Type objectType)
		{
			// Must accept the same object kinds that GetLocalizableTexts handles; any other type
			// is rejected.
			if (typeof(IInterfaceMethodObject).IsAssignableFrom(objectType))
				return true;
			if (typeof(IPOUMethodObject).IsAssignableFrom(objectType))
				return true;
			return false;
		}

		#endregion
	}
}
