using System;
using System.Linq;
using Newtonsoft.Json;

// The ladder object library: the data model of a ladder diagram (networks of contacts, coils, blocks,
// branches), declared by no part, written from its callers in 454, 588 and 587. Its values do not
// change: an edit builds a new model.
namespace PELTELOR.ELREVIA.LadderObject {
    /// <summary>
    /// The networks of a ladder diagram.
    /// </summary>
    public class LadderDataModel {
        [JsonProperty]
        public Network[] Networks { get; private set; }

        [JsonConstructor]
        public LadderDataModel(Network[] networks) {
            Networks = networks ?? new Network[0];
        }
    }

    /// <summary>
    /// Where a ladder element lives: its project and object.
    /// </summary>
    public interface ILocus {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }
    }

    /// <summary>
    /// An element of a ladder sequence: a contact, coil, block, branch, variable, jump or return.
    /// </summary>
    public interface ILadderElement {
    }

    public enum Modifier {
        None,
        Negated,
        RisingEdge,
        FallingEdge,
        Set,
        Reset
    }

    /// <summary>
    /// How a block is called.
    /// </summary>
    public enum CallType {
        None,
        Function,
        FB,
        FBMethod,
        Procedure,
        Property
    }

    /// <summary>
    /// The name of a block pin, with its modifier.
    /// </summary>
    public sealed class Pin {
        public static readonly Pin Empty = new Pin(string.Empty, Modifier.None);

        [JsonProperty]
        public string Name { get; private set; }

        [JsonProperty]
        public Modifier Modifier { get; private set; }

        [JsonConstructor]
        public Pin(string name, Modifier modifier) {
            Name = name ?? string.Empty;
            Modifier = modifier;
        }
    }

    /// <summary>
    /// The expression an element reads or writes, with its comment.
    /// </summary>
    public sealed class Operand {
        public static readonly Operand Void = new Operand(string.Empty, string.Empty, Modifier.None);

        [JsonProperty]
        public string Expression { get; private set; }

        [JsonProperty]
        public string Comment { get; private set; }

        [JsonProperty]
        public Modifier Modifier { get; private set; }

        [JsonConstructor]
        public Operand(string expression, string comment, Modifier modifier) {
            Expression = expression ?? string.Empty;
            Comment = comment ?? string.Empty;
            Modifier = modifier;
        }

        public override string ToString() {
            return Expression;
        }
    }

    /// <summary>
    /// Elements in series.
    /// </summary>
    public sealed class Sequence {
        public static readonly Sequence Void = new Sequence(new ILadderElement[0]);

        [JsonProperty(ItemTypeNameHandling = TypeNameHandling.Auto)]
        public ILadderElement[] Elements { get; private set; }

        [JsonConstructor]
        public Sequence(ILadderElement[] elements) {
            Elements = elements ?? new ILadderElement[0];
        }

        public static Sequence Single(ILadderElement element) {
            return new Sequence(new[] { element });
        }
    }

    public abstract class OperandElement : ILadderElement {
        [JsonProperty]
        public Operand Operand { get; private set; }

        protected OperandElement(Operand operand) {
            Operand = operand ?? Operand.Void;
        }
    }

    public sealed class Contact : OperandElement {
        [JsonConstructor]
        public Contact(Operand operand) : base(operand) {
        }
    }

    public sealed class Coil : OperandElement {
        [JsonConstructor]
        public Coil(Operand operand) : base(operand) {
        }
    }

    /// <summary>
    /// A value read into a block pin or a sequence.
    /// </summary>
    public sealed class InVariable : OperandElement {
        [JsonConstructor]
        public InVariable(Operand operand) : base(operand) {
        }
    }

    /// <summary>
    /// A value written from a block pin or a sequence.
    /// </summary>
    public sealed class OutVariable : OperandElement {
        [JsonConstructor]
        public OutVariable(Operand operand) : base(operand) {
        }
    }

    public sealed class Jump : ILadderElement {
        [JsonProperty]
        public string Target { get; private set; }

        [JsonProperty]
        public bool Negated { get; private set; }

        [JsonConstructor]
        public Jump(string target, bool negated) {
            Target = target ?? string.Empty;
            Negated = negated;
        }
    }

    public sealed class Return : ILadderElement {
        [JsonProperty]
        public bool Negated { get; private set; }

        [JsonConstructor]
        public Return(bool negated) {
            Negated = negated;
        }

        public override string ToString() {
            return Negated ? "RETURN (negated)" : "RETURN";
        }
    }

    /// <summary>
    /// Branches side by side whose ends join again (an OR of the branches).
    /// </summary>
    public sealed class ParallelClosed : ILadderElement {
        [JsonProperty]
        public Sequence[] Branches { get; private set; }

        [JsonConstructor]
        public ParallelClosed(Sequence[] branches) {
            Branches = branches ?? new Sequence[0];
        }
    }

    /// <summary>
    /// Branches side by side whose ends stay open, each ending in its own outputs.
    /// </summary>
    public sealed class ParallelOpen : ILadderElement {
        [JsonProperty]
        public Sequence[] Branches { get; private set; }

        [JsonConstructor]
        public ParallelOpen(Sequence[] branches) {
            Branches = branches ?? new Sequence[0];
        }
    }

    public sealed class Input {
        [JsonProperty]
        public Pin Pin { get; private set; }

        [JsonProperty]
        public Sequence Sequence { get; private set; }

        [JsonConstructor]
        public Input(Pin pin, Sequence sequence) {
            Pin = pin ?? Pin.Empty;
            Sequence = sequence ?? Sequence.Void;
        }
    }

    public sealed class Output {
        [JsonProperty]
        public Pin Pin { get; private set; }

        [JsonProperty]
        public OutVariable OutVariable { get; private set; }

        [JsonConstructor]
        public Output(Pin pin, OutVariable outVariable) {
            Pin = pin ?? Pin.Empty;
            OutVariable = outVariable;
        }
    }

    /// <summary>
    /// A call of a function, function block, method or operator. Its first input is EN and its first
    /// output ENO where the block has them.
    /// </summary>
    public sealed class Block : ILadderElement {
        [JsonProperty]
        public string BlockType { get; private set; }

        [JsonProperty]
        public Operand Instance { get; private set; }

        [JsonProperty]
        public CallType CallType { get; private set; }

        [JsonProperty]
        public Input[] Inputs { get; private set; }

        [JsonProperty]
        public Output[] Outputs { get; private set; }

        [JsonConstructor]
        public Block(string blockType, Operand instance, CallType callType, Input[] inputs, Output[] outputs) {
            BlockType = blockType ?? string.Empty;
            Instance = instance ?? Operand.Void;
            CallType = callType;
            Inputs = inputs ?? new Input[0];
            Outputs = outputs ?? new Output[0];
        }

        /// <summary>
        /// The form the ladder editor's toolbox calls: en and eno tell whether the first input and output are the EN and
        /// ENO pins, which the pins' names already say in this model.
        /// </summary>
        public Block(string blockType, Operand instance, CallType callType, Input[] inputs, Output[] outputs, bool en, bool eno)
            : this(blockType, instance, callType, inputs, outputs) {
        }

        public bool En => Inputs.Length > 0 && Inputs[0].Pin.Name == "EN";

        public bool Eno => Outputs.Length > 0 && Outputs[0].Pin.Name == "ENO";
    }

    /// <summary>
    /// Structured text inside the network, run when EN is true.
    /// </summary>
    public sealed class StructuredTextBlock : ILadderElement {
        [JsonProperty]
        public string Code { get; private set; }

        [JsonProperty]
        public Input En { get; private set; }

        [JsonProperty]
        public Output Eno { get; private set; }

        [JsonConstructor]
        public StructuredTextBlock(string code, Input en, Output eno) {
            Code = code ?? string.Empty;
            En = en;
            Eno = eno;
        }
    }

    /// <summary>
    /// One network: its title, comments, label and the sequence from the left power rail.
    /// </summary>
    public sealed class Network {
        public static bool ShowNetworkTitle { get; set; } = true;

        public static bool ShowNetworkComment { get; set; } = true;

        public static bool ShowNetworkSeparators { get; set; } = true;

        /// <summary>
        /// Identifies the network across edits of the model that keep it.
        /// </summary>
        [JsonProperty]
        public string Id { get; private set; }

        [JsonProperty("NoteText")]
        public string Title { get; private set; }

        [JsonProperty("PreComment")]
        public string Comment { get; private set; }

        [JsonProperty]
        public string PostComment { get; private set; }

        [JsonProperty("OpName")]
        public string Label { get; private set; }

        [JsonProperty]
        public bool NoOpName { get; private set; }

        [JsonProperty]
        public Sequence Sequence { get; private set; }

        public Network(string noteText, string preComment, string postComment, string opName, bool noOpName, Sequence sequence)
            : this(null, noteText, preComment, postComment, opName, noOpName, sequence) {
        }

        [JsonConstructor]
        private Network(string id, string noteText, string preComment, string postComment, string opName, bool noOpName, Sequence sequence) {
            Id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString("N") : id;
            Title = noteText ?? string.Empty;
            Comment = preComment ?? string.Empty;
            PostComment = postComment ?? string.Empty;
            Label = opName ?? string.Empty;
            NoOpName = noOpName;
            Sequence = sequence ?? Sequence.Void;
        }

        /// <summary>
        /// The same network (same id) with another sequence.
        /// </summary>
        public Network WithSequence(Sequence sequence) {
            return new Network(Id, Title, Comment, PostComment, Label, NoOpName, sequence);
        }

        /// <summary>
        /// The same network (same id) with other texts.
        /// </summary>
        public Network WithTexts(string title, string comment, string label) {
            return new Network(Id, title, comment, PostComment, label, NoOpName, Sequence);
        }
    }
}

namespace PELTELOR.ELREVIA.LadderObject {
    public static class LadderEnumerableExtensions {
        /// <summary>
        /// The first item that matches; null where none does.
        /// </summary>
        public static T? FirstOrNull<T>(this System.Collections.Generic.IEnumerable<T> items, Func<T, bool> predicate) where T : struct {
            foreach (T item in items) {
                if (predicate(item)) {
                    return item;
                }
            }
            return null;
        }
    }
}
