/*
 * Pairs a value of any type with display text, an optional image and a bold flag, as an entry for
 * an image-capable combo box.
 */
using System.Drawing;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    internal class ComboBoxImageItem<T> : IComboBoxImageItem
    {
        #region Constructors

        /// <summary>
        /// Text-only entry: Image stays null and IsBold false.
        /// </summary>
        public ComboBoxImageItem(T val, string text)
        {
            Value = val;
            Text = text;
            Image = null;
        }

        public ComboBoxImageItem(T val, string text, bool isBold)
        {
            Value = val;
            Text = text;
            Image = null;
            IsBold = isBold;
        }

        /// <summary>
        /// IsBold is left false here but can still be set later through its setter.
        /// </summary>
        public ComboBoxImageItem(T val, string text, Image image)
        {
            Value = val;
            Text = text;
            Image = image;
        }

        #endregion

        #region Properties

        public T Value { get; }

        public string Text { get; }

        public bool IsBold { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returning Text makes controls that display items through ToString show the label.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

        #endregion

        #region Methods: IComboBoxImageItem

        public Image Image { get; }

        #endregion
    }
}
