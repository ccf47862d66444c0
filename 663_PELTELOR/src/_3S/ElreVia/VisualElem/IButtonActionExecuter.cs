using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Executes a button action between a source and a target type node.
    /// </summary>
    internal interface IButtonActionExecuter : IButtonActionExecuterBase
    {
        /// <summary>
        /// Runs the action from the source type node to the target, in the context of the owning
        /// element.
        /// </summary>
        void Execute(ITypeNode typeNodeSource, ITypeNode typeNodeTarget, GenericVisualElem owner);
    }

    /// <summary>
    /// Executes a button action without parameters.
    /// </summary>
    internal interface IButtonActionExecuterSimple : IButtonActionExecuterBase
    {
        void Execute();
    }
}
