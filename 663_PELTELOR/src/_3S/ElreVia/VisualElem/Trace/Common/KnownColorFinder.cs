/*
 * Maps integer ARGB values back to the named colors of System.Drawing, and tells whether a string
 * is one of those color names. The single instance is created on the first read of Instance. It
 * fills an ARGB-to-Color dictionary from a fixed list of named colors, then derives the name set
 * from that dictionary's values, so both lookups cover the same colors. FindKnownColor turns a
 * bare ARGB value into the named Color that has it. IsKnownColor tests a name string against the
 * same list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    /// <summary>
    /// This class is used to retrieve the known color info.
    /// </summary>
    internal sealed class KnownColorFinder
    {
        #region Fields

        /// <summary>
        /// Hashtable (color argb value, color) with known color values. Static known colors
        /// extracted from the <see cref="System.Drawing.Color"/> are added to this hashtable.
        /// </summary>
        private Dictionary<int, Color> _htKnownColors;

        /// <summary>
        /// Set of known color names is a hash set represented by the <see
        /// cref="System.Collections.Generic.Dictionary{TKey,TValue}"/> class. This is memory and a little
        /// processing time consuming solution, because <see cref="Color"/>s and their names
        /// must be stored in their numerical value and their name string. This solution
        /// makes determination of the <see cref="Color.IsKnownColor"/> much easier.
        /// </summary>
        private Dictionary<string, object> _htKnownColorNames;

        /// <summary>
        /// Singleton instance of the known color finder.
        /// </summary>
        private static KnownColorFinder s_Instance;

        #endregion

        /// <summary>
        /// Gives the one shared finder. The constructor is private, so this property is the only
        /// way to get an instance. Its tables are filled in the constructor and not changed
        /// afterwards, so every caller reads the same lookups.
        /// </summary>
        internal static KnownColorFinder Instance
        {
            get
            {
                // The constructor runs only on the first read, while the static field is still
                // null; later reads skip it and return the stored object.
                if (s_Instance == null)
                {
                    s_Instance = new KnownColorFinder();
                }
                return s_Instance;
            }
        }

        #region Constructors

        /// <summary>
        /// Constructor of the known color finder.
        /// </summary>
        private KnownColorFinder()
        {
            // Keys come from ToArgb, which packs alpha, red, green and blue into one int. Two
            // colors therefore match only when all four channels agree; the color's name plays no
            // part in the key.
            _htKnownColors = new Dictionary<int, Color>();
            // Dictionary.Add throws ArgumentException on a repeated key, so each ARGB value may be
            // listed only once. Cyan is listed, and Aqua, which has the same value, could not be
            // added beside it; the same holds for Magenta and Fuchsia. Colors outside this list,
            // such as the system colors, get no entry of their own.
            _htKnownColors.Add(Color.AliceBlue.ToArgb(), Color.AliceBlue);
            _htKnownColors.Add(Color.AntiqueWhite.ToArgb(), Color.AntiqueWhite);
            _htKnownColors.Add(Color.Aquamarine.ToArgb(), Color.Aquamarine);
            _htKnownColors.Add(Color.Azure.ToArgb(), Color.Azure);
            _htKnownColors.Add(Color.Beige.ToArgb(), Color.Beige);
            _htKnownColors.Add(Color.Bisque.ToArgb(), Color.Bisque);
            _htKnownColors.Add(Color.Black.ToArgb(), Color.Black);
            _htKnownColors.Add(Color.BlanchedAlmond.ToArgb(), Color.BlanchedAlmond);
            _htKnownColors.Add(Color.Blue.ToArgb(), Color.Blue);
            _htKnownColors.Add(Color.BlueViolet.ToArgb(), Color.BlueViolet);
            _htKnownColors.Add(Color.Brown.ToArgb(), Color.Brown);
            _htKnownColors.Add(Color.BurlyWood.ToArgb(), Color.BurlyWood);
            _htKnownColors.Add(Color.CadetBlue.ToArgb(), Color.CadetBlue);
            _htKnownColors.Add(Color.Chartreuse.ToArgb(), Color.Chartreuse);
            _htKnownColors.Add(Color.Chocolate.ToArgb(), Color.Chocolate);
            _htKnownColors.Add(Color.Coral.ToArgb(), Color.Coral);
            _htKnownColors.Add(Color.CornflowerBlue.ToArgb(), Color.CornflowerBlue);
            _htKnownColors.Add(Color.Cornsilk.ToArgb(), Color.Cornsilk);
            _htKnownColors.Add(Color.Crimson.ToArgb(), Color.Crimson);
            _htKnownColors.Add(Color.Cyan.ToArgb(), Color.Cyan);
            _htKnownColors.Add(Color.DarkBlue.ToArgb(), Color.DarkBlue);
            _htKnownColors.Add(Color.DarkCyan.ToArgb(), Color.DarkCyan);
            _htKnownColors.Add(Color.DarkGoldenrod.ToArgb(), Color.DarkGoldenrod);
            _htKnownColors.Add(Color.DarkGray.ToArgb(), Color.DarkGray);
            _htKnownColors.Add(Color.DarkGreen.ToArgb(), Color.DarkGreen);
            _htKnownColors.Add(Color.DarkKhaki.ToArgb(), Color.DarkKhaki);
            _htKnownColors.Add(Color.DarkMagenta.ToArgb(), Color.DarkMagenta);
            _htKnownColors.Add(Color.DarkOliveGreen.ToArgb(), Color.DarkOliveGreen);
            _htKnownColors.Add(Color.DarkOrange.ToArgb(), Color.DarkOrange);
            _htKnownColors.Add(Color.DarkOrchid.ToArgb(), Color.DarkOrchid);
            _htKnownColors.Add(Color.DarkRed.ToArgb(), Color.DarkRed);
            _htKnownColors.Add(Color.DarkSalmon.ToArgb(), Color.DarkSalmon);
            _htKnownColors.Add(Color.DarkSeaGreen.ToArgb(), Color.DarkSeaGreen);
            _htKnownColors.Add(Color.DarkSlateBlue.ToArgb(), Color.DarkSlateBlue);
            _htKnownColors.Add(Color.DarkSlateGray.ToArgb(), Color.DarkSlateGray);
            _htKnownColors.Add(Color.DarkTurquoise.ToArgb(), Color.DarkTurquoise);
            _htKnownColors.Add(Color.DarkViolet.ToArgb(), Color.DarkViolet);
            _htKnownColors.Add(Color.DeepPink.ToArgb(), Color.DeepPink);
            _htKnownColors.Add(Color.DeepSkyBlue.ToArgb(), Color.DeepSkyBlue);
            _htKnownColors.Add(Color.DimGray.ToArgb(), Color.DimGray);
            _htKnownColors.Add(Color.DodgerBlue.ToArgb(), Color.DodgerBlue);
            _htKnownColors.Add(Color.Firebrick.ToArgb(), Color.Firebrick);
            _htKnownColors.Add(Color.FloralWhite.ToArgb(), Color.FloralWhite);
            _htKnownColors.Add(Color.ForestGreen.ToArgb(), Color.ForestGreen);
            _htKnownColors.Add(Color.Gainsboro.ToArgb(), Color.Gainsboro);
            _htKnownColors.Add(Color.GhostWhite.ToArgb(), Color.GhostWhite);
            _htKnownColors.Add(Color.Gold.ToArgb(), Color.Gold);
            _htKnownColors.Add(Color.Goldenrod.ToArgb(), Color.Goldenrod);
            _htKnownColors.Add(Color.Gray.ToArgb(), Color.Gray);
            _htKnownColors.Add(Color.Green.ToArgb(), Color.Green);
            _htKnownColors.Add(Color.GreenYellow.ToArgb(), Color.GreenYellow);
            _htKnownColors.Add(Color.Honeydew.ToArgb(), Color.Honeydew);
            _htKnownColors.Add(Color.HotPink.ToArgb(), Color.HotPink);
            _htKnownColors.Add(Color.IndianRed.ToArgb(), Color.IndianRed);
            _htKnownColors.Add(Color.Indigo.ToArgb(), Color.Indigo);
            _htKnownColors.Add(Color.Ivory.ToArgb(), Color.Ivory);
            _htKnownColors.Add(Color.Khaki.ToArgb(), Color.Khaki);
            _htKnownColors.Add(Color.Lavender.ToArgb(), Color.Lavender);
            _htKnownColors.Add(Color.LavenderBlush.ToArgb(), Color.LavenderBlush);
            _htKnownColors.Add(Color.LawnGreen.ToArgb(), Color.LawnGreen);
            _htKnownColors.Add(Color.LemonChiffon.ToArgb(), Color.LemonChiffon);
            _htKnownColors.Add(Color.LightBlue.ToArgb(), Color.LightBlue);
            _htKnownColors.Add(Color.LightCoral.ToArgb(), Color.LightCoral);
            _htKnownColors.Add(Color.LightCyan.ToArgb(), Color.LightCyan);
            _htKnownColors.Add(Color.LightGoldenrodYellow.ToArgb(), Color.LightGoldenrodYellow);
            _htKnownColors.Add(Color.LightGray.ToArgb(), Color.LightGray);
            _htKnownColors.Add(Color.LightGreen.ToArgb(), Color.LightGreen);
            _htKnownColors.Add(Color.LightPink.ToArgb(), Color.LightPink);
            _htKnownColors.Add(Color.LightSalmon.ToArgb(), Color.LightSalmon);
            _htKnownColors.Add(Color.LightSeaGreen.ToArgb(), Color.LightSeaGreen);
            _htKnownColors.Add(Color.LightSkyBlue.ToArgb(), Color.LightSkyBlue);
            _htKnownColors.Add(Color.LightSlateGray.ToArgb(), Color.LightSlateGray);
            _htKnownColors.Add(Color.LightSteelBlue.ToArgb(), Color.LightSteelBlue);
            _htKnownColors.Add(Color.LightYellow.ToArgb(), Color.LightYellow);
            _htKnownColors.Add(Color.Lime.ToArgb(), Color.Lime);
            _htKnownColors.Add(Color.LimeGreen.ToArgb(), Color.LimeGreen);
            _htKnownColors.Add(Color.Linen.ToArgb(), Color.Linen);
            _htKnownColors.Add(Color.Magenta.ToArgb(), Color.Magenta);
            _htKnownColors.Add(Color.Maroon.ToArgb(), Color.Maroon);
            _htKnownColors.Add(Color.MediumAquamarine.ToArgb(), Color.MediumAquamarine);
            _htKnownColors.Add(Color.MediumBlue.ToArgb(), Color.MediumBlue);
            _htKnownColors.Add(Color.MediumOrchid.ToArgb(), Color.MediumOrchid);
            _htKnownColors.Add(Color.MediumPurple.ToArgb(), Color.MediumPurple);
            _htKnownColors.Add(Color.MediumSeaGreen.ToArgb(), Color.MediumSeaGreen);
            _htKnownColors.Add(Color.MediumSlateBlue.ToArgb(), Color.MediumSlateBlue);
            _htKnownColors.Add(Color.MediumSpringGreen.ToArgb(), Color.MediumSpringGreen);
            _htKnownColors.Add(Color.MediumTurquoise.ToArgb(), Color.MediumTurquoise);
            _htKnownColors.Add(Color.MediumVioletRed.ToArgb(), Color.MediumVioletRed);
            _htKnownColors.Add(Color.MidnightBlue.ToArgb(), Color.MidnightBlue);
            _htKnownColors.Add(Color.MintCream.ToArgb(), Color.MintCream);
            _htKnownColors.Add(Color.MistyRose.ToArgb(), Color.MistyRose);
            _htKnownColors.Add(Color.Moccasin.ToArgb(), Color.Moccasin);
            _htKnownColors.Add(Color.NavajoWhite.ToArgb(), Color.NavajoWhite);
            _htKnownColors.Add(Color.Navy.ToArgb(), Color.Navy);
            _htKnownColors.Add(Color.OldLace.ToArgb(), Color.OldLace);
            _htKnownColors.Add(Color.Olive.ToArgb(), Color.Olive);
            _htKnownColors.Add(Color.OliveDrab.ToArgb(), Color.OliveDrab);
            _htKnownColors.Add(Color.Orange.ToArgb(), Color.Orange);
            _htKnownColors.Add(Color.OrangeRed.ToArgb(), Color.OrangeRed);
            _htKnownColors.Add(Color.Orchid.ToArgb(), Color.Orchid);
            _htKnownColors.Add(Color.PaleGoldenrod.ToArgb(), Color.PaleGoldenrod);
            _htKnownColors.Add(Color.PaleGreen.ToArgb(), Color.PaleGreen);
            _htKnownColors.Add(Color.PaleTurquoise.ToArgb(), Color.PaleTurquoise);
            _htKnownColors.Add(Color.PaleVioletRed.ToArgb(), Color.PaleVioletRed);
            _htKnownColors.Add(Color.PapayaWhip.ToArgb(), Color.PapayaWhip);
            _htKnownColors.Add(Color.PeachPuff.ToArgb(), Color.PeachPuff);
            _htKnownColors.Add(Color.Peru.ToArgb(), Color.Peru);
            _htKnownColors.Add(Color.Pink.ToArgb(), Color.Pink);
            _htKnownColors.Add(Color.Plum.ToArgb(), Color.Plum);
            _htKnownColors.Add(Color.PowderBlue.ToArgb(), Color.PowderBlue);
            _htKnownColors.Add(Color.Purple.ToArgb(), Color.Purple);
            _htKnownColors.Add(Color.Red.ToArgb(), Color.Red);
            _htKnownColors.Add(Color.RosyBrown.ToArgb(), Color.RosyBrown);
            _htKnownColors.Add(Color.RoyalBlue.ToArgb(), Color.RoyalBlue);
            _htKnownColors.Add(Color.SaddleBrown.ToArgb(), Color.SaddleBrown);
            _htKnownColors.Add(Color.Salmon.ToArgb(), Color.Salmon);
            _htKnownColors.Add(Color.SandyBrown.ToArgb(), Color.SandyBrown);
            _htKnownColors.Add(Color.SeaGreen.ToArgb(), Color.SeaGreen);
            _htKnownColors.Add(Color.SeaShell.ToArgb(), Color.SeaShell);
            _htKnownColors.Add(Color.Sienna.ToArgb(), Color.Sienna);
            _htKnownColors.Add(Color.Silver.ToArgb(), Color.Silver);
            _htKnownColors.Add(Color.SkyBlue.ToArgb(), Color.SkyBlue);
            _htKnownColors.Add(Color.SlateBlue.ToArgb(), Color.SlateBlue);
            _htKnownColors.Add(Color.SlateGray.ToArgb(), Color.SlateGray);
            _htKnownColors.Add(Color.Snow.ToArgb(), Color.Snow);
            _htKnownColors.Add(Color.SpringGreen.ToArgb(), Color.SpringGreen);
            _htKnownColors.Add(Color.SteelBlue.ToArgb(), Color.SteelBlue);
            _htKnownColors.Add(Color.Tan.ToArgb(), Color.Tan);
            _htKnownColors.Add(Color.Teal.ToArgb(), Color.Teal);
            _htKnownColors.Add(Color.Thistle.ToArgb(), Color.Thistle);
            _htKnownColors.Add(Color.Tomato.ToArgb(), Color.Tomato);
            // Transparent is white with zero alpha, so its key 0x00FFFFFF stays distinct from
            // White's 0xFFFFFFFF and both fit in the dictionary.
            _htKnownColors.Add(Color.Transparent.ToArgb(), Color.Transparent);
            _htKnownColors.Add(Color.Turquoise.ToArgb(), Color.Turquoise);
            _htKnownColors.Add(Color.Violet.ToArgb(), Color.Violet);
            _htKnownColors.Add(Color.Wheat.ToArgb(), Color.Wheat);
            _htKnownColors.Add(Color.White.ToArgb(), Color.White);
            _htKnownColors.Add(Color.WhiteSmoke.ToArgb(), Color.WhiteSmoke);
            _htKnownColors.Add(Color.Yellow.ToArgb(), Color.Yellow);
            _htKnownColors.Add(Color.YellowGreen.ToArgb(), Color.YellowGreen);

            // Used as a set of names: only the keys are read, and every stored value is null.
            _htKnownColorNames = new Dictionary<string, Object>();
            // Built from the dictionary's values, so a name is present exactly when its color was
            // added above; the order of enumeration does not matter for a set.
            foreach (Color objKnownColor in _htKnownColors.Values)
            {
                // A color taken from a static Color property reports its KnownColor member, and
                // that enum's ToString gives the member name, e.g. "AliceBlue". Each listed color
                // is a different member, so no name repeats and Add does not throw here.
                _htKnownColorNames.Add(objKnownColor.ToKnownColor().ToString(), null);
            }
        }

        #endregion

        /// <summary>
        /// Find known color value. Color is created using "Color.FromArgb(iArgbValue)".
        /// </summary>
        /// <param name="iArgbValue">Argb value of the color that should be found.</param>
        /// <returns>
        /// Known color or empty structure instance if the argb value doesn't represent known color.
        /// </returns>
        internal Color FindKnownColor(int iArgbValue)
        {
            // Example: Color.FromArgb(255, 255, 0, 0).ToArgb() equals Color.Red.ToArgb(), so the
            // lookup returns Color.Red, whose IsKnownColor is true and whose Name is "Red", unlike
            // the FromArgb instance. With alpha 128 instead, the key differs and the result is
            // Empty.
            Color foundColor = Color.Empty;
            // On a miss TryGetValue writes default(Color) into the out value, which equals
            // Color.Empty, so an unlisted value still yields Empty. No bool is returned, so a miss
            // shows only through IsEmpty on the result.
            _htKnownColors.TryGetValue(iArgbValue, out foundColor);
            return foundColor;
        }

        /// <summary>
        /// Determine, whether the specified color name belongs to the known color.
        /// </summary>
        /// <param name="stCanonicalName">Canonical name of the <see cref="Color"/></param>
        /// <returns>True if <paramref name="stCanonicalName"/> represents the known color, false otherwise.</returns>
        internal bool IsKnownColor(string stCanonicalName)
        {
            // The dictionary uses the default case-sensitive string comparer, so "Red" matches but
            // "red" does not. A null name makes ContainsKey throw ArgumentNullException.
            return _htKnownColorNames.ContainsKey(stCanonicalName);
        }
    }
}
