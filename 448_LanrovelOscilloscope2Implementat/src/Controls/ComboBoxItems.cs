using System.Drawing;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    /// <summary>
    /// A combo box entry drawn with a colour mark before its text (see ComboBoxExtensions.InitializeColorDisplay).
    /// </summary>
    internal interface IComboBoxColorItem
    {
        string Text { get; }

        Color Color { get; }
    }

    /// <summary>
    /// A combo box entry drawn with its image before its text, bold where IsBold is set (see ComboBoxExtensions.InitializeImageDisplay).
    /// </summary>
    internal interface IComboBoxImageItem
    {
        string Text { get; }

        bool IsBold { get; }

        Image Image { get; }
    }
}
