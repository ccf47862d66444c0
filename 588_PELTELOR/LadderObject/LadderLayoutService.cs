/*
 * Turns a ladder data model into a tree of positioned layout elements, and answers hit tests, path
 * lookups and keyboard steps over that tree. Each GetLayout overload creates a LayoutBuilder for
 * one call. Its Build stacks the networks vertically and sizes sequences, branches, blocks and
 * operand texts from the bottom up: a parent places its children only after their sizes are known.
 * Text sizes come from the ITextMeasurementService when one is given, and from fixed fallbacks
 * otherwise. Find and FindAbsolute walk the finished tree through Collect, adding each element's X
 * and Y to its parent's absolute origin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ELREVIA.LadderObject.Diff;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout.Options;
using PELTELOR.ELREVIA.LadderObject.Layout.Parameter;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;

// The layout of the ladder object library, declared by no part and written from the ladder editor's (587) callers:
// a network is laid out from the left power rail to the right one, its elements side by side on one connection line
// (the axis), branches one below the other, an operand's text above its contact or coil, a block a box with its pins.
// Coordinates are in the editor's pixels at zoom 1, each element's relative to its parent.
namespace PELTELOR.ELREVIA.LadderObject.Layout.Elements {
    /// <summary>The common part of the layout's elements.</summary>
    public abstract class LayoutElement : ILayoutElementBase {
        /// <summary>
        /// Path may be null: Build creates the root container with a null path, and the path
        /// lookups skip such elements.
        /// </summary>
        protected LayoutElement(ILadderPath path) {
            Path = path;
        }

        public ILadderPath Path { get; }

        /// <summary>
        /// Many keys serve as flags stored with a null value (ContainerSelectable, ResizeMarker,
        /// TextElementBold, the modifier marks), so readers must test whether the key is present,
        /// not what its value is.
        /// </summary>
        public IDictionary<GraphicalElement, object> RenderingAttributes { get; } = new Dictionary<GraphicalElement, object>();

        public float X { get; set; }

        public float Y { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        /// <summary>
        /// Both axes are measured down from the element's own top edge. LayoutSequence uses
        /// LeftAxis to bring siblings onto one line, and the builders set RightAxis to the same
        /// value.
        /// </summary>
        public float LeftAxis { get; set; }

        public float RightAxis { get; set; }

        public abstract void Accept(ILayoutElementVisitor visitor);

        /// <summary>
        /// Prints the type name, the path and the box; the box is relative to the parent, not
        /// absolute.
        /// </summary>
        public override string ToString() => GetType().Name + " " + Path + " (" + X + ", " + Y + ", " + Width + " x " + Height + ")";
    }

    /// <summary>A box holding other elements.</summary>
    public class ContainerElement : LayoutElement, IContainerElement {
        public ContainerElement(ILadderPath path) : base(path) {
        }

        /// <summary>
        /// Children are kept in insertion order, which is the order Collect visits them in, so
        /// later children come first in a reversed hit-test result.
        /// </summary>
        public List<LayoutElement> Children { get; } = new List<LayoutElement>();

        public override void Accept(ILayoutElementVisitor visitor) => visitor.Visit(this);

        /// <summary>
        /// This enumeration is what lets Collect descend into a container; an element that is not
        /// IEnumerable of ILayoutElementBase is treated as a leaf.
        /// </summary>
        public IEnumerator<ILayoutElementBase> GetEnumerator() => Children.Cast<ILayoutElementBase>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An element drawn as its glyph only (a contact, a coil, a power rail).</summary>
    public class PlainElement : LayoutElement, IPlainElement {
        public PlainElement(ILadderPath path, Glyph glyph) : base(path) {
            // The glyph is stored only as a rendering attribute; the element itself holds no glyph
            // field.
            RenderingAttributes[GraphicalElement.Glyph] = glyph;
        }

        public override void Accept(ILayoutElementVisitor visitor) => visitor.Visit(this);
    }

    /// <summary>A text fixed when the layout was made.</summary>
    public class StaticTextElement : LayoutElement, IStaticTextElement {
        public StaticTextElement(ILadderPath path, string[] lines) : base(path) {
            // A null array becomes an empty one, so Lines is never null for visitors.
            Lines = lines ?? new string[0];
        }

        public string[] Lines { get; }

        public override void Accept(ILayoutElementVisitor visitor) => visitor.Visit(this);
    }

    /// <summary>The place of a text that is still empty (a new operand).</summary>
    public class EmptyTextPlaceholderElement : StaticTextElement, IEmptyTextPlaceholderElement {
        /// <summary>
        /// It has no Accept of its own, so a visitor reaches it through Visit(IStaticTextElement)
        /// as a text with no lines; only the marker interface tells it apart.
        /// </summary>
        public EmptyTextPlaceholderElement(ILadderPath path) : base(path, new string[0]) {
        }
    }

    /// <summary>A text read from the data model each time it is shown: the expression of the path's object.</summary>
    public class DynamicTextElement : LayoutElement, IDynamicTextElement {
        public DynamicTextElement(ILadderPath path) : base(path) {
        }

        /// <summary>
        /// The content is not stored. Each call looks up the path's object in the given model, so
        /// the shown text follows edits made after layout, while the element's size stays the one
        /// measured when the layout was built.
        /// </summary>
        public string GetContent(LadderDataModel dataModel) {
            // The part is stripped because the element's path names a part (the operand or the
            // instance) of an object, while the lookup wants the object itself.
            object obj = new IdentificationModel(dataModel).GetObject(Path?.WithoutPart());
            switch (obj) {
                case OperandElement element:
                    return element.Operand.Expression;
                case Operand operand:
                    return operand.Expression;
                case Block block:
                    return block.Instance.Expression;
                default:
                    return string.Empty;
            }
        }

        public override void Accept(ILayoutElementVisitor visitor) => visitor.Visit(this);
    }

    /// <summary>Where the branches of a parallel connection join: one offset from its top per branch.</summary>
    public class SocketElement : LayoutElement, ISocketElement {
        public SocketElement(ILadderPath path, float[] leftSocketOffsets) : base(path) {
            // One offset per branch, measured from the socket's top; a null array becomes an empty
            // one.
            LeftSocketOffsets = leftSocketOffsets ?? new float[0];
        }

        public float[] LeftSocketOffsets { get; }

        public override void Accept(ILayoutElementVisitor visitor) => visitor.Visit(this);
    }

    /// <summary>Branches one below the other, joined at the root on their right.</summary>
    public class ConnectionElement : LayoutElement, IConnectionElement, IEnumerable<ILayoutElementBase> {
        /// <summary>
        /// The leaves are expected to be positioned already relative to the connection, with the
        /// root to their right; LayoutBranches builds them that way.
        /// </summary>
        public ConnectionElement(ILadderPath path, LayoutElement[] leaves, SocketElement root) : base(path) {
            LeafElements = leaves;
            RootElement = root;
        }

        internal LayoutElement[] LeafElements { get; }

        internal SocketElement RootElement { get; }

        public ILayoutElementBase[] Leaves => LeafElements;

        public ISocketElement Root => RootElement;

        public override void Accept(ILayoutElementVisitor visitor) => visitor.Visit(this);

        /// <summary>
        /// Yields the leaves first and the root last, so Collect descends into each branch and then
        /// into the socket.
        /// </summary>
        public IEnumerator<ILayoutElementBase> GetEnumerator() => LeafElements.Concat(new LayoutElement[] { RootElement }).Cast<ILayoutElementBase>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace PELTELOR.ELREVIA.LadderObject.Layout {
    /// <summary>Lays out the networks of a ladder model for the editor's view and finds elements in a layout.</summary>
    [TypeGuid("{5A1E0C47-7F7B-4C1E-A7B4-3E9D9F0C2B61}")]
    public sealed class LayoutService : ILayoutService {
        /// <summary>
        /// Layout constants in pixels at zoom 1: margins, the box of a contact or coil glyph, the
        /// width of a power rail, the column left for the network number, the gap around and
        /// between branches, and the stub length of a block pin.
        /// </summary>
        internal const float Padding = 4f;
        internal const float GlyphWidth = 30f;
        internal const float GlyphHeight = 20f;
        internal const float PowerRailWidth = 4f;
        internal const float NetworkNumberWidth = 40f;
        internal const float BranchGap = 6f;
        internal const float PinWidth = 24f;

        public ILayoutElementBase GetLayout(LadderDataModel dataModel, IIdentificationModel identificationModel, ITextMeasurementService textMeasurement,
            IMods mods, LayoutOptions options, ILocus locus, string editorId, ILocus onlineLocus) {
            // Behaves as the next overload with editable set to true.
            return GetLayout(dataModel, identificationModel, textMeasurement, mods, options, locus, editorId, onlineLocus, true);
        }

        public ILayoutElementBase GetLayout(LadderDataModel dataModel, IIdentificationModel identificationModel, ITextMeasurementService textMeasurement,
            IMods mods, LayoutOptions options, ILocus locus, string editorId, ILocus onlineLocus, bool editable) {
            // Builds from scratch, with no previous layout to reuse; mods, when given, mark each
            // network and element as added, deleted, changed or accepted.
            return new LayoutBuilder(identificationModel, textMeasurement, mods, options ?? new LayoutOptions(), editable).Build(dataModel, null, null);
        }

        /// <summary>Lays out the model again; networks that the previous model held unchanged keep their layout.</summary>
        public ILayoutElementBase GetLayout(LadderDataModel dataModel, IIdentificationModel identificationModel, ITextMeasurementService textMeasurement,
            LayoutOptions options, LadderDataModel previousDataModel, ILayoutElementBase previousLayout, ILocus locus, string editorId) {
            // Passes no mods, so this layout carries no modification marks; networks found in
            // previousDataModel may keep their previous element trees, as decided in Build.
            return new LayoutBuilder(identificationModel, textMeasurement, null, options ?? new LayoutOptions(), true).Build(dataModel, previousDataModel, previousLayout);
        }

        /// <summary>The elements at the point (relative to the layout's origin), innermost first.</summary>
        public IEnumerable<ILayoutElementBase> Find(ILayoutElementBase layout, float x, float y) {
            // The absolute origin is discarded; the result matches FindAbsolute.
            return FindAbsolute(layout, x, y, out float _, out float _);
        }

        /// <summary>The elements at the point, innermost first; absX and absY give the innermost one's absolute origin.</summary>
        public IEnumerable<ILayoutElementBase> FindAbsolute(ILayoutElementBase layout, float x, float y, out float absX, out float absY) {
            var found = new List<KeyValuePair<ILayoutElementBase, PointF>>();
            // With onlyInsideMatches set, Collect stops at any element that does not contain the
            // point, so only the chain of nested boxes under the point is searched. For example, a
            // point at (50, 110) enters a network at Y 100 and then only those of its children
            // whose boxes contain it.
            Collect(layout, PointF.Empty, (element, origin) =>
                x >= origin.X + element.X && x < origin.X + element.X + element.Width && y >= origin.Y + element.Y && y < origin.Y + element.Y + element.Height,
                found, true);
            // Collect adds outer elements before inner ones, so reversing puts the deepest match
            // first; where siblings overlap, the one visited last comes first.
            found.Reverse();
            // With no match both coordinates are -1; otherwise they are the absolute origin of the
            // first element returned, e.g. (44, 104) for a child at (44, 4) inside a network at Y
            // 100.
            absX = found.Count > 0 ? found[0].Value.X : -1;
            absY = found.Count > 0 ? found[0].Value.Y : -1;
            return found.Select(pair => pair.Key).ToArray();
        }

        /// <summary>
        /// The elements of the objects the paths name, each part of them (with withDescendants, also the elements below
        /// them), and their absolute positions; callers pick the exact paths among them.
        /// </summary>
        public IEnumerable<ILayoutElementBase> Find(ILayoutElementBase layout, ILadderPath[] paths, bool withDescendants, out IDictionary<ILayoutElementBase, FloatPair> positions) {
            // Parts are stripped on both sides, so a path naming an object's operand, comment or
            // glyph finds every part element of that object; nulls are skipped, and a null array
            // finds nothing.
            var wanted = new HashSet<ILadderPath>((paths ?? new ILadderPath[0]).Where(p => p != null).Select(p => p.WithoutPart()));
            var found = new List<KeyValuePair<ILayoutElementBase, PointF>>();
            // Here the whole tree is walked, because a matching element can sit inside a container
            // that does not match; elements without a path never match.
            Collect(layout, PointF.Empty, (element, origin) => element.Path != null &&
                (wanted.Contains(element.Path.WithoutPart()) || (withDescendants && wanted.Any(path => IsBelow(element.Path, path)))), found, false);
            // ToDictionary needs each element once; Collect visits each element once, so keys do
            // not repeat.
            positions = found.ToDictionary(pair => pair.Key, pair => new FloatPair(pair.Value.X, pair.Value.Y));
            return found.Select(pair => pair.Key).ToArray();
        }

        /// <summary>
        /// The path a keyboard step leads to: forward and backward to the next and previous element of the same
        /// sequence, up to the parent, down to the first child. endOfObject tells that the step left the network.
        /// </summary>
        public ILadderPath GetPathOfNextNavigationElement(IIdentificationModel identificationModel, NavigationParams navigationParams,
            out ILadderPath newSelectedPath, out bool changeObject, out bool endOfObject) {
            changeObject = false;
            endOfObject = false;
            newSelectedPath = null;
            // The part is dropped so navigation moves between objects; a selected operand or
            // comment steps as its whole element.
            ILadderPath current = navigationParams?.CurrentPath?.WithoutPart();
            if (current == null || identificationModel == null) {
                return null;
            }
            ILadderPath next;
            switch (navigationParams.NavDirection) {
                case NavigationDirection.Forward:
                    next = current.GetNext();
                    break;
                case NavigationDirection.Backward:
                    next = current.GetPrevious();
                    break;
                case NavigationDirection.Up:
                    next = current.GetParent();
                    break;
                case NavigationDirection.Down:
                    // Down enters the first child; an element without children gives a path with
                    // no object and ends in the not-found branch below.
                    next = current.Descend(0);
                    break;
                // None, and any other value, keeps the current path; the result is then that path
                // with changeObject false.
                default:
                    next = current;
                    break;
            }
            // Both a path that cannot be formed and a path that names no object in the model count
            // as no target; then no path is selected and changeObject stays false.
            if (next == null || identificationModel.GetObject(next) == null) {
                // Nothing at that place: the step leaves the element's sequence; at the network's top sequence it leaves the network.
                endOfObject = current.ElementPath.Length <= 2;
                return null;
            }
            // False only when the step lands on the same path, as for NavigationDirection.None.
            changeObject = !next.Equals(current);
            newSelectedPath = next;
            return next;
        }

        /// <summary>
        /// True only for strict descendants in the same network: with ancestor [0, 1], the path [0,
        /// 1, 2] is below it, while [0, 1] itself and [0, 2, 1] are not.
        /// </summary>
        private static bool IsBelow(ILadderPath path, ILadderPath ancestor) {
            return path.NetworkId == ancestor.NetworkId && path.ElementPath.Length > ancestor.ElementPath.Length &&
                path.ElementPath.Take(ancestor.ElementPath.Length).SequenceEqual(ancestor.ElementPath);
        }

        /// <summary>
        /// Walks the tree depth first, in pre-order. match receives the parent's absolute origin,
        /// while found stores the element's own absolute origin, i.e. the parent's origin plus the
        /// element's X and Y.
        /// </summary>
        private static void Collect(ILayoutElementBase element, PointF outer, Func<ILayoutElementBase, PointF, bool> match,
            List<KeyValuePair<ILayoutElementBase, PointF>> found, bool onlyInsideMatches) {
            if (element == null) {
                return;
            }
            bool matches = match(element, outer);
            var absolute = new PointF(outer.X + element.X, outer.Y + element.Y);
            if (matches) {
                found.Add(new KeyValuePair<ILayoutElementBase, PointF>(element, absolute));
            }
            else if (onlyInsideMatches) {
                return;
            }
            if (element is IEnumerable<ILayoutElementBase> children) {
                foreach (ILayoutElementBase child in children) {
                    Collect(child, absolute, match, found, onlyInsideMatches);
                }
            }
        }
    }

    /// <summary>Lays out one model: each element's size from its texts and glyph, its position from its siblings.</summary>
    internal sealed class LayoutBuilder {
        /// <summary>
        /// Any of these may be null except _options; each use falls back when the service is
        /// missing, and SetModification does nothing without mods.
        /// </summary>
        private readonly IIdentificationModel _identificationModel;
        private readonly ITextMeasurementService _measure;
        private readonly IMods _mods;
        private readonly LayoutOptions _options;
        private readonly bool _editable;

        internal LayoutBuilder(IIdentificationModel identificationModel, ITextMeasurementService measure, IMods mods, LayoutOptions options, bool editable) {
            _identificationModel = identificationModel;
            _measure = measure;
            _mods = mods;
            _options = options;
            _editable = editable;
        }

        /// <summary>
        /// 13 pixels is used whenever no measurement service is given, and every minimum text
        /// height derives from this value.
        /// </summary>
        private float LineHeight => _measure?.LineHeight ?? 13f;

        internal ContainerElement Build(LadderDataModel dataModel, LadderDataModel previousDataModel, ILayoutElementBase previousLayout) {
            // A null model is replaced by an empty one, giving a root with no children and a zero
            // size.
            dataModel = dataModel ?? new LadderDataModel(null);
            var previous = new Dictionary<Network, LayoutElement>();
            // The previous layout's networks are indexed by the previous model's Network objects,
            // matched through the network id in each layout's path; a network layout whose id has
            // no network is left out.
            if (previousDataModel != null && previousLayout is ContainerElement previousRoot) {
                foreach (LayoutElement networkLayout in previousRoot.Children) {
                    Network network = previousDataModel.Networks.FirstOrDefault(n => n.Id == networkLayout.Path?.NetworkId);
                    if (network != null) {
                        previous[network] = networkLayout;
                    }
                }
            }
            var root = new ContainerElement(null);
            float y = 0;
            float width = 0;
            // Networks are stacked top to bottom at X 0: two networks 60 and 80 high get Y 0 and
            // 60, and the root becomes 140 high and as wide as the wider one.
            for (int i = 0; i < dataModel.Networks.Length; i++) {
                Network network = dataModel.Networks[i];
                // A network that is the same object as before (and stands at the same place) is laid out as before.
                LayoutElement networkLayout = previous.TryGetValue(network, out LayoutElement kept) && NetworkNumberOf(kept) == i + 1
                    ? kept : LayoutNetwork(network, i + 1);
                // A kept layout gets its position reset, because networks before it may have
                // changed height.
                networkLayout.X = 0;
                networkLayout.Y = y;
                root.Children.Add(networkLayout);
                y += networkLayout.Height;
                width = Math.Max(width, networkLayout.Width);
            }
            root.Width = width;
            root.Height = y;
            return root;
        }

        private static int NetworkNumberOf(LayoutElement networkLayout) {
            // Reads the number back from the text placed by LayoutNetwork, the first line of the
            // child whose path part is NetworkNumber.
            var number = (networkLayout as ContainerElement)?.Children.OfType<StaticTextElement>().FirstOrDefault(t => t.Path?.Part == LadderPathPart.NetworkNumber);
            return number != null && int.TryParse(number.Lines.FirstOrDefault(), out int value) ? value : -1;
        }

        private ILadderPath PathOf(object obj) => _identificationModel?.GetPath(obj);

        internal ContainerElement LayoutNetwork(Network network, int number) {
            // Without an identification model or a known path, the network gets a path of its id
            // with an empty element path, so its children still get paths by Descend.
            ILadderPath path = PathOf(network) ?? new LadderPath(network.Id, new int[0], LadderPathPart.None);
            var container = new ContainerElement(path);
            // A flag attribute: only presence counts.
            container.RenderingAttributes[GraphicalElement.ContainerSelectable] = null;
            if (_options.Network.ShowNetworkSeparators) {
                container.RenderingAttributes[GraphicalElement.BorderEdges] = BorderEdges.Bottom;
            }
            SetModification(container, network);

            // Invariant culture, so NetworkNumberOf can parse the number back with int.TryParse.
            var numberText = Text(path.WithPart(LadderPathPart.NetworkNumber), number.ToString(System.Globalization.CultureInfo.InvariantCulture), null);
            numberText.X = LayoutService.Padding;
            numberText.Y = LayoutService.Padding;
            container.Children.Add(numberText);

            // Title, comment and label are stacked in the column to the right of the number, each
            // followed by Padding: with LineHeight 13, a title at y 4 moves the next line to y 21.
            float x = LayoutService.NetworkNumberWidth;
            float y = LayoutService.Padding;
            if (_options.Network.ShowNetworkTitle && network.Title.Length > 0) {
                y = AddLine(container, Text(path.WithPart(LadderPathPart.Name), network.Title, null), x, y);
                // Last() is the title element that AddLine has just added.
                container.Children.Last().RenderingAttributes[GraphicalElement.TextElementBold] = null;
            }
            if (_options.Network.ShowNetworkComment && network.Comment.Length > 0) {
                y = AddLine(container, Text(path.WithPart(LadderPathPart.NetworkComment), network.Comment, TextElementType.Comment), x, y);
            }
            if (network.Label.Length > 0) {
                y = AddLine(container, Text(path.WithPart(LadderPathPart.NetworkLabel), network.Label + ":", null), x, y);
            }

            // The sequence is laid out first, because both rails take their height and axis from
            // it.
            LayoutElement sequence = LayoutSequence(network.Sequence, path.Descend(0));
            var leftRail = new PlainElement(path.WithPart(LadderPathPart.LeftPowerShadow), Glyph.PowerRail);
            leftRail.X = x;
            leftRail.Y = y;
            leftRail.Width = LayoutService.PowerRailWidth;
            leftRail.Height = sequence.Height;
            // Each rail is as high as the sequence and carries its axis, so the connection line
            // meets both rails at the sequence's axis.
            leftRail.LeftAxis = leftRail.RightAxis = sequence.LeftAxis;
            sequence.X = x + LayoutService.PowerRailWidth;
            sequence.Y = y;
            var rightRail = new PlainElement(path.WithPart(LadderPathPart.RightPowerShadow), Glyph.PowerRail);
            rightRail.X = sequence.X + sequence.Width;
            rightRail.Y = y;
            rightRail.Width = LayoutService.PowerRailWidth;
            rightRail.Height = sequence.Height;
            rightRail.LeftAxis = rightRail.RightAxis = sequence.RightAxis;
            container.Children.Add(leftRail);
            container.Children.Add(sequence);
            container.Children.Add(rightRail);

            // The right rail is not always the rightmost child: a long title or comment may reach
            // further, and the widest child decides the width.
            container.Width = Math.Max(rightRail.X + rightRail.Width, container.Children.Max(c => c.X + c.Width)) + LayoutService.Padding;
            container.Height = y + sequence.Height + LayoutService.Padding;
            // The network's axis is the sequence's axis moved down below the title, comment and
            // label lines.
            container.LeftAxis = container.RightAxis = y + sequence.LeftAxis;
            return container;
        }

        private static float AddLine(ContainerElement container, LayoutElement line, float x, float y) {
            line.X = x;
            line.Y = y;
            container.Children.Add(line);
            // Returns the top of the next line: this line's bottom plus one Padding.
            return y + line.Height + LayoutService.Padding;
        }

        /// <summary>The elements of a sequence side by side, their axes on one line.</summary>
        internal LayoutElement LayoutSequence(Sequence sequence, ILadderPath fallbackPath) {
            // The element paths are derived from the sequence's path, so a sequence without a path
            // of its own still gives its children consistent paths.
            ILadderPath path = PathOf(sequence) ?? fallbackPath;
            var container = new ContainerElement(path);
            var elements = new List<LayoutElement>();
            for (int i = 0; i < sequence.Elements.Length; i++) {
                elements.Add(LayoutElement(sequence.Elements[i], path.Descend(i)));
            }
            if (elements.Count == 0) {
                // An empty sequence is a line to draw on and drop into.
                var empty = new PlainElement(path, Glyph.PositionLast);
                empty.RenderingAttributes[GraphicalElement.OverlayWithConnection] = null;
                empty.Width = LayoutService.GlyphWidth * 2;
                empty.Height = LayoutService.GlyphHeight;
                empty.LeftAxis = empty.RightAxis = LayoutService.GlyphHeight / 2;
                elements.Add(empty);
            }
            // Every element is moved down so that its left axis lies on the deepest axis: axes 10
            // and 36 give Y 26 and 0, and the sequence's axis becomes 36.
            float axis = elements.Max(e => e.LeftAxis);
            float x = 0;
            float bottom = 0;
            foreach (LayoutElement element in elements) {
                element.X = x;
                element.Y = axis - element.LeftAxis;
                x += element.Width;
                bottom = Math.Max(bottom, element.Y + element.Height);
                container.Children.Add(element);
            }
            // The width is the sum of the element widths with no gaps; the height reaches the
            // lowest bottom among the elements.
            container.Width = x;
            container.Height = bottom;
            container.LeftAxis = container.RightAxis = axis;
            return container;
        }

        internal LayoutElement LayoutElement(ILadderElement element, ILadderPath fallbackPath) {
            ILadderPath path = PathOf(element) ?? fallbackPath;
            LayoutElement layout;
            // Contact and Coil are tested before OperandElement, since both are passed as
            // OperandElement; any other OperandElement is laid out as a variable.
            switch (element) {
                case Contact contact:
                    layout = LayoutOperandElement(contact, path, Glyph.Contact);
                    break;
                case Coil coil:
                    layout = LayoutOperandElement(coil, path, Glyph.Coil);
                    break;
                case OperandElement variable:
                    layout = LayoutVariable(variable, path);
                    break;
                case ParallelClosed parallel:
                    layout = LayoutBranches(parallel.Branches, path, true);
                    break;
                case ParallelOpen parallel:
                    layout = LayoutBranches(parallel.Branches, path, false);
                    break;
                case Block block:
                    layout = LayoutBlock(block, path);
                    break;
                case Jump jump:
                    layout = LayoutGlyphWithText(path, Glyph.Jump, jump.Target, jump.Negated);
                    break;
                case Return ret:
                    layout = LayoutGlyphWithText(path, Glyph.ReturnStart, "RETURN", ret.Negated);
                    break;
                case StructuredTextBlock stBlock:
                    layout = LayoutStructuredText(stBlock, path);
                    break;
                default:
                    // Unknown elements, and a null element, become a value glyph labelled with
                    // ToString or an empty text.
                    layout = LayoutGlyphWithText(path, Glyph.Value, element?.ToString() ?? string.Empty, false);
                    break;
            }
            // Done after the switch, so each kind of element gets its mark in one place; without
            // mods, or for a null element, nothing is set.
            SetModification(layout, element);
            return layout;
        }

        /// <summary>A contact or coil: its operand's text (and comment) above its glyph.</summary>
        private LayoutElement LayoutOperandElement(OperandElement element, ILadderPath path, Glyph glyph) {
            var container = new ContainerElement(path);
            container.RenderingAttributes[GraphicalElement.ResizeMarker] = null;
            // The text column is MaxAvgCharsPerLine average characters wide, e.g. 16 × 7 = 112
            // pixels, or 100 pixels without a measurement service.
            float textWidth = _measure != null ? _measure.AverageCharWidth * _options.Operands.MaxAvgCharsPerLine : 100f;
            LayoutElement operand = OperandText(element.Operand, path.WithPart(LadderPathPart.Operand), textWidth);
            // The element is at least one glyph wide, plus Padding on each side.
            float width = Math.Max(LayoutService.GlyphWidth, operand.Width) + 2 * LayoutService.Padding;
            float y = 0;
            if (_options.Operands.ShowComments && element.Operand.Comment.Length > 0) {
                StaticTextElement comment = Text(path.WithPart(LadderPathPart.OperandComment), element.Operand.Comment, TextElementType.Comment, textWidth);
                comment.X = (width - comment.Width) / 2;
                container.Children.Add(comment);
                // The comment takes the top row and pushes the operand text down by its height.
                y = comment.Height;
                width = Math.Max(width, comment.Width + 2 * LayoutService.Padding);
            }
            // The operand is centred only now, because the comment may have widened the element.
            operand.X = (width - operand.Width) / 2;
            operand.Y = y;
            container.Children.Add(operand);
            y += operand.Height;

            // The glyph's box spans the element: the painter centres the glyph in it and draws the connection line to its edges.
            var symbol = new PlainElement(path.WithPart(LadderPathPart.Self), glyph);
            // Only the glyph carries the negation, edge, set or reset mark; the texts above it do
            // not.
            SetModifier(symbol, element.Operand.Modifier);
            symbol.X = 0;
            symbol.Y = y;
            symbol.Width = width;
            symbol.Height = LayoutService.GlyphHeight;
            symbol.LeftAxis = symbol.RightAxis = LayoutService.GlyphHeight / 2;
            container.Children.Add(symbol);

            container.Width = width;
            container.Height = y + LayoutService.GlyphHeight;
            // The axis runs through the middle of the glyph: with a 13 pixel comment and a 13
            // pixel operand, the glyph spans 26 to 46 and the axis lies at 36.
            container.LeftAxis = container.RightAxis = y + LayoutService.GlyphHeight / 2;
            return container;
        }

        private LayoutElement OperandText(Operand operand, ILadderPath path, float maxWidth) {
            LayoutElement text;
            // An empty expression gets a placeholder one glyph wide and one line high, so a new
            // operand still has a box to click and type into.
            if (operand.Expression.Length == 0) {
                text = new EmptyTextPlaceholderElement(path.WithPart(LadderPathPart.Identifier));
                text.Width = LayoutService.GlyphWidth;
                text.Height = LineHeight;
            }
            else {
                // Only the measured size is used; the broken lines are discarded, because a
                // DynamicTextElement reads its text from the model each time it is shown.
                FitText(operand.Expression, maxWidth, out string[] lines, out float width, out float height);
                text = new DynamicTextElement(path);
                text.Width = width;
                text.Height = height;
            }
            text.RenderingAttributes[GraphicalElement.TextElementHorizontalAlignment] = TextElementHorizontalAlignment.Center;
            return text;
        }

        /// <summary>A variable at a block pin or at the end of a sequence: its text, the line at its middle.</summary>
        private LayoutElement LayoutVariable(OperandElement variable, ILadderPath path) {
            LayoutElement text = OperandText(variable.Operand, path, _measure != null ? _measure.AverageCharWidth * _options.Operands.MaxAvgCharsPerLine : 100f);
            var container = new ContainerElement(path);
            text.X = LayoutService.Padding;
            container.Children.Add(text);
            container.Width = text.Width + 2 * LayoutService.Padding;
            // At least one line high, so the axis at half the height lines up with a single text
            // line.
            container.Height = Math.Max(text.Height, LineHeight);
            container.LeftAxis = container.RightAxis = container.Height / 2;
            return container;
        }

        /// <summary>Branches one below the other; a closed parallel joins them again at its root.</summary>
        private LayoutElement LayoutBranches(Sequence[] branches, ILadderPath path, bool closed) {
            var leaves = new List<LayoutElement>();
            for (int i = 0; i < branches.Length; i++) {
                leaves.Add(LayoutSequence(branches[i], path.Descend(i)));
            }
            // Every branch starts at BranchGap; the widest branch decides where the root socket
            // stands.
            float width = leaves.Count == 0 ? 0 : leaves.Max(l => l.Width);
            float y = 0;
            foreach (LayoutElement leaf in leaves) {
                leaf.X = LayoutService.BranchGap;
                leaf.Y = y;
                y += leaf.Height + LayoutService.BranchGap;
            }
            // One gap too many was added after the last branch; with no branches the height is 0.
            float height = Math.Max(0, y - LayoutService.BranchGap);
            // The connection enters at the first branch's axis, so the first branch lines up with
            // the elements before it in the sequence.
            float axis = leaves.Count == 0 ? 0 : leaves[0].Y + leaves[0].LeftAxis;
            // Each offset is a branch's right axis measured from the socket's top (axis minus half
            // a glyph). Branches 20 and 46 high with axes 10 and 36 sit at Y 0 and 26, which gives
            // offsets 10 and 62.
            var root = new SocketElement(path.WithPart(LadderPathPart.ParallelSplitJunction), leaves.Select(l => l.Y + l.RightAxis - axis + LayoutService.GlyphHeight / 2).ToArray());
            root.X = LayoutService.BranchGap + width + LayoutService.BranchGap;
            root.Y = axis - LayoutService.GlyphHeight / 2;
            // A closed parallel has a socket BranchGap wide in which the branches join; an open
            // one has a socket of zero width.
            root.Width = closed ? LayoutService.BranchGap : 0;
            // The socket reaches at least down to the last branch's bottom, and is never less than
            // a glyph high.
            root.Height = Math.Max(LayoutService.GlyphHeight, height - root.Y);
            root.LeftAxis = root.RightAxis = LayoutService.GlyphHeight / 2;
            var connection = new ConnectionElement(path, leaves.ToArray(), root);
            connection.RenderingAttributes[GraphicalElement.Glyph] = closed ? Glyph.ParallelConverging : Glyph.ParallelDiverging;
            connection.Width = root.X + root.Width;
            connection.Height = Math.Max(height, root.Y + root.Height);
            connection.LeftAxis = connection.RightAxis = axis;
            return connection;
        }

        /// <summary>A block: its instance above the box, its type in the box, inputs on the left and outputs on the right, one pin a row.</summary>
        private LayoutElement LayoutBlock(Block block, ILadderPath path) {
            var container = new ContainerElement(path);
            container.RenderingAttributes[GraphicalElement.ResizeMarker] = null;
            float rowHeight = Math.Max(LineHeight, LayoutService.GlyphHeight);
            float y = 0;
            // Function blocks show their instance line even when it is empty, so a placeholder can
            // be filled in; the instance's width is not bounded.
            if (block.Instance.Expression.Length > 0 || block.CallType == CallType.FB) {
                LayoutElement instance = OperandText(block.Instance, path.Descend(0).WithPart(LadderPathPart.Instance), float.MaxValue);
                instance.Y = 0;
                container.Children.Add(instance);
                y = instance.Height;
            }
            // At least one pin row, so a block without pins still has a box.
            int rows = Math.Max(1, Math.Max(block.Inputs.Length, block.Outputs.Length));
            // The inputs' sequences to the left of the box, each on its pin's row.
            var inputs = new List<LayoutElement>();
            for (int i = 0; i < block.Inputs.Length; i++) {
                // Inputs take child indexes 1 to n, after the instance at 0, and each input's
                // sequence is the first child of its input.
                inputs.Add(LayoutSequence(block.Inputs[i].Sequence, path.Descend(1 + i).Descend(0)));
            }
            float inputWidth = inputs.Count == 0 ? 0 : inputs.Max(e => e.Width);
            StaticTextElement type = Text(path.WithPart(LadderPathPart.BlockType), block.BlockType, null);
            type.RenderingAttributes[GraphicalElement.TextElementBold] = null;
            // Inputs and outputs are joined as objects, and everything that is not an Input is
            // cast to Output; DefaultIfEmpty gives 0 when there are no pins.
            float pinText = block.Inputs.Concat<object>(block.Outputs).Select(p => p is Input input ? input.Pin.Name : ((Output)p).Pin.Name)
                .Select(name => Measure(name)).DefaultIfEmpty(0).Max();
            // Leaves room for the widest pin name on both sides. Pin names up to 21 pixels give 2
            // × 21 + 4 = 46, so with a 21 pixel type name the box is 46 + 8 = 54 pixels wide.
            float boxWidth = Math.Max(type.Width, 2 * pinText + LayoutService.Padding) + 2 * LayoutService.Padding;
            float boxX = inputWidth + LayoutService.PinWidth;
            // boxY is the top of the first pin row, below the header row that holds the type name.
            float boxY = y + LineHeight;
            var box = new ContainerElement(path.WithPart(LadderPathPart.WholeElement));
            box.RenderingAttributes[GraphicalElement.BorderEdges] = BorderEdges.Left | BorderEdges.Top | BorderEdges.Right | BorderEdges.Bottom;
            box.X = boxX;
            // The box starts directly below the instance line, and its height covers the header
            // plus every row.
            box.Y = boxY - LineHeight;
            box.Width = boxWidth;
            box.Height = LineHeight + rows * rowHeight;
            type.X = (boxWidth - type.Width) / 2;
            box.Children.Add(type);
            container.Children.Add(box);
            // The block's axis is the first pin row's middle: with a 13 pixel instance line,
            // LineHeight 13 and rows 20 high, boxY is 26 and the axis lies at 36.
            float firstAxis = boxY + rowHeight / 2;
            float bottom = box.Y + box.Height;
            for (int i = 0; i < block.Inputs.Length; i++) {
                // Row i's axis is boxY + i × rowHeight + rowHeight / 2; the pin text is centred on
                // it, in coordinates relative to the box.
                float rowAxis = boxY + i * rowHeight + rowHeight / 2;
                ILadderPath inputPath = PathOf(block.Inputs[i]) ?? path.Descend(1 + i);
                StaticTextElement pin = Text(inputPath.WithPart(LadderPathPart.ParameterName), block.Inputs[i].Pin.Name, null);
                pin.X = LayoutService.Padding;
                pin.Y = rowAxis - box.Y - pin.Height / 2;
                SetModifier(pin, block.Inputs[i].Pin.Modifier);
                box.Children.Add(pin);
                LayoutElement sequence = inputs[i];
                // Input sequences are right-aligned at inputWidth, so all of them end PinWidth to
                // the left of the box.
                sequence.X = inputWidth - sequence.Width;
                sequence.Y = rowAxis - sequence.LeftAxis;
                container.Children.Add(sequence);
                bottom = Math.Max(bottom, sequence.Y + sequence.Height);
            }
            float right = boxX + boxWidth;
            for (int i = 0; i < block.Outputs.Length; i++) {
                float rowAxis = boxY + i * rowHeight + rowHeight / 2;
                // Outputs take the child indexes after all the inputs.
                ILadderPath outputPath = PathOf(block.Outputs[i]) ?? path.Descend(1 + block.Inputs.Length + i);
                StaticTextElement pin = Text(outputPath.WithPart(LadderPathPart.ParameterName), block.Outputs[i].Pin.Name, null);
                pin.X = boxWidth - pin.Width - LayoutService.Padding;
                pin.Y = rowAxis - box.Y - pin.Height / 2;
                box.Children.Add(pin);
                if (block.Outputs[i].OutVariable != null) {
                    LayoutElement variable = LayoutVariable(block.Outputs[i].OutVariable, PathOf(block.Outputs[i].OutVariable) ?? outputPath.Descend(0));
                    // An output variable stands PinWidth to the right of the box, its axis on its
                    // pin's row.
                    variable.X = boxX + boxWidth + LayoutService.PinWidth;
                    variable.Y = rowAxis - variable.LeftAxis;
                    container.Children.Add(variable);
                    right = Math.Max(right, variable.X + variable.Width);
                    bottom = Math.Max(bottom, variable.Y + variable.Height);
                }
            }
            // Leaves a PinWidth stub to the right of the box or of the furthest output variable;
            // the widest child still wins if it reaches further.
            container.Width = Math.Max(right + LayoutService.PinWidth, container.Children.Max(c => c.X + c.Width));
            container.Height = bottom;
            container.LeftAxis = container.RightAxis = firstAxis;
            return container;
        }

        private LayoutElement LayoutGlyphWithText(ILadderPath path, Glyph glyph, string text, bool negated) {
            var container = new ContainerElement(path);
            StaticTextElement label = Text(path.WithPart(LadderPathPart.LabelName), text, null);
            var symbol = new PlainElement(path.WithPart(LadderPathPart.Self), glyph);
            if (negated) {
                symbol.RenderingAttributes[GraphicalElement.NegatedModifier] = null;
            }
            // As with a contact, the glyph's box spans the full width, and the label is centred
            // above it.
            float width = Math.Max(LayoutService.GlyphWidth, label.Width) + 2 * LayoutService.Padding;
            label.X = (width - label.Width) / 2;
            symbol.X = 0;
            symbol.Y = label.Height;
            symbol.Width = width;
            symbol.Height = LayoutService.GlyphHeight;
            symbol.LeftAxis = symbol.RightAxis = LayoutService.GlyphHeight / 2;
            container.Children.Add(label);
            container.Children.Add(symbol);
            container.Width = width;
            container.Height = label.Height + LayoutService.GlyphHeight;
            // The axis runs through the glyph's middle, below the label.
            container.LeftAxis = container.RightAxis = label.Height + LayoutService.GlyphHeight / 2;
            return container;
        }

        private LayoutElement LayoutStructuredText(StructuredTextBlock block, ILadderPath path) {
            var container = new ContainerElement(path);
            container.RenderingAttributes[GraphicalElement.BorderEdges] = BorderEdges.Left | BorderEdges.Top | BorderEdges.Right | BorderEdges.Bottom;
            container.RenderingAttributes[GraphicalElement.ResizeMarker] = null;
            // Windows line ends are turned into plain line feeds first, so no line keeps a
            // carriage return; empty code gives one empty line, one line high.
            string[] lines = block.Code.Replace("\r\n", "\n").Split('\n');
            var code = new StaticTextElement(path.WithPart(LadderPathPart.STOrFunctionBlockLayoutElement), lines);
            code.X = LayoutService.Padding;
            code.Y = LayoutService.Padding;
            // The widest line's estimated width, and never less than one glyph width.
            code.Width = Math.Max(LayoutService.GlyphWidth, lines.Select(Measure).DefaultIfEmpty(0).Max());
            code.Height = lines.Length * LineHeight;
            container.Children.Add(code);
            container.Width = code.Width + 2 * LayoutService.Padding;
            container.Height = code.Height + 2 * LayoutService.Padding;
            // The axis lies at the middle of the first code line.
            container.LeftAxis = container.RightAxis = LayoutService.Padding + LineHeight / 2;
            return container;
        }

        private StaticTextElement Text(ILadderPath path, string text, TextElementType? type, float? maxWidth = null) {
            FitText(text, maxWidth, out string[] lines, out float width, out float height);
            var element = new StaticTextElement(path, lines);
            element.Width = width;
            // Never less than one line high, even for an empty text.
            element.Height = Math.Max(height, LineHeight);
            if (type != null) {
                element.RenderingAttributes[GraphicalElement.TextElementType] = type.Value;
            }
            return element;
        }

        private void FitText(string text, float? maxWidth, out string[] lines, out float width, out float height) {
            if (_measure != null) {
                // The height is capped at MaxLineCount lines, at least one (two lines of 13 give
                // 26); no line-break rule is passed.
                _measure.FitText(text ?? string.Empty, maxWidth, LineHeight * Math.Max(1, _options.Operands.MaxLineCount), null, out lines, out width, out height);
                // The service's result is kept if it produced lines, or if there was no text to
                // fit; otherwise the text falls back to a single unbroken line.
                if (lines.Length > 0 || string.IsNullOrEmpty(text)) {
                    height = Math.Max(height, LineHeight);
                    return;
                }
            }
            // The fallback ignores maxWidth: a non-empty text stays one line as long as its
            // estimated width, and an empty text gives no lines, width 0 and one line's height.
            lines = string.IsNullOrEmpty(text) ? new string[0] : new[] { text };
            width = Measure(text);
            height = LineHeight;
        }

        /// <summary>
        /// An estimate of length times the average character width, 7 pixels without a service:
        /// "Start" gives 35.
        /// </summary>
        private float Measure(string text) => (text ?? string.Empty).Length * (_measure?.AverageCharWidth ?? 7f);

        private static void SetModifier(LayoutElement element, Modifier modifier) {
            // Only these five modifiers set a mark; any other value leaves the element without
            // one.
            switch (modifier) {
                case Modifier.Negated:
                    element.RenderingAttributes[GraphicalElement.NegatedModifier] = null;
                    break;
                case Modifier.RisingEdge:
                    element.RenderingAttributes[GraphicalElement.RisingEdgeModifier] = null;
                    break;
                case Modifier.FallingEdge:
                    element.RenderingAttributes[GraphicalElement.FallingEdgeModifier] = null;
                    break;
                case Modifier.Set:
                    element.RenderingAttributes[GraphicalElement.SetModifier] = null;
                    break;
                case Modifier.Reset:
                    element.RenderingAttributes[GraphicalElement.ResetModifier] = null;
                    break;
            }
        }

        /// <summary>In a comparison, marks the element as its side's modification lists it.</summary>
        private void SetModification(LayoutElement element, object obj) {
            if (_mods == null || obj == null) {
                return;
            }
            // Change and Replace both show as changed; any other value sets the attribute to None
            // explicitly instead of leaving it out.
            switch (_mods.GetMod(obj)) {
                case Mod.Add:
                    element.RenderingAttributes[GraphicalElement.Modification] = RenderingAttributes.Modification.Added;
                    break;
                case Mod.Delete:
                    element.RenderingAttributes[GraphicalElement.Modification] = RenderingAttributes.Modification.Deleted;
                    break;
                case Mod.Change:
                case Mod.Replace:
                    element.RenderingAttributes[GraphicalElement.Modification] = RenderingAttributes.Modification.Changed;
                    break;
                case Mod.Finish:
                    element.RenderingAttributes[GraphicalElement.Modification] = RenderingAttributes.Modification.Accepted;
                    break;
                default:
                    element.RenderingAttributes[GraphicalElement.Modification] = RenderingAttributes.Modification.None;
                    break;
            }
        }
    }
}
