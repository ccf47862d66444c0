/*
 * Hosts a gradient preview control inside _panelGradient and keeps the current GradientView. The
 * constructor builds a default black-to-white linear gradient, which is also used whenever
 * SetGradient receives null. SetGradient replaces the view and reinitializes the preview.
 * GadientEdit opens an editor dialog and, on OK, stores the dialog's gradient as the current view.
 * Panel size changes are forwarded to the preview through SetSize, and the caller supplies the
 * edit button's click handling through RegisterBtnGradientEditEvent.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CompilerInterfaces;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    public partial class GradientSetting : UserControl
    {
        #region constructor

        public GradientSetting()
            : base()
        {
            this.InitializeComponent();
            #region GradientControl initialize

            // Getting GradientControl
            _gradientControl = APEnvironment.CreateGradientControl();
            // The as-cast yields null if the created control is not a UserControl; the guard below
            // then skips initializing and hosting it.
            UserControl userControl = _gradientControl as UserControl;
            APEnvironment.DpiAdapter.AdaptControl(userControl);

            // Create a default Gradient
            ColorOrNamedColor colorStart = new ColorOrNamedColor(Color.Black);
            ColorOrNamedColor colorEnd = new ColorOrNamedColor(Color.White);
            ColorOrNamedColor colorMiddle = new ColorOrNamedColor(Color.Black);

            // Start and middle colors are black and the end color is white, with linear look; the
            // remaining numeric arguments are passed as they stand.
            _gradientViewDefault = new GradientView(
                colorStart,
                colorEnd,
                0,
                new Point(0, 0),
                GradientLookType.linear,
                0,
                0,
                colorMiddle,
                null);
            // Both fields hold the same instance, so SetGradient(null) restores exactly this
            // object.
            _gradientView = _gradientViewDefault;

            if (_gradientControl != null && userControl != null)
            {
                _gradientControl.Initialize(_gradientView);
                // The preview is sized from the panel's size as set by InitializeComponent, before
                // it is added to the panel.
                this.UpdateGradientSize();
                // Clearing first leaves the preview as the panel's only child.
                _panelGradient.Controls.Clear();
                _panelGradient.Controls.Add(userControl);
            }
            #endregion
        }
        #endregion

        #region public Member Functions

        public void SetGradient(PELTELOR.ElreVia.PropertyView.GradientView gradient)
        {
            // Null maps to the default, so after SetGradient(null) the Gradient property returns
            // _gradientViewDefault.
            _gradientView = gradient == null ? _gradientViewDefault : gradient;
            if (_gradientControl != null)
            {
                _gradientControl.Initialize(_gradientView);
                UserControl userControl = _gradientControl as UserControl;
                if (userControl != null)
                {
                    // Invalidate forces a repaint with the newly initialized gradient.
                    userControl.Invalidate();
                }
            }
        }

        public void RegisterBtnGradientEditEvent(EventHandler eventH)
        {
            // Each call adds another handler, so registering the same handler twice runs it twice
            // per click.
            this._btnGradientEdit.Click += eventH;
        }

        public DialogResult GadientEdit()
        {

            // Ignore is returned when the created dialog is not a Form, which lets callers tell
            // that no dialog was shown.
            DialogResult result = DialogResult.Ignore;
            GradientView currentGradient =  _gradientView;
            IGradientDialog2 gradientDialog = APEnvironment.CreateGradientEditorDialog();
            gradientDialog.Initialize(currentGradient, true);
            // The using block disposes the dialog after ShowDialog; gradientDialog.Gradient is
            // read inside the block, before disposal.
            using (Form settingForm = gradientDialog as Form)
            {
                if (settingForm != null)
                {
                    result = settingForm.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        // Any result other than OK leaves _gradientView unchanged. Only the field
                        // is updated here, so showing the new gradient in the preview needs a call
                        // to SetGradient.
                        _gradientView = gradientDialog.Gradient;                        
                    }
                }
            }
            return result;
            
        }

        #endregion

        #region private member functions

        private void UpdateGradientSize()
        {
            Debug.Assert(_gradientControl != null,
                 "_gradientControl != null");
            // The assert only fires in debug builds.
            _gradientControl.SetSize(_panelGradient.Size);
        }
       #endregion


        #region eventhandlers

        private void OnGradientPanelSizeChanged(object sender, EventArgs e)
        {
            this.UpdateGradientSize();
        }

        #endregion

        #region public properties

        public GradientView Gradient
        {
            // Returns the held instance itself: either the default or the last gradient set or
            // edited.
            get { return _gradientView; }

        }
        #endregion

    }
}
