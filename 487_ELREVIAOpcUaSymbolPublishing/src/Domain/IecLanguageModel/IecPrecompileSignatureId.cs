namespace ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using System;
    using System.Collections.Generic;

    ///<summary>
    /// <para>Data structure for identifying a POU, used inside IecPrecompileVariableId</para>
    /// <para>Every object that is defined in the library manager and can be used in a variable
    /// declaration is a POU, including data structures, global variables, constants, programs,
    /// function blocks and functions.</para>
    /// <para>This data structure identifies such a "POU" by holding the name and the scope and the library Id where it's defined.
    /// It works not only with "real" objects but also with pre-compiled things such as a local variable
    /// in a function block or local variables on the implementation level:
    /// this is not not only important for symbol export but also for identifying the declaration
    /// of a symbol e.g. for hover.</para>
    ///</summary>
    [TypeGuid("{1634C2A8-CCCA-4D45-BDC4-D62B2D8B56D4}")]
    [StorageVersion("4.0.0.0")]
    public class IecPrecompileSignatureId : GenericObject2
    {
        /// <summary>
        ///<see cref="IecPrecompileVariableId(string, IecPrecompileSignatureId)">Constructor</see>
        /// </summary>
        public IecPrecompileSignatureId(string pou, Guid application, string libraryId)
        {
            this.POUName = pou;
            // The scope is derived from application and libraryId, not passed in; a non-empty
            // application always gives Application scope, even if a library id is also given.
            this.SetScope(application, libraryId);
        }
         ///<summary>
         /// <see cref="IecPrecompileVariableId(string, IecPrecompileSignatureId)">Constructor</see>
         /// </summary>
        public IecPrecompileSignatureId()
        { }

        /// <summary>
        /// Convenience constructor
        /// </summary>
        /// <param name="sign">The signature of the POU.</param>
        public IecPrecompileSignatureId(ISignature sign)
        {
            POUName = sign.Name;
            ILMPreCompileSet precompileSet = APEnvironment.LMServiceProvider.PreCompileService.GetPrecompileSetOfSignature(sign);
            // This assumes a precompile set exists for the signature; a null result would throw
            // here.
            SetScope(precompileSet.ApplicationGuid, precompileSet.LibraryPath);
        }

        private void SetScope(Guid app, string libId)
        {
            this.LibraryId = libId;
            // The order of the checks matters: the application guid wins over the library id, and
            // Pool is used only when neither the guid nor the library id is set.
            if (app != Guid.Empty)
            {
                this.Scope = DeclarationScope.Application;
            }
            else if (string.IsNullOrEmpty(libId))
            {
                this.Scope = DeclarationScope.Pool;
            }
            else
            {
                this.Scope = DeclarationScope.Library;
            }
        }

        /// <summary>
        /// Name of the POU
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference), DefaultSerialization("POUName"), StorageVersion("4.0.0.0")]
        internal string POUName { get; private set; }

        /// <summary>
        /// A library can include another library.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference), DefaultSerialization("LibraryId"), StorageVersion("4.0.0.0")]
        internal string LibraryId { get; private set; }

        /// <summary>
        /// Identifies the "home", where a object can be used.
        /// Either or a "POU" can be declared in an application or a library, but one of the three.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference), DefaultSerialization("DeclarationScope"), StorageVersion("4.0.0.0")]
        internal DeclarationScope Scope { get; private set; }

        /// <summary>
        /// Equality comparison
        /// </summary>
        /// <param name="obj"><see cref="object"/> instance of type <see cref="IecPrecompileVariableId"/></param>
        /// <returns><see cref="bool"/></returns>
        public override bool Equals(object obj)
        {
            // POUName is dereferenced directly, so an id with a null POUName throws here;
            // LibraryId is compared with ==, so two null ids are equal.
            return (obj is IecPrecompileSignatureId other) ?
                   this.POUName.Equals(other.POUName) && this.LibraryId == other.LibraryId && this.Scope.Equals(other.Scope) : !true;
        }
        /// <inheritdoc/>
        public override int GetHashCode()
        {
            int hashCode = -498670766;
            // This also throws for a null POUName, which keeps it consistent with Equals;
            // LibraryId goes through the comparer because it may be null.
            hashCode = hashCode * -1521134295 + this.POUName.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.LibraryId);
            hashCode = hashCode * -1521134295 + this.Scope.GetHashCode();
            return hashCode;
        }
    }
}
