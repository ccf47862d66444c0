using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;

// The layout of the ladder object library: the elements a laid-out network consists of (containers, connections,
// sockets, static and dynamic texts, plain glyph elements), each with its position relative to its parent, its size
// and axes, the path of the model object it shows and its rendering attributes. Declared by no part; written from
// the ladder editor's (587) callers.
namespace PELTELOR.ELREVIA.LadderObject.Layout {
    /// <summary>Whether a line of the text may break before the position.</summary>
    public delegate bool CanBreakLineAtPositionDelegate(string text, int position);

    /// <summary>A position in the layout: x and y.</summary>
    public struct FloatPair {
        public FloatPair(float x, float y) {
            X = x;
            Y = y;
        }

        public float X { get; }

        public float Y { get; }
    }

    /// <summary>Measures text in the editor's font.</summary>
    public interface ITextMeasurementService {
        float LineHeight { get; }

        float AverageCharWidth { get; }

        /// <summary>Splits text into lines that fit maxWidth and maxHeight (null: unbounded).</summary>
        void FitText(string text, float? maxWidth, float? maxHeight, CanBreakLineAtPositionDelegate canBreakLineAtPosition,
            out string[] lines, out float width, out float height);
    }
}

namespace PELTELOR.ELREVIA.LadderObject.Layout.Elements {
    /// <summary>One element of a layout: its box relative to its parent, its path and rendering attributes.</summary>
    public interface ILayoutElementBase {
        ILadderPath Path { get; }

        IDictionary<GraphicalElement, object> RenderingAttributes { get; }

        float X { get; }

        float Y { get; }

        float Width { get; }

        float Height { get; }

        /// <summary>Where a connection enters the element from the left, from its top.</summary>
        float LeftAxis { get; }

        /// <summary>Where a connection leaves the element to the right, from its top.</summary>
        float RightAxis { get; }

        void Accept(ILayoutElementVisitor visitor);
    }

    public interface IContainerElement : ILayoutElementBase, IEnumerable<ILayoutElementBase> {
    }

    public interface ISocketElement : ILayoutElementBase {
        float[] LeftSocketOffsets { get; }
    }

    public interface IConnectionElement : ILayoutElementBase {
        ILayoutElementBase[] Leaves { get; }

        ISocketElement Root { get; }
    }

    public interface IStaticTextElement : ILayoutElementBase {
        string[] Lines { get; }
    }

    public interface IDynamicTextElement : ILayoutElementBase {
        string GetContent(LadderDataModel dataModel);
    }

    public interface IPlainElement : ILayoutElementBase {
    }

    public interface IEmptyTextPlaceholderElement : ILayoutElementBase {
    }

    public interface ILayoutElementVisitor {
        void Visit(IConnectionElement element);

        void Visit(IContainerElement element);

        void Visit(IPlainElement element);

        void Visit(ISocketElement element);

        void Visit(IStaticTextElement element);

        void Visit(IDynamicTextElement element);
    }

    public class LayoutElementEventArgs : EventArgs {
        public LayoutElementEventArgs(ILayoutElementBase element) {
            Element = element;
        }

        public ILayoutElementBase Element { get; }
    }

    public class LayoutElementCollectionEventArgs : EventArgs {
        public LayoutElementCollectionEventArgs(ILayoutElementBase[] elements) {
            Elements = elements ?? new ILayoutElementBase[0];
        }

        public ILayoutElementBase[] Elements { get; }
    }
}

namespace PELTELOR.ELREVIA.LadderObject.Layout.Options {
    /// <summary>What the layout shows: the editor sets these from its option page.</summary>
    public class LayoutOptions {
        public OperandOptions Operands { get; } = new OperandOptions();

        public NetworkOptions Network { get; } = new NetworkOptions();

        public BlockOptions BlockOption { get; } = new BlockOptions();
    }

    public class OperandOptions {
        public bool ShowAddresses { get; set; }

        public bool ShowComments { get; set; } = true;

        public bool ShowSymbolComments { get; set; }

        /// <summary>The width of an operand's text, in average characters.</summary>
        public int MaxAvgCharsPerLine { get; set; } = 16;

        public int MaxLineCount { get; set; } = 2;
    }

    public class NetworkOptions {
        public bool ShowNetworkTitle { get; set; } = true;

        public bool ShowNetworkComment { get; set; } = true;

        public bool ShowNetworkSeparators { get; set; } = true;
    }

    public class BlockOptions {
        public bool ShowIcon { get; set; }
    }
}

namespace PELTELOR.ELREVIA.LadderObject.Layout.Parameter {
    public enum NavigationDirection {
        None,
        Forward,
        Backward,
        Up,
        Down
    }

    /// <summary>Where a keyboard navigation starts and where it goes.</summary>
    public class NavigationParams {
        public ILadderPath CurrentPath { get; set; }

        public NavigationDirection NavDirection { get; set; }

        /// <summary>Whether a step that finds nothing at the path's level may go to its parent.</summary>
        public bool SwitchToParent { get; set; }

        public string EditorId { get; set; }
    }
}
