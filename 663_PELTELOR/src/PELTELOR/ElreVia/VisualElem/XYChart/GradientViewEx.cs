/*
 * Holds a gradient in a storable form for XY chart objects, mirroring the values of a
 * GradientView: colors as ARGB integers, named colors as three-element object arrays whose first
 * element is an ARGB integer, and center, angle, look type and brightness as integers. The
 * attributes on each field give its storage key and whether duplication copies the value or shares
 * the reference. GradientHelper converts between the two forms: CreateGradientViewEx goes through
 * the converting constructor, and CreateGradientView rebuilds ColorOrNamedColor values by turning
 * the ARGB integers back into Color. Equals compares every stored value, comparing the object
 * arrays element by element rather than by reference.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
    /// <summary>
    /// GradientView class used by IXYGradientViewEx interface. 
    /// </summary>
    [TypeGuid("{D0CE8B86-C7E0-4899-AAB9-9C3594778C9D}")]
    [StorageVersion("3.5.12.0")]
    internal sealed class GradientViewEx : GenericObject2, IXYGradientViewEx
    {
        /// <summary>
        /// Null when the source color has no named color; otherwise element 0 is the ARGB integer
        /// of a Color and elements 1 and 2 are copied unchanged. Reference duplication means a
        /// duplicate shares this array.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("NamedColor1")]
        [StorageVersion("3.5.12.0")]
        object[] _namedColor1;
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("NamedColor2")]
        [StorageVersion("3.5.12.0")]
        object[] _namedColor2;
        [DefaultDuplication(DuplicationMethod.Value)]
        [DefaultSerialization("Angle")]
        [StorageVersion("3.5.12.0")]
        int _angle;
        [DefaultDuplication(DuplicationMethod.Value)]
        [DefaultSerialization("CenterX")]
        [StorageVersion("3.5.12.0")]
        int _centerX;
        [DefaultDuplication(DuplicationMethod.Value)]
        [DefaultSerialization("CenterY")]
        [StorageVersion("3.5.12.0")]
        int _centerY;
        [DefaultDuplication(DuplicationMethod.Value)]
        [DefaultSerialization("UseTwoColors")]
        [StorageVersion("3.5.12.0")]
        int _useTwoColors;
        [DefaultDuplication(DuplicationMethod.Value)]
        [DefaultSerialization("Brightness")]
        [StorageVersion("3.5.12.0")]
        int _brightness;
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("NamedColorBrightness")]
        [StorageVersion("3.5.12.0")]
        object[] _namedColorBrightness;
        /// <summary>
        /// The converting constructor always sets this to null, and CreateGradientView does not
        /// read it, so it is kept only through the property or storage.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("NamedColors")]
        [StorageVersion("3.5.12.0")]
        object[][] _namedColors;
        [DefaultDuplication(DuplicationMethod.Value)]
        [DefaultSerialization("Color1")]
        [StorageVersion("3.5.12.0")]
        int _color1 = System.Drawing.Color.Black.ToArgb();

        [DefaultDuplication(DuplicationMethod.Value)]
        [DefaultSerialization("Color2")]
        [StorageVersion("3.5.12.0")]
        int _color2 = System.Drawing.Color.White.ToArgb();
        /// <summary>
        /// Holds the GradientLookType value cast to int; CreateGradientView casts it back.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Value)]
        [DefaultSerialization("GradientType")]
        [StorageVersion("3.5.12.0")]
        int _gradientType = 1;
        [DefaultDuplication(DuplicationMethod.Value)]
        [DefaultSerialization("ColorBrightness")]
        [StorageVersion("3.5.12.0")]
        int _colorBrightness = System.Drawing.Color.Black.ToArgb();

        /// <summary>
        /// Leaves every field at its initializer value: black and white colors, black brightness
        /// color, gradient type 1, and all named color arrays null.
        /// </summary>
        public GradientViewEx()
        {
        }

        public GradientViewEx(GradientView gradient)
        { 
            // These repeat the field initializers; every one of them is overwritten from the
            // gradient below.
            _color1 = System.Drawing.Color.Black.ToArgb(); 
            _color2 =  System.Drawing.Color.White.ToArgb(); 
            _gradientType = 1; 
            _colorBrightness = System.Drawing.Color.Black.ToArgb();

            _color1 = gradient.Color_1.Color.Value.ToArgb();
            if (gradient.Color_1.NamedColor != null)
            {
                _namedColor1 = new object[3];
                // The unboxing cast throws InvalidCastException unless element 0 is a Color, and
                // the indexing needs at least three elements; only the Color is converted to ARGB
                // so the array holds plain values.
                _namedColor1[0] = ((System.Drawing.Color)gradient.Color_1.NamedColor[0]).ToArgb();
                _namedColor1[1] = gradient.Color_1.NamedColor[1];
                _namedColor1[2] = gradient.Color_1.NamedColor[2];
            }
            else
            {
                _namedColor1 = null;
            }

            _color2 = gradient.Color_2.Color.Value.ToArgb();
            if (gradient.Color_2.NamedColor != null)
            {
                _namedColor2 = new object[3];
                _namedColor2[0] = ((System.Drawing.Color)gradient.Color_2.NamedColor[0]).ToArgb();
                _namedColor2[1] = gradient.Color_2.NamedColor[1];
                _namedColor2[2] = gradient.Color_2.NamedColor[2];
            }
            else
            {
                _namedColor2 = null;
            }

            _angle = gradient.Angle;
            _centerX = gradient.Center.X;
            _centerY = gradient.Center.Y;
            // The enum is stored as its integer value; CreateGradientView reverses the cast.
            _gradientType = (int)gradient.GradientType;
            _useTwoColors = gradient.UseTwoColors;
            _brightness = gradient.Brightness;

            _colorBrightness = gradient.Color_Brightness.Color.Value.ToArgb();
            if (gradient.Color_Brightness.NamedColor != null)
            {
                _namedColorBrightness = new object[3];
                _namedColorBrightness[0] = ((System.Drawing.Color)gradient.Color_Brightness.NamedColor[0]).ToArgb();
                _namedColorBrightness[1] = gradient.Color_Brightness.NamedColor[1];
                _namedColorBrightness[2] = gradient.Color_Brightness.NamedColor[2];
            }
            else
            {
                _namedColorBrightness = null;
            }

            _namedColors = null; 
        }

        public int Color1
        {
            get { return _color1; }
            set { _color1 = value; }
        }

        public object[] NamedColor1
        {
            get { return _namedColor1; }
            set { _namedColor1 = value; }
        }

        public int Color2
        {
            get { return _color2; }
            set { _color2 = value; }
        }

        public object[] NamedColor2
        {
            get { return _namedColor2; }
            set { _namedColor2 = value; }
        }

        public int Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }

        public int CenterX
        {
            get { return _centerX; }
            set { _centerX = value; }
        }

        public int CenterY
        {
            get { return _centerY; }
            set { _centerY = value; }
        }

        public int GradientType
        {
            get { return _gradientType; }
            set { _gradientType = value; }
        }

        public int UseTwoColors
        {
            get { return _useTwoColors; }
            set { _useTwoColors = value; }
        }

        public int Brightness
        {
            get { return _brightness; }
            set { _brightness = value; }
        }

        public int ColorBrightness
        {
            get { return _colorBrightness; }
            set { _colorBrightness = value; }
        }

        public object[] NamedColorBrightness
        {
            get { return _namedColorBrightness; }
            set { _namedColorBrightness = value; }
        }

        public object[][] NamedColors 
        { 
            get { return _namedColors; }
            set { _namedColors = value; }
        }

        /// <summary>
        /// Clones the current gradient. 
        /// </summary>
        /// <returns>Cloned gradient interface</returns>
        public IXYGradientViewEx CloneInterface()
        {
            // Clone uses MemberwiseClone, so the copy shares every named color array with this
            // instance; replacing an array through a setter on one leaves the other unchanged, but
            // editing its elements affects both.
            return Clone() as IXYGradientViewEx;
        }

        public override object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Null-aware equality: two nulls are equal, one null is not, otherwise the left object's
        /// Equals decides, so boxed ARGB integers compare by value.
        /// </summary>
        private bool ObjectEquals(object left, object right)
        {
            if (left != null && right != null)
            {
                return left.Equals(right);
            }
            else if (left == null && right == null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Both null counts as equal and exactly one null as different. For two arrays, lengths
        /// must match first (3 against 2 gives false), then each pair of elements must pass
        /// ObjectEquals.
        /// </summary>
        private bool EqualsNamedColor(object[] left, object[] right)
        {
            if (left != null && right != null)
            {
                if (left.Length != right.Length)
                    return false;
                for (int i = 0; i < left.Length; i++)
                {
                    if (!ObjectEquals(left[i], right[i]))
                        return false;
                }
            }
            else if (left != null || right != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Verifies if the object is equal to the current gradient
        /// </summary>
        /// <param name="obj">The object we make comparation</param>
        /// <returns>True - equal; False - not equal</returns>
        public override bool Equals(object obj)
        {
            bool isEqual = false;
            IXYGradientViewEx gradientViewEx = obj as IXYGradientViewEx;
            // The && chain stops at the first difference; the color arrays are compared by
            // content, so two instances built from the same GradientView compare equal even though
            // their arrays are separate objects.
            if (gradientViewEx != null && 
                Color1 == gradientViewEx.Color1 &&
                EqualsNamedColor(NamedColor1, gradientViewEx.NamedColor1 as object[]) &&
                Color2 == gradientViewEx.Color2 &&
                EqualsNamedColor(NamedColor2, gradientViewEx.NamedColor2 as object[]) &&
                ColorBrightness  == gradientViewEx.ColorBrightness &&
                EqualsNamedColor(NamedColorBrightness, gradientViewEx.NamedColorBrightness as object[]) &&
                Angle == gradientViewEx.Angle && 
                CenterX == gradientViewEx.CenterX &&
                CenterY == gradientViewEx.CenterY &&
                GradientType == gradientViewEx.GradientType &&
                UseTwoColors == gradientViewEx.UseTwoColors &&
                Brightness == gradientViewEx.Brightness)
            {
                // NamedColors follows the same rules one level deeper: both null equal, one null
                // different, then equal lengths and each inner array compared with the same null
                // rules.
                bool namedColorsEqual = true;
                if (NamedColors != null && gradientViewEx.NamedColors != null)
                {
                    int length = NamedColors.Length;
                    if (length != gradientViewEx.NamedColors.Length)
                        namedColorsEqual = false;

                    // The loop runs only while namedColorsEqual holds, so with different lengths
                    // it does not start and never indexes past the end of the shorter array.
                    for (int i = 0; namedColorsEqual && i < length; i++)
                    {
                        if (NamedColors[i] != null && gradientViewEx.NamedColors[i] != null)
                        {
                            if (EqualsNamedColor(NamedColors[i], gradientViewEx.NamedColors[i] as object[]) == false)
                                namedColorsEqual = false;
                        }
                        else if (NamedColors[i] != null || gradientViewEx.NamedColors[i] != null)
                            namedColorsEqual = false;
                    }
                }
                else if (NamedColors != null || gradientViewEx.NamedColors != null)
                    namedColorsEqual = false;

                isEqual = namedColorsEqual;                
            }

            return isEqual;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Converts between GradientViewEx and GradientView in both directions.
    /// </summary>
    static class GradientHelper
    {
        /// <summary>
        /// Transform the GradientViewEx to GradientView and return the created GradientView.
        /// </summary>
        /// <param name="gradientViewEx">The gradient need to be transform.</param>
        /// <returns>The transformed GradientView.</returns>
        public static GradientView CreateGradientView(GradientViewEx gradientViewEx)
        {
            // FromArgb rebuilds the color from the stored integer, for example Color1 from Black's
            // ARGB value gives an opaque black Color.
            ColorOrNamedColor color1 = new ColorOrNamedColor(System.Drawing.Color.FromArgb(gradientViewEx.Color1));
            if (gradientViewEx.NamedColor1 != null)
            {
                color1.NamedColor = new object[3];
                // The unboxing cast to int needs element 0 to be a boxed int, which is what the
                // converting constructor stores; the other two elements are passed through as they
                // are.
                color1.NamedColor[0] = System.Drawing.Color.FromArgb((int)gradientViewEx.NamedColor1[0]);
                color1.NamedColor[1] = gradientViewEx.NamedColor1[1];
                color1.NamedColor[2] = gradientViewEx.NamedColor1[2];
            }
            else
            {
                color1.NamedColor = null;
            }
            ColorOrNamedColor color2 = new ColorOrNamedColor(System.Drawing.Color.FromArgb(gradientViewEx.Color2));
            if (gradientViewEx.NamedColor2 != null)
            {
                color2.NamedColor = new object[3];
                color2.NamedColor[0] = System.Drawing.Color.FromArgb((int)gradientViewEx.NamedColor2[0]);
                color2.NamedColor[1] = gradientViewEx.NamedColor2[1];
                color2.NamedColor[2] = gradientViewEx.NamedColor2[2];
            }
            else
            {
                color2.NamedColor = null;
            }
            ColorOrNamedColor colorBrightness = new ColorOrNamedColor(System.Drawing.Color.FromArgb(gradientViewEx.ColorBrightness));
            if (gradientViewEx.NamedColorBrightness != null)
            {
                colorBrightness.NamedColor = new object[3];
                colorBrightness.NamedColor[0] = System.Drawing.Color.FromArgb((int)gradientViewEx.NamedColorBrightness[0]);
                colorBrightness.NamedColor[1] = gradientViewEx.NamedColorBrightness[1];
                colorBrightness.NamedColor[2] = gradientViewEx.NamedColorBrightness[2];
            }
            else
            {
                colorBrightness.NamedColor = null;
            }
            // the named Colors of the Gradient is null because the this item will not be used.
            return new GradientView(color1, color2, gradientViewEx.Angle, 
                                    new System.Drawing.Point(gradientViewEx.CenterX, gradientViewEx.CenterY),
                                    (GradientLookType)gradientViewEx.GradientType, gradientViewEx.UseTwoColors, gradientViewEx.Brightness, 
                                    colorBrightness, null);
        }

        /// <summary>
        /// Transform the GradientView to GradientViewEx and return the created GradientViewEx.
        /// </summary>
        /// <param name="gradientView">The gradient need to be transform.</param>
        /// <returns>The transformed GradientViewEx.</returns>
        public static GradientViewEx CreateGradientViewEx(GradientView gradientView)
        {
            return new GradientViewEx(gradientView);
        }
    }
}
