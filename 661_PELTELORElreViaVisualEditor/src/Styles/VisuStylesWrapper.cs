/*
 * Wraps a derived visualization style so generated visualization code can read style entries by
 * key as strings, colors, integers and fonts. One of the two Create methods derives the style and
 * fills a key-to-entry dictionary once. Every getter then goes through HelpGet, which looks the
 * key up, checks the entry type and converts the stored value, falling back to the caller's
 * default otherwise. The outcome goes to the optional LongWrapper as one of the ERR_ constants.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualEditor.Styles
{
    internal class VisuStylesWrapper : VisuGenerated.IVisualizationStyle, IVisualizationStyleProvidesFontInfo
    {
        #region Creation

        /// <summary>
        /// The correct creator of a wrapper for online.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="gdVisuMgr">The gd visu MGR.</param>
        /// <param name="factory">The recent object factory.</param>
        /// <returns>A wrapper for online.</returns>
        internal static VisuStylesWrapper CreateForOnlineMode(int nProjectHandle, Guid gdVisuMgr, IGeneratedAssemblyObjectFactory factory)
        {
            VisuStylesWrapper result = new VisuStylesWrapper(factory);

            string stStyle;
            VisualStyles.IVisualizationStyle style = APEnvironment.CreateStyleUtilities().DeriveStyle(nProjectHandle, gdVisuMgr, out stStyle);
            // With no style the wrapper stays empty, so every getter returns its default with
            // ERR_INVALIDID. A null style that still has a name in stStyle is also reported as a
            // warning.
            if (style != null)
            {
                result.FillValuesFromStyle(style);
            }
            else if (stStyle != null)
            {
                AddStyleNotInstalledError(nProjectHandle, gdVisuMgr, stStyle);
            }

            return result;
        }

        /// <summary>
        /// Unlike the online path, this adds no warning when no style can be derived. The debug
        /// assertions require gdVisu to name an existing visual object in the project.
        /// </summary>
        internal static VisuStylesWrapper CreateForOfflinePainting(int nProjectHandle, Guid gdVisu, IGeneratedAssemblyObjectFactory factory)
        {
            Debug.Assert(APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdVisu), "APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdVisu)");
            Debug.Assert(typeof(VisualObject.IVisualObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisu).ObjectType), "typeof(IVisualObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisu).ObjectType)");

            VisuStylesWrapper result = new VisuStylesWrapper(factory);

            string stStyle;
            IStyleUtilities2 styleUtilities = APEnvironment.CreateStyleUtilities();
            // FillValuesFromStyle accepts null and then leaves the dictionary empty.
            result.FillValuesFromStyle(styleUtilities.DeriveStyle(nProjectHandle, gdVisu, out stStyle));

            return result;
        }

        /// <summary>
        /// Adds a warning for the visualization manager object to the message storage. The message
        /// position stays 0 unless a visual source position can be created, marked as a general
        /// visu manager position and read back.
        /// </summary>
        private static void AddStyleNotInstalledError(int nProjectHandle, Guid gdVisuMgr, string stStyle)
        {
            VisualObject.IVisualSourcePosition5 visualSourcePosition = APEnvironment.CreateVisualSourcePosition();
            long lPosition = 0;
            if (visualSourcePosition != null)
            {
                visualSourcePosition.IsVisuManagerGeneralPosition = true;
                visualSourcePosition.VisuManagerGeneralPosition = 1;
                lPosition = visualSourcePosition.Position;
            }

            string description = string.Format(Strings.VisualStyleNotInstalled, stStyle);
            APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new VisualMessage(Severity.Warning, description, gdVisuMgr, nProjectHandle, lPosition));
        }

        #endregion Creation

        #region Implementation

        /// <summary>
        /// Keyed by entry key with the default case-sensitive string comparison, and filled only by
        /// FillValuesFromStyle.
        /// </summary>
        private Dictionary<string, IVisualizationStyleEntry> _dictValues = new Dictionary<string, IVisualizationStyleEntry>();

        private IVisuGeneratedAssemblyObjectFactory _factory;

        /// <summary>
        /// The factory must also implement IVisuGeneratedAssemblyObjectFactory, because
        /// GetFontWithColor creates fonts through _factory. Otherwise the cast yields null, and
        /// only the debug assertion reports it.
        /// </summary>
        private VisuStylesWrapper(IGeneratedAssemblyObjectFactory factory)
        {
            Debug.Assert(factory != null, "factory != null");
            _factory = factory as IVisuGeneratedAssemblyObjectFactory;
            Debug.Assert(_factory != null, "_factory != null");
        }

        /// <summary>
        /// Rebuilds the dictionary from scratch and skips module reference entries, so their keys
        /// report ERR_INVALIDID. Dictionary.Add throws ArgumentException if two kept entries share
        /// a key.
        /// </summary>
        private void FillValuesFromStyle(VisualStyles.IVisualizationStyle style)
        {
            _dictValues.Clear();
            if (style != null)
            {
                foreach (IVisualizationStyleEntry entry in style.StyleEntries)
                {
                    if (entry.Type != VisualizationStyleEntryType.ModuleReference)
                    {
                        _dictValues.Add(entry.Key, entry);
                    }
                }
            }
        }

        private void SetResult(LongWrapper optResult, int iValue)
        {
            if (optResult != null)
            {
                optResult.value = iValue;
            }
        }

        /// <summary>
        /// For value types such as int or uint, the stored object must be boxed as exactly T,
        /// because unboxing does not convert between numeric types.
        /// </summary>
        private T HelpGet<T>(string stStyleKey, T defaultVal, VisualizationStyleEntryType expectedType, LongWrapper optResult)
        {
            return HelpGet<T>(stStyleKey, defaultVal, expectedType, optResult, obj => (T)obj);
        }

        private const int ERR_OK = 0;
        private const int ERR_PARAMETER = 2;
        private const int ERR_INVALIDID = 13;
        private const int ERR_INVALID_INTERFACE = 23;

        /// <summary>
        /// The first failing check wins: a null or empty key gives ERR_PARAMETER, an unknown key
        /// gives ERR_INVALIDID, and a wrong entry type gives ERR_INVALID_INTERFACE. Each failure
        /// returns defaultVal unconverted. Only a matching entry reaches the conversion, after
        /// ERR_OK is set.
        /// </summary>
        private T HelpGet<T>(string stStyleKey, T defaultVal, VisualizationStyleEntryType expectedType, LongWrapper optResult, InternalConversionDelegate<T> conversion)
        {
            Debug.Assert(conversion != null, "conversion != null");

            if (string.IsNullOrEmpty(stStyleKey))
            {
                SetResult(optResult, ERR_PARAMETER);
                return defaultVal;
            }

            IVisualizationStyleEntry entry;
            if (_dictValues.TryGetValue(stStyleKey, out entry))
            {
                if (entry.Type != expectedType)
                {
                    SetResult(optResult, ERR_INVALID_INTERFACE);
                    return defaultVal;
                }
                else
                {
                    SetResult(optResult, ERR_OK);
                    return conversion(entry.Value);
                }
            }
            else
            {
                SetResult(optResult, ERR_INVALIDID);
                return defaultVal;
            }
        }

        /// <summary>
        /// Fixes the expected type to Font and hands the conversion the value as
        /// IVisualizationStyleFont. A value of another type arrives there as null.
        /// </summary>
        private T HelpGetFont<T>(string stStyleKey, T defaultVal, LongWrapper optResult, InternalFontConversionDelegate<T> conversion)
        {
            return HelpGet<T>(
                stStyleKey,
                defaultVal,
                VisualizationStyleEntryType.Font,
                optResult,
                obj =>
                {
                    IVisualizationStyleFont font = obj as IVisualizationStyleFont;
                    Debug.Assert(font != null, "font != null");
                    return conversion(font);
                });
        }

        #endregion Implementation

        #region IVisualizationStyle

        #region Getters

        public string GetString(string stStyleKey, string stDefault, LongWrapper optResult, IGlobalContext globalContext)
        {
            return HelpGet<string>(stStyleKey, stDefault, VisualizationStyleEntryType.String, optResult);
        }

        public long GetColor(string stStyleKey, long uiDefault, LongWrapper optResult, IGlobalContext globalContext)
        {
            // The default is narrowed to uint, and a stored Color becomes its ARGB value read as
            // unsigned. Opaque red, ARGB 0xFFFF0000, is -65536 as int and is returned as
            // 4294901760.
            return HelpGet<uint>(stStyleKey, (uint)uiDefault, VisualizationStyleEntryType.Color, optResult, obj =>
            {
                Debug.Assert(obj is Color, "obj is Color");
                return (uint)((Color)obj).ToArgb();
            });
        }

        /// <summary>
        /// Takes the font color from the "Font-Default-Color" entry, with 0 as its default.
        /// </summary>
        public IVisuStructFont GetFont(string stStyleKey, IVisuStructFont defaultFont, LongWrapper optResult, IGlobalContext globalContext)
        {
            return GetFontWithColor(stStyleKey, defaultFont, "Font-Default-Color", 0/*black*/, optResult, globalContext);
        }

        public IVisuStructFont GetFontWithColor(string stStyleKey, IVisuStructFont defaultFont, string stColorStyleKey, long uiColorDefault, LongWrapper optResult, IGlobalContext globalContext)
        {
            // The color is looked up first so the font conversion can capture it. If that lookup
            // fails, the font gets uiColorDefault.
            long lStyleColor = GetColor(stColorStyleKey, uiColorDefault, optResult, globalContext);

            // Keep the result after the call of GetColor(...)
            LongWrapper optResult2 = new LongWrapper();
            IVisuStructFont result = HelpGetFont(
                stStyleKey, defaultFont, optResult2, styleFont =>
                {
                    Debug.Assert(styleFont != null, "styleFont != null");
                    // Only the Bold, Italic, Underline and Strikeout bits are carried over, each
                    // mapped separately onto FontStyleFlags.
                    FontStyleFlags flags = 0;
                    if ((styleFont.Style & FontStyle.Bold) != 0)
                    {
                        flags |= FontStyleFlags.Bold;
                    }
                    if ((styleFont.Style & FontStyle.Italic) != 0)
                    {
                        flags |= FontStyleFlags.Italic;
                    }
                    if ((styleFont.Style & FontStyle.Underline) != 0)
                    {
                        flags |= FontStyleFlags.Underline;
                    }
                    if ((styleFont.Style & FontStyle.Strikeout) != 0)
                    {
                        flags |= FontStyleFlags.Strikeout;
                    }

                    // The factory takes no name, so the name is set afterwards through the generic
                    // "name" setter. This requires the created font to implement
                    // IGenericSetterProvider.
                    IVisuStructFont font = _factory.CreateIVisuStructFont((short)styleFont.Size, (uint)flags, lStyleColor, globalContext);
                    IGenericSetterProvider genericFont = font as IGenericSetterProvider;
                    Debug.Assert(genericFont != null, "genericFont != null");
                    genericFont.SetValueGeneric("name", styleFont.Name);
                    return font;
                });
            // The color status takes precedence, and a font error replaces it only when the color
            // lookup succeeded. Example: a missing color key gives 13 and a wrong-typed font entry
            // gives 23, so optResult stays 13.
            if (optResult != null && optResult.value == 0/*OK*/ && optResult2.value != 0/*ERR*/)
            {
                optResult.value = optResult2.value;
            }
            return result;
        }

        public int GetDINT(string stStyleKey, int iDefault, LongWrapper optResult, IGlobalContext globalContext)
        {
            return HelpGet<Int32>(stStyleKey, (int)iDefault, VisualizationStyleEntryType.Integer, optResult);
        }

        public long GetUDINT(string stStyleKey, long uiDefault, LongWrapper optResult, IGlobalContext globalContext)
        {
            return HelpGet<uint>(stStyleKey, (uint)uiDefault, VisualizationStyleEntryType.UDINT, optResult);
        }

        #endregion Getters

        #region IVisualizationStyleProvidesFontInfo

        /// <summary>
        /// Immutable holder for the font data returned by the IVisualizationStyleProvidesFontInfo
        /// getter. Color is kept as an untyped object.
        /// </summary>
        private class FontDescription : VisualElem.IFontDescription
        {
            private string _stName;
            private FontStyle _style;
            private int _iSize;
            private object _objColor;

            public FontDescription(string stName, FontStyle style, int size, object color)
            {
                _stName = stName;
                _style = style;
                _iSize = size;
                _objColor = color;
            }

            public string Name { get { return _stName; } }
            public FontStyle Style { get { return _style; } }
            public int Size { get { return _iSize; } }
            public object Color { get { return _objColor; } }
        }

        /// <summary>
        /// This overload reads no color entry. The description takes name, style and size from the
        /// font entry and carries the caller's fontColor unchanged.
        /// </summary>
        public VisualElem.IFontDescription GetFont(string stStyleKey, object fontColor, VisualElem.IFontDescription defaultFont, LongWrapper optResult, IGlobalContext globalContext)
        {
            return HelpGetFont<VisualElem.IFontDescription>(
                stStyleKey,
                defaultFont,
                optResult,
                styleFont =>
                {
                    Debug.Assert(styleFont != null, "styleFont != null");
                    return new FontDescription(styleFont.Name, styleFont.Style, styleFont.Size, fontColor);
                });
        }

        #endregion IVisualizationStyleProvidesFontInfo

        #endregion IVisualizationStyle

        #region Helper classes

        /// <summary>
        /// Auxiliary delegate for <see cref="VisuStylesWrapper.HelpGet"/>.
        /// </summary>
        /// <typeparam name="T">Correct output type.</typeparam>
        /// <param name="obj">The object.</param>
        /// <returns>Casted return value.</returns>
        private delegate T InternalConversionDelegate<T>(object obj);

        /// <summary>
        /// Auxiliary delegate for <see cref="VisuStylesWrapper.HelpGetFont"/>.
        /// </summary>
        /// <typeparam name="T">Correct output type.</typeparam>
        /// <param name="font">The font.</param>
        /// <returns>Correct output.</returns>
        private delegate T InternalFontConversionDelegate<T>(IVisualizationStyleFont font);

        #endregion Helper classes
    }
}
