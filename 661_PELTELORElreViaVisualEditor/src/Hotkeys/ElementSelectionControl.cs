/*
 * Shows a drop-down list of visual elements and lets the user pick one. Each element is shown as
 * its instance name and id. The constructor can preselect an element by id. A change of selection
 * is reported through SelectedElementChanged, which carries the chosen element. SelectedElementId
 * gives the current choice, or -1 when nothing is picked.
 */
using PELTELOR.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys {
    public partial class ElementSelectionControl : UserControl {
        public event ElementSelectionChangedEventHandler SelectedElementChanged;

        /// <summary>
        /// Gives the combo box its display text through ToString. For example, instance "Button1"
        /// with id 7 appears as "Button1, #7".
        /// </summary>
        private class VisualElementItem {
            private IVisualElem6 _elem;

            public VisualElementItem(IVisualElem6 elem) {
                if (elem == null) {
                    throw new ArgumentNullException("elem");
                }

                _elem = elem;
            }

            public int ElementId {
                get { return _elem.Id; }
            }

            public IVisualElem VisualElem {
                get { return _elem; }
            }

            public override string ToString()
            {
                return string.Format("{0}, #{1}", _elem.InstanceName, _elem.Id);
            }
        }

        /// <summary>
        /// Only elements that implement IVisualElem6 are listed; others are skipped without notice.
        /// An idSelected of -1 turns off preselection. If several listed elements share the id, the
        /// last one wins.
        /// </summary>
        public ElementSelectionControl(ICollection<IVisualElem> availableElements, int idSelected) {
            if (availableElements == null) {
                throw new ArgumentNullException("availableElements");
            }

            InitializeComponent();

            VisualElementItem selected = null;

            foreach (var elem in availableElements) {
                IVisualElem6 elem6 = elem as IVisualElem6;
                if (elem6 != null) {
                    var item = new VisualElementItem(elem6);
                    if (idSelected != -1 && item.ElementId == idSelected) {
                        selected = item;
                    }
                    _cbElement.Items.Add(item);
                }
            }

            // Nobody can subscribe to SelectedElementChanged before the constructor returns, so
            // this preselection raises no event to listeners.
            if (selected != null) {
                _cbElement.SelectedItem = selected;
            }
        }

        /// <summary>
        /// Returns -1 when nothing is selected, the same value the constructor treats as no
        /// preselection.
        /// </summary>
        public int SelectedElementId {
            get {
                if (_cbElement.SelectedItem != null) {
                    return ((VisualElementItem)_cbElement.SelectedItem).ElementId;
                }

                return -1;
            }
        }

        /// <summary>
        /// Leaves the list empty, so SelectedElementId stays -1.
        /// </summary>
        public ElementSelectionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The event is raised only when there are subscribers and the new selection is not null.
        /// </summary>
        private void _cbElement_SelectedIndexChanged(object sender, EventArgs e) {
            if (SelectedElementChanged != null) {
                var selected = (VisualElementItem)((ComboBox)sender).SelectedItem;

                if (selected != null) {
                    SelectedElementChanged(this, new ElementSelectionChangedEventArgs(selected.VisualElem));
                }
            }
        }
    }

    public class ElementSelectionChangedEventArgs : EventArgs {
        public ElementSelectionChangedEventArgs(IVisualElem elem) {
            this.Elem = elem;
        }

        public IVisualElem Elem {
            get;
        }
    }
}
