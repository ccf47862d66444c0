/*
 * Supplies the ladder library's service contracts and their implementations over the ladder data
 * model. A registry keeps service objects newest first and returns the first one that matches a
 * requested type. The language model service walks each network's sequence, folds contacts and
 * branches into boolean expressions, and assigns those expressions to coils. Normalization finds
 * and flattens branch elements with fewer than two sequences, rebuilds only what changed, and maps
 * old element paths to new ones. Find/replace turns each object's texts into searchable blocks
 * keyed by position id and part, and the PLCopen service writes networks as nested XML elements
 * and reads that shape back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Modification;

// More services of the ladder object library (language model, normalization, find/replace, PLCopenXML
// body, legacy conversion, the registry of the services the AP hands in): declared by no part, written
// from their callers in 588 and 587.
namespace PELTELOR.ELREVIA.LadderObject {
    /// <summary>
    /// Holds the services the ladder object AP registers for the library (symbol information,
    /// breakpoints, language model builders).
    /// </summary>
    public interface ILadderObjectExternalServiceRegistry {
        void RegisterExternalService(object service);

        T GetExternalService<T>() where T : class;
    }

    [TypeGuid("{C4E6A8B0-1D3F-4A5B-9C7E-2F4A6B8D0E13}")]
    public sealed class LadderObjectExternalServiceRegistry : ILadderObjectExternalServiceRegistry {
        /// <summary>
        /// Newest first: index 0 holds the most recent registration, and that order is what makes
        /// GetExternalService return the latest match.
        /// </summary>
        private readonly List<object> _services = new List<object>();

        /// <summary>
        /// Null is refused up front, so lookups never meet a null entry. Registering the same
        /// object twice leaves two entries, and lookups return the same object either way.
        /// </summary>
        public void RegisterExternalService(object service) {
            if (service == null) {
                throw new ArgumentNullException(nameof(service));
            }
            // The last one registered for a contract serves it.
            _services.Insert(0, service);
        }

        /// <summary>
        /// Returns the first registered object assignable to T, which is the latest such
        /// registration because of the insertion order; it returns null when nothing matches. The
        /// symbol information contracts inherit from one another, so an object registered as an
        /// ISymbolInformationService4 also answers a request for ISymbolInformationService2 or
        /// ISymbolInformationService.
        /// </summary>
        public T GetExternalService<T>() where T : class {
            return _services.OfType<T>().FirstOrDefault();
        }
    }
}

namespace PELTELOR.ELREVIA.LadderObject.LanguageModel {
    public interface IParameter {
        string Name { get; }

        string Type { get; }
    }

    public interface IBlockSymbolInformation {
        Operator CallType { get; }

        IParameter[] Inputs { get; }

        IParameter[] Outputs { get; }

        Image Image { get; }
    }

    public interface IOperandSymbolInformation {
        string Comment { get; }

        string Address { get; }
    }

    public interface IOperatorInformation {
        Operator Operator { get; }

        bool IsComparisonOperator { get; }

        int MinInputPinCount { get; }

        int MaxInputPinCount { get; }

        string From { get; }

        string To { get; }
    }

    public interface IImageContent {
        string MimeType { get; }

        byte[] Content { get; }
    }

    public interface ISymbolInformationService {
        Block GetPrototypeBlock(string blockType, ILocus locus);

        Operator GetBlockCallType(string blockType, ILocus locus);

        IBlockSymbolInformation GetBlockSymbolInformation(string blockType, ILocus locus);

        IOperandSymbolInformation GetOperandSymbolInformation(string operandExpression, ILocus locus);

        IOperatorInformation GetOperatorInformation(string op);
    }

    /// <summary>
    /// Each numbered contract extends the previous one, so one implementation of the highest
    /// contract serves lookups of every lower one through the registry's type match.
    /// </summary>
    public interface ISymbolInformationService2 : ISymbolInformationService {
        IImageContent GetBlockImage(string blockType, bool outCommented, ILocus locus);
    }

    public interface ISymbolInformationService3 : ISymbolInformationService2 {
        string GetTypeOfItem(string operandExpression, ILadderPath path, IIdentificationModel identModel, ILocus locus);

        bool CanAddPinForBlock(Block targetBlock, int indexOfPin);

        bool CanRemovePinsForBlock(Block targetBlock, int[] indicesOfPins);

        string GetAutoname(string defaultName, ILadderPath[] itemPaths, IIdentificationModel identModel, ILocus locus);
    }

    public interface ISymbolInformationService4 : ISymbolInformationService3 {
        string BuildSymbolInfoTooltip(string symbol, ILocus locus);

        string BuildToolTipForParameter(ILadderPath path, IIdentificationModel identModel, ILocus locus);
    }

    public interface IBreakpointInformationService {
        bool IsBreakpointPosition(ILocus onlineAppLocus, ILocus locus, long positionId);
    }

    public interface ILanguageModelBuilderFactory {
        ILanguageModelBuilder6 CreateLanguageModelBuilder();
    }

    public enum LanguageModelParams {
        GetDeclaration,
        /// <summary>The expressions the ladder editor monitors online (587).</summary>
        MonitoringLadder
    }

    public enum OwnerObjectType {
        BODY,
        ACTION,
        TRANSITION,
        METHOD,
        PROPERTY,
        FUNCTION
    }

    /// <summary>
    /// The language model service here reads only Builder, which creates every node it returns; the
    /// other values are carried along unused by that implementation.
    /// </summary>
    public sealed class LanguageModelServiceParams {
        public ILanguageModelBuilder6 Builder { get; set; }

        public string OwnerObjectName { get; set; }

        public OwnerObjectType OwnerObjectType { get; set; }

        public LanguageModelParams LanguageModelParams { get; set; }

        public bool ParentObjectIsFunctionBlock { get; set; }

        public ILocus Locus { get; set; }
    }

    public interface ILanguageModelService {
        ISequenceStatement GetDeclarationLanguageModel(LadderDataModel dataModel, IIdentificationModel identificationModel, LanguageModelServiceParams lmParams);

        ISequenceStatement GetImplementationLanguageModel(LadderDataModel dataModel, IIdentificationModel identificationModel, LanguageModelServiceParams lmParams);
    }

    /// <summary>
    /// The body as language model: each network's power flow, from the left rail through contacts
    /// (AND, negated with NOT) and closed branches (OR), is assigned to its coils (negated, set or
    /// reset coils as the coil's modifier says). Blocks, jumps, returns and ST blocks are not translated.
    /// </summary>
    [TypeGuid("{E7A9C1D3-5F7B-4D2E-8A4C-6B8D0F2A4C57}")]
    public sealed class LanguageModelService : ILanguageModelService {
        public ISequenceStatement GetDeclarationLanguageModel(LadderDataModel dataModel, IIdentificationModel identificationModel, LanguageModelServiceParams lmParams) {
            // A ladder body declares nothing of its own.
            return lmParams.Builder.CreateSequenceStatement(null, new IStatement[0]);
        }

        /// <summary>
        /// Statements from all networks go into one flat list in network order, so an assignment
        /// from a later network follows those of earlier ones. Each network starts its flow at the
        /// left rail (null).
        /// </summary>
        public ISequenceStatement GetImplementationLanguageModel(LadderDataModel dataModel, IIdentificationModel identificationModel, LanguageModelServiceParams lmParams) {
            ILanguageModelBuilder6 builder = lmParams.Builder;
            var statements = new List<IStatement>();
            foreach (Network network in dataModel.Networks) {
                Translate(builder, network.Sequence, null, statements);
            }
            return builder.CreateSequenceStatement(null, statements);
        }

        /// <summary>
        /// The flow after the sequence; null stands for the left rail (TRUE).
        /// </summary>
        private static IExpression Translate(ILanguageModelBuilder6 builder, Sequence sequence, IExpression flow, List<IStatement> statements) {
            // Walks the elements left to right and threads the flow through them: a contact ANDs
            // its term onto the flow, and a coil emits an assignment of the current flow. Example:
            // contact A, negated contact B, then coil C give C := A AND NOT B. A coil with no
            // contact before it gets the literal TRUE. Elements without a case leave the flow
            // unchanged.
            foreach (ILadderElement element in sequence.Elements) {
                switch (element) {
                    case Contact contact:
                        IExpression term = Variable(builder, contact.Operand);
                        flow = flow == null ? term : builder.CreateOperatorExpression(null, Operator.And, flow, term);
                        break;
                    case ParallelClosed parallel:
                        // Each closed branch is translated from the left rail (null), not from the
                        // incoming flow, and its own coils are emitted as statements. An empty
                        // branch counts as TRUE. The branch results are ORed left to right and
                        // then ANDed onto the flow, e.g. flow A with branches [B] and [C, D]
                        // becomes A AND (B OR (C AND D)). Aggregate needs at least one branch and
                        // throws InvalidOperationException when there are none.
                        IExpression any = parallel.Branches.Select(b => Translate(builder, b, null, statements) ?? builder.CreateLiteralExpression(null, true))
                            .Aggregate((l, r) => builder.CreateOperatorExpression(null, Operator.Or, l, r));
                        flow = flow == null ? any : builder.CreateOperatorExpression(null, Operator.And, flow, any);
                        break;
                    case ParallelOpen parallel:
                        // An open branch forks the current flow: each branch continues from it and
                        // emits its coils. What the branches compute is discarded, and the
                        // elements after the fork keep the unchanged flow. Example: flow A forking
                        // into [coil X] and [contact B, coil Y] gives X := A and Y := A AND B.
                        foreach (Sequence branch in parallel.Branches) {
                            Translate(builder, branch, flow, statements);
                        }
                        break;
                    case Coil coil:
                        // A coil does not end the flow, so contacts after it keep building on the
                        // same expression, and a later coil receives the longer one.
                        statements.Add(Assign(builder, coil.Operand, flow ?? builder.CreateLiteralExpression(null, true)));
                        break;
                }
            }
            return flow;
        }

        /// <summary>
        /// A negated contact reads as NOT of its variable; any other modifier reads the variable as
        /// it is.
        /// </summary>
        private static IExpression Variable(ILanguageModelBuilder6 builder, Operand operand) {
            IExpression variable = builder.CreateVariableExpression(null, operand.Expression);
            return operand.Modifier == Modifier.Negated ? builder.CreateOperatorExpression(null, Operator.Not, variable) : variable;
        }

        /// <summary>
        /// The coil's modifier decides the assigned value. A negated coil takes NOT flow, a set
        /// coil takes C OR flow so it can only turn on, and a reset coil takes C AND NOT flow so it
        /// can only turn off. Any other modifier assigns the flow directly. Example: a set coil
        /// with flow FALSE gives C := C OR FALSE, so C keeps its value.
        /// </summary>
        private static IStatement Assign(ILanguageModelBuilder6 builder, Operand operand, IExpression flow) {
            IExpression target = builder.CreateVariableExpression(null, operand.Expression);
            switch (operand.Modifier) {
                case Modifier.Negated:
                    flow = builder.CreateOperatorExpression(null, Operator.Not, flow);
                    break;
                case Modifier.Set:
                    flow = builder.CreateOperatorExpression(null, Operator.Or, builder.CreateVariableExpression(null, operand.Expression), flow);
                    break;
                case Modifier.Reset:
                    flow = builder.CreateOperatorExpression(null, Operator.And, builder.CreateVariableExpression(null, operand.Expression),
                        builder.CreateOperatorExpression(null, Operator.Not, flow));
                    break;
            }
            return builder.CreateAssignmentStatement(null, target, flow);
        }
    }
}

namespace PELTELOR.ELREVIA.LadderObject.Analysis {
    public interface INormalizationDetectionService {
        /// <summary>
        /// The paths of the branches that normalization would change.
        /// </summary>
        IEnumerable<ILadderPath> DuePaths(LadderDataModel dataModel, IIdentificationModel identificationModel);
    }

    public interface INormalizationService {
        LadderDataModel Normalize(LadderDataModel dataModel, out int[] normalizedNetworks, out Dictionary<ILadderPath, ILadderPath> pathMap);

        Network Normalize(Network network, out bool isModified, out Dictionary<ILadderPath, ILadderPath> pathMap);
    }

    /// <summary>
    /// A branch with fewer than two sequences is no branch: normalization puts the elements of its
    /// one sequence in its place, or drops it where it has none.
    /// </summary>
    [TypeGuid("{2B4D6F81-3A5C-4E7B-9D1F-8C0E2A4B6D79}")]
    public sealed class NormalizationService : INormalizationDetectionService, INormalizationService {
        /// <summary>
        /// Returns null for any object that is not a parallel element; for either parallel kind it
        /// returns the branch sequences.
        /// </summary>
        private static Sequence[] BranchesOf(object obj) => (obj as ParallelClosed)?.Branches ?? (obj as ParallelOpen)?.Branches;

        /// <summary>
        /// A parallel element with zero or one branch is due; a non-branch object or a parallel
        /// element with two or more branches is not.
        /// </summary>
        private static bool IsDue(object obj) => BranchesOf(obj) != null && BranchesOf(obj).Length < 2;

        /// <summary>
        /// Paths are gathered depth first in pre-order, across networks in order, so an outer due
        /// branch is listed before any due branches nested inside it.
        /// </summary>
        public IEnumerable<ILadderPath> DuePaths(LadderDataModel dataModel, IIdentificationModel identificationModel) {
            var due = new List<ILadderPath>();
            foreach (Network network in dataModel.Networks) {
                Collect(network, identificationModel, due);
            }
            return due;
        }

        private static void Collect(object obj, IIdentificationModel identificationModel, List<ILadderPath> due) {
            if (IsDue(obj)) {
                due.Add(identificationModel.GetPath(obj));
            }
            // Null children are skipped so the recursion never receives a null object; every
            // non-null child is searched, not only parallel branches.
            foreach (object child in LadderTree.GetChildren(obj).Where(c => c != null)) {
                Collect(child, identificationModel, due);
            }
        }

        /// <summary>
        /// Networks are normalized one by one into a fresh array, and a new LadderDataModel is
        /// returned even when no network changed. normalizedNetworks lists the indices of the
        /// changed networks in ascending order. The per-network path maps are merged into one, and
        /// a later entry overwrites an earlier one with the same old path.
        /// </summary>
        public LadderDataModel Normalize(LadderDataModel dataModel, out int[] normalizedNetworks, out Dictionary<ILadderPath, ILadderPath> pathMap) {
            var changed = new List<int>();
            pathMap = new Dictionary<ILadderPath, ILadderPath>();
            var networks = new Network[dataModel.Networks.Length];
            for (int i = 0; i < networks.Length; i++) {
                networks[i] = Normalize(dataModel.Networks[i], out bool isModified, out Dictionary<ILadderPath, ILadderPath> map);
                if (isModified) {
                    changed.Add(i);
                }
                foreach (var entry in map) {
                    pathMap[entry.Key] = entry.Value;
                }
            }
            normalizedNetworks = changed.ToArray();
            return new LadderDataModel(networks);
        }

        public Network Normalize(Network network, out bool isModified, out Dictionary<ILadderPath, ILadderPath> pathMap) {
            pathMap = new Dictionary<ILadderPath, ILadderPath>();
            // The identification model of the untouched network is built before normalizing, so
            // old paths can still be looked up for elements that survive into the result.
            var before = new IdentificationModel(new LadderDataModel(new[] { network }));
            Sequence sequence = Normalize(network.Sequence);
            // Reference identity is the change test: Normalize(Sequence) hands back the very same
            // instance when nothing needed to change. In that case the input network is returned
            // with an empty path map.
            isModified = !ReferenceEquals(sequence, network.Sequence);
            if (!isModified) {
                return network;
            }
            Network result = network.WithSequence(sequence);
            // The elements that stay are shared by both models: their old paths map to their new ones.
            var after = new IdentificationModel(new LadderDataModel(new[] { result }));
            // Example: [X, closed([A]), Y] becomes [X, A, Y] with the same instances, so A's old
            // path inside the branch maps to its new path in the top sequence. Elements for which
            // the old model yields no path are left out of the map.
            foreach (ILadderElement element in Elements(result.Sequence)) {
                ILadderPath oldPath = before.GetPath(element);
                if (oldPath != null) {
                    pathMap[oldPath] = after.GetPath(element);
                }
            }
            return result;
        }

        /// <summary>
        /// Yields elements in pre-order: an element first, then the elements of each of its
        /// branches in branch order, recursively. It descends only into parallel branches, not into
        /// other children such as block inputs.
        /// </summary>
        private static IEnumerable<ILadderElement> Elements(Sequence sequence) {
            foreach (ILadderElement element in sequence.Elements) {
                yield return element;
                foreach (Sequence branch in BranchesOf(element) ?? new Sequence[0]) {
                    foreach (ILadderElement inner in Elements(branch)) {
                        yield return inner;
                    }
                }
            }
        }

        /// <summary>
        /// The same instance where nothing changes.
        /// </summary>
        private static Sequence Normalize(Sequence sequence) {
            // Works bottom-up, normalizing branches before their parent. A parallel element with
            // one branch is replaced by that branch's elements, e.g. [X, closed([A, B]), Y]
            // becomes [X, A, B, Y]; one with no branches disappears. A parallel element whose
            // branches changed is rebuilt, and an unchanged one is kept as is.
            var elements = new List<ILadderElement>();
            bool bChanged = false;
            foreach (ILadderElement element in sequence.Elements) {
                Sequence[] branches = BranchesOf(element);
                if (branches == null) {
                    elements.Add(element);
                    continue;
                }
                Sequence[] normalized = branches.Select(Normalize).ToArray();
                if (normalized.Length < 2) {
                    elements.AddRange(normalized.SelectMany(b => b.Elements));
                    bChanged = true;
                }
                else if (normalized.Where((b, i) => !ReferenceEquals(b, branches[i])).Any()) {
                    // The kind is kept: an open branch is rebuilt as ParallelOpen, and the only
                    // other kind BranchesOf accepts is rebuilt as ParallelClosed.
                    elements.Add(element is ParallelOpen ? (ILadderElement)new ParallelOpen(normalized) : new ParallelClosed(normalized));
                    bChanged = true;
                }
                else {
                    elements.Add(element);
                }
            }
            // Returning the input instance when nothing changed is what lets the callers, at every
            // nesting level, detect change by reference.
            return bChanged ? new Sequence(elements.ToArray()) : sequence;
        }
    }
}

namespace PELTELOR.ELREVIA.LadderObject.FindReplace {
    public interface IFindReplaceService {
        SearchableTextBlock[] CollectSearchableTextBlocks(LadderDataModel dataModel, IIdentificationModel identificationModel);

        SearchableTextBlock[] CollectSearchableTextBlocks(long position, IIdentificationModel identificationModel);

        LadderDataModel Replace(long position, int length, string replacement, ILocus locus, IIdentificationModel identificationModel, LadderDataModel dataModel);
    }

    /// <summary>
    /// Searches the texts of the model: the networks' titles, comments and labels, the operands'
    /// expressions and comments, block types, jump targets and ST code. Each text is one block whose
    /// position names the object and the part.
    /// </summary>
    [TypeGuid("{6C8E0A2B-4D6F-4B1C-8E3A-5D7F9B1C3E91}")]
    public sealed class FindReplaceService : IFindReplaceService {
        /// <summary>
        /// Parts read from networks and from operands; the parts for other object kinds are chosen
        /// inline in Collect.
        /// </summary>
        private static readonly LadderPathPart[] NetworkParts = { LadderPathPart.None, LadderPathPart.NetworkComment, LadderPathPart.NetworkLabel };
        private static readonly LadderPathPart[] OperandParts = { LadderPathPart.Expression, LadderPathPart.OperandComment };

        /// <summary>
        /// Blocks come out in tree pre-order, with networks in order and one block per non-empty
        /// text.
        /// </summary>
        public SearchableTextBlock[] CollectSearchableTextBlocks(LadderDataModel dataModel, IIdentificationModel identificationModel) {
            var blocks = new List<SearchableTextBlock>();
            foreach (Network network in dataModel.Networks) {
                Collect(network, identificationModel, blocks);
            }
            return blocks.ToArray();
        }

        /// <summary>
        /// Answers for a single position: it returns the text of the object and part the position
        /// names, or no block when there is no object or the part has no text. Unlike Collect, an
        /// empty but non-null text still yields a block. The returned position has its low 16 bits
        /// cleared and keeps the part bits from bit 16 up.
        /// </summary>
        public SearchableTextBlock[] CollectSearchableTextBlocks(long position, IIdentificationModel identificationModel) {
            object obj = identificationModel.GetObject(position);
            ILadderPath path = identificationModel.Convert(position, out short offset);
            string text = obj == null ? null : LadderRewriter.GetText(obj, path.Part);
            return text == null ? new SearchableTextBlock[0] : new[] { Block(position & ~0xFFFFL, text) };
        }

        private static void Collect(object obj, IIdentificationModel identificationModel, List<SearchableTextBlock> blocks) {
            // The parts depend on the object kind. Objects of any other kind have no texts of
            // their own, but their children are still searched.
            LadderPathPart[] parts = obj is Network ? NetworkParts : obj is Operand ? OperandParts
                : obj is Block ? new[] { LadderPathPart.BlockType } : obj is Jump || obj is StructuredTextBlock ? new[] { LadderPathPart.None } : new LadderPathPart[0];
            long id = identificationModel.GetPositionId(obj);
            foreach (LadderPathPart part in parts) {
                string text = LadderRewriter.GetText(obj, part);
                if (!string.IsNullOrEmpty(text)) {
                    // The part is shifted into bit 16 and up of the position id, so one object
                    // yields distinct positions per part. Example: an operand with both an
                    // expression and a comment gives two blocks with the same id and different
                    // part bits.
                    blocks.Add(Block(id | ((long)part << 16), text));
                }
            }
            foreach (object child in LadderTree.GetChildren(obj).Where(c => c != null)) {
                Collect(child, identificationModel, blocks);
            }
        }

        private static SearchableTextBlock Block(long position, string text) {
            // Each block covers its whole text, starting at offset 0 of its single position.
            return new SearchableTextBlock { Text = text, PositionIds = new[] { position }, PositionOffsets = new[] { 0 } };
        }

        /// <summary>
        /// Replaces length characters at the offset the position carries inside the text of the
        /// named object and part, then rebuilds the model through LadderRewriter. Example: text
        /// "A_IN", offset 2, length 2 and replacement "OUT" give "A_OUT"; a length of 0 inserts
        /// without removing anything.
        /// </summary>
        public LadderDataModel Replace(long position, int length, string replacement, ILocus locus, IIdentificationModel identificationModel, LadderDataModel dataModel) {
            ILadderPath path = identificationModel.Convert(position, out short offset);
            object obj = identificationModel.GetObject(position);
            string text = obj == null || path == null ? null : LadderRewriter.GetText(obj, path.Part);
            // The range must lie inside the current text. A position with no object, path or text,
            // a negative offset, or an offset plus length past the end raises
            // ArgumentOutOfRangeException before anything is rewritten.
            if (text == null || offset < 0 || offset + length > text.Length) {
                throw new ArgumentOutOfRangeException(nameof(position), "The position names no text of the model");
            }
            string changed = text.Substring(0, offset) + replacement + text.Substring(offset + length);
            // The rewrite is passed as a setter for the object at path, so only that object's part
            // receives the changed text.
            return LadderRewriter.Replace(dataModel, path, o => LadderRewriter.SetText(o, path.Part, changed));
        }
    }
}

namespace PELTELOR.ELREVIA.LadderObject.PlcOpenXml {
    public interface IPlcOpenXmlService {
        void Export(LadderDataModel dataModel, XmlWriter writer);

        LadderDataModel Import(XmlElement element);
    }

    /// <summary>
    /// Writes the body as an LD element holding one network element per network, each object an
    /// element of its kind with its texts as attributes, and reads it back.
    /// </summary>
    [TypeGuid("{8E0A2C4D-6F81-4D3E-9B5C-7A9C1E3F5B02}")]
    public sealed class PlcOpenXmlService : IPlcOpenXmlService {
        /// <summary>
        /// Each network becomes one network element with its texts as attributes and exactly one
        /// sequence child, which is the shape Import reads back. The flag is written as the text
        /// true or false.
        /// </summary>
        public void Export(LadderDataModel dataModel, XmlWriter writer) {
            writer.WriteStartElement("LD");
            foreach (Network network in dataModel.Networks) {
                writer.WriteStartElement("network");
                writer.WriteAttributeString("title", network.Title);
                writer.WriteAttributeString("comment", network.Comment);
                writer.WriteAttributeString("postComment", network.PostComment);
                writer.WriteAttributeString("label", network.Label);
                writer.WriteAttributeString("noLabel", network.NoOpName ? "true" : "false");
                Write(writer, network.Sequence);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each sequence is its own element, with one child per element in order. Element kinds
        /// without a case produce no output, and Import likewise drops element names it does not
        /// know.
        /// </summary>
        private static void Write(XmlWriter writer, Sequence sequence) {
            writer.WriteStartElement("sequence");
            foreach (ILadderElement element in sequence.Elements) {
                switch (element) {
                    case OperandElement operandElement:
                        // The element name is the runtime type name with its first letter lowered,
                        // e.g. a type named InVariable gives inVariable. ReadElement recognises
                        // contact, coil, inVariable and outVariable by exactly these names.
                        writer.WriteStartElement(char.ToLowerInvariant(element.GetType().Name[0]) + element.GetType().Name.Substring(1));
                        Write(writer, operandElement.Operand);
                        writer.WriteEndElement();
                        break;
                    case ParallelClosed closed:
                        WriteBranches(writer, "parallelClosed", closed.Branches);
                        break;
                    case ParallelOpen open:
                        WriteBranches(writer, "parallelOpen", open.Branches);
                        break;
                    case Jump jump:
                        writer.WriteStartElement("jump");
                        writer.WriteAttributeString("target", jump.Target);
                        writer.WriteAttributeString("negated", jump.Negated ? "true" : "false");
                        writer.WriteEndElement();
                        break;
                    case Return ret:
                        writer.WriteStartElement("return");
                        writer.WriteAttributeString("negated", ret.Negated ? "true" : "false");
                        writer.WriteEndElement();
                        break;
                    case Block block:
                        writer.WriteStartElement("block");
                        writer.WriteAttributeString("type", block.BlockType);
                        // CallType is written as its enum name, and Import parses it back with
                        // Enum.Parse, which throws on a name it does not know.
                        writer.WriteAttributeString("callType", block.CallType.ToString());
                        // The block's Instance is written as the block's operand child, ahead of
                        // its inputs and outputs, and ReadElement takes the first operand child as
                        // that operand.
                        Write(writer, block.Instance);
                        foreach (Input input in block.Inputs) {
                            WriteInput(writer, input);
                        }
                        foreach (Output output in block.Outputs) {
                            WriteOutput(writer, output);
                        }
                        writer.WriteEndElement();
                        break;
                    case StructuredTextBlock stBlock:
                        writer.WriteStartElement("st");
                        writer.WriteAttributeString("code", stBlock.Code);
                        // EN and ENO are optional on ST blocks: a missing one is written as no
                        // element, and Import turns a missing input or output back into null.
                        if (stBlock.En != null) {
                            WriteInput(writer, stBlock.En);
                        }
                        if (stBlock.Eno != null) {
                            WriteOutput(writer, stBlock.Eno);
                        }
                        writer.WriteEndElement();
                        break;
                }
            }
            writer.WriteEndElement();
        }

        private static void WriteBranches(XmlWriter writer, string name, Sequence[] branches) {
            writer.WriteStartElement(name);
            foreach (Sequence branch in branches) {
                Write(writer, branch);
            }
            writer.WriteEndElement();
        }

        private static void Write(XmlWriter writer, Operand operand) {
            writer.WriteStartElement("operand");
            writer.WriteAttributeString("expression", operand.Expression);
            writer.WriteAttributeString("comment", operand.Comment);
            writer.WriteAttributeString("modifier", operand.Modifier.ToString());
            writer.WriteEndElement();
        }

        private static void WriteInput(XmlWriter writer, Input input) {
            writer.WriteStartElement("input");
            writer.WriteAttributeString("pin", input.Pin.Name);
            writer.WriteAttributeString("modifier", input.Pin.Modifier.ToString());
            Write(writer, input.Sequence);
            writer.WriteEndElement();
        }

        private static void WriteOutput(XmlWriter writer, Output output) {
            writer.WriteStartElement("output");
            writer.WriteAttributeString("pin", output.Pin.Name);
            writer.WriteAttributeString("modifier", output.Pin.Modifier.ToString());
            // An output without an out-variable gets no operand child, which ReadOutput reads back
            // as a null OutVariable.
            if (output.OutVariable != null) {
                Write(writer, output.OutVariable.Operand);
            }
            writer.WriteEndElement();
        }

        public LadderDataModel Import(XmlElement element) {
            // Accepts the LD element itself or any element containing one, taking the first
            // descendant named LD in document order. Matching by local-name() ignores XML
            // namespaces.
            XmlElement ld = element.LocalName == "LD" ? element : element.SelectSingleNode(".//*[local-name()='LD']") as XmlElement;
            if (ld == null) {
                throw new FormatException("The element holds no LD body");
            }
            // Only network children are read. A network without a sequence child gets
            // Sequence.Void, and GetAttribute returns an empty string for a missing attribute, so
            // noLabel is set only for the exact text true.
            return new LadderDataModel(Children(ld, "network").Select(n => new Network(n.GetAttribute("title"), n.GetAttribute("comment"), n.GetAttribute("postComment"),
                n.GetAttribute("label"), n.GetAttribute("noLabel") == "true", ReadSequence(Children(n, "sequence").FirstOrDefault()))).ToArray());
        }

        private static IEnumerable<XmlElement> Children(XmlElement element, string name) {
            // Matches by local name only, whatever the namespace, and a null name takes every
            // child element. Text and comment nodes are skipped by OfType.
            return element.ChildNodes.OfType<XmlElement>().Where(e => name == null || e.LocalName == name);
        }

        private static Sequence ReadSequence(XmlElement element) {
            // Unknown element names give null from ReadElement and are dropped, so unrecognised
            // content is ignored rather than rejected.
            return element == null ? Sequence.Void : new Sequence(Children(element, null).Select(ReadElement).Where(e => e != null).ToArray());
        }

        private static ILadderElement ReadElement(XmlElement element) {
            // The first operand child is read for every element kind, even kinds that take none.
            // Where there is none, the operand is Operand.Void.
            Operand operand = ReadOperand(Children(element, "operand").FirstOrDefault());
            switch (element.LocalName) {
                case "contact": return new Contact(operand);
                case "coil": return new Coil(operand);
                case "inVariable": return new InVariable(operand);
                case "outVariable": return new OutVariable(operand);
                case "parallelClosed": return new ParallelClosed(Children(element, "sequence").Select(ReadSequence).ToArray());
                case "parallelOpen": return new ParallelOpen(Children(element, "sequence").Select(ReadSequence).ToArray());
                // Negation holds only for the exact text true; a missing or differently spelled
                // attribute reads as not negated.
                case "jump": return new Jump(element.GetAttribute("target"), element.GetAttribute("negated") == "true");
                case "return": return new Return(element.GetAttribute("negated") == "true");
                case "block":
                    // Inputs and outputs are read in document order, so the pin order written by
                    // Export survives a round trip.
                    return new Block(element.GetAttribute("type"), operand, (CallType)Enum.Parse(typeof(CallType), element.GetAttribute("callType")),
                        Children(element, "input").Select(ReadInput).ToArray(), Children(element, "output").Select(ReadOutput).ToArray());
                case "st":
                    XmlElement en = Children(element, "input").FirstOrDefault();
                    XmlElement eno = Children(element, "output").FirstOrDefault();
                    return new StructuredTextBlock(element.GetAttribute("code"), en == null ? null : ReadInput(en), eno == null ? null : ReadOutput(eno));
                default:
                    return null;
            }
        }

        private static Operand ReadOperand(XmlElement element) {
            return element == null ? Operand.Void : new Operand(element.GetAttribute("expression"), element.GetAttribute("comment"), ReadModifier(element));
        }

        /// <summary>
        /// An absent or empty modifier attribute means Modifier.None. Any other text must be an
        /// exact, case-sensitive Modifier name, or Enum.Parse throws ArgumentException.
        /// </summary>
        private static Modifier ReadModifier(XmlElement element) {
            string modifier = element.GetAttribute("modifier");
            return string.IsNullOrEmpty(modifier) ? Modifier.None : (Modifier)Enum.Parse(typeof(Modifier), modifier);
        }

        private static Input ReadInput(XmlElement element) {
            // The input's first sequence child is read like any sequence, so a missing one becomes
            // Sequence.Void.
            return new Input(new Pin(element.GetAttribute("pin"), ReadModifier(element)), ReadSequence(Children(element, "sequence").FirstOrDefault()));
        }

        private static Output ReadOutput(XmlElement element) {
            XmlElement operand = Children(element, "operand").FirstOrDefault();
            return new Output(new Pin(element.GetAttribute("pin"), ReadModifier(element)), operand == null ? null : new OutVariable(ReadOperand(operand)));
        }
    }
}

namespace PELTELOR.ELREVIA.LadderObject.LegacyConversion {
    /// <summary>
    /// Converts the bodies of an object written in the older network LD into ladder data models.
    /// </summary>
    public interface ILegacyConversionService {
        LadderDataModel[] Convert(int projectHandle, Guid objectGuid);

        bool CanConvert(int projectHandle, Guid objectGuid);

        void Inject(int projectHandle, Guid objectGuid, LadderDataModel[] dataModels);
    }
}
