using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// Some F_ and M_ are object factories to return some base types.
    /// Such method may be implemented by the usage of <code>IObjectFactoryMethod</code>.
    /// </summary>
    [ReleasedInterface]
    public interface IObjectFactoryMethod
    {
        /// <summary>
        /// The function name, e.g. F_CanObject.
        /// </summary>
        string FactoryMethodName
        {
            // Returns the name of the factory function that the translated code calls, such as
            // F_CanObject.
            get;
        }

        /// <summary>
        /// The return type, e.g CanObject.
        /// </summary>
        string ReturnTypeName
        {
            // Returns the short name of the base type that the factory function produces.
            get;
        }

        /// <summary>
        /// THe C# namespace of the method.
        /// </summary>
        string ReturnTypeNamespace
        {
            // Returns the namespace of the returned type, which combined with ReturnTypeName gives
            // the qualified C# name.
            get;
        }

        /// <summary>
        /// The object factory implementation, not a base type
        /// may modify this correctly.
        /// </summary>
        ICollection<IObjectFactoryEntry> Implementation
        {
            // Returns a mutable collection, so implementations can add or remove entries for each
            // original type the factory handles.
            get;
        }
    }
}
