/*
 * Works out the properties an editor needs to paint each visual element's frame and text, and
 * caches them by the element's identification Guid. The indexer reads the element's description
 * tree through small static readers and builds an immutable ScaledElementProperties from what it
 * finds. It takes fonts, colors, borders and tab height from the visualization style, which a
 * lazily derived StyleHelper holds. SetStyleContext has to be called before a lookup for style
 * entries to count; without it, every style-dependent value falls back to a fixed default.
 * InvalidateElement drops one entry, and InvalidateStyle drops all entries and makes the style be
 * derived again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.InputAssistant;
using System.Linq;
using System.Diagnostics;



namespace PELTELOR.ElreVia.VisualEditor
{
	internal class ScaledElementPropertiesCache
	{
		/// <summary>
		/// Derives the style for one project and object at most once until it is invalidated. A
		/// null result is remembered too, because the flag is set before the lookup.
		/// </summary>
		internal class StyleHelper
		{
			public StyleHelper(int nProjectHandle, Guid objectGuid)
			{
				_nProjectHandle = nProjectHandle;
				_objectGuid = objectGuid;
			}
			public IVisualizationStyle Style
			{
				get
				{
					if (_bStyleDerived == true)
						return _style;
					
					_bStyleDerived = true;
					_style = Utilities.DeriveStyleCached(_nProjectHandle, _objectGuid);
					return _style;
				}
			}
			
			/// <summary>
			/// The cache's InvalidateStyle calls this so that the next Style access derives the
			/// style again.
			/// </summary>
			internal void InvalidateStyle ()
			{
				_bStyleDerived = false;
				_style = null;
			}
			
			int _nProjectHandle;
			Guid _objectGuid;
			bool _bStyleDerived;
			IVisualizationStyle _style;
		}
		
		/// <summary>
		/// Builds the properties on the first request and then serves them from the cache until
		/// InvalidateElement or InvalidateStyle removes the entry. Until then, later changes to the
		/// description tree or the style are not seen. Throws ElementNotInstalledException when the
		/// element has no description tree.
		/// </summary>
		public ScaledElementProperties this[IVisualElem elem]
		{
			get
			{
				if (elem == null)
					throw new ArgumentNullException("elem");

				ScaledElementProperties scaledProps;
				if (_cache.TryGetValue(elem.Identification, out scaledProps) == false)
				{
					ITypeNodeTree tntElem = elem.DescriptionTree;
					if (tntElem == null)
						throw new ElementNotInstalledException(elem.TypeName);

					bool bClippedFrame = IsClippedFrame(tntElem);
					
					bool bNoFrameType;
					// bNoFrameType is set only when DrawFrame holds the string NO_FRAME, and it
					// forces the line thickness to zero below.
					bool bDrawFrame = DoDrawFrame(tntElem, out bNoFrameType);
					
					// For TabControl, the background must always be clipped otherwise we would see the background of 
					// all tabs behind and we would not be able to close a tab, because it would always be covered by the background of tabs below.
					if (elem.ElementName.Equals("TabControl"))
					{
						bClippedFrame = true;
					}
					if (elem.ElementName.Equals("GroupBox"))
					{
						// A GroupBox takes its clipping from the ClippingGroupBox attribute, which
						// replaces the Clipping value read above.
						bClippedFrame = IsClippedGroupBox(tntElem); 
					}
					
					ScaleType scaleType = DetermineFrameType(tntElem);
					int thickness = DetermineFrameLineWidth(tntElem);
					if (bNoFrameType == true)
						thickness = 0;

					DashStyle dashStyle = DetermineFrameLineStyle(tntElem);
					Color frameColor = DetermineFrameColor(tntElem);
					
					string text = DetermineText(tntElem);
					// Stays Neither except for a TabControl without text, which is painted offset
					// from the top.
					PaintOffsetDirection paintOffsetDirection = PaintOffsetDirection.Neither;
					
					// select default values how to display (font type, format, color)
					Color fontColor = s_DefaultFontColor;
					// The defaults are shared static instances, reused by every entry that has no
					// text and no style font.
					Font font = s_DefaultFont;
					StringFormat textFormat = s_DefaultStringFormat;
					if (text != string.Empty)
					{
						// the internal value of "text" is only interesting in that is has to be non-empty
						font = DetermineFont(tntElem, out fontColor);
						textFormat = DetermineTextFormat(tntElem);
					}
					else if(elem.ElementName.Equals("TabControl"))
					{
						// A TabControl without text uses the style's Font-Standard entry when that
						// entry is a font; otherwise the shared defaults stay. The local defaults
						// below are always overwritten from the entry before the Font is created.
						IVisualizationStyleEntry entry;
						if (_styleContext != null &&
							_styleContext.Style != null &&
							_styleContext.Style.TryGetEntry("Font-Standard", out entry) == true &&
							entry.Type == VisualizationStyleEntryType.Font)
						{
							string fontName = "Arial";
							short fontHeight = 12;
							FontStyle fontStyle = FontStyle.Regular;
							fontColor = Color.Black;
							IVisualizationStyleFont fontEntry = (IVisualizationStyleFont)entry.Value;
							fontName = fontEntry.Name;
							fontHeight = (short)fontEntry.Size;
							fontStyle = fontEntry.Style;

							font = new Font(fontName, fontHeight, fontStyle, GraphicsUnit.Pixel);
						}	
						
						// This is set even when no style font was found.
						paintOffsetDirection = PaintOffsetDirection.Top;
					}

					int iControlFrameBorder = DetermineControlFrameBorder(elem.ElementName);

					int iControlTextFrameBorder = DetermineControlTextFrameBorder(elem.ElementName);

					int iOffsetY = DetermineControlOffsetY(elem);
					// A GroupBox never uses the generic frame or text. This runs after the font
					// was chosen, so the font still reflects the element's text.
					if (elem.ElementName.Equals("GroupBox"))
					{
						bDrawFrame = false;
						text = string.Empty;
					}
					
					scaledProps = new ScaledElementProperties(scaleType, bClippedFrame, bDrawFrame, thickness,
					                                          dashStyle, frameColor, text, font,
					                                          fontColor, textFormat, iControlFrameBorder,
					                                          iControlTextFrameBorder, iOffsetY,
					                                          paintOffsetDirection, bNoFrameType);
					_cache.Add(elem.Identification, scaledProps);
				}	
				
				return scaledProps;
			}
		}
		
		public void InvalidateElement(IVisualElem elem)
		{
			_cache.Remove(elem.Identification);
		}
		
		/// <summary>
		/// Style values are spread across all entries, so every entry is discarded.
		/// </summary>
		public void InvalidateStyle()
		{
			_cache.Clear();

			// Invalidating the style might lead to an update of the visualization style (specified in the visualization properties), so it is required to update the memorized style too.
			if (_styleContext != null)
			{
				_styleContext.InvalidateStyle();
			}
		}
		
		/// <summary>
		/// A missing or null DrawText gives an empty string, which makes the indexer use the
		/// default font and format.
		/// </summary>
		private string DetermineText(ITypeNodeTree tntElem)
		{
			object obj = GetStructureChildValue(tntElem, "DrawText");

			if (obj == null)
				return string.Empty;
			
			return (string)obj;
		}
		
		/// <summary>
		/// A hollow frame style makes the frame color fully transparent (see GetColorFromObject).
		/// </summary>
		private Color DetermineFrameColor(ITypeNodeTree tnt)
		{
			return GetColorFromObject(GetStructureChildValue(tnt, "DrawFrameColor"), IsHollow(tnt));
		}	  
		
		/// <summary>
		/// Combines the alignment into flag bits. Horizontal HCENTER adds 1 and RIGHT adds 2;
		/// vertical VCENTER adds 4 and BOTTOM adds 8. Numeric values are OR-ed in unchanged and
		/// unknown strings add nothing, so HCENTER with BOTTOM gives 1 | 8 = 9. The text properties
		/// service turns the bits into a StringFormat; without that service the bits are discarded
		/// and the generic default is returned.
		/// </summary>
		private StringFormat DetermineTextFormat(ITypeNodeTree tntElem)
		{
			ITypeNode[] ntFont = Utilities.FindTypeNodesByAttribute(tntElem, "OfflineTextProperties");
			
			uint parameter = 0;
			if (ntFont.Length > 0)
			{
				ITypeNode[] ntHorzAlign = Utilities.FindTypeNodesByAttribute(ntFont[0], "TextHorizontalAlignment");
				if (ntHorzAlign.Length > 0 && ntHorzAlign[0] is IBasicTypeNode)
				{
					object val = ((IBasicTypeNode)ntHorzAlign[0]).Value;
					if (val != null)
					{
						if (val is uint)
							parameter |= (uint)val;
						else if (val is string)
						{
							switch(((string)val).ToUpperInvariant())
							{
								case "HCENTER":
									parameter |= 1;
									break;
								case "RIGHT":
									parameter |= 2;
									break;
								default:
									break;
							}
						}
					}
				}
				
				ITypeNode[] ntVertAlign = Utilities.FindTypeNodesByAttribute(ntFont[0], "TextVerticalAlignment");
				if (ntVertAlign.Length > 0 && ntVertAlign[0] is IBasicTypeNode)
				{
					object val = ((IBasicTypeNode)ntVertAlign[0]).Value;
					if (val is uint)
						parameter |= (uint)val;
					else if (val is string)
					{
						switch(((string)val).ToUpperInvariant())
						{
							case "VCENTER":
								parameter |= 4;
								break;
							case "BOTTOM":
								parameter |= 8;
								break;
							
							default:
								break;
						}
					}
				}
			}
			
			
			if (APEnvironment.TextPropertiesServiceOrNull != null)
				return APEnvironment.TextPropertiesServiceOrNull.DetermineStringFormat(parameter);
			
			return StringFormat.GenericDefault;
		}
		
		/// <summary>
		/// The style entry is read only for TabControl or GroupBox, and only when it has the UInt
		/// type. Any other element, a wrongly typed entry or a missing style context gives 2.
		/// </summary>
		private int DetermineControlFrameBorder(string stElementName)
		{
			// In the Style.vis, the identifier "TabControl-Frame-Border" is used to identify whether this style entry should be applied.
			// The absence of this entry indicates that no style should be applied.
			if (_styleContext != null &&
			    _styleContext.Style != null)
			{
				IVisualizationStyleEntry entry;
				
				if (stElementName.Equals("TabControl") && 
				    _styleContext.Style.TryGetEntry("TabControl-Frame-Border", out entry) == true && 
				    entry.Type == VisualizationStyleEntryType.UInt)
				{
					return (int)entry.Value;
				}
				if (stElementName.Equals("GroupBox") && 
				    _styleContext.Style.TryGetEntry("GroupBox-Frame-Border", out entry) == true && 
				    entry.Type == VisualizationStyleEntryType.UInt)
				{
					return (int)entry.Value;
				}
			}

			const int FRAME_BORDER = 2;

			return FRAME_BORDER;
		}
		
		/// <summary>
		/// Same lookup as DetermineControlFrameBorder, using the text-frame entries and falling
		/// back to 5.
		/// </summary>
		private int DetermineControlTextFrameBorder(string stElementName)
		{
			if (_styleContext != null &&
			    _styleContext.Style != null)
			{
				IVisualizationStyleEntry entry;
				
				if (stElementName.Equals("TabControl") && 
				    _styleContext.Style.TryGetEntry("TabControl-Text-Frame-Border", out entry) == true && 
				    entry.Type == VisualizationStyleEntryType.UInt)
				{
					return (int)entry.Value;
				}
				if (stElementName.Equals("GroupBox") && 
				    _styleContext.Style.TryGetEntry("GroupBox-Text-Frame-Border", out entry) == true && 
				    entry.Type == VisualizationStyleEntryType.UInt)
				{
					return (int)entry.Value;
				}
			}

			const int FRAME_BORDER = 5;

			return FRAME_BORDER;
						
		}
		
		/// <summary>
		/// Only a TabControl with a style context gets an offset; every other case returns -1. An
		/// explicit m_iTabHeight is used as it is, while -1 means the TabControl-TabHeight style
		/// entry is used. Either value is clamped to the range 0 to the element height: a tab
		/// height of 30 in a 20 pixel high element gives 20, and an explicit -5 gives 0. A style
		/// entry of -1, a missing entry or a non-UInt entry leaves -1.
		/// </summary>
		internal int DetermineControlOffsetY(IVisualElem elem)
		{
			int iOffsetY = -1;
			IVisualizationStyleEntry entry;
			Rectangle rectElem = Rectangle.Empty;
			elem.GetRect(ref rectElem, true, true);
			
			if (_styleContext != null &&
			    _styleContext.Style != null)
			{
				if (elem.ElementName.Equals("TabControl"))
				{
				    IVisualElemMember vemTabHeight = elem.GetVisualElemMember("m_iTabHeight");
					if (vemTabHeight != null)
					{
					    if ((Int16)vemTabHeight.Value == -1)
					    {
							if (_styleContext.Style.TryGetEntry("TabControl-TabHeight", out entry) == true && entry.Type == VisualizationStyleEntryType.UInt)
							{
								iOffsetY = (int)entry.Value;
								if (iOffsetY != -1)
								{
									iOffsetY = Math.Min(iOffsetY, rectElem.Height);
									iOffsetY = Math.Max(iOffsetY, 0);
								}
							}
					    }
					    else
					    {
					    	iOffsetY = (Int16)vemTabHeight.Value;
					   		// limit OffsetY to the height of elem.
					   		iOffsetY = Math.Min(iOffsetY, rectElem.Height);
					    	iOffsetY = Math.Max(iOffsetY, 0);
					    }
					}
				}
			}
			
			return iOffsetY;
		}
		
		/// <summary>
		/// Only TabControl and Frame read their own scrollbar size; other elements get
		/// SCROLLBARSIZE_DEFAULT. A missing member gives -2. A member value of -1 takes the style's
		/// ScrollBar-Size entry when it is of UInt type, and otherwise 20. Any other value is
		/// returned unchanged.
		/// </summary>
		internal int DetermineScrollBarSize(IVisualElem elem)
		{
			if (elem.ElementName.Equals("TabControl") == false &&
				elem.ElementName.Equals("Frame") == false)
			{
				return SCROLLBARSIZE_DEFAULT;
			}
			
			IVisualElemMember vemScrollBarSize = elem.GetVisualElemMember("m_pScrollPosition.ScrollbarSize");
			if (vemScrollBarSize == null)
			{
				return -2;
			}
			int scrollBarSize = SCROLLBARSIZE_DEFAULT;
			IVisualizationStyleEntry entry;
			if ((Int16)vemScrollBarSize.Value == -1)
			{
				if (_styleContext != null &&
					_styleContext.Style != null)
				{
					if (_styleContext.Style.TryGetEntry("ScrollBar-Size", out entry) == true &&
						entry.Type == VisualizationStyleEntryType.UInt)
					{
						scrollBarSize = (int)entry.Value;
					}	
				}	
			}
			else
			{
				scrollBarSize = (Int16)vemScrollBarSize.Value;
			}
			
			return scrollBarSize;
		}
		
		/// <summary>
		/// Reads the font from the first OfflineTextProperties node, defaulting to Arial, height
		/// 12, regular, black. A font description stored under a single EditorType child selects
		/// the newer path; otherwise the separate legacy attributes are read.
		/// </summary>
		private Font DetermineFont(ITypeNodeTree tntElem, out Color cFont)
		{
			ITypeNode[] ntFont = Utilities.FindTypeNodesByAttribute(tntElem, "OfflineTextProperties");
			string stFontName = "Arial";
			short iFontHeight = 12;
			FontStyle fontStyle = FontStyle.Regular;
			cFont = Color.Black;

			if (ntFont.Length > 0)  // This argument always has to be greater as 0 !!! but tooleditor calls this function without existing property sets
			{
				ITypeNode[] pEin = Utilities.FindTypeNodesByAttribute(ntFont[0], "EditorType");
				// Zero or several EditorType nodes count as absent, which leads to the legacy
				// path.
				ITypeNode ntEditorType = pEin.Length == 1 ? pEin[0] : null;
				IFontDescription fontDesc;
				if (IsNewFontConfiguration(ntEditorType, out fontDesc))
				{
					Debug.Assert(fontDesc != null, "fontDesc != null");
					
					INamedFontDescription namedFontDesc = fontDesc as INamedFontDescription;
					IVisualizationStyleEntry entry;
					// A named font description is resolved through the style by its identifier. If
					// that entry is missing or is not a font, the description's own name, size and
					// style are used.
					if (namedFontDesc != null &&
					    _styleContext != null &&
						_styleContext.Style != null &&
						_styleContext.Style.TryGetEntry(namedFontDesc.Identifier, out entry) == true &&
						entry.Type == VisualizationStyleEntryType.Font)
					{
						IVisualizationStyleFont fontEntry = (IVisualizationStyleFont)entry.Value;
						stFontName = fontEntry.Name;
						iFontHeight = (short)fontEntry.Size;
						fontStyle = fontEntry.Style;
					}
					else
					{
						stFontName = fontDesc.Name;
						iFontHeight = (short)fontDesc.Size;
						fontStyle = fontDesc.Style;
					}
					
					// A named color goes through the style; any other color value is cast to Color
					// directly.
					if (fontDesc.Color is INamedStyleColor)
						cFont = DeriveStyleColor((INamedStyleColor)fontDesc.Color);
					else
						cFont = (Color)fontDesc.Color;
				}
				else // use deprecated code
				{
					// Each legacy attribute falls back to the defaults above when it is absent or
					// has the wrong type. FontFlags reaches the font style only through the text
					// properties service, so without that service the style stays regular.
					uint parameter = 0;

					ITypeNode[] ntFontName = Utilities.FindTypeNodesByAttribute(ntFont[0], "FontName");
					if (ntFontName.Length > 0 && ntFontName[0] is IBasicTypeNode)
					{
						string val = ((IBasicTypeNode)ntFontName[0]).Value as string;
						if (val != null)
							stFontName = val;
					}

					ITypeNode[] ntFontHeight = Utilities.FindTypeNodesByAttribute(ntFont[0], "FontHeight");
					if (ntFontHeight.Length > 0 && ntFontHeight[0] is IBasicTypeNode)
					{
						object val = ((IBasicTypeNode)ntFontHeight[0]).Value;
						if (val != null && val is short)
							iFontHeight = (short)val;
					}

					ITypeNode[] ntFontFlags = Utilities.FindTypeNodesByAttribute(ntFont[0], "FontFlags");
					if (ntFontFlags.Length > 0 && ntFontFlags[0] is IBasicTypeNode)
					{
						object val = ((IBasicTypeNode)ntFontFlags[0]).Value;
						if (val != null && val is uint)
							parameter = (uint)val;
					}

					if (APEnvironment.TextPropertiesServiceOrNull != null)
						fontStyle = APEnvironment.TextPropertiesServiceOrNull.DetermineFontStyle(parameter);

					ITypeNode[] ntFontColor = Utilities.FindTypeNodesByAttribute(ntFont[0], "FontColor");
					if (ntFontColor.Length > 0 && ntFontColor[0] is IBasicTypeNode)
					{
						cFont = GetColorFromObject(((IBasicTypeNode)ntFontColor[0]).Value, false);
					}
				}
			}

			// The height is interpreted in pixels.
			return new Font(stFontName, iFontHeight, fontStyle, GraphicsUnit.Pixel);
		}
		
		/// <summary>
		/// Returns true only for a structured node whose value is a non-empty ArrayList with an
		/// IFontDescription as its first element. Whenever the result is false, fontDesc is null.
		/// </summary>
		private bool IsNewFontConfiguration(ITypeNode tnFont, out IFontDescription fontDesc)
		{
			fontDesc = null;
			IStructuredTypeNodeHasValue structNode = tnFont as IStructuredTypeNodeHasValue;
			if (structNode == null)
				return false;
			
			System.Collections.ArrayList pListe = structNode.Value as System.Collections.ArrayList;
			if (pListe == null)
				return false;
			
			if (pListe.Count < 1)
				return false;
			
			fontDesc = pListe[0] as IFontDescription;
			return fontDesc != null;
		}
		
		
		/// <summary>
		/// Accepts a uint ARGB value or a named style color; null or any other type gives black.
		/// Hollow clears the alpha byte, and otherwise alpha is forced to 0xFF. So 0x00FF0000
		/// becomes opaque 0xFFFF0000, while with hollow it stays 0x00FF0000 and is transparent.
		/// </summary>
		private Color GetColorFromObject(object obj, bool bHollow)
		{  
			uint iColor = (uint)Color.Black.ToArgb();
			
			if (obj != null)
			{
				if (obj is uint)
					iColor = (uint)obj;
				else if (obj is INamedStyleColor)
					iColor = (uint)DeriveStyleColor((INamedStyleColor)obj).ToArgb();
			} 
			
			if (bHollow)
				iColor &= 0x00FFFFFF;
			else
				iColor |= 0xFF000000;
			
			return Color.FromArgb((int)iColor);
		}

		/// <summary>
		/// The frame is hollow when DrawFrameStyle is 5 as a short or int, or the string PS_HOLLOW
		/// in any letter case.
		/// </summary>
		private static bool IsHollow(ITypeNodeTree tnt)
		{
			object obj = GetStructureChildValue(tnt, "DrawFrameStyle");

			if (obj != null)
			{
				if (obj is short)
				{
					return (short)obj == 5;
				}
				else if (obj is int)
				{
					return (int)obj == 5;
				}
				else if ((obj is string) && ((string)obj).Equals("PS_HOLLOW", StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// An int value is cast straight to DashStyle, and strings are matched by name without
		/// regard to letter case. Anything else, including a short or an unknown name, gives Solid.
		/// </summary>
		private static DashStyle DetermineFrameLineStyle(ITypeNodeTree tnt)
		{
			object obj = GetStructureChildValue(tnt, "DrawFrameStyle");

			if (obj != null)
			{
				if (obj is int)
				{
					return (DashStyle)(int)obj;
				}
				else if (obj is string)
				{
					switch (((string)obj).ToUpperInvariant())
					{
						case "PS_SOLID":
							return DashStyle.Solid;

						case "PS_DASH":
							return DashStyle.Dash;

						case "PS_DOT":
							return DashStyle.Dot;

						case "PS_DASHDOT":
							return DashStyle.DashDot;

						case "PS_DASHDOTDOT":
							return DashStyle.DashDotDot;

					}
				}
			}

			return DashStyle.Solid;
		}

		/// <summary>
		/// Accepts a short or an int; a missing value or one of another type gives width 1.
		/// </summary>
		private static int DetermineFrameLineWidth(ITypeNodeTree tnt)
		{
			object width = GetStructureChildValue(tnt, "DrawFrameWidth");

			if (width != null)
			{
				if (width is short)
				{
					return (short)width;
				}

				if (width is int)
				{
					return (int)width;
				}
			}

			return 1;
		}

		private static bool IsClippedFrame(ITypeNodeTree tnt)
		{
			const bool CLIPPING_DEFAULT = false;

			return GetBoolValue(tnt, "Clipping", CLIPPING_DEFAULT);
		}

		private static bool IsClippedGroupBox(ITypeNodeTree tnt)
		{
			const bool CLIPPING_GROUPBOX_DEFAULT = false;

			return GetBoolValue(tnt, "ClippingGroupBox", CLIPPING_GROUPBOX_DEFAULT);
		}

		/// <summary>
		/// Uses the first ScaleType node and compares its name without regard to letter case. A
		/// missing node, a non-string value or an unknown name gives ScaleType.None.
		/// </summary>
		public static ScaleType DetermineFrameType(ITypeNodeTree tnt)
		{
			ITypeNode[] ntScale = Utilities.FindTypeNodesByAttribute(tnt, "ScaleType");

			if (ntScale.Length > 0 && ntScale[0] is IBasicTypeNode)
			{
				if (((IBasicTypeNode)ntScale[0]).Value is string)
				{
					string s = (string)((IBasicTypeNode)ntScale[0]).Value;

					if (string.Compare(s, "ANISOTROPIC", StringComparison.OrdinalIgnoreCase) == 0)
					{
						return ScaleType.Anisotropic;
					}
					else if (string.Compare(s, "FIXED", StringComparison.OrdinalIgnoreCase) == 0)
					{
						return ScaleType.Fixed;
					}
					else if (string.Compare(s, "SCROLLABLE", StringComparison.OrdinalIgnoreCase) == 0)
					{
						return ScaleType.Scrollable;
					}
					else if (string.Compare(s, "SCROLLABLE_DYNAMIC", StringComparison.OrdinalIgnoreCase) == 0)
					{
						return ScaleType.ScrollableDynamic;
					}
				}
			}

			return ScaleType.None;
		}

		/// <summary>
		/// A bool value is returned as it is. The string FRAME gives true, and NO_FRAME gives false
		/// and sets bNoFrame; both comparisons are case-sensitive. A missing node reaches here as
		/// the boxed default false from GetValue, and any other value gives false.
		/// </summary>
		internal static bool DoDrawFrame(ITypeNodeTree tnt, out bool bNoFrame)
		{
			bNoFrame = false;

			object obj = GetValue(tnt, "DrawFrame", false);

			if (obj != null)
			{
				if (obj is bool)
					return (bool)obj;

				if (obj is string)
				{
					if ((string)obj == "NO_FRAME")
						bNoFrame = true;

					if ((string)obj == "FRAME")
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the default, boxed, when no node has the attribute, and null when the first
		/// match is not a basic node.
		/// </summary>
		private static object GetValue(ITypeNodeTree tnt, string stNodeAttr, bool bDefaultValue)
		{
			ITypeNode[] tns = Utilities.FindTypeNodesByAttribute(tnt, stNodeAttr);

			if (tns.Length == 0)
				return bDefaultValue;
			
			if(tns[0] is IBasicTypeNode)
				return ((IBasicTypeNode)tns[0]).Value;

			return null;
		}

		/// <summary>
		/// When the first match is a basic node, only the bool value true gives true; a non-bool
		/// value gives false, not the default. The default is used only when no node matches or the
		/// first match is not basic.
		/// </summary>
		private static bool GetBoolValue(ITypeNodeTree tnt, string stNodeAttr, bool bDefaultValue)
		{
			ITypeNode[] tns = Utilities.FindTypeNodesByAttribute(tnt, stNodeAttr);

			if (tns.Length == 0)
				return bDefaultValue;
			
			if(tns[0] is IBasicTypeNode)
			{
				IBasicTypeNode tn = (IBasicTypeNode)tns[0];
				return tn.Value is bool && (bool)tn.Value;
			}

			return bDefaultValue;
		}

		private static object GetStructureChildValue(ITypeNodeTree tnt, string stNodeAttr)
		{
			return GetStructureChildValue(Utilities.FindTypeNodesByAttribute(tnt, stNodeAttr), stNodeAttr);
		}

		/// <summary>
		/// For each node carrying the attribute, the attribute's value names one of its children.
		/// The first basic child with that name (ignoring letter case) and a non-null value wins,
		/// with nodes searched in order. Returns null if no child matches.
		/// </summary>
		private static object GetStructureChildValue(ITypeNode[] tns, string stNodeAttr)
		{
			foreach (ITypeNode tnParent in tns)
			{
				string stValueChild = tnParent.Attributes.GetAttributeValue(stNodeAttr);

				IStructuredTypeNode tnStruct = tnParent as IStructuredTypeNode;

				if (tnStruct != null)
				{
					foreach (ITypeNode tnChildTemp in tnStruct)
					{
						IBasicTypeNode tnChild = tnChildTemp as IBasicTypeNode;
						if (tnChild == null)
							continue;

						if (tnChild.Name.Equals(stValueChild, StringComparison.OrdinalIgnoreCase))
						{
							if (tnChild.Value != null)
								return tnChild.Value;
						}
					}
				}
			}

			return null;
		}
		
		/// <summary>
		/// Looks the color up in the style by its canonical name and uses the entry only when it is
		/// a color. With no style, or no matching color entry, the color's original value is used.
		/// </summary>
		private Color DeriveStyleColor(INamedStyleColor styleColor)
		{
			System.Diagnostics.Debug.Assert(styleColor != null, "styleColor != null");
			if (_styleContext == null || _styleContext.Style == null)
				return styleColor.OriginalColor;
			
			IVisualizationStyleEntry entry;
			if (_styleContext.Style.TryGetEntry(styleColor.CanonicalName, out entry) == true &&
			    entry.Type == VisualizationStyleEntryType.Color)
			{
				return (Color)entry.Value;
			}
			
			return styleColor.OriginalColor;
		}

		/// <summary>
		/// Replaces the style context without clearing the cache, so entries built under an earlier
		/// context stay until they are invalidated.
		/// </summary>
		internal void SetStyleContext(int nProjectHandle, Guid objectGuid)
		{
			_styleContext = new StyleHelper(nProjectHandle, objectGuid);
		}

		/// <summary>
		/// Keyed by element identification, so elements that share an identification share one
		/// entry.
		/// </summary>
		Dictionary<Guid, ScaledElementProperties> _cache = new Dictionary<Guid, ScaledElementProperties>();
		StyleHelper _styleContext;
		/// <summary>
		/// Used for elements other than TabControl and Frame, and when a size of -1 cannot be
		/// resolved from the style.
		/// </summary>
		internal const int SCROLLBARSIZE_DEFAULT = 20;
		static Font s_DefaultFont = new Font("Arial", 12);
		static Color s_DefaultFontColor = Color.Black;
		static StringFormat s_DefaultStringFormat = StringFormat.GenericDefault;
	}

	/// <summary>
	/// Immutable result of one cache lookup. A null text is stored as empty, and a null font is
	/// rejected.
	/// </summary>
	internal class ScaledElementProperties
	{
		public ScaledElementProperties(ScaleType sc, bool bClipped, bool bDrawFrame, int iFrameLineWidth,
									   DashStyle dsFrame, Color frameColor, string stText,
									   Font font, Color cFont, StringFormat sfText, int iControlFrameBorder,
									   int iControlTextFrameBorder, int iOffsetY, PaintOffsetDirection paintOffsetDirection, bool bNoFrame)
		{
			if (font == null)
				throw new ArgumentNullException("font");
			
			if (stText == null)
				stText = string.Empty;
			
			_scaleType = sc;
			_bClipped = bClipped;
			_bDrawFrame = bDrawFrame;
			_iFrameLineWidth = iFrameLineWidth;
			_dsFrame = dsFrame;
			_cFrame = frameColor;
			_stText = stText;
			_font = font;
			_cFont = cFont;
			_sfText = sfText;
			_iControlFrameBorder = iControlFrameBorder;
			_iControlTextFrameBorder = iControlTextFrameBorder;
			_iOffsetY = iOffsetY;
			_paintOffsetDirection = paintOffsetDirection;
			_bNoFrame = bNoFrame;
		}
		
		internal PaintOffsetDirection PaintOffsetDirection
		{
			get
			{
				return _paintOffsetDirection;
			}
		}
		
		internal int ControlFrameBorder
		{
			get
			{
				return _iControlFrameBorder;
			}
		}
		
		internal int ControlTextFrameBorder
		{
			get
			{
				return _iControlTextFrameBorder;
			}
		}
		
		internal int OffsetY
		{
			get
			{
				return _iOffsetY;
			}
		}

		internal ScaleType ScaleType
		{
			get
			{
				return _scaleType;
			}
		}

		public bool Clipped
		{
			get
			{
				return _bClipped;
			}
		}
		
		public bool DrawFrame
		{
			get
			{
				return _bDrawFrame;
			}
		}
		
		public bool NoFrame
		{
			get
			{
				return _bNoFrame;
			}
		}

		public Color FrameColor
		{
			get
			{
				return _cFrame;
			}
		}

		public int FrameLineWidth
		{
			get
			{
				return _iFrameLineWidth;
			}
		}

		public DashStyle DashStyle
		{
			get
			{
				return _dsFrame;
			}
		}

		public string Text
		{
			get
			{
				return _stText;
			}
		}

		public Font Font
		{
			get
			{
				return _font;
			}
		}

		public Color FontColor
		{
			get
			{
				return _cFont;
			}
		}

		public StringFormat TextFormat
		{
			get
			{
				return _sfText;
			}
		}
		
		ScaleType _scaleType;
		bool _bClipped;
		bool _bDrawFrame;
		bool _bNoFrame;
		int _iFrameLineWidth;
		int _iOffsetY;
		DashStyle _dsFrame;
		Color _cFrame;	
		string _stText;
		Font _font;
		Color _cFont;
		StringFormat _sfText;
		PaintOffsetDirection _paintOffsetDirection;
		int _iControlFrameBorder;
		int _iControlTextFrameBorder;
	}
	
	/// <summary>
	/// ToString gives the localized pattern filled with the element type; a null type is rejected
	/// in the constructor.
	/// </summary>
	class ElementNotInstalledException : Exception
	{
		public ElementNotInstalledException(string stElementType)
		{
			if (stElementType == null)
				throw new ArgumentNullException("stElementType");

			_stElementType = stElementType;
		}

		public override string ToString() 
		{
			return string.Format(Strings.ElementNotInstalled_Pattern, _stElementType);
		}

		string _stElementType;
	}
}
