/*
 * Hooks through which a conversion pulls extra code from outside: each receives the converter
 * context and either returns text, classes or factory methods to merge into the output, processes
 * a factory entry, or reports whether a signature is implemented externally.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IConversionExtensionProvider
    {
        /// <summary>
        /// As an out parameter, gdType must be assigned by every implementation on every return
        /// path, whether the result is true or false.
        /// </summary>
        bool IsExternallyImplemented(IConverterContext converterContext, ISignature signature, out Guid gdType);
        ICollection<IAdditionalClass> GetAdditionalClasses(IConverterContext converterContext);
        string GetAdditionalStructureVariables(IConverterContext converterContext, IStructureInformation structureInformation);
        string GetAdditionalStructureMethod(IConverterContext converterContext, IStructureInformation structureInformation);
        string GetAdditionalInterfaceDeclaration(IConverterContext converterContext, IStructureInformation structureInformation);
        string GetAdditionalPublicObjectFactoryInterfaceDeclaration(IConverterContext converterContext);
        /// <summary>
        /// Returns nothing, so any effect of this hook goes through its arguments or the provider's
        /// own state.
        /// </summary>
        void ProcessAdditionalFactoryMethod(IConverterContext converterContext, IStructureInformation structureInformation, IObjectFactoryEntry objectFactoryEntry);
        IObjectFactoryMethod[] GetAdditionalFactoryMethodImplementation(IConverterContext converterContext);
        string GetAdditionalValueReturningCalleeFinalization(IConverterContext converterContext, IValueReturningCalleeInformation valueReturningCalleeInformation);
        string GetAdditionalGlobalContextVariables(IConverterContext converterContext);

        /// <summary>
        /// The assembly-access extension is obtained per context, so a provider may return a
        /// different one for each conversion.
        /// </summary>
        IAssemblyAccessExtension GetAssemblyAccessExtension(IConverterContext converterContext);
        string GetFullyQualifiedRequiredExternalsRedirector(IConverterContext converterContext);
    }
}
