/*
 * Supplies a visualization's hotkey configuration and its elements to the hotkey code.
 * GetHotkeysConfiguration reads the hotkeys straight from the object. GetElementById and
 * GetAllElements each build a new flat element wrapper over the object's element list and walk it.
 * ElementProvider returns this same instance, so one object serves both interfaces. No state is
 * kept between calls.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    // Moved unchanged from VisualEditor.cs (out for now with the editor view): the compound editor hands it to the
    // hotkeys editor, the visualization comparison to the hotkeys' comparison.
    /// <summary>
    /// Object property editor for editing hotkey configurations.
    /// </summary>
    class VisualObjectHotkeyConfigurationProvider : IHotkeysConfigurationProvider, IVisualElementForHotkeysProvider
    {
        #region IHotkeysConfigurationProvider Members

        public IHotkeysConfiguration GetHotkeysConfiguration(IObject obj)
        {
            // An object that is null or not an IVisualObject4 throws ArgumentException instead of
            // giving null hotkeys.
            var visObj = obj as IVisualObject4;
            if (!(obj is IVisualObject4))
                throw new ArgumentException("Wrong object type in VisualObjectHotkeyConfigurationProvider");
            return visObj.Hotkeys;
        }

        #endregion

        #region IVisualElementHotkeysProvider Member

        public IVisualElementForHotkeysProvider ElementProvider
        {
            get { return this; }
        }
        /// <summary>
        /// Linear search: returns the first element the wrapper yields whose Id matches. Elements
        /// that are not IVisualElem6 have no Id here and are passed over. Gives null when nothing
        /// matches.
        /// </summary>
        public IVisualElem GetElementById(IObject obj, int nElementId)
        {
            var visualObject = obj as IVisualObject;
            if (visualObject == null)
                throw new ArgumentException("Wrong object type in VisualObjectHotkeyConfigurationProvider");
            // The wrapper must be initialized with the element list before it is enumerated.
            var flatVisualElementWrapper = APEnvironment.CreateFlatVisualElementWrapper();
            flatVisualElementWrapper.Initialize(visualObject.VisualElemList);
            foreach (IVisualElem visualElem in flatVisualElementWrapper)
            {
                if (visualElem is IVisualElem6 && ((IVisualElem6)visualElem).Id == nElementId)
                    return visualElem;
            }
            return null;
        }
        /// <summary>
        /// Copies every element the wrapper yields, in its order, into a new list on each call.
        /// </summary>
        public ICollection<IVisualElem> GetAllElements(IObject obj)
        {
            var visualObject = obj as IVisualObject;
            if (visualObject == null)
                throw new ArgumentException("Wrong object type in VisualObjectHotkeyConfigurationProvider");
            var flatVisualElementWrapper = APEnvironment.CreateFlatVisualElementWrapper();
            flatVisualElementWrapper.Initialize(visualObject.VisualElemList);
            var allVisualElements = new List<IVisualElem>();
            foreach (IVisualElem visualElem in flatVisualElementWrapper)
            {
                allVisualElements.Add(visualElem);
            }
            return allVisualElements;
        }
        #endregion
    }
}
