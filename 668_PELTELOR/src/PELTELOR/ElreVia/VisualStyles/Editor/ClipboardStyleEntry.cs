namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Components;
    using ELREVIA.Objects.Attributes;
    using System.Drawing;

    /// <summary>
    /// Class storing the data of a <see cref="StyleDataEntry"/> and being able to deserialize it for copy and paste operations.
    /// </summary>
    [TypeGuid("{97910D4D-D725-4C09-8D6A-832049DE6543}")]
    [StorageVersion("3.5.0.0")]
    public class ClipboardStyleEntry : GenericObject2
    {
        /// <summary>
        /// Fields are persisted by name through the storage attributes, so renaming a serialization
        /// key breaks reading clipboard data written earlier.
        /// </summary>
        [DefaultSerialization( "Name" )]
        [StorageVersion("3.5.0.0")]
        private String _name;

        [DefaultSerialization("Type")]
        [StorageVersion("3.5.0.0")]
        private Int32 _type;

        [DefaultSerialization("Comment")]
        [StorageVersion("3.5.0.0")]
        private String _comment;

        [DefaultSerialization( "Attributes" )]
        [StorageVersion("3.5.0.0")]
        private String _attributes;

        /// <summary>
        /// The value field has a later storage version and a null default, so data stored without
        /// it loads with a null value.
        /// </summary>
        [DefaultSerialization("Value")]
        [StorageVersion("4.6.0.0")]
        [StorageDefaultValue(null)]
        private Object _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClipboardStyleEntry"/> class from a <see cref="StyleDataEntry"/>.
        /// </summary>
        /// <param name="entry">The data from which to initialize the new instance.</param>
        public ClipboardStyleEntry(StyleDataEntry entry)
        {
            _name = entry.Name;
            _type = (Int32)entry.Type;
            _comment = entry.Comment;
            _attributes = entry.Attributes;
            // The value is converted to plain primitives or arrays so the clipboard copy does not
            // hold the editor's live objects.
            _value = GetSerializableValue(entry);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClipboardStyleEntry"/> class only for deserialization.
        /// </summary>
        public ClipboardStyleEntry()
        {
        }

        /// <summary>
        /// Creates a <see cref="StyleDataEntry"/> based on the data of the current instance.
        /// </summary>
        /// <returns>A new <see cref="StyleDataEntry"/> instance that was created.</returns>
        public StyleDataEntry CreateEntry()
        {
            // The -1 is passed as the last argument of the new entry; the pasted entry gets it
            // instead of the original's.
            return new StyleDataEntry( _name, (VisualizationStyleEntryType)_type, GetDeserializedValue(), _comment, _attributes, -1 );
        }

        /// <summary>
        /// Reverses GetSerializableValue; the array layouts of both methods must stay in step.
        /// </summary>
        private object GetDeserializedValue()
        {
            switch ((VisualizationStyleEntryType)_type)
            {
                case VisualizationStyleEntryType.Color:
                    // Colors travel as one ARGB integer, so the alpha channel survives the round
                    // trip.
                    return Color.FromArgb((Int32)_value);
                case VisualizationStyleEntryType.Font:
                    // Layout is name, size, style as an integer; a value of another shape makes
                    // the cast or indexing throw.
                    Object[] arr = _value as Object[];
                    return new VisualizationStyleFont( (String)arr[ 0 ], (Int32)arr[ 1 ], (FontStyle)(Int32)arr[ 2 ] );
                case VisualizationStyleEntryType.Image:
                    String[] arr2 = _value as String[];
                    return new VisualizationStyleImage( arr2[ 0 ], arr2[ 1 ] );
                // Types without a special case are passed through unchanged, so their values must
                // be serializable as they are.
                default:
                    return _value;
            }
        }

        /// <summary>
        /// Each case must produce exactly the layout GetDeserializedValue reads back.
        /// </summary>
        private object GetSerializableValue(StyleDataEntry entry)
        {
            switch ( entry.Type )
            {
                case VisualizationStyleEntryType.Color:
                    return ((Color)entry.Value).ToArgb();
                case VisualizationStyleEntryType.Font:
                    IVisualizationStyleFont font = (IVisualizationStyleFont)entry.Value;
                    return new Object[] { font.Name, font.Size, (Int32)font.Style };
                case VisualizationStyleEntryType.Image:
                    VisualizationStyleImage img = (VisualizationStyleImage)entry.Value;
                    // Both the file path and the relative path are kept so the image can be
                    // rebuilt from either.
                    return new String[] { img.ImageFilePath, img.RelativePath };
                default:
                    return entry.Value;

            }
        }
    }
}
