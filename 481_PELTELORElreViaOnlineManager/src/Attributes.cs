using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using PELTELOR.ElreVia.OnlineManager;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Defines a set of Attribute, that objects in the project can have.
    /// The provider will be registered as a service to the environment via an xml file.
    /// </summary>
    [TypeGuid("{6EB522F0-752C-4DA3-BE4E-3A247240E12B}")]
    internal class OnlineManagerAttributeProvider : IAttributeProvider
    {
        /// <summary>
        /// Provides the attributes listed here to the environment.
        /// </summary>
        IEnumerable<IAttribute> IAttributeProvider.ProvidedAttributes
        {
            get
            {
                return new[] { Attributes.RegisterInRuntime};
            }
        }
    }

    /// <summary>
    /// Contains all the Attribute, that can be used in the Object System
    /// </summary>
    internal static class Attributes
    {
        /// <summary>
        /// A function with a certain return type which is added to the runtime.
        /// </summary>
        public static readonly GenericAttribute RegisterInRuntime = new GenericAttribute("register_in_runtime");
    }


    internal class GenericAttribute : IAttribute
    {
        private readonly string _name;

        public GenericAttribute(string name)
        {
            _name = name;
        }
        public string Name
        {
            get { return _name; }
        }
    }
}
