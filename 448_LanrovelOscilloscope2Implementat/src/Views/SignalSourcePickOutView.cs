/*
 * A WinForms user control that lets the user pick one signal source from a drop-down list and
 * shows an info text in a label. Assigning SignalSources rebuilds the combo box as a blank first
 * entry followed by one wrapper item per source. SelectedSignalSource reads the chosen wrapper
 * back and yields null for the blank entry or no selection. Most view-contract members are empty
 * or return fixed values, so the control holds no state beyond the source list and the label text.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    public partial class SignalSourcePickOutView : UserControl, ISignalSourcePickOutView
    {
        #region Private fields

        private IEnumerable<ISignalSource> _signalSources;

        #endregion

        #region Constructor

        public SignalSourcePickOutView(IToolBase toolBase)
        {
            ToolBase = toolBase;
            InitializeComponent();
        }

        #endregion

        #region ISignalSourcePickOutView
        public IToolBase ToolBase { get; private set; }
        public Lanrovel.Engineering.Oscilloscope.Contracts.Presenter.IPresenter Presenter { get; set; }
        public bool IsReadOnly { get; set; }
        public void RefreshView()
        {
        }

        public IViewContainerPopupDialog ParentDialog { get; set; }
        
        /// <summary>
        /// Returning false fits Reload below, which does nothing.
        /// </summary>
        public bool IsReloadable => false;
        
        public void Reload()
        {
        }

        public void SetDefaultFocus()
        {
        }

        public void Close()
        {
        }
        #endregion

        public IEnumerable<ISignalSource> SignalSources
        {
            get
            {
                return _signalSources;
            }
            set
            {
                _signalSources = value;
                // Clearing first keeps repeated assignments from piling up entries.
                SignalSourcesComboBox.Items.Clear();
                // This entry is a plain string, not a SignalSourceItem, so choosing it makes
                // SelectedSignalSource return null.
                SignalSourcesComboBox.Items.Add(string.Empty);
                // A null value throws here, after the list has already been reduced to the blank
                // entry.
                foreach (ISignalSource signalSource in _signalSources)
                {
                    SignalSourcesComboBox.Items.Add(new SignalSourceItem(signalSource));
                }
            }
        }

        public ISignalSource SelectedSignalSource
        {
            get
            {
                // The as-cast gives null both when nothing is selected and when the blank string
                // entry is selected.
                SignalSourceItem item = (SignalSourcesComboBox.SelectedItem as SignalSourceItem);
                if (item == null)
                {
                    return null;
                }
                return item.SignalSource;
            }
            // Because the value is ignored, only the user can change the selection.
            set
            {
                // Nothing to do here
            }
        }

        public string InfoText
        {
            get
            {
                return InfoTextLabel.Text;
            }
            set
            {
                InfoTextLabel.Text = value;
            }
        }
        #region Private

        /// <summary>
        /// The combo box displays this wrapper's Name through ToString while keeping the source
        /// object for retrieval.
        /// </summary>
        private class SignalSourceItem
        {
            #region Private fields

            private readonly ISignalSource _signalSource;
            #endregion

            #region Constructor

            public SignalSourceItem(ISignalSource signalSource)
            {
                _signalSource = signalSource;
            }

            #endregion

            public override string ToString()
            {
                // A null source shows as an empty entry instead of throwing.
                if (_signalSource == null)
                {
                    return string.Empty;
                }
                return _signalSource.Name;
            }

            public ISignalSource SignalSource
            {
                get { return _signalSource; }
            }
        }
        #endregion

        /// <summary>
        /// These explicit implementations report the control's current size to the popup dialog
        /// contract.
        /// </summary>
        int IPopupDialogView.Width => Width;

        int IPopupDialogView.Height => Height;

        public void CleanUp()
        {
        }

        /// <summary>
        /// Designer-created components are released only on explicit disposal, before deferring to
        /// the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
