using System;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// This descends the signature dependy tree and computes the offsets and sizes for structs
    /// The offsets computed here are the offsets that are requested by the client (usually no offsets are requested)
    /// </summary>
    internal sealed class OptimizedClientSideLayoutCalculator : AbstractClientSideLayoutCalculator, IExportedTypeSignatureVisitor
    {
        internal OptimizedClientSideLayoutCalculator(SymbolConfigDataModel symbolConfigDataModel)
            : base(symbolConfigDataModel)
        {
        }

        /// <summary>
        /// Layout order is fixed: non-static members first, then static members, then properties
        /// that get explicit offsets; changing this order moves every client offset.
        /// </summary>
        public override void Visit(ExportedUserDefTypeSignature exportSignature)
        {
            //look if references are processed. otherwise requeue this signature
            foreach (var exportedVar in exportSignature.ExportedVars)
            {
                if (!ProcessedSignatures.Contains(exportedVar.ExportedTypesSignature))
                {
                    Requeue(exportSignature);
                    return;
                }
            }
            int totalSize = 0;
            byte alignment = 1;

            foreach (ExportedExecutableTypeMember exportedMethod in exportSignature.ExportedExecutables)
            {
                // Executables without a variable get no client offset.
                if (exportedMethod.Variable == null) //INSTANCE
                {
                    exportedMethod.ClientOffset = INVALID_OFFSET; 
                }
            }

            foreach (var exportedVar in exportSignature.ExportedVars)
            {
                if (exportedVar.Variable != null && !exportedVar.Variable.HasFlag(VarFlag.Static))
                {
                    byte typeAlignment = exportedVar.ExportedTypesSignature.OutputAlignment;
                    if (typeAlignment > alignment)
                        alignment = typeAlignment;

                    totalSize = RoundSizeUpForAlignment(totalSize, typeAlignment);
                    exportedVar.ClientOffset = totalSize;
                    totalSize = checked(totalSize + exportedVar.ExportedTypesSignature.OutputDataSize);
                }
            }

            foreach (var exportedVar in exportSignature.ExportedVars)
            {
                // Members without a variable are skipped here, as in the first pass, which reads
                // the static flag only of members that have a variable.
                if (exportedVar.Variable == null)
                    continue;
                if (exportedVar.Variable.HasFlag(VarFlag.Static))
                {
                    byte typeAlignment = exportedVar.ExportedTypesSignature.OutputAlignment;
                    if (typeAlignment > alignment)
                        alignment = typeAlignment;

                    totalSize = RoundSizeUpForAlignment(totalSize, typeAlignment);
                    exportedVar.ClientOffset = totalSize;
                    totalSize = checked(totalSize + exportedVar.ExportedTypesSignature.OutputDataSize);
                }
            }

            foreach (var exportedProp in exportSignature.ExportedProps)
            {
                // Properties only get a place in the layout when explicit offsets are requested
                // and neither the member nor its property signature closes a cycle; all others get
                // INVALID_OFFSET and add no size.
                bool hasValidOffset = GenerateExplicitOffsets && !exportedProp.CreatesCycle;
                if (hasValidOffset) //Special Handling in case of properties: Do not hand over offset information for dereferenced getter / setter as they will be null from the symbol config then
                {
                    ExportedPropertySignature propertySignature = exportedProp.ExportedTypesSignature as ExportedPropertySignature;
                    if (propertySignature != null && propertySignature.CreatesCycle)
                    {
                        hasValidOffset = false;
                    }
                }

                if (hasValidOffset)
                {
                    byte entryAlignment = exportedProp.ExportedTypesSignature.OutputAlignment;
                    if (entryAlignment > alignment)
                        alignment = entryAlignment;

                    totalSize = RoundSizeUpForAlignment(totalSize, entryAlignment);
                    exportedProp.ClientOffset = totalSize;
                    totalSize = checked(totalSize + exportedProp.ExportedTypesSignature.OutputDataSize);
                }
                else
                {
                    exportedProp.ClientOffset = INVALID_OFFSET;
                }
            }

            // Unlike callable signatures, the total is not padded to the final alignment here.
            exportSignature.OutputDataSize = totalSize;
            exportSignature.OutputAlignment = alignment;
            exportSignature.OutputSwapSize = 0;
            ProcessedSignatures.Add(exportSignature);
        }

        internal static readonly Guid TYPEGUID = new Guid("{0141eb75-141b-4ea1-9a8c-75f952b22a6c}");
    }
}
