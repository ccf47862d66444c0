// Stand-in for the IDE platform's control library pieces that the property view (633) uses and no
// part holds (the platform host is not rebuilt): the UI-automation provider bases of the platform's
// controls and the alpha (opacity) slider control. Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Common
{
    /// <summary>A UI-automation element with fixed properties set by the subclass and patterns it answers.</summary>
    public abstract class AbstractSimpleProvider : IRawElementProviderSimple
    {
        private readonly Dictionary<int, object> _staticProperties = new Dictionary<int, object>();

        /// <summary>Sets a property that does not change over the element's life.</summary>
        protected void AddStaticProperty(int propertyId, object value)
        {
            _staticProperties[propertyId] = value;
        }

        public virtual object GetPatternProvider(int patternId)
        {
            return null;
        }

        public virtual object GetPropertyValue(int propertyId)
        {
            if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
                return GetName();
            object value;
            return _staticProperties.TryGetValue(propertyId, out value) ? value : null;
        }

        /// <summary>The element's name; none by default.</summary>
        protected virtual string GetName()
        {
            return null;
        }

        /// <summary>The window that hosts the element; none for elements inside a control.</summary>
        protected virtual IntPtr GetWindowHandle()
        {
            return IntPtr.Zero;
        }

        public virtual IRawElementProviderSimple HostRawElementProvider
        {
            get
            {
                IntPtr hwnd = GetWindowHandle();
                return hwnd == IntPtr.Zero ? null : AutomationInteropProvider.HostProviderFromHandle(hwnd);
            }
        }

        public virtual ProviderOptions ProviderOptions
        {
            get { return ProviderOptions.ServerSideProvider; }
        }
    }

    /// <summary>An element in a tree of elements: navigates by the children the subclass gives.</summary>
    public abstract class AbstractFragmentProvider : AbstractSimpleProvider, IRawElementProviderFragment
    {
        protected IRawElementProviderFragment _fragmentParent;
        protected IRawElementProviderFragmentRoot _fragmentRoot;

        protected AbstractFragmentProvider(IRawElementProviderFragment fragmentParent, IRawElementProviderFragmentRoot fragmentRoot)
        {
            _fragmentParent = fragmentParent;
            _fragmentRoot = fragmentRoot;
        }

        public virtual Rect BoundingRectangle
        {
            get { return Rect.Empty; }
        }

        public virtual IRawElementProviderFragmentRoot FragmentRoot
        {
            get { return _fragmentRoot; }
        }

        public virtual IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
        {
            return null;
        }

        public virtual int[] GetRuntimeId()
        {
            return null;
        }

        public virtual void SetFocus()
        {
        }

        public IRawElementProviderFragment Navigate(NavigateDirection direction)
        {
            switch (direction)
            {
                case NavigateDirection.Parent: return _fragmentParent;
                case NavigateDirection.FirstChild: return GetFirstChild();
                case NavigateDirection.LastChild: return GetLastChild();
                case NavigateDirection.NextSibling: return GetNextSibling();
                case NavigateDirection.PreviousSibling: return GetPreviousSibling();
            }
            return null;
        }

        protected virtual IRawElementProviderFragment GetFirstChild() { return null; }

        protected virtual IRawElementProviderFragment GetLastChild() { return null; }

        protected virtual IRawElementProviderFragment GetNextSibling() { return null; }

        protected virtual IRawElementProviderFragment GetPreviousSibling() { return null; }
    }

    /// <summary>The root element of a control's element tree; it is its own root and has no parent.</summary>
    public abstract class AbstractFragmentRootProvider : AbstractFragmentProvider, IRawElementProviderFragmentRoot
    {
        protected AbstractFragmentRootProvider() : base(null, null)
        {
            _fragmentRoot = this;
        }

        public virtual IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
        {
            return null;
        }

        public virtual IRawElementProviderFragment GetFocus()
        {
            return null;
        }
    }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// A slider for the alpha (opacity) value 0..255 of a color, placed over a cell; raises
    /// ValueChanged on every change.
    /// </summary>
    public class ColorAlphaControl : UserControl
    {
        private readonly TrackBar _trackBar;
        private Color _color;

        public ColorAlphaControl()
        {
            _trackBar = new TrackBar { Minimum = 0, Maximum = 255, TickStyle = TickStyle.None, Dock = DockStyle.Fill, Value = 255 };
            _trackBar.ValueChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
            Controls.Add(_trackBar);
        }

        /// <summary>Places the control and sets the start value (an integer, or none for opaque) and the color shown.</summary>
        public void Initialize(Rectangle bounds, object value, Color color)
        {
            Bounds = bounds;
            _color = color;
            BackColor = Color.FromArgb(255, color);
            int alpha = value == null ? 255 : Convert.ToInt32(value);
            _trackBar.Value = Math.Max(0, Math.Min(255, alpha));
        }

        /// <summary>The alpha value 0..255.</summary>
        public int Value
        {
            get { return _trackBar.Value; }
            set { _trackBar.Value = Math.Max(0, Math.Min(255, value)); }
        }

        public event EventHandler<EventArgs> ValueChanged;
    }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Named colors as the platform's color controls pass them: an item array of the color, its
    /// name and its localized name.
    /// </summary>
    public static class NamedColorHelper
    {
        public static bool IsNamedColor(object value)
        {
            object[] items = value as object[];
            return items != null && items.Length >= 2 && items[0] is Color && items[1] is string;
        }

        public static Color GetColor(object[] namedColor)
        {
            return (Color)namedColor[0];
        }

        /// <summary>The localized name, or the name where there is none.</summary>
        public static string GetLocalizedName(object[] namedColor)
        {
            string stLocalized = namedColor.Length > 2 ? namedColor[2] as string : null;
            return string.IsNullOrEmpty(stLocalized) ? (string)namedColor[1] : stLocalized;
        }

        /// <summary>The name the color is stored under (666's hierarchical properties read it).</summary>
        public static string GetCanonicalName(object[] namedColor)
        {
            return (string)namedColor[1];
        }

        public static object[] CreateNamedColor(Color color, string stName, string stLocalizedName)
        {
            return new object[] { color, stName, stLocalizedName };
        }
    }

    /// <summary>The color picker's choices: a list of colors, of named colors, or the empty color.</summary>
    public partial class ColorPicker
    {
        private object[] _selectedNamedColor;

        public ColorPicker()
        {
        }

        /// <summary>A picker of the named colors; other colors only when allowed.</summary>
        public ColorPicker(object[][] namedColors, bool bAllowAdditionalColors)
        {
            NamedColors = namedColors;
            AllowAdditionalColors = bAllowAdditionalColors;
        }

        /// <summary>A picker of the given colors.</summary>
        public ColorPicker(Color[] colors)
        {
            Colors = colors;
        }

        /// <summary>A picker of the standard colors that may also offer the empty color.</summary>
        public ColorPicker(bool bStandardColors, bool bAllowEmptyColor)
        {
            AllowEmptyColor = bAllowEmptyColor;
        }

        public object[][] NamedColors { get; set; }

        public Color[] Colors { get; set; }

        public bool AllowAdditionalColors { get; private set; }

        public bool AllowEmptyColor { get; private set; }

        /// <summary>
        /// The named color chosen: setting one shows its color; reading gives the named color of
        /// the list whose color is the one shown, or null.
        /// </summary>
        public object[] SelectedNamedColor
        {
            get
            {
                if (_selectedNamedColor != null && NamedColorHelper.GetColor(_selectedNamedColor) == Color)
                    return _selectedNamedColor;
                if (NamedColors != null)
                {
                    foreach (object[] namedColor in NamedColors)
                    {
                        if (NamedColorHelper.IsNamedColor(namedColor) && NamedColorHelper.GetColor(namedColor).ToArgb() == Color.ToArgb())
                            return namedColor;
                    }
                }
                return null;
            }
            set
            {
                _selectedNamedColor = value;
                if (value != null)
                    Color = NamedColorHelper.GetColor(value);
            }
        }
    }
}

namespace PELTELOR.ElreVia.UtilitiesContrib
{
    /// <summary>The platform's colors of lists and selections, mixed from the system colors.</summary>
    public static class ColorHelper
    {
        /// <summary>Mixes two colors: alpha 255 gives the front color, 0 the back color.</summary>
        public static Color CalculateColor(Color front, Color back, int alpha)
        {
            Func<int, int, int> mix = (f, b) => (f * alpha + b * (255 - alpha)) / 255;
            return Color.FromArgb(mix(front.R, back.R), mix(front.G, back.G), mix(front.B, back.B));
        }

        public static Color GetVSNetBackgroundColor()
        {
            return CalculateColor(SystemColors.Control, SystemColors.Window, 220);
        }

        public static Color GetVSNetSelectionColor()
        {
            return CalculateColor(SystemColors.Highlight, SystemColors.Window, 70);
        }
    }
}
