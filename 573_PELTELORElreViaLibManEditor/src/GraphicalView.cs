/*
 * Previews a signature as a box with pins. Initialize stores the signature, looks up the object's
 * IGraphicalPreviewProvider and builds the painter. It must run before the handle is created and
 * before painting, because both use what it sets. When the object supplies a preview provider, the
 * inner panel just follows the control's size. Otherwise the panel is sized once, when the handle
 * is created, from the measured texts of the ordered visible pins and the signature name. Painting
 * the panel is left to GraphicalViewPainter.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	public partial class GraphicalView : System.Windows.Forms.UserControl
	{
        private ISignature _signature;
        private Guid _appGuid;
        private IGraphicalPreviewProvider _provider;
        private GraphicalViewPainter _graphicalViewPainter;

        public GraphicalView()
        {
            InitializeComponent();
        }

        public void Initialize(ISignature signature, int nProjectHandle, Guid objectGuid, Guid appGuid)
        {
            this._signature = signature;
            this._appGuid = appGuid;

            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            if (metaObject != null)
            {
                // Stays null when the object cannot be read or is not a preview provider; that
                // selects the measured layout below.
                _provider = metaObject.Object as IGraphicalPreviewProvider;
            }
            _graphicalViewPainter = new GraphicalViewPainter(signature, nProjectHandle, objectGuid, appGuid);
        }


        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // With a provider, the panel matches the control's size, and OnSizeChanged keeps it
            // matched.
            if (_provider != null)
            {
                _panel.Size = Size;
                return;
            }

            // size calculation: try to beautify and be compact
            using (Graphics gr = CreateGraphics())
            {
                using (Font boldFont = new Font(Font, FontStyle.Bold))
                {
                    int pinWidthLeft = 0;
                    int pinWidthRight = 0;
                    int pinHeight = 0;

                    IList<VariableInfo> vars;
                    IList<VariableInfo> allInputs, allOutputs, allInout;
                    Common.GetAllVariables(APEnvironment.LMServiceProvider.PreCompileService.GetPrecompileSetOfSignature(_signature), _signature, _appGuid, out allInputs, out allOutputs, out allInout, out vars);

                    // Pins are ordered first and hidden ones are removed afterwards, so the counts
                    // below cover only visible pins.
                    vars = GraphicalLanguagePinOrdering.OrderVariables(_signature, vars).ToList();

                    GraphicalViewHelper.RemoveHiddenVariables(vars, _signature);

                    IList<VariableInfo> inputs = vars.Where(v => v.Variable.GetFlag(VarFlag.Input)).ToList();
                    IList<VariableInfo> inOuts = vars.Where(v => v.Variable.GetFlag(VarFlag.InOut)).ToList();
                    IList<VariableInfo> outputs = vars.Where(v => v.Variable.GetFlag(VarFlag.Output)).ToList();

                    foreach (VariableInfo vi in inputs)
                    {
                        string usedName;
                        string usedValue = string.Empty;
                        GraphicalViewHelper.GetVariableName(vi, out usedName, out usedValue);

                        // Input pin text also carries the value returned by GetVariableName, so it
                        // can be wider than the in-out and output texts.
                        string txt = string.Format("{0}: {1}{2}", usedName, vi.DisplayType, usedValue);
                        SizeF size = gr.MeasureString(txt, Font);
                        pinWidthLeft = Math.Max(pinWidthLeft, (int)size.Width);
                        pinHeight = Math.Max(pinHeight, (int)size.Height);
                    }
                    foreach (VariableInfo vi in inOuts)
                    {
                        string txt = string.Format("{0}: {1}", vi.Variable.OrgName, vi.DisplayType);
                        SizeF size = gr.MeasureString(txt, Font);
                        // extra space for the in/out connection line
                        pinWidthLeft = Math.Max(pinWidthLeft, (int)size.Width + 16);
                        pinHeight = Math.Max(pinHeight, (int)size.Height);
                    }
                    foreach (VariableInfo vi in outputs)
                    {
                        string txt = string.Format("{0}: {1}", vi.Variable.OrgName, vi.DisplayType);
                        SizeF size = gr.MeasureString(txt, Font);
                        pinWidthRight = Math.Max(pinWidthRight, (int)size.Width);
                        pinHeight = Math.Max(pinHeight, (int)size.Height);
                    }

                    int signatureNameWidth = (int)gr.MeasureString(_signature.OrgName, boldFont).Width;

                    int minBoxWidth = 36;
                    int minBoxHeight = 36;
                    // Example: a widest left pin of 80, a right pin of 60 and a bold name of 100
                    // give boxWidth = max(100, 2 * 80 + 36) = 196. With a pin height of 13, three
                    // left pins and two outputs, boxHeight = max(36, 39) + 13 = 52, and the panel
                    // becomes 228 by 84. Both sides use the wider pin column, so the box stays
                    // symmetric.
                    int boxWidth = Math.Max(signatureNameWidth, 2 * Math.Max(pinWidthLeft, pinWidthRight) + minBoxWidth);
                    int boxHeight = Math.Max(minBoxHeight, Math.Max(inputs.Count + inOuts.Count, outputs.Count) * pinHeight) + pinHeight;
                    _panel.Size = new Size(boxWidth + 32, boxHeight + 32);
                }
            }
        }


		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


        /// <summary>
        /// Only the provider layout follows resizing; the measured panel keeps the size it was
        /// given when the handle was created.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (_provider != null)
            {
                _panel.Size = Size;
                _panel.Invalidate();
            }
        }

        /// <summary>
        /// Relies on Initialize having created the painter.
        /// </summary>
        private void OnPanelPaint(object sender, PaintEventArgs e)
        {
            _graphicalViewPainter.Paint(this, e);
        }
	}
}
