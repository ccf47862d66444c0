/*
 * Holds an immutable snapshot of one column 0 cell: the icon, the text, the check state and
 * whether a check box is drawn. The renderer reads it to measure and paint the cell, and the
 * editor keeps it in its control's Tag so that an edit replaces only the text.
 */
using System.Drawing;

namespace ELREVIA.IecXchange
{
    /* Class that represents the data of the import object tree view */
    class IecXchangeObjectNodeData
    {
        #region Constructors

        /* Constructs new data */
        internal IecXchangeObjectNodeData(Image image, string stText, bool bChecked, bool bCheckable)
        {
            _image = image;
            _stText = stText;
            _bChecked = bChecked;
            _bCheckable = bCheckable;
        }

        #endregion

        #region Properties

        internal Image Image
        { get { return _image; } }

        internal string Text
        { get { return _stText; } }

        /// <summary>
        /// The renderer reads Checked only when Checkable is true.
        /// </summary>
        internal bool Checked
        { get { return _bChecked; } }

        internal bool Checkable
        { get { return _bCheckable; } }

        #endregion

        #region Members

        private readonly Image _image;
        private readonly string _stText;
        private readonly bool _bChecked;
        private readonly bool _bCheckable;

        #endregion
    }
}
