/*
 * Draws a push button inside a property-view cell and turns activation into a call on an action
 * executer. ButtonRendererEditorBase does the painting, sizing and editing. It looks the label up
 * once from resources and measures it with a shared typographic format. Its BeginEdit builds a
 * panel holding a real Button and calls Execute at once, so opening the cell already triggers the
 * action. ButtonRendererEditor captures the edited node's TypeNodeAction and passes its Source,
 * Target and Owner to the executer. ButtonRendererEditorFactory returns one instance as both
 * renderer and editor for every guid, so that instance's captured state is shared across cells.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Abstract base class for IPropertyViewEditor2 implementations.
    /// The property view renderer implementation for special elements(serial, device, ...) has
    /// 3 possibilities/behaviours for interaction ("make the element do something").
    /// The proper solution, would be a buttun per row, but where can we put those?
    /// - single button in the property for the edit button, where its labeled according to the current active element :(
    ///   this is badly working, because as the DynamicArrayNode feature is vectorial, not hierarchical (holding a hierarchy per element),
    ///   we can only display a limited (fixed?) number of elements dynamically.
    /// - another boolean check type
    /// So this is a button with rendering
    /// </summary>
    internal abstract class ButtonRendererEditorBase : IPropertyViewRenderer, IPropertyViewEditor3
    {
        #region static fields

        /// <summary>
        /// Shared by every instance. It is built once in the static constructor and afterwards only
        /// read by DeriveExactTextWidth.
        /// </summary>
        private static StringFormat _format;

        #endregion static fields

        #region fields

        /// <summary>
        /// Holds the localized text, not the resource key passed to the constructor. It is used for
        /// drawing, measuring, the edit button and ConvertToString.
        /// </summary>
        private string _sLabel;
        private IButtonActionExecuterBase _buttonActionExecuter;

        #endregion fields

        static ButtonRendererEditorBase()
        {
            // GenericTypographic makes MeasureString return a tight text width without default
            // padding. MeasureTrailingSpaces keeps trailing blanks in the width, NoWrap keeps the
            // label on one line, and overlong text is cut with an ellipsis.
            _format = new StringFormat(StringFormat.GenericTypographic);
            _format.Alignment = StringAlignment.Near;
            _format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            _format.LineAlignment = StringAlignment.Center;
            _format.Trimming = StringTrimming.EllipsisCharacter;
        }

        protected ButtonRendererEditorBase(string sLabel, IButtonActionExecuterBase buttonActionExecuter)
        {
            // sLabel is a key into the Strings resources; the field stores the lookup result.
            _sLabel = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.VisualElem.Strings),sLabel);
            _buttonActionExecuter = buttonActionExecuter;
        }

        /// <summary>
        /// Receives the executer given to the constructor. It is called from BeginEdit, from the
        /// button's Click handler and from PerformButtonClick, so one edit session can run it more
        /// than once.
        /// </summary>
        protected abstract void Execute(IButtonActionExecuterBase executer);

        #region IPropertyViewRenderer Members

        /// <summary>
        /// Paints a normal-state button that fills the whole cell bounds, then draws the label on
        /// top of it.
        /// </summary>
        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            Rectangle r = nodeDescription.Bounds;
            Pen p = new Pen(Color.Black);
            int w = Math.Min(DeriveWidth(nodeDescription, g), nodeDescription.Bounds.Width);
            ControlPaint.DrawButton(g, r, ButtonState.Normal);
            int textWidth = DeriveExactTextWidth(nodeDescription, g);
            // Centres the measured text horizontally. For example, a 100-pixel cell and a 40-pixel
            // label move X right by (100 - 40) / 2 = 30.
            r.X += (r.Width - textWidth) / 2;
            Brush b = new SolidBrush(Color.Black);
            g.DrawString(_sLabel, nodeDescription.Font, b, r);
        }

        /// <summary>
        /// Uses the preferred width capped at the cell width, centred horizontally and inset one
        /// pixel at top and bottom. For bounds (0,0,100,20) and a 40-pixel label, w is 50 and the
        /// area is (25,1,50,18).
        /// </summary>
        public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            int w = Math.Min(DeriveWidth(nodeDescription, g), nodeDescription.Bounds.Width);
            Rectangle r = nodeDescription.Bounds;
            return new Rectangle {
                Height = r.Height - 2,
                Width = w,
                X = r.Left + (r.Width - w) / 2,
                Y = r.Top + 1
            };
        }

        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return DeriveWidth(nodeDescription, g);
        }

        public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            // Only an InputActionData value yields text, namely its InputAction's string form; any
            // other value or null gives an empty string.
            InputActionData data = nodeDescription.Value as InputActionData;
            if (data != null) {
                return data.InputAction.ToString();
            }
            return string.Empty;
        }

        #endregion

        #region IPropertyViewEditor Members

        /// <summary>
        /// Builds a panel that covers the cell and holds one Button of the same size, so the
        /// Location X works out to 0. bEditComplete is set to true and Execute runs before the
        /// panel is returned, so the action happens as soon as editing starts, without waiting for
        /// a click.
        /// </summary>
        public virtual Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Char cImmediate, ref bool bEditComplete)
        {
            // display a panel containing a button
            object value = nodeDescription.Value;       

            Panel panel = new Panel();
            panel.Bounds = nodeDescription.Bounds;
            // Focus given to the panel is passed on to its button by OnPanelGotFocus.
            panel.GotFocus += new EventHandler(OnPanelGotFocus);
            
            Button button = new Button();
            button.FlatStyle = FlatStyle.Standard;
            button.Text = _sLabel;
            button.Size = panel.Bounds.Size;
            button.Location = new Point(panel.Bounds.Width / 2 - button.Size.Width / 2, 0);
            button.Font = nodeDescription.Font;

            button.Click += new EventHandler(OnButtonClick);
            // The panel carries the node value and the button carries its panel, so handlers can
            // reach either one from the other.
            panel.Tag = value;
            button.Tag = panel;
            
            panel.Controls.Add(button);
            
            bEditComplete = true;   

            Execute(_buttonActionExecuter);
            return panel;
        }

        public virtual object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            // No edited value is read from the control; the node keeps the value it already had.
            return nodeDescription.Value;
        }

        public virtual bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            // True lets a single click start editing, and with BeginEdit's immediate Execute that
            // click runs the action.
            return true;
        }

        #endregion

        private void OnPanelGotFocus(object sender, EventArgs e)
        {
            // Relies on the button being the panel's first control, which BeginEdit ensures by
            // adding it as the only child.
            Button button = ((Panel)sender).Controls[0] as Button;
            if (button != null) {
                button.Focus();	
            }
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            Execute(_buttonActionExecuter);	
        }

        private int DeriveWidth(IPropertyViewNodeDescription nodeDescription, Graphics g)
        {
            // Adds ten pixels of total padding to the measured text. GetPreferredWidth reports
            // this width, and GetEditableArea and DrawCell cap it at the cell width.
            return DeriveExactTextWidth(nodeDescription, g) + 10;
        }

        private int DeriveExactTextWidth(IPropertyViewNodeDescription nodeDescription, Graphics g)
        {
            // A layout width of -1 puts no limit on measuring. The float width is rounded up so
            // the text never gets fewer pixels than measured; for example, 37.2 becomes 38.
            return (int)Math.Ceiling(g.MeasureString(_sLabel, nodeDescription.Font, -1, _format).Width);
        }

        #region IPropertyViewEditor2 Members

        public Control PerformButtonClick(IWin32Window owner, Control control)
        {
            // Runs the action and returns null, so no extra dialog or control is opened.
            Execute(_buttonActionExecuter);
            return null;
        }

        public bool IsTextEditable(Control control)
        {
            // The label cannot be typed into: ConvertFromString ignores any text and
            // ConvertToString returns the label.
            return false;
        }

        public String ConvertToString(Control control)
        {
            return _sLabel;
        }

        public void ConvertFromString(String stText, Control control)
        {
        }

        #endregion

        public void SetPositionOffset(long lPositionOffset, Control control)
        {
        }

        public long GetPositionOffset(Control control)
        {
            return -1;
        }
    }

    /// <summary>
    /// Button rederer editor class.
    /// Displays a button in a propperty tree
    /// </summary>
    internal abstract class ButtonRendererEditor : ButtonRendererEditorBase
    {
        /// <summary>
        /// Set from the node value each time BeginEdit runs, and null when that value is not a
        /// TypeNodeAction. Because the factory shares one instance, this field holds the action of
        /// the most recently edited cell.
        /// </summary>
        private TypeNodeAction _typeNodeAction;

        protected ButtonRendererEditor(int iWidth, string sLabel, IButtonActionExecuter buttonActionExecuter)
            : base(sLabel, buttonActionExecuter)
        {
        }

        public override Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Char cImmediate, ref bool bEditComplete)
        {
           // Captured before calling the base, because the base BeginEdit calls Execute, and
           // Execute reads this field.
           _typeNodeAction = nodeDescription.Value as TypeNodeAction;
           return base.BeginEdit(nodeDescription, nColumnIndex, cImmediate, ref bEditComplete);
        }

        public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            // Returns the captured action, so the node gets back the same object (or null) that it
            // held when editing began.
            return _typeNodeAction;
        }

        protected override void Execute(IButtonActionExecuterBase executer)
        {
            // Does nothing when the executer is not an IButtonActionExecuter or no TypeNodeAction
            // has been captured, for example when PerformButtonClick comes before any BeginEdit.
            IButtonActionExecuter buttonActionExecuter = executer as IButtonActionExecuter;
            if (buttonActionExecuter != null && _typeNodeAction != null) {
                buttonActionExecuter.Execute(_typeNodeAction.Source, _typeNodeAction.Target, _typeNodeAction.Owner);
            }
        }
    }

    internal abstract class ButtonRendererEditorFactory : IPropertyViewRendererFactory, IPropertyViewEditorFactory
    {
        /// <summary>
        /// The single renderer-editor given by the subclass; both factory methods return it for
        /// every guid.
        /// </summary>
        private ButtonRendererEditor _rendererEditor;

        protected ButtonRendererEditorFactory(ButtonRendererEditor buttonRendererEditor)
        {
            _rendererEditor = buttonRendererEditor;
        }

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _rendererEditor;
        }

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _rendererEditor;
        }
    }
}
