/*
 * Cell value passed between tree nodes, renderer and editor for one name cell. It carries the
 * text, an optional suffix, an optional color swatch and an error flag. The color constructor
 * switches the swatch on. The text-only constructor leaves it off, with black and an empty suffix.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.XYChart.TreeView
{
    internal class XYLabelTreeTableData
    {
        // Private data fields
        private bool _bColor = false;
        /// <summary>
        /// Set by the node from IsErrorPresent; the renderer then draws an error or warning icon.
        /// </summary>
        private bool _bInError = false;
        private Color _color = Color.Black;
        private string _stText = string.Empty;
        private string _stTextToAdd = string.Empty;
        /// <summary>
        /// The only value that can change after construction; it starts as true.
        /// </summary>
        private bool _bVisible = true;

        // Constructors
        public XYLabelTreeTableData(Color color, string stText, string stTextToAdd, bool bInError)
        {
            _bColor = true;
            _color = color;
            _stText = stText;
            _stTextToAdd = stTextToAdd;
            _bInError = bInError;
        }

        public XYLabelTreeTableData(string stText, bool bInError)
        {
            _stText = stText;
            _bInError = bInError;
        }

        // public features
        public bool ShowColor
        {
            get { return _bColor; }
        }

        public Color Colour
        {
            get { return _color; }
        }

        public string Text
        {
            get { return _stText; }
        }

        public string TextToAdd
        {
            get { return _stTextToAdd; }
        }

        public bool Visible
        {
            get { return _bVisible; }
            set { _bVisible = value; }
        }

        public bool InError
        {
            get { return _bInError; }
        }
    }
}
