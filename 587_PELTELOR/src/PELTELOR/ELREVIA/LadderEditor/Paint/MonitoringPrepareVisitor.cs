/*
 * Walks a ladder layout tree before monitoring starts and collects two lists of paths. One holds
 * contact and coil elements; the other holds text pins labelled EN or ENO that belong to a block's
 * first input or output, or to a structured text block's EN or ENO member. Every Visit overload
 * ends in CommonVisit. At a network's root element, CommonVisit writes that network's expressions
 * into the caller's watch dictionary, and it asks the parent control's inline monitoring for watch
 * lines before recursing into children. A stack of offsets tracks absolute positions, and the two
 * array properties are read after the tree has been visited.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Layout;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;
using PELTELOR.ELREVIA.LadderEditor.Controls;

namespace PELTELOR.ELREVIA.LadderEditor.Paint
{
    /// <summary>
    /// Children are reached by calling Accept with this visitor, so traversal is depth-first in
    /// each container's enumeration order.
    /// </summary>
    internal sealed class MonitoringPrepareVisitor : ILayoutElementVisitor, IDisposable
    {
        private readonly LadderDataModel _dataModel;
        /// <summary>
        /// The top of the stack is the origin of the container being visited. It starts with the
        /// scroll position, and each push in VisitChildren is matched by a pop, so it never empties
        /// during a visit.
        /// </summary>
        private readonly Stack<PointF> _positionStack = new Stack<PointF>();
        /// <summary>
        /// Belongs to the caller and is filled in place; existing keys are overwritten, not
        /// duplicated.
        /// </summary>
        private readonly Dictionary<ILadderPath, String> _watchExpressions;
        private readonly List<ILadderPath> _contactsAndCoilPaths = new List<ILadderPath>();
        private readonly List<ILadderPath> _enEnoPaths = new List<ILadderPath>();
		private readonly LadderControl _parentControl;
		/// <summary>
		/// Fetched once in the constructor; its identification model maps paths to objects and
		/// objects to paths.
		/// </summary>
		private readonly PELTELOR.ELREVIA.LadderObjectAP.ILadderImplementationObject _impl;
		private bool _disposedValue;

        #region Properties
        /// <summary>
        /// Each read returns a new copy, so callers cannot alter the collected list.
        /// </summary>
        public ILadderPath[] MonitoringContactsAndCoilPaths
        {
            get
            {
                return _contactsAndCoilPaths.ToArray();
            }
        }

        public ILadderPath[] MonitoringENENOPaths
        {
            get
            {
                return _enEnoPaths.ToArray();
            }
        }
        #endregion

        public MonitoringPrepareVisitor(LadderDataModel dataModel, LadderControl parentControl, PointF scrollPosition, Dictionary<ILadderPath, String> watchExpressions)
        {
            _dataModel = dataModel;
            _positionStack.Push(scrollPosition);
            _watchExpressions = watchExpressions;
			_parentControl = parentControl;
			_impl = parentControl.LadderEditor.GetImplementationObject(false);
		}

        #region Visitor methods
        public void Visit(IConnectionElement element)
        {
            CommonVisit(element);
        }

        public void Visit(IContainerElement element)
        {
            CommonVisit(element);
        }

        /// <summary>
        /// Only elements with a path and a contact or coil glyph are recorded, but pathless or
        /// other elements are still traversed.
        /// </summary>
        public void Visit(IPlainElement element)
        {
            if (element.Path != null && (element.RenderingAttributes.Glyph() == Glyph.Contact ||
                element.RenderingAttributes.Glyph() == Glyph.Coil))
            {
                _contactsAndCoilPaths.Add(element.Path);
            }
            CommonVisit(element);
        }

        public void Visit(ISocketElement element)
        {
            CommonVisit(element);
        }

        public void Visit(IStaticTextElement element)
        {
            VisitTextElement(element, element.Lines);
        }

        public void Visit(IDynamicTextElement element)
        {
            // Dynamic content is evaluated against the data model and wrapped as a single line so
            // it goes through the same EN/ENO check as static text.
            var content = element.GetContent(_dataModel);
            var lines = new[] { content };
            VisitTextElement(element, lines);
        }
        #endregion

        private void VisitTextElement(ILayoutElementBase element, String[] lines)
        {
            this.CommonVisit(element);
			String enEnoText = null;
			// When the lines and path do not form an EN/ENO pin, the element gets only the common
			// visit.
			if (!Common.IsEnEnoTextPin(lines, element.Path, out enEnoText))
			{
                return;
			}
            // The path without its part identifies the pin itself, and that path's parent
            // identifies the owning block.
            ILadderPath elementPathWithoutPart = element.Path.WithoutPart();
            ILadderPath parentPath = elementPathWithoutPart.GetParent();
            var obj = _impl.IdentificationModel.GetObject(parentPath);
            // Owners that are neither Block nor StructuredTextBlock add nothing.
            if (obj is Block blockItem)
            {
                this.HandleBlock(element, enEnoText, elementPathWithoutPart, blockItem);
            }
            else if (obj is StructuredTextBlock structuredTextBlockItem)
            {
                this.HandleStructuredTextBlock(element, enEnoText, elementPathWithoutPart, structuredTextBlockItem);
            }
        }

        private void HandleBlock(ILayoutElementBase element, string enEnoText, ILadderPath elementPathWithoutPart, Block blockItem)
        {
            // EN counts only if the block has EN enabled, has at least one input, and the pin is
            // Inputs[0]; for a block with three inputs, a matching EN label on the second input is
            // not recorded.
            if (enEnoText == "EN" && blockItem.En && blockItem.Inputs.Length > 0)
            {
                var inParamterModel = blockItem.Inputs[0];
                var firstInputPath = _impl.IdentificationModel.GetPath(inParamterModel);
                if (elementPathWithoutPart.Equals(firstInputPath))
                {
                    this._enEnoPaths.Add(element.Path);
                }
            }
            else if (enEnoText == "ENO" && blockItem.Eno && blockItem.Outputs.Length > 0)
            {
                var outParamterModel = blockItem.Outputs[0];
                var firstOutputPath = _impl.IdentificationModel.GetPath(outParamterModel);
                if (elementPathWithoutPart.Equals(firstOutputPath))
                {
                    _enEnoPaths.Add(element.Path);
                }
            }
        }

        /// <summary>
        /// Structured text blocks carry dedicated En and Eno members, so there is no count check,
        /// only a path match.
        /// </summary>
        private void HandleStructuredTextBlock(ILayoutElementBase element, string enEnoText, ILadderPath elementPathWithoutPart, StructuredTextBlock structuredTextBlockItem)
        {
            if (enEnoText == "EN")
            {
                var elementPathInput = structuredTextBlockItem.En;
                var elementInputPath = _impl.IdentificationModel.GetPath(elementPathInput);
                if (elementPathWithoutPart.Equals(elementInputPath))
                {
                    _enEnoPaths.Add(element.Path);
                }
            }
            else if (enEnoText == "ENO")
            {
                var elementPathOutput = structuredTextBlockItem.Eno;
                var elementOutputPath = _impl.IdentificationModel.GetPath(elementPathOutput);
                if (elementPathWithoutPart.Equals(elementOutputPath))
                {
                    _enEnoPaths.Add(element.Path);
                }
            }
        }

        private void CommonVisit<T>(T element) where T : ILayoutElementBase
        {
            // evaluate path if root
            if (element.Path?.ElementPath.Length == 0 && element.Path?.Part == LadderPathPart.Self)
            {
                var network = _impl.IdentificationModel.GetObject(element.Path) as Network;
                if (network != null)
                {
                    // Parameters combine the editor's project handle and object guid, the ladder
                    // monitoring language model and the owner object's name.
                    var monitoringServiceParams = APEnvironment.MonitoringExpressionService.CreateMonitoringServiceParams(
                        new PELTELOR.ELREVIA.LadderObjectAP.Locus(this._parentControl.LadderEditor.ProjectHandle, this._parentControl.LadderEditor.ObjectGuid),
                        LadderObject.LanguageModel.LanguageModelParams.MonitoringLadder, 
                        this._impl.OwnerObject.MetaObject.Name);
                    var expressions = APEnvironment.MonitoringExpressionService.GetExpressions(network, this._impl.IdentificationModel, monitoringServiceParams);
                    foreach (var expression in expressions)
                    {
                        // If a key repeats, the later expression wins; a null value is stored as
                        // null.
                        this._watchExpressions[expression.Key] = expression.Value?.ToString();
                    }
                }
            }

            // Computed before the children are visited, because this rectangle's origin becomes
            // their offset.
            var elementRect = GetAbsoluteRect(element);

            if (element.RenderingAttributes.ContainsKey(GraphicalElement.OnlineWatchLine))
            {
                // The watch line receives the element's path and its owner's path; if the
                // element's path is null, both arguments are null.
                var path = element.Path?.WithoutPart()?.GetParent();
                this._parentControl.InlineMonitoring.CreateExpressionWatchLine(element.Path, path);
            }
            
            VisitChildren(element, elementRect);
        }

        private RectangleF GetAbsoluteRect(ILayoutElementBase element)
        {
            var currentScroll = _positionStack.Peek();
            // Example: with scroll (-10, -40) and a container at (5, 20), its children are offset
            // by (-5, -20), so a child at (3, 4) lands at (-2, -16).
            return new RectangleF(currentScroll.X + element.X, currentScroll.Y + element.Y,
                element.Width, element.Height);
        }

        private void VisitChildren(ILayoutElementBase element, RectangleF elementRect)
        {
            // Only elements that enumerate child elements push an offset; leaves end the recursion
            // here.
            var enumerable = element as IEnumerable<ILayoutElementBase>;
            if (enumerable != null)
            {
                _positionStack.Push(new PointF(elementRect.X, elementRect.Y));
                foreach (var item in enumerable)
                {
                    item.Accept(this);
                }
                _positionStack.Pop();
            }
        }

        #region IDisposable Support
        private void Dispose(bool disposing)
        {
            // A second call does nothing, because the flag is already set.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _positionStack.Clear();
                    _contactsAndCoilPaths.Clear();
                }
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put clean-up code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
