    using System;
    using System.Drawing;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.Controls.Controls;
    using Tobi = PELTELOR.ElreVia.Core.Components.TypeGuidAttribute;

    namespace PELTELOR.ElreVia.VisualObject.HierarchicalProperties
    {

		/// <summary>
        /// Defines a <see cref="GenericObject"></see> that can store values of different types.
        /// </summary>
        [Tobi("{D0C829A1-7995-459F-862B-F92B21AC994F}")]
        [StorageVersion("4.2.0.0")]
        public class HierarchicalGenericValue : GenericObject2, IHierarchicalGenericValue
        {
            #region local var
            /// <summary>
            /// Typed as object because its runtime type depends on EditorType; the EditorType
            /// setter replaces it with a matching default when the kinds do not fit.
            /// </summary>
            [DefaultSerialization("HierarchicalGenericValue_Value")]
            [StorageVersion("4.2.0.0")]
            [DefaultDuplication(DuplicationMethod.Deep)]
            private object _value;

            /// <summary>
            /// Stored as an int for serialization; a missing stored value reads as 0.
            /// </summary>
            [DefaultSerialization("HierarchicalGenericValue_EditorType"), StorageVersion("4.2.0.0")]
            [StorageDefaultValue(0)]
            [DefaultDuplication(DuplicationMethod.Deep)]
            private int _editorType;
            #endregion

			/// <summary>
			/// Gets the value. <c> It can be string (for the editor inputType), <see cref="INamedStyleColor2"/> (for the editor selection TypeOfColor) ,
			/// <see cref="IFontDescription"/> (for the editor selection TypeOfFont) or <see cref="bool"/> (for the editor Boolean checkbox)</c>
			/// </summary>
			/// <value>The value.</value>
	        public object Value
	        {
				get
				{
					// Colors are stored wrapped in SerializableColor so they persist; the getter
					// unwraps them to a plain Color.
					SerializableColor s = _value as SerializableColor;
					switch (EditorType)
					{
						case EditorType.Color:
							if (s != null) 
								return s.Color;
							INamedStyleColor2 namedStyleColor = _value as INamedStyleColor2;
							if (namedStyleColor != null) 
								return NamedColorHelper.CreateNamedColor(namedStyleColor.OriginalColor, namedStyleColor.CanonicalName, namedStyleColor.CanonicalName);
							// A color value that is neither kind falls through to the string
							// conversion below.
							break;
						case EditorType.Font:
							System.Diagnostics.Debug.Assert(_value is IFontDescription);
							return _value as IFontDescription;
						case EditorType.BooleanCheckbox:
							System.Diagnostics.Debug.Assert(_value is bool);
							// The unboxing cast throws in release builds when the value is not a
							// bool; the Debug.Assert only fires in debug builds.
							return (bool)_value;
					}
					// Every other editor kind sees a string, or null when nothing is stored.
					return _value == null ? null : _value.ToString();
				}
				set
				{
					if (this.EditorType == EditorType.Font)
						SetFontValue(value);
					else if (this.EditorType == EditorType.Color)
						SetColorValue(value);
					else
						_value = value;
				}
	        }

			/// <summary>
			/// Sets the font value.
			/// </summary>
			/// <param name="value">The value.</param>
			private void SetFontValue(object value)
			{
				// font editor sets a IFontDescription.
				// we use our Value, which is based on the same object, but has set/kept the values which do not change during the edit currently (Point32...)
				IFontDescription2 oldFontDesc = _value as IFontDescription2;
				// With no previous font stored, the incoming value is kept as is; with one stored,
				// only font descriptions or colors are accepted.
				if (oldFontDesc != null)
				{
					// 1. Set the newly edited font
					IFontDescription2 viewValueDescription = value as IFontDescription2;
					if (viewValueDescription != null)
					{
						// The edited font keeps the previous color, because the font editor does
						// not carry the color across.
						viewValueDescription.SetColor(oldFontDesc.Color);
						_value = viewValueDescription;
						return;
					}
					// A plain color changes only the color of the stored font, leaving the face
					// and size as they were.
					if (value is Color)
					{
						Color newColor = (Color)value;
						oldFontDesc.SetColor(newColor);
						return;
					}
					var namedColor = value as INamedStyleColor;
					if (namedColor != null)
					{
						oldFontDesc.SetColor(namedColor);
						// Any other kind of value is dropped while a font is stored, so the stored
						// font stays unchanged.
						return;
					}
				}
				else
				{
					_value = value;
				}
			}

			/// <summary>
			/// Sets the color value.
			/// </summary>
			/// <param name="value">The value.</param>
			private void SetColorValue(object value)
			{
				if (value is Color)
				{
					Color newColor = (Color)value;
					_value = new SerializableColor(newColor);
					return;
				}
				if (NamedColorHelper.IsNamedColor(value))
				{
					// Named colors arrive as an object array that the helper can read; other named
					// forms are stored unchanged below.
					var arrayValue = value as object[];
					if (arrayValue != null)
					{
						INamedStyleColor2 namedColor = APEnvironment.CreateNamedStyleColor();
						namedColor.SetCanonicalName(NamedColorHelper.GetCanonicalName(arrayValue));
						namedColor.SetFallbackColor(NamedColorHelper.GetColor(arrayValue));
						_value = namedColor;
						return;
					}
				}
				_value = value;
			}

			/// <summary>
			/// Creates the default font description value.
			/// </summary>
			/// <returns>INamedFontDescription2.</returns>
			private INamedFontDescription2 CreateDefaultFontDescriptionValue()
			{
				// create the default font
				INamedFontDescription2 namedFontDescription = APEnvironment.CreateNamedFontDescription();
				namedFontDescription.SetFontProperties(@"Arial", System.Drawing.FontStyle.Regular, 12);
				namedFontDescription.SetIdentifier(@"Font-Standard");
				return namedFontDescription;
			}

	        /// <summary>
	        /// Determines whether [is equal] [the specified <see cref="IHierarchicalGenericValue"/>].
	        /// </summary>
	        /// <param name="otherGenericValue">The <see cref="IHierarchicalGenericValue"/>.</param>
	        /// <returns><c>true</c> if [is equal] [the specified <see cref="IHierarchicalGenericValue"/>]; otherwise, <c>false</c>.</returns>
	        public bool IsEqual(IHierarchicalGenericValue otherGenericValue)
			{
				if (otherGenericValue == null)
				{
					return false;
				}
				GenericValueComparer hierarchicalGenericValueComparer = new GenericValueComparer();
				return hierarchicalGenericValueComparer.Equals(this, otherGenericValue);
			}

			/// <summary>
			/// Gets/Sets the type of the editor.
			/// </summary>
			/// <value>The type of the editor.</value>
			public EditorType EditorType
			{
				get { return (EditorType)_editorType; }
		        set
				{
					_editorType = (int)value;
					switch (value)
					{
						case EditorType.Color:
							{
								SerializableColor msc = _value as SerializableColor;
								if (msc == null)
								{
									// Switching to Color without a stored color resets to
									// Color.Empty; a named style color that was stored is also
									// replaced here.
									_value = new SerializableColor(Color.Empty);
								}
								break;
							}
						case EditorType.Font:
							{
								IFontDescription fdValue = _value as IFontDescription;
								if (fdValue == null)
								{
									// A missing font becomes Arial Regular at size 12 under the
									// identifier "Font-Standard".
									_value = CreateDefaultFontDescriptionValue();
								}
							}
							break;
						case EditorType.BooleanCheckbox:
							{
								bool boolValue = _value is bool;
								if (!boolValue)
								{
									// Any non-bool value, including a string such as "true", is
									// replaced with false rather than converted.
									_value = false;
								}
							}
							break;
						case EditorType.Input:
						case EditorType.Dropdown:
						case EditorType.BooleanDropdown:
						case EditorType.GenericEditor:
						case EditorType.DefaultEditor:
						case EditorType.NoneProperty:
							{
								string stringValue = _value as string;
								if (stringValue == null)
								{
									// Non-string values are discarded and replaced with an empty
									// string when switching to a text-based editor.
									_value = String.Empty;
								}
							}
							break;
					}
				}
	        }

			/// <summary>
			/// Gets a value indicating whether [value is string].
			/// </summary>
			/// <value><c>true</c> if [value is string]; otherwise, <c>false</c>.</value>
			public bool ValueIsString
			{
				// Goes through the Value getter, so a color or font is never reported as a string,
				// while a stored number under a text editor is reported as one.
				get { return this.Value is string; }
			}

            #region public constructor
            /// <summary>
            /// Initializes a new instance of the <see cref="HierarchicalGenericValue"/> class.
            /// </summary>
            public HierarchicalGenericValue()
            {
                _value = String.Empty;
				// Set through the property so its normalisation runs once at construction and the
				// empty-string value matches NoneProperty.
				this.EditorType = EditorType.NoneProperty;
            }
            #endregion
        }
    }
