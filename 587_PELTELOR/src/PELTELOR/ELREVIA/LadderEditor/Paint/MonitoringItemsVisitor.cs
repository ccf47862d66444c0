/*
 * Walks a ladder layout element tree and asks the parent control's inline monitoring to create
 * watch boxes. The visitor tracks each element's absolute position with a stack of origins that
 * starts at the scroll position. Text elements of the Values kind get an operand watch box, or an
 * expression watch box if no operand box is made. Any element whose path is in the EN/ENO list
 * also gets an expression watch box. Children are then visited through Accept, with the parent's
 * corner pushed as their origin.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ELREVIA.LadderEditor.Controls;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Layout;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;
#endregion

namespace PELTELOR.ELREVIA.LadderEditor.Paint
{
    internal sealed class MonitoringItemsVisitor : ILayoutElementVisitor, IDisposable
    {
        /// <summary>
        /// The top entry is the absolute origin that the current element's X and Y are relative to.
        /// The bottom entry is the scroll position pushed by the constructor.
        /// </summary>
        private readonly Stack<PointF> _positionStack = new Stack<PointF>();
        private readonly LadderControl _parentControl;
        private readonly ILadderPath[] _contactsAndCoilPaths;
        private readonly ILadderPath[] _enEnoPaths;
        private bool _disposedValue;

        public MonitoringItemsVisitor(PointF scrollPosition, LadderControl parentControl, ILadderPath[] contactsAndCoilPaths,
            ILadderPath[] enEnoPaths)
        {
            _positionStack.Push(scrollPosition);

            _parentControl = parentControl;
            _contactsAndCoilPaths = contactsAndCoilPaths;
            _enEnoPaths = enEnoPaths;
        }

        public void Visit(IConnectionElement element)
        {
            CommonVisit(element);
        }

        public void Visit(IContainerElement element)
        {
            CommonVisit(element);
        }

        public void Visit(IPlainElement element)
        {
            CommonVisit(element);
        }

        public void Visit(ISocketElement element)
        {
            CommonVisit(element);
        }

        public void Visit(IStaticTextElement element)
        {
            VisitTextElement(element);
        }

        public void Visit(IDynamicTextElement element)
        {
            VisitTextElement(element);
        }

        private void VisitTextElement(ILayoutElementBase element)
        {
            CommonVisit(element);

            // Only Values text elements get watch boxes here; other text elements are only
            // traversed.
            if (element.RenderingAttributes.TextElementType() != TextElementType.Values) return;

            ILadderPath parentContactOrCoilPath = null;
            ILadderPath elementPath = element.Path;
            ILadderPath elementParentPath = elementPath.WithoutPart().GetParent();
            // The parent path is passed to the operand box only when it is a known contact or coil
            // path; otherwise null is passed.
            if (_contactsAndCoilPaths.Contains(elementParentPath))
            {
                parentContactOrCoilPath = elementParentPath;
            }

            // A null result means the element is not an operand, so the code falls back to an
            // expression box tied to the parent path.
            if (_parentControl.InlineMonitoring.CreateOperandWatchBox(elementPath, parentContactOrCoilPath) != null) return;

            // text element is not an operand -> create expression
            _parentControl.InlineMonitoring.CreateExpressionWatchBox(elementPath, elementParentPath);
        }

        private void CommonVisit<T>(T element) where T : ILayoutElementBase
        {
            RectangleF elementRect = GetAbsoluteRect(element);

            // create monitoring item for enable and eno
            if (_enEnoPaths.Contains(element.Path))
            {
                // This runs for every element kind, text included, and before its children are
                // visited.
                _parentControl.InlineMonitoring.CreateExpressionWatchBox(element.Path, null);
            }

            // visit children
            VisitChildren(element, elementRect);
        }

        private RectangleF GetAbsoluteRect(ILayoutElementBase element)
        {
            PointF scrollPos = _positionStack.Peek();
            // With a scroll origin of (10,20) and an element at X=5, Y=3, the rectangle starts at
            // (15,23).
            RectangleF rect = new RectangleF(scrollPos.X + element.X, scrollPos.Y + element.Y,
                element.Width, element.Height);
            return rect;
        }

        private void VisitChildren(ILayoutElementBase element, RectangleF elementRect)
        {
            // Elements that do not enumerate children end the recursion here.
            IEnumerable<ILayoutElementBase> children = element as IEnumerable<ILayoutElementBase>;
            if (children != null)
            {
                // Children are positioned relative to this element's absolute corner. The Pop
                // restores the previous origin for the following siblings.
                _positionStack.Push(new PointF(elementRect.X, elementRect.Y));
                foreach (ILayoutElementBase child in children)
                {
                    child.Accept(this);
                }
                _positionStack.Pop();
            }
        }

        #region IDisposable

        private void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing.
            if (_disposedValue) return;
            if (disposing)
            {
                _positionStack.Clear();
            }
            _disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
