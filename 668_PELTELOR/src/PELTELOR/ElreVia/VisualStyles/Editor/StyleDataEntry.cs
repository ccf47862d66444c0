using System;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    /// <summary>
    /// Describes a single style entry
    /// </summary>
    public class StyleDataEntry
    {
        #region construction
        /// <summary>
        /// Creates a new style entry instance.
        /// </summary>
        /// <param name="stName">name of style</param>
        /// <param name="type">type of style entry</param>
        /// <param name="value">value of style entry</param>
        /// <param name="stComment">comment or empty string</param>
        /// <param name="stAttributes">additional user attributes or empty string</param>
        /// <param name="lId">id of new style data entry</param>
        public StyleDataEntry(string stName,
                        VisualizationStyleEntryType type,
                        object value,
                        string stComment,
                        string stAttributes,
                        long lId)
        {
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }

            _stName = stName;
            // The type is stored before CheckValue runs, because CheckValue validates against
            // _type; swapping these lines would check the value against the field's default
            // instead.
            _type = type;
            CheckValue(value); //throws exception if invalid
            _value = value;
            // Comment and Attributes go through their setters, so a null argument is stored as an
            // empty string.
            Comment = stComment;
            Attributes = stAttributes;
            _lId = lId;
        }
        #endregion

        #region public interface
        /// <summary>
        /// Id of style entry
        /// </summary>
        public long Id
        {
            get
            {
                return _lId;
            }
            internal set//should only be called by model/on deserialization/undo/redo actions 
            {
                _lId = value;
            }
        }

        /// <summary>
        /// Name of the style. The name might contain a hierarchy levels separated by '|' defining a style path 
        /// (not mandatory). Use StyleDataModel.HIERARCHY_NAME_SEPARATOR for access instead of a hardcoded string.
        /// </summary>
        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Name");
                }

                // The name is validated against the type the entry has now; a later type change
                // does not validate the name again.
                Utilities.ValidateStyleNameOrThrow(value, _type);//throws exception if invalid        
                _stName = value;        
            }
        }

        /// <summary>
        /// The style entry type. Color, font and image entries cannot change their type.
        /// </summary>
        public VisualizationStyleEntryType Type
        {
            get
            {
                return _type;
            }
            set
            {
                // Only the current type is checked. Color, Font and Image can never be left, while
                // any other type may be set to any type. The stored value is not checked again
                // against the new type.
                if ((_type == VisualizationStyleEntryType.Color && value != VisualizationStyleEntryType.Color)
                    || (_type == VisualizationStyleEntryType.Font && value != VisualizationStyleEntryType.Font)
                    || (_type == VisualizationStyleEntryType.Image && value != VisualizationStyleEntryType.Image))
                {
                    throw new VisualStylesModificationException(Resources.Strings.NoChangeOfSpecialType);
                }
                _type = value;
            }
        }

        /// <summary>
        /// Comment of the style
        /// </summary>
        public string Comment
        {
            get
            {
                return _stOptComment;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                _stOptComment = value;
            }
        }

        /// <summary>
        /// The value depending on style entry type.
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // CheckValue throws before the assignment, so on failure the previous value is
                // kept.
                CheckValue(value);
                _value = value;
            }
        }

        /// <summary>
        /// User defined attributes (can be empty)
        /// </summary>
        public string Attributes
        {
            get
            {
                return _stAttributes;
            }
            set
            {
                if (value == null)
                {                    
                    value = string.Empty;
                }
                _stAttributes = value;
            }
        }
        #endregion

        #region private helpers
        private void CheckValue(object value)
        {
            // Null is rejected for every type, so Value is never null once the entry is
            // constructed.
            if (value == null)
            {
                throw new ArgumentNullException("Value");
            }

            switch (_type)
            {
                case VisualizationStyleEntryType.Color:
                    if (!(value is System.Drawing.Color))
                    {
                        throw new VisualStylesInvalidValueException(value.GetType().Name, "Color");
                    }
                    break;
                case VisualizationStyleEntryType.Font:
                    if (!(value is IVisualizationStyleFont))
                    {
                        throw new VisualStylesInvalidValueException(value.GetType().Name, "Font");
                    }
                    break;
                case VisualizationStyleEntryType.Image:
                    if (!(value is IVisualizationStyleImage))
                    {
                        throw new VisualStylesInvalidValueException(value.GetType().Name, "Image");
                    }
                    break;
                // Integer and Float also fall through to here, so their values are held as
                // strings; StyleSerializer casts them back to string when writing.
                default: //String or Undefined
                    if (!(value is string))
                    {
                        throw new VisualStylesInvalidValueException(value.GetType().Name, "string");
                    }
                    break;
            }
        }
        #endregion

        #region internal data handling

        private long _lId;
        private string _stName;
        private VisualizationStyleEntryType _type;
        private object _value;
        private string _stOptComment;
        private string _stAttributes;

        /// <summary>
        /// StyleSerializer skips entries marked as coming from the base style, so only the style's
        /// own entries are written.
        /// </summary>
        internal bool FromBaseStyle
        {
            get
            {
                return _fromBaseStyle;
            }
            set
            {
                _fromBaseStyle = value;
            }
        }


        internal StyleDataEntry LinkedEntryFromBase
        {
            get { return _linkedBaseEntry; }
            set { _linkedBaseEntry = value; }
        }

        #endregion

        #region variables
        private bool _fromBaseStyle;
        private StyleDataEntry _linkedBaseEntry;
        #endregion
    }
}
