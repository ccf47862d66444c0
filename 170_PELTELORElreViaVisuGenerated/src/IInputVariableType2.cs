using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Represents a variable type that needs one of the given type classes
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(false)]
    public interface IInputVariableType2 : IInputVariableType
    {
        /// <summary>
        /// Gets collection of allowed type classes.
        /// </summary>
        ICollection<TypeClass> AllowedTypeClasses
        {
            // A type matches when its type class is contained in this collection.
            get;
        }
    }
}
