// Stand-in for the host pieces the CIP device editor (034) names: placeholders for host namespaces
// named only in using lines.

namespace PELTELOR.ElreVia.Core.Log { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.MultiLanguage { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.NonDeviceReferenceManager { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Shell { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.Framework { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.ObjectConstants { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.OnlineManager { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Controls.UndoManager { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.TaskConfiguration { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.HardwareInformation { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.ObjectList { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.CmpCIPObjects { public static class NamespaceDoc { } }
namespace PELTELOR.WFC.Controls.PropertyView { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.DeviceEditor.Command { public static class NamespaceDoc { } }

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The platform's group box whose header expands and collapses its content (here a plain
    /// group box that keeps the expanded height and header tool tip).</summary>
    public class ExpandableGroupBox : System.Windows.Forms.GroupBox
    {
        public int ExpandedHeight { get; set; }
        public string HeaderTooltip { get; set; }
        public System.Drawing.Font HeaderFont { get; set; }
        // Whether the box may be collapsed, and whether it is (the EtherCAT editor, 035).
        public bool Collapsible { get; set; }
        public bool Collapsed { get; set; }
    }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A field of an address control that the user changed.</summary>
    public class FieldChangedEventArgs : System.EventArgs
    {
        public FieldChangedEventArgs(int nFieldIndex, string stText)
        {
            FieldIndex = nFieldIndex;
            Text = stText;
        }

        public int FieldIndex { get; }
        public string Text { get; }
    }

    public partial class IPAddressControl
    {
        private System.EventHandler<FieldChangedEventArgs> _fieldChanged;

        /// <summary>Raised when the address text changes.</summary>
        public event System.EventHandler<FieldChangedEventArgs> FieldChangedEvent
        {
            add
            {
                if (_fieldChanged == null)
                    _textBox.TextChanged += (sender, e) => _fieldChanged?.Invoke(this, new FieldChangedEventArgs(0, _textBox.Text));
                _fieldChanged += value;
            }
            remove { _fieldChanged -= value; }
        }

        public byte[] GetAddressBytes() => AddressBytes;

        public void SetAddressBytes(byte[] address) => AddressBytes = address;
    }
}

namespace PELTELOR.ElreVia.ControlsContrib.Controls
{
    /// <summary>A field of an address control that the user changed.</summary>
    public class FieldChangedEventArgs : System.EventArgs
    {
        public FieldChangedEventArgs(int nFieldIndex, string stText)
        {
            FieldIndex = nFieldIndex;
            Text = stText;
        }

        public int FieldIndex { get; }
        public string Text { get; }
    }
}

namespace MACAddressControlLib
{
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>The platform's MAC address control: FieldCount hexadecimal byte fields (here one text
    /// box with the bytes separated by '-'), raising FieldChangedEvent when the user edits it.</summary>
    public class MACAddressControl : UserControl
    {
        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill };
        private bool _bSetting;

        public MACAddressControl()
        {
            Controls.Add(_textBox);
            _textBox.TextChanged += (sender, e) =>
            {
                if (!_bSetting)
                    FieldChangedEvent?.Invoke(this, new PELTELOR.ElreVia.ControlsContrib.Controls.FieldChangedEventArgs(0, _textBox.Text));
            };
        }

        public event System.EventHandler<PELTELOR.ElreVia.ControlsContrib.Controls.FieldChangedEventArgs> FieldChangedEvent;

        public int FieldCount { get; set; } = 6;
        public bool AllowInternalTab { get; set; }
        public bool AutoHeight { get; set; }
        public bool ReadOnly { get => _textBox.ReadOnly; set => _textBox.ReadOnly = value; }
        public new BorderStyle BorderStyle { get => _textBox.BorderStyle; set => _textBox.BorderStyle = value; }

        /// <summary>The bytes of the fields; a field that is no hexadecimal byte reads as 0.</summary>
        public byte[] GetAddressBytes()
        {
            string[] fields = _textBox.Text.Split('-');
            var bytes = new byte[FieldCount];
            for (int i = 0; i < FieldCount && i < fields.Length; i++)
                byte.TryParse(fields[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i]);
            return bytes;
        }

        /// <summary>Sets the field nField to the byte value.</summary>
        public void SetValue(int nField, byte value)
        {
            byte[] bytes = GetAddressBytes();
            bytes[nField] = value;
            _bSetting = true;
            _textBox.Text = System.BitConverter.ToString(bytes);
            _bSetting = false;
        }
    }
}

namespace PELTELOR.ElreVia.ControlsContrib.Controls
{
    using System.Windows.Forms;

    /// <summary>The platform's combo box of the connection forms: a WinForms combo box that a
    /// read-only state keeps from being edited or dropped down.</summary>
    public class ExtendedComboBox : ComboBox
    {
        public bool ReadOnly { get; set; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = ReadOnly;
            base.OnKeyPress(e);
        }

        protected override void OnDropDown(System.EventArgs e)
        {
            if (ReadOnly)
                DroppedDown = false;
            base.OnDropDown(e);
        }
    }
}

namespace PELTELOR.ElreVia.UndoManager.Contrib { public static class NamespaceDoc { } }

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public static class LiteralConverterBoolean
    {
        /// <summary>The BOOL literal of the value (the CIP editor's parameter values, 034); an extension, so the host's
        /// converters and the tests' doubles need no member of their own.</summary>
        public static string GetBoolean(this ILiteralConverter converter, bool bValue)
        {
            return bValue ? "TRUE" : "FALSE";
        }
    }
}
