/*
 * A user control that wraps an owner-drawn, drop-down-list combo box in which each entry is drawn
 * in its own font. Entries come in two kinds. Named entries come from named font descriptions
 * passed to a constructor or to Initialize. Explicit entries are appended when
 * ExplicitFontSelection is set to a font not yet listed. Both kinds share a base that builds a
 * pixel-sized Font, which the measure and draw handlers create and dispose per item. Every index
 * change of the combo box is forwarded to SelectedFontChanged subscribers. InitializeComponent
 * must run before Initialize, because it creates the combo box that Initialize fills.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
    [TypeGuid("{887ECE94-B3FC-4613-9E00-0C08A6977325}")]
    public class FontPicker : UserControl, IFontPicker2, IFontPicker
    {
        /// <summary>
        /// One format instance is shared by all pickers. The static constructor tunes it so item
        /// text is left aligned and vertically centred in the drawing rectangle.
        /// </summary>
        private static readonly System.Drawing.StringFormat STRING_FORMAT = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);

        static FontPicker()
        {
            STRING_FORMAT.Alignment = StringAlignment.Near;
            STRING_FORMAT.LineAlignment = System.Drawing.StringAlignment.Center;
        }

        private string _toolTip = string.Empty;
        /// <summary>
        /// The ToolTip setter attaches its text to the inner combo box, not to the user control, so
        /// the hint appears while hovering over the list.
        /// </summary>
        private System.Windows.Forms.ToolTip _tt = new System.Windows.Forms.ToolTip();

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox _comboBox;

        /// <summary>
        /// Creates a font picker with an empty list of available fonts; this must be initialized later on,
        /// e.g. by calling Initialize, or the fonts are added later.
        /// </summary>
        public FontPicker()
        {
            this.InitializeComponent();
            // The cast is needed because a bare null would match both Initialize overloads.
            // Passing null only clears the list and leaves nothing selected.
            this.Initialize((System.Collections.Generic.IEnumerable<IFontItem>)null);
        }
        /// <summary>
        /// Initializes the font picker with a set of pre-defined font descriptions.
        /// </summary>
        /// <param name="availableFonts">List of pre-defined fonts</param>
        public FontPicker(System.Collections.Generic.IEnumerable<INamedFontDescription> availableFonts)
        {
            this.InitializeComponent();
            this.Initialize(availableFonts);
        }

        /// <summary>
        /// Existing items are cleared first, so explicit entries added earlier are dropped too.
        /// When at least one item is added, the first one is selected, which changes the index from
        /// -1 and raises SelectedFontChanged for any subscribers.
        /// </summary>
        private void Initialize(System.Collections.Generic.IEnumerable<IFontItem> availableFonts)
        {
            _comboBox.Items.Clear();
            if (availableFonts != null)
            {
                foreach (IFontItem fit in availableFonts)
                {
                    _comboBox.Items.Add(fit);
                }
                if (_comboBox.Items.Count > 0)
                    _comboBox.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Each description is wrapped in a named item. A null argument stays null, so the private
        /// overload only clears the list.
        /// </summary>
        public void Initialize(IEnumerable<INamedFontDescription> availableFonts)
        {
            System.Collections.Generic.List<IFontItem> fits = null;
            if (availableFonts != null)
            {
                fits = new System.Collections.Generic.List<IFontItem>();
                foreach (INamedFontDescription nfd in availableFonts)
                {
                    fits.Add(new NamedFontItem(nfd));
                }
            }
            this.Initialize(fits);
        }

        public IFontDescription ExplicitFontSelection
        {
            get
            {
                // Both item kinds derive from FontItemBase, so this getter also returns the
                // description of a selected named entry, not only of an explicit one.
                FontItemBase fib = _comboBox.SelectedItem as FontItemBase;
                if (fib != null)
                {
                    return fib.FontDescription;
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    _comboBox.SelectedItem = null;
                }
                else
                {
                    foreach (IFontItem fit in _comboBox.Items)
                    {
                        ExplicitFontItem efi = fit as ExplicitFontItem;
                        // Only explicit entries are compared, using name, size and style. For
                        // example, setting Arial 12 Regular twice reuses one entry, while Arial 12
                        // Bold appends a second. A named entry with the same font is never reused
                        // here.
                        if(efi != null && efi.FontDescription.Name == value.Name && efi.FontDescription.Size == value.Size && efi.FontDescription.Style == value.Style)
                        {
                            _comboBox.SelectedItem = fit;
                            return;
                        }
                    }
                    // No match was found, so the list grows by one entry for each distinct
                    // explicit value. Such entries are removed only when Initialize clears the
                    // list.
                    ExplicitFontItem newItem = new ExplicitFontItem(value);
                    _comboBox.Items.Add(newItem);
                    _comboBox.SelectedItem = newItem;
                }

            }
        }
        public INamedFontDescription NamedFontSelection
        {
            get
            {
                // This returns null whenever an explicit entry or nothing is selected.
                NamedFontItem item = _comboBox.SelectedItem as NamedFontItem;
                if (item != null)
                {
                    return item.NamedFontDescription;
            }
                return null;
            }
            set
            {
                if (value == null)
                {
                    _comboBox.SelectedItem = null;
                }
                else
                {
                    foreach (IFontItem fit in _comboBox.Items)
                    {
                        NamedFontItem efi = fit as NamedFontItem;
                        // Named entries match on Identifier alone, so two descriptions with equal
                        // identifiers but different fonts count as the same entry.
                        if (efi != null && efi.NamedFontDescription.Identifier == value.Identifier)
                        {
                            _comboBox.SelectedItem = fit;
                            return;
                        }
                    }
                    NamedFontItem newItem = new NamedFontItem(value);
                    _comboBox.Items.Add(newItem);
                    _comboBox.SelectedItem = newItem;
                }
            }
        }
        public string ToolTip
        {
            get
            {
                return this._toolTip;
            }
            set
            {
                // The text is stored before SetToolTip is called, so the getter returns the new
                // value even if the swallowed call throws.
                try
                {
                    _toolTip = value;
                    if (_tt != null)
                    {
                        _tt.SetToolTip(_comboBox, _toolTip);
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// The measure and draw handlers use only this interface, so they work the same for both
        /// entry kinds.
        /// </summary>
        private interface IFontItem
        {
            System.Drawing.Font CreateFont();
            string Name { get; }
        }
        private abstract class FontItemBase : IFontItem
        {
            protected IFontDescription _fontDesc;
            protected FontItemBase(IFontDescription fontDesc)
            {
                Debug.Assert(fontDesc != null, "fontDesc != null");
                this._fontDesc = fontDesc;
            }
            public IFontDescription FontDescription
            {
                get{ return _fontDesc;}
            }
            public abstract string Name
            {
                get;
            }
            public System.Drawing.Font CreateFont()
            {
                // Size is read as pixels. Each call returns a new Font that the caller must
                // dispose, as both handlers do with using blocks.
                return new System.Drawing.Font(_fontDesc.Name, (float)_fontDesc.Size, _fontDesc.Style, System.Drawing.GraphicsUnit.Pixel);
            }
        }
        private class NamedFontItem : FontItemBase
        {
            public NamedFontItem(INamedFontDescription fontDesc)
                : base(fontDesc)
            {
            }
            public INamedFontDescription NamedFontDescription
            {
                // This cast always holds, because the only constructor accepts an
                // INamedFontDescription.
                get { return (INamedFontDescription)_fontDesc; }
            }
            public override string Name
            {
                get { return NamedFontDescription.LocalizedName; }
            }
        }
        private class ExplicitFontItem : FontItemBase
        {
            public ExplicitFontItem(IFontDescription fontDesc)
                : base(fontDesc)
            {
            }
            public override string Name
            {
                get
                {
                    string styleString = string.Empty;
                    if (_fontDesc.Style != FontStyle.Regular)
                    {
                        styleString = string.Format(", {0}", _fontDesc.Style);
                    }
                    // For Name "Arial" with Style Bold, the result is "Arial, <converted size>pt,
                    // Bold". Regular style adds no suffix, and combined flags such as Bold and
                    // Italic print as "Bold, Italic".
                    return string.Format("{0}, {1}pt{2}", _fontDesc.Name, Utilities.FontSizePx2Pt(_fontDesc.Size), styleString);
                }
            }
        }

        private void OnMeasureItem(object sender, MeasureItemEventArgs e)
        {
            // The height comes from measuring the font's own family name in that font, with a
            // floor of 8. A measured height of 5.6 truncates to 5 and becomes 8.
            using (Font font = ((IFontItem)_comboBox.Items[e.Index]).CreateFont())
            {
                SizeF stringSize = e.Graphics.MeasureString(font.Name, font);
                e.ItemHeight = Math.Max(8, (int)stringSize.Height);
                e.ItemWidth = (int)stringSize.Width;
            }
        }

        private void OnDrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            //Bug 59442: Ein gestrichelter Rahmen um gewählten Eintrag
            e.DrawFocusRectangle();
            // Index is -1 when there is no item to paint. In that case only the background and the
            // focus rectangle are drawn.
            if (e.Index >= 0)
            {
                IFontItem fit = (IFontItem)_comboBox.Items[e.Index];
                // White text is used on the selected highlight background and black text
                // otherwise.
                using (Brush brush = new SolidBrush((e.State & DrawItemState.Selected) != 0 ? Color.White : Color.Black))
                {
                    using (Font templateFont = fit.CreateFont())
                    {
                        Rectangle displayBounds = new Rectangle();
                        // The text rectangle starts at a fixed X of 7, and its width shrinks by
                        // the same amount so the text ends at the item's right edge.
                        displayBounds.X = 7;
                        displayBounds.Y = e.Bounds.Y;
                        displayBounds.Width = e.Bounds.Width - displayBounds.X;
                        displayBounds.Height = e.Bounds.Height;
                        Font displayFont = templateFont;
                        // The edit area of the closed box has a fixed height. The text is moved up
                        // 2 pixels and a font limited to that rectangle is used.
                        if ((e.State & DrawItemState.ComboBoxEdit) != 0)
                        {
                            displayBounds.Y -= 2;
                            displayFont = Utilities.LimitFontHeightToRectangle(fit.Name, templateFont, e.Graphics, displayBounds);
                            // If the template font's text is taller than the rectangle less 2
                            // pixels, an 11-pixel font of the same family and style replaces the
                            // limited font.
                            if (e.Graphics.MeasureString(fit.Name, templateFont).Height > (displayBounds.Height - 2))
                                displayFont = new Font(templateFont.Name, 11, templateFont.Style, GraphicsUnit.Pixel);
                        }
                        e.Graphics.DrawString(fit.Name, displayFont, brush, displayBounds, STRING_FORMAT);
                        // This is a reference comparison, so only a font created during this call
                        // is disposed here. The template font is disposed by its using block.
                        if ((object)displayFont != (object)templateFont)
                            displayFont.Dispose();
                    }
                }
            }
        }

        private PELTELOR.ElreVia.Utilities.WeakMulticastDelegate _ehSelectedFontChanged;
        public event EventHandler SelectedFontChanged
        {
            add
            {
                _ehSelectedFontChanged = WeakMulticastDelegate.CombineUnique(_ehSelectedFontChanged, value);
            }
            remove
            {
                _ehSelectedFontChanged = WeakMulticastDelegate.Remove(_ehSelectedFontChanged, value);
            }
        }
        /// <summary>
        /// Subscribers get this control as sender and empty arguments, both for user picks and for
        /// changes made by Initialize or the selection setters.
        /// </summary>
        void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ehSelectedFontChanged != null)
                _ehSelectedFontChanged.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OwnerDrawVariable makes MeasureItem run for each item so heights can differ, and
        /// DropDownList prevents typed text. Resources are applied before the handlers are wired
        /// and the control is added.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FontPicker));
            this._comboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            resources.ApplyResources(this._comboBox, "_comboBox");
            this._comboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this._comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBox.FormattingEnabled = true;
            this._comboBox.Name = "_comboBox";
            this._comboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnDrawItem);
            this._comboBox.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.OnMeasureItem);
            this._comboBox.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._comboBox);
            this.Name = "FontPicker";
            this.ResumeLayout(false);
        }

    }
}
