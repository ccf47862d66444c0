using System;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.SafetyValidation.Views
{
    /// <summary>
    /// A safety validation view in the tool's extended popup dialog: its content above a row of buttons, each of which
    /// commits or dismisses the dialog.
    /// </summary>
    internal abstract class SafetyView : UserControl, IPopupDialogExtendedView
    {
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };

        protected SafetyView(IToolBase toolBase, string title)
        {
            ToolBase = toolBase;
            Title = title;
            Size = new Size(520, 320);
            Controls.Add(_buttons);
        }

        public IToolBase ToolBase { get; }

        public IPresenter Presenter { get; set; }

        public bool IsReadOnly { get; set; }

        public IViewContainerPopupDialogExtended ParentDialog { get; set; }

        public string Title { get; }

        /// <summary>The tool's safety validation, which holds the device's folder.</summary>
        protected ISafetyValidation Validation => ToolBase.FrameSafetyValidationFactory.CreateSafetyValidation();

        public virtual void Initialize()
        {
        }

        public void OnShow()
        {
        }

        public virtual void OnClose()
        {
        }

        public void RefreshView()
        {
        }

        public void CleanUp()
        {
        }

        /// <summary>A text that fills the view above the buttons.</summary>
        protected Label AddText(string text)
        {
            var label = new Label { Text = text, Dock = DockStyle.Fill, Padding = new Padding(8) };
            Controls.Add(label);
            label.BringToFront();
            return label;
        }

        /// <summary>A button that runs its action and then commits the dialog; an action that fails keeps it open.</summary>
        protected Button AddCommitButton(string text, Action action = null)
        {
            return AddButton(text, () =>
            {
                try
                {
                    action?.Invoke();
                }
                catch (Exception exception)
                {
                    Validation.ShowError(exception.Message);
                    return;
                }
                ParentDialog?.Commit();
            });
        }

        protected Button AddDismissButton(string text)
        {
            return AddButton(text, () => ParentDialog?.Dismiss());
        }

        private Button AddButton(string text, Action action)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (sender, e) => action();
            _buttons.Controls.Add(button);
            return button;
        }
    }
}
