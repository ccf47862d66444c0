/*
 * Defines the description objects that make up the parameter dialog navigation tree, plus an
 * event-args type carrying a visibility flag. ParameterDialogDescription fixes identity, display
 * name and dialog type at construction, holds a read-only list of child descriptions, and keeps
 * mutable view state (scroll offsets, expansion, panel states) that callers read and write back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Lanrovel.Engineering;
using Lanrovel.Gui.ComboTreeBox;

namespace Lanrovel.Gui.ParameterDialogs
{
    public class NavigationTreeViewVisibilityStateEventArgs : EventArgs
    {
        public bool Visible { get; set; }
    }

    public class ParameterDialogDescription : IParameterDialogDescription
    {
        public ParameterDialogDescription(
            string id,
            string displayName,
            Type parameterDialogType,
            IEnumerable<IParameterDialogDescription> subElements,
            bool isExpanded = true)
        {
            Id = id;
            DisplayName = displayName;
            ParameterDialogType = parameterDialogType;
            IsExpanded = isExpanded;

            // A null child list becomes an empty collection, so SubElements is never null for
            // descriptions built here.
            if (subElements == null)
            {
                SubElements = new ReadOnlyCollection<IParameterDialogDescription>(new List<IParameterDialogDescription>());
            }
            else
            {
                SubElements = new ReadOnlyCollection<IParameterDialogDescription>(subElements);
            }
        }

        /// <summary>
        /// A page without sub-pages, as the i900 dialog tree (351) describes most of its pages.
        /// </summary>
        public ParameterDialogDescription(string id, string displayName, Type parameterDialogType)
            : this(id, displayName, parameterDialogType, null)
        {
        }

        public string Id { get; private set; }

        public string DisplayName { get; protected set; }

        /// <summary>
        /// Always true here; subclasses can override it to report an entry as unavailable.
        /// </summary>
        public virtual bool IsAvailable => true;

        public ReadOnlyCollection<IParameterDialogDescription> SubElements { get; private set; }

        public Type ParameterDialogType { get; private set; }

        /// <summary>
        /// Internal slot for the dialog instance tied to this description; it is not part of the
        /// public interface and can only be set from within the assembly.
        /// </summary>
        internal ParameterDialogBase ParameterDialog { get; set; }

        public int HorizontalScrollPosition { get; set; }

        public int VerticalScrollPosition { get; set; }
        public ExpandablePanelStates ExpandablePanelStates { get; set; }
        public bool IsExpanded { get; set; }
    }
}
