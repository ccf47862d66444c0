/*
 * Immutable pairing of a value of type T with display text and a color, used as a combo box entry.
 * All three parts are fixed in the constructor and only read afterwards.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System;
using System.Drawing;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    internal class ComboBoxColorItem<T> : IComboBoxColorItem
    {
        private readonly T _value;
        private readonly String _text;
        private readonly System.Drawing.Color _color;
        
        public ComboBoxColorItem(T val, String text, System.Drawing.Color color)
        {
            _value = val;
            _text = text;
            _color = color;
        }

        public T Value
        {
            get
            {
                return _value;
            }
        }

        public String Text
        {
            get
            {
                return _text;
            }
        }

        /// <summary>
        /// Returning the text lets controls that show items through ToString display the label
        /// instead of the type name.
        /// </summary>
        public override String ToString()
        {
            return _text;
        }

        public System.Drawing.Color Color
        {
            get
            {
                return _color;
            }
        }

    }
}
