using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

// The identification of the ladder object library: paths from a network down to an element and the
// positions (numbers) the host's messages, find and breakpoints store. Written from its callers.
namespace PELTELOR.ELREVIA.LadderObject.Identification {
    /// <summary>
    /// Which part of an element a path or position names.
    /// </summary>
    public enum LadderPathPart {
        None = 0, Undefined, Self, WholeElement, Operand, OperandComment, Expression, Instance, BlockType, BlockTypeName,
        BlockName, ExtendedBlockName, BlockInstruction, NetworkComment, NetworkLabel, NetworkNumber, LabelName, Name,
        Identifier, VarIdentifier, Definition, ParameterName, ParameterType, InOutVariable, InputGroup, OutputGroup,
        Coil, Parallel, ParallelHeader, ParallelLayoutElement, ParallelSplitJunction, Operands, Base, Left, Segment,
        Prelude, LineLink, IconCell, InlineMonitoringValue, OverlayButton, OverlayHeader, HeaderOverlayButton,
        HeaderBlockInstanceType, InOutShadow, JumpShadow, JumpTooltip, LeftPowerShadow, RightPowerShadow,
        FirstBlockOfNetwork, FirstNextBlock, STOrFunctionBlockLayoutElement, WholeBlockWithoutOutputs, endp, whole,
        // The definition of an ST block's code, which the ladder control (587) edits as a snippet.
        Definition_StructuredText,
        // The part the ladder editor's input assistant (587) offers instances for, beside Instance.
        Instance_Hierarchy = 4930
    }

    /// <summary>
    /// A path: the network's id, the child indexes from the network down, and the part of the element.
    /// </summary>
    public interface ILadderPath {
        string NetworkId { get; }

        ushort[] ElementPath { get; }

        LadderPathPart Part { get; }

        ILadderPath WithoutPart();

        ILadderPath WithPart(LadderPathPart part);

        /// <summary>
        /// The path one level up; null for the network itself.
        /// </summary>
        ILadderPath GetParent();

        /// <summary>
        /// The next sibling's path.
        /// </summary>
        ILadderPath GetNext();

        /// <summary>
        /// The previous sibling's path; null for the first child.
        /// </summary>
        ILadderPath GetPrevious();

        ILadderPath Descend(int index);
    }

    /// <summary>
    /// Maps the objects of one data model to their paths and positions, and back.
    /// </summary>
    public interface IIdentificationModel {
        object GetObject(long position);

        object GetObject(ILadderPath path);

        ILadderPath GetPath(object obj);

        long GetPositionId(object obj);

        /// <summary>
        /// The path (with its part) a position names, and the offset inside the element's text.
        /// </summary>
        ILadderPath Convert(long position, out short offset);

        /// <summary>The position of the path's object and part, with the offset inside its text.</summary>
        long Convert(ILadderPath path, short offset);
    }

    public interface IIdentificationService {
        IIdentificationModel CreateIdentificationModel(LadderDataModel dataModel, IIdentificationModel previous = null);

        /// <summary>
        /// Parses a path as its text gives it: the network id, then '/' and each child index, then ':' and the part.
        /// </summary>
        ILadderPath ParsePath(string path);

        /// <summary>The path of a network, or of the object the child indexes lead to from it.</summary>
        ILadderPath CreatePath(string networkId, ushort[] elementPath = null);
    }

    public sealed class LadderPath : ILadderPath, IEquatable<LadderPath> {
        public LadderPath(string networkId, ushort[] elementPath, LadderPathPart part) {
            NetworkId = networkId ?? string.Empty;
            ElementPath = elementPath ?? new ushort[0];
            Part = part;
        }

        public LadderPath(string networkId, int[] elementPath, LadderPathPart part)
            : this(networkId, (elementPath ?? new int[0]).Select(i => (ushort)i).ToArray(), part) {
        }

        public string NetworkId { get; }

        public ushort[] ElementPath { get; }

        public LadderPathPart Part { get; }

        public ILadderPath WithoutPart() => new LadderPath(NetworkId, ElementPath, LadderPathPart.None);

        public ILadderPath WithPart(LadderPathPart part) => new LadderPath(NetworkId, ElementPath, part);

        public ILadderPath GetParent() {
            return ElementPath.Length == 0 ? null : new LadderPath(NetworkId, ElementPath.Take(ElementPath.Length - 1).ToArray(), LadderPathPart.None);
        }

        public ILadderPath GetNext() => Sibling(1);

        public ILadderPath GetPrevious() => Sibling(-1);

        public ILadderPath Descend(int index) => new LadderPath(NetworkId, ElementPath.Concat(new[] { (ushort)index }).ToArray(), LadderPathPart.None);

        private ILadderPath Sibling(int delta) {
            if (ElementPath.Length == 0 || ElementPath[ElementPath.Length - 1] + delta < 0) {
                return null;
            }
            ushort[] path = (ushort[])ElementPath.Clone();
            path[path.Length - 1] = (ushort)(path[path.Length - 1] + delta);
            return new LadderPath(NetworkId, path, LadderPathPart.None);
        }

        public bool Equals(LadderPath other) {
            return other != null && NetworkId == other.NetworkId && Part == other.Part && ElementPath.SequenceEqual(other.ElementPath);
        }

        public override bool Equals(object obj) => Equals(obj as LadderPath);

        public override int GetHashCode() => ElementPath.Aggregate(NetworkId.GetHashCode() ^ (int)Part, (h, i) => h * 31 + i);

        public override string ToString() {
            string text = NetworkId + string.Concat(ElementPath.Select(i => "/" + i.ToString(CultureInfo.InvariantCulture)));
            return Part == LadderPathPart.None ? text : text + ":" + Part;
        }
    }

    /// <summary>
    /// The child objects of a model object, in path order: a network has its sequence, a sequence its
    /// elements, a branch its sequences, an element with an operand that operand, a block its instance,
    /// inputs and outputs, an input its sequence, an output its variable.
    /// </summary>
    public static class LadderTree {
        public static object[] GetChildren(object obj) {
            switch (obj) {
                case Network network:
                    return new object[] { network.Sequence };
                case Sequence sequence:
                    return sequence.Elements;
                case ParallelClosed parallel:
                    return parallel.Branches;
                case ParallelOpen parallel:
                    return parallel.Branches;
                case OperandElement element:
                    return new object[] { element.Operand };
                case Block block:
                    return new object[] { block.Instance }.Concat(block.Inputs).Concat(block.Outputs).ToArray();
                case StructuredTextBlock stBlock:
                    return new object[] { stBlock.En, stBlock.Eno }.Where(o => o != null).ToArray();
                case Input input:
                    return new object[] { input.Sequence };
                case Output output:
                    return output.OutVariable == null ? new object[0] : new object[] { output.OutVariable };
                default:
                    return new object[0];
            }
        }
    }

    /// <summary>
    /// Numbers every object of the model depth first. A position holds the object's number, the part
    /// and the offset inside the text: number &lt;&lt; 24 | part &lt;&lt; 16 | offset.
    /// </summary>
    public sealed class IdentificationModel : IIdentificationModel {
        private readonly LadderDataModel _dataModel;
        private readonly List<object> _objects = new List<object>();
        private readonly List<LadderPath> _paths = new List<LadderPath>();
        private readonly Dictionary<object, int> _numbers = new Dictionary<object, int>(ReferenceComparer.Instance);

        public IdentificationModel(LadderDataModel dataModel) {
            _dataModel = dataModel ?? new LadderDataModel(null);
            foreach (Network network in _dataModel.Networks) {
                Add(network, new LadderPath(network.Id, new int[0], LadderPathPart.None));
            }
        }

        private void Add(object obj, LadderPath path) {
            // Shared instances (such as Operand.Void) keep the first path they are found at.
            if (!_numbers.ContainsKey(obj)) {
                _numbers.Add(obj, _objects.Count);
            }
            _objects.Add(obj);
            _paths.Add(path);
            object[] children = LadderTree.GetChildren(obj);
            for (int i = 0; i < children.Length; i++) {
                if (children[i] != null) {
                    Add(children[i], (LadderPath)path.Descend(i));
                }
            }
        }

        public object GetObject(long position) {
            long number = position >> 24;
            return number >= 0 && number < _objects.Count ? _objects[(int)number] : null;
        }

        public object GetObject(ILadderPath path) {
            if (path == null) {
                return null;
            }
            object current = _dataModel.Networks.FirstOrDefault(n => n.Id == path.NetworkId);
            foreach (int index in path.ElementPath) {
                if (current == null) {
                    return null;
                }
                object[] children = LadderTree.GetChildren(current);
                current = index >= 0 && index < children.Length ? children[index] : null;
            }
            return current;
        }

        public ILadderPath GetPath(object obj) {
            int number;
            return obj != null && _numbers.TryGetValue(obj, out number) ? _paths[number] : null;
        }

        public long GetPositionId(object obj) {
            int number;
            return obj != null && _numbers.TryGetValue(obj, out number) ? (long)number << 24 : -1;
        }

        public long Convert(ILadderPath path, short offset) {
            long number = GetPositionId(GetObject(path?.WithoutPart()));
            return number < 0 ? -1 : number | ((long)(byte)path.Part << 16) | (ushort)offset;
        }

        public ILadderPath Convert(long position, out short offset) {
            offset = (short)(position & 0xFFFF);
            long number = position >> 24;
            if (position < 0 || number >= _objects.Count) {
                return null;
            }
            return _paths[(int)number].WithPart((LadderPathPart)((position >> 16) & 0xFF));
        }

        private sealed class ReferenceComparer : IEqualityComparer<object> {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            bool IEqualityComparer<object>.Equals(object x, object y) => ReferenceEquals(x, y);

            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }

    [TypeGuid("{3C3B1F60-5E0A-4B7B-9C55-6C1A0E6A2F10}")]
    public sealed class IdentificationService : IIdentificationService {
        public IIdentificationModel CreateIdentificationModel(LadderDataModel dataModel, IIdentificationModel previous = null) {
            return new IdentificationModel(dataModel);
        }

        public ILadderPath ParsePath(string path) {
            if (path == null) {
                throw new ArgumentNullException(nameof(path));
            }
            LadderPathPart part = LadderPathPart.None;
            int colon = path.IndexOf(':');
            if (colon >= 0) {
                part = (LadderPathPart)Enum.Parse(typeof(LadderPathPart), path.Substring(colon + 1));
                path = path.Substring(0, colon);
            }
            string[] segments = path.Split('/');
            return new LadderPath(segments[0], segments.Skip(1).Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray(), part);
        }

        public ILadderPath CreatePath(string networkId, ushort[] elementPath = null) {
            return new LadderPath(networkId, elementPath ?? new ushort[0], LadderPathPart.None);
        }
    }
}
