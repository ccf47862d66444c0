using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;

namespace Lanrovel.Wpf.Integration
{
    /// <summary>
    /// An add-in control that shows a WPF view on an add-in's tab page: the view fills the control
    /// through an element host. The optional actions are called when the tab is shown and hidden.
    /// </summary>
    public class WpfHostAddInControl : UserControl, IAddInControl
    {
        private readonly Action onShow;
        private readonly Action onHide;

        public WpfHostAddInControl(IAddInControlDescription addInControlDescription, System.Windows.UIElement view)
            : this(addInControlDescription, view, null, null)
        {
        }

        public WpfHostAddInControl(IAddInControlDescription addInControlDescription, System.Windows.UIElement view, Action onShow)
            : this(addInControlDescription, view, onShow, null)
        {
        }

        public WpfHostAddInControl(IAddInControlDescription addInControlDescription, System.Windows.UIElement view, Action onShow, Action onHide)
        {
            this.AddInControlDescription = addInControlDescription;
            this.View = view;
            this.onShow = onShow;
            this.onHide = onHide;
            this.Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = view });
        }

        public System.Windows.UIElement View { get; private set; }

        public Control AddInControl
        {
            get { return this; }
        }

        public IAddInControlDescription AddInControlDescription { get; private set; }

        public void OnShowAddInControl()
        {
            this.onShow?.Invoke();
        }

        public void OnHideAddInControl()
        {
            this.onHide?.Invoke();
        }
    }
}
