/*
 * A user control that shows one request message in a popup dialog and resizes itself to fit that
 * text. RequestText is the only member with behaviour: it fills the label and sets the control's
 * Width and Height, which the explicit IPopupDialogView size properties pass on to the dialog. The
 * other view and dialog members are empty or fixed.
 */
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    public partial class SimpleRequestView : UserControl, ISimpleRequestView
    {
        private readonly IToolBase _toolBase;


        public SimpleRequestView(IToolBase toolBase)
        {
            _toolBase = toolBase;
            InitializeComponent();
        }

        public IToolBase ToolBase => _toolBase;


        #region IView implementation

        public IPresenter Presenter { get; set; }

        public bool IsReadOnly { get; set; }

        public void RefreshView()
        {
        }

        #endregion

        #region IPopupDialogView implementation

        public IViewContainerPopupDialog ParentDialog { get; set; }

        /// <summary>
        /// Returning false tells the dialog that this view has nothing to reload, which matches the
        /// empty Reload.
        /// </summary>
        public bool IsReloadable => false;

        public void Reload()
        {
        }

        public void SetDefaultFocus()
        {
        }

        #endregion

        #region ISimpleRequestView

        public string RequestText
        {
            get => MessageTextLabel.Text;
            set
            {
                MessageTextLabel.Text = value;
                // The text is measured with this control's Font and a Graphics from
                // CreateGraphics, so it must run on the UI thread; the using block disposes it.
                // For example, text measuring 180 by 15 gives a size of 200 by 65, with
                // Convert.ToInt32 rounding fractional sizes to the nearest whole number.
                using (var g = CreateGraphics())
                {
                    var stringSize = g.MeasureString(value, Font);
                    Width = System.Convert.ToInt32(stringSize.Width + 20f);
                    Height = System.Convert.ToInt32(stringSize.Height + 50f);
                }
            }
        }

        #endregion

        #region IPopupDialogView

        /// <summary>
        /// These explicit implementations report the size that the RequestText setter last
        /// calculated.
        /// </summary>
        int IPopupDialogView.Width => Width;

        int IPopupDialogView.Height => Height;

        #endregion


        public void Close()
        {
        }

        public void CleanUp()
        {
        }
    }
}
