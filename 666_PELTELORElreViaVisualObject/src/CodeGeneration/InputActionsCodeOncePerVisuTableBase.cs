// InputActionsCodeOncePerVisuTableBase.cs

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Inserts the code an input action type needs once per visualization
    /// </summary>
    internal abstract class InputActionsCodeOncePerVisuTableBase
    {
        /// <summary>
        /// Acts as a set of action types already handled; the values are always null. Keys are
        /// exact runtime types, so a derived action class is tracked apart from its base class.
        /// </summary>
        private Dictionary<Type, object> _dictActionTypes = new Dictionary<Type, object>();

        protected InputActionsCodeOncePerVisuTableBase()
        {
        }

        /// <summary>
        /// Receives each ST snippet; the subclass decides where it goes.
        /// </summary>
        protected abstract void AddCodeSnippet(string snippet);

        /// <summary>
        /// The type is recorded before the interface check, so a type without
        /// once-per-visualization code is also skipped quickly next time. Each type's snippet is
        /// added at most once per table instance, and a null action throws ArgumentNullException.
        /// </summary>
        public void InsertCodeIfNeeded(IInputAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            if (_dictActionTypes.ContainsKey(action.GetType()))
            {
                return;
            }
            _dictActionTypes.Add(action.GetType(), null);

            IInputActionHasCodeOncePerVisualization actionWithCode = action as IInputActionHasCodeOncePerVisualization;
            if (actionWithCode != null)
            {
                AddCodeSnippet(actionWithCode.GenerateSTCodeOncePerVisu());
            }
        }
    }
}
