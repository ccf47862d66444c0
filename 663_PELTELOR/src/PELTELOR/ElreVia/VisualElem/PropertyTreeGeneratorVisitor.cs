/*
 * Walks a type-node tree with the visitor pattern and builds the matching property-view tree,
 * choosing for each visible node an item type, data object, editor and renderer from its
 * attributes, its value, the visualization style and the target constraints. The constructor
 * pushes the root view node on m_ParentStack. Each visit method that creates a node peeks the
 * stack for its parent, calls CreatePropertyNode, and pushes the new node while the children are
 * visited, so invisible containers with visible children flatten into the nearest visible
 * ancestor. Every created view node is recorded in the two caller-supplied hashtables, and helper
 * methods append extra transparency, unit-conversion and constant-or-expression nodes. SetCaller
 * must run before visiting nodes with an EditorType attribute, since that path reads _caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.RendererEditor;
using PELTELOR.ElreVia.VisualElem.RendererEditor.Application;
using PELTELOR.ElreVia.VisualElem.RendererEditor.Object;
using PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;
using Debug = System.Diagnostics.Debug;

using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualElem
{
	public class PropertyTreeGeneratorVisitor : ITypeNodeVisitor
	{
	#region Members
		/// <summary>
		/// Caller-owned table filled during the walk: maps each created property-view item to the
		/// CRC id of its type node, and for the extra nodes also maps the extra view node itself to
		/// its type node.
		/// </summary>
		private readonly Hashtable m_htPropertyViewItem2TypeNodeId;
		
		/// <summary>
		/// Caller-owned table mapping a type node's CRC id, and the type node object itself, to the
		/// property-view node created for it; extra constant-or-expression and conversion nodes are
		/// also stored under the CRC id with the paramMask bit set. The TraceAppearance branch
		/// reads this table back to find a node created earlier in the walk.
		/// </summary>
		private readonly Hashtable m_htTypeNodeId2PropertyNode;
		
		/// <summary>
		/// Copied into the Tag of each item at the start of CreatePropertyNode; later stages of
		/// that method may replace it, so it is a default rather than a guaranteed value.
		/// </summary>
		private object _tagToSet;

		private readonly IPropertyViewEditorFactory _textIntellisenseEditorFactory;

		private readonly IPropertyViewEditorFactory _inputAssistantEditorFactory;

		private readonly IPropertyViewEditorFactory _inputAssistantDateTimeCategoryEditorFactory;

		private readonly IPropertyViewEditorFactory _inputAssistantEditorWithUnitConversionFactory;

		private readonly IPropertyViewEditorFactory _linkedVariableTreeTableViewEditorFactory;
		
		private readonly IPropertyViewEditorFactory _traceEditorFactory;
		
		private readonly IPropertyViewEditorFactory _XYChartEditorFactory;

		private readonly IPropertyViewEditorFactory _traceAppearanceEditorFactory;
		
		private readonly IPropertyViewEditorFactory _activeXEditorFactory;
		
		private readonly IPropertyViewEditorFactory _imagePoolEditorFactory;
		
		private readonly IPropertyViewEditorFactory _imageConstantOrVariableEditorFactory;
		
		private readonly IPropertyViewEditorFactory _imagePoolWithDefaultEditorFactory;

		private readonly IPropertyViewEditorFactory _sliderScaleProportionEditorFactory;

		private readonly IPropertyViewRendererFactory _sliderScaleProportionRendererFactory;

		private readonly InputAssistantApplicationEditorFactory _applicationEditorFactory;

		private readonly FontSizeVariableTreeTableViewEditorFactory _fontSizeVariableEditorFactory;
	
		/// <summary>
		/// Holds the property-view node that new nodes attach to; the root from the constructor
		/// stays at the bottom, and each push in a visit method is matched by a pop after that
		/// node's children.
		/// </summary>
		private readonly Stack m_ParentStack = new Stack();

		/// <summary>
		/// The nodes last seen with ApplyTarget and ApplySource are kept across calls; an Apply
		/// node captures whatever both fields hold at that moment, so source and target must be
		/// visited before it or the action receives null.
		/// </summary>
		private ITypeNode _applyTargetNode;
		
		private ITypeNode _applySourceNode;

		/// <summary>
		/// Element whose properties are shown; set through SetCaller and read by the trace, chart,
		/// data-source, application and dynamic-array editors and by the type-name checks in
		/// CreatePropertyNode.
		/// </summary>
		private GenericVisualElem _caller;

		private readonly IVisualElemTargetConstraint[] _targetConstraints;

		private readonly IVisualizationStyle _style;

		/// <summary>
		/// Named colours allowed by the style and the TargetColors constraint, or null when none
		/// remain; null makes the colour and font paths fall back to plain unnamed wrappers and
		/// ARGB values.
		/// </summary>
		private object[][] _namedColors;

		/// <summary>
		/// Named fonts allowed by the style and the TargetFonts constraint, or null when none
		/// remain; the font branches test this field to choose between named-font and plain font
		/// wrappers.
		/// </summary>
		private ICollection<INamedFontDescription> _namedFonts;

		private Guid _owningObjectGuid;

		/// <summary>
		/// A value of -1 means no project: the constructor then creates no project-bound editor
		/// factories, and CheckGeneralTransparencySettings returns false.
		/// </summary>
		private readonly int _nProjectHandle;

		private readonly string _stElementName;

		/// <summary>
		/// Tracks hidden-member information pushed and popped around child visits; NodeIsVisible
		/// consults it outside diff mode, and CreatePropertyNode takes description overrides from
		/// it.
		/// </summary>
		private readonly RecursivePropertyTreeGenerationInfo _recursiveInfo;

		/// <summary>
		/// Whole description tree, searched by attribute for Resolution, DataSource and
		/// additional-child nodes, and handed to the visibility evaluator, the enum wrapper and the
		/// image-pool editor.
		/// </summary>
		private readonly ITypeNodeTree _descriptionTree;

		private readonly bool _bTargetVisuLight;

		/// <summary>
		/// Set when the tree is built for a comparison view: all visibility filters except the
		/// Visible attribute and the overlay check are skipped, transparency counts as usable, and
		/// items are attached through ItemNoClone and tagged with their type nodes.
		/// </summary>
		private readonly bool _forDiff;

		/// <summary>
		/// Computed once in the constructor; ShowTransparencyNode returns it when no alpha below
		/// 255 is found, and GradientColor items receive it as their Tag.
		/// </summary>
		private readonly bool _bTransparencyUsable;
	#endregion Members

	#region Constructor
		/// <summary>
		/// Stores the inputs and derives style data and transparency before any visit.
		/// FillStyleInfo reads _style and _targetConstraints, so it must follow their assignment,
		/// and CheckGeneralTransparencySettings likewise needs the project handle, owning GUID and
		/// constraints already set. Passing -1 as nProjectHandle leaves the project-bound factories
		/// null, so later steps that test a factory for null skip it.
		/// </summary>
		public PropertyTreeGeneratorVisitor(	IPropertyViewNode pnRoot, ITypeNodeTree DescriptionTree,
												Hashtable htPropertyViewItem2TypeNodeId, Hashtable htObject2PropertyNode, 
												int nProjectHandle, Guid owningObjectGuid,
												IVisualElemTargetConstraint[] targetConstraints, 
												IVisualizationStyle style,
												string stElementName,
												IVisualElementIdentification5 veIdent,
			                                    bool forDiff)
		{  					
			_recursiveInfo=new RecursivePropertyTreeGenerationInfo(targetConstraints,veIdent);
			_targetConstraints = targetConstraints;
			_owningObjectGuid = owningObjectGuid;
			_nProjectHandle = nProjectHandle;
			_style = style;
			FillStyleInfo();
			_stElementName = stElementName;		
			_descriptionTree=DescriptionTree;
			_forDiff = forDiff;
						
			// The root becomes the bottom of the parent stack; top-level type nodes are appended
			// directly to it.
			m_ParentStack.Push(pnRoot);				
			Debug.Assert(htPropertyViewItem2TypeNodeId != null);
			Debug.Assert(htObject2PropertyNode != null);
			this.m_htPropertyViewItem2TypeNodeId	= htPropertyViewItem2TypeNodeId;
			this.m_htTypeNodeId2PropertyNode		= htObject2PropertyNode;

			// Diff mode treats transparency as usable without querying any project objects.
			if (forDiff)
			{
				_bTransparencyUsable = true;
			}
			else
			{
				_bTransparencyUsable = CheckGeneralTransparencySettings();
			}
			
			if(nProjectHandle != -1)
			{
				// The intellisense text editor exists only when a standard text file is
				// configured; without it MultiLineString items keep the plain multi-line type.
				if (!string.IsNullOrEmpty(OptionHelper.StandardTextFile))
				{
					_textIntellisenseEditorFactory = new TextIntellisenseEditorFactory(nProjectHandle, owningObjectGuid, OptionHelper.StandardTextFile);
				}
								
				// Several factories receive expression categories for the same project and owning
				// object; GetExpressionCategoriesWithContext is called separately for each of
				// them.
				_inputAssistantEditorFactory = new InputAssistantTextBoxEditorFactory(nProjectHandle, owningObjectGuid, 
					CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, owningObjectGuid));
				_inputAssistantDateTimeCategoryEditorFactory = new InputAssistantTextBoxDateTimeCategoryEditorFactory(nProjectHandle, owningObjectGuid);
				_inputAssistantEditorWithUnitConversionFactory = new InputAssistantTextBoxAndUnitConversionEditorFactory
					(nProjectHandle, owningObjectGuid, 
					CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, owningObjectGuid));
				
				_linkedVariableTreeTableViewEditorFactory =
					new RendererEditor.LinkedVariable.LinkedVariableTreeTableViewEditorFactory(nProjectHandle, owningObjectGuid, 
					CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, owningObjectGuid));
				_traceEditorFactory = new InputAssistantTraceEditorFactory(nProjectHandle, owningObjectGuid);
				_traceAppearanceEditorFactory =
					new RendererEditor.Trace.TraceAppearanceEditorFactory(nProjectHandle, owningObjectGuid);
				_XYChartEditorFactory =
					new RendererEditor.XYChart.XYChartEditorFactory(nProjectHandle, owningObjectGuid);
				
				_activeXEditorFactory = new InputAssistantActiveXEditorFactory(nProjectHandle, owningObjectGuid);
				_imagePoolEditorFactory = new InputAssistantImagePoolEditorFactory(nProjectHandle, owningObjectGuid);
				_imageConstantOrVariableEditorFactory = new InputAssistantImageConstantOrVariableEditorFactory(nProjectHandle, owningObjectGuid);
				
				// The image-pool-with-default editor also receives the description tree, unlike
				// the other image editors.
				_imagePoolWithDefaultEditorFactory = new InputAssistantImagePoolWithDefaultEditorFactory(nProjectHandle, owningObjectGuid,
					DescriptionTree);

				_sliderScaleProportionEditorFactory = new SliderScaleProportionEditorFactory();
				_sliderScaleProportionRendererFactory = new SliderScaleProportionRendererFactory();
				
				_applicationEditorFactory = new InputAssistantApplicationEditorFactory(nProjectHandle, owningObjectGuid);

				// The target-visu-light flag stays false when no ITargetVisuLight can be created;
				// it is passed to enum wrappers and to VisibleIf evaluation.
				ITargetVisuLight tvl = APEnvironment.TryCreateTargetVisuLight();
				if (tvl != null)
				{
					tvl.Initialize(nProjectHandle, owningObjectGuid);
					_bTargetVisuLight = tvl.IsTargetVisuLight();
				}

				// The font-size editor offers the units pt and px, the same two units used when
				// FontHeight values are wrapped into FontSizeObject later.
				_fontSizeVariableEditorFactory = new FontSizeVariableTreeTableViewEditorFactory(nProjectHandle, owningObjectGuid, 
					CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, owningObjectGuid),
					new [] { "pt", "px" }
				);
			}
			else
			{
				// Without a project the project-bound factories are null; the date-time and
				// slider-scale fields are not assigned here and keep their default null as well.
				_textIntellisenseEditorFactory = null;
				_inputAssistantEditorFactory = null;
				_linkedVariableTreeTableViewEditorFactory = null;
				_inputAssistantEditorWithUnitConversionFactory = null;
				_traceEditorFactory = null;
				_XYChartEditorFactory = null;
				_traceAppearanceEditorFactory = null;
				_activeXEditorFactory = null;
				_imagePoolEditorFactory = null;
				_imageConstantOrVariableEditorFactory = null;
				_imagePoolWithDefaultEditorFactory = null;
				_applicationEditorFactory = null;
				_fontSizeVariableEditorFactory = null;
			}
		}
		
		/// <summary>
		/// Builds the named colour and font lists only when a style exists; each list is filtered
		/// by the constraint named TargetColors or TargetFonts, when one is present.
		/// </summary>
		private void FillStyleInfo()
		{
			if (_style != null)
			{
				IVisualElemTargetConstraint colorConstraint = this.FindTargetConstraint("TargetColors");
				_namedColors = this.DeriveNamedColors(APEnvironment.StyleUtilities.FilterStyleEntries(_style, VisualizationStyleEntryType.Color), colorConstraint);
			    IVisualElemTargetConstraint fontConstraint  = this.FindTargetConstraint("TargetFonts");
			    _namedFonts = this.DeriveNamedFonts(APEnvironment.StyleUtilities.FilterStyleEntries(_style, VisualizationStyleEntryType.Font), fontConstraint);
			}
		}

		/// <summary>
		/// Keeps each style font entry without the hide attribute that, when a constraint is given,
		/// also matches one of its target fonts. Returns null instead of an empty list, which the
		/// named-font checks elsewhere rely on to mean at least one font exists.
		/// </summary>
		private ICollection<INamedFontDescription> DeriveNamedFonts(ICollection<IVisualizationStyleEntry> fonts, IVisualElemTargetConstraint optFontConstraint)
		{
			List<INamedFontDescription> result = new List<INamedFontDescription>();
			IVisualTargetFonts constraintFonts = optFontConstraint == null ? null : optFontConstraint.Tag as IVisualTargetFonts;
			foreach (IVisualizationStyleEntry styleFontEntry in fonts)
			{
				Debug.Assert(styleFontEntry.Type == VisualizationStyleEntryType.Font, "styleFontEntry.Type == VisualizationStyleEntryType.Font");

				// Fonts für Zielsystem prüfen
				if (!styleFontEntry.HasAttribute("hide")) //a2whide
				{
					IVisualizationStyleFont styleFontData = ((IVisualizationStyleFont)styleFontEntry.Value);

					if (optFontConstraint == null || this.ContainsTargetFont(constraintFonts, styleFontData))
					{
						result.Add(new NamedStyleFont(styleFontEntry));
					}
				}
			}
			if (result.Count == 0) return null;
			return result;
		}

		/// <summary>
		/// A constraint without a TargetFonts array accepts every font; otherwise at least one
		/// target font must match name, size and style.
		/// </summary>
		private bool ContainsTargetFont(IVisualTargetFonts constraintFonts, IVisualizationStyleFont styleFont)
		{
			Debug.Assert(constraintFonts != null, "constraintFonts != null");
			Debug.Assert(styleFont != null, "styleFontData != null");

			if (constraintFonts.TargetFonts == null) return true;

			// Name
			return Array.FindIndex(constraintFonts.TargetFonts, this.BuildFontNameSressComparison(styleFont)) >= 0;
		}

		/// <summary>
		/// Target entries list sizes and styles as pipe-separated text. Example: style font Arial,
		/// size 12, Bold matches a target with FontName arial, Sizes 10|12 and Styles regular|bold;
		/// with Sizes 10|14 it fails on the size check.
		/// </summary>
		private Predicate<IVisualTargetFont> BuildFontNameSressComparison(IVisualizationStyleFont styleFont)
		{
			return targetFont =>
				{
					if (!targetFont.FontName.Equals(styleFont.Name, StringComparison.OrdinalIgnoreCase)) return false;

					// Schriftgröße
					string fontSize = styleFont.Size.ToString();
					// The size is compared as its ToString text, so exactly that text must appear
					// as one of the pipe-separated entries.
					if (Array.IndexOf(targetFont.Sizes.Split('|'), fontSize) == -1) return false;

					// Attribute
					string fontStyle = "regular";
						
					// Only the four exact style values are mapped; any other combination, such as
					// Bold with Underline, is compared as regular.
					if (styleFont.Style == FontStyle.Bold)
					{
						fontStyle = "bold";
					}
					else if (styleFont.Style == FontStyle.Italic)
					{
						fontStyle = "italic";
					}
					else if (styleFont.Style == (FontStyle.Bold | FontStyle.Italic))
					{
						fontStyle = "bold_italic";
					}

					return Array.IndexOf(targetFont.Styles.Split('|'), fontStyle) >= 0;
				};
		}

		

		/// <summary>
		/// Filters colours like DeriveNamedFonts filters fonts: hidden entries are dropped, and
		/// with a constraint the colour must equal one in the constraint's Color array. Each
		/// remaining entry becomes a named-colour array from NamedColorHelper; an empty result
		/// becomes null.
		/// </summary>
		private object[][] DeriveNamedColors(ICollection<IVisualizationStyleEntry> colors, IVisualElemTargetConstraint optColorConstraints)
		{
			List<object[]> result = new List<object[]>();						
			Color[] constraintColors = optColorConstraints == null ? null : optColorConstraints.Tag as Color[];
			foreach(IVisualizationStyleEntry color in colors)
			{
				Debug.Assert(color.Type == VisualizationStyleEntryType.Color, "color.Type == VisualizationStyleEntryType.Color");
				if (!color.HasAttribute("hide")) //a2whide
				{
					Color styleColor = (Color) color.Value;
					if (optColorConstraints == null || Array.FindIndex(constraintColors, cConstraint => cConstraint == styleColor) >= 0)
					{
					    result.Add(NamedColorHelper.CreateNamedColor(styleColor, color.Key, color.LocalizedKey));
					}
				}
			}

			if (result.Count == 0) return null;
			return result.ToArray();
		}

		/// <summary>
		/// Must be called before visiting; CreatePropertyNode and several editor factories read
		/// _caller.
		/// </summary>
		internal void SetCaller(GenericVisualElem caller)
		{
			_caller = caller;
		}

		/// <summary>
		/// Returns the first constraint whose name equals the text exactly and case-sensitively,
		/// regardless of its Active flag, or null when none matches or there are no constraints.
		/// </summary>
		private IVisualElemTargetConstraint FindTargetConstraint(string stConstaint)
		{
			if(_targetConstraints != null)
			{
				foreach(IVisualElemTargetConstraint targetConstraint in _targetConstraints)
				{
					if(targetConstraint.Name.Equals(stConstaint))
					{
						return targetConstraint;
					}
				}
			}		
			return null;
		}
		
		
	
		/// <summary>
		/// Die Daten, die hinter der Eigenschaft stehen
		/// </summary>
		public object TagToSetInAllCreatedNodes
		{
			get{return _tagToSet;}
			set{_tagToSet = value;}
		}				
		#endregion Constructor

		/// <summary>
		/// Normalizes a configured colour into a one-element list for the colour wrappers.
		/// Named-colour arrays first become NamedStyleColor and Color becomes its ARGB uint. Then
		/// null gives the first named colour, or 0xffffff when there are none; a uint is kept; a
		/// NamedStyleColor is kept only when named colours exist, else reduced to its ARGB uint.
		/// Example: Color.Red gives 0xFFFF0000. Any other value type yields an empty list.
		/// </summary>
		private ArrayList DeriveColorArrayListValue(object configuredValue, object[][] namedColors)
		{
				Debug.Assert(namedColors == null || namedColors.Length != 0, "namedColors == null || namedColors.Length > 0");
				ArrayList result = new ArrayList();

				if (NamedColorHelper.IsNamedColor(configuredValue))
				{
					object[] namedColor = (object[]) configuredValue;

					configuredValue = new NamedStyleColor(NamedColorHelper.GetColor(namedColor), NamedColorHelper.GetCanonicalName(namedColor));
				}
				if (configuredValue is Color)
				{
					Color configuredColor = (Color) configuredValue;

					configuredValue = (uint) configuredColor.ToArgb();
				}

				if (configuredValue == null)
				{
					if (namedColors == null)
					{
						result.Add((uint) 0xffffff);
					}
					else
					{
						result.Add(new NamedStyleColor(NamedColorHelper.GetColor(namedColors[0]), NamedColorHelper.GetCanonicalName(namedColors[0])));
					}
				}
				else if (configuredValue is uint)
				{
					result.Add(configuredValue);
				}
				else if (configuredValue is NamedStyleColor)
				{
					if (namedColors == null)
					{
						Color color = ((NamedStyleColor) configuredValue).OriginalColor;
						result.Add((uint) color.ToArgb());
					}
					else
					{
						result.Add(configuredValue);
					}
				}
				return result;			
		}

		/// <summary>
		/// Produces the font value list for the font wrappers. A font description read from the
		/// node wins: with named fonts it is the single entry, otherwise FontArrayListHelper
		/// expands it. Without it, named-font mode converts an explicit array-list configuration
		/// into a description or falls back to FontDescription.DefaultFont, and plain mode returns
		/// the explicit list unchanged. The branches test the _namedFonts field; the namedFonts
		/// parameter feeds only the assertion.
		/// </summary>
		private ArrayList DeriveFontArrayListValue(ArrayList explictFontConfiguration, IFontDescription newFontConfiguration,
            ICollection<INamedFontDescription> namedFonts)
		{
			Debug.Assert(namedFonts == null || namedFonts.Count > 0, "namedFonts == null || namedFonts.Length > 0");
			ArrayList result = new ArrayList();

			if (newFontConfiguration != null)
			{
				if (_namedFonts != null)
				{
					result.Add(newFontConfiguration);
				}
				else
				{
					result = FontArrayListHelper.CreateArrayListFont(newFontConfiguration);
				}
				return result;
			}

			if (_namedFonts != null)
			{
				if (FontArrayListHelper.IsArrayListFontConfiguration(explictFontConfiguration))
				{
					result.Add(FontArrayListHelper.CreateFontDescription(explictFontConfiguration));
				}
				else
				{
					result.Add(FontDescription.DefaultFont);
				}
				return result;
			}

			return explictFontConfiguration;
		}

		/// <summary>
		/// Builds the object wrapper for the Color, Font and GradientColor editor types and sets
		/// the item type and Tag they need; any other name, or a node of the wrong kind, returns
		/// null, which the caller stores as the item's ObjectWrapper.
		/// </summary>
		private IPropertyViewObjectWrapper GetPropertyViewObjectWrapperFromName(ITypeNode node, IPropertyViewItem item, string stName)
		{
			if (stName.Equals("Color"))
			{
				IBasicTypeNode basicNode = node as IBasicTypeNode;

				if (basicNode != null)
				{
					// Farbeigenheit verarbeiten
					item.Type = PropertyViewType.NamedColor;
					// With named colours the item Tag carries the allowed named colours; otherwise
					// it carries the TargetColors constraint's Tag when such a constraint exists,
					// and is left as it was when none does.
					ArrayList configuredValues = this.DeriveColorArrayListValue(basicNode.Value, this._namedColors);
					if (_namedColors != null)
					{
						Debug.Assert(_style != null, "_style != null");

						item.Tag = _namedColors;
						return new NamedColorPropertyWrapper(configuredValues, _style);

					}
					else
					{
						IVisualElemTargetConstraint colorConstraint = this.FindTargetConstraint("TargetColors");
						if (colorConstraint != null)
						{
							item.Tag = colorConstraint.Tag;
						}
						return new ColorPropertyWrapper(configuredValues);
					}
				}
			}
			else if (stName.Equals("Font"))
			{
				if (node is IStructuredTypeNode)
				{
					// Child values are gathered in child order, a type default standing in for an
					// empty child; only children of the concrete BasicTypeNode class contribute.
					ArrayList configuredValues = new ArrayList();

					// Standardfall: Istwert wird in den einzelnen Teilknoten verwaltet
					foreach (ITypeNode child in (IStructuredTypeNode) node)
					{
						if (child is BasicTypeNode)
						{
							IBasicTypeNode childAsBasicNode = child as IBasicTypeNode;
							if (childAsBasicNode.Value != null)
							{
								configuredValues.Add(childAsBasicNode.Value);
							}
							else
							{
								configuredValues.Add(IECTypeConverter.GetObjectFromIECType(childAsBasicNode.Type.Class));
							}
						}
					}

					// Dynamische Aktualisierung: Gesamter Istwert wird im Container-Knoten aktualisiert
					if (node.ChildCount == 5 && node is IStructuredTypeNodeHasValue && ((IStructuredTypeNodeHasValue) node).Value is ArrayList && ((ArrayList) ((IStructuredTypeNodeHasValue) node).Value).Count == 5)
					{
						configuredValues = (ArrayList) ((IStructuredTypeNodeHasValue) node).Value;
					}
					item.Type = PropertyViewType.NamedFont;
					
					// If the container value's first entry is a font description, it is passed on
					// and takes precedence inside DeriveFontArrayListValue.
					IStructuredTypeNodeHasValue nodeHasValue = node as IStructuredTypeNodeHasValue;
					ArrayList values = nodeHasValue != null ? nodeHasValue.Value as ArrayList : null;
					var fontDesc = values != null && values.Count >= 1 ? values[0] as IFontDescription : null;
					ArrayList setValue = this.DeriveFontArrayListValue(configuredValues, fontDesc, _namedFonts);

					// Named-font mode: Tag gets the named fonts, and when the item supports a Tags
					// dictionary the font constraint Tag and, if present, the colour constraint
					// Tag are stored together under FontAndColorConstaint, font first.
					if (_namedFonts != null)
					{
						Debug.Assert(_style != null, "_style != null");
						item.Tag = _namedFonts;

                        IVisualElemTargetConstraint fontConstraint = this.FindTargetConstraint("TargetFonts");
					    IVisualElemTargetConstraint colorConstraint = this.FindTargetConstraint("TargetColors");
                        if (fontConstraint != null && item is IPropertyViewItem3)
					    {
					        IDictionary<string, object> tags = ((IPropertyViewItem3) item).Tags;
					        var obj = new ArrayList();
					        obj.Add(fontConstraint.Tag);
					        if (colorConstraint != null)
					        {
					            obj.Add(colorConstraint.Tag);
					        }
					        tags.Add("FontAndColorConstaint", obj);
					    }
					    return new NamedFontPropertyWrapper(setValue, _style);
					}

                    //Targetvisu Light definiert existiren erlaubte Font aber keine Schriftfarben
					//dann ist der Color Editor nicht verfügbar hier kann nur Font bzw Spiegelfont genommen werden
				    IVisualElemTargetConstraint fontConstraintTV = this.FindTargetConstraint("TargetFonts");
				    {
				        IVisualElemTargetConstraint colorConstraint = this.FindTargetConstraint("TargetColors");
				        // Plain mode: with a TargetFonts constraint the item Tag becomes a list of
				        // the font constraint Tag and, if present, the colour constraint Tag, and
				        // the wrapper receives the font constraint Tag; without that constraint
				        // the wrapper gets null.
				        if (fontConstraintTV != null)
				        {
				            ArrayList obj = new ArrayList();
				            obj.Add(fontConstraintTV.Tag);
				            if (colorConstraint != null)
				            {
				                obj.Add(colorConstraint.Tag);
				            }
				            item.Tag = obj;
				            return new ColorFontPropertyWrapper(setValue, fontConstraintTV.Tag);
				        }
				        return new ColorFontPropertyWrapper(setValue, null);
				    }
				}
			}
			else if (stName.Equals("GradientColor"))
			{
				if (node is IStructuredTypeNode)
				{
					ArrayList configuredValues = new ArrayList();

					foreach (ITypeNode child in (IStructuredTypeNode) node)
					{
						if (child is BasicTypeNode)
						{
							IBasicTypeNode childAsBasicNode = child as IBasicTypeNode;
							// Only the three colour members get colour handling: null gets the
							// type default, a uint is kept, and a NamedStyleColor is kept with
							// named colours or reduced to its ARGB uint without them; values of
							// any other type are not added. All other children pass their value,
							// or the type default, straight through.
							if (child.Name.Equals("m_Color_1") || child.Name.Equals("m_Color_2") || child.Name.Equals("m_Color_Bright"))
							{
								if (childAsBasicNode != null)
									if (childAsBasicNode.Value == null)
									{
										configuredValues.Add(IECTypeConverter.GetObjectFromIECType(childAsBasicNode.Type.Class));
									}
									else if (childAsBasicNode.Value is uint)
									{
										configuredValues.Add(childAsBasicNode.Value);
									}
									else if (childAsBasicNode.Value is NamedStyleColor)
									{
										if (_namedColors == null)
										{
											Color color = ((NamedStyleColor) childAsBasicNode.Value).OriginalColor;
											configuredValues.Add((uint) color.ToArgb());
										}
										else
										{
											configuredValues.Add(childAsBasicNode.Value);
										}
									}
							}
							else
							{
								if (childAsBasicNode.Value != null)
								{
									configuredValues.Add(childAsBasicNode.Value);
								}
								else
								{
									configuredValues.Add(IECTypeConverter.GetObjectFromIECType(childAsBasicNode.Type.Class));
								}
							}
						}
					}

					item.Type = PropertyViewType.GradientColor;

					// The gradient wrapper receives the named colours, possibly null, together
					// with the style.
					return new GradientColourPropertyWrapper(configuredValues, _namedColors, _style);
				}
			}

			return null;
		}

		/// <summary>
		/// Looks up an editor factory whose GUID is held in the ComplexEditor attribute; new Guid
		/// throws on malformed text. When no factory can be created an error message is reported
		/// and null is returned, so the caller keeps the editor chosen earlier.
		/// </summary>
		private IPropertyViewEditorFactory GetComplexEditor(ITypeNode typeNode)
		{
			IPropertyViewEditorFactory pvEditorFactory=null;
			if (typeNode.Attributes.HasAttribute("ComplexEditor"))
			{
				String factoryGuid = typeNode.Attributes.GetAttributeValue("ComplexEditor");
				pvEditorFactory = APEnvironment.TryCreatePropertyViewEditorFactory(new Guid(factoryGuid));
				if (pvEditorFactory == null)
				{
					String stTmp;
					stTmp=String.Format(Strings.NoIPropertyViewEditorFactory_Message,factoryGuid);
					APEnvironment.MessageService.Error(stTmp, "VisualElem_NoIPropertyViewEditorFactory_Message");
				}
			}
			return pvEditorFactory;
		}

		/// <summary>
		/// Same lookup as GetComplexEditor for the ComplexRenderer attribute and a renderer
		/// factory.
		/// </summary>
		private IPropertyViewRendererFactory GetComplexRenderer(ITypeNode typeNode)
		{
			IPropertyViewRendererFactory pvRendererFactory = null;
			if (typeNode.Attributes.HasAttribute("ComplexRenderer"))
			{
				String factoryGuid = typeNode.Attributes.GetAttributeValue("ComplexRenderer");
				pvRendererFactory = APEnvironment.TryCreatePropertyViewRendererFactory(new Guid(factoryGuid));
				if (pvRendererFactory == null)
				{
					String stTmp;
					stTmp=String.Format(Strings.NoIPropertyViewRendererFactory_Message,factoryGuid);
					APEnvironment.MessageService.Error(stTmp, "VisualElem_NoIPropertyViewRendererFactory_Message");
				}
			}
			return pvRendererFactory;
		}

		/// <summary>
		/// Walks up through ITypeNode3 ancestors and returns the first localization of the key
		/// found in an ancestor's library; returns null at the first parent that is not ITypeNode3.
		/// </summary>
		private String TrytoDeriveRecursiveCategory(ITypeNode3 tn, string stSingleCategoryKey)
		{
			Debug.Assert(tn != null, "tn != null");
			Debug.Assert(stSingleCategoryKey != null, "stSingleCategoryKey != null");

			ITypeNode3 parentAsITypeNode3 = ((ITypeNode)tn).Parent as ITypeNode3;
			if (parentAsITypeNode3 != null)
			{
				if (parentAsITypeNode3.LibraryId != null)
				{
					string localRecursiveCategory = LocalizedProperties.Singleton.GetLocalizedName(parentAsITypeNode3.LibraryId, stSingleCategoryKey);
					if (localRecursiveCategory != null)
					{
						return localRecursiveCategory;
					}
				}

				return TrytoDeriveRecursiveCategory(parentAsITypeNode3, stSingleCategoryKey);
			}

			return null;
		}

		/// <summary>
		/// Returns the node's Category attribute, localized key by key when the node has a library
		/// id and no NoLocalization attribute. Keys separated by '|' are looked up in the node's
		/// library, then in its ancestors' libraries, and unresolved keys stay as written. Example:
		/// Colors|Position where only Colors resolves to LocColors gives LocColors|Position; if
		/// nothing resolves, the raw attribute is returned. Without the attribute the parent view
		/// item's category is inherited, or an empty string at the root.
		/// </summary>
		private String DeriveCategory(ITypeNode node, IPropertyViewNode parentNode)
		{
			string stCategory = null;
			if (node.Attributes.HasAttribute("Category"))
			{
				stCategory = node.Attributes.GetAttributeValue("Category");
			}
			if (!String.IsNullOrEmpty(stCategory))
			{
				ITypeNode3 nodeAsITypeNode3 = node as ITypeNode3;
				if (nodeAsITypeNode3 != null && nodeAsITypeNode3.LibraryId != null && !node.Attributes.HasAttribute("NoLocalization"))
				{
					string[] stCategories = stCategory.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
					List<string> localizedCategories = new List<string>();
					bool bIsAnythingLocalized = false;

					foreach (string stSingleCategoryKey in stCategories)
					{
						string stSingleLocalizedCategory = LocalizedProperties.Singleton.GetLocalizedName(nodeAsITypeNode3.LibraryId, stSingleCategoryKey);
						if (stSingleLocalizedCategory != null)
						{
							bIsAnythingLocalized = true;
							localizedCategories.Add(stSingleLocalizedCategory);
						}
						else
						{
							stSingleLocalizedCategory = TrytoDeriveRecursiveCategory(nodeAsITypeNode3, stSingleCategoryKey);
							if (stSingleLocalizedCategory != null)
							{
								bIsAnythingLocalized = true;
								localizedCategories.Add(stSingleLocalizedCategory);
							}
							else
							{
								localizedCategories.Add(stSingleCategoryKey);
							}
						}
					}
					// Joining happens only if at least one key was localized; both operands are
					// bool, so the single ampersand gives the same result as a logical and.
					if (localizedCategories.Count > 0 & bIsAnythingLocalized)
					{
						return String.Join("|", localizedCategories.ToArray());
					}
				}
				return stCategory;
			}
			else
			{
				// default: use base node's Category value
				if (parentNode == null)
				{
					return String.Empty;
				}
				return parentNode.Item.Category;
			}
		}

		/// <summary>
		/// Clears bit 0x1 of the flags that CreatePropertyNode later stores as AdditionalFlag;
		/// since the value starts at 1, a value of 3 becomes 2.
		/// </summary>
		private static void RemoveCallOnChangeOnlyFlag(ref int flags)
		{
			flags &= ~(0x1);
		}
		/// <summary>
		/// Chooses the editor for Expression items. UseDefaultToggleTapVariable selects the
		/// linked-variable renderer and editor unless the node or any ancestor carries
		/// NoDefaultToggleTapVariable; otherwise the shared input-assistant editor is used when it
		/// exists.
		/// </summary>
		private void AssignExpressionTypeRendererEditor(ITypeNode node, IPropertyViewItem item)
		{
			bool fUsingLinkedVariableEditor = false;
			if (node.Attributes.HasAttribute("UseDefaultToggleTapVariable"))
			{
				fUsingLinkedVariableEditor = true;
				bool foundNoDefaultTag = false;
				ITypeNode current = node;
				while (!foundNoDefaultTag && current != null)
				{
					if (current.Attributes.HasAttribute("NoDefaultToggleTapVariable"))
					{
						foundNoDefaultTag = true;
						fUsingLinkedVariableEditor = false;
					}
					else
					{
						current = current.Parent;
					}
				}
			}
			if (fUsingLinkedVariableEditor)
			{
				item.RendererFactory = new RendererEditor.LinkedVariable.LinkedVariableRendererFactory();
				if (_linkedVariableTreeTableViewEditorFactory != null)
				{
					item.EditorFactory = _linkedVariableTreeTableViewEditorFactory;
				}
			}
			else if (_inputAssistantEditorFactory != null)
			{
				item.EditorFactory = _inputAssistantEditorFactory;
			}
		}

		/// <summary>
		/// In diff mode, for ConstantOrExpression nodes, wraps a plain value into a
		/// ConstantWithOptionalExpression and writes it back to the node, so the checks that follow
		/// see the wrapped form.
		/// </summary>
		private void SetConstantWithOptionalExpressionIfNecessary(IBasicTypeNode4 basicTypeNode4, bool bCheckForDiff)
		{
			if (!(basicTypeNode4.Value is IConstantWithOptionalExpression) && bCheckForDiff)
			{
				// avoid using of VariableEditor at the start
				ConstantWithOptionalExpression constantWithOptionalExpression = new ConstantWithOptionalExpression();
				constantWithOptionalExpression.Constant = basicTypeNode4.Value;
				basicTypeNode4.SetValue(constantWithOptionalExpression, true);
			}
		}

		/// <summary>
		/// Decides whether the EditorType stage of CreatePropertyNode is skipped, and may change
		/// the node value. A constant-with-expression value returns true, except the extended
		/// variant outside diff mode that does not use one expression: its node value is replaced
		/// by the bare constant and false is returned. Nodes that are not IBasicTypeNode4 return
		/// false.
		/// </summary>
		private bool UsingExpression(ITypeNode node)
		{
			IBasicTypeNode4 bt4 = node as IBasicTypeNode4;
			if (bt4 != null)
			{
				bool bCheckForDiff = node.Attributes.HasAttribute("ConstantOrExpression") && _forDiff;
				SetConstantWithOptionalExpressionIfNecessary(bt4, bCheckForDiff);

				IConstantWithOptionalExpression cOrE = bt4.Value as IConstantWithOptionalExpression;
				if (cOrE != null)
				{
					IConstantWithOptionalExpression2 cOrE2 = cOrE as IConstantWithOptionalExpression2;
					if (cOrE2 != null)
					{
						if (cOrE2.UsingType == ConstantWithOptionalExpressionType.ConstantWith1Expression ||
							_forDiff)
						{
							return true;
						}
						bt4.SetValue(cOrE2.Constant, true);
						return false;
					}
					
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the basic node's value when non-null, else the structured node's value, and
		/// reports which node supplied it; with both empty it returns null and typeNode stays null.
		/// </summary>
		private object GetValueFromNode(IBasicTypeNode btn, IStructuredTypeNodeHasValue stnhv, out ITypeNode typeNode)
		{
			typeNode = null;
			if (btn != null && btn.Value != null)
			{
				typeNode = btn;
				return btn.Value;
			}
			if (stnhv != null && stnhv.Value != null)
			{
				typeNode = stnhv as IStructuredTypeNode;
				return stnhv.Value;
			}
			return null;
		}

		/// <summary>
		/// True when the node value is a constant with optional expression, except that the
		/// extended variant also needs diff mode with ConstantOrExpression, or a usage of zero or
		/// one expression. Unlike UsingExpression it leaves the node unchanged; typeNode is
		/// non-null here because a value was found.
		/// </summary>
		private bool UsingExpressionEditor(IBasicTypeNode btn, IStructuredTypeNodeHasValue stnhv)
		{
			ITypeNode typeNode;
			object typeNodeValue = GetValueFromNode(btn, stnhv, out typeNode);

			IConstantWithOptionalExpression cOrE = typeNodeValue as IConstantWithOptionalExpression;
			if (cOrE != null)
			{
				bool forDiff = typeNode.Attributes.HasAttribute("ConstantOrExpression") && _forDiff;
				bool result = true;
				IConstantWithOptionalExpression2 cOrE2 = cOrE as IConstantWithOptionalExpression2;
				if(cOrE2 != null)
				{
					result = forDiff ||
							cOrE2.UsingType == ConstantWithOptionalExpressionType.ConstantWith1Expression ||
							cOrE2.UsingType == ConstantWithOptionalExpressionType.ConstantWith0Expression;
				}
				
				return result;
			}
			return false;
		}

		/// <summary>
		/// Builds one property-view item for a type node and appends it as a new view node under
		/// parentNode. The item passes through ordered stages, each of which may overwrite Type,
		/// DataObject, Tag or factories set by an earlier one: IEC-type defaults, expression
		/// markers, structure and array handling, EditorType editors, type-matching variables,
		/// enums, expression editors, configuration booleans, ComplexEditor and ComplexRenderer
		/// overrides, and dynamic-array buttons. The new node is registered in both hashtables, and
		/// font and colour nodes may gain font-colour and transparency siblings or children.
		/// </summary>
		private IPropertyViewNode CreatePropertyNode(ITypeNode node, IPropertyViewNode parentNode, IPropertyViewNode childNode, string stName)
		{
			// Bit 0x1 starts set and is cleared by RemoveCallOnChangeOnlyFlag for some editors;
			// bit 2 is added for animation, text-list, conversion, font-height and expression
			// cases, and bit 4 for frame-reference nodes.
			int flags = 1;
			IPropertyViewItem item = PropertyViewFactoryHelp.CreateItem();
			item.Name = stName;
			
			// A description override from the recursive info replaces the localized description
			// when present.
			string descriptionOverride = _recursiveInfo.GetOverrideDescriptionIf(node);
			if (descriptionOverride == null)
				item.Description = LocalizedProperties.Singleton.GetDescription(node);
			else
				item.Description = descriptionOverride;
			
			// Defaults from the IEC type class; most special cases below overwrite them.
			item.DataObject = IECTypeConverter.GetObjectFromIECType(node.Type.Class);
			item.Type =  IECTypeConverter.GetPropertyViewTypeFromIECType(node.Type.Class);

			if (this._tagToSet != null)
			{
				item.Tag = this._tagToSet;
			}

			if (NodeIsEditable(node))
			{
				item.Access = PropertyViewAccess.ReadWrite;
			}
			else
			{
				item.Access = PropertyViewAccess.ReadOnly;
			}

			item.Category = this.DeriveCategory(node, parentNode);

			IPropertyViewItem3 item3 = item as IPropertyViewItem3;
			
			// For basic nodes AcceptsExpression wins over the two constant-with-expression
			// attributes; ConstantWithOptionalExpression marks the item through its Tag and
			// ConstantOrExpression through its Tags dictionary, and the constant-with-expression
			// editor stage further down picks up either mark.
			if(node is IBasicTypeNode)
			{
				IBasicTypeNode bsNode = node as IBasicTypeNode;
				if (bsNode.AcceptsExpression)
				{
					item.Type = PropertyViewType.Expression;
				}
				else if (bsNode.Attributes.HasAttribute("ConstantWithOptionalExpression"))
				{
					item.Tag = ConstantWithOptionalExpressionType.ConstantWith0Expression;
				}
				else if(bsNode.Attributes.HasAttribute("ConstantOrExpression") && item3 != null)
				{
					item3.Tags.Add("ConstantOrExpression", ConstantWithOptionalExpressionType.ConstantWith0Expression);

				}
				// AnimationBasic sets bit 2 of the flags.
				if(node.Attributes.HasAttribute("AnimationBasic"))
				{
					flags |= 2;
				}
			}
			else
			{
				IStructuredTypeNode stn = node as IStructuredTypeNode;
				if(stn != null)
				{
					if (stn.Attributes.HasAttribute("ConstantOrExpression") && item3 != null)
						item3.Tags.Add("ConstantOrExpression", ConstantWithOptionalExpressionType.ConstantWith0Expression);
				}
			}

			// Below a parent whose AdditionalFlag has bit 4, set for frame-reference nodes, a
			// visualization node is labelled by position: with three children already under the
			// parent, DataObject becomes a space followed by 3.
			IPropertyViewNode4 parent4 = parentNode as IPropertyViewNode4;
			if (node is IVisualizationNode)
			{
				if(parent4 != null)
				{
					if ((parent4.AdditionalFlag&4) != 0)
					{
						item.DataObject = String.Format(" {0}", parentNode.ChildCount);
						if(string.IsNullOrWhiteSpace(item.Description) && node.Attributes.HasAttribute("HierarchicalPropertiesDescription"))
						{ 
							item.Description = node.Attributes.GetAttributeValue("HierarchicalPropertiesDescription");
						}
					}
				}
			}

			// Structured nodes show as categories, unless a BOOL ConfigurationType with a
			// parseable default turns them into a Boolean item holding that default.
			if(node is IStructuredTypeNode)
			{				
				item.Type = PropertyViewType.Category;
				if(node.Attributes.HasAttribute("ConfigurationType"))
				{
					object defaultValue = GetDefaultBoolValue(node);
					if (defaultValue != null && defaultValue is bool)
					{
						item.Type = PropertyViewType.Boolean;
						item.DataObject = (bool) defaultValue;
					}
				}
			}
			else if (node is IArrayTypeNode)
			{
				// Arrays are edited as expressions only with Editable set to True; otherwise they
				// are shown as categories.
				if (this.NodeIsEditable(node))
				{
					item.Type = PropertyViewType.Expression;
				}
				else
				{
					item.Type = PropertyViewType.Category;
				}
			}

			// ExpressionAllowed must be exactly True with that capitalization here, unlike the
			// case-insensitive Editable check.
			bool bExpressionAllowed = node.Attributes.HasAttribute("ExpressionAllowed") ?
				node.Attributes.GetAttributeValue("ExpressionAllowed").Equals("True") : false;

			// Source and target are remembered across calls, so an Apply node builds its action
			// from whichever nodes were seen last, which may be null.
			if(node.Attributes.HasAttribute("ApplySource"))
			{
				_applySourceNode = node;      						
			}  	

			if( node.Attributes.HasAttribute("ApplyTarget"))
			{
				_applyTargetNode = node;      						
			}			
			if( node.Attributes.HasAttribute("Apply"))
			{  
				item.Type = PropertyViewType.Action;
				item.DataObject = new TypeNodeAction(_applySourceNode, _applyTargetNode, _caller);     								
			}			

			if(VisuUtilities.TextParameterStructure.IsTextFrameInterfaceParameter(node)) 
			{
				item.Type = PropertyViewType.MultiLineString;
			}

			String stEditorInfo = String.Empty;
			// The EditorType stage runs only when UsingExpression reports no active expression;
			// UsingExpression is evaluated only when EditorType exists and may rewrite the node
			// value as a side effect.
			if (node.Attributes.HasAttribute("EditorType") && !this.UsingExpression(node))
			{
				IPropertyViewEditorFactory complexEditor = null;
				IPropertyViewRendererFactory complexRenderer = null;

				stEditorInfo = node.Attributes.GetAttributeValue("EditorType");

				// A Color editor on a node that allows expressions gets no colour wrapper.
				if (!(bExpressionAllowed && stEditorInfo.Equals("Color")))
				{
					// Names in this list get dedicated handling below; any other editor name goes
					// to GetPropertyViewObjectWrapperFromName. Apart from Font,
					// SliderScaleProportion, Time and AttachedElementInstance, the branches read
					// btn, so those editor types are expected on basic nodes.
					if (stEditorInfo.Equals("DynamicTextList") || stEditorInfo.Equals("Trace")|| stEditorInfo.Equals("Trace2")||stEditorInfo.Equals("TraceAppearance")||stEditorInfo.Equals("XYChartConfig") ||stEditorInfo.Equals("TrendRecording") || stEditorInfo.Equals("TrendRecording2") || stEditorInfo.Equals("DataSource") || stEditorInfo.Equals("Time") || stEditorInfo.Equals("AttachedElementInstance")
                        || stEditorInfo.Equals("DataArray") || stEditorInfo.Equals("ActiveX") || stEditorInfo.Equals("Image") || 
						stEditorInfo.Equals("ImageConstantOrVariable") || stEditorInfo.Equals("ImageWithDefaultValue") ||
						stEditorInfo.Equals("IntValueRange") || stEditorInfo.Equals("Application")||stEditorInfo.Equals("Application2")||stEditorInfo.Equals("DynamicImageList") ||stEditorInfo.Equals("StyleOrOwnValue")
					 || stEditorInfo.Equals("Font") || stEditorInfo.Equals("DateTimeFormat")|| stEditorInfo.Equals("SliderScaleProportion"))
					{
						IBasicTypeNode btn = node as IBasicTypeNode;
						if (stEditorInfo.Equals("DynamicTextList"))
						{
							if (btn.Value != null)
								item.DataObject = btn.Value;
							else
								item.DataObject = IECTypeConverter.GetObjectFromIECType(node.Type.Class);

							// The string-list item carries the project handle and owning GUID in
							// its Tag as a tuple.
							var tag = new Tuple<int, Guid>(_nProjectHandle, _owningObjectGuid);
							item.Tag = tag;
							item.Type = PropertyViewType.StringList;
						}
						else if (stEditorInfo.Equals("DynamicImageList"))
						{
							if (btn.Value != null)
								item.DataObject = btn.Value;
							else
								item.DataObject = IECTypeConverter.GetObjectFromIECType(node.Type.Class);

							item.Type = PropertyViewType.ImageList;
						}
						else if (stEditorInfo.Equals("Trace"))
						{
							FillItem(item, PropertyViewType.Action, btn, new NameGuidObject(), this._traceEditorFactory);
						}
						else if (stEditorInfo.Equals("Time"))
						{
							// The time resolution comes from the first tree node with a Resolution
							// attribute; only the exact string MICROSECONDS switches to
							// microseconds, and anything else or a missing node keeps the default.
							ITypeNode[] nodes = Utilities.FindTypeNodesByAttribute(this._descriptionTree, "Resolution");
							bool isMicroseconds = false;
							if (nodes != null && nodes.Length > 0 && nodes[0] is IBasicTypeNode)
							{
								IBasicTypeNode res = (IBasicTypeNode)nodes[0];
								if (res.Value != null && res.Value is string)
								{
									String resolution = (String)res.Value;
									isMicroseconds = "MICROSECONDS".Equals(resolution);
								}
							}

							item.EditorFactory = new RendererEditor.Time.TimeEditorFactory(isMicroseconds);
							item.RendererFactory = new RendererEditor.Time.TimeRendererFactory(isMicroseconds);
						}
						else if (stEditorInfo.Equals("AttachedElementInstance"))
						{
						    // AttachedInstanceType selects the context that both the editor and
						    // the renderer receive.
						    String attachedInstanceContextId = node.Attributes.GetAttributeValue("AttachedInstanceType");
                            item.EditorFactory = new RendererEditor.AttachedElementInstance.InputAssistantAttachedElementInstanceEditorFactory(_nProjectHandle, _owningObjectGuid, attachedInstanceContextId);
                            item.RendererFactory = new RendererEditor.AttachedElementInstance.AttachedElementInstanceRendererFactory(_nProjectHandle, _owningObjectGuid, attachedInstanceContextId);
						}
						else if (stEditorInfo.Equals("Trace2"))
						{
							RemoveCallOnChangeOnlyFlag(ref flags);
                            item.Type = PropertyViewType.Action;
							// An empty value gets a fresh bundle around a new trace packet; a
							// value of another type leaves the bundle null, and only a non-null
							// bundle is bound to the caller element. A new editor factory bound to
							// the caller is created for each such item.
							RendererEditor.Trace.ElementPacketBundle bundle = null;
							if (btn.Value == null)
							{
								bundle = new RendererEditor.Trace.ElementPacketBundle(TraceMgrPacket.CreateInstance());
							}
							else
							{
								bundle = btn.Value as RendererEditor.Trace.ElementPacketBundle;
							}
							item.DataObject = bundle;
							if(bundle != null)
							{
								bundle.Element = this._caller;
							}
							item.EditorFactory = new RendererEditor.Trace.TraceEditorFactory(_nProjectHandle, _owningObjectGuid, _caller);
							item.RendererFactory = new RendererEditor.Trace.TraceRendererFactory();
						}
						else if (stEditorInfo.Equals("XYChartConfig"))
						{
							// XY-chart configuration follows the Trace2 pattern but keeps bit 0x1
							// and uses the shared chart factory from the constructor.
							item.Type = PropertyViewType.Action;
							RendererEditor.XYChart.XYElementPacketBundle bundle = null;
							if(btn.Value == null)
							{
								bundle = new RendererEditor.XYChart.XYElementPacketBundle(XYChartPropertiesPacket.CreateInstance());
							}
							else
							{
								bundle = btn.Value as RendererEditor.XYChart.XYElementPacketBundle;
							}
							item.DataObject = bundle;
							if(bundle != null)
							{
								bundle.Element = this._caller;
							}
							item.EditorFactory = this._XYChartEditorFactory;
							item.RendererFactory = new RendererEditor.XYChart.XYChartRendererFactory();
						}
						else if (stEditorInfo.Equals("TraceAppearance"))
						{
							RemoveCallOnChangeOnlyFlag(ref flags);
							item.Type = PropertyViewType.Action;
							RendererEditor.Trace.ElementPacketBundle bundle = null;
							if (btn.Value == null)
							{
								bundle = new RendererEditor.Trace.ElementPacketBundle(TraceMgrPacket.CreateInstance());
							}
							else
							{
								// The packet name is copied from the DataObject text of a view
								// node registered earlier under a fixed CRC id, so that node must
								// be created before this one in the walk for the name to be set.
								bundle = btn.Value as RendererEditor.Trace.ElementPacketBundle;
								IPropertyViewNode lineColorNode;
								if (m_htTypeNodeId2PropertyNode.ContainsKey(2833066001L)) // id of m_sLineInfo
								{
									lineColorNode = m_htTypeNodeId2PropertyNode[2833066001L] as IPropertyViewNode;
									if(lineColorNode != null)
									{
										bundle.Packet.PacketName = lineColorNode.Item.DataObject.ToString();
									}
								}
							}
							item.DataObject = bundle;
							if (bundle != null)
							{
								bundle.Element = this._caller;
							}
							item.EditorFactory = this._traceAppearanceEditorFactory;
							item.RendererFactory = new RendererEditor.Trace.TraceAppearanceRendererFactory();
						}
						else if(stEditorInfo.Equals("DataArray"))
						{
							// DataArray loses bit 0x1 and shows an empty string when unset; with
							// AcceptsTextListEnum it also gains bit 2 and the extended variable
							// renderer.
							RemoveCallOnChangeOnlyFlag(ref flags);
							FillItem(item, PropertyViewType.Action, btn, String.Empty, this._inputAssistantEditorFactory);

							if(node.Attributes.HasAttribute("AcceptsTextListEnum"))
							{
								flags |= 2;
								item.RendererFactory = new ExtendedVariableRendererFactory();
							}
						}
                        else if (stEditorInfo.Equals("ActiveX"))
                        {
                            FillItem(item, PropertyViewType.Action, btn, String.Empty, this._activeXEditorFactory);
                        }
						else if (stEditorInfo.Equals("Image"))
						{
							FillItem(item, PropertyViewType.Action, btn, String.Empty, this._imagePoolEditorFactory);
						}
						else if (stEditorInfo.Equals("ImageConstantOrVariable"))
						{
							FillItem(item, PropertyViewType.Action, btn, String.Empty, this._imageConstantOrVariableEditorFactory);
						}
						else if (stEditorInfo.Equals("ImageWithDefaultValue"))
						{
							FillItem(item, PropertyViewType.Action, btn, String.Empty, this._imagePoolWithDefaultEditorFactory);
						}
						else if (stEditorInfo.Equals("Application"))
						{
							// Application stores a name-and-GUID object, a new empty one when
							// unset, clears bit 0x1 and adds the application renderer bound to
							// project and owning object.
							RemoveCallOnChangeOnlyFlag(ref flags);
							FillItem(item, PropertyViewType.Action, btn, new NameGuidObject(), this._applicationEditorFactory);
							item.RendererFactory = new RendererEditor.Application.ApplicationRendererFactory(_nProjectHandle, _owningObjectGuid);
						}
						else if (stEditorInfo.Equals("Application2"))
						{
							RemoveCallOnChangeOnlyFlag(ref flags);
							item.Type = PropertyViewType.SimpleString;
							// Application2 stores plain text: a name-and-GUID value is resolved to
							// the current name of that object if it still exists, and the node
							// value itself is overwritten with that name.
							if (btn.Value == null)
								item.DataObject = string.Empty;
							else if(btn.Value is INameGuidObject)
							{
								INameGuidObject inn = (INameGuidObject)btn.Value;
								String appName = inn.Name;
								if(APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, inn.Guid))
								{
									appName = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, inn.Guid).Name;
								}
								btn.Value = appName;
								item.DataObject = appName;
							}
							else
								item.DataObject = btn.Value;

							// The icon comes from the object factory for a fixed GUID; creation
							// errors are swallowed and the icon then stays null.
							Icon appIcon = null;
                            try
                            {
                                IObjectFactory objectFactory = APEnvironment.Create(new Guid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}")) as IObjectFactory;
                                if (objectFactory != null)
                                {
                                    appIcon = objectFactory.SmallIcon;
                                }
                            }
                            catch //old projects doesn't know the application
                            {
                            }

							string str = null;
							// The data-source string is taken only when exactly one node with a
							// DataSource attribute exists and it is a basic node with a string
							// value; otherwise null is passed.
							ITypeNode[] allDataSources = Utilities.FindTypeNodesByAttribute(this._descriptionTree, "DataSource");
							if (allDataSources != null && 1 == allDataSources.Length)
							{
								IBasicTypeNode dataSource1 = allDataSources[0] as IBasicTypeNode;
								if (dataSource1 != null)
									str = dataSource1.Value as string;
							}

							// Post-processor and application filter are chosen from the editor
							// name and the caller element.
							IAcceptEditPostProcessor postProcessor = AcceptEditPostProcessorFactory.CreateInstance(stEditorInfo, _caller);
							IApplicationFilter applicationFilter = ApplicationFilterFactory.CreateInstance(_caller);

							// The application editor receives the icon, the single data-source
							// string or null, the post-processor and the filter.
							item.EditorFactory = new RendererEditor.Application.ApplicationEditorFactory(appIcon, _nProjectHandle, str, postProcessor, applicationFilter);
							item.RendererFactory = new RendererEditor.Application.ApplicationRendererFactory2();
						}
						else if (stEditorInfo.Equals("DataSource"))
						{
							RemoveCallOnChangeOnlyFlag(ref flags);
							item.Type = PropertyViewType.SimpleString;
							if (btn.Value == null)
								item.DataObject = string.Empty;
							else
								item.DataObject = btn.Value;

							Icon icon = null;
							try
							{
								IObjectFactory objectFactory = APEnvironment.Create(new Guid("{E55383C9-2A31-4EE4-923E-25D4862D8F41}")) as IObjectFactory;
								if (objectFactory != null)
								{
									icon = objectFactory.SmallIcon;
								}
							}
							catch
							{
							}
							
							// The RequiredFeature attribute text, empty when absent, is passed to
							// the data-source editor together with the caller and post-processor.
							string requiredFeature = String.Empty;
							if (btn.Attributes.HasAttribute("RequiredFeature"))
								requiredFeature = btn.Attributes.GetAttributeValue("RequiredFeature");

							IAcceptEditPostProcessor postProcessor = AcceptEditPostProcessorFactory.CreateInstance(stEditorInfo, _caller);

							item.EditorFactory = new RendererEditor.DataSource.DataSourceEditorFactory(icon, _nProjectHandle, _owningObjectGuid,
								requiredFeature, _caller, postProcessor);
							item.RendererFactory = new RendererEditor.DataSource.DataSourceRendererFactory(icon);
						}
						else if (stEditorInfo.Equals("TrendRecording"))
						{
							RemoveCallOnChangeOnlyFlag(ref flags);
							item.Type = PropertyViewType.Action;
							if (btn.Value == null)
								item.DataObject = new NameGuidObject();
							else
								item.DataObject = btn.Value;

							// stEditorInfo is replaced by a multi-selection descriptor here; the
							// MultiLineString, GradientColor and MultiSelectionDialog checks
							// below, and the editor-name tests after this stage, all see the new
							// value.
							stEditorInfo = "MultiSelectionDialog;C0276A0A-2E1D-4017-8519-63C88BE435FB;SingleSelection";

							IPropertyViewEditorFactory editorFactoryLocal;
							IPropertyViewRendererFactory rendererFactoryLocal;
							// If the helper supplies factories they replace the item's; otherwise
							// this branch leaves the factories unset.
							if (MultiSelectionDialogHelper.HasMultiSelectionDialogEditor(stEditorInfo, node, _nProjectHandle, _owningObjectGuid, _caller, true, "Trend", out editorFactoryLocal, out rendererFactoryLocal))
							{
								item.EditorFactory = editorFactoryLocal;
								item.RendererFactory = rendererFactoryLocal;

							}
						}
						else if (stEditorInfo.Equals("TrendRecording2"))
						{
							// Resolves a name-and-GUID value to the current object name as
							// Application2 does, writing the name back to the node; unlike the
							// other recording branch it keeps bit 0x1.
							item.Type = PropertyViewType.SimpleString;
							if (btn.Value == null)
								item.DataObject = string.Empty;
							else if (btn.Value is INameGuidObject)
							{
								INameGuidObject inn = (INameGuidObject)btn.Value;
								String appName = inn.Name;
								if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, inn.Guid))
								{
									appName = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, inn.Guid).Name;
								}
								btn.Value = appName;
								item.DataObject = appName;
							}
							else
								item.DataObject = btn.Value;

							Icon appIcon = null;
							try
							{
								IObjectFactory objectFactory = APEnvironment.Create(new Guid("{C0276A0A-2E1D-4017-8519-63C88BE435FB}")) as IObjectFactory;
								if (objectFactory != null)
								{
									appIcon = objectFactory.SmallIcon;
								}
							}
							catch //old projects doesn't know the application
							{
							}

							item.EditorFactory = new RendererEditor.TrendRecording2.TrendRecording2EditorFactory(appIcon, _nProjectHandle, _owningObjectGuid, _caller);
							item.RendererFactory = new RendererEditor.TrendRecording2.TrendRecording2RendererFactory(appIcon);

						}
						else if (stEditorInfo.Equals("IntValueRange"))
						{
							// The SetValueRange text, if present, becomes the Tag; an empty value
							// is shown as an empty string.
							item.Type = PropertyViewType.IntValueRange;

							if (node.Attributes.HasAttribute("SetValueRange"))
							{
								item.Tag = node.Attributes.GetAttributeValue("SetValueRange");
							}

							if (btn.Value != null)
								item.DataObject = btn.Value;
							else
								item.DataObject = string.Empty;
						}
                        else if (stEditorInfo.Equals("StyleOrOwnValue"))
                        {
                            item.Type = PropertyViewType.StyleOrCustomColor;

                            if (node.Attributes.HasAttribute("StyleDefaultValue"))
                            {
                                item.Tag = node.Attributes.GetAttributeValue("StyleDefaultValue");
                            }

                            if (btn.Value != null)
                                item.DataObject = btn.Value;
                            else
                                item.DataObject = string.Empty;
                        }
                        else if (stEditorInfo.Equals("Font"))
						{
							// Font keeps bit 0x1 only when named fonts or named colours exist.
							if (this._namedFonts == null && this._namedColors == null)
							{
								RemoveCallOnChangeOnlyFlag(ref flags);
							}
							item.ObjectWrapper = this.GetPropertyViewObjectWrapperFromName(node, item, stEditorInfo);
						}
						else if (stEditorInfo.Equals("DateTimeFormat"))
						{
							if (btn.Value != null)
								item.DataObject = btn.Value;
							else
								item.DataObject = string.Empty;
							// The date-time editor is the shared factory from the constructor,
							// which is null without a project.
							item.EditorFactory = _inputAssistantDateTimeCategoryEditorFactory;
						}
                        else if (stEditorInfo.Equals("SliderScaleProportion"))
                        {
                            item.EditorFactory = _sliderScaleProportionEditorFactory;
                            item.RendererFactory = _sliderScaleProportionRendererFactory;
                        }
					}
					else
					{
						item.ObjectWrapper = this.GetPropertyViewObjectWrapperFromName(node, item, stEditorInfo);
					}
				}
			    // MultiLineString with an intellisense factory becomes a single-line string item
			    // edited through that factory; without one it stays a multi-line string.
			    if (stEditorInfo.Equals("MultiLineString"))
			    {
			        if (_textIntellisenseEditorFactory == null)
			        {
			            item.Type = PropertyViewType.MultiLineString;
			        }
			        else
			        {
			            item.EditorFactory = _textIntellisenseEditorFactory;
			            item.Type = PropertyViewType.SimpleString;
			        }
			    }
			    else if (stEditorInfo.Equals("GradientColor"))
			    {
					// GradientColor items carry the general transparency setting in their Tag when
					// CompilerVersions.GE_V35_6 is true.
					if (CompilerVersions.GE_V35_6)
					{
						item.Tag = _bTransparencyUsable;
					}
			    }
				// For the four listed element types, binding variables is allowed when exactly one
				// DataSource node exists and is basic, and its RequiredFeature text is passed on.
				// _caller must be set here, since its TypeName is read without a null check.
				bool localVisuCanBindVariables = false;
				string localvisuAcceptedSourceVar = String.Empty;
				if (_caller.TypeName == "VisuFbElemRuntimeTrace" ||
					_caller.TypeName == "VisuFbElemTrend" ||
					_caller.TypeName == "VisuFbElemAlarmTable" ||
					_caller.TypeName == "VisuFbElemAlarmBanner")
				{
					ITypeNode[] dataSources = Utilities.FindTypeNodesByAttribute(this._descriptionTree, "DataSource");
					if (dataSources != null && 1 == dataSources.Length)
					{
						localVisuCanBindVariables = dataSources[0] is IBasicTypeNode;
						if (dataSources[0].Attributes.HasAttribute("RequiredFeature"))
						{
							localvisuAcceptedSourceVar = dataSources[0].Attributes.GetAttributeValue("RequiredFeature");
						}
					}
				}

				// The multi-selection helper may override editor, renderer and type for any editor
				// name it recognizes, after all branches above have run.
				if (MultiSelectionDialogHelper.HasMultiSelectionDialogEditor(stEditorInfo, node, 
					_nProjectHandle, this._owningObjectGuid, _caller, localVisuCanBindVariables, localvisuAcceptedSourceVar, out complexEditor, out complexRenderer))
				{
				    item.EditorFactory = complexEditor;
				    item.Type = PropertyViewType.SimpleString;
					item.RendererFactory = complexRenderer;
				}
			}
		
			// Editor_TypeMatchVariable, which visit for visualization nodes also adds to basic
			// children, switches to a variable editor filtered by the upper-cased type name; nodes
			// restricted to defined values also allow arrays.
			if (node.Attributes.HasAttribute("Editor_TypeMatchVariable") && _inputAssistantEditorFactory != null)
			{
				String typenameUpper = node.Type.Name.ToUpperInvariant();
				bool allowArray = false;
				IBasicTypeNode2 btn2 = node as IBasicTypeNode2;
				if (btn2 != null && btn2.HasFlag(BasicTypeNodeFlags.RestrictedToDefinedValues))
				{
					allowArray = true;
				}
				item.EditorFactory = new InputAssistantCompatibleTypeToVariableEditorFactory(_nProjectHandle, _owningObjectGuid, typenameUpper, allowArray);
				item.Type = PropertyViewType.SimpleString;
			}

			// Enum detection runs after the editor stages and may turn the item into an Enum with
			// its own wrapper.
			CheckForEnumNode(node, item, this._bTargetVisuLight);

			// Expression items get their editor here. The shared text-box factory's
			// index-placeholder support is set from the caller type; then an ancestor with
			// EditorType VariableWithConversion selects the unit-conversion editor with bit 2,
			// otherwise AssignExpressionTypeRendererEditor decides.
			if (item.Type == PropertyViewType.Expression)
			{
				if (this._inputAssistantEditorFactory != null && _caller != null && this._inputAssistantEditorFactory is InputAssistantTextBoxEditorFactory)
				{
					((InputAssistantTextBoxEditorFactory)_inputAssistantEditorFactory).SupportIndexPlaceholder = "VisuFbElemTable".Equals(_caller.TypeName);
				}
				if (_inputAssistantEditorWithUnitConversionFactory != null)
				{
					// The walk checks each ancestor up to the root and stops at the first
					// VariableWithConversion match; other EditorType values do not end it.
					ITypeNode current = node.Parent;
					bool found = false;
					while (current != null)
					{
						if (current.Attributes.HasAttribute("EditorType"))
						{
							if (current.Attributes.GetAttributeValue("EditorType").Equals("VariableWithConversion"))
							{
								found = true;
								break;
							}
						}
						current = current.Parent;
					}
					if (found)
					{
						flags |= 2;
						item.EditorFactory = _inputAssistantEditorWithUnitConversionFactory;
						item.RendererFactory = new ExtendedVariableRendererFactory();
					}
					else
					{
						AssignExpressionTypeRendererEditor(node, item);
					}
				}
				else
				{
					AssignExpressionTypeRendererEditor(node, item);
				}

				// FontHeight nodes, when the visu element base version check passes, get their
				// value wrapped: null becomes an empty size in pt and a plain string becomes that
				// size in px, while other values are left alone. The font-size editor replaces any
				// editor chosen above and is null without a project.
				if (node.Attributes.HasAttribute("FontHeight") && Utilities.GetCurrentVisuElemBaseVersion() >= new System.Version(3, 5, 9, 30))
				{
					IBasicTypeNode bt = node as IBasicTypeNode;
					if (bt != null)
					{
						if (bt.Value == null)
						{
							bt.Value = new FontSizeObject(String.Empty, "pt");
						}
						else if (bt.Value is String)
						{
							bt.Value = new FontSizeObject((String) bt.Value, "px");
						}
					}
					
					flags |= 0x2;
					if (_fontSizeVariableEditorFactory != null)
					{
						_fontSizeVariableEditorFactory.SupportIndexPlaceholder = "VisuFbElemTable".Equals(_caller.TypeName);
					}
					item.EditorFactory = _fontSizeVariableEditorFactory;
					item.RendererFactory = new RendererEditor.FontSizeObjectRendererFactory();
				}

				if(node.Attributes.HasAttribute("AcceptsTextListEnum"))
				{
					flags |= 2;
					item.RendererFactory = new ExtendedVariableRendererFactory();
				}
			}

			// Items marked for constant-with-optional-expression, by Tag or by the
			// ConstantOrExpression entry in Tags, get bit 2 and a zero-expression editor; the Tag
			// is reset to the zero-expression marker only when the Tags entry is absent.
			if(item.Tag is ConstantWithOptionalExpressionType||(item3 != null && item3.Tags.ContainsKey("ConstantOrExpression")))
			{
				flags |= 2;
				if(!item3.Tags.ContainsKey("ConstantOrExpression"))
				{
					item.Tag = ConstantWithOptionalExpressionType.ConstantWith0Expression;
				}
				item.EditorFactory = new ConstantWithOptionalExpressionInputAssistantTextBoxEditorFactory(_nProjectHandle, _owningObjectGuid, 
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _owningObjectGuid), 
					ConstantWithOptionalExpressionType.ConstantWith0Expression);
			}

			// For basic nodes other than the listed editors, which set DataObject themselves, the
			// node value replaces DataObject, and an empty expression node shows an empty string.
			// Under a ConfigurationType parent, the item becomes read-only when the current parent
			// view item's DataObject is false.
			if(node is BasicTypeNode && !stEditorInfo.Equals("DynamicTextList") && !stEditorInfo.Equals("Trace")&& !stEditorInfo.Equals("Trace2") && !stEditorInfo.Equals("TraceAppearance")&&!stEditorInfo.Equals("XYChartConfig")&&!stEditorInfo.Equals("DataArray"))
			{
				IBasicTypeNode basicNode = node as IBasicTypeNode;
				if (basicNode.Value != null)
				{					
					item.DataObject = basicNode.Value;
				}
				else if(basicNode.AcceptsExpression)
				{
					item.DataObject = String.Empty;
				}
				if (node.Parent != null)
				{
					if (node.Parent.Attributes.HasAttribute("ConfigurationType"))
					{
						if (parentNode.Item.DataObject != null)
						{
							if (parentNode.Item.DataObject is Boolean)
							{
								if ((Boolean)parentNode.Item.DataObject == false)
								{
									item.Access = PropertyViewAccess.ReadOnly;
								}
							}
						}
					}
				}
			}

			// A ConfigurationType node for which exactly one AssignDest node is found becomes a
			// Boolean item: the BOOL default first, replaced by the destination's value when that
			// value is a bool.
			if (node.Attributes.HasAttribute("ConfigurationType"))
			{
				ITypeNode[] assignDest = Utilities.FindTypeNodesByAttribute(node, "AssignDest");
				object defaultBoolValue = this.GetDefaultBoolValue(node);
				if (defaultBoolValue != null && defaultBoolValue is bool && assignDest != null && assignDest.Length == 1)
				{
					item.DataObject = (bool) defaultBoolValue;
					item.Type = PropertyViewType.Boolean;
					if (assignDest[0] is IBasicTypeNode)
					{
						object value = ((IBasicTypeNode) assignDest[0]).Value;

						if (value is bool)
						{
							item.DataObject = (bool) value;
						}
					}
				}
			}
			// ComplexEditor and ComplexRenderer attributes override any factory chosen before.
			IPropertyViewEditorFactory pvEditorFactory = this.GetComplexEditor(node);
			if (pvEditorFactory != null)
			{
				item.EditorFactory = pvEditorFactory;
			}
			IPropertyViewRendererFactory pvRendererFactory = this.GetComplexRenderer(node);
			if (pvRendererFactory != null)
			{
				item.RendererFactory = pvRendererFactory;
			}
			// Dynamic-array nodes whose DataObject is still text store a clone of the type node
			// with its parent set, and ProvideInsertButton turns the item into a writable action
			// whose single factory object serves as both renderer and editor.
			if (node.Attributes.HasAttribute("DynamicArray"))
			{
				if (item.DataObject is String)
				{
					TypeNode copy = (TypeNode)((TypeNode)node).Clone();
					copy.Parent = node.Parent;
					item.DataObject = copy;
				}

				if (node.Attributes.HasAttribute("ProvideInsertButton"))
				{
					item.Type = PropertyViewType.Action;
					InsertDynamicArrayNodeButtonRendererEditorFactory editor = new InsertDynamicArrayNodeButtonRendererEditorFactory(_caller);
					item.RendererFactory = editor;
					item.EditorFactory = editor;
					item.Access = PropertyViewAccess.ReadWrite;
				}
			}
			// Frame-reference nodes become writable actions and set bit 4, which the
			// visualization-node labelling above checks on the parent of later nodes.
			if(node.Attributes.HasAttribute("DisplayFrameReferencesConfiguration"))
			{
				item.Type = PropertyViewType.Action;
				RendererEditor.FrameReferenceRendererEditorFactory editor = new RendererEditor.FrameReferenceRendererEditorFactory();
				item.RendererFactory = editor;
				item.EditorFactory = editor;
				item.Access = PropertyViewAccess.ReadWrite;
				flags |= 4;
			}
			if(node.Attributes.HasAttribute("StoreTypeNode"))
			{
				if(item.DataObject is String)
				{
					item.DataObject = ((TypeNode) node).Clone();
				}
			}
			// The delete button needs the node's parent to be a dynamic array and passes that
			// array's parent's CRC id, so the array must itself have a parent.
			if (node.Attributes.HasAttribute("ProvideDeleteButton")&& node.Parent!=null&&node.Parent is IDynamicArrayNode)
			{
				item.Type = PropertyViewType.Action;
				DeleteDynamicArrayNodeButtonRendererEditorFactory editor = new DeleteDynamicArrayNodeButtonRendererEditorFactory(_caller, node.Parent.Parent.CRCIdNumber);
				item.RendererFactory = editor;
				item.EditorFactory = editor;
				if (item.DataObject is String)
				{
					item.DataObject = ((TypeNode) node).Clone();
				}
			}
			if (node is IStructuredTypeNode && node.Attributes.HasAttribute("ConstantOrExpression"))
			{
				item.Type = PropertyViewType.Action;
			}
			// The view node is created only after the item is complete; its id is the type node's
			// complete path, and the flags become its AdditionalFlag.
			childNode = PropertyViewFactoryHelp.CreateNode();
			if (childNode is IPropertyViewNode3)
			{
				((IPropertyViewNode3) childNode).SetId(node.CompletePath);
			}
			if (childNode is IPropertyViewNode4)
			{
				((IPropertyViewNode4) childNode).AdditionalFlag = flags;
			}

			// In diff mode the item is attached through ItemNoClone when the node supports it;
			// otherwise through the Item setter.
			if (_forDiff && childNode is IPropertyViewNode5)
			{
				((IPropertyViewNode5) childNode).ItemNoClone = item;
			}
			else
			{
				childNode.Item = item;
			}

			// An own SortFlag is parsed with int.Parse, which throws on non-numeric text. Without
			// one, the first ancestor that has a SortFlag and Visible set to false supplies it.
			IPropertyViewNode3 childNode3 = childNode as IPropertyViewNode3;
			if (childNode3 != null && node.Attributes.HasAttribute("SortFlag"))
			{
				childNode3.SortFlag = int.Parse(node.Attributes.GetAttributeValue("SortFlag"));
			}
			else if (childNode3 != null)
			{
				// if not sortable look into the parent for activeSortFlag...
				ITypeNode current = node.Parent;
				while (current != null)
				{
					if (current.Attributes.HasAttribute("SortFlag") && current.Attributes.HasAttribute("Visible") &&
					    current.Attributes.GetAttributeValue("Visible").ToLowerInvariant().Equals("false"))
					{
						childNode3.SortFlag = int.Parse(current.Attributes.GetAttributeValue("SortFlag"));
						break;
					}
					current = current.Parent;
				}
			}

			// Nodes exposing the generic SetId function also receive the complete path as an XML
			// document with an Input root holding a Value element whose text is the path.
			if (childNode is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider) childNode).IsFunctionAvailable("SetId"))
			{
				XmlDocument setIdDoc = new XmlDocument();
				setIdDoc.AppendChild(setIdDoc.CreateElement("Input"));
				setIdDoc.DocumentElement.AppendChild(setIdDoc.CreateElement("Value"));
				setIdDoc.DocumentElement["Value"].InnerText = node.CompletePath;
				((IGenericInterfaceExtensionProvider) childNode).CallFunction("SetId", setIdDoc);
			}
			// Registration: the item maps to the CRC id, and both the CRC id and the type node map
			// to the new view node; a later node with the same CRC id replaces that entry.
			parentNode.AppendChild(childNode);

			m_htPropertyViewItem2TypeNodeId[childNode.Item] = node.CRCIdNumber;
			
			m_htTypeNodeId2PropertyNode[node.CRCIdNumber] = childNode;

			m_htTypeNodeId2PropertyNode[node]             = childNode;
			// Colour nodes under VisuStructTextProperties get their SortFlag raised by 11, for
			// example 20 becomes 31.
			if (childNode3 != null && stEditorInfo == "Color")
			{
				//Versteckte Farben nachmachen
				string parentName = node?.Parent?.Type?.Name ?? string.Empty;
				if (parentName.Equals("VisuStructTextProperties"))
				{
					childNode3.SortFlag = childNode3.SortFlag + 11;
				}
			}

			// With named fonts and named colours, a Font item that received a named-font wrapper
			// is followed by a sibling font-colour item cloned from it, unless HideFontColor is
			// set. It shares the font wrapper's array list, gets SortFlag plus 10 when the font's
			// SortFlag is positive, so 20 gives 30, and takes the font's id with fontcolor
			// appended.
			bool fontColorNodeAdded = false;
			if (stEditorInfo == "Font" && this._namedFonts != null && this._namedColors != null && item.ObjectWrapper is NamedFontPropertyWrapper)
			{
				if (!node.Attributes.HasAttribute("HideFontColor"))
				{
					IPropertyViewItem fontColorItem = (IPropertyViewItem)item.Clone();
					fontColorItem.Name = Strings.Fontcolor;
					fontColorItem.Type = PropertyViewType.NamedColor;
					fontColorItem.Tag = this._namedColors;
					fontColorItem.Description = Strings.FontColorDescription;
					NamedFontPropertyWrapper originalFontObjectAsNamedFontObject = (NamedFontPropertyWrapper)item.ObjectWrapper;
					fontColorItem.ObjectWrapper = new FontDescriptionNamedColorPropertyWrapper(originalFontObjectAsNamedFontObject.ArrayListObject, this._style);

					IPropertyViewNode fontNode = PropertyViewFactoryHelp.CreateNode();
					fontNode.Item = fontColorItem;
					IPropertyViewNode3 fontNode3 = fontNode as IPropertyViewNode3;
					if (fontNode3 != null && childNode3 != null)
					{
						if (childNode3.SortFlag > 0)
						{
							fontNode3.SortFlag = childNode3.SortFlag + 10;
						}
						string fontId = childNode3.GetId();
						if (!string.IsNullOrEmpty(fontId))
						{
							fontNode3.SetId(fontId + "fontcolor");
						}
					}
					parentNode.AppendChild(fontNode);
					// The font-colour item maps to the font's CRC id, and its view node maps to
					// the type node.
					m_htPropertyViewItem2TypeNodeId[fontNode.Item] = node.CRCIdNumber;
					m_htPropertyViewItem2TypeNodeId[fontNode] = node;
					// The transparency node for a named font is attached below the font-colour
					// node rather than below the font node.
					if (CompilerVersions.GE_V35_6 && node.Attributes.HasAttribute("ShowTransparencyNode"))
					{
						int iAlpha;
						uint uiColor;
						bool bEnabled;
						if (ShowTransparencyNode(node, out iAlpha, out uiColor, out bEnabled))
						{
							// property view need a own TypeNode instance
							// else the ValueChange isn't recognized
							ITypeNode copy = node.FlatCopy;
							copy.Parent = node;
							CreateAdditionalNodeForTransparency(copy, fontNode, Strings.Transparency,
								iAlpha, node.CRCIdNumber, uiColor, bEnabled);
							fontColorNodeAdded = true;
						}
					}
				}
			}

			// Font items with the plain colour-font wrapper get their transparency node directly
			// below the font view node, when ShowTransparencyNode is set and either an alpha below
			// 255 or the general transparency setting allows it.
			if (CompilerVersions.GE_V35_6 && !fontColorNodeAdded && item.ObjectWrapper is ColorFontPropertyWrapper)
			{
				if (node.Attributes.HasAttribute("ShowTransparencyNode"))
				{
					int iAlpha;
					uint uiColor;
					bool bEnabled;
					if (ShowTransparencyNode(node, out iAlpha, out uiColor, out bEnabled))
					{
						CreateAdditionalNodeForTransparency(node, childNode, Strings.Transparency,
							iAlpha, node.CRCIdNumber, uiColor, bEnabled);
					}
				}
			}

			return childNode;
		}
		
		/// <summary>
		/// Sets type and editor and copies the node value, or valueIfNull when the value is null;
		/// basicNode must be non-null.
		/// </summary>
		private void FillItem(IPropertyViewItem item, 
										PropertyViewType type,
										IBasicTypeNode basicNode,   										
										Object valueIfNull,										
										IPropertyViewEditorFactory editorFactory)
		{
			item.Type = type;
			if(basicNode.Value != null)
			{						
				item.DataObject = basicNode.Value;
				
			}
			else
			{					
				item.DataObject = valueIfNull;
			}	
			item.EditorFactory = editorFactory;
		}		

		/// <summary>
		/// Appends a writable Expression node for a variable's unit conversion below parentNode,
		/// with the parent's id plus +conversion. It is registered under CRCId with the paramMask
		/// bit set: CRCId 0x5 gives 0x100000000005. The item-to-id entry is afterwards set again to
		/// the plain CRCId, and the view node is mapped to the type node.
		/// </summary>
		private IPropertyViewNode CreateAdditionalNodeForVariableConversion(ITypeNode node, IPropertyViewNode parentNode, IVariableWithConversion Value, long CRCId)
		{
			IPropertyViewItem item = PropertyViewFactoryHelp.CreateItem();
			item.Name = Strings.Conversion;  // "Einheit";
			item.Description = Strings.ConversionNodeDesc;
			item.DataObject = Value;
			item.Type = PropertyViewType.Expression;
			item.Access = PropertyViewAccess.ReadWrite;			
			item.Category = this.DeriveCategory(node, parentNode);
			item.RendererFactory = new ConversionOfVariableRendererFactory();
			item.EditorFactory = new ConversionForVariableEditorFactory(_nProjectHandle, _owningObjectGuid);

			string id = null;
			if (parentNode is IPropertyViewNode3)
			{
				id = ((IPropertyViewNode3) parentNode).GetId();
			}

			IPropertyViewNode node4conversion = PropertyViewFactoryHelp.CreateNode();
			if (node4conversion is IPropertyViewNode3)
			{
				((IPropertyViewNode3) node4conversion).SetId(id + "+conversion");
			}
			IPropertyViewNode4 node4A = node4conversion as IPropertyViewNode4;
			if (node4A != null)
			{
				// additional webvisu follower
				node4A.AdditionalFlag |= 2;
			}

			if (_forDiff && node4conversion is IPropertyViewNode5)
			{
				((IPropertyViewNode5) node4conversion).ItemNoClone = item;
			}
			else
			{
				node4conversion.Item = item;
			}
			parentNode.AppendChild(node4conversion);

			const long coreIdMask = 0xF00000000000;
			const long paramMask = 0x100000000000;

			long id4Item = CRCId;
			id4Item |= (paramMask & coreIdMask);

			m_htPropertyViewItem2TypeNodeId[node4conversion.Item] = id4Item;
			m_htTypeNodeId2PropertyNode[id4Item]             = node4conversion;
			if (node4conversion is IPropertyViewNode3)
			{
				m_htTypeNodeId2PropertyNode[node] = node4conversion;
			}

			m_htPropertyViewItem2TypeNodeId[node4conversion.Item] = CRCId;
			m_htPropertyViewItem2TypeNodeId[node4conversion]      = node;

			return node4conversion;
		}


		/// <summary>
		/// Creates the Expression item for the variable part of a constant-with-optional-expression
		/// value. Without ConstantOrExpression on the node it is appended as a child named stName,
		/// and the parent item switches to a zero-expression constant editor. With that attribute,
		/// the parent view node itself takes the new item under the parent's name, and its id gets
		/// +ExpressionValue appended. Registration follows
		/// CreateAdditionalNodeForVariableConversion.
		/// </summary>
		private IPropertyViewNode CreateAdditionalNodeForConstAndOrExpessionValue(ITypeNode node, IPropertyViewNode parentNode, string stName, IConstantWithOptionalExpression Value, long CRCId)
		{
			bool bAdditionalFlag = node.Attributes.HasAttribute("ConstantOrExpression");
			IPropertyViewItem item = PropertyViewFactoryHelp.CreateItem();

			Debug.Assert(item != null, "item != null");

			if(bAdditionalFlag)
			{
				item.Name = parentNode.Item.Name;
			}
			else
			{
				item.Name = stName;
			}
			// The description is the localized prefix followed by the parent item's description,
			// read before a ConstantOrExpression parent has its item replaced.
			item.Description = Strings.VariableFor + " " + parentNode.Item.Description;
			item.DataObject = Value;
			item.Type = PropertyViewType.Expression;
			item.Access = PropertyViewAccess.ReadWrite;
			item.Category = this.DeriveCategory(node, parentNode);
			item.Tag = ConstantWithOptionalExpressionType.ConstantWith1Expression;
			item.EditorFactory = new ConstantWithOptionalExpressionInputAssistantTextBoxEditorFactory(_nProjectHandle, _owningObjectGuid, 
                CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _owningObjectGuid), 
				ConstantWithOptionalExpressionType.ConstantWith1Expression);

			if (!bAdditionalFlag)
			{
				parentNode.Item.Tag = ConstantWithOptionalExpressionType.ConstantWith0Expression;
				parentNode.Item.EditorFactory = new ConstantWithOptionalExpressionInputAssistantTextBoxEditorFactory(_nProjectHandle, _owningObjectGuid,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _owningObjectGuid),
					ConstantWithOptionalExpressionType.ConstantWith0Expression);
			}
			
			string id = null;
			if (parentNode as IPropertyViewNode3 != null)
			{
				id = (parentNode as IPropertyViewNode3).GetId();
			}
			IPropertyViewNode node4ConstWith = PropertyViewFactoryHelp.CreateNode();
			
			if(bAdditionalFlag)
			{
				node4ConstWith = parentNode;
			}

			

			if (node4ConstWith is IPropertyViewNode3)
			{
				((IPropertyViewNode3) node4ConstWith).SetId(id + "+ExpressionValue");
			}
			var pvn4 = node4ConstWith as IPropertyViewNode4;
			if (pvn4 != null)
			{
				// additional webvisu follower
				pvn4.AdditionalFlag |= 2;
			}
			if (_forDiff && node4ConstWith is IPropertyViewNode5)
			{
				((IPropertyViewNode5) node4ConstWith).ItemNoClone = item;
			}
			else
			{
				node4ConstWith.Item = item;
			}

			if(!bAdditionalFlag)
			{
				parentNode.AppendChild(node4ConstWith);
			}


			const long coreIdMask = 0xF00000000000;
			const long paramMask = 0x100000000000;

			long id4Item = CRCId;
			id4Item |= (paramMask & coreIdMask);

			m_htPropertyViewItem2TypeNodeId[node4ConstWith.Item] = id4Item;
			m_htTypeNodeId2PropertyNode[id4Item]            = node4ConstWith;
			if (node4ConstWith is IPropertyViewNode3)
			{
				m_htTypeNodeId2PropertyNode[node] = node4ConstWith;
			}

			m_htPropertyViewItem2TypeNodeId[node4ConstWith.Item] = CRCId;
			m_htPropertyViewItem2TypeNodeId[node4ConstWith]      = node;

			return node4ConstWith;

		}

		/// <summary>
		/// Decides whether a transparency node is shown and supplies its values. For a basic uint,
		/// Color or NamedStyleColor value with alpha below 255 it returns true, with iAlpha the
		/// alpha and uiColor the colour forced opaque: 0x80FF0000 gives iAlpha 128 and uiColor
		/// 0xFFFF0000. Structured font nodes take the colour from their font value. Without an
		/// alpha below 255, iAlpha stays 255 and the general transparency setting is returned.
		/// </summary>
		private bool ShowTransparencyNode(ITypeNode node, out int iAlpha, out uint uiColor, out bool bEnabled)
		{
			iAlpha = 255;
			uiColor = 0xff000000;
			bEnabled = true;
			if (node is IBasicTypeNode && ((IBasicTypeNode)node).Value != null)
			{
				if (((IBasicTypeNode)node).Value.GetType() == typeof(uint))
				{
					uint uColor = Convert.ToUInt32(((IBasicTypeNode)node).Value);
					uiColor = uColor;
					uColor = uColor >> 24;
					if (uColor < 0xff)
					{
						iAlpha = (int)uColor;
						uiColor = uiColor | 0xff000000;
						return true;	
					}
				}
				else if (((IBasicTypeNode)node).Value.GetType() == typeof(Color))
				{
					Color cColor = (Color)((IBasicTypeNode)node).Value;
					uiColor = (uint)cColor.ToArgb();
					int iCol = cColor.A;
					if (iCol < 255)
					{
						iAlpha = iCol;
						uiColor = uiColor | 0xff000000;
						return true;
					}
				}
				else if (((IBasicTypeNode)node).Value.GetType() == typeof(NamedStyleColor))
				{
					// For a named style colour, bEnabled turns false when the current style's
					// entry of the same canonical name has alpha below 255, which later makes the
					// transparency item read-only; the alpha itself still comes from the colour
					// stored on the node.
					NamedStyleColor nsCol = (NamedStyleColor)((IBasicTypeNode)node).Value;
					string civName;
					IVisualizationStyle currStyle = null;
					if (APEnvironment.Engine.Projects.GetProjectByHandle(this._nProjectHandle) != null)
					{
						currStyle = APEnvironment.StyleUtilities.DeriveStyle(this._nProjectHandle, this._owningObjectGuid, out civName);
					}

					//damit hat ein Styletransparency Vorrang vor den eigenen. 
					byte sTransp = 0;
					if (currStyle != null)
					{
						IVisualizationStyleEntry veColor;
						currStyle.TryGetEntry(nsCol.CanonicalName, out veColor);
						if (veColor != null)
						{
							sTransp = ((Color)veColor.Value).A;
							if (sTransp < 255)
							{
								bEnabled = false;
							}
						}
					}

					Color tmpCol = nsCol.OriginalColor;
					uiColor = (uint)tmpCol.ToArgb();
					int iCol = tmpCol.A;
					if (iCol < 255)
					{
						iAlpha = iCol;
						uiColor = uiColor | 0xff000000;
						return true;
					}
				}
			}
			// A five-element list uses its last entry and any other list its first; a font object
			// yields its Color, a five-element object array its last entry, and any other value is
			// used as it is.
			if ((node is IStructuredTypeNode) && node.ChildCount > 0)
			{
				object possibleFontInfo = null;
				if (node is IStructuredTypeNodeHasValue)
				{
					possibleFontInfo = (node as IStructuredTypeNodeHasValue).Value;
					if (possibleFontInfo is ArrayList)
					{
						ArrayList values = (ArrayList)possibleFontInfo;
						if (values.Count == 5)
						{
							possibleFontInfo = values[4];
						}
						else
						{
							possibleFontInfo = values[0];
						}
						
					}
				}
				if (possibleFontInfo != null)
				{
					object tmp = null;
					if (possibleFontInfo.GetType() == typeof(NamedStyleFont))
					{
						tmp = ((NamedStyleFont)(possibleFontInfo)).Color;
					}
					else if (possibleFontInfo.GetType() == typeof(FontDescription))
					{
						tmp = ((FontDescription)(possibleFontInfo)).Color;
					}
					else if (possibleFontInfo.GetType() == typeof(object[]))
					{
						object[] vals = (object[])possibleFontInfo;
						if (vals.Length == 5)
						{
							tmp = vals[4];
						}
					}
					else
					{
						tmp = possibleFontInfo;
					}
					// Here uiColor is built from the alpha byte alone: 0x40123456 gives iAlpha 64
					// and uiColor 0xFF000040.
					if (tmp.GetType() == typeof(uint))
					{
						uint uColor = Convert.ToUInt32(tmp);
						uColor = uColor >> 24;
						if (uColor < 0 || uColor > 0xff)
						{
							uColor = 0xff;
						}
						uiColor = uColor;
						if (uColor < 255)
						{
							iAlpha = (int)uColor;
							uiColor = uiColor | 0xff000000;
							return true;
						}
					}
					else if (tmp.GetType() == typeof(Int32))
					{
						// Int32 colours shift arithmetically, so 0xFF000000 read as a negative int
						// gives -1, which is clamped to 255 and counts as opaque.
						int uColor = Convert.ToInt32(tmp);
						uColor = uColor >> 24;
						if (uColor < 0 || uColor > 0xff)
						{
							uColor = 0xff;
						}
						uiColor = (uint)uColor;
						if (uColor < 255)
						{
							iAlpha = uColor;
							uiColor = uiColor | 0xff000000;
							return true;
						}
					}
					else if (tmp.GetType() == typeof(Color))
					{
						Color cColor = (Color)tmp;
						int iCol = cColor.A;
						uiColor = (uint)cColor.ToArgb();
						if (iCol < 255)
						{
							iAlpha = iCol;
							uiColor = uiColor | 0xff000000;
							return true;
						}
					}
					else if (tmp.GetType() == typeof(NamedStyleColor))
					{
						Color cColor = ((NamedStyleColor)tmp).OriginalColor;
						uiColor = (uint)cColor.ToArgb();
						int iCol = cColor.A;
						if (iCol < 255)
						{
							iAlpha = iCol;
							uiColor = uiColor | 0xff000000;
							return true;
						}
					}

				}
			}
			return this._bTransparencyUsable;
		}

		/// <summary>
		/// Decides whether transparency can be edited for this element. Returns false when
		/// CompilerVersions.GE_V35_6 is false or there is no project. If the owning object belongs
		/// to an application, that application's visual manager supplies the semi-transparency
		/// setting; otherwise, or when a constraint check fails, the element's own context is
		/// examined.
		/// </summary>
		private bool CheckGeneralTransparencySettings()
		{
			if (!CompilerVersions.GE_V35_6)
			{
				return false;
			}
			if (_nProjectHandle == -1)
			{
				return false;
			}
			bool bActiveFromOtherSource = false;
			bool bCheckMyself = false;
			
			
			Guid applicationGuid = Guid.Empty;
			IVisualManagerObject2 vmgr = null;
			if (APEnvironment.ObjectMgr.ExistsObject(this._nProjectHandle, this._owningObjectGuid))
			{
				applicationGuid = Utilities.GetApplicationGuid(this._nProjectHandle, this._owningObjectGuid);
			}
			
			if(applicationGuid != Guid.Empty)
			{
				IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(this._nProjectHandle, applicationGuid);
				// Sub-objects of the application are scanned in order; the first visual manager
				// whose view settings implement IVisualManagerViewSettings10 decides
				// bActiveFromOtherSource and ends the scan.
				if (appStub.SubObjectGuids != null)
				{
					int nCount = appStub.SubObjectGuids.GetLength(0);
					for (int nIndex = 0; nIndex < nCount; nIndex++)
					{
						IMetaObjectStub subObject = APEnvironment.ObjectMgr.GetMetaObjectStub(this._nProjectHandle, appStub.SubObjectGuids[nIndex]);
						if (typeof (IVisualManagerObject2).IsAssignableFrom(subObject.ObjectType))
						{
							vmgr = APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectHandle, subObject.ObjectGuid).Object as IVisualManagerObject2;
							if (vmgr != null)
							{
								IVisualManagerViewSettings mgrViewSetting = vmgr.ViewSettings;
								if (mgrViewSetting is IVisualManagerViewSettings10)
								{
									bActiveFromOtherSource = (mgrViewSetting as IVisualManagerViewSettings10).SemiTransparentDrawingActive;
									break;
								}
							}
						}
					}
				}
			}
			else
			{
				bCheckMyself = true;
			}

			// A project-level setting counts only with an active SupportSemiTransparentDrawing
			// constraint whose Tag is true; otherwise the element's own context is checked next.
			if (bActiveFromOtherSource && _targetConstraints != null)
			{
				string checkTVSupport = "SupportSemiTransparentDrawing";
				foreach (IVisualElemTargetConstraint tc in _targetConstraints)
				{
					if (tc.Active && checkTVSupport.Equals(tc.Name) && (bool)tc.Tag)
					{
						return true;
					}
				}
				bCheckMyself = true;
			}

			// Reached when no application was found or the supporting constraint was missing; with
			// an application whose setting is off, the method returns false. With a visual
			// manager, a web-visu display variant bit enables transparency; an element in the
			// project without a parent object uses the single application's visual manager
			// setting.
			if (bCheckMyself)
			{
				if (vmgr != null)
				{
					IVisualInformationService2 visInfoService = APEnvironment.CreateVisualizationInformationService();
					Guid visuGuid = Utilities.GetApplicationGuid(vmgr.MetaObject.ProjectHandle, vmgr.MetaObject.ObjectGuid);
					EDisplayVariant dispVar = visInfoService.GetCurrentDisplayVariants(vmgr.MetaObject.ProjectHandle, visuGuid);
					if (((int)EDisplayVariant.CEDV_TARGET_WEBVISUSERVER & (int)dispVar) != 0)
					{
						return true;
					}
					if (((int)EDisplayVariant.CEDV_WEBVISU & (int)dispVar) != 0)
					{
						return true;
					}
				}
				else if(_owningObjectGuid == Guid.Empty)
				{
					return true;//es ist kein neues oder altes Element und deshalb eine Instanz
				}
				else if (this._nProjectHandle != -1 &&
					this._owningObjectGuid != Guid.Empty &&
					APEnvironment.ObjectMgr.ExistsObject(this._nProjectHandle, this._owningObjectGuid) &&
					APEnvironment.ObjectMgr.GetMetaObjectStub(this._nProjectHandle, this._owningObjectGuid).ParentObjectGuid == Guid.Empty)
				{
					// Element ohne appGuid ist in der Bibliothek oder Profil
					Guid vApp = Utilities.GetSingleApplicationGuid(this._nProjectHandle);
					if (vApp == Guid.Empty) return true; //KEine Anwendung KEine VISU ==> eigene Transparenz einblenden
					Guid vmGuid = Utilities.FindVisualManager(this._nProjectHandle, vApp);
					if (vmGuid != Guid.Empty)
					{
						vmgr = APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectHandle, vmGuid).Object as IVisualManagerObject as IVisualManagerObject2;
						if (vmgr != null)
						{
							IVisualManagerViewSettings mgrViewSetting = vmgr.ViewSettings;
							if (mgrViewSetting is IVisualManagerViewSettings10)
							{
								return (mgrViewSetting as IVisualManagerViewSettings10).SemiTransparentDrawingActive;
							}
						}
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// Appends a writable Alpha item below parentViewNode holding the alpha value, with the
		/// opaque colour as its Tag; bEnabled false makes it read-only. The id is the parent id
		/// plus .Transparency, and the item maps to CRCId while the view node maps to the given
		/// type node.
		/// </summary>
		private void CreateAdditionalNodeForTransparency(ITypeNode parentNode, IPropertyViewNode parentViewNode,
			string stName, object Value, long CRCId, uint uiColor, bool bEnabled)
		{
			IPropertyViewItem item = PropertyViewFactoryHelp.CreateItem();
			item.Name = stName;
			item.Description = Strings.Transparency_Desc;
			item.DataObject = Value;
			item.Type = PropertyViewType.Alpha;
			item.Access = PropertyViewAccess.ReadWrite;
			item.Category = this.DeriveCategory(parentNode, parentViewNode);
			item.Tag = uiColor;
			if (!bEnabled)
			{
				item.Access = PropertyViewAccess.ReadOnly;
			}
			string id = null;
			if (parentViewNode as IPropertyViewNode3 != null)
			{
				id = (parentViewNode as IPropertyViewNode3).GetId();
			}
			IPropertyViewNode node4conversion = PropertyViewFactoryHelp.CreateNode();

			if (node4conversion is IPropertyViewNode3)
			{
				((IPropertyViewNode3)node4conversion).SetId(id + ".Transparency");
			}
			IPropertyViewNode4 node4A = node4conversion as IPropertyViewNode4;
			if (node4A != null)
			{
				// additional webvisu follower
				node4A.AdditionalFlag |= 2;
			}

			if (_forDiff && node4conversion is IPropertyViewNode5)
			{
				((IPropertyViewNode5)node4conversion).ItemNoClone = item;
			}
			else
			{
				node4conversion.Item = item;
			}

			parentViewNode.AppendChild(node4conversion);
			
			m_htPropertyViewItem2TypeNodeId[node4conversion.Item] = CRCId;
			m_htPropertyViewItem2TypeNodeId[node4conversion] = parentNode;						
		}

		/// <summary>
		/// Looks up the style entry named key-element-Types and returns its pipe-separated values
		/// as enum choices, each prefixed with key and element name. Example: key Fill, element
		/// Rect and entry A|B give Fill-Rect-A and Fill-Rect-B. Localized names come from the style
		/// localization when available, else the raw values. A current value matching none of them
		/// is appended with its own localized name when the version and additional-info checks
		/// pass. Returns true for any string entry; nodeValue must be a string.
		/// </summary>
		private bool FindStyleTypes(string stKey, object nodeValue, out string[] stlOriginalEnumValues, out string[] stlLocalizedEnumValues, out object NewNodeValue)
		{
			stlOriginalEnumValues = null;
			stlLocalizedEnumValues = null;
			NewNodeValue = nodeValue;
			if (_style != null && nodeValue != null)
			{
				string stEntry = string.Format("{0}-{1}-Types", stKey, _stElementName);
				IVisualizationStyleEntry entry = null;
				if (_style.TryGetEntry(stEntry, out entry) && entry.Type == VisualizationStyleEntryType.String)
				{
					// This is the function to which one need to dynamically add additional values addtional values are in style infrastructure model 3.6+ influenced by UserDefinedHealthState
					
					string stEnumValues = (string)entry.Value;
					stlOriginalEnumValues = stEnumValues.Split('|');
					bool bIncludesElement = true;
					string stValue = (string)nodeValue;
					for (int i = 0; i < stlOriginalEnumValues.Length; ++i)
					{
						stlOriginalEnumValues[i] =
							stlOriginalEnumValues[i].Insert(0, string.Format("{0}-{1}-", stKey, _stElementName));
						if (stlOriginalEnumValues[i].Equals(stValue))
						{
							bIncludesElement = false;
						}
					}
					bool isLocalized = false;
					//quelle: CivProp Lokalisierung oder .Style Lokaliziert:
					String localized = _style.Localization.GetLocalizedText(stEnumValues, out isLocalized);
					if(isLocalized)
					{
						stlLocalizedEnumValues = localized.Split('|');
					}
					else
					{
						stlLocalizedEnumValues = stEnumValues.Split('|');
					}

					if (bIncludesElement)
					{
						IStyleElementImageUtilities imageUtils = APEnvironment.CreateStyleElemImageUtil();
						if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 7, 0))
						{
							//prüfen ob das Element zu UserDefinedHealthState gehört und nicht einkompiliert ist
							if (imageUtils.AdditionalTypeInfosExist(stEntry, this._nProjectHandle, this._owningObjectGuid))
							{
								String locAdditionalLoc = imageUtils.GetAdditionalLocalizedEnumValue(stValue);

								string[] newvs = new string[stlLocalizedEnumValues.Length+1];
								stlLocalizedEnumValues.CopyTo(newvs, 0);
								newvs[newvs.Length - 1] = locAdditionalLoc;
								stlLocalizedEnumValues = newvs;

								newvs = new string[stlOriginalEnumValues.Length + 1];
								stlOriginalEnumValues.CopyTo(newvs, 0);
								newvs[newvs.Length - 1] = stValue;
								stlOriginalEnumValues = newvs;
							}
						}
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Attaches an enum wrapper when one applies: enum info on an IBasicTypeNode3 first, else
		/// style types named on the parent; nodes without IBasicTypeNode3 use their own EnumValues
		/// instead. The item then becomes an Enum, and a non-null value is set as both the wrapper
		/// default and DataObject.
		/// </summary>
		private void CheckForEnumNode(ITypeNode node, IPropertyViewItem item, bool bTargetVisuLight)
		{
			IBasicTypeNode btn = node as IBasicTypeNode;
			IBasicTypeNode3 btn3 = node as IBasicTypeNode3;

			if (btn != null)
			{
				var config = btn.Value;
				EnumPropertyWrapper enumObjectWrapper = null;
				if (btn3 != null)
				{
					if (btn3.EnumInfo != null)
					{
						enumObjectWrapper = new
							EnumPropertyWrapper(_nProjectHandle, _owningObjectGuid, btn3.EnumInfo, bTargetVisuLight, (IVisualElem) this._caller,
						                        this._descriptionTree);
					}
					else if (node.Parent != null && node.Parent.Attributes.HasAttribute("StyleTypes"))
					{
						string[] values;
						string[] localizedValues;

						// its not the best place to use stylesheet informations:
						bool enableStylesTypes = true;
						if (node.Parent.ChildCount == 3 && !node.Attributes.HasAttribute("StyleTypes"))
						{
							// anchor data element values are based on bounding values
							enableStylesTypes = false;
						}
						if (enableStylesTypes && this.FindStyleTypes(node.Parent.Attributes.GetAttributeValue("StyleTypes"), btn3.Value, out values, out localizedValues, out config))
						{
							enumObjectWrapper = new EnumPropertyWrapper(values, localizedValues);
						}
					}
				}
				else if (btn != null && btn.EnumValues.Length > 0)
				{
					enumObjectWrapper = new EnumPropertyWrapper(btn.EnumValues);
				}

				if (enumObjectWrapper != null)
				{
					item.Type = PropertyViewType.Enum;
					item.ObjectWrapper = enumObjectWrapper;
					if (config != null)
					{
						item.ObjectWrapper.StandardObject = config;
						item.DataObject = config;
					}
				}
					
			}
		}

		/// <summary>
		/// Adds a transparency node for a basic node carrying ShowTransparencyNode, unless
		/// ExpressionAllowed is exactly True, ShowTransparencyNode reports no need, or the value is
		/// a constant with expression.
		/// </summary>
		private void HandleBasicTypeNodeTransparencyNode(IBasicTypeNode node, IPropertyViewNode theNewNode)
		{
			bool bExpressionAllowed = false;
			if (node.Attributes.HasAttribute("ExpressionAllowed"))
			{
				bExpressionAllowed = node.Attributes.GetAttributeValue("ExpressionAllowed").Equals("True");
			}
			int iAlpha;
			uint uiColor;
			bool bEnabled;
			if (node.Attributes.HasAttribute("ShowTransparencyNode")
				&& !bExpressionAllowed
				&& ShowTransparencyNode(node, out iAlpha, out uiColor, out bEnabled))
			{
				ITypeNode copy = node.FlatCopy;
				copy.Parent = node;

				if (!(node.Value is IConstantWithOptionalExpression))
				{
					CreateAdditionalNodeForTransparency(copy, theNewNode, Strings.Transparency,
						iAlpha, node.CRCIdNumber, uiColor, bEnabled);
				}
			}
			
		}

		/// <summary>
		/// Creates the variable item for a basic node with the constant-or-expression editor; a
		/// plain value is wrapped as the constant of a new ConstantWithOptionalExpression that is
		/// not written back to the node.
		/// </summary>
		private void HandleBasicTypeNodeConstantOrExpression(IBasicTypeNode node, IPropertyViewNode theNewNode)
		{
			// get the ConstantWithOptionalExpression from DataObject
			IConstantWithOptionalExpression cOrE = node.Value as IConstantWithOptionalExpression;

			if (cOrE == null)
			{
				cOrE = new ConstantWithOptionalExpression();
				cOrE.Constant = node.Value;
			}

			ITypeNode copy = node.FlatCopy;
			CreateAdditionalNodeForConstAndOrExpessionValue(copy, theNewNode, Strings.Variable, cOrE, node.CRCIdNumber);
		}

		/// <summary>
		/// Adds a conversion item only when both the variable and the conversion texts are set; the
		/// caller checks the value type first, so vwc is non-null. When the great-grandparent's
		/// path ends with Template, that path is stored as TableSubElemTemplatePath on the flat
		/// copy only.
		/// </summary>
		private void HandleBasicTypeNodeVariableWithConversion(IBasicTypeNode node, IPropertyViewNode theNewNode)
		{
			IVariableWithConversion vwc = node.Value as IVariableWithConversion;
			
			if (!String.IsNullOrEmpty(vwc.Variable) && !String.IsNullOrEmpty(vwc.Conversion))
			{
				ITypeNode copy = node.FlatCopy;
				ITypeNodeAttributes4 attr = copy.Attributes as ITypeNodeAttributes4;
				if (attr != null)
				{
					String expression = node.Parent?.Parent?.Parent?.CompletePath;
					if (expression != null)
					{
						if (expression.EndsWith("Template"))
						{
							attr.AddAttribute("TableSubElemTemplatePath", expression);
						}
					}
				}
                CreateAdditionalNodeForVariableConversion(copy, theNewNode, vwc, node.CRCIdNumber);
			}
		}

		/// <summary>
		/// Takes the display name from the parent's parent: its localized DisplayNameId first,
		/// then, if the parent has VisuFbAnalyzeNumVar, its raw DisplayName. Returns null when
		/// neither applies.
		/// </summary>
		private string GetDisplayNameOverride(ITypeNode parent)
		{
			ITypeNode typeNode = parent.Parent;
			string displayName = null;
			ITypeNode3 typeNode3 = typeNode as ITypeNode3;
			if (typeNode3 != null && typeNode3.LibraryId != null && typeNode.Attributes.HasAttribute("DisplayNameId"))
			{
				displayName = LocalizedProperties.Singleton.GetLocalizedName(
					typeNode3.LibraryId, typeNode.Attributes.GetAttributeValue("DisplayNameId"));
			}
			if (String.IsNullOrEmpty(displayName) && typeNode != null && parent.Attributes.HasAttribute("VisuFbAnalyzeNumVar") && typeNode.Attributes.HasAttribute("DisplayName"))
			{
				displayName = typeNode.Attributes.GetAttributeValue("DisplayName");
			}
			return displayName;
		}

	#region ITypeNodeVisitor Member
		/// <summary>
		/// Creates the view node for a basic node under the current stack top, then appends
		/// follow-up nodes below it in a fixed order: unit conversion, the variable item for
		/// constant-with-expression values, then transparency. Basic nodes are leaves, so nothing
		/// is pushed on the stack.
		/// </summary>
		public void visit(IBasicTypeNode node)
		{
			// _caller may be null here; the member lookup then yields null and the polyline check
			// is skipped.
			IVisualElemMember veMemBasicAnimType = _caller?.GetVisualElemMember(564465120L, node.CompletePath, false, null);
			String basicAnimType = veMemBasicAnimType?.Value as String;
			//Bei der Fromatanimation Polylinie und Polybeziers kommt es bei einzelnen FormatPaletten vor, dass der Branch m_bUseGradient durch den Visitor geht. 
			//Dieser Branch würde aber dann einkompiliert. Deshalb wird er hier explizit überprüft. 
			if (basicAnimType != null && (basicAnimType == "VISU_PT_POLYLINE" || basicAnimType == "VISU_PT_POLYBEZIERS"))
			{
				if (node.Name == "m_bUseGradient")
				{
					return;
				}
			}
			
			bool bHideCompleteSubTree;
			if (!this.NodeIsVisible(node, out bHideCompleteSubTree))
			{
				return;
			}

			string stName = LocalizedProperties.Singleton.GetName(node);

			ITypeNode parent = node.Parent;
			
			if(parent != null)
			{
				string displayName = this.GetDisplayNameOverride(parent);
				if (!String.IsNullOrEmpty(displayName))
				{
					stName = displayName;
				}
			}

			IPropertyViewNode parentNode = (IPropertyViewNode) this.m_ParentStack.Peek();
			IPropertyViewNode childNode  = parentNode.GetChild(stName);
			IPropertyViewNode theNewNode = this.CreatePropertyNode(node, parentNode, childNode, stName);
			
			// In diff mode the item Tag is replaced by the type node unless it holds a
			// ComplexInputTag.
			if (this._forDiff && theNewNode != null)
			{
				if (!(theNewNode.Item.Tag is ComplexInputTag))
				{
					theNewNode.Item.Tag = node;
				}
			}
			
			if (node.Value is IVariableWithConversion)
			{				
				HandleBasicTypeNodeVariableWithConversion(node, theNewNode);
			}

			if(UsingExpressionEditor(node, null))
			{
				HandleBasicTypeNodeConstantOrExpression(node, theNewNode);
			}

			HandleBasicTypeNodeTransparencyNode(node, theNewNode);
		}

		/// <summary>
		/// Pointer nodes follow the container pattern: create a view node if visible, then visit
		/// the children when VisibleChildren is True and the subtree is not hidden; children of an
		/// invisible pointer attach to the current stack top. An additional child named by
		/// AddChildByAttribute or AddChildByName is added after the real children, inside the
		/// recursive-info bracket.
		/// </summary>
		public void visit(IPointerTypeNode node)
		{
			bool bHideCompleteSubTree = false;
			IPropertyViewNode theNewNode = null;
			if (this.NodeIsVisible(node, out bHideCompleteSubTree))
			{
				string stName = LocalizedProperties.Singleton.GetName(node);
				IPropertyViewNode parentNode = (IPropertyViewNode) this.m_ParentStack.Peek();
				theNewNode = this.CreatePropertyNode(node, parentNode, theNewNode, stName);
			}
			if (!bHideCompleteSubTree && this.NodeHasVisibleChilds(node))
			{				
				ITypeNode additionalChild = null;
				bool bAdditionalVisibleChild = NodeHasAdditionalChild(this._descriptionTree, node, out additionalChild);
				
				if(theNewNode != null)
				{
					this.m_ParentStack.Push(theNewNode);
				}
			    this._recursiveInfo.PushIfNeeded(node);
				foreach (ITypeNode child in (IStructuredTypeNode) node)
				{
					child.Accept(this);
				}
				if(bAdditionalVisibleChild)
				{
					this.AddAdditionalChildWithCommonChecks(additionalChild);
				}
                this._recursiveInfo.PopIfNeeded(node);

                if (theNewNode != null)
				{
					this.m_ParentStack.Pop();
				}
			}
		}

		/// <summary>
		/// Same container pattern as pointer nodes, without an additional child.
		/// </summary>
		public void visit(IArrayTypeNode node)
		{
			bool bHideCompleteSubTree = false;
			IPropertyViewNode theNewNode = null;
			if (this.NodeIsVisible(node, out bHideCompleteSubTree))
			{
				string stName = LocalizedProperties.Singleton.GetName(node);
				IPropertyViewNode parentNode = (IPropertyViewNode) this.m_ParentStack.Peek();
				theNewNode = this.CreatePropertyNode(node, parentNode, theNewNode, stName);
			}

			if (!bHideCompleteSubTree && this.NodeHasVisibleChilds(node))
			{
				if (theNewNode != null)
				{
					this.m_ParentStack.Push(theNewNode);
				}
			    this._recursiveInfo.PushIfNeeded(node);
                foreach (ITypeNode child in (IStructuredTypeNode) node)
				{
					child.Accept(this);
				}
                this._recursiveInfo.PopIfNeeded(node);

                if (theNewNode != null)
				{
					this.m_ParentStack.Pop();
				}
			}
		}
		
		/// <summary>
		/// Before building, the node value is synchronised with the caller's member found by the
		/// structure's own CRC id and path: a constant-with-expression member value is copied in,
		/// and when no member exists a constant-with-expression value left on the node is cleared
		/// to null.
		/// </summary>
		public void visit(IStructuredTypeNode node)
		{
			if (this._caller != null)
			{
				IVisualElemMember veMemStructAnimType =
					this._caller.GetVisualElemMember(564465120L, node.CompletePath, false, null);
				//Bei der Fromatanimationsstruktur Polylinie und Polybeziers kommt es bei einzelnen FormatPaletten vor, dass GradientData durch den Visitor geht. 
				//Dieser Branch würde aber dann einkompiliert. Deshalb wird er hier explizit überprüft. 
				if (veMemStructAnimType != null && veMemStructAnimType.Value != null)
				{
					if ((string)veMemStructAnimType.Value == "VISU_PT_POLYLINE" || (string)veMemStructAnimType.Value == "VISU_PT_POLYBEZIERS")
					{
						if (node.Name == "m_GradientData")
						{
							return;
						}
					}
				}
				IVisualElemMember veMemStructConstExpr = this._caller.GetVisualElemMember(node.CRCIdNumber, node.CompletePath, false, null);
				if (veMemStructConstExpr != null && veMemStructConstExpr.Value != null)
				{
					if (veMemStructConstExpr.Value is IConstantWithOptionalExpression)
					{
						IStructuredTypeNodeHasValue2 structValue = node as IStructuredTypeNodeHasValue2;
						// node.DotPath() == "MyGroupBox" returns type IStructuredTypeNodeHasValue
						// and is read only because of PayloadAttribute.Input (no IVisualElemMember.SetValue)
						// thu it can't be used for loading here
						if (structValue != null)
						{
							structValue.Value = veMemStructConstExpr.Value;
						}
					}
				}
				else
				{
					IStructuredTypeNodeHasValue2 structValue = node as IStructuredTypeNodeHasValue2;
					if (structValue != null && structValue.Value is IConstantWithOptionalExpression && veMemStructConstExpr == null)
					{
						structValue.Value = null;
					}
				}
			}

			bool bHideCompleteSubTree = false;
			IPropertyViewNode theNewNode = null;
			if (this.NodeIsVisible(node, out bHideCompleteSubTree))
			{
				string stName = LocalizedProperties.Singleton.GetName(node);
				string displayName = this.GetDisplayNameNodeOverride(node);
				if (!string.IsNullOrEmpty(displayName))
				{
					stName = displayName;
				}

				// An empty name yields no view node; the children then attach to the current stack
				// top.
				if ((stName != null) && (stName.Length > 0))
				{
					IPropertyViewNode parentNode = (IPropertyViewNode) this.m_ParentStack.Peek();
					theNewNode = this.CreatePropertyNode(node, parentNode, theNewNode, stName);

					// The PropertyViewItem Tag is needed to access the DataSource. 
					if (theNewNode != null)
						if (_forDiff)
							theNewNode.Item.Tag = node;

					// A true result means the expression item was created, which hides the subtree
					// so the children are not visited.
					bHideCompleteSubTree = this.HandleConstantWithOptionalExpression(node, theNewNode);
				}
			}

			if (!bHideCompleteSubTree && this.NodeHasVisibleChilds(node))
			{
				if (theNewNode != null)
				{
					this.m_ParentStack.Push(theNewNode);
				}
				 this._recursiveInfo.PushIfNeeded(node);
				foreach (ITypeNode child in (IStructuredTypeNode) node)
				{
					child.Accept(this);
					
					//IDynamicArrayNodes provides one "Template" in structure
					//"DataToAccess" of IDynamicArrayNode provides a
					//paragraph in TextProperties
					if(child is IDynamicArrayNode && node.ChildCount == 2 && theNewNode!=null&&_forDiff)
					{ 
						theNewNode.Item.Tag = child;
					}
				}
				ITypeNode additionalChild = null;
				if (NodeHasAdditionalChild(_descriptionTree, node, out additionalChild))
				{
					this.AddAdditionalChildWithCommonChecks(additionalChild);
				}
				 this._recursiveInfo.PopIfNeeded(node);


				if (theNewNode != null)
				{
					this.m_ParentStack.Pop();
				}
			}
		}
		
		/// <summary>
		/// A visible dynamic array visits its children under its new view node without consulting
		/// VisibleChildren and without touching the recursive info; an invisible one, unless its
		/// subtree is hidden, visits its children under the current stack top with the recursive
		/// info pushed.
		/// </summary>
		public void visit(IDynamicArrayNode node)
		{
			bool bHideCompleteSubTree = false;
			if (this.NodeIsVisible(node, out bHideCompleteSubTree))
			{
				string stName = LocalizedProperties.Singleton.GetName(node);
				IPropertyViewNode parentNode = (IPropertyViewNode) this.m_ParentStack.Peek();
				IPropertyViewNode childNode = parentNode.GetChild(stName);
				childNode = this.CreatePropertyNode(node, parentNode, childNode, stName);
				this.m_ParentStack.Push(childNode);
				foreach (ITypeNode child in (IEnumerable) node)
				{
					child.Accept(this);
				}
				this.m_ParentStack.Pop();
			}
			else if (!bHideCompleteSubTree)
			{
			    this._recursiveInfo.PushIfNeeded(node);
				foreach (ITypeNode child in (IEnumerable) node)
				{
					child.Accept(this);
				}
                this._recursiveInfo.PopIfNeeded(node);
            }
        }

		/// <summary>
		/// Uses the referenced visualization's name as label; without one no view node is created
		/// and the children attach to the current stack top. Each basic child is given
		/// Editor_TypeMatchVariable set to true before it is visited, when its attributes support
		/// ITypeNodeAttributes4, so CreatePropertyNode offers a type-matching variable editor for
		/// it.
		/// </summary>
		public void visit(IVisualizationNode node)
		{
			bool bHideCompleteSubTree = false;
			if (this.NodeIsVisible(node, out bHideCompleteSubTree))
			{
				IVisualizationNode ivn = node as IVisualizationNode;
				String stName = ivn.ReferencedVisualization;

				bool bBegun = (stName != null && stName.Length > 0);

				IPropertyViewNode theNewNode = null;
				if (bBegun)
				{
					IPropertyViewNode parentNode = (IPropertyViewNode)this.m_ParentStack.Peek();
					theNewNode = this.CreatePropertyNode(node, parentNode, theNewNode, stName);
					this.m_ParentStack.Push(theNewNode);
				}

				foreach (ITypeNode child in (IEnumerable)node)
				{
					IBasicTypeNode basicNode = child as IBasicTypeNode;
					if (basicNode != null)
					{
						ITypeNodeAttributes4 attributes = basicNode.Attributes as ITypeNodeAttributes4;
						if (attributes != null)
							attributes.AddAttribute("Editor_TypeMatchVariable", "true");
					}
					child.Accept(this);
				}

				if (bBegun)
				{
					m_ParentStack.Pop();
				}
			}
		}
		
		/// <summary>
		/// A localized DisplayNameId wins over DisplayName, and null is returned without either;
		/// unlike GetDisplayNameOverride it reads the node itself.
		/// </summary>
		private string GetDisplayNameNodeOverride(ITypeNode node)
		{
			ITypeNode3 node3 = node as ITypeNode3;
			if (node3 != null && node3.LibraryId != null && node.Attributes.HasAttribute("DisplayNameId"))
			{
				return LocalizedProperties.Singleton.GetLocalizedName(node3.LibraryId, node.Attributes.GetAttributeValue("DisplayNameId"));
			}
			if (node.Attributes.HasAttribute("DisplayName"))
			{
				return node.Attributes.GetAttributeValue("DisplayName");
			}
			return null;
		}

		/// <summary>
		/// With exactly one child holding a structured value, builds a
		/// ConstantWithOptionalExpression whose constant is the child's one-element list, filling a
		/// VisuStructFont entry in place with a font description when it is not one; other values
		/// of a VisuStructFont child are converted through AdaptConstantOrExpressionNodeIfFont. The
		/// result is stored as the structure's value with UsingType NoConstantWithExpression.
		/// </summary>
		private void AdaptConstantOrExpressionNodeObjectsForDiffConstantChild(IStructuredTypeNode node, IStructuredTypeNodeHasValue2 stnhv2)
		{
			if (node.ChildCount == 1)
			{
				ITypeNode constantNode = node.GetChild(0);
				IStructuredTypeNodeHasValue2 constantNodeAsStructuredValue = constantNode as IStructuredTypeNodeHasValue2;
				if (constantNodeAsStructuredValue != null)
				{
					ConstantWithOptionalExpression cwoe = new ConstantWithOptionalExpression();
					ArrayList constantNodeValueAsArray = constantNodeAsStructuredValue.Value as ArrayList;
					if (constantNodeValueAsArray != null && constantNodeValueAsArray.Count == 1)
					{
						cwoe.Constant = constantNodeValueAsArray;

						IStructuredTypeNode asStn = constantNode as IStructuredTypeNode;
						if (asStn is IStructuredTypeNode)
						{
							if (asStn?.Type?.Name == "VisuStructFont")
							{

								if (!(constantNodeValueAsArray[0] is IFontDescription))
								{
									constantNodeValueAsArray[0] =
										VisuUtilities.StructuredTypeFontDescription.FillFontDescription(asStn,
											() => APEnvironment.CreateFontDescription());
								}
							}
						}
					}
					else
					{
						IStructuredTypeNode stn = constantNode as IStructuredTypeNode;
						if (stn != null)
						{
							if (stn?.Type?.Name == "VisuStructFont")
							{
								AdaptConstantOrExpressionNodeIfFont(stn, cwoe);
							}
						}
					}
					stnhv2.Value = cwoe;
					cwoe.UsingType = ConstantWithOptionalExpressionType.NoConstantWithExpression;

				}
			}
		}

		/// <summary>
		/// Leaves the constant unset when no font description can be built.
		/// </summary>
		private static void AdaptConstantOrExpressionNodeIfFont(IStructuredTypeNode stnChild, ConstantWithOptionalExpression cwoe)
		{
			IFontDescription fontDescription =
				VisuUtilities.StructuredTypeFontDescription.FillFontDescription(stnChild,
					() => APEnvironment.CreateFontDescription());
			if (fontDescription != null)
			{
				ArrayList fontAsArrayWithColor = new ArrayList();
				fontAsArrayWithColor.Add(fontDescription);
				cwoe.Constant = fontAsArrayWithColor;
			}
		}

		/// <summary>
		/// Runs only in diff mode for ConstantOrExpression structures whose value is not yet a
		/// constant with optional expression.
		/// </summary>
		private void AdaptConstantOrExpressionNodeObjectsForDiff(IStructuredTypeNode node)
		{
			if (_forDiff && node.Attributes.HasAttribute("ConstantOrExpression"))
			{
				IStructuredTypeNodeHasValue2 stnhv2 = node as IStructuredTypeNodeHasValue2;
				if (stnhv2 != null)
				{
					if (!(stnhv2.Value is IConstantWithOptionalExpression))
					{
						this.AdaptConstantOrExpressionNodeObjectsForDiffConstantChild(node, stnhv2);
					}
				}
			}
		}

		/// <summary>
		/// Diff-mode wrapping runs first so the editor check sees the wrapped value; returns true
		/// after appending the variable item, which the caller uses to hide the subtree.
		/// </summary>
		private bool HandleConstantWithOptionalExpression(IStructuredTypeNode node, IPropertyViewNode childNode)
		{
			AdaptConstantOrExpressionNodeObjectsForDiff(node);
			
			IStructuredTypeNodeHasValue stnhv = node as IStructuredTypeNodeHasValue;
			if (stnhv != null)
			{
				if (UsingExpressionEditor(null, stnhv))
				{
					IConstantWithOptionalExpression cwoe = stnhv.Value as IConstantWithOptionalExpression;
					if (cwoe == null)
					{
						cwoe = new ConstantWithOptionalExpression();
						cwoe.Constant = stnhv.Value;
					}
					ITypeNode copy = node.FlatCopy;
					this.CreateAdditionalNodeForConstAndOrExpessionValue(copy, childNode, Strings.Variable, cwoe, node.CRCIdNumber);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Parses ConfigurationDefault for BOOL configuration types: TRUE and true give true, while
		/// unparseable text such as yes, or a missing default, gives null. Other configuration
		/// types also give null.
		/// </summary>
		private object GetDefaultBoolValue(ITypeNode node)
		{
			object bDefaultSetting = null;
			if (node.Attributes.HasAttribute("ConfigurationType"))
			{
				if (node != null && node.Attributes.HasAttribute("ConfigurationType") && "BOOL".Equals(node.Attributes.GetAttributeValue("ConfigurationType")))
				{
					string stDefaultValue = node.Attributes.GetAttributeValue("ConfigurationDefault");
					if (stDefaultValue != null && stDefaultValue.Length > 0)
					{
						try
						{
							bDefaultSetting = Boolean.Parse(stDefaultValue.ToLowerInvariant());
						}
						catch
						{
						}
					}
				}
			}

			return bDefaultSetting;
		}

		/// <summary>
		/// Editable and EditableChildren must equal True ignoring case; a missing attribute means
		/// false.
		/// </summary>
		private bool NodeIsEditable(ITypeNode node)
		{
			return node.Attributes.HasAttribute("Editable") && String.Compare(node.Attributes.GetAttributeValue("Editable"), "True", StringComparison.OrdinalIgnoreCase) == 0;
		}

		private bool NodeHasEditableChilds(ITypeNode node)
		{
			return node.Attributes.HasAttribute("EditableChildren") && String.Compare(node.Attributes.GetAttributeValue("EditableChildren"), "True", StringComparison.OrdinalIgnoreCase) == 0;
		}

		/// <summary>
		/// Static angle nodes are hidden unless a constraint named RotateInteriorBy exists, whether
		/// or not it is active; with no constraints at all they are hidden.
		/// </summary>
		private bool IsStaticAngleNodeAndNotSupported(ITypeNode node)
		{
			if (node.Attributes.HasAttribute("StaticElementAngle") ||
				node.Attributes.HasAttribute("StaticPolygonAngle"))
			{
				return _targetConstraints?.Any(constraint => constraint.Name.Equals("RotateInteriorBy")) != true;
			}
			else
				return false;
		}

		/// <summary>
		/// Checks in order: the Visible attribute must be True ignoring case; outside diff mode the
		/// recursive info may hide the node and its subtree, CheckSupportGradientFill may hide only
		/// this node, unsupported static angles hide it, a failed CheckTVSupport hides the whole
		/// subtree, and VisibleIf is evaluated. Overlay-only nodes are hidden with their subtree
		/// while overlay visu is inactive, in diff mode too.
		/// </summary>
		private bool NodeIsVisible(ITypeNode node, out bool bHideCompleteSubTree)
		{
			bHideCompleteSubTree = false;
			bool bTargetvisuSupport = true;
			//Sichtbarkeit [Visible]
			bool bVisible = node.Attributes.HasAttribute("Visible") && String.Compare(node.Attributes.GetAttributeValue("Visible"), "True", StringComparison.OrdinalIgnoreCase) == 0;
			//Infomationen ob ein Node in der übergeordneten KOmponente sichtbar *ist
			if (!_forDiff && !this._recursiveInfo.Empty && this._recursiveInfo.IsHidden(node.Name, out bHideCompleteSubTree))
			{
				return false;
			}

			//Implizit definierte Knoten anhand Schraffur [CheckSupportGradientFill]
			if (!_forDiff && node.Attributes.HasAttribute("CheckSupportGradientFill"))
			{
				bTargetvisuSupport = this.CheckShowGradientNode(node);
			}

			//Implizit definierte Knoten anhand Zielsystem/Laufzeitversion [CheckTVSupport]
			if (!_forDiff && this.IsStaticAngleNodeAndNotSupported(node))
			{
				return false;
			}
			
			if (!_forDiff && !this.CheckTargetvisuSupport(node))
			{
				bHideCompleteSubTree = true;
				return false;
			}
			
			bool variableIf = true;
			//Visiblity [VisibleIf] je nach CAA Compiler Version und Eigenschaft True 3.5.3.30+ unterstützt werden Funktionsausdrücke, bisher nur Zugriffsausdrücke

			if (node.Attributes.HasAttribute("VisibleIf") && !_forDiff)
			{
				VisibilityConditionEvaluator evaluator = new VisibilityConditionEvaluator(node.Attributes.GetAttributeValue("VisibleIf"), node, this._descriptionTree, _bTargetVisuLight, _nProjectHandle, _owningObjectGuid, ',');
				evaluator.AddAdditionalVisibleIfAttributes();
				variableIf = evaluator.IsVisible(out bHideCompleteSubTree);
			}
			
			bool isOverlayVisuOnlyNode = IsOverlayVisuOnlyNode(node) && !Utilities.IsOverlayVisuActive;
			if (isOverlayVisuOnlyNode)
			{
				 bHideCompleteSubTree = true;
			}

			return bVisible && variableIf && bTargetvisuSupport && !isOverlayVisuOnlyNode;
		}

		/// <summary>
		/// Only when VisualizationProfileVersions.OVERLAY_DEV is set: a node whose OverlayOnly
		/// attribute exists for the current language model version reports the negation of that
		/// attribute's value.
		/// </summary>
		private bool IsOverlayVisuOnlyNode(ITypeNode node)
		{
			if (VisualizationProfileVersions.OVERLAY_DEV)
			{
				if (node.Attributes is ITypeNodeAttributes3 nodeAttributes)
				{
					if (nodeAttributes.HasAttribute(CommonAttributes.OverlayOnly, Common.CurrentLanguageModelVersionOr0, out bool valueInAttribute))
						return !valueInAttribute;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Additional children skip the Visible and VisibleIf checks; only the real-paint-command
		/// support and the static-angle rule apply.
		/// </summary>
		private bool AdditionalNodeIsVisible(ITypeNode node)
		{
			bool bTargetvisuSupport = true;
			if (node.Attributes.HasAttribute("CheckSupportRealPaintCommands"))
			{
				bTargetvisuSupport = this.CheckShowRealPaintCommandsNode(node);
			}
			
			if (this.IsStaticAngleNodeAndNotSupported(node))
			{
				return false;
			}
			return bTargetvisuSupport;
		}

		private bool NodeHasVisibleChilds(ITypeNode node)
		{
			return node.Attributes.HasAttribute("VisibleChildren") && String.Compare(node.Attributes.GetAttributeValue("VisibleChildren"), "True", StringComparison.OrdinalIgnoreCase) == 0;
		}

		/// <summary>
		/// AddChildByName is checked after AddChildByAttribute and overwrites its result, even with
		/// null when the name is not found.
		/// </summary>
		private static bool NodeHasAdditionalChild(ITypeNodeTree descriptionTree, ITypeNode node, out ITypeNode additionalChildNode)
		{
			additionalChildNode = null;
			if (node.Attributes.HasAttribute("AddChildByAttribute"))
			{
				additionalChildNode = Utilities.FindFirstTypeNodeByAttribute(descriptionTree, node.Attributes.GetAttributeValue("AddChildByAttribute"));
			}
			if (node.Attributes.HasAttribute("AddChildByName"))
			{
				String tmp = node.Attributes.GetAttributeValue("AddChildByName");
				additionalChildNode = Utilities.FindTypeNodeByName(descriptionTree, tmp);
			}
			return (additionalChildNode != null);
		}

		/// <summary>
		/// Diff mode adds every additional child; the node goes under the current stack top, next
		/// to the container's own children.
		/// </summary>
		private void AddAdditionalChildWithCommonChecks(ITypeNode NodeToAdd)
		{
			if (this._forDiff || AdditionalNodeIsVisible(NodeToAdd))
			{
				string stName = LocalizedProperties.Singleton.GetName(NodeToAdd);
				IPropertyViewNode parentNode = (IPropertyViewNode)this.m_ParentStack.Peek();
				IPropertyViewNode childNode = parentNode.GetChild(stName);
				this.CreatePropertyNode(NodeToAdd, parentNode, childNode, stName);
			}
		}

		/// <summary>
		/// A basic node whose value is true passes this check; the value is cast to bool, so it
		/// must be a boolean. Otherwise the attribute lists constraint names separated by '|', and
		/// any active constraint with one of those names passes: A|B with an active constraint B
		/// gives true, and an empty attribute gives false.
		/// </summary>
		private bool CheckShowGradientNode(ITypeNode node)
		{
			if (node is IBasicTypeNode && ((IBasicTypeNode)node).Value != null)
			{
				if ((bool)((IBasicTypeNode)node).Value)
				{
					return true;
				}
			}
			string attr = node.Attributes.GetAttributeValue("CheckSupportGradientFill");
			if (String.IsNullOrEmpty(attr))
			{
				return false;
			}

			String[] attrSplitted = attr.Split('|');
			if (_targetConstraints != null)
			{
				foreach (String stav in attrSplitted)
				{
					foreach (IVisualElemTargetConstraint tc in _targetConstraints)
					{
						if (tc.Active && stav.Equals(tc.Name))
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Nodes without CheckTVSupport are supported. Otherwise a fresh TargetvisuSupportChecker
		/// accepts the node if either its attribute check or its relevant-configuration check
		/// passes.
		/// </summary>
		private bool CheckTargetvisuSupport(ITypeNode node)
		{
			if (!node.Attributes.HasAttribute("CheckTVSupport"))
			{
				return true;
			}
			var v = new TargetvisuSupportChecker(_targetConstraints, _nProjectHandle, _owningObjectGuid, _style);
			if (v.CheckTargetvisuSupportByAttribute(node, "CheckTVSupport"))
			{
				return true;
			}
			if (v.IsSomethingRelevantConfigured(node, "CheckTVSupport"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same pattern as CheckShowGradientNode, but a false or null value defers to the checker
		/// for CheckSupportRealPaintCommands.
		/// </summary>
		private bool CheckShowRealPaintCommandsNode(ITypeNode node)
		{
			if (node is IBasicTypeNode && ((IBasicTypeNode)node).Value != null)
			{
				if ((bool)((IBasicTypeNode)node).Value)
				{
					return true;
				}
			}
			var v = new TargetvisuSupportChecker(_targetConstraints, _nProjectHandle, _owningObjectGuid, _style);
			return v.CheckTargetvisuSupportByAttribute(node, "CheckSupportRealPaintCommands");
		}
	#endregion
    }
}
