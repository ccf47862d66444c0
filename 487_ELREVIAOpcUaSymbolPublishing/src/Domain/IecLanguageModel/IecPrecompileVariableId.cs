namespace ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Identifies a "variable", in that element can also be a program instance or
    /// a libary level variable, which are not really variables.
    /// Like IecPrecompileSignatureId, this structure is designed to also work somehow for
    /// pre-compiled objects for which there is no corresponding entity in the language model.
    /// </summary>
    [TypeGuid("{60B5F6DA-17D7-45E6-B74A-45D5BA09DAC4}")]
    [StorageVersion("4.0.0.0")]
    public class IecPrecompileVariableId : GenericObject2
    {
        /// <summary>
        /// Construtor, which initializes the members without evaluation
        /// </summary>
        /// <param name="name"></param>
        /// <param name="declarationLocation"></param>
        public IecPrecompileVariableId(string name, IecPrecompileSignatureId declarationLocation)
        {
            Name = name;
            DeclarationLocation = declarationLocation;
        }
        ///<summary>
        /// <see cref="IecPrecompileVariableId(string, IecPrecompileSignatureId)">Constructor</see>
        /// </summary>
        public IecPrecompileVariableId()
        {
        }

        /// <summary>
        /// Name of the variable
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference), DefaultSerialization("Name"), StorageVersion("4.0.0.0")]
        internal string Name { get; private set; }

        /// <summary>
        /// Identifies, via the variable, is nested in by using a identifier of the "variable scope"
        /// </summary>
        [DefaultDuplication(DuplicationMethod.DuplicateNew), DefaultSerialization("DeclarationLocation"), StorageVersion("4.0.0.0")]
        internal IecPrecompileSignatureId DeclarationLocation { get; private set; }

        /// <summary>
        /// Equality comparison
        /// </summary>
        /// <param name="obj"><see cref="object"/> instance of type <see cref="IecPrecompileVariableId"/></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // The Name comparison is ordinal and case-sensitive; DeclarationLocation is compared
            // through IecPrecompileSignatureId.Equals, and when both are null they count as equal.
            return obj is IecPrecompileVariableId other &&
                   this.Name == other.Name &&
                   EqualityComparer<IecPrecompileSignatureId>.Default.Equals(this.DeclarationLocation, other.DeclarationLocation);
        }
        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // This combines the same two fields that Equals compares, so objects that are equal
            // get equal hash codes; a null Name or location adds 0.
            int hashCode = -1678343750;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<IecPrecompileSignatureId>.Default.GetHashCode(this.DeclarationLocation);
            return hashCode;
        }
    }
}
