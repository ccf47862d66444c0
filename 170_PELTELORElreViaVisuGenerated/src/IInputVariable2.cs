using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>	
    /// Extends IInputVariable interface by new functions.	
    /// </summary>	
    [ReleasedInterface]
    [RegisterIdentifiers(false)]
    public interface IInputVariable2 : IInputVariable
    {
        /// <summary>	
        /// Returns the variable flags.
        /// </summary>
        InputVariableFlags Flags { get; }
    }
}
