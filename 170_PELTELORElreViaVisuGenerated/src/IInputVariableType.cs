using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>	
    /// Interface which describes a variable type.	
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(false)]
    public interface IInputVariableType
    {
        /// <summary>	
        /// Returns the compiled type of the variable.	
        /// </summary>
        ICompiledType Type { get; }
        
        /// <summary>	
        /// Returns the type class the variable has to be.	
        /// </summary>
        TypeClass AllowedTypeClass { get; }
    }
}
