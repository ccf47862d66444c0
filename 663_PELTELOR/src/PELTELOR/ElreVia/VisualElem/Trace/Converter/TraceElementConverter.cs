/*
 * Provides the shared walk that finds trace visual elements in a visualization and swaps each one
 * for a converted element in a single undoable action. ReplaceElements passes every top-level
 * element to CollectElements. CollectElements recurses into the nested elements of IVisualElem5
 * containers and, for each element named "Trace" whose type matches the subclass's
 * TypeNameToReplace, asks the subclass's ReplaceElement for a replacement. A replacement takes
 * over the old element's identification, id and owning visualization, and old and new elements are
 * added to the two lists in the same order. The position and cursor helpers read members of the
 * old element on behalf of the subclasses.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.ElementCreation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.Trace.Converter
{
    /// <summary>
    /// Position and cursor flag read from the old element, shared by both converters' configuration
    /// classes.
    /// </summary>
    internal class ElementConfigurationTraceCommon
    {
        private Rectangle _position;
        private bool _bShowCursor;

        internal ElementConfigurationTraceCommon(Rectangle position, bool bShowCursor)
        {
            _position = position;
            _bShowCursor = bShowCursor;
        }

        internal Rectangle Position
        {
            get { return _position; }
        }

        internal bool ShowCursor
        {
            get { return _bShowCursor; }
        }
    }

    public abstract class TraceElementConverter
    {
        /// <summary>
        /// Member name under which a trace reference is kept across conversions; one converter
        /// writes it and the other reads it back.
        /// </summary>
        protected static readonly string TRACE_OBJECT_MEMBER = "Trace_up_to_3.5SP1";

        protected abstract string TypeNameToReplace { get; }

        #region Public Interface
        protected abstract IVisualElem ReplaceElement(IMetaObject moVisu, IVisualElem visualElem);

        public IUndoableAction ReplaceElements(IMetaObject moVisu, IVisualElemList visualElemList)
        {
            IElementReplacementAction action = null;
            List<IVisualElem> lstElemToDelete = new List<IVisualElem>();
            List<IVisualElem> lstElemToInsert = new List<IVisualElem>();
            foreach (IVisualElem visualElem in visualElemList)
            {
                CollectElements(moVisu, visualElem, lstElemToDelete, lstElemToInsert);
            }
            // When no element was replaced, no action is created and null is returned.
            if (0 < lstElemToInsert.Count)
            {
                action = APEnvironment.CreateElementReplacementAction();
                action.Initialize(moVisu, lstElemToDelete, lstElemToInsert);
            }
            return action;
        }
        #endregion


        #region Helper
        protected Rectangle GetPosition(IVisualElem visualElem)
        {
            short iX = GetVisualElemMemberIntValue(visualElem, "m_StaticPosition.iX", 0);
            short iY = GetVisualElemMemberIntValue(visualElem, "m_StaticPosition.iY", 0);
            short iWidth = GetVisualElemMemberIntValue(visualElem, "m_StaticPosition.iWidth", 0);
            short iHeight = GetVisualElemMemberIntValue(visualElem, "m_StaticPosition.iHeight", 0);
            Rectangle position = Rectangle.Empty;
            // If all four members are zero or absent, the result is Rectangle.Empty; any non-zero
            // value keeps all four, so X=10 with the rest zero gives a rectangle of 10,0,0,0.
            if (0 != iX || 0 != iY || 0 != iWidth || 0 != iHeight)
            {
                position = new Rectangle(iX, iY, iWidth, iHeight);
            }
            return position;
        }

        protected bool IsShowCursor(IVisualElem visualElem)
        {
            bool bShowCursor = false;
            IVisualElemMember showCursorMember = visualElem.GetVisualElemMember("ShowCursor");
            if (null != showCursorMember && null != showCursorMember.Value)
            {
                // A missing member or a null value counts as false; otherwise Convert.ToBoolean
                // decides.
                bShowCursor = Convert.ToBoolean(showCursorMember.Value);
            }
            return bShowCursor;
        }

        private void CollectElements(IMetaObject moVisu, IVisualElem visualElem, List<IVisualElem> lstElemToDelete, List<IVisualElem> lstElemToInsert)
        {
            IVisualElem[] nestedElements = null;
            // A trace element is not searched for nested elements, and if ReplaceElement returns
            // null it is left unchanged.
            if (IsTraceElement(visualElem))
            {
                IVisualElem newVisualElem = ReplaceElement(moVisu, visualElem);
                if (null != newVisualElem)
                {
                    newVisualElem.Identification = visualElem.Identification;
                    if (newVisualElem is IVisualElem6 && visualElem is IVisualElem6)
                    {
                        (newVisualElem as IVisualElem6).Id = (visualElem as IVisualElem6).Id;
                    }
                    newVisualElem.OwningObjectGuid = moVisu.ObjectGuid;
                    lstElemToDelete.Add(visualElem);
                    lstElemToInsert.Add(newVisualElem);
                }
            }
            else if (HasNestedElement(visualElem, out nestedElements))
            {
                for (int i = 0; i < nestedElements.Length; ++i)
                {
                    CollectElements(moVisu, nestedElements[i], lstElemToDelete, lstElemToInsert);
                }
            }
        }

        protected bool IsTraceElement(IVisualElem visualElem)
        {
            return ("Trace".Equals(visualElem.ElementName) && TypeNameToReplace.Equals(visualElem.TypeName));
        }

        private bool HasNestedElement(IVisualElem visualElem, out IVisualElem[] nestedElements)
        {
            nestedElements = null;
            IVisualElem5 visualElem5 = visualElem as IVisualElem5;
            if (null != visualElem5)
            {
                nestedElements = visualElem5.NestedElements;
            }
            return null != nestedElements;
        }

        private short GetVisualElemMemberIntValue(IVisualElem visualElem, string stMember, short sDefaultValue)
        {
            short value = sDefaultValue;
            IVisualElemMember visualElemMemberValue = visualElem.GetVisualElemMember(stMember);
            if (null != visualElemMemberValue && null != visualElemMemberValue.Value)
            {
                // A missing member or a null value gives the default; Convert.ToInt16 throws for
                // values outside the short range.
                value = Convert.ToInt16(visualElemMemberValue.Value);
            }
            return value;
        }
        #endregion
    }
}
