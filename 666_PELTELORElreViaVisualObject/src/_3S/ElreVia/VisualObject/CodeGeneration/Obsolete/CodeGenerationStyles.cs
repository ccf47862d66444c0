using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Utilities;
using VisualObjectStrings = PELTELOR.ElreVia.VisualObject.Strings;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// Compilecode-Styles-Generierungsklasse.
	/// </summary>
	internal class CodeGenerationStyles
	{
		/// <summary>
		/// Ctor für autogenerierungscode.
		/// </summary>
		internal CodeGenerationStyles(IVisualManagerObject vmo, ILibraryIdentifiers idents)
		{
			// Checks run only in debug builds. A null vmo or null view settings fails later with a
			// NullReferenceException.
			Debug.Assert(vmo != null, "vmo != null");
			Debug.Assert(idents != null, "idents != null");

			IVisualManagerViewSettings5 viewSettings = vmo.ViewSettings as IVisualManagerViewSettings5;
			Debug.Assert(viewSettings != null, "viewSettings != null");

			_vmo = vmo;
			_stReferencedStyle = viewSettings.VisualizationStyle;
			_idents = idents;

			// With no referenced style, nothing is looked up and GVLDeclaration becomes an empty
			// string.
			if (_stReferencedStyle != null)
			{
				try
				{
					_style = APEnvironment.VisualizationStylesRepository.FindStyle(_stReferencedStyle);
				}
				catch (Exception ex)
				{
					_stFatalError = ex.Message;
				}
			}
		}
		#region Deklaration
		internal void DeclareStyleFBVariables(DeclarationHelper dh)
		{
			Debug.Assert(dh != null, "dh != null");
			Debug.Assert(string.IsNullOrEmpty(dh.AdditionalDeclarations), "string.IsNullOrEmpty(dhTheVisu.AdditionalDeclarations)");

			// The generated key and font prefixes and the array and instance names are passed to
			// dh before the style declaration is attached.
			dh.InvalidatePrefix(StyleEntryKeyPrefix);
			dh.InvalidatePrefix(FontVarPrefix);
			dh.InvalidateVarName(StyleEntriesArray);
			dh.InvalidateVarName(StyleFBInst);

			dh.AdditionalDeclarations = GVLDeclaration;
		}

		/// <summary>
		/// Deklarationen für die, als "Named Object" gekennzeichneten Styleeinträge (siehe <see cref="StylesNamedObjectsHelper"/>)
		/// hinzufügen.
		/// </summary>
		internal void DeclareNamedObjects(DeclarationHelper dh)
		{
			Debug.Assert(dh != null, "dh != null");

			// When no style was found, initialization does nothing and no named objects are
			// declared.
			InitializeCodeGen();
			if (_style != null)
			{
				Debug.Assert(_namedObjects != null, "_namedObjects != null");
				dh.QualifiedOnly = true;
				dh.AddVariables(_namedObjects);
			}
		}
		#endregion

		#region Initialisierung
		/// <summary>
		/// Initialisiert abhängig vom betreffenden Style.
		/// </summary>
		private void InitializeCodeGen()
		{
			// Runs at most once after success. While _style is null it keeps returning early, and
			// the lists stay null.
			if (_bInitialized)
				return;
			if (_style == null)
				return;

			_keyDecls = new List<string>(_style.StyleEntries.Count);
			_fontDecls = new List<string>();
			_entryDecls = new List<string>(_style.StyleEntries.Count);
			_namedObjects = new List<VarInfo>();

			// TargetVisu Profil der aktuellen Targetvisu prüfen
			System.Version vCurrentVisuProfileVersion = Utilities.GetCurrentVisuElemsVersion();

			if (_style is IVisualizationStyle2)
			{
				IVisualizationStyle2 style2 = _style as IVisualizationStyle2;
				if (style2.OptionalRequiredVisuLibraryVersion != null)
				{
					System.Version vRequiredVisuProfileVersion = style2.OptionalRequiredVisuLibraryVersion;
					//die Visualisierung läuft mit einer älteren Runtime als die Stilvorlage benötigt
					if (vCurrentVisuProfileVersion == null || vCurrentVisuProfileVersion < vRequiredVisuProfileVersion)
					{
						_warningDecls = new List<string>();
						string stWarning = string.Format("{0}VisuProfileVersionDontMatch", StyleEntryKeyPrefix);
						_warningDecls.Add(string.Format("{0} : BOOL;", stWarning)); 
					}
				}
			}

			ICollection<IVisualizationStyleEntry> colSortedEntries = GetSortedStyleEntries(_style);
			int iIndex = 0;
			foreach (IVisualizationStyleEntry entry in colSortedEntries)
			{
                // Gradient entries get no key, entry or font declaration. iIndex is not advanced
                // for them, so key variable numbers stay contiguous with the array positions.
                if (entry.Type == VisualizationStyleEntryType.Gradient)
                {
                    continue;
                }

				// The STRING length equals the key's length. For key "Col1" this gives STRING(4)
				// := 'Col1'.
				_keyDecls.Add(
					string.Format("{0}{1} : STRING({2}) := '{3}';", SimpleVarsAttribute,
						StringVar(iIndex), entry.Key.Length, entry.Key));
				int iFontIndex = -1;
				if (entry.Type == VisualizationStyleEntryType.Font)
				{
					// Font variables are numbered separately from keys. The first font entry gets
					// Font__0, whatever its key index is.
					iFontIndex = _fontDecls.Count;
					string stInitValue = GetFontInitValue((IVisualizationStyleFont)entry.Value);
					_fontDecls.Add(
						string.Format("{0}{1} : {2} := {3};", SimpleVarsAttribute,
							FontVar(iFontIndex), _idents.VisuStructFont, stInitValue));

					// Named Object
					AddNamedObject(StylesNamedObjectsHelper.GetNamedObjectIdentifier(entry.Key, false),
						_idents.VisuStructFont, stInitValue);
				}
				StyleTypeHelper sth = new StyleTypeHelper(entry, _idents, iFontIndex);
				// One array element is added per key declaration, so _entryDecls.Count always
				// equals _keyDecls.Count. FillStyleDeclaration relies on this for the array
				// bounds.
				_entryDecls.Add(
					string.Format("( pstKey := ADR({0}), styleType := {1}, styleValue := ({2} := {3}) )",
						StringVar(iIndex), sth.Type, sth.ValueComponent, sth.Value));

				// Named Object
				if (entry.Type == VisualizationStyleEntryType.Color)
				{
					AddNamedObject(StylesNamedObjectsHelper.GetNamedObjectIdentifier(entry.Key, false),
						"DWORD", sth.Value);
				}
				// Only reached for non-gradient entries, so the key, array and variable numbering
				// never has gaps.
				iIndex++;
			}

			_bInitialized = true;
		}

		private void AddNamedObject(string stVarName, string stType, string stInitValue)
		{
			Debug.Assert(stVarName != null, "stVarName != null");
			Debug.Assert(stType != null, "stType != null");
			Debug.Assert(stInitValue != null, "stInitValue != null");

			VarInfo vi = VarInfo.Create();
			vi.vartype = Operator.VAR_GLOBAL;
			vi.name = stVarName;
			vi.type = stType;
			vi.InitValueString = stInitValue;
			vi.constant = true;
			_namedObjects.Add(vi);
		}
		#endregion

		#region Deklaration

		/// <summary>
		/// Erzeugt die Variablendeklarationen der Styles als globalen Variablenblock.
		/// </summary>
		/// <remarks>
		/// Der Rückgabestring wird einmal erzeugt und bei nachfolgenden Aufrufen wiederverwendet.
		/// </remarks>
		private string GVLDeclaration
		{
			get
			{
				// Initialization must come first so that the lists exist before
				// FillStyleDeclaration reads them.
				InitializeCodeGen();
				// The text is built only once. Later changes to the style or to the version check
				// do not show up in it.
				if (_stDeclararation != null)
				{
					return _stDeclararation;
				}

				if (_stReferencedStyle != null)
				{
					StringBuilder sb = new StringBuilder();
					VisualSourcePosition vsp = new VisualSourcePosition();
					vsp.IsVisuManagerGeneralPosition = true;
					vsp.VisuManagerGeneralPosition = 1;
					sb.AppendLine(vsp.PositionPragma);
					sb.AppendLine("VAR_GLOBAL");

					if (_stFatalError == null)
					{
						if (_style != null)
						{
							FillStyleDeclaration(sb);
						}
						else
						{
							string stText = string.Format(VisualObjectStrings.VisualStyleNotInstalled, Utilities.MaskIecEscapeCharacters(_stReferencedStyle));
							sb.AppendLine(string.Format("{{warning '{0}' show_compile}}", stText));
						}
					}
					else
					{
						sb.AppendLine(string.Format("{{error 'Internal error during generating styles code: {0}'}}", Utilities.MaskIecEscapeCharacters(_stFatalError)));
					}

					sb.AppendLine("END_VAR");

					_stDeclararation = sb.ToString();
				}
				else
				{
					// The empty string is cached too, so callers get "" and not null when no style
					// is referenced.
					_stDeclararation = string.Empty;
				}
				return _stDeclararation;
			}
		}

		/// <summary>
		/// Fills the stringbuilder with the Style declaration.
		/// </summary>
		/// <param name="sb">StringBuilder</param>
		private void FillStyleDeclaration(StringBuilder sb)
		{
			Debug.Assert(sb != null, "sb != null");
			Debug.Assert(_keyDecls != null, "_keyDecls != null");
			Debug.Assert(_entryDecls != null, "_entryDecls != null");
			Debug.Assert(_fontDecls != null, "_fontDecls != null");

			// This is only a capacity guess of about 300 characters per style entry. It does not
			// limit the output.
			sb.EnsureCapacity(_keyDecls.Count * 300);

			// Key declarations
			foreach (string stDecl in _keyDecls)
			{
				sb.AppendLine(stDecl);
			}

			// Special declarations for fonts
			foreach (string stDecl in _fontDecls)
			{
				sb.AppendLine(stDecl);
			}

			// Styles-Array
			if (_keyDecls.Count > 0)
			{
				// The upper bound is Count - 1. For three keys this gives ARRAY[0..2].
				sb.AppendLine(string.Format("{0}{1} : ARRAY[0..{2}] OF {3} := [",
					PointerVarsAttributes, StyleEntriesArray, _keyDecls.Count - 1, _idents.VisuStruct_StyleEntry));

				bool bFirst = true;
				foreach (string stDecl in _entryDecls)
				{
					// The comma is written before every element except the first, so the list has
					// no trailing comma before "];".
					if (!bFirst)
					{
						sb.Append(",");
					}
					bFirst = false;
					sb.AppendLine(stDecl);
				}

				sb.AppendLine("];");

				sb.AppendLine(string.Format("{0}{1} : {2} := (_aValues := ADR({3}), _iValueCount := {4});",
					PointerVarsAttributes, StyleFBInst, _idents.VisualizationStyle,
					StyleEntriesArray, _keyDecls.Count));
			}
			else
			{
				// With no usable entries, the instance is still declared, with a zero pointer and
				// a count of 0, so the instance variable always exists.
				sb.AppendLine(string.Format("{0}{1} : {2} := (_aValues := 0, _iValueCount := 0);",
					PointerVarsAttributes, StyleFBInst, _idents.VisualizationStyle));
			}

			// TargetVisu Profil der aktuellen Targetvisu prüfen
			if (_warningDecls != null)
			{
				// The warning variable is written last, after the style instance.
				foreach (string stDecl in _warningDecls)
				{
					sb.AppendLine(stDecl);
				}
			}
		}
		#endregion

		#region Private Hilfsfunktionen

		/// <summary>
		/// Gibt einen vollständigen Attribut-String für Zeigervariablen (incl. {}) zurück.
		/// </summary>
		private string PointerVarsAttributes
		{
			get
			{
				// Pointer and simple variables currently carry the same init-on-online-change
				// attribute.
				return string.Format("{{attribute '{0}'}}",
					CompileAttributes.ATTRIBUTE_INIT_ON_ONLCHANGE);
			}
		}

		/// <summary>
		/// Gibt einen vollständigen Attribut-String für sonstige Variablen (incl. {}) zurück.
		/// </summary>
		private string SimpleVarsAttribute
		{
			get
			{
				return string.Format("{{attribute '{0}'}}",
					CompileAttributes.ATTRIBUTE_INIT_ON_ONLCHANGE);
			}
		}

		/// <summary>
		/// Gibt einen Wert für einen Font-Initialisierungsstring zurück.
		/// </summary>
		/// <returns>Wert, der in einem Font-Element (bei var-Declarationen) für die Initialisierung eingefügt werden kann.</returns>
		private string GetFontInitValue(IVisualizationStyleFont font)
		{
			Debug.Assert(font != null, "font != null");
			return string.Format("(Name := '{0}', Height := {1}, Flags := {2}, CharSet := 0)",
				font.Name, font.Size, Utilities.ConvertFontStyle(font.Style));
		}

		private static string StringVar(int iIndex)
		{
			// This gives names such as "g__VisuStyle__Key__0". The index must match the position
			// in the styles array.
			return string.Format(StyleEntryKeyPrefix + iIndex);
		}

		private static string FontVar(int iIndex)
		{
			return string.Format(FontVarPrefix + iIndex);
		}

		/// <summary>
		/// Gewinnt eine alphabetisch sortierte Liste der IVisualizationStyleEntry-Objekte eines Styles.
		/// </summary>
		private static ICollection<IVisualizationStyleEntry> GetSortedStyleEntries(IVisualizationStyle style)
		{
			Debug.Assert(style != null, "style != null");
			List<IVisualizationStyleEntry> listReturn;
			listReturn = new List<IVisualizationStyleEntry>(style.StyleEntries);
			// Ordinal sorting by key gives the same declaration order every time, whatever order
			// the repository returns.
			listReturn.Sort(
				(entry1, entry2) =>
					{
						return string.Compare(entry1.Key, entry2.Key, StringComparison.Ordinal);
					});
			return listReturn;
		}
		#endregion

		#region Hilfsklasse StyleTypeHelper

		/// <summary>
		/// Hilfsklasse zur Generierung des Codecodes eines Style-Values.
		/// </summary>
		private class StyleTypeHelper
		{
			private string _stType;
			private string _stValueComponent;
			private string _stValue;

			/// <summary>
			/// Erzeugt benötigten Werte für einen Style-Eintrag.
			/// </summary>
			/// <param name="styleEntry">StyleEntry.</param>
			/// <param name="idents">Methode zur Generierung der vollqulifizierten IEC-Namen.</param>
			/// <param name="iFontIndex">Font-Variable (Pointer).</param>
			public StyleTypeHelper(IVisualizationStyleEntry styleEntry, ILibraryIdentifiers idents, int iFontIndex)
			{
				Debug.Assert(styleEntry != null, "styleEntry != null");
				Debug.Assert(idents != null, "idents != null");

				string stSuffix = null;
				switch (styleEntry.Type)
				{
					case VisualizationStyleEntryType.Color:
						stSuffix = "StyleColor";
						_stValueComponent = "udiValue";
						// Holds the ARGB value as unsigned hex. Opaque red (A=255, R=255, G=0,
						// B=0) gives 16#FFFF0000.
						_stValue = string.Format("16#{0:X}", (uint)((Color)styleEntry.Value).ToArgb());
						break;

					case VisualizationStyleEntryType.DWord:
						stSuffix = "StyleUDINT";
						_stValueComponent = "udiValue";
						// The unboxing casts need the boxed value to have exactly this type. A
						// different boxed type throws InvalidCastException.
						_stValue = ((uint)styleEntry.Value).ToString();
						break;

					case VisualizationStyleEntryType.Int:
						stSuffix = "StyleDINT";
						_stValueComponent = "diValue";
						_stValue = ((int)styleEntry.Value).ToString();
						break;

					case VisualizationStyleEntryType.String:
						stSuffix = "StyleString";
						_stValueComponent = "pstrValue";
						// The string value is escaped for an IEC string literal before it is inserted into the quotes.
						_stValue = string.Format("ADR('{0}')", Utilities.MaskIecEscapeCharacters(Convert.ToString(styleEntry.Value)));
						break;

					case VisualizationStyleEntryType.Font:
						Debug.Assert(iFontIndex != -1, "iFontIndex != -1");
						stSuffix = "StyleFont";
						_stValueComponent = "pFont";
						// Points to the font variable declared for this entry. This requires the
						// caller to pass the index it used in _fontDecls.
						_stValue = string.Format("ADR({0})", FontVar(iFontIndex));
						break;

					default:
						Debug.Fail("Unexpected type of style value: " + styleEntry.Type);
						// An unknown entry type stops code generation, even in release builds.
						throw new InvalidOperationException("Unexpected type of style value: " + styleEntry.Type);
				}

				Debug.Assert(stSuffix != null, "stSuffix != null");
				// For example, the enum type name with StyleColor gives "<enum>.StyleColor".
				_stType = string.Format("{0}.{1}", idents.VisuEnum_StyleEntryType, stSuffix);
			}

			/// <summary>
			/// Gibt den Type des Style-Wertes zurück (IEC-vollqualifizierter Name des Styleenum-Wertes).
			/// </summary>
			public string Type
			{
				get { return _stType; }
			}


			/// <summary>
			/// Gibt die Komponente der Union zurück, auf die der Wert schreibt.
			/// </summary>
			public string ValueComponent
			{
				get { return _stValueComponent; }
			}

			/// <summary>
			/// Gibt den Wert des Styles zurück (gemäß Typangabe).
			/// </summary>
			public string Value
			{
				get { return _stValue; }
			}
		}
		#endregion

		#region Attribute

		private IVisualManagerObject _vmo;
		private string _stReferencedStyle;
		private ILibraryIdentifiers _idents;
		private IVisualizationStyle _style;
		private string _stFatalError;
		private string _stDeclararation;
		private bool _bInitialized;

		private List<string> _keyDecls;
		private List<string> _fontDecls;
		private List<string> _entryDecls;

		private List<VarInfo> _namedObjects;

		/// <summary>
		/// Warnungsdeklarationen, falls die Runtime älter ist als vom Style benötigt.
		/// </summary>
		private List<string> _warningDecls;

		/// <summary>
		/// Prefix einer Stringvariablen mit Key -> VarName
		/// </summary>
		private const string StyleEntryKeyPrefix = "g__VisuStyle__Key__";

		/// <summary>
		/// Prefix einer Fontvariablen -> VarName
		/// </summary>
		private const string FontVarPrefix = "g__VisuStyle__Font__";

		/// <summary>
		/// Array aller Styleentries -> VarName
		/// </summary>
		private const string StyleEntriesArray = "g__VisuStyle__EntriesArray";

		/// <summary>
		/// Function-Block-Instanz (der Style-FB) -> VarName
		/// </summary>
		private const string StyleFBInst = "g__VisuStyle__Inst";
		#endregion
	}
}
