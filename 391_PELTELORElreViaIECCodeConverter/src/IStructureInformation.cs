using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// Structure information knows the structure itself, the declaration of all variables and the
    /// signature of the structure as well as the type this is derived from.
    /// </summary>
    [ReleasedInterface]
    public interface IStructureInformation
    {
        /// <summary>
        /// The signature of this structure.
        /// </summary>
        ISignature Signature
        {
            // Identifies this structure in the generated code.
            get;
        }

        /// <summary>
        /// The signature of the base type of this structure.
        /// </summary>
        ISignature BaseSignature
        {
            // Identifies the structure this one derives from, and is used to emit the base clause.
            get;
        }

        /// <summary>
        /// All variables of this structure.
        /// </summary>
        IVariableDeclaration VariableDeclaration
        {
            // Holds all declared variables of the structure, which the variable filter can narrow
            // down.
            get;
        }

        /// <summary>
        /// A virtual modifier that is required for this structure,
        /// e.g. if it has a subclass that is derived from this structure.
        /// </summary>
        string VirtualModifier
        {
            // Returned text is emitted as the modifier, so for a structure without subclasses it
            // can stay empty.
            get;
        }

        /// <summary>
        /// The structure itself.
        /// </summary>
        IStruct Structure
        {
            // Gives the type view of the structure, including its components.
            get;
        }
    }
}
