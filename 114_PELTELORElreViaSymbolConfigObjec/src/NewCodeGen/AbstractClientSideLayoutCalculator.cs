/*
 * Computes client-side sizes, alignments and member offsets for exported type signatures by
 * visiting them from a work queue until each one has been processed. CalculateOutputOffsets
 * enqueues the given signatures and dequeues them one at a time. Each Visit either writes
 * OutputDataSize, OutputAlignment and OutputSwapSize and adds the signature to
 * ProcessedSignatures, or puts it back at the end of the queue through Requeue when a signature it
 * depends on is not processed yet. ProcessedSignatures is the shared state every visit reads to
 * decide whether its dependencies are done. User-defined types are laid out by a derived class
 * through the abstract Visit overload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// This descends the signature dependy tree and computes the offsets and sizes for structs
    /// The offsets computed here are the offsets that are requested by the client (usually no offsets are requested)
    /// </summary>
    internal abstract class AbstractClientSideLayoutCalculator : IExportedTypeSignatureVisitor
    {
        /// <summary>
        /// Offset value for members that get no client-side offset, such as union properties here
        /// and members chosen by derived classes.
        /// </summary>
        internal const int INVALID_OFFSET = -1;

        /// <summary>
        /// Signatures whose output size, alignment and swap size are final; a visit reads a
        /// dependency's values only after finding it in this set.
        /// </summary>
        protected readonly HashSet<ExportedTypesSignature> ProcessedSignatures = new HashSet<ExportedTypesSignature>();
        /// <summary>
        /// Signatures still waiting to be visited, including those requeued because a dependency
        /// was not processed yet.
        /// </summary>
        private readonly Queue<ExportedTypesSignature> _signaturesWorkQueue = new Queue<ExportedTypesSignature>();
        /// <summary>
        /// Taken from the data model at construction; this class does not read it, but derived
        /// classes can.
        /// </summary>
        protected readonly bool GenerateExplicitOffsets;

        internal AbstractClientSideLayoutCalculator(SymbolConfigDataModel symbolConfigDataModel)
        {
            GenerateExplicitOffsets = symbolConfigDataModel.GenerateExplicitOffsets;
        }

        internal void CalculateOutputOffsets(IEnumerable<ExportedTypesSignature> signatures)
        {
            foreach (ExportedTypesSignature sig in signatures)
            {
                _signaturesWorkQueue.Enqueue(sig);
            }

            // Progress is measured by growth of ProcessedSignatures; numIterationsWithoutProgress
            // counts consecutive visits that added nothing.
            int lastCount = ProcessedSignatures.Count;
            int numIterationsWithoutProgress = 0;
            while (_signaturesWorkQueue.Count > 0)
            {
                ExportedTypesSignature signature = _signaturesWorkQueue.Dequeue();
                try
                {
                    // A checked conversion or addition anywhere in a visit raises
                    // OverflowException, which is reported as a too-large error for this
                    // signature.
                    signature.Visit(this);
                }
                catch (OverflowException)
                {
                    // this happens when there are to many signatures which we can't write e.g. Pag<-Frame<-App<->"ErrorModel", with each 256 elements of the array of the next signature
                    // => the beginning of the client side "ErrorModel" exceeds int2147483647 => unchecked operation necessary
                    throw SymbolConfigException.CreateErrorToLargeException(signature.Name);
                }

                // Adding an already processed signature does not grow the set, so visiting a
                // duplicate is not counted as progress.
                if (lastCount < ProcessedSignatures.Count)
                {
                    lastCount = ProcessedSignatures.Count;
                    numIterationsWithoutProgress = 0;
                }
                else
                {
                    // The check runs after a failed visit has requeued itself, so the queue count
                    // includes that signature. Example with two aliases A and B based on each
                    // other: the counter goes 0, 1, 2, 3 over four fruitless visits, and on the
                    // fourth 3 > 2 holds and the exception is thrown.
                    if (numIterationsWithoutProgress > _signaturesWorkQueue.Count)
                    {
                        // When this version check holds, the message lists the identifiers of
                        // every signature still queued; otherwise a generic message is used.
                        if (CompilerVersions.GE_V35_15_0)
                        {
                            string signatureNames = string.Join(", ", _signaturesWorkQueue.Select(sig => sig.GetFullQualifiedInstanceIdentifier()));
                            throw new SymbolConfigException("Found dependency cycle in the types[" + signatureNames + "]. Cannot calculate signature offsets.");
                        }
                        throw new SymbolConfigException("Endless loop while calculating signature offsets, probably a dependency cycle!");
                    }
                    else
                    {
                        numIterationsWithoutProgress++;
                    }
                }
            }
        }

        public abstract void Visit(ExportedUserDefTypeSignature exportSignature);

        protected void Requeue(ExportedTypesSignature exportSignature)
        {
            _signaturesWorkQueue.Enqueue(exportSignature);
        }

        protected void VisitStandardType(ExportedCompiledTypeSignature exportSignature)
        {
            // Lays out scalar-like types from NativeSize alone, with no dependency to wait for. In
            // the default case alignment and swap size equal the size, e.g. NativeSize 4 gives
            // alignment 4 and swap size 4; a size above 255 makes the checked byte cast throw
            // OverflowException.
            int outputDataSize = exportSignature.NativeSize;
            byte outputSwapSize;
            byte alignment;
            switch (exportSignature.TypeClass)
            {
                // These classes are not expected here; Trace.Fail reports it, and the values of a
                // byte-aligned, non-swapped type are used.
                case TypeClass.Array:
                case TypeClass.Userdef:
                    Trace.Fail("Array or userdef in VisitStandardType!");
                    outputSwapSize = 0;
                    alignment = 1;
                    break;
                case TypeClass.Bool:
                case TypeClass.Bit:
                case TypeClass.String:
                    outputSwapSize = 0;
                    alignment = 1;
                    break;
                // Alignment and swap size are 2 regardless of the string's total size.
                case TypeClass.WString:
                    outputSwapSize = 2;
                    alignment = 2;
                    break;
                case TypeClass.LDateAndTime:
                case TypeClass.LDate:
                case TypeClass.LTOD:
                case TypeClass.TOD:
                    // These date and time classes get size 0 and alignment 0;
                    // RoundSizeUpForAlignment treats alignment 0 like 1.
                    outputDataSize = 0;
                    alignment = 0;
                    outputSwapSize = 0;
                    break;
                default:
                    outputSwapSize = alignment = checked((byte)outputDataSize);
                    break;
            }

            exportSignature.OutputDataSize = outputDataSize;
            exportSignature.OutputAlignment = alignment;
            exportSignature.OutputSwapSize = outputSwapSize;
            ProcessedSignatures.Add(exportSignature);
        }

        /// <summary>
        /// Rounds a processed signature's own size up to its own alignment, giving the stride used
        /// for array elements.
        /// </summary>
        protected static int RoundSizeUpForAlignment(ExportedTypesSignature baseSignature)
        {
            int size = baseSignature.OutputDataSize;
            int alignment = baseSignature.OutputAlignment;

            return RoundSizeUpForAlignment(size, alignment);
        }

        /// <summary>
        /// Returns the smallest multiple of alignment that is at least size, e.g. size 5 and
        /// alignment 4 give remainder 1, padding 3, result 8. Negative arguments throw
        /// ArgumentException, and a sum beyond int.MaxValue throws OverflowException.
        /// </summary>
        protected static int RoundSizeUpForAlignment(int size, int alignment)
        {
            if (size < 0)
                throw new ArgumentException(string.Format("{0}({1}) must be greater or equal to 0.", nameof(size), size));
            if (alignment < 0)
                throw new ArgumentException(string.Format("{0}({1}) must be greater or equal to 0.", nameof(alignment), alignment));

            // Alignment 0 or 1 imposes no padding, and a size equal to its alignment is already a
            // multiple.
            if (alignment <= 1 || size == alignment)
                return size;

            int remainder = size % alignment;
            if (remainder == 0)
                return size;

            int amountToRoundPadding = alignment - remainder;
            return checked(size + amountToRoundPadding);
        }

        /// <summary>
        /// Callers ensure the base signature is processed before copying its three output values.
        /// </summary>
        protected void CopyFromBaseSignature(ExportedSignatureWithBaseType exportSignature)
        {
            exportSignature.OutputDataSize = exportSignature.BaseSignature.OutputDataSize;
            exportSignature.OutputSwapSize = exportSignature.BaseSignature.OutputSwapSize;
            exportSignature.OutputAlignment = exportSignature.BaseSignature.OutputAlignment;
            ProcessedSignatures.Add(exportSignature);
        }

        public void Visit(ExportedInterfaceUnionSignature exportSignature)
        {
            // The native size is used unchanged, and alignment and swap size both equal it; a size
            // above 255 fails the checked byte cast.
            int outputDataSize = exportSignature.NativeSize;
            //no further processing necessary in this case. all offsets are fixed and never changed
            exportSignature.OutputDataSize = outputDataSize;
            exportSignature.OutputAlignment = exportSignature.OutputSwapSize = checked((byte)outputDataSize);
            ProcessedSignatures.Add(exportSignature);
        }

        public void Visit(ExportedPointerSignature exportSignature)
        {
            VisitStandardType(exportSignature);
        }

        public void Visit(ExportedSubrangeSignature exportSignature)
        {
            VisitStandardType(exportSignature);
        }

        public void Visit(ExportedSimpleSignature exportSignature)
        {
            VisitStandardType(exportSignature);
        }

        public void Visit(ExportedEnumSignature exportSignature)
        {
            VisitStandardType(exportSignature);
        }

        public void Visit(ExportedReferenceSignature exportSignature)
        {
            // A reference that closes a cycle does not wait for its base, since the base would
            // never be processed first; its own native size is used instead.
            if (exportSignature.CreatesCycle)
            {
                VisitStandardType(exportSignature);
                return;
            }

            // Otherwise the reference takes the base's values once the base is processed, and
            // waits in the queue until then.
            if (ProcessedSignatures.Contains(exportSignature.BaseSignature))
                CopyFromBaseSignature(exportSignature);
            else
                Requeue(exportSignature);
        }

        public void Visit(ExportedAliasTypeSignature exportSignature)
        {
            if (ProcessedSignatures.Contains(exportSignature.BaseSignature))
                CopyFromBaseSignature(exportSignature);
            else
                Requeue(exportSignature);
        }

        /// <summary>
        /// All member types must be processed before the union is finished, otherwise it goes back
        /// in the queue.
        /// </summary>
        public void Visit(ExportedUnionTypeSignature exportSignature)
        {
            //look if references are processed. otherwise requeue signature
            foreach (AbstractExportedTypeMember exportedVar in exportSignature.ExportedVars)
            {
                if (!ProcessedSignatures.Contains(exportedVar.ExportedTypesSignature))
                {
                    Requeue(exportSignature);
                    return;
                }
            }
            //on the client side "UNIONS" are supported now - these are just "synctactical sugar" to reduce the dereferencing on client side
            //=> the convention is to set all member-offsets to 0 and adress each member via "union_array[0].union_member" (and "union_array[0]" for a union containing one member)
            foreach (var exportedVar in exportSignature.ExportedVars)
            {
                // Union members all start at offset 0; by convention they are reached through the
                // union element.
                exportedVar.ClientOffset = 0;
            }

            // Union properties get no client offset.
            foreach (ExportedCallPropertyTypeMember exportedProp in exportSignature.ExportedProps)
            {
                exportedProp.ClientOffset = INVALID_OFFSET;
            }

            //set the rest as an UNION would do all our life..
            exportSignature.OutputDataSize = 0;
            exportSignature.OutputAlignment = 1;
            exportSignature.OutputSwapSize = 0;
            ProcessedSignatures.Add(exportSignature);
        }

        public void Visit(ExportedBitFieldSignature exportSignature)
        {
            // Bit fields always take one unaligned byte with no swapping.
            exportSignature.OutputDataSize = 1;
            exportSignature.OutputAlignment = 1;
            exportSignature.OutputSwapSize = 0;
            ProcessedSignatures.Add(exportSignature);
        }

        public void Visit(ExportedArraySignature exportSignature)
        {
            VisitAbstractArraySignature(exportSignature);
        }

        public void Visit(ExportedByteAddressedIOArraySignature exportSignature)
        {
            VisitAbstractArraySignature(exportSignature);
        }

        /// <summary>
        /// Element stride is the base size rounded to the base alignment, multiplied by TotalCount
        /// in long arithmetic. Example: base size 6 with alignment 4 gives stride 8, and 10
        /// elements give 80. Totals above int.MaxValue raise a too-large error naming the context
        /// signature and the array.
        /// </summary>
        private void VisitAbstractArraySignature(ExportedAbstractArraySignature exportSignature)
        {
            if (ProcessedSignatures.Contains(exportSignature.BaseSignature))
            {
                long unroundedSizePerItem = RoundSizeUpForAlignment(exportSignature.BaseSignature);
                long unroundedTotalItemCount = exportSignature.TotalCount;
                long unroundedCombinedSize = checked(unroundedSizePerItem * unroundedTotalItemCount);

                if (unroundedCombinedSize > int.MaxValue)
                {
                    throw SymbolConfigException.CreateErrorToLargeException(exportSignature.ContextSignature.OrgName, exportSignature.Name, unroundedCombinedSize);
                }

                // The bound check above guarantees this cast fits.
                int newSize = checked((int)unroundedCombinedSize);

                exportSignature.OutputDataSize = newSize;
                // An array is aligned like its elements and is not byte-swapped as a whole.
                exportSignature.OutputAlignment = exportSignature.BaseSignature.OutputAlignment;
                exportSignature.OutputSwapSize = 0;
                ProcessedSignatures.Add(exportSignature);
            }
            else
            {
                Requeue(exportSignature);
            }
        }

        public void Visit(ExportedPropertySignature exportSignature)
        {
            if (ProcessedSignatures.Contains(exportSignature.BaseSignature))
                CopyFromBaseSignature(exportSignature);
            else
                Requeue(exportSignature);
        }

        /// <summary>
        /// Parameters are laid out in order, each at its type's alignment, and the signature is
        /// finished only once every parameter type is processed. Properties or static parameters
        /// throw InvalidOperationException.
        /// </summary>
        public virtual void Visit(ExportedExecutableSignature exportSignature)
        {
            //look if references are processed. otherwise requeue this signature
            foreach (AbstractExportedTypeMember exportedVar in exportSignature.ExportedVars)
            {
                if (!ProcessedSignatures.Contains(exportedVar.ExportedTypesSignature))
                {
                    Requeue(exportSignature);
                    return;
                }
            }

            int totalSize = 0;
            byte alignment = 1;

            if (exportSignature.ExportedProps.Count > 0)
                throw new InvalidOperationException("Properties in parameter list of callable signature!");

            foreach (ExportedParameterTypeMember exportedVar in exportSignature.ExportedVars.Cast<ExportedParameterTypeMember>())
            {
                if (exportedVar.Variable.HasFlag(VarFlag.Static))
                    throw new InvalidOperationException("Static variables in parameter lists of callable signature!");

                byte varAlignment = exportedVar.ExportedTypesSignature.OutputAlignment;
                if (varAlignment > alignment)
                    alignment = varAlignment;

                // Example: a 1-byte parameter at offset 0 brings the total to 1; a following
                // parameter with alignment 4 is placed at 4, and with size 4 the total becomes 8.
                totalSize = RoundSizeUpForAlignment(totalSize, varAlignment);
                exportedVar.ClientOffset = totalSize;

                // Each parameter occupies the larger of its output and native sizes, so types
                // given output size 0 still take their native space.
                int varSizeToUse = Math.Max(exportedVar.ExportedTypesSignature.OutputDataSize, exportedVar.ExportedTypesSignature.NativeSize);
                totalSize = checked(totalSize + varSizeToUse);
            }

            // Trailing padding makes the total a multiple of the largest parameter alignment, e.g.
            // 5 with alignment 4 becomes 8.
            exportSignature.OutputDataSize = RoundSizeUpForAlignment(totalSize, alignment);
            exportSignature.OutputAlignment = alignment;
            exportSignature.OutputSwapSize = 0;
            ProcessedSignatures.Add(exportSignature);
        }
    }
}
