using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ELREVIA.LadderObject.Identification;

// The editing part of the ladder object library, declared by no part and written from the ladder editor's (587)
// callers: the commands its menu and shortcuts apply to the selection, how an edit was made, and the insert, delete,
// text and command edits of the modification service. An edit builds a new model (LadderRewriter); the old one stays.
namespace PELTELOR.ELREVIA.LadderObject {
    /// <summary>Short ids that tell the editors of one session apart.</summary>
    public static class ShortId {
        public static string Generate() => Guid.NewGuid().ToString("N").Substring(0, 8);
    }
}

namespace PELTELOR.ELREVIA.LadderObject.Identification {
    public static class LadderPathExtensions {
        /// <summary>Whether the path names a network itself.</summary>
        public static bool IsRoot(this ILadderPath path) => path == null || path.ElementPath.Length == 0;

        /// <summary>The path down through the child indexes.</summary>
        public static ILadderPath Descend(this ILadderPath path, ushort[] indexes) {
            foreach (ushort index in indexes) {
                path = path.Descend(index);
            }
            return path;
        }
    }
}

namespace PELTELOR.ELREVIA.LadderObject.Modification {
    /// <summary>The edits the editor's commands apply to the selected elements.</summary>
    public enum ModificationCommand {
        Negator,
        DeleteNegator,
        EdgeRising,
        EdgeFalling,
        EdgeNone,
        StorageSet,
        StorageReset,
        StorageNone,
        SetResetSet,
        SetResetReset0,
        SetResetReset1,
        OpenBranch,
        CloseBranch,
        InsertByLink,
        InsertInputOperation,
        OutCommented,
        DeleteOutCommented,
        UseEN,
        NotUseEN,
        UseENO,
        NotUseENO,
        UpdateParameters,
        RemoveUnusedFBCallParameters,
        SetOutputConnection,
        LinkViaVariable
    }

    /// <summary>How an edit was made.</summary>
    public enum KindOfEdit {
        Other,
        Keyboard,
        Toolbox,
        Copy,
        Move
    }

    public sealed partial class ModificationService {
        public ModificationPromise Insert(ILadderElement[] elements, EditorState state) {
            if (elements == null || elements.Length == 0) {
                return null;
            }
            if (!FindInsertPlace(state, out ILadderPath sequencePath, out int index)) {
                return null;
            }
            return Promise(() => LadderRewriter.Replace(state.DataModel, sequencePath, o => {
                var sequence = (Sequence)o;
                var items = sequence.Elements.ToList();
                items.InsertRange(Math.Min(index, items.Count), elements);
                return new Sequence(items.ToArray());
            }));
        }

        public ModificationPromise Insert(Network[] networks, EditorState state) {
            if (networks == null || networks.Length == 0) {
                return null;
            }
            ILadderPath at = state.DropPath ?? state.Selection.LastOrDefault();
            return Promise(() => {
                var list = state.DataModel.Networks.ToList();
                int index = at == null ? list.Count : list.FindIndex(n => n.Id == at.NetworkId);
                // Dropped networks go before the drop path's network, inserted ones after the selected network.
                index = index < 0 ? list.Count : state.DropPath != null ? index : index + 1;
                list.InsertRange(index, networks);
                return new LadderDataModel(list.ToArray());
            });
        }

        public ModificationPromise Delete(EditorState state) {
            ILadderPath[] selection = state.Selection.Select(p => p.WithoutPart()).Distinct().ToArray();
            if (selection.Length == 0) {
                return null;
            }
            var networkIds = new HashSet<string>(selection.Where(p => p.ElementPath.Length == 0).Select(p => p.NetworkId));
            // Elements of a sequence (not the network's own sequence, nor a block's pins), deepest and last first so the indexes stay right.
            ILadderPath[] elements = selection.Where(p => !networkIds.Contains(p.NetworkId) && state.IdentificationModel.GetObject(p) is ILadderElement
                    && state.IdentificationModel.GetObject(p.GetParent()) is Sequence)
                .OrderByDescending(p => p.ElementPath.Length).ThenByDescending(p => p.ElementPath.Last()).ToArray();
            if (networkIds.Count == 0 && elements.Length == 0) {
                return null;
            }
            return Promise(() => {
                LadderDataModel model = new LadderDataModel(state.DataModel.Networks.Where(n => !networkIds.Contains(n.Id)).ToArray());
                foreach (ILadderPath path in elements) {
                    int index = path.ElementPath.Last();
                    model = LadderRewriter.Replace(model, path.GetParent(), o => new Sequence(((Sequence)o).Elements.Where((e, i) => i != index).ToArray()));
                }
                return model;
            });
        }

        public ModificationPromise ExecuteCommand(ModificationCommand command, EditorState state, string[] args = null) {
            ILadderPath[] targets = state.Selection.Select(p => p.WithoutPart()).Distinct()
                .Where(p => Applies(command, state.IdentificationModel.GetObject(p))).ToArray();
            if (targets.Length == 0) {
                return null;
            }
            return Promise(() => {
                LadderDataModel model = state.DataModel;
                foreach (ILadderPath path in targets.OrderByDescending(p => p.ElementPath.Length)) {
                    model = LadderRewriter.Replace(model, path, o => Apply(command, o, args));
                }
                return model;
            });
        }

        public ModificationPromise ChangeText(string text, EditorState state) {
            ILadderPath path = TextPath(state);
            object target = path == null ? null : state.IdentificationModel.GetObject(path.WithoutPart());
            if (target == null || LadderRewriter.GetText(target, path.Part) == null) {
                return null;
            }
            return Promise(() => LadderRewriter.Replace(state.DataModel, path.WithoutPart(), o => LadderRewriter.SetText(o, path.Part, text ?? string.Empty)));
        }

        public ModificationPromise ChangeText(int offset, int length, string replacement, EditorState state) {
            ILadderPath path = TextPath(state);
            string text = path == null ? null : LadderRewriter.GetText(state.IdentificationModel.GetObject(path.WithoutPart()), path.Part);
            if (text == null || offset < 0 || length < 0 || offset + length > text.Length) {
                return null;
            }
            return ChangeText(text.Substring(0, offset) + (replacement ?? string.Empty) + text.Substring(offset + length), state);
        }

        /// <summary>The path whose text an edit changes: the path the edit is made at, else the first selected one.</summary>
        private static ILadderPath TextPath(EditorState state) => state.DropPath ?? state.Selection.FirstOrDefault();

        /// <summary>
        /// The sequence the insertion goes into and the index in it: before the drop path's element, after the selected element,
        /// at the end of a selected network's sequence or of a selected branch.
        /// </summary>
        private static bool FindInsertPlace(EditorState state, out ILadderPath sequencePath, out int index) {
            sequencePath = null;
            index = 0;
            bool before = state.DropPath != null;
            ILadderPath at = (state.DropPath ?? state.Selection.LastOrDefault())?.WithoutPart();
            if (at == null) {
                return false;
            }
            object obj = state.IdentificationModel.GetObject(at);
            switch (obj) {
                case Network network:
                    sequencePath = at.Descend(0);
                    index = before ? 0 : network.Sequence.Elements.Length;
                    return true;
                case Sequence sequence:
                    sequencePath = at;
                    index = before ? 0 : sequence.Elements.Length;
                    return true;
                case ILadderElement _ when state.IdentificationModel.GetObject(at.GetParent()) is Sequence:
                    sequencePath = at.GetParent();
                    index = at.ElementPath.Last() + (before ? 0 : 1);
                    return true;
                case Operand _:
                    return FindInsertPlace(new EditorState(state.DataModel, state.IdentificationModel, state.Locus,
                        new[] { at.GetParent() }, before ? at.GetParent() : null), out sequencePath, out index);
                default:
                    return false;
            }
        }

        private static bool Applies(ModificationCommand command, object obj) {
            switch (command) {
                case ModificationCommand.Negator:
                case ModificationCommand.DeleteNegator:
                case ModificationCommand.EdgeRising:
                case ModificationCommand.EdgeFalling:
                case ModificationCommand.EdgeNone:
                    return obj is Contact || obj is Coil;
                case ModificationCommand.StorageSet:
                case ModificationCommand.StorageReset:
                case ModificationCommand.StorageNone:
                    return obj is Coil;
                case ModificationCommand.OpenBranch:
                case ModificationCommand.CloseBranch:
                case ModificationCommand.InsertByLink:
                case ModificationCommand.InsertInputOperation:
                    return obj is ILadderElement;
                case ModificationCommand.UseEN:
                    return obj is Block block && !block.En;
                case ModificationCommand.NotUseEN:
                    return obj is Block blockWithEn && blockWithEn.En;
                case ModificationCommand.UseENO:
                    return obj is Block block2 && !block2.Eno;
                case ModificationCommand.NotUseENO:
                    return obj is Block blockWithEno && blockWithEno.Eno;
                case ModificationCommand.RemoveUnusedFBCallParameters:
                    return obj is Block fb && fb.Inputs.Any(IsUnused);
                default:
                    // The model holds no storage of set/reset blocks, commented-out networks, parameter updates or
                    // connections through variables: these commands apply to nothing in it.
                    return false;
            }
        }

        private static bool IsUnused(Input input) {
            return input.Pin.Name != "EN" && input.Sequence.Elements.All(e => e is InVariable v && v.Operand.Expression.Length == 0);
        }

        private static object Apply(ModificationCommand command, object obj, string[] args) {
            switch (command) {
                case ModificationCommand.Negator:
                    return WithModifier(obj, Modifier.Negated);
                case ModificationCommand.DeleteNegator:
                case ModificationCommand.EdgeNone:
                case ModificationCommand.StorageNone:
                    return WithModifier(obj, Modifier.None);
                case ModificationCommand.EdgeRising:
                    return WithModifier(obj, Modifier.RisingEdge);
                case ModificationCommand.EdgeFalling:
                    return WithModifier(obj, Modifier.FallingEdge);
                case ModificationCommand.StorageSet:
                    return WithModifier(obj, Modifier.Set);
                case ModificationCommand.StorageReset:
                    return WithModifier(obj, Modifier.Reset);
                case ModificationCommand.OpenBranch:
                    // The element becomes the first branch of a parallel whose second branch is still empty.
                    return new ParallelOpen(new[] { Sequence.Single((ILadderElement)obj), new Sequence(new ILadderElement[0]) });
                case ModificationCommand.CloseBranch:
                case ModificationCommand.InsertByLink:
                case ModificationCommand.InsertInputOperation:
                    // A contact in parallel to the element (an OR of both).
                    return new ParallelClosed(new[] { Sequence.Single((ILadderElement)obj), Sequence.Single(new Contact(new Operand("???", string.Empty, Modifier.None))) });
                case ModificationCommand.UseEN: {
                    var block = (Block)obj;
                    return new Block(block.BlockType, block.Instance, block.CallType,
                        new[] { new Input(new Pin("EN", Modifier.None), Sequence.Void) }.Concat(block.Inputs).ToArray(), block.Outputs);
                }
                case ModificationCommand.NotUseEN: {
                    var block = (Block)obj;
                    return new Block(block.BlockType, block.Instance, block.CallType, block.Inputs.Skip(1).ToArray(), block.Outputs);
                }
                case ModificationCommand.UseENO: {
                    var block = (Block)obj;
                    return new Block(block.BlockType, block.Instance, block.CallType, block.Inputs,
                        new[] { new Output(new Pin("ENO", Modifier.None), null) }.Concat(block.Outputs).ToArray());
                }
                case ModificationCommand.NotUseENO: {
                    var block = (Block)obj;
                    return new Block(block.BlockType, block.Instance, block.CallType, block.Inputs, block.Outputs.Skip(1).ToArray());
                }
                case ModificationCommand.RemoveUnusedFBCallParameters: {
                    var block = (Block)obj;
                    return new Block(block.BlockType, block.Instance, block.CallType, block.Inputs.Where(i => !IsUnused(i)).ToArray(), block.Outputs);
                }
                default:
                    return obj;
            }
        }

        private static object WithModifier(object obj, Modifier modifier) {
            var element = (OperandElement)obj;
            return LadderRewriter.WithOperand(element, new Operand(element.Operand.Expression, element.Operand.Comment, modifier));
        }
    }
}
