/*
 * Lays out exported user-defined types for the client side in a compatibility mode that reproduces
 * an older code generator's placement rules. A singleton description object exposes it with a name
 * and description from the resources, and reports no availability error for any instance. Visit
 * requeues a type until the signatures of all its variables are processed. It then assigns client
 * offsets in a fixed order: static variables, dynamic variables, and properties. Last, it writes
 * the type's output size and alignment and marks it processed.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using Math = System.Math;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal sealed class CompatibilityClientSideLayoutCalculatorDescription : IClientSideLayoutCalculatorDescription
    {
        internal static readonly CompatibilityClientSideLayoutCalculatorDescription Instance = new CompatibilityClientSideLayoutCalculatorDescription();

        /// <summary>
        /// Always returns null; the availability check raises no error for any instance or meta
        /// object.
        /// </summary>
        public Exception CheckAvailability(ISymbolConfigObject8 instance, IMetaObject metaObject)
        {
            return null;
        }

        public Guid TypeGuid {
            get { return CompatibilityClientSideLayoutCalculator.Typeguid; }
        }

        public string Name {
            get { return Strings.CompatibilityOutputLayoutCalculatorName; }
        }

        public string Description {
            get { return Strings.CompatibilityOutputLayoutCalculatorDescription; }
        }
    }
    
    internal sealed class CompatibilityClientSideLayoutCalculator : AbstractClientSideLayoutCalculator, IExportedTypeSignatureVisitor
    {
        internal static readonly Guid Typeguid = Guid.Empty;

        internal CompatibilityClientSideLayoutCalculator(SymbolConfigDataModel symbolConfigDataModel) : base(symbolConfigDataModel)
        {
        }

        /// <summary>
        /// The result depends on the layouts of member types, so the method requeues the signature
        /// and returns early until every variable's type signature is in ProcessedSignatures. Only
        /// then does it write offsets.
        /// </summary>
        public override void Visit(ExportedUserDefTypeSignature exportSignature)
        {
            // check use of alignment: first version
            // try to emulate code in AbstractIlMode.Visit(SignatureStructure)

            foreach (var exportedVariable in exportSignature.ExportedVars)
            {
                if (!ProcessedSignatures.Contains(exportedVariable.ExportedTypesSignature))
                {
                    Requeue(exportSignature);
                    return;
                }
            }
            var theCurrentOffset = 0;
            byte theMaximumAlignment = 0;
            foreach (var exportedExecutableTypeMember in exportSignature.ExportedExecutables)
            {
                // Executables without a backing variable get ClientOffset -1, meaning they have no
                // client-side slot.
                if (exportedExecutableTypeMember.Variable == null)
                    exportedExecutableTypeMember.ClientOffset = -1;
            }
            foreach (var exportedVariable in exportSignature.ExportedVars)
            {
                // Static variables first. While the running offset has not passed the compiler
                // offset, the compiler offset is taken as is; for example, with a running offset
                // of 4 and a compiler offset of 8, the client offset becomes 8. Only when the
                // running offset is already past the compiler offset is it realigned, and only
                // then does the variable's alignment count toward theMaximumAlignment.
                if (exportedVariable.Variable != null && !exportedVariable.Variable.HasFlag(VarFlag.IsDynamic))
                {
                    var currentOffset = exportedVariable.CompilerOffset;
                    if (theCurrentOffset <= currentOffset)
                    {
                        theCurrentOffset = currentOffset;
                    }
                    else
                    {
                        // reset the alignment for <packvalue=1>, this seems to be the behaviour of the V1 code-generator
                        // if the aaling for packvalue=1 is 1 always, this code is not triggered anymore
                        // but if the are larger variables (INT BIT INT) using packvalue=1, this will reset the alignment to 1
                        byte alignment = exportedVariable.ExportedTypesSignature.OutputAlignment;
                        if (alignment > theMaximumAlignment)
                            theMaximumAlignment = alignment;
                        theCurrentOffset = RoundSizeUpForAlignment(theCurrentOffset, alignment);
                    }
                    exportedVariable.ClientOffset = theCurrentOffset;
                    theCurrentOffset += exportedVariable.ExportedTypesSignature.OutputDataSize;
                }
            }
            foreach (var exportedVariable in exportSignature.ExportedVars)
            {
                // Dynamic variables are placed after all static ones, in a second pass. Each one
                // is always aligned to its output alignment, whatever its compiler offset.
                if (exportedVariable.Variable != null && exportedVariable.Variable.HasFlag(VarFlag.IsDynamic))
                {
                    // dynamic var: always align regardless of pack values
                    byte alignment = exportedVariable.ExportedTypesSignature.OutputAlignment;
                    if (alignment > theMaximumAlignment)
                        theMaximumAlignment = alignment;
                    theCurrentOffset = RoundSizeUpForAlignment(theCurrentOffset, alignment);
                    exportedVariable.ClientOffset = theCurrentOffset;
                    theCurrentOffset += exportedVariable.ExportedTypesSignature.OutputDataSize;
                }
            }
            foreach (var exportedProperty in exportSignature.ExportedProps)
            {
                // emulate code in AbstractIlMode.Visit(SignatureStructure)
                bool hasOffset = GenerateExplicitOffsets && !exportedProperty.CreatesCycle;
                if (hasOffset)
                {
                    ExportedPropertySignature exportedPropertySignature = exportedProperty.ExportedTypesSignature as ExportedPropertySignature;
                    if (exportedPropertySignature != null && exportedPropertySignature.CreatesCycle)
                    {
                        hasOffset = false;
                    }
                }
                if (hasOffset)
                {
                    byte alignment = exportedProperty.ExportedTypesSignature.OutputAlignment;
                    if (alignment > theMaximumAlignment)
                        theMaximumAlignment = alignment;
                    theCurrentOffset = RoundSizeUpForAlignment(theCurrentOffset, alignment);
                    exportedProperty.ClientOffset = theCurrentOffset;
                    theCurrentOffset += exportedProperty.ExportedTypesSignature.OutputDataSize;
                }
                else
                {
                    exportedProperty.ClientOffset = -1;
                }
            }

            var theNativeSize = exportSignature.NativeSize;
            // The size is never smaller than the native size. For example, a running offset of 10
            // with a NativeSize of 12 gives an OutputDataSize of 12.
            exportSignature.OutputDataSize = Math.Max(theCurrentOffset, theNativeSize);
            exportSignature.OutputAlignment = theMaximumAlignment;
            exportSignature.OutputSwapSize = 0;
            // Adding the signature here is what lets containing types that were requeued earlier
            // finish their own layout.
            ProcessedSignatures.Add(exportSignature);
        }
    }
}
