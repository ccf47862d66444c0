/*
 * Turns ladder models into JSON and back, edits a model by rebuilding only the objects on one
 * path, and compares two models network by network. Every ModificationService method returns a
 * ModificationPromise, and no work is done until the caller invokes it. When invoked, the edit
 * starts from the EditorState's model and applies one LadderRewriter.Replace per selected path, so
 * each step works on the model left by the step before. The final model is then wrapped with a
 * fresh IdentificationModel. DataModelComparer turns each network into a text key, depth first,
 * and DiffService runs a longest common subsequence over that equality to group unmatched networks
 * into runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ELREVIA.LadderObject.Identification;

// The services of the ladder object library that the ladder object AP (588) and the ladder editor (587)
// ask the component manager for: declared by no part, written from their callers.
namespace PELTELOR.ELREVIA.LadderObject.Serialization {
    /// <summary>
    /// Both ways must use the same settings, so that a model read back has the same element kinds
    /// it was written with.
    /// </summary>
    public interface ISerializationService {
        string Serialize(object value);

        T Deserialize<T>(string text);
    }

    /// <summary>
    /// Writes a model as JSON; the element kinds of a sequence are named in it.
    /// </summary>
    [TypeGuid("{7E0C1A55-2B7B-4E0E-9B0B-2D1E6C3B8A01}")]
    public sealed class SerializationService : ISerializationService {
        /// <summary>
        /// Auto writes a type name only where the value's type differs from the declared one, which
        /// is what lets the ILadderElement arrays come back as Contact, Block and so on. Ignore
        /// leaves null members out of the text, and the model's constructors turn those missing
        /// values back into empty defaults.
        /// </summary>
        private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings {
            TypeNameHandling = TypeNameHandling.Auto,
            NullValueHandling = NullValueHandling.Ignore
        };

        public string Serialize(object value) {
            return JsonConvert.SerializeObject(value, s_settings);
        }

        public T Deserialize<T>(string text) {
            // Null or empty text gives default(T), which is null for the model classes, rather
            // than an error from the JSON reader.
            return string.IsNullOrEmpty(text) ? default(T) : JsonConvert.DeserializeObject<T>(text, s_settings);
        }
    }
}

namespace PELTELOR.ELREVIA.LadderObject.Modification {
    /// <summary>
    /// Deferring the edit lets the caller decide when, or whether, the new model is built.
    /// </summary>
    public delegate ModificationResult ModificationPromise();

    public sealed class ModificationResult {
        /// <summary>
        /// Promise passes no affected paths, so results from ModificationService carry an empty
        /// array here, never null.
        /// </summary>
        public ModificationResult(LadderDataModel dataModel, IIdentificationModel identificationModel, ILadderPath[] affectedPaths = null) {
            DataModel = dataModel;
            IdentificationModel = identificationModel;
            AffectedPaths = affectedPaths ?? new ILadderPath[0];
        }

        /// <summary>The paths of the objects the edit inserted or changed, in the new model.</summary>
        public ILadderPath[] AffectedPaths { get; }

        public LadderDataModel DataModel { get; }

        public IIdentificationModel IdentificationModel { get; }
    }

    /// <summary>
    /// The models an edit starts from, the object they belong to and the selected paths.
    /// </summary>
    public sealed class EditorState {
        /// <summary>The drop path of an edit that drops nothing.</summary>
        public static readonly ILadderPath NoDropPath = null;

        /// <summary>
        /// A null selection becomes an empty array, so an edit over it leaves the model as it was;
        /// the drop path may stay null, as NoDropPath shows.
        /// </summary>
        public EditorState(LadderDataModel dataModel, IIdentificationModel identificationModel, ILocus locus, ILadderPath[] selection, ILadderPath dropPath,
            KindOfEdit kindOfEdit = KindOfEdit.Other) {
            DataModel = dataModel;
            IdentificationModel = identificationModel;
            Locus = locus;
            Selection = selection ?? new ILadderPath[0];
            DropPath = dropPath;
            KindOfEdit = kindOfEdit;
        }

        public LadderDataModel DataModel { get; }

        public IIdentificationModel IdentificationModel { get; }

        public ILocus Locus { get; }

        public ILadderPath[] Selection { get; }

        /// <summary>
        /// The path the edit is made at: dropped or inserted elements go before the element it names (null: after the
        /// selection); a text edit changes its text.
        /// </summary>
        public ILadderPath DropPath { get; }

        /// <summary>How the edit was made (keyboard, toolbox, copy, move).</summary>
        public KindOfEdit KindOfEdit { get; }
    }

    /// <summary>
    /// New texts of a block: its type, instance, the type in its argument and its pin names; null keeps the old one.
    /// </summary>
    public sealed class BlockTexts {
        /// <summary>
        /// Inputs and Outputs are matched to the block's pins in order, skipping EN and ENO;
        /// ReplaceBlockTexts reads every field except TypeInArg.
        /// </summary>
        public BlockTexts(string blockType, string expression, string typeInArg, string[] inputs, string[] outputs) {
            BlockType = blockType;
            Expression = expression;
            TypeInArg = typeInArg;
            Inputs = inputs;
            Outputs = outputs;
        }

        public string BlockType { get; }

        public string Expression { get; }

        public string TypeInArg { get; }

        public string[] Inputs { get; }

        public string[] Outputs { get; }
    }

    public interface IModificationService {
        /// <summary>
        /// Replaces, in the text each selected path names, the given span by the given text.
        /// </summary>
        ModificationPromise ChangeTexts(string[] texts, int[] starts, int[] lengths, EditorState state);

        /// <summary>
        /// blockTexts is indexed in step with state.Selection, so it needs at least as many entries
        /// as there are selected paths.
        /// </summary>
        ModificationPromise ReplaceBlockTexts(BlockTexts[] blockTexts, EditorState state);
    }

    public interface IModificationService2 : IModificationService {
        /// <summary>
        /// Adds an input (selected part InputGroup) or output pin of the name to each selected block.
        /// </summary>
        ModificationPromise AddBlockPin(string name, string defaultValue, EditorState state);

        /// <summary>
        /// Removes the selected pins from their blocks.
        /// </summary>
        ModificationPromise RemoveBlockPin(EditorState state);
    }

    /// <summary>
    /// Builds the model again with one object replaced: the objects on the way down are new, all
    /// others are shared.
    /// </summary>
    public static class LadderRewriter {
        /// <summary>
        /// Only the network whose Id equals the path's NetworkId is rebuilt; every other network is
        /// the same object in the new model. If no Id matches, the result holds the same networks
        /// in a new array.
        /// </summary>
        public static LadderDataModel Replace(LadderDataModel model, ILadderPath path, Func<object, object> replace) {
            // With an empty ElementPath the replace function receives the network itself, and it
            // must return a Network or this cast throws.
            Network[] networks = model.Networks.Select(n => n.Id == path.NetworkId ? (Network)Replace(n, path.ElementPath, 0, replace) : n).ToArray();
            return new LadderDataModel(networks);
        }

        /// <summary>
        /// Walks down one path index per level; on the way back up, each parent is copied with the
        /// new child put in, so only depth plus one objects are new.
        /// </summary>
        private static object Replace(object node, ushort[] path, int depth, Func<object, object> replace) {
            if (depth == path.Length) {
                return replace(node);
            }
            object[] children = LadderTree.GetChildren(node);
            int index = path[depth];
            // An index past the children's count throws, so the function is never called on a path
            // that names nothing.
            if (index < 0 || index >= children.Length) {
                throw new ArgumentException("The path names no object of the model", nameof(path));
            }
            // The child is rebuilt first, then the parent is rebuilt around it.
            return WithChild(node, index, Replace(children[index], path, depth + 1, replace));
        }

        private static object WithChild(object node, int index, object child) {
            switch (node) {
                case Network network:
                    return network.WithSequence((Sequence)child);
                case Sequence sequence:
                    // For sequences and branches, the index is the position in the element or
                    // branch array.
                    return new Sequence(Put(sequence.Elements, index, (ILadderElement)child));
                case ParallelClosed parallel:
                    return new ParallelClosed(Put(parallel.Branches, index, (Sequence)child));
                case ParallelOpen parallel:
                    return new ParallelOpen(Put(parallel.Branches, index, (Sequence)child));
                case OperandElement element:
                    return WithOperand(element, (Operand)child);
                case Block block:
                    // Block indexes are flat: 0 is the instance, then the inputs, then the
                    // outputs. For example, with 2 inputs and 1 output, index 3 is taken as output
                    // 3 - 1 - 2 = 0.
                    if (index == 0) {
                        return new Block(block.BlockType, (Operand)child, block.CallType, block.Inputs, block.Outputs);
                    }
                    if (index <= block.Inputs.Length) {
                        return new Block(block.BlockType, block.Instance, block.CallType, Put(block.Inputs, index - 1, (Input)child), block.Outputs);
                    }
                    return new Block(block.BlockType, block.Instance, block.CallType, block.Inputs, Put(block.Outputs, index - 1 - block.Inputs.Length, (Output)child));
                case StructuredTextBlock stBlock:
                    // The new child's type decides which of the two pins is replaced: an Input
                    // replaces En, anything else is cast to the Eno output.
                    return child is Input en ? new StructuredTextBlock(stBlock.Code, en, stBlock.Eno) : new StructuredTextBlock(stBlock.Code, stBlock.En, (Output)child);
                case Input input:
                    return new Input(input.Pin, (Sequence)child);
                case Output output:
                    return new Output(output.Pin, (OutVariable)child);
                default:
                    throw new ArgumentException("The object has no children", nameof(node));
            }
        }

        private static T[] Put<T>(T[] items, int index, T item) {
            // The array is cloned because the old model still shares it; writing in place would
            // change that model too.
            T[] result = (T[])items.Clone();
            result[index] = item;
            return result;
        }

        /// <summary>
        /// Keeps the element's kind while swapping its operand; every case not listed, OutVariable
        /// included, becomes an OutVariable.
        /// </summary>
        internal static OperandElement WithOperand(OperandElement element, Operand operand) {
            switch (element) {
                case Contact _:
                    return new Contact(operand);
                case Coil _:
                    return new Coil(operand);
                case InVariable _:
                    return new InVariable(operand);
                default:
                    return new OutVariable(operand);
            }
        }

        /// <summary>
        /// The text a part of an object names: an operand's expression or comment, a network's title,
        /// comment or label, a block's type or instance, a jump's target, the code of an ST block.
        /// </summary>
        public static string GetText(object obj, LadderPathPart part) {
            // Returns null for objects that carry no text, which ChangeTexts turns into an empty
            // string.
            switch (obj) {
                case Operand operand:
                    // Any part other than OperandComment reads the expression.
                    return part == LadderPathPart.OperandComment ? operand.Comment : operand.Expression;
                case OperandElement element:
                    return GetText(element.Operand, part);
                case Network network:
                    // Any part other than NetworkComment or NetworkLabel reads the title;
                    // PostComment is never read here.
                    return part == LadderPathPart.NetworkComment ? network.Comment : part == LadderPathPart.NetworkLabel ? network.Label : network.Title;
                case Block block:
                    // The Expression and Instance parts both read the instance's expression, and
                    // any other part reads the block type.
                    return part == LadderPathPart.Expression || part == LadderPathPart.Instance ? block.Instance.Expression : block.BlockType;
                case Jump jump:
                    return jump.Target;
                case StructuredTextBlock stBlock:
                    return stBlock.Code;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The object with the text the part names set; objects without that text are returned as they are.
        /// </summary>
        public static object SetText(object obj, LadderPathPart part, string text) {
            switch (obj) {
                case Operand operand:
                    // Comment, expression and modifier are carried over apart from the one text
                    // being set, mirroring what GetText reads for the same part.
                    return part == LadderPathPart.OperandComment ? new Operand(operand.Expression, text, operand.Modifier) : new Operand(text, operand.Comment, operand.Modifier);
                case OperandElement element:
                    // Sets the text on the element's operand, then rewraps it as the same element
                    // kind.
                    return WithOperand(element, (Operand)SetText(element.Operand, part, text));
                case Network network:
                    // WithTexts keeps the network's Id, so the edited network still counts as the
                    // same network.
                    return part == LadderPathPart.NetworkComment ? network.WithTexts(network.Title, text, network.Label)
                        : part == LadderPathPart.NetworkLabel ? network.WithTexts(network.Title, network.Comment, text)
                        : network.WithTexts(text, network.Comment, network.Label);
                case Block block:
                    return part == LadderPathPart.Expression || part == LadderPathPart.Instance
                        ? new Block(block.BlockType, new Operand(text, block.Instance.Comment, block.Instance.Modifier), block.CallType, block.Inputs, block.Outputs)
                        : new Block(text, block.Instance, block.CallType, block.Inputs, block.Outputs);
                case Jump jump:
                    return new Jump(text, jump.Negated);
                case StructuredTextBlock stBlock:
                    return new StructuredTextBlock(text, stBlock.En, stBlock.Eno);
                default:
                    // Returning the object unchanged makes a text edit on an object without text
                    // leave the model as it was.
                    return obj;
            }
        }
    }

    [TypeGuid("{5B8E2F43-1C7D-4C2B-8E5A-0F6D3A9B7C12}")]
    public sealed partial class ModificationService : IModificationService3 {
        /// <summary>
        /// Builds the identification model from the finished model, so paths in the result refer to
        /// the new objects.
        /// </summary>
        private static ModificationPromise Promise(Func<LadderDataModel> edit) {
            return () => {
                LadderDataModel model = edit();
                return new ModificationResult(model, new IdentificationModel(model));
            };
        }

        /// <summary>
        /// texts, starts and lengths are indexed in step with state.Selection; each one describes a
        /// splice in the text of one selected path.
        /// </summary>
        public ModificationPromise ChangeTexts(string[] texts, int[] starts, int[] lengths, EditorState state) {
            return Promise(() => {
                LadderDataModel model = state.DataModel;
                // Each path names an object of the state's model; the texts are changed one after the other.
                var targets = state.Selection.Select(p => state.IdentificationModel.GetObject(p.WithoutPart())).ToArray();
                // Each splice reads its text from targets, which were looked up before the loop in
                // the state's identification model.
                for (int i = 0; i < state.Selection.Length; i++) {
                    ILadderPath path = state.Selection[i];
                    string text = LadderRewriter.GetText(targets[i], path.Part) ?? string.Empty;
                    // Example: text "X1 AND Y", start 3, length 3, new text "OR" gives "X1 " +
                    // "OR" + " Y", which is "X1 OR Y". A start or length that runs past the text
                    // makes Substring throw.
                    string changed = text.Substring(0, starts[i]) + texts[i] + text.Substring(starts[i] + lengths[i]);
                    // Replace uses only the path's network and element indexes, and SetText uses
                    // the part to pick which text to write.
                    model = LadderRewriter.Replace(model, path, o => LadderRewriter.SetText(o, path.Part, changed));
                }
                return model;
            });
        }

        public ModificationPromise ReplaceBlockTexts(BlockTexts[] blockTexts, EditorState state) {
            return Promise(() => {
                LadderDataModel model = state.DataModel;
                for (int i = 0; i < state.Selection.Length; i++) {
                    BlockTexts texts = blockTexts[i];
                    // The part is dropped so that the path names the block itself, which the
                    // lambda then casts to Block.
                    model = LadderRewriter.Replace(model, state.Selection[i].WithoutPart(), o => {
                        Block block = (Block)o;
                        // nEn and nEno shift the new names past EN and ENO, so EN and ENO are
                        // never renamed.
                        int nEn = block.En ? 1 : 0;
                        int nEno = block.Eno ? 1 : 0;
                        // Example: inputs EN, IN1, IN2 with texts.Inputs {"A", null}. EN is kept,
                        // IN1 becomes A with its old modifier and sequence, and IN2 is kept
                        // because its entry is null. Pins beyond the array's length are kept too.
                        Input[] inputs = block.Inputs.Select((input, n) => n < nEn || texts.Inputs == null || n - nEn >= texts.Inputs.Length || texts.Inputs[n - nEn] == null
                            ? input : new Input(new Pin(texts.Inputs[n - nEn], input.Pin.Modifier), input.Sequence)).ToArray();
                        Output[] outputs = block.Outputs.Select((output, n) => n < nEno || texts.Outputs == null || n - nEno >= texts.Outputs.Length || texts.Outputs[n - nEno] == null
                            ? output : new Output(new Pin(texts.Outputs[n - nEno], output.Pin.Modifier), output.OutVariable)).ToArray();
                        // The new expression keeps the instance's comment and modifier.
                        Operand instance = texts.Expression == null ? block.Instance : new Operand(texts.Expression, block.Instance.Comment, block.Instance.Modifier);
                        return new Block(texts.BlockType ?? block.BlockType, instance, block.CallType, inputs, outputs);
                    });
                }
                return model;
            });
        }

        public ModificationPromise AddBlockPin(string name, string defaultValue, EditorState state) {
            return Promise(() => {
                LadderDataModel model = state.DataModel;
                foreach (ILadderPath path in state.Selection) {
                    // Only the OutputGroup part adds an output; any other part adds an input.
                    bool bOutput = path.Part == LadderPathPart.OutputGroup;
                    model = LadderRewriter.Replace(model, path.WithoutPart(), o => {
                        Block block = (Block)o;
                        if (bOutput) {
                            // The new output gets no variable, and a null child like this appears
                            // as "-" in the comparer's key.
                            return new Block(block.BlockType, block.Instance, block.CallType, block.Inputs,
                                block.Outputs.Concat(new[] { new Output(new Pin(name, Modifier.None), null) }).ToArray());
                        }
                        // The new input is fed by a single InVariable that reads defaultValue, so
                        // for "0" the pin reads the constant 0. Both kinds of pin are added after
                        // all existing pins.
                        var input = new Input(new Pin(name, Modifier.None), Sequence.Single(new InVariable(new Operand(defaultValue, string.Empty, Modifier.None))));
                        return new Block(block.BlockType, block.Instance, block.CallType, block.Inputs.Concat(new[] { input }).ToArray(), block.Outputs);
                    });
                }
                return model;
            });
        }

        public ModificationPromise RemoveBlockPin(EditorState state) {
            return Promise(() => {
                LadderDataModel model = state.DataModel;
                // The pins are found first, then each block loses its pins in one step.
                var pins = state.Selection.Select(p => state.IdentificationModel.GetObject(p.WithoutPart())).ToList();
                // Climbs from each selected object through its parents to the first Block, so a
                // selected pin or anything inside it leads to its block; paths that reach no block
                // are dropped.
                var blockPaths = state.Selection.Select(p => {
                    ILadderPath current = p.WithoutPart();
                    while (current != null && !(state.IdentificationModel.GetObject(current) is Block)) {
                        current = current.GetParent();
                    }
                    return current;
                }).Where(p => p != null).Distinct().ToList();
                // Distinct merges equal block paths, so a block with several selected pins is
                // rebuilt once, with all of them removed in that single step.
                foreach (ILadderPath blockPath in blockPaths) {
                    model = LadderRewriter.Replace(model, blockPath, o => {
                        Block block = (Block)o;
                        // A pin is removed when it is itself a selected object, or when any object
                        // below it is. The comparison is by reference, so the selected objects
                        // must be the very objects found in this block.
                        bool Holds(object pin) => pins.Any(p => ReferenceEquals(p, pin) || LadderTree.GetChildren(pin).Any(c => Contains(c, p)));
                        return new Block(block.BlockType, block.Instance, block.CallType,
                            block.Inputs.Where(i => !Holds(i)).ToArray(), block.Outputs.Where(x => !Holds(x)).ToArray());
                    });
                }
                return model;
            });
        }

        /// <summary>
        /// Searches the whole subtree below node, skipping null children.
        /// </summary>
        private static bool Contains(object node, object target) {
            return ReferenceEquals(node, target) || LadderTree.GetChildren(node).Any(c => c != null && Contains(c, target));
        }
    }
}

namespace PELTELOR.ELREVIA.LadderObject.Diff {
    public enum Mod {
        None,
        Add,
        Finish,
        Change,
        Replace,
        Delete,
        Undelete
    }

    /// <summary>
    /// The modifications on one side of a ladder comparison.
    /// </summary>
    public interface IMods {
        /// <summary>
        /// Tells which modification one side of a comparison records for an object of its model.
        /// </summary>
        Mod GetMod(object obj);
    }

    /// <summary>
    /// A run of differences: from LeftIndex, Deleted networks of the left model stand where Inserted
    /// networks of the right model stand from RightIndex.
    /// </summary>
    public interface IDiffItem {
        int LeftIndex { get; }

        int RightIndex { get; }

        int Deleted { get; }

        int Inserted { get; }
    }

    public interface IDiffService {
        /// <summary>
        /// The result runs are in order of index in both models; networks outside every run match
        /// one to one.
        /// </summary>
        IDiffItem[] GetDifferences(LadderDataModel left, LadderDataModel right, bool ignoreWhitespace, bool ignoreComments);
    }

    public interface IDataModelComparer {
        bool Equals(LadderDataModel left, LadderDataModel right, bool ignoreWhitespace, bool ignoreComments, bool ignoreProperties);
    }

    /// <summary>
    /// Compares models by their content: the networks' texts and elements, not their ids.
    /// </summary>
    [TypeGuid("{1D2F4A6B-8C0E-4F13-9A57-3B5D7E9F1A23}")]
    public sealed class DataModelComparer : IDataModelComparer {
        /// <summary>
        /// Two nulls are equal and a single null is not. Otherwise the models must have the same
        /// number of networks, and each pair at the same position must have equal keys.
        /// </summary>
        public bool Equals(LadderDataModel left, LadderDataModel right, bool ignoreWhitespace, bool ignoreComments, bool ignoreProperties) {
            if (left == null || right == null) {
                return left == right;
            }
            return left.Networks.Length == right.Networks.Length
                && left.Networks.Zip(right.Networks, (l, r) => NetworkEquals(l, r, ignoreWhitespace, ignoreComments)).All(b => b);
        }

        internal static bool NetworkEquals(Network left, Network right, bool ignoreWhitespace, bool ignoreComments) {
            // Ids are not part of the key, so a network rebuilt with a new Id but the same content
            // counts as equal.
            return Key(left, ignoreWhitespace, ignoreComments) == Key(right, ignoreWhitespace, ignoreComments);
        }

        /// <summary>
        /// The content of a network as text: each object's kind and texts, depth first.
        /// </summary>
        private static string Key(object obj, bool ignoreWhitespace, bool ignoreComments) {
            // With ignoreWhitespace set, every whitespace character is removed, so "A AND B" and
            // "AANDB" match. Without it, the text is used as it is.
            string Text(string text) => ignoreWhitespace ? new string((text ?? string.Empty).Where(c => !char.IsWhiteSpace(c)).ToArray()) : text;
            string own;
            switch (obj) {
                case Network network:
                    // PostComment counts only when comments are not ignored.
                    own = Text(network.Title) + "|" + Text(network.Label) + (ignoreComments ? string.Empty : "|" + Text(network.Comment) + "|" + Text(network.PostComment));
                    break;
                case Operand operand:
                    own = Text(operand.Expression) + "|" + operand.Modifier + (ignoreComments ? string.Empty : "|" + Text(operand.Comment));
                    break;
                case Pin pin:
                    // Pin names bypass Text, so whitespace in a pin name always counts.
                    own = pin.Name + "|" + pin.Modifier;
                    break;
                case Block block:
                    // The block's own part holds its type, call type, and pin names with their
                    // modifiers; its instance text is not written here.
                    own = Text(block.BlockType) + "|" + block.CallType + "|" + string.Join(",", block.Inputs.Select(i => i.Pin.Name + i.Pin.Modifier)) + "|" + string.Join(",", block.Outputs.Select(o => o.Pin.Name + o.Pin.Modifier));
                    break;
                case Jump jump:
                    own = Text(jump.Target) + "|" + jump.Negated;
                    break;
                case Return ret:
                    own = ret.Negated.ToString();
                    break;
                case StructuredTextBlock stBlock:
                    own = Text(stBlock.Code);
                    break;
                default:
                    own = string.Empty;
                    break;
            }
            // The type name in front keeps a Contact and a Coil with the same operand apart.
            // Children are appended in order, depth first, and a null child is written as "-" so
            // its position still counts.
            return obj.GetType().Name + "(" + own + string.Concat(LadderTree.GetChildren(obj).Select(c => c == null ? "-" : Key(c, ignoreWhitespace, ignoreComments))) + ")";
        }
    }

    /// <summary>
    /// The counts are settable so GetDifferences can grow a run one network at a time while it
    /// walks.
    /// </summary>
    internal sealed class DiffItem : IDiffItem {
        public int LeftIndex { get; set; }

        public int RightIndex { get; set; }

        public int Deleted { get; set; }

        public int Inserted { get; set; }
    }

    /// <summary>
    /// The differences of the networks of two models, from their longest common subsequence.
    /// </summary>
    [TypeGuid("{9A4C6E80-2B3D-4F5A-8C1E-7D9F0B2A4C35}")]
    public sealed class DiffService : IDiffService {
        public IDiffItem[] GetDifferences(LadderDataModel left, LadderDataModel right, bool ignoreWhitespace, bool ignoreComments) {
            Network[] l = left.Networks;
            Network[] r = right.Networks;
            // lcs[i, j] holds the length of the longest common subsequence of l from i and r from
            // j. The extra last row and column stay zero, for the empty tails.
            int[,] lcs = new int[l.Length + 1, r.Length + 1];
            for (int i = l.Length - 1; i >= 0; i--) {
                for (int j = r.Length - 1; j >= 0; j--) {
                    // Cells are filled from the end backwards, so the cells each one reads are
                    // already set. Each cell compares two network keys.
                    lcs[i, j] = DataModelComparer.NetworkEquals(l[i], r[j], ignoreWhitespace, ignoreComments) ? lcs[i + 1, j + 1] + 1 : Math.Max(lcs[i + 1, j], lcs[i, j + 1]);
                }
            }
            var items = new List<IDiffItem>();
            DiffItem current = null;
            int x = 0, y = 0;
            // Walks both lists at once: a matching pair closes the current run, and every other
            // step adds to it.
            while (x < l.Length || y < r.Length) {
                if (x < l.Length && y < r.Length && DataModelComparer.NetworkEquals(l[x], r[y], ignoreWhitespace, ignoreComments)) {
                    current = null;
                    x++;
                    y++;
                    continue;
                }
                if (current == null) {
                    // A run starts at the first unmatched position on either side and keeps
                    // growing until the next matching pair.
                    current = new DiffItem { LeftIndex = x, RightIndex = y };
                    items.Add(current);
                }
                // Inserts when skipping a right network keeps the common subsequence at least as
                // long; on a tie, the insertion comes first. Example: A B C against A X C gives
                // one run from index 1 in both models, with X inserted, then B deleted, and
                // Deleted 1, Inserted 1. Once the left side runs out, only insertions are
                // possible; once the right side runs out, only deletions.
                if (y < r.Length && (x == l.Length || lcs[x, y + 1] >= lcs[x + 1, y])) {
                    current.Inserted++;
                    y++;
                }
                else {
                    current.Deleted++;
                    x++;
                }
            }
            return items.ToArray();
        }
    }
}
