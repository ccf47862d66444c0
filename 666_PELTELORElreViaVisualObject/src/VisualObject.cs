/*
 * Backs a visualization object. It owns the list of visual elements, the interface text document
 * that declares its variables, the hotkey and frame-interface configurations and the generated
 * language-model bookkeeping, and it turns them into compiler input. Editor content queries and
 * search-and-replace arrive as a packed long position that VisualSourcePosition decodes. The code
 * then routes each one to the hotkeys, the frame-interface model, the interface document or a
 * visual element, and from the element on to a member, type node, input action, client-object
 * setting, trace or XY chart. Language-model generation has a structured path, which yields an
 * empty, declaration-only, delayed or full model, and an older XML text path; both need a
 * MetaObject to have been assigned first. A nested conversion manager rewrites a stored
 * language-model string with the registered converters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using System.IO;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.Refactoring;
using VisualizationProfileVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.VisualizationProfileVersions;
using EEditorPosition = PELTELOR.ElreVia.VisualElem.EEditorPosition;
using LibraryIdentifiersFactory = PELTELOR.ElreVia.VisualObject.CodeGeneration.LibraryIdentifiersFactory;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Implementation of IVisualObject9 interface
	/// </summary>
	[StorageVersionAttribute("3.3.0.0")]
	[TypeGuidAttribute("{F18BEC89-9FEF-401d-9953-2F11739A6808}")]
	public class VisualObject : GenericObject2, IVisualObject9, IFindReplace, IStructuredLanguageModelProvider,
		IProjectConverterListener, ILanguageModelProvider3, IStructuredLanguageModelProviderDelayedSupport,
		ILibManVisibility, IRefactoringCommandContext, IGraphicalPreviewProvider, IElementIdsAutomaticallyCorrected
	{

		#region constants ==============================================================

		public const int DEFAULT_WIDTH = 1024;
		public const int DEFAULT_HEIGHT = 768; 
		public const string DEFAULTINPUT_FB = "VisuFbInputBase";
		/// <summary>
		/// Member paths of an element's static text and tooltip; NotifyConverted looks them up to
		/// turn the ##NEW#LINE## marker into CRLF line breaks.
		/// </summary>
		public  const string TEXT = "m_StaticTexts.pstText";
		public  const string TOOLTIP = "m_StaticTexts.pstToolTip";
		/// <summary>
		/// Initial text of the interface document, set by the constructor: an empty VAR_IN_OUT
		/// block, so a new visualization starts with no declared parameters.
		/// </summary>
		private const string DEFAULT_INPUT_TEXT = "VAR_IN_OUT\n\t\nEND_VAR";
		/// <summary>
		/// Object guid under which NotifyConverted looks up the project's global image pool.
		/// </summary>
		private	static readonly Guid GUID_GLOBALIMAGEPOOLOBJECT			= new Guid("{FC78C95F-A5AE-4a77-AECD-C933E8F27592}");
		/// <summary>
		/// Property guid read by IsVisible to find out whether the visualization is marked
		/// internal.
		/// </summary>
		private static readonly Guid GUID_VISUALPROPERTY = new Guid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}");

		/// <summary>
		/// Member paths that hold an image pool id, for plain image elements and for button
		/// bitmaps; NotifyConverted registers both values in the global image pool again and stores
		/// the returned ids.
		/// </summary>
		private static readonly string BITMAP_ID = "m_stStaticID";
		private static readonly string BUTTON_BITMAP_ID = "m_BitmapInfo.m_stStaticID";

		#endregion

		#region private fields =========================================================

		/// <summary>
		/// Backing store of the ElementIdsAutomaticallyCorrected property.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Minimal)]
		public bool _bElementIdsAutomaticallyCorrected = false;
			   
		/// <summary>
		/// Counter behind UniqueIdentifier. Each read of that property increments it first, so the
		/// first name handed out is GenElemInst_1, and names do not repeat as long as the stored
		/// value is kept.
		/// </summary>
		[StorageVersionAttribute("3.3.0.0")]
		[DefaultSerialization("LastUsedIdForIdentifier")]
		[DefaultDuplication(DuplicationMethod.None)]
		private int _iLastUsedIdForIdentifier = 0;

		/// <summary>
		/// Guids and names of the generated POUs, DUTs and GVL entries. UpdateLanguageModelGuids,
		/// the major version setter and AfterDeserialize rebuild or complete it, and
		/// PrepareForGenericDiff sets it to null.
		/// </summary>
		[StorageVersionAttribute("3.3.0.0")]
		[DefaultSerialization("GeneratedLMMDescriptions")]
		[DefaultDuplication (DuplicationMethod.Minimal)]
		public GeneratedLanguageModelEntriesData _genLmmData = new GeneratedLanguageModelEntriesData(true);

		/// <summary>
		/// Interface document in which the visualization's variables are declared; it is exposed as
		/// Interface and edited directly by replacements at visu-input-definition positions.
		/// </summary>
		[StorageVersionAttribute("3.3.0.0")]
		[DefaultSerialization("TextDocument")]
		[DefaultDuplication(DuplicationMethod.Minimal)]
		private ITextDocument _textDocument;

		/// <summary>
		/// Read only through GeneralGvlsCreated and GetStatusCode, where it separates status 2 from
		/// status 4.
		/// </summary>
		[StorageVersionAttribute("3.3.0.0")]
		[DefaultSerialization("GvlCreated")]
		[DefaultDuplication(DuplicationMethod.Minimal)]
		private bool _bGvlCreated;

		/// <summary>
		/// -1 stands for never successfully compiled; the value is also passed into the
		/// registration code that CompatibilityInstantiation generates.
		/// </summary>
		[StorageVersionAttribute("3.3.0.0")]
		[DefaultSerialization("ProfileCompatibilityId")]
		[DefaultDuplication(DuplicationMethod.Minimal)]
		private long _lProfileCompatibilityId = -1;


		/// <summary>
		/// Keeps the stored name LastVisuLanguageModelEntry known to serialization. Reading yields
		/// null and assigned values are discarded, so such data is dropped on load and only null is
		/// written back.
		/// </summary>
		[StorageVersionAttribute("3.3.0.0")]
		[DefaultSerialization("LastVisuLanguageModelEntry")]
		[DefaultDuplication(DuplicationMethod.None)]
		private string ObsoleteSavedLanguageModel
		{
			get
			{
				return null;
			}
			set
			{
				//outdated
			}
		}

		/// <summary>
		/// Cached generated language-model text. AfterDeserialize clears it and records in
		/// _bHadCachedLanguageModel that one existed, and the conversion manager reads and rewrites
		/// it.
		/// </summary>
		[StorageVersionAttribute("3.3.0.0")]
		[DefaultSerialization("LMEntry")]
		[DefaultDuplication(DuplicationMethod.Minimal)]
		private string _stGeneratedLanguageModel;
		[DefaultDuplication(DuplicationMethod.Minimal)]
		internal bool _bHadCachedLanguageModel;

		/// <summary>
		/// Serializes the id generator's state as a string and restores it on load, so ids handed
		/// out before saving are not handed out again.
		/// </summary>
		[StorageVersionAttribute("3.3.0.0")]
		[DefaultSerialization("UniqueIdGenerator")]
		[DefaultDuplication(DuplicationMethod.None)]
		private string UniqueIdGeneratorString
		{
			get
			{
				return _idGen.StoreToString();
			}
			set
			{
				_idGen.RestoreFromString(value);
			}
		}

		/// <summary>
		/// Handed to the interface document through UniqueIdGenerator, by the constructor,
		/// AfterDeserialize or AfterClone.
		/// </summary>
		private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

		/// <summary>
		/// Minor and major language-model versions. Both setters reject negative values, and the
		/// major setter also rebuilds the visu FB description.
		/// </summary>
		[StorageVersionAttribute("3.3.0.10")]
		[StorageDefaultValue(0)]
		[DefaultSerialization ("LMVerMinor")]
		[DefaultDuplication(DuplicationMethod.Minimal)]
		private int _iLanguageModelMinorVersion;

		[StorageVersionAttribute("3.3.0.10")]
		[StorageDefaultValue(0)]
		[DefaultSerialization("LMVerMajor")]
		[DefaultDuplication(DuplicationMethod.Minimal)]
		private int _iLanguageModelMajorVersion;

		[StorageVersionAttribute("3.3.1.0")]
		[DefaultSerialization("Hotkeys")]
		[DefaultDuplication (DuplicationMethod.Minimal)]
		private IHotkeysConfiguration _hotKeys;

		/// <summary>
		/// May be null after loading older data; the VisuSizeManager property creates one on first
		/// use.
		/// </summary>
		[StorageVersionAttribute ("3.5.13.0")]
		[StorageDefaultValueAttribute (null)]
		[DefaultSerialization ("VisuSizeManager")]
		[DefaultDuplication (DuplicationMethod.Minimal)]
		private VisualObjectSizeManager _visuSizeManager;

		/// <summary>
		/// Null until CreateFrameInterfaceConfiguration runs; GetSearchableTextBlocks and the
		/// hierarchical-property replace path skip it while it is null.
		/// </summary>
		[StorageVersionAttribute("4.2.0.0")]
		[StorageDefaultValueAttribute(null)]
		[DefaultSerialization("FrameInterfaceDataModel")]
		[DefaultDuplication(DuplicationMethod.Minimal)]
		private PELTELOR.ElreVia.VisualObject.HierarchicalProperties.HierarchicalProperties _frameInterfaceModel;

		/// <summary>
		/// _metaObject is set through MetaObject. Most language-model, size and property members
		/// need it to be assigned first, and several of them throw InvalidOperationException when
		/// it is missing.
		/// </summary>
		private IVisualElemList _visualElemList;
		private IMetaObject _metaObject = null;

		/// <summary>
		/// A timestamp that is incremented whenever the timestamp of the meta object changes or whenever we cannot determine the timestamp
		/// of the underlying meta object. Initial value of the offset is 0. This timestamp is used to determine if the language model has
		/// become out of date.
		/// </summary>
		internal int _iTimestampOffset = 0;

		/// <summary>
		/// For unique id generation; Next id to be used to identifier a visual element. 
		/// Always save to restore to ensure that ids are only used once.
		/// </summary>
		internal int _nLastElementId = 0;

		/// <summary>
		/// Cached visitor holding the collected search blocks; GetSearchableTextBlocks resets it,
		/// so every search collects the blocks again.
		/// </summary>
		private CollectSearchableTextBlocksVisitor m_TextBlocksVisitor = null;

		private bool _bPrepareForGenericDiff;

		#endregion

		#region constructor(s), cloning ================================================

		/// <summary>
		/// Constructor
		/// </summary>
        public VisualObject()
			: base()
		{
			// The element list and the interface document come from the environment factories, not
			// from direct construction.
			_visualElemList = APEnvironment.CreateVisualElemList();
			_textDocument = APEnvironment.CreateTextDocument();
			// An ITextDocument3 is initialized with this object as its owner; any other document
			// gets the shared id generator instead. AfterDeserialize repeats that second binding
			// for documents that are not ITextDocument3.
			if (_textDocument is ITextDocument3)
			{
				TextDocumentInitializationContext textDocumentInitializationContext = new TextDocumentInitializationContext();
				textDocumentInitializationContext.OwnerObject = this;
				((ITextDocument3)_textDocument).Initialize(textDocumentInitializationContext);
			}
			else
			{
				_textDocument.SetUniqueIdGenerator(UniqueIdGenerator);
			}
			_textDocument.Text = DEFAULT_INPUT_TEXT;

			// Hotkeys get a fresh configuration tied to the hotkey position range; see
			// CreateHotkeysConfiguration.
			CreateHotkeysConfiguration();
		}

		/// <summary>
		/// Lets a caller supply the size manager; every other construction step runs first through
		/// the default constructor.
		/// </summary>
		internal VisualObject(VisualObjectSizeManager visuSizeManager) : this()
		{
			this._visuSizeManager = visuSizeManager;
		}
		#endregion

		#region IObject implementation =================================================

		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			// Assigning a meta object stamps its guid into the visu FB description and updates the
			// elements of a FlatVisualElementList to the current element base version. Assigning
			// null only clears the reference.
			set
			{
				_metaObject = value;
				if (null != _metaObject)
				{
					_genLmmData.VisuFbDescription.FbGuid = _metaObject.ObjectGuid;
				}
				if (null != _metaObject)
				{
					UpdateElementVersions();
				}
			}
		}

		public Guid Namespace
		{
			get { return NamespaceGuid; }
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			get { return null; }
		}

		/// <summary>
		/// A name is accepted only when it passes both the plain identifier check and the
		/// backtick-identifier check.
		/// </summary>
		public bool CheckName(string stName)
		{
			return Utilities.CheckIdentifier(stName) && Utilities.CheckBacktickIdentifier(stName);
		}

		public bool CanRename
		{
			get
			{
				return true;
			}
		}

		public void HandleRenamed()
		{
		}

		#endregion

		#region IVisualObject2 implementation ==========================================

		/// <summary>
		/// Text that describes a source position for messages and find results. Hotkey and
		/// hierarchical-property positions are delegated, element-specific positions get a trace or
		/// XY chart suffix, and anything else falls back to the position's own ToString.
		/// </summary>
		public string GetPositionText(long nPosition)
		{
			VisualSourcePosition pos = new VisualSourcePosition(nPosition);
			if (pos.HotkeyPosition)
				return _hotKeys.GetPositionText(nPosition);
			if (pos.HierarchicalPropertyEditorPosition)
				return _frameInterfaceModel.GetPositionText(nPosition);

			ushort usPosition;
			if (pos.IsElementSpecificPosition(out usPosition))
				return GetPositionTextElementSpecificPosition(pos, usPosition);
			return pos.ToString();
		}

		/// <summary>
		/// Returns the text found at a source position, or null. The position is split into an id
		/// and a 16-bit offset; the id selects the source and the offset indexes into the chosen
		/// string. Within this class only the visu-input-definition path rewrites nPosition and
		/// Length, while the hotkey and frame-interface handlers receive both by reference.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength,	bool bWord)
		{

			VisualSourcePosition pos = new VisualSourcePosition(nPosition);

			long nPositionId;
			short nPositionOffset;
			PositionHelper.SplitPosition(nPosition, out nPositionId, out nPositionOffset);
			// The decoding of the full value is replaced here, so the position kind is determined
			// from the id part alone.
			pos = new VisualSourcePosition(nPositionId);
			if (pos.HotkeyPosition)
				return _hotKeys.GetContentString(ref nPosition, ref nLength, bWord);
			if (pos.HierarchicalPropertyEditorPosition)
				return _frameInterfaceModel.GetContentString(ref nPosition, ref nLength, bWord);
			ushort usPosition;

			// SourcePosition.VisuInputdefinition
			if (pos.VisuInputdefinition)
			{
				int nLine = pos.VisuInputLine;
				return GetContentString_VisuInputDefinition(ref nPosition, ref nLength, bWord, nPositionId, nPositionOffset, nLine);
			}
			if (pos.IsElementSpecificPosition(out usPosition))
				return GetContentStringElementSpecificPosition(pos, usPosition);

			// Element number -1 means no element. When the first list entry is an IVisualElem6,
			// the number is an element id looked up with FindElementById; otherwise it is an index
			// into the list, so number 3 selects the fourth entry.
			short id = pos.ElementNumber;
			if (id != -1 && id >= 0)
			{
				// id used to identify the visual element
				// determine element in list ...
				IVisualElem elem = null;
				if (VisualElemList.Count > 0 && VisualElemList[0] is IVisualElem6)
					elem = FindElementById(id);
				else if (id < VisualElemList.Count)
					elem = VisualElemList[id]; // old implementation - treat as index in list
				if (null != elem)
					return GetContentString_Element(ref nPosition, ref nLength, bWord, pos, nPositionOffset, elem);
			}
			return null;
		}

		/// <summary>
		/// Resolution order: a member found through a type node wins. Otherwise a configured-input
		/// position asks action iAction of event iEvent. Otherwise additional position 0 reads the
		/// animation duration and 1 the bring-to-foreground expression, while 2 means neither.
		/// </summary>
		private string GetContentString_Element(ref long nPosition, ref int Length,	bool bWord, VisualSourcePosition pos, short nPositionOffset,
			IVisualElem elem)
		{
			IVisualElemMember vem = GetVisualElemTextMember(pos, elem);
			if (vem != null)
				return GetContentString_Element_FromMember(Length, bWord, pos, nPositionOffset, vem);

			if (pos.ConfiguredInput)
			{
				// SourcePosition.ConfiguredInput
				int iEvent = pos.ConfiguredInputEventNr;
				int iAction = pos.ConfiguredInputActionNr;
				string stEvent = string.Empty;
				IInputConfiguration inputConfiguration = elem.InputConfiguration;
				if (iEvent >= 0 && iEvent < inputConfiguration.InputEvents.Length)
				{
					IInputAction action = inputConfiguration.InputEvents[iEvent].Actions[iAction];
					if (action is IInputActionSupportsGetContentString)
						return ((IInputActionSupportsGetContentString) action).GetContentString(ref nPosition, ref Length, bWord);
				}
			}
			else if (pos.AdditionalElementPosition != 2)
			{
				// SourcePosition.AdditionalElementPosition
				IClientObjectConfiguration co = null;
				IVisualClientObject visuClient = elem as IVisualClientObject;
				if (visuClient != null)
					co = visuClient.ClientObjectConfiguration as IClientObjectConfiguration;
				// With Length > 0 and bWord, the substring at the offset is returned; for example,
				// offset 2 and length 3 on "t#500ms" give "500".
				if (pos.AdditionalElementPosition == 0)
				{
					if (Length > 0 & bWord)
						return co.AnimationDuration.Substring(nPositionOffset, Length);
					return co.AnimationDuration;
				}
				if (pos.AdditionalElementPosition == 1)
				{
					if (Length > 0 & bWord)
						return co.BringToForeground.Substring(nPositionOffset, Length);
					return co.BringToForeground;
				}
			}
			return null;
		}

		/// <summary>
		/// Handles three value shapes: a variable with conversion (see below), a constant whose
		/// optional expression is returned only on sub-value positions, and a plain string. Any
		/// other value yields null.
		/// </summary>
		private string GetContentString_Element_FromMember(int Length, bool bWord, VisualSourcePosition pos, short nPositionOffset, IVisualElemMember vem)
		{
			if (vem.Value is IVariableWithConversion)
				return GetContentString_VariableWithConversion(pos, vem, Length, bWord, nPositionOffset);
			else if (vem.Value is IConstantWithOptionalExpression)
			{
				IConstantWithOptionalExpression con = vem.Value as IConstantWithOptionalExpression;
				if (pos.IsSubValue)
				{
					if (Length > 0 & bWord)
						return con.Expression.Substring(nPositionOffset, Length);
					else
						return con.Expression;
				}
			}
			else if (vem.Value is string)
			{
				if (Length > 0 & bWord)
					return ((string)vem.Value).Substring(nPositionOffset, Length);
				else
					return (string)vem.Value;
			}
			return null;
		}

		/// <summary>
		/// The conversion sub-position selects the conversion expression, and any other position
		/// selects the variable. For example, with bWord, offset 5 and length 4 on the variable
		/// "Main.xRun" return "xRun".
		/// </summary>
		private string GetContentString_VariableWithConversion(VisualSourcePosition pos, IVisualElemMember vem, int Length, bool bWord, short nPositionOffset)
		{
			IVariableWithConversion vwc = vem.Value as IVariableWithConversion;
			if (pos.IsSubValueConversion)
			{
				if (Length > 0 && bWord)
				{
					return vwc.Conversion.Substring(nPositionOffset, Length);
				}
				else
				{
					return vwc.Conversion;
				}
			}
			if (Length > 0 && bWord)
			{
				return vwc.Variable.Substring(nPositionOffset, Length);
			}
			else
			{
				return vwc.Variable;
			}
		}

		/// <summary>
		/// Length 0 with bWord expands to the word around the offset and reports its start and
		/// length back through nPosition and Length. Length 0 without bWord returns the whole line
		/// at offset 0. A non-zero Length reads absolute document text. Any exception yields null.
		/// </summary>
		private string GetContentString_VisuInputDefinition(ref long nPosition, ref int Length, bool bWord, long nPositionId, short nPositionOffset, int nLine)
		{
			try
			{
				if (Length == 0)
				{
					if (bWord)
					{
						string stLine = _textDocument.GetLineText(nLine);
						if (!string.IsNullOrEmpty(stLine))
						{
							if (nPositionOffset < stLine.Length)
							{
								// The word bounds come from TextUtilities, and the end search
								// starts at offset + 1. The new position keeps the id part and
								// replaces the offset with the word start.
								int nWordStart = TextUtilities.FindWordStart(stLine, nPositionOffset, null);
								int nWordEnd = TextUtilities.FindWordEnd(stLine, nPositionOffset + 1, null);
								nPosition = PositionHelper.CombinePosition(nPositionId, (short)nWordStart);
								Length = nWordEnd - nWordStart;
								return stLine.Substring(nWordStart, Length);
							}
						}
					}
					else
					{
						nPosition = PositionHelper.CombinePosition(nPositionId, 0);
						Length = _textDocument.GetLineLength(nLine);
						return _textDocument.GetLineText(nLine);
					}
				}
				else
				{
					int nOffset = _textDocument.GetLineStartOffset(nLine) + nPositionOffset;
					int nAbsLength = Length;
					// A negative Length selects backwards from the offset: with line start 40,
					// offset 10 and Length -4, the 4 characters starting at 46 are read.
					if (nAbsLength < 0)
					{
						nOffset += nAbsLength;
						nAbsLength = -nAbsLength;
					}
					return _textDocument.GetText(nOffset, nAbsLength);
				}
			}
			catch
			{
				return null;
			}
			return null;
		}

		/// <summary>
		/// For trace elements, additionalInfo picks the target. For a variable name or visibility
		/// position it indexes the variable settings and returns "name, visibility". For min/max, 0
		/// means the common Y axis and 1, 2, ... the additional Y axes in order. XY chart members
		/// delegate to the configurator.
		/// </summary>
		private string GetContentStringElementSpecificPosition(VisualSourcePosition pos, ushort usPosition)
		{
			IVisualElem elem = null;
			if (pos.ElementNumber != -1 && pos.ElementNumber >= 0)
				elem = ReplaceDetermineVisualElem(pos.ElementNumber);

			if (elem != null)
			{
				IVisualElemMember vem = elem.GetVisualElemMember("Trace");
				if (vem != null && vem.Value is ITraceMgrPacketContainer)
				{
					int additionalInfo = -1;
					EEditorPosition ep = APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EEditorPosition)usPosition, out additionalInfo);
					if ((ep == EEditorPosition.VariableName || ep == EEditorPosition.VisibilityValue) && additionalInfo != -1)
					{
						ITraceMgrPacket packet = ((ITraceMgrPacketContainer)vem.Value).Packet;
						IList<ITrendVariableDisplayInfo> varSettings = (packet?.Appearance?.Diagram as IDiagramSettings5)?.VariableSettings;
						if (varSettings != null)
						{
							ITrendVariableDisplayInfo trendVariableDisplayInfo = varSettings[additionalInfo];
							if (trendVariableDisplayInfo != null)
								return trendVariableDisplayInfo.VariableName + ", " + trendVariableDisplayInfo.VisibilityValue;
						}
					}
					if ((ep == EEditorPosition.MinVariableValue || ep == EEditorPosition.MaxVariableValue) && additionalInfo != -1)
					{
						ITraceMgrPacket packet = ((ITraceMgrPacketContainer)vem.Value).Packet;
						IAxisSettings5 axisSettings5 = packet?.Appearance?.YAxisCommon as IAxisSettings5;
						if (additionalInfo == 0)
						{
							if (ep == EEditorPosition.MinVariableValue && axisSettings5 != null)
								return axisSettings5.MinimumVariable;
							if (ep == EEditorPosition.MaxVariableValue && axisSettings5 != null)
								return axisSettings5.MaximumVariable;
						}
						else
						{
							// Additional axes are counted from 1 because 0 is the common axis, so
							// additionalInfo 2 selects the second additional axis. Entries that do
							// not implement IAxisSettings5 still advance the count.
							int index = 1;
							foreach (IAxisSettings axisSettings in GetAdditionalAxisSettingsOfDiagram(packet?.Appearance?.Diagram))
							{
								IAxisSettings5 additionalAxis = axisSettings as IAxisSettings5;
								if (additionalAxis != null && additionalInfo == index)
								{
									if (ep == EEditorPosition.MinVariableValue)
										return additionalAxis.MinimumVariable;
									if (ep == EEditorPosition.MaxVariableValue)
										return additionalAxis.MaximumVariable;
								}
								index++;
							}
						}
					}
				}
				vem = elem.GetVisualElemMember("XYChart");
				if (vem != null && vem.Value is IXYChartPropertiesPacketContainer)
				{
					IXYChartPropertiesPacket chartPacket = (vem.Value as IXYChartPropertiesPacketContainer)?.Packet;
					if (chartPacket != null)
						return APEnvironment.XYChartConfigurator.GetVariableNameFromPosition(chartPacket, usPosition);
				}
			}
			return null;
		}

		/// <summary>
		/// Appends a category label to the plain position text: display settings for axis min/max,
		/// variable settings for name, visibility or colour, or the XY chart path when the
		/// configurator returns a non-empty one.
		/// </summary>
		private string GetPositionTextElementSpecificPosition(VisualSourcePosition pos, ushort usPosition)
		{
			IVisualElem elem = null;
			if (pos.ElementNumber != -1 && pos.ElementNumber >= 0)
				elem = ReplaceDetermineVisualElem(pos.ElementNumber);

			if (elem != null)
			{
				IVisualElemMember vem = elem.GetVisualElemMember("Trace");
				if (vem != null && vem.Value is ITraceMgrPacketContainer)
				{
					int additionalInfo = -1;
					EEditorPosition ep = APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EEditorPosition)usPosition, out additionalInfo);
					if ((ep == EEditorPosition.MinVariableValue || ep == EEditorPosition.MaxVariableValue) && additionalInfo != -1)
						return pos.ToString() + ", " + Strings.DisplaySettings;
					if ((ep == EEditorPosition.VariableName || ep == EEditorPosition.VisibilityValue || ep == EEditorPosition.VariableColor) && additionalInfo != -1)
						return pos.ToString() + ", " + Strings.VariableSettings;
				}
				vem = elem.GetVisualElemMember("XYChart");
				if (vem != null && vem.Value is IXYChartPropertiesPacketContainer)
				{
					IXYChartPropertiesPacket chartPacket = (vem.Value as IXYChartPropertiesPacketContainer)?.Packet;
					if (chartPacket != null)
					{
						string stPath = APEnvironment.XYChartConfigurator.GetVariablePositionPath(chartPacket, usPosition);
						if (string.IsNullOrEmpty(stPath))
							return pos.ToString();
						return pos.ToString() + ", " + stPath;
					}
				}
			}
			return pos.ToString();
		}
	
		#endregion

		#region IUniqueIdGenerator implementation ======================================

		/// <summary>
		/// Returns the unique id generator.
		/// </summary>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return _idGen; }
		}
		#endregion

		#region IRelationship implementation ===========================================

		/// <summary>
		/// Parent/child rules are delegated to the shared Relationships helper; CheckRelationships
		/// also passes this object's runtime type.
		/// </summary>
		public bool AcceptsChildObject(System.Type childObjectType)
		{
			return Relationships.AcceptsChildObject(childObjectType);
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			return Relationships.AcceptsParentObject(parentObject);
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Relationships.CheckRelationships(parentObject, childObjects, GetType());
		}
		#endregion

		#region IVisualObject2/IVisualObject3 implementation specific members ===========
		
		/// <summary>
		/// Returns all visual elements of this object.
		/// </summary>
		[StorageVersionAttribute("3.3.0.0")]
		[DefaultSerialization("VisualElemList")]
		[DefaultDuplication(DuplicationMethod.Minimal)]
		public IVisualElemList VisualElemList
		{
			get { return _visualElemList; }
			set { _visualElemList = value; }
		}

		/// <summary>
		/// Gets the size of the visualization.
		/// </summary>
		public Size Size
		{
			// Both sizes come from the size manager and need an assigned meta object for the
			// project handle, guid and Properties. The last argument selects the static size,
			// which ignores how far elements may be resized.
			get
			{
				return VisuSizeManager.GetSize(_visualElemList, MetaObject.ProjectHandle, MetaObject.ObjectGuid, Properties, false);
			}
		}

		/// <summary>
		/// Returns the static size of the visualization, not regarding the size the elements may be resized to.
		/// </summary>
		public Size StaticSize
		{
			get
			{
				return VisuSizeManager.GetSize(_visualElemList, MetaObject.ProjectHandle, MetaObject.ObjectGuid, Properties, true);
			}

		}

		/// <summary>
		/// Returns the needed picture size for the background image; if no image is set, - Size.Zero - will be returned.
		/// </summary>
		public Size CalculateBackgroundImageSize()
		{
			// An empty size is returned when the element list is not an IVisualElemList3 or has no
			// background settings.
			IBackgroundSettings backgroundSettings = (_visualElemList as IVisualElemList3)?.Background;
			if (backgroundSettings != null)
			{
				return VisuSizeManager.CalculateBackgroundImageSize(backgroundSettings, MetaObject.ProjectHandle, MetaObject.ObjectGuid);
			}
			return Size.Empty;
		}

		/// <summary>
		/// Produces one CASE branch for the generated ElementInfo dispatcher. Under label
		/// GetVisuSizeAlgorithmVersion, the branch stores the effective size algorithm version in
		/// component dwParam1 of the dereferenced param, using a duplicate of param, and sets
		/// ElementInfo to ResultOk. The branch is only built when the sequence is enumerated.
		/// </summary>
		public IEnumerable<ICase> GetAdditionalElementInfoStatements(CodeGenContext context, IExpression param)
		{
			LanguageModelHelper lmHelp = context.LMHelp;
			ILanguageModelBuilder3 lmbuilder = context.LMHelp.Builder;

			var lineAsgVisuSizeAlgorithmVersion = lmbuilder.CreateAssignmentStatement(null,
				lmHelp.CreateDerefCompo(lmHelp.Duplicate(param), "dwParam1"), lmbuilder.CreateLiteralExpression(null, EffectiveVisuSizeAlgorithmVersion));

			var lineAsgResult = lmbuilder.CreateAssignmentStatement(null, lmHelp.CreateVarExpr("ElementInfo"), lmHelp.CreateObjectExpression(context.Identifiers.ElementInfoIdentifiers.ResultOk));

			yield return lmbuilder.CreateCase(
					lmbuilder.CreateCaseLabelStatement(null, new List<IExpression>() { lmHelp.CreateObjectExpression(context.Identifiers.ElementInfoIdentifiers.GetVisuSizeAlgorithmVersion) }),
					lmHelp.CreateSequenceStatement(lineAsgVisuSizeAlgorithmVersion, lineAsgResult));
		}

		/// <summary>
		/// Same branch shape for label FrameForwardInputsToReference. dwParam1 becomes 1 when the
		/// frame interface of context.VisualObject has a standard property entry named
		/// ForwardInputs, and 0 otherwise; only the entry's presence counts, not its value.
		/// </summary>
		public IEnumerable<ICase> GetFrameForwardInputsToReferenceElementInfoStatements(CodeGenContext context, IExpression param)
		{
			LanguageModelHelper lmHelp = context.LMHelp;
			ILanguageModelBuilder3 lmbuilder = context.LMHelp.Builder;

			var forwardInputs = false;
			var configProvider = context.VisualObject as IVisualObject9;
			if (configProvider != null)
			{
				var props = configProvider.FrameInterfaceConfiguration;
				if (props != null)
				{
					var propEntries = props.StandardPropertyEntries;
					foreach (var entry in propEntries)
					{
						if (entry.DataEntry.Name.Equals("ForwardInputs"))
						{
							forwardInputs = true;
							break;
						}
					}
				}
			}

			var lineAsgForwardInputs = lmbuilder.CreateAssignmentStatement(null,
				lmHelp.CreateDerefCompo(lmHelp.Duplicate(param), "dwParam1"), lmbuilder.CreateLiteralExpression(null, forwardInputs ? 1 : 0));

			var lineAsgResult = lmbuilder.CreateAssignmentStatement(null, lmHelp.CreateVarExpr("ElementInfo"), lmHelp.CreateObjectExpression(context.Identifiers.ElementInfoIdentifiers.ResultOk));

			yield return lmbuilder.CreateCase(
					lmbuilder.CreateCaseLabelStatement(null, new List<IExpression>() { lmHelp.CreateObjectExpression(context.Identifiers.ElementInfoIdentifiers.FrameForwardInputsToReference) }),
					lmHelp.CreateSequenceStatement(lineAsgForwardInputs, lineAsgResult));
		}

		/// <summary>
		/// Emits the call _visuClientObjectMgr.ElementInfo(param) followed by ElementInfo :=
		/// ResultOk under label GetClientObjectInfo. SetClientObjectClientSpecificDataStatements
		/// below builds the identical body under its own label.
		/// </summary>
		public IEnumerable<ICase> GetClientObjectInfoStatements(CodeGenContext context, IExpression param)
		{
			LanguageModelHelper lmHelp = context.LMHelp;
			ILanguageModelBuilder3 lmbuilder = context.LMHelp.Builder;

			var stat0 = lmHelp.CreateMethodCallStatement(
				lmbuilder.ParseExpression("_visuClientObjectMgr", true),
				"ElementInfo",
				param);

			var lineAsgResult = lmbuilder.CreateAssignmentStatement(null, lmHelp.CreateVarExpr("ElementInfo"), lmHelp.CreateObjectExpression(context.Identifiers.ElementInfoIdentifiers.ResultOk));

			yield return lmbuilder.CreateCase(
					lmbuilder.CreateCaseLabelStatement(null, new List<IExpression>() { lmHelp.CreateObjectExpression(context.Identifiers.ElementInfoIdentifiers.GetClientObjectInfo)}),
					lmHelp.CreateSequenceStatement(stat0, lineAsgResult));
		}

		public IEnumerable<ICase> SetClientObjectClientSpecificDataStatements(CodeGenContext context, IExpression param)
		{
			LanguageModelHelper lmHelp = context.LMHelp;
			ILanguageModelBuilder3 lmbuilder = context.LMHelp.Builder;

			var stat0 = lmHelp.CreateMethodCallStatement(
				lmbuilder.ParseExpression("_visuClientObjectMgr", true),
				"ElementInfo",
				param);

			var lineAsgResult = lmbuilder.CreateAssignmentStatement(null, lmHelp.CreateVarExpr("ElementInfo"), lmHelp.CreateObjectExpression(context.Identifiers.ElementInfoIdentifiers.ResultOk));

			yield return lmbuilder.CreateCase(
					lmbuilder.CreateCaseLabelStatement(null, new List<IExpression>() { lmHelp.CreateObjectExpression(context.Identifiers.ElementInfoIdentifiers.SetClientObjectClientSpecificData) }),
					lmHelp.CreateSequenceStatement(stat0, lineAsgResult));

		}
		#endregion

		#region internal members =======================================================

		#region Static size

		/// <summary>
		/// Return the size manager used by this visualization.
		/// </summary>
		private VisualObjectSizeManager VisuSizeManager
		{
			// Created lazily, because a deserialized object may carry no size manager.
			get
			{
				if (_visuSizeManager == null)
				{
					_visuSizeManager = new VisualObjectSizeManager();
				}
				return _visuSizeManager;
			}
		}

		/// <summary>
		/// Only on commit does the size manager recalculate the stored size from the current
		/// elements and visual properties.
		/// </summary>
		public void BeforeSetObject(bool bCommit)
		{
			if (bCommit)
			{
				VisuSizeManager.UpdateSize(_visualElemList, MetaObject.ProjectHandle, MetaObject.ObjectGuid, Properties);
			}
		}

		public int VisuSizeAlgorithmVersion
		{
			get { return VisuSizeManager.AlgorithmVersion; }
			set { VisuSizeManager.AlgorithmVersion = value; }
		}

		/// <summary>
		/// GetAdditionalElementInfoStatements writes this effective version into generated code,
		/// not the configured AlgorithmVersion.
		/// </summary>
		public int EffectiveVisuSizeAlgorithmVersion
		{
			get { return VisuSizeManager.EffectiveAlgorithmVersion; }
		}

		#endregion
		#region IVisualObject4 Implementation ========================================

		public void UpdateLanguageModel()
		{
		}

		/// <summary>
		/// Returns the GUID of the application object this visualization is attached. If it it not attached
		/// to an application object (ObjectGuid.Empty) will be returned.
		/// </summary>
		public Guid ApplicationGuid
		{
			get
			{
				Guid guidApp = Guid.Empty;
				// Only a direct parent of application type counts; a visualization under any other
				// parent reports Guid.Empty. Needs an assigned meta object.
				if (_metaObject.ParentObjectGuid != Guid.Empty)
				{
					IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
					if (typeof(IApplicationObject).IsAssignableFrom(parent.ObjectType))
					{
						guidApp = parent.ObjectGuid;
					}
				}
				return guidApp;
			}
		}

		#endregion
        #region IVisualObject5 implementation ==========================================

		/// <summary>
		/// Returns the interface where the variables for this visualization can be defined.
		/// </summary>
		/// <returns>An instance implementing <c>ITextDocument</c>.</returns>
		public ITextDocument Interface
		{
			get { return _textDocument; }
		}

		/// <summary>
		/// Returns a unique identifier that can be used for elements inside this visualization.
		/// </summary>
		public string UniqueIdentifier
		{
			// Each read has a side effect: it increments the counter before building the name, so
			// two reads on a fresh object give GenElemInst_1 and then GenElemInst_2.
			get 
			{
				_iLastUsedIdForIdentifier++;
				return "GenElemInst_"+ _iLastUsedIdForIdentifier.ToString();
			}
		}

		/// <summary>
		/// Returns or sets the id of the compile environment this visualization was last successfully compiled with.
		/// </summary>
		/// <value>Currently defined compile environment or <c>-1</c> if this visualizations never has been successfully compiled i.e. never was generated.</value>
		public long ProfileCompatibilityId
		{
			get
			{
				return _lProfileCompatibilityId;
			}
			set
			{
				_lProfileCompatibilityId = value;
			}
		}
		#endregion
		#region IVisualObject6 implementation ==========================================

		/// <summary>
		/// Gets/sets the major language model version for this visualization.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Thrown during assignment if value is less than 0.</exception>
		/// <exception cref="NotSupportedException">New language model version is not supported in this Elrevia version.</exception>
		public int MajorLanguageModelVersion
		{
			get { return _iLanguageModelMajorVersion; }
			set
			{
				// Only 0 and 1 pass. The matching Prepare method rebuilds the visu FB description
				// for that version before the field changes, so an exception during the rebuild
				// leaves the old version stored.
				if (value < 0)
					throw new ArgumentOutOfRangeException("MajorLanguageModelVersion","Only non negative Values allowed");
				if (value > 1)
					throw new NotSupportedException("A MajorLanguageModelVersion > 1 is not yet supported");
				if (value == 0)
				{
					PrepareForLanguageModelVersion_0();
				}
				if (value == 1)
				{
					PrepareForLanguageModelVersion_1();
				}
				_iLanguageModelMajorVersion = value;
			}
		}

		/// <summary>
		/// Gets/sets the minor language model version for this visualization.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Thrown during assignment if value is less than 0.</exception>
		public int MinorLangageModelVersion
		{
			get { return _iLanguageModelMinorVersion; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("MinorLangageModelVersion","Only non negative Values allowed");
				_iLanguageModelMinorVersion = value;
			}
		}

		#endregion
		#region IVisualObject7 implementation
		
		/// <summary>
		/// Drops the language model currently held for this object and regenerates the visu FB
		/// description for the stored major version, so the next generation uses new guids. Throws
		/// when no meta object is assigned.
		/// </summary>
		public void UpdateLanguageModelGuids()
		{
			if (null == _metaObject)
			{
				throw new InvalidOperationException("MetaObject necessary");
			}

			// Remove Language Model because the next Generated will use differnet Guids and then the prev Lm should not be 
			// used any more
			APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid);

			bool bIsDialog = Utilities.IsDialogVisualization(_metaObject);
			_genLmmData.RecreateVisuFbDescription((MajorLanguageModelVersion)_iLanguageModelMajorVersion, bIsDialog);
		}

		/// <summary>
		/// Returns a unique number (id) for this visual element. Not stored with the element.
		/// Used for unique id generation; Next id to be used to identifier a visual element. 
		/// Always save to restore to ensure that ids are only used once.
		/// </summary>
		public int UniqueId
		{
			// Every read searches for a new id and reserves it; see GetNextFreeElemId.
			get
			{
				return GetNextFreeElemId();
			}
		}
		#endregion
		#region IVisualObject8 implementation

		/// <summary>
		/// See the interface documentation.
		/// </summary>
		public void NotifyConverted(IProjectConverter converter, int nProjectHandle)
		{
			// Repairs data after project conversion. Background and element bitmap ids are
			// registered in the global image pool and replaced by the pool item ids, newline
			// markers in texts and tooltips become CRLF, and arcs whose start and end angles are
			// equal are widened.
			try
			{
				IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, GUID_GLOBALIMAGEPOOLOBJECT);
				IMetaObject meta = null;
				try
				{
					IGlobalImagePoolObject globalImagePoolObject = null;

					if (metaStub != null)
					{
						// The image pool object is opened for modification; the finally block
						// below commits it with SetObject even when the processing throws.
						meta = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, metaStub.ObjectGuid);
						if (meta != null)
							globalImagePoolObject = (IGlobalImagePoolObject)meta.Object;
					}

					IVisualElemList3 visuList = _visualElemList as IVisualElemList3;
					// Bitmap ids are only rewritten when a pool object exists; if AddImagePoolItem
					// returns null, the old id stays.
					if (visuList != null && visuList.Background.BackgroundBitmapId != null && visuList.Background.BackgroundBitmapId.Length > 0 && globalImagePoolObject != null)
					{
						IImagePoolItem item = globalImagePoolObject.AddImagePoolItem(visuList.Background.BackgroundBitmapId);
						if (item != null)
						{
							visuList.Background.BackgroundBitmapId = item.ID;
						}
					}

					// Each element in the list is marked for repaint, whether or not any of its
					// members change.
					foreach (IVisualElem elem in _visualElemList)
					{
						elem.Repaint = true;
						if (elem.GetVisualElemMember(BITMAP_ID) != null || elem.GetVisualElemMember(BUTTON_BITMAP_ID) != null)
						{
							if (globalImagePoolObject != null)
							{
								IVisualElemMember bitmapMem;
								IVisualElemMember buttonMem;
								bitmapMem = elem.GetVisualElemMember(BITMAP_ID);
								buttonMem = elem.GetVisualElemMember(BUTTON_BITMAP_ID);

								if (bitmapMem != null)
								{
									IImagePoolItem item = globalImagePoolObject.AddImagePoolItem((string)bitmapMem.Value);
									if (item != null)
									{
										bitmapMem.Value = item.ID;
									}
								}
								if (buttonMem != null)
								{
									IImagePoolItem item = globalImagePoolObject.AddImagePoolItem((string)buttonMem.Value);
									if (item != null)
									{
										buttonMem.Value = item.ID;
									}
								}
							}
						}

						if (elem.GetVisualElemMember(TEXT) != null)
						{
							IVisualElemMember text = elem.GetVisualElemMember(TEXT);
							string stText = text.Value.ToString();
							stText = stText.Replace("##NEW#LINE##", "\r\n");
							text.Value = stText;
						}
						if (elem.GetVisualElemMember(TOOLTIP) != null)
						{
							IVisualElemMember tooltip = elem.GetVisualElemMember(TOOLTIP);
							string stToolTip = tooltip.Value.ToString();
							stToolTip = stToolTip.Replace("##NEW#LINE##", "\r\n");
							tooltip.Value = stToolTip;
						}

						string stBegin = "m_AngleBegin";
						string stEnd = "m_AngleEnd";
						// ensure valid circles (begin != end)
						if (elem.GetVisualElemMember(stBegin) != null && elem.GetVisualElemMember(stEnd) != null)
						{
							// Angles are compared modulo 360: begin 0 and end 360 both reduce to
							// 0, so end becomes 361 and the arc is no longer empty.
							short sBegin = (short)((short)elem.GetVisualElemMember(stBegin).Value % 360);
							short sEnd = (short)((short)elem.GetVisualElemMember(stEnd).Value % 360);
							if (sBegin == sEnd)
							{
								elem.GetVisualElemMember(stEnd).Value = (short)((short)elem.GetVisualElemMember(stEnd).Value + 1);
							}
						}
					}
				}
				finally
				{
					// Commits the image pool object opened above; this runs only if it was
					// actually opened.
					if (meta != null)
						APEnvironment.ObjectMgr.SetObject(meta, true, null);
				}
			}
			catch (Exception ex)
			{
				// Any failure becomes a warning that is not tied to an object, and the remaining
				// elements are not processed.
				string stMsg = string.Format(Strings.ProblemOccured_Pattern, ex.Message);
				Common.AddVisualMessage(new VisualMessage(Guid.Empty, nProjectHandle, stMsg, Severity.Warning));
			}
			// Runs after both success and failure and refreshes the field values of the whole
			// list.
			this.VisualElemList.Update(VisualUpdateFlags.FieldValue);
		}

		#endregion
		#region IVisualObject ---------------------------------------------------------
		public string GetLanguageModel()
		{
			return DoGetLanguageModel(null);
		}

		public IHotkeysConfiguration Hotkeys
		{
			get { return _hotKeys; }
		}

		public IVisualizationLanguageModelGuidInfo LanguageModelGuidInfo
		{
			get { return _genLmmData; }
		}

		public IEnumerable<IVisualElem> GetVisualElems(EVisualElemType whichElems)
		{
			return new VisualElemEnumerable(this, whichElems);
		}

		public bool PrepareForGenericDiff
		{
			get { return _bPrepareForGenericDiff; }
			// Setting true drops the generated language-model data and clears the owning object
			// guid of every element in a FlatVisualElementList and of the IVisualElem6
			// sub-elements of IVisualElem8 elements. Setting false only stores the flag; nothing
			// is restored.
			set
			{
				_bPrepareForGenericDiff = value;
				if (_bPrepareForGenericDiff)
				{
					_genLmmData = null;
					FlatVisualElementList flatList = new FlatVisualElementList(_visualElemList);
					foreach (IVisualElem elem in flatList.FlatElements)
					{
						elem.OwningObjectGuid = Guid.Empty;
						if (elem is IVisualElem8)
						{
							FlatVisualElementList subList = new FlatVisualElementList(((IVisualElem8)elem).GetSubElements());
							foreach (IVisualElem subElem in subList.FlatElements)
							{
								if (subElem is IVisualElem6)
									subElem.OwningObjectGuid = Guid.Empty;
							}
						}
					}
				}
			}
		}
		#endregion
		#region ILanguageModelProvider -----------------------------------------------
		/// <summary>
		/// Gets if this object is a language model provider (this is the case).
		/// </summary>
		public bool NeedsContextForLanguageModelProvision
		{
			get { return true; }
		}

		/// <summary>
		/// The text form with code tables is not produced here: it returns null and an empty table
		/// list.
		/// </summary>
		public string GetLanguageModel2(out List<List<string>> codeTables)
		{
			codeTables = new List<List<string>>();
			return null;
		}

		public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
		{
			return GetStructuredLanguageModel(lmbuilder, true);
		}

		/// <summary>
		/// Returns null unless the builder is an ILanguageModelBuilder3, a parser can be created,
		/// the CompilerVersions.GE_V35_1 check holds and the major version is 1 or more. The choice
		/// then runs in this order: suppressed gives the helper's model, internal mode gives
		/// declarations only, a library visu with delayed provision allowed gives a stub, and
		/// anything else gives the full model.
		/// </summary>
		public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder, bool completeLanguageModel)
		{
			if (lmbuilder == null)
				throw new ArgumentNullException("lmbuilder");

			using (new CompilerVersion35360NamespaceSearchOptimizer())
			{
				ILanguageModelBuilder3 lmbuilder3 = lmbuilder as ILanguageModelBuilder3;
				IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(APEnvironment.LanguageModelMgr.CreateScanner("INT", false, false, false, false)) as IParser3;
				if (CompilerVersions.GE_V35_1 && lmbuilder3 != null && parser != null && _iLanguageModelMajorVersion >= 1)
				{
					if (_metaObject == null)
						throw new InvalidOperationException("This object does not belong to a meta object.");

					LanguageModelHelper helper = new LanguageModelHelper(lmbuilder3, ApplicationGuid, _metaObject.ObjectGuid, _metaObject.ProjectHandle);
					// Customization or deferral returns the helper's model without anything added
					// here, rather than null.
					if (PreventLanguageModelByCustomization() || PreventLanguageModelByContext())
						return helper.LanguageModel;

					if (IsLanguageModelContextInternalMode())
					{
						if (CompilerVersions.GE_V35_14)
							return GetVisuDeclarationLanguageModel(helper);
						return helper.LanguageModel;
					}

					// The delayed stub is used only for library visualizations, when the caller
					// did not ask for a complete model and the lazy-load heuristic does not
					// require full models.
					if (UseDelayedLanguageModel() && !completeLanguageModel && !VisuLibLoadingHeuristically.Singleton.FullLanguageModel)
						return GetDelayedLanguageModel(helper);

					return GetFullLanguageModel(helper);
				}
				return null;
			}
		}
		#endregion
		#region IFindReplace ---------------------------------------------------------
		/// <summary>
		/// Returns all text blocks in the visualization.
		/// </summary>
		/// <returns>Set of blocks.</returns>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			// The visitor is reset first, so blocks cached by an earlier call are not returned.
			// The result lists element blocks first, then hotkey blocks, then frame-interface
			// blocks.
			m_TextBlocksVisitor = null;
			CollectSearchableTextBlocksVisitor visitor = GetCollectSearchableTextBlocksVisitor();
			Debug.Assert(visitor.Result != null);
			IFindReplace hotkeyConfiguration = _hotKeys as IFindReplace;
			SearchableTextBlock[] hotKeys = new SearchableTextBlock[0];
			if (null != hotkeyConfiguration)
				hotKeys = hotkeyConfiguration.GetSearchableTextBlocks();

			SearchableTextBlock[] hierarchicalProperties = new SearchableTextBlock[0];
			IFindReplace frameInterfaceFindReplace = _frameInterfaceModel;
			if (null != frameInterfaceFindReplace)
				hierarchicalProperties = frameInterfaceFindReplace.GetSearchableTextBlocks();

			List<SearchableTextBlock> blocks = new List<SearchableTextBlock>(visitor.Result.Count + hotKeys.Length + hierarchicalProperties.Length);
			blocks.AddRange(visitor.Result);
			blocks.AddRange(hotKeys);
			blocks.AddRange(hierarchicalProperties);
			return blocks.ToArray();
		}

		/// <summary>
		/// See IFindReplace.Replace
		/// Only support for replacements inside input of element
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			// The offset comes from the split position, while pos decodes the whole value.
			// Handlers are tried in the order hotkey, hierarchical property, interface line,
			// element, and the first one that matches ends the call.
			long lPositionId;
			short nPositionOffset;
			PositionHelper.SplitPosition(nPosition, out lPositionId, out nPositionOffset);

			VisualSourcePosition pos = new VisualSourcePosition();
			pos.Position = nPosition;

			if (pos.HotkeyPosition)
			{
				ReplaceOnHotkeyPosition(nPosition, nLength, stReplacement);
				return;
			}
			if (pos.HierarchicalPropertyEditorPosition)
			{
				ReplaceOnHierarchicalPropertyEditorPosition(nPosition, nLength, stReplacement);
				return;
			}
			if (pos.VisuInputdefinition)
			{
				ReplaceOnVisuInputDefinitionPosition(nLength, stReplacement, nPositionOffset, pos);
				return;
			}

			short iElementIndexOrID = pos.ElementNumber;
			if (iElementIndexOrID != -1 && iElementIndexOrID >= 0)
			{
				IVisualElem elem = ReplaceDetermineVisualElem(iElementIndexOrID);
				// id used to identify the visual element
				// determine element in list ...
				if (null != elem)
				{
					ReplaceForVisualElem(nPosition, nLength, stReplacement, nPositionOffset, pos, elem);
				}
			}
		}

		/// <summary>
		/// Type-node listeners see the replacement first, for every node of the element's
		/// description tree. After that exactly one target is edited, checked in this order: member
		/// value, configured input, instance name, client-object setting, element-specific trace or
		/// chart position.
		/// </summary>
		private void ReplaceForVisualElem(long nPosition, int nLength, string stReplacement, short nPositionOffset, VisualSourcePosition pos, IVisualElem elem)
		{
			ushort usPosition;
			IVisualElemMember vem = GetVisualElemTextMember(pos, elem);

			// The recursive pass only triggers a listener on the node whose CRC id equals the
			// member id, so it does nothing when vem is null.
			ITypeNodeTree tnt = elem.DescriptionTree;
			foreach (ITypeNode node in tnt.TypeNodes)
				ReplaceInTypeNodes(vem, elem, tnt, node, nPositionOffset, nLength, stReplacement);

			if (vem != null)
			{
				ReplaceOnMemberValuePosition(nLength, stReplacement, nPositionOffset, pos, elem, vem);
				return;
			}

			if (pos.ConfiguredInput)
			{
				ReplaceOnConfiguredInputPosition(nPosition, nLength, stReplacement, pos, elem);
				return;
			}
			if (pos.ElementName)
			{
				// SourcePosition.ElementName
				Debug.Assert(elem.InstanceName != null);
				string stInstanceName = Replace(elem.InstanceName, nPositionOffset, nLength, stReplacement);
				elem.InstanceName = stInstanceName;
				elem.Repaint = true;
				return;
			}
			if (pos.AdditionalElementPosition != 2)
			{
				ReplaceOnAdditionalElementPosition(nLength, stReplacement, nPositionOffset, pos, elem);
				return;
			}
			if (pos.IsElementSpecificPosition(out usPosition))
			{
				ReplaceOnElementSpecificPosition(nLength, stReplacement, nPositionOffset, usPosition, elem);
			}
		}

		/// <summary>
		/// Same rule as in GetContentString: when the first entry is an IVisualElem6 the number is
		/// an id looked up with FindElementById, otherwise an index into the list. An index that is
		/// out of range gives null.
		/// </summary>
		private IVisualElem ReplaceDetermineVisualElem(short iElementIndexOrID)
		{
			IVisualElem elem = null;
			if (VisualElemList.Count > 0 && VisualElemList[0] is IVisualElem6)
			{
				elem = FindElementById(iElementIndexOrID);
			}
			else if (iElementIndexOrID < VisualElemList.Count)
			{
				// old implementation - treat as index in list
				elem = VisualElemList[iElementIndexOrID];
			}
			return elem;
		}

		/// <summary>
		/// The trace handler and the XY chart handler are both tried, so an element that has both
		/// members gets the replacement in each.
		/// </summary>
		private void ReplaceOnElementSpecificPosition(int nLength, string stReplacement, short nPositionOffset, ushort usPosition, IVisualElem elem)
		{
			IVisualElemMember vem = elem.GetVisualElemMember("Trace");
			if (vem != null && vem.Value is ITraceMgrPacketContainer)
			{
				ReplaceOnTraceElementSpecificPosition(nLength, stReplacement, nPositionOffset, usPosition, vem);
			}
			vem = elem.GetVisualElemMember("XYChart");
			if (vem != null && vem.Value is IXYChartPropertiesPacketContainer)
			{
				IXYChartPropertiesPacket chartPacket = (vem.Value as IXYChartPropertiesPacketContainer)?.Packet;
				if (chartPacket != null)
				{
					APEnvironment.XYChartConfigurator.ReplaceVariableNameFromPosition(chartPacket, usPosition, nPositionOffset, nLength, stReplacement);
				}
			}
		}

		/// <summary>
		/// Min/max positions edit an axis: additionalInfo 0 means the common Y axis and n ≥ 1 the
		/// n-th additional axis. If no axis took the text and additionalInfo is not -1, the
		/// variable-settings entry at that index is edited instead, which only has an effect for
		/// variable name or visibility positions.
		/// </summary>
		private void ReplaceOnTraceElementSpecificPosition(int nLength, string stReplacement, short nPositionOffset, ushort usPosition, IVisualElemMember vem)
		{
			EEditorPosition ep;
			int additionalInfo;
			ep = APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EEditorPosition)usPosition, out additionalInfo);
			if (ep == EEditorPosition.Unknown) return;

			ITraceMgrPacketContainer packetContainer = (ITraceMgrPacketContainer)vem.Value;
			ITraceMgrPacket packet = packetContainer.Packet;
			IAppearanceSettings app = packet.Appearance;
			IList<ITrendVariableDisplayInfo> varSettings = (app?.Diagram as IDiagramSettings5)?.VariableSettings;
			IAxisSettings5 axisSettings5 = app.YAxisCommon as IAxisSettings5;
			bool bReplaced = false;
			if (ep == EEditorPosition.MinVariableValue || ep == EEditorPosition.MaxVariableValue)
			{
				if (axisSettings5 != null && additionalInfo == 0)
				{
					bReplaced = ReplaceOnTraceElementAxisMinimumMaximumValue(nLength, stReplacement, nPositionOffset, vem, ep, packetContainer, axisSettings5);
				}
				int index = 1;
				foreach (IAxisSettings axisSettings in GetAdditionalAxisSettingsOfDiagram(app.Diagram))
				{
					IAxisSettings5 axisSettings52 = axisSettings as IAxisSettings5;
					if (axisSettings52 != null && additionalInfo == index)
					{
						// Once bReplaced is true, the || keeps later axes from being evaluated, so
						// at most one axis is edited.
						bReplaced = bReplaced || ReplaceOnTraceElementAxisMinimumMaximumValue(nLength, stReplacement, nPositionOffset, vem, ep, packetContainer, axisSettings52);
					}
					index++;
				}
			}
			if (varSettings != null && (additionalInfo != -1) && !bReplaced)
			{
				ITrendVariableDisplayInfo trendVariableDisplayInfo = (packet?.Appearance?.Diagram as IDiagramSettings5)?.VariableSettings?[additionalInfo];
				ReplaceOnTrendDisplaySettings(nLength, stReplacement, nPositionOffset, vem, ep, packetContainer, trendVariableDisplayInfo);
				return;
			}
		}

		/// <summary>
		/// Yields nothing for diagram settings that are not IDiagramSettings4, null included.
		/// </summary>
		internal IEnumerable<IAxisSettings> GetAdditionalAxisSettingsOfDiagram(IDiagramSettings diagramSettings)
		{
			IDiagramSettings4 diagramSettings2 = diagramSettings as IDiagramSettings4;
			if (diagramSettings2 != null)
			{
				var additionalYAxes = diagramSettings2.AdditionalYAxes;
				foreach (var axis in additionalYAxes)
				{
					yield return axis;
				}
			}
		}

		/// <summary>
		/// After the edit, the packet container is assigned back to the member, so the change goes
		/// through the member's Value setter.
		/// </summary>
		private void ReplaceOnTrendDisplaySettings(int nLength, string stReplacement, short nPositionOffset, IVisualElemMember vem, EEditorPosition eEditorPosition, ITraceMgrPacketContainer traceMgrPacketContainer, ITrendVariableDisplayInfo trendVariableDisplayInfo)
		{
			if (trendVariableDisplayInfo == null) return;
			string replacementString;
			if (eEditorPosition == EEditorPosition.VariableName)
			{
				replacementString = Replace(trendVariableDisplayInfo.VariableName, nPositionOffset, nLength, stReplacement);
				trendVariableDisplayInfo.VariableName = replacementString;
				vem.Value = traceMgrPacketContainer;
				
			}
			else
			if (eEditorPosition == EEditorPosition.VisibilityValue)
			{
				replacementString = Replace(trendVariableDisplayInfo.VisibilityValue, nPositionOffset, nLength, stReplacement);
				trendVariableDisplayInfo.VisibilityValue = replacementString;
				vem.Value = traceMgrPacketContainer;
			}
		}

		/// <summary>
		/// Returns true when the min or max variable of the given axis was replaced; as above, the
		/// container is written back through the member.
		/// </summary>
		private bool ReplaceOnTraceElementAxisMinimumMaximumValue(int nLength, string stReplacement, short nPositionOffset, IVisualElemMember vem, EEditorPosition eEditorPosition, ITraceMgrPacketContainer traceMgrPacketContainer, IAxisSettings5 axisSettings5)
		{
			string replacementString;
			if (eEditorPosition == EEditorPosition.MinVariableValue && axisSettings5 != null)
			{
				replacementString = Replace(axisSettings5.MinimumVariable, nPositionOffset, nLength, stReplacement);
				axisSettings5.MinimumVariable = replacementString;
				vem.Value = traceMgrPacketContainer;
				return true;
			}
			else
			if (eEditorPosition == EEditorPosition.MaxVariableValue && axisSettings5 != null)
			{
				replacementString = Replace(axisSettings5.MaximumVariable, nPositionOffset, nLength, stReplacement);
				axisSettings5.MaximumVariable = replacementString;
				vem.Value = traceMgrPacketContainer;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Edits the client-object configuration: additional position 0 changes the animation
		/// duration and 1 the bring-to-foreground expression. For an IVisualClientObject2, the
		/// configuration object is assigned back afterwards.
		/// </summary>
		private void ReplaceOnAdditionalElementPosition(int nLength, string stReplacement, short nPositionOffset, VisualSourcePosition pos, IVisualElem elem)
		{
			// SourcePosition.AdditionalElementPosition
			IClientObjectConfiguration2 co = null;
			IVisualClientObject visuClient = elem as IVisualClientObject;
			if (visuClient != null)
				co = visuClient.ClientObjectConfiguration as IClientObjectConfiguration2;
			if (co != null)
			{
				if (pos.AdditionalElementPosition == 0)
				{
					co.AnimationDuration = Replace(co.AnimationDuration, nPositionOffset, nLength, stReplacement);
					elem.Repaint = true;
				}
				else if (pos.AdditionalElementPosition == 1)
				{
					co.BringToForeground = Replace(co.BringToForeground, nPositionOffset, nLength, stReplacement);
					elem.Repaint = true;
				}
				if (elem is IVisualClientObject2)
				{
					((IVisualClientObject2)elem).ClientObjectConfiguration = co;
				}
			}
		}

		/// <summary>
		/// Passes the full position on to the action, which decodes it itself. The element is
		/// marked for repaint even when no action matched.
		/// </summary>
		private static void ReplaceOnConfiguredInputPosition(long nPosition, int nLength, string stReplacement, VisualSourcePosition pos, IVisualElem elem)
		{
			// SourcePosition.ConfiguredInput
			int iEvent = pos.ConfiguredInputEventNr;
			int iAction = pos.ConfiguredInputActionNr;
			string stEvent = string.Empty;
			IInputConfiguration inputConfiguration = elem.InputConfiguration;
			if (iEvent >= 0 && iEvent < inputConfiguration.InputEvents.Length)
			{
				IInputAction action = inputConfiguration.InputEvents[iEvent].Actions[iAction];
				if (action is IFindReplace)
					((IFindReplace) action).Replace(nPosition, nLength, stReplacement);
			}

			elem.Repaint = true;
		}

		/// <summary>
		/// Edits the member value in place and writes it back. For a variable with conversion,
		/// either the conversion or the variable is edited. For a constant, only its expression is
		/// edited, and only on sub-value positions. Any other value is cast to a string.
		/// </summary>
		private void ReplaceOnMemberValuePosition(int nLength, string stReplacement, short nPositionOffset, VisualSourcePosition pos, IVisualElem elem, IVisualElemMember vem)
		{
			if (vem.Value is IVariableWithConversion)
			{
				IVariableWithConversion vwc = vem.Value as IVariableWithConversion;
				if (pos.IsSubValueConversion)
				{
					string stConversion = Replace(vwc.Conversion, nPositionOffset, nLength, stReplacement);
					vwc.Conversion = stConversion;
					vem.Value = vwc;
					elem.Repaint = true;
				}
				else
				{
					string stVariableName = Replace(vwc.Variable, nPositionOffset, nLength, stReplacement);
					vwc.Variable = stVariableName;
					vem.Value = vwc;
					elem.Repaint = true;
				}
			}
			else if (vem.Value is IConstantWithOptionalExpression)
			{
				IConstantWithOptionalExpression con = vem.Value as IConstantWithOptionalExpression;
				if (pos.IsSubValue)
				{
					string stConstant = con.Expression;
					stConstant = stConstant.Remove(nPositionOffset, nLength);
					stConstant = stConstant.Insert(nPositionOffset, stReplacement);
					con.Expression = stConstant;
					vem.Value = con;
					elem.Repaint = true;
				}
			}
			else
			{
				string stValue = (string)vem.Value;
				stValue = stValue.Remove(nPositionOffset, nLength);
				stValue = stValue.Insert(nPositionOffset, stReplacement);
				vem.Value = stValue;
				elem.Repaint = true;
			}
		}

		/// <summary>
		/// Edits one line of the interface document; the absolute offset is the line start plus the
		/// position offset. For example, line start 40, offset 5, length 3 and "abc" replace the
		/// characters 45 to 47. Negative line numbers are ignored.
		/// </summary>
		private void ReplaceOnVisuInputDefinitionPosition(int nLength, string stReplacement, short nPositionOffset, VisualSourcePosition pos)
		{
			ITextDocument textDocument = Interface;
			int nLine = pos.VisuInputLine;
			if (nLine >= 0)
			{
				int nOffset = textDocument.GetLineStartOffset(nLine) + nPositionOffset;
				textDocument.Remove(nOffset, nLength);
				textDocument.Insert(nOffset, stReplacement);
			}
		}

		private void ReplaceOnHierarchicalPropertyEditorPosition(long nPosition, int nLength, string stReplacement)
		{
			IFindReplace frameInterfaceFindReplace = _frameInterfaceModel;
			if (null != frameInterfaceFindReplace)
				frameInterfaceFindReplace.Replace(nPosition, nLength, stReplacement);
		}

		private void ReplaceOnHotkeyPosition(long nPosition, int nLength, string stReplacement)
		{
			IFindReplace hotKeyFindReplace = _hotKeys as IFindReplace;
			if (null != hotKeyFindReplace)
				hotKeyFindReplace.Replace(nPosition, nLength, stReplacement);
		}

		/// <summary>
		/// Removes nLength characters at the offset and inserts the replacement there: "Main.xRun"
		/// with offset 5, length 4 and "xStop" gives "Main.xStop".
		/// </summary>
		private string Replace(string value, int nPositionOffset, int nLength, string stReplacement)
		{
			return value.Remove(nPositionOffset, nLength).Insert(nPositionOffset, stReplacement);
		}

		/// <summary>
		/// Gets IVisualElemMember of an element which value is related with a VisualPosition type ElementNode
		/// </summary>
		/// <param name="pos">Position</param>
		/// <param name="elem">related IVisualElem</param>
		/// <returns>IVisualElemMember of element with queried Position</returns>
		public IVisualElemMember GetVisualElemTextMember(VisualSourcePosition pos, IVisualElem elem)
		{
			IVisualElemMember vem = null;
			// Finds the member behind a type-node position. The node is looked up by its short id;
			// then the member is tried by the node's complete path, by its CRC id on IVisualElem18
			// elements, and last by CRC id in each complex input. Returns null for positions that
			// are not type-node positions, for id -1 and for unknown ids.
			if (pos.IsTypeNodePosition)
			{
				short sID = pos.TypeNodeId;
				if (sID != -1)
				{
					Debug.Assert((sID < 4096));
					ITypeNode tn = FindTypeNodeById(elem, sID);
					if (null != tn)
					{
						vem = elem.GetVisualElemMember(tn.CompletePath);
						if (vem != null)
							return vem;
						if (elem is IVisualElem18)
						{
							vem = ((IVisualElem18)elem).GetVisualElemMember(tn.CRCIdNumber);
							if (vem != null)
								return vem;
						}
						foreach (IComplexInput ci in elem.InputConfiguration.ComplexInputs)
						{
							vem = ((IComplexInput2)ci).GetVisualElemMember(tn.CRCIdNumber);
							if (vem != null)
								return vem;
						}
					}
				}
			}
			return vem;
		}

		/// <summary>
		/// Gets the message guid pragma.
		/// </summary>
		internal string MessageGuidPragma
		{
			// Always starts with {nobp}; the guid part uses Guid.Empty when no meta object is
			// assigned.
			get
			{
				Guid visuObjGuid = Guid.Empty;
				if (null != _metaObject)
					visuObjGuid = _metaObject.ObjectGuid;
				return "{nobp}" + Utilities.GetMessageGuidPragma(visuObjGuid);
			}
		}

		/// <summary>
		/// Gets the generated language model entires
		/// </summary>
		internal GeneratedLanguageModelEntriesData LanguageModelEntries
		{
			get { return _genLmmData; }
		}

		/// <summary>
		/// Returns the properties for this visualization.
		/// </summary>
		internal VisualProperty Properties
		{
			// Throws when no meta object is assigned, and yields null if the property stored under
			// VisualProperty.Guid has another type.
			get
			{
				if (_metaObject == null)
					throw new InvalidOperationException("This object does not belong to a meta object.");
				return _metaObject.GetProperty(VisualProperty.Guid) as VisualProperty;
			}
		}

		/// <summary>
		/// Gets true if general GVL's have been created for this visualization
		/// </summary>
		internal bool GeneralGvlsCreated
		{
			get { return _bGvlCreated; }
		}

		#endregion

		#endregion

		#region overrides ===============================================================
		/// <summary>
		/// Repairs after loading. Documents that are not ITextDocument3 get the id generator bound
		/// again. A cached language-model string is dropped, but its presence is kept in
		/// _bHadCachedLanguageModel. Every input method name from the templates gets a method entry
		/// with a new guid if it has none. Missing element ids are generated.
		/// </summary>
		public override void AfterDeserialize()
		{
			if (!(_textDocument is ITextDocument3))
				_textDocument.SetUniqueIdGenerator(UniqueIdGenerator);

			if (_stGeneratedLanguageModel != null)
			{
				_bHadCachedLanguageModel = true;
				_stGeneratedLanguageModel = null;
			}

			foreach (string name in FunctionBlockTemplates.GetAllInputMethodNames())
			{
				// Recreated when it is null, so the method entries below have a target.
				if (_genLmmData == null)
					_genLmmData = new GeneratedLanguageModelEntriesData(true);

				if (!_genLmmData.VisuInputsPou.Methods.ContainsKey(name))
				{
					_genLmmData.VisuInputsPou.AddMethod(name, Guid.NewGuid());
				}
			}

			CheckIdGeneration();
		}

		/// <summary>
		/// Binds the cloned document to this object's id generator, whatever kind of document it
		/// is.
		/// </summary>
		public override void AfterClone()
		{
			_textDocument.SetUniqueIdGenerator(UniqueIdGenerator);
		}

		#endregion

		#region internal features =================================================
		/// <summary>
		/// Gets the status code
		/// 2: Yellow: 
		///		- Visu was never compiled
		///		- or the only cause for online change is the timestamp
		/// 4: YellowGreen:
		///		- Gvl does not exist yet
		///		- Generated code ist correct
		///	6: Red all other cases
		/// </summary>
		public int GetStatusCode()
		{
			// The value 0 is never returned. A timestamp offset of 0 gives 2 when no GVLs were
			// created and 4 when they were; any non-zero offset gives 6.
			int res = 0;

			if (_iTimestampOffset == 0)
			{
				// Yellow: Visu was never compiled
				if (!_bGvlCreated)
				{
					res = 2;
				}
				//YellowGreen: Gvl does not exist yet
				else
				{
					res = 4;
				}
			}
			else
			{
				// Red
				res = 6;
			}
			return res;
		}

		/// <summary>
		/// Returns the type guid.
		/// </summary>
		public static Guid TypeGuid
		{
			// Read by reflection from the TypeGuidAttribute on this class.
			get
			{
				return ((TypeGuidAttribute)typeof(VisualObject).GetCustomAttributes(
					typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		public static Guid NamespaceGuid
		{
			get { return Guids.VisualNamespace; }
		}

		/// <summary>
		/// Linear search over the entries of a FlatVisualElementList built from the element list;
		/// the first IVisualElem6 with the id wins, and null is returned otherwise.
		/// </summary>
		public IVisualElem FindElementById(int iId)
		{
			foreach (FlatVisualElementEntry entry in new FlatVisualElementList(_visualElemList))
			{
				IVisualElem6 elem = entry.Element as IVisualElem6;
				if (elem != null && elem.Id == iId)
					return elem;
			}
			return null;
		}
		#endregion

		#region private functions =========================================================

		/// <summary>
		/// Called from the MetaObject setter; only elements that implement IVisualElem21 are
		/// updated.
		/// </summary>
		private void UpdateElementVersions()
		{
			FlatVisualElementList flatList = new FlatVisualElementList(_visualElemList);
			Version currentVersion = Utilities.GetCurrentVisuElemBaseVersion();
			foreach (IVisualElem elem in flatList.FlatElements)
			{
				IVisualElem21 elem21 = elem as IVisualElem21;
				if (elem21 != null)
					elem21.UpdateElementVersion(currentVersion);
			}
		}

		/// <summary>
		/// Replace in Typenodes and put your new Value 
		/// into the member  which represents the node
		/// </summary>
		/// <param name="nPositionOffset">Where to doo the replace</param>
		/// <param name="nLength">The length that the original Value has</param>
		/// <param name="stReplacement">The new String to put into the visuelem</param>
		private void ReplaceInTypeNodes(IVisualElemMember member, IVisualElem elem, ITypeNodeTree tnt, ITypeNode node, int nPositionOffset, int nLength, string stReplacement)
		{
			// Walks the whole node subtree recursively. A listener is created from the guid in the
			// node's ComplexPropertyChangeListener attribute only for the node whose CRC id equals
			// the member's id. The listener receives this object's guid, so a meta object must be
			// assigned.
			IComplexPropertyChangeListener compListener = null;

			if (Utilities.NodeHasOldAttribute(node, CommonAttributes.ComplexPropertyChangeListener, "ComplexPropertyChangeListener"))
			{
				if (null != member)
				{
					long memberId = (null != member) ? member.Id : -1;
					if (node.CRCIdNumber == memberId)
					{
						string stComponentGuid = node.Attributes.GetAttributeValue("ComplexPropertyChangeListener");
						compListener = APEnvironment.TryCreateComplexPropertyChangeListener(new Guid(stComponentGuid));

						if (compListener != null)
							compListener.Replace(nPositionOffset,
								nLength, stReplacement, elem as IVisualElemMemberProvider, _metaObject.ObjectGuid, node, node.CRCIdNumber, tnt);
					}
				}
			}

			// iternating through another Typenodes
			int nMax = (int)node.ChildCount;
			for (int i = 0; i < nMax; i++)
			{
				ITypeNode subNode = node.GetChild(i);
				ReplaceInTypeNodes(member, elem, tnt, subNode, nPositionOffset, nLength, stReplacement);
			}
		}

		/// <summary>
		/// searches a type node with a specific id in the tree of the elem
		/// </summary>
		private ITypeNode FindTypeNodeById(IVisualElem elem, short sId)
		{
			// Depth-first search by short id (IdNumber), first in the element's own description
			// tree and then in the trees of its complex inputs; the first match wins.
			foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
			{
				ITypeNode child = FindTypeNodeById(node, sId);
				if (null != child) return child;
			}
			foreach (IComplexInput cinput in elem.InputConfiguration.ComplexInputs)
			{
				foreach (ITypeNode node in cinput.DescriptionTree.TypeNodes)
				{
					ITypeNode child = FindTypeNodeById(node, sId);
					if (null != child) return child;
				}
			}
			return null;
		}

		/// <summary>
		/// searches a type node with a specific id in the tree of the parent
		/// </summary>
		private ITypeNode FindTypeNodeById(ITypeNode tnParent, short sId)
		{
			// search in parent
			Debug.Assert(tnParent != null);
			// A parent is checked before its children, so a matching ancestor is found before any
			// matching descendant.
			if (tnParent.IdNumber == sId) return tnParent;
			foreach (ITypeNode node in tnParent)
			{
				// search in children
				ITypeNode child = FindTypeNodeById(node, sId);
				if (null != child) return child;
			}
			return null;
		}

		/// <summary>
		/// Initializes the new configuration with the position range that VisualSourcePosition
		/// reserves for hotkeys.
		/// </summary>
		private void CreateHotkeysConfiguration()
		{
			_hotKeys = new VisualEditor.Hotkeys.HotkeyConfiguration();
			long hotkeyStart, hotkeyEnd;
			VisualSourcePosition.GetHotkeysRange(out hotkeyStart, out hotkeyEnd);
			_hotKeys.Initialize(hotkeyStart, hotkeyEnd);
		}

		#region Unique element id generation ==============================================
		// Checks whether there are visualization objects with not generated id - in this
		// case generate ids for all elements
		private void CheckIdGeneration()
		{
			// Only top-level elements are checked for id -1. If one is found, every element,
			// nested ones included, is numbered again from 0.
			bool bGenerate = false;
			for (int n = 0; n < _visualElemList.Count; n++)
			{
				IVisualElem6 elem6 = _visualElemList.GetVisualElem(n) as IVisualElem6;
				if (elem6 != null && elem6.Id == -1)
				{
					bGenerate = true;
					break;
				}
			}

			// Numbering runs depth-first in pre-order: a top element A with nested B and C,
			// followed by D, gives A=0, B=1, C=2, D=3. Ids that already exist are overwritten as
			// well.
			if (bGenerate)
			{
				int nElemId = 0;
				for (int n = 0; n < _visualElemList.Count; n++)
				{
					InitElementId(_visualElemList.GetVisualElem(n) as IVisualElem6, ref nElemId);
				}
			}
		}

		// Sets the ID of the specified element und - in case of a framed element - the ids of all nested elements
		private void InitElementId(IVisualElem6 elem, ref int nElemId)
		{
			// Assigns the current counter value, advances the counter, then recurses into the
			// nested elements.
			if (elem != null)
			{
				elem.Id = nElemId++;

				IVisualElem[] nested = ((IVisualElem5)elem).NestedElements;
				if (nested != null)
				{
					foreach (IVisualElem child in nested)
						InitElementId(child as IVisualElem6, ref nElemId);
				}
			}
		}
		#endregion

		/// <summary>
		/// Calculates the next element (not yet used).
		/// </summary>
		private int GetNextFreeElemId()
		{
			// start with next ID after last known element ID
			int nElemId = _nLastElementId - 1; // start a NEXT
			// Tries ids from _nLastElementId upwards and scans the whole element list for each
			// candidate. With ids {0, 1, 3} and _nLastElementId 0 it returns 2 and leaves the
			// counter at 3; the next call starts at 3, finds it taken and returns 4. Ids below the
			// counter are not tried again.
			bool bFreeElemIdFound = false;
			while (!bFreeElemIdFound)
			{
				nElemId++;
				bFreeElemIdFound = true;
				for (int n = 0; n < _visualElemList.Count; n++)
				{
					// Check if nElemId is already used.
					CheckFreeElemId(_visualElemList.GetVisualElem(n) as IVisualElem6, nElemId, ref bFreeElemIdFound);
				}
			}
			_nLastElementId = nElemId + 1;
			return nElemId;
		}

		/// <summary>
		/// Checks if the specified element ID is not used by the visual element (and its nested element if any!)
		/// </summary>
		private void CheckFreeElemId(IVisualElem6 elem, int nElemId, ref bool bFreeElemIdFound)
		{
			// Checks the element itself, its nested elements and, for IVisualElem23, all its
			// sub-elements. This method only ever sets the flag to false, so one hit is enough.
			if (elem != null)
			{
				if (elem.Id == nElemId)
				{
					// elemId already used
					bFreeElemIdFound = false;
					return;
				}

				IVisualElem[] nested = ((IVisualElem5)elem).NestedElements;
				if (nested != null)
				{
					foreach (IVisualElem child in nested)
						CheckFreeElemId(child as IVisualElem6, nElemId, ref bFreeElemIdFound);
				}

				var extendedElement = elem as IVisualElem23;
				if (extendedElement != null)
				{
					foreach (var subElement in extendedElement.GetAllSubElements())
					{
						CheckFreeElemId(subElement as IVisualElem6, nElemId, ref bFreeElemIdFound);
					}
				}
			}
		}

		/// <summary>
		/// The OEM setting VisualObject/NoLanguageModel suppresses generation only when it is
		/// present and true.
		/// </summary>
		private bool PreventLanguageModelByCustomization()
		{
			var oemCustomization = APEnvironment.Engine.OEMCustomization;
			if (oemCustomization.HasValue("VisualObject", "NoLanguageModel") &&
			    oemCustomization.GetBoolValue("VisualObject", "NoLanguageModel"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The deferral helper decides whether this object is deferred; a true answer makes the
		/// caller return without generating.
		/// </summary>
		private bool PreventLanguageModelByContext()
		{
			if (DeferredVisualObjectLanguageModelProvision.Singleton.DeferObjectIfNecessary(this))
				return true;
			return false;
		}

		private bool IsLanguageModelContextInternalMode()
		{
			return VisualModeUtilities.IsVisualizationUsedInInternalMode(MetaObject);
		}

		/// <summary>
		/// Delayed provision applies to visualizations stored in a library project, when the
		/// CompilerVersions.GE_V35_4 check holds.
		/// </summary>
		internal bool UseDelayedLanguageModel()
		{
			return IsFromLibrary() && CompilerVersions.GE_V35_4;
		}

		/// <summary>
		/// Queues the names of referenced visualizations for lazy loading, but only while lazy
		/// loading is active.
		/// </summary>
		private void TriggerVisuLazyLoadIfNecessary()
		{
			if (VisuLibLoadingHeuristically.Singleton.LazyLoadActive)
			{
				VisuLibLoadingHeuristically.Singleton.EnqueueReferences(DeriveReferencedVisusWithoutResolvingToObjects());
			}
		}

		/// <summary>
		/// Collects referenced visualization names without resolving them to objects: frame
		/// contents, input actions of IVisualElem8 elements, and hotkeys whose standard action
		/// references visualizations. Duplicates are kept.
		/// </summary>
		private IEnumerable<string> DeriveReferencedVisusWithoutResolvingToObjects()
		{
			List<string> referencedVisus = new List<string>();
			FlatVisualElementList flatList = new FlatVisualElementList(_visualElemList);
			foreach (IVisualElem elem in flatList.FlatElements)
			{
				if (elem.IsFrame)
				{
					referencedVisus.AddRange(elem.FrameInformation.ContainedVisualizations);
				}
				IVisualElem8 elem8 = elem as IVisualElem8;
				if (elem8 != null)
				{
					foreach (IInputEvent inputEvent in elem8.InputEvents)
					{
						foreach (IInputAction action in inputEvent.Actions)
						{
							IInputActionReferencesVisualizations referencingAction = action as IInputActionReferencesVisualizations;
							if (referencingAction != null)
								referencedVisus.AddRange(referencingAction.ReferencedVisuNames);
						}
					}
				}
			}
			foreach (IHotkeyInput hotkey in _hotKeys.ConfiguredHotkeys)
			{
				IExecuteStandardAction standardAction = hotkey.InputAction as IExecuteStandardAction;
				if (standardAction != null && standardAction.InputAction != null)
				{
					IInputActionReferencesVisualizations referencingAction = standardAction.InputAction as IInputActionReferencesVisualizations;
					if (referencingAction != null)
						referencedVisus.AddRange(referencingAction.ReferencedVisuNames);
				}
			}
			return referencedVisus;
		}

		/// <summary>
		/// Declaration-only variant for internal mode. It sets up the same context as the full
		/// model, but inputs and visu generate only declarations, and there is no visu-light or
		/// login branch and no dialog DUT.
		/// </summary>
		private ILanguageModel GetVisuDeclarationLanguageModel(LanguageModelHelper helper)
		{
			Debug.Assert(helper != null, "helper != null");
			UniqueIdentifierGenerator uig = new UniqueIdentifierGenerator();
			uig.AddDefinedGlobalSignature(_genLmmData.GlobalSignatureNames);
			VisualizationInterfaceInfo interfaceInfo = VisualizationInterfaceInfo.CreateIfNeeded(this, Utilities.IsDialogVisualization(_metaObject), false);
			ILocalCodegenTypesMap localCodegenTypesMap = LocalCodegenTypesMap.Singleton;
			CodeGenContext cgCon = new CodeGenContext(this, interfaceInfo, uig, LibraryIdentifiersFactory.CreateLibraryIdentifiers(_metaObject), localCodegenTypesMap, helper);
			GlobalErrorChecks geChecks = new GlobalErrorChecks(cgCon, helper);
			FunctionBlock inputsFb = null;
			// Login visualizations get no input declarations, and lazy loading is triggered only
			// when the global checks found no errors.
			if (Utilities.DeriveUsageType(MetaObject) != VisualUsageType.Login)
			{
				CodeGenerationInputs inputs = new CodeGenerationInputs(cgCon);
				if (geChecks.NoErrors)
				{
					inputsFb = inputs.GenerateInputDeclaration();
					TriggerVisuLazyLoadIfNecessary();
				}
				CodeGenerationVisu visuCodeGen = new CodeGenerationVisu(cgCon, inputs);
				visuCodeGen.GenerateInputDeclaration(geChecks, inputs.UsedVariables);
			}
			if (inputsFb != null)
			{
				inputsFb.AddToLanguageModel(helper.Builder, helper.LanguageModel, cgCon.OmitUpToDateCheck);
			}
			return cgCon.LMHelp.LanguageModel;
		}

		/// <summary>
		/// Full generation. Visu-light targets, or a request to skip, use a separate generator and
		/// return early. Otherwise non-login visualizations generate inputs and visu code, and
		/// login visualizations generate their own code. The inputs FB is added after the visu code
		/// and before an optional dialog DUT.
		/// </summary>
		private ILanguageModel GetFullLanguageModel(LanguageModelHelper helper)
		{
			Debug.Assert(helper != null, "helper != null");
			UniqueIdentifierGenerator uig = new UniqueIdentifierGenerator();
			uig.AddDefinedGlobalSignature(_genLmmData.GlobalSignatureNames);
			VisualizationInterfaceInfo interfaceInfo = VisualizationInterfaceInfo.CreateIfNeeded(this, Utilities.IsDialogVisualization(_metaObject), false);
			ILocalCodegenTypesMap localCodegenTypesMap = LocalCodegenTypesMap.Singleton;
			CodeGenContext cgCon = new CodeGenContext(this, interfaceInfo, uig, LibraryIdentifiersFactory.CreateLibraryIdentifiers(_metaObject), localCodegenTypesMap, helper);
			GlobalErrorChecks geChecks = new GlobalErrorChecks(cgCon, helper);

			bool bSkipMightCreateFunction = false;
			TargetVisuLight tvLight = TargetVisuLightHelper.GetTargetVisuLight(_metaObject, ref bSkipMightCreateFunction);
			if (bSkipMightCreateFunction || (tvLight != null && tvLight.IsTargetVisuLight()))
			{
				CodeGenerationVisuLight visuLightCodeGen = new CodeGenerationVisuLight(cgCon, geChecks, tvLight, bSkipMightCreateFunction);
				visuLightCodeGen.Generate(geChecks);
				return cgCon.LMHelp.LanguageModel;
			}

			FunctionBlock inputsFb = null;
			if (Utilities.DeriveUsageType(MetaObject) != VisualUsageType.Login)
			{
				CodeGenerationInputs inputs = new CodeGenerationInputs(cgCon);
				if (geChecks.NoErrors)
				{
					inputsFb = inputs.Generate();
					TriggerVisuLazyLoadIfNecessary();
				}
				CodeGenerationVisu visuCodeGen = new CodeGenerationVisu(cgCon, inputs);
				visuCodeGen.Generate(geChecks, inputs.UsedVariables);
			}
			else
			{
				CodeGenerationVisuLogin loginCodeGen = new CodeGenerationVisuLogin(cgCon);
				loginCodeGen.Generate(geChecks);
			}
			if (inputsFb != null)
			{
				inputsFb.AddToLanguageModel(helper.Builder, helper.LanguageModel, cgCon.OmitUpToDateCheck);
			}
			CreateDialogDutIfNecessary(cgCon);
			return cgCon.LMHelp.LanguageModel;
		}

		/// <summary>
		/// True when the interface has variables; when the VisualizationProfileVersions.GE_V35_18
		/// check holds, only the relevant interface variables count.
		/// </summary>
		private bool ContainsDialogParameters(VisualUsageType usage)
		{
			VisualizationInterfaceInfo interfaceInfo = VisualizationInterfaceInfo.CreateIfNeeded(this, Utilities.IsDialogVisualization(usage), false);
			if (interfaceInfo == null)
				return false;
			if (VisualizationProfileVersions.GE_V35_18)
				return interfaceInfo.RelevantInterfaceVariables.Length != 0;
			return interfaceInfo.Variables.Length != 0;
		}

		/// <summary>
		/// Registers this library visu with the lazy-load heuristic and adds a stub FB named after
		/// the object, marked delayed_languagemodel_provision and carrying ObjectVersion as its
		/// up-to-date checksum. Frames and dialogs with parameters also get a stub dialog DUT whose
		/// attribute holds this object's guid.
		/// </summary>
		private ILanguageModel GetDelayedLanguageModel(LanguageModelHelper helper)
		{
			VisuLibLoadingHeuristically.Singleton.NotifyOfLibVisu(this);
			VisualUsageType usageType = Utilities.DeriveUsageType(_metaObject);
			FunctionBlock visuFb = new FunctionBlock(usageType == VisualUsageType.Login ? Common.GetVisuLoginTypename(_metaObject.Name) : Common.GetVisuTypename(_metaObject.Name));
			visuFb.LanguageModelGuid = _metaObject.ObjectGuid;
			visuFb.AddAttribute("delayed_languagemodel_provision");
			visuFb.AddAttribute("uptodate_check_checksum", ObjectVersion.ToString());
			if (CompilerVersions.GE_V35_9)
			{
				visuFb.IgnoreLinkAlways = true;
			}
			visuFb.AddToLanguageModel(helper.Builder, helper.LanguageModel, false);
			if (usageType == VisualUsageType.Frame || usageType == VisualUsageType.Dialog)
			{
				if (ContainsDialogParameters(usageType))
				{
					DUT dialogDut = new DUT(_metaObject.Name + Common.DIALOG_DUT_EXTENSION) { LanguageModelGuid = _genLmmData.DialogDutGuid };
					dialogDut.AddAttribute("delayed_languagemodel_provision", _metaObject.ObjectGuid.ToString());
					dialogDut.AddToLanguageModel(helper.Builder, helper.LanguageModel, true);
				}
			}
			return helper.LanguageModel;
		}

		/// <summary>
		/// Content checksum of the meta object, or the result of an OEM-supplied function, plus the
		/// timestamp offset. For example, checksum 1000 with offset 2 gives 1002, so raising the
		/// offset changes the version without any content change.
		/// </summary>
		internal long ObjectVersion
		{
			get
			{
				long lVersion = 0;
				Func<IMetaObject, long> checksumFunc = null;
				if (APEnvironment.Engine.OEMCustomization.HasValue("Visualization", "ChecksumForOnlinechangeCheckFunc"))
				{
					checksumFunc = APEnvironment.Engine.OEMCustomization.GetValue("Visualization", "ChecksumForOnlinechangeCheckFunc") as Func<IMetaObject, long>;
				}
				if (checksumFunc != null)
				{
					lVersion = checksumFunc(_metaObject);
				}
				else
				{
					lVersion = ChecksumTools.ObjectContentChecksum.CalculateObjectChecksum((IArchivable)_metaObject, APEnvironment.CreateBinaryArchiveWriter(), null);
				}
				lVersion += _iTimestampOffset;
				return lVersion;
			}
		}

		private bool IsFromLibrary()
		{
			string projectId;
			return IsFromLibrary(out projectId);
		}

		/// <summary>
		/// Reports whether the owning project is a library and returns its id; only debug asserts
		/// guard the meta object and the project.
		/// </summary>
		private bool IsFromLibrary(out string projectId)
		{
			Debug.Assert(_metaObject != null, "_metaObject != null");
			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			Debug.Assert(project != null, "project != null");
			projectId = project.Id;
			return project.Library;
		}

		/// <summary>
		/// Frames and dialogs with interface variables get a DUT named after the object plus the
		/// dialog suffix. Where VAR_IN_OUT is passed as a pointer, the pointer variant of the
		/// variables is used and all of them are declared; otherwise VAR_IN_OUT variables are left
		/// out.
		/// </summary>
		private void CreateDialogDutIfNecessary(CodeGenContext context)
		{
			const int VARTYPE_VAR_IN_OUT = 186;

			Debug.Assert(context != null, "context != null");
			VisualUsageType usageType = Utilities.DeriveUsageType(_metaObject);
			if (usageType == VisualUsageType.Frame || usageType == VisualUsageType.Dialog)
			{
				if (context.InterfaceInfo != null)
				{
					// Pointer mode holds when GE_V35_15_10 does, and also when GE_V35_14_40 holds
					// but GE_V35_15 does not.
					bool bVarInOutAsPointer = CompilerVersions.GE_V35_15_10 || (CompilerVersions.GE_V35_14_40 && !CompilerVersions.GE_V35_15);
					VarInfo[] variables = context.InterfaceInfo.Variables;
					if (bVarInOutAsPointer)
					{
						variables = context.InterfaceInfo.VariablesWithVarInOutAsPointer;
					}
					if (variables.Length != 0)
					{
						DUT dialogDut = new DUT(_metaObject.Name + Common.DIALOG_DUT_EXTENSION);
						dialogDut.LanguageModelGuid = _genLmmData.DialogDutGuid;
						foreach (VarInfo varInfo in variables)
						{
							if ((int)varInfo.vartype != VARTYPE_VAR_IN_OUT || bVarInOutAsPointer)
							{
								dialogDut.DeclareVariable(varInfo.Duplicate());
							}
						}
						dialogDut.AddToLanguageModel(context.LMHelp.Builder, context.LMHelp.LanguageModel, context.OmitUpToDateCheck);
					}
				}
			}
		}

		/// <summary>
		/// Text form of the language model: a language-model XML element with an optional
		/// library-id, an application-id and an object-id attribute, around the raw generated text.
		/// Suppression by customization, deferral or internal mode returns an empty string, and the
		/// customization check runs before the meta object is required.
		/// </summary>
		private string DoGetLanguageModel(List<List<string>> codeTables)
		{
			if (PreventLanguageModelByCustomization())
			{
				return string.Empty;
			}

			if (_metaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");

			if (PreventLanguageModelByContext())
			{
				return string.Empty;
			}

			if (IsLanguageModelContextInternalMode())
			{
				return string.Empty;
			}

			StringWriter stringWriter = null;
			XmlTextWriter xmlWriter = null;

			try
			{
				stringWriter = new StringWriter();
				xmlWriter = new XmlTextWriter(stringWriter);

				// create root element
				xmlWriter.WriteStartElement("language-model");

				string projectId;
				if (IsFromLibrary(out projectId))
				{
					xmlWriter.WriteAttributeString("library-id", projectId);
				}

				// create application attribute
				xmlWriter.WriteAttributeString("application-id", ApplicationGuid.ToString());

				// create object id attribute
				xmlWriter.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());

				xmlWriter.WriteRaw(GenerateLanguageModel(codeTables));

				// finish element
				xmlWriter.WriteEndElement();
			}
			finally
			{
				if (xmlWriter != null)
				{
					xmlWriter.Close();
				}

				if (stringWriter != null)
				{
					stringWriter.Close();
				}

			}

			// StringWriter keeps its buffer after Close, so the text is still available here.
			return stringWriter.ToString();
		}

		/// <summary>
		/// Visits this object once and reuses the visitor until GetSearchableTextBlocks resets it.
		/// </summary>
		private CollectSearchableTextBlocksVisitor GetCollectSearchableTextBlocksVisitor()
		{
			if (m_TextBlocksVisitor == null)
			{
				m_TextBlocksVisitor = new CollectSearchableTextBlocksVisitor();
				m_TextBlocksVisitor.visit(this);
			}
			return m_TextBlocksVisitor;
		}

		/// <summary>
		/// Generates the language model for this visualization
		/// </summary>
		/// <returns>String containig the language model or <c>null</c>.</returns>
		private string GenerateLanguageModel(List<List<string>> codeTables)
		{
			// Older textual generation: global checks, then complex-input code (only when there
			// are no errors), then the visu ST code. These are wrapped in an XML fragment with a
			// version comment, the compatibility instantiation, the ST and the inputs, plus a
			// dialog DUT for frames and dialogs with variables. Any exception is logged as a
			// visual error message and rethrown.
			Debug.Assert(_metaObject != null);
			try
			{
				Guid guidApp = this.ApplicationGuid;

				UniqueIdentifierGenerator uig = new UniqueIdentifierGenerator();
				uig.AddDefinedGlobalSignature(this._genLmmData.GlobalSignatureNames);

				VisualizationInterfaceInfo interfaceInfo;
				// When the CompilerVersions.GE_V33_2_0 check fails, the interface is never treated
				// as a dialog interface.
				if (CompilerVersions.GE_V33_2_0)
				{
					interfaceInfo = VisualizationInterfaceInfo.CreateIfNeeded(this, Utilities.IsDialogVisualization(_metaObject), false);
				}
				else
				{
					interfaceInfo = VisualizationInterfaceInfo.CreateIfNeeded(this, false, false);
				}

				ILocalCodegenTypesMap localCodegenTypesMap = LocalCodegenTypesMap.Singleton;
				CodeGenContext cgCon = new CodeGenContext(this, interfaceInfo, uig, LibraryIdentifiersFactory.CreateLibraryIdentifiers(_metaObject), localCodegenTypesMap, null);
				CodeGeneration.Obsolete.GlobalErrorChecks_Textual geChecks = new CodeGeneration.Obsolete.GlobalErrorChecks_Textual(cgCon);
				//Generate language model for complex inputs
				CodeGeneration.Obsolete.STInputsGenerator STInputs = new CodeGeneration.Obsolete.STInputsGenerator(cgCon);

				string stInputs = string.Empty;
				List<string> createdComplexInputInstances = new List<string>();
				if (geChecks.NoErrors)
				{
					stInputs = STInputs.GenerateLanguageModel(createdComplexInputInstances);
				}

				VisualUsageType usageType = Utilities.DeriveUsageType(MetaObject);

				CodeGeneration.Obsolete.STCodeGenerator codegen = new CodeGeneration.Obsolete.STCodeGenerator(this._genLmmData.VisuFbDescription, STInputs.CreatedComplexInputInstances, cgCon, usageType);
				string stST = codegen.Generate(geChecks, createdComplexInputInstances.ToArray(), usageType, codeTables);

				StringWriter stringWriter = new StringWriter();
				XmlWriter xmlret = null;
				try
				{
					xmlret = new XmlTextWriter(stringWriter);

					xmlret.WriteComment(CurrentLanguageModelVersion);
					CompatibilityInstantiation(guidApp, cgCon, usageType, xmlret);
					xmlret.WriteRaw(stST);
					xmlret.WriteRaw(stInputs);
					if ((usageType == VisualUsageType.Frame) || (usageType == VisualUsageType.Dialog))
					{
						if (null != interfaceInfo)
						{
							if (interfaceInfo.Variables.Length > 0)
							{
								TextualLanguageModelUtils.CreateDutForDialog(xmlret, _metaObject.Name, this._genLmmData.DialogDutGuid, interfaceInfo);
							}
						}
					}
				}
				finally
				{
					if (stringWriter != null) stringWriter.Close();
					if (xmlret != null) xmlret.Close();
				}

				return stringWriter.ToString();
			}
			catch (Exception geException)
			{
				string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisucodegenerationError_Internal");
				stMessage = stMessage + "\n" + geException.ToString();
				Common.AddVisualMessage(new VisualMessage(this._metaObject.ObjectGuid, this._metaObject.ProjectHandle, stMessage, Severity.Error));
				throw;
			}
		}

		/// <summary>
		/// Generates the xml for instatiation for code compatibility reasons (only for appattayched VisuFbs)
		/// </summary>
		/// <param name="appGuid">the guid of the application object</param>
		/// <param name="cgCon">code generation context</param>
		/// <param name="usageType">the usage type of this visualization</param>
		/// <param name="xmlret">the xmlreturn-writer (only valid for the whole method call)</param>
		private void CompatibilityInstantiation(Guid appGuid, CodeGenContext cgCon, VisualUsageType usageType, XmlWriter xmlret)
		{
			// Instatiate Calls for code compatibility only for appattayched VisuFbs
			if (CompilerVersions.LT_V34 && (appGuid != Guid.Empty) &&
				(Utilities.IsTopLevelVisualization(this, usageType)))
			{
				// Registration code is only emitted when CompilerVersions.LT_V34 holds, the visu
				// is attached to an application and it is a top-level visualization.
				VisuRegistrationObject visuRegObj = new VisuRegistrationObject(this._metaObject, usageType, appGuid);
				VisuRegistrationCodeGeneration visuRegCodeGen = new VisuRegistrationCodeGeneration(this._genLmmData.VisuRegisterDescription, this._genLmmData.VisuRegisterGVL, visuRegObj, this.MessageGuidPragma, false, cgCon.Identifiers, this._lProfileCompatibilityId);
				xmlret.WriteRaw(visuRegCodeGen.LanguageModelEntry);
			}
		}

		private string ApplicationName
		{
			get
			{
				// Name of the parent application. Throws InvalidOperationException when there is
				// no parent or the parent is not an application, after a debug assertion.
				try
				{
					if (_metaObject.ParentObjectGuid == Guid.Empty)
						throw new InvalidOperationException("Property ApplicationName may only be called if the Objects is a Child of an ApplicationObject");
					IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
					if (!typeof(IApplicationObject).IsAssignableFrom(parent.ObjectType))
						throw new InvalidOperationException("Property ApplicationName may only be called if the Objects is a Child of an ApplicationObject");
					return parent.Name;
				}
				catch (Exception ex)
				{
					ex.ToString();
					System.Diagnostics.Debug.Assert(false, "Should not occur, Code calling this method has to be changed!");
					throw;
				}
			}
		}

		private string CurrentLanguageModelVersion
		{
			get { return LanguageModelVersionHelper.RecentVersionComment; }
		}

		/// <summary>
		/// Boolean flag to mark whether the visualization was saved by V2.3
		/// </summary>
		private bool IsOldProjectStructure
		{
			// True only when the visualization's application has a parent that is not a PLC logic
			// object; false without a meta object, without an application, or for a top-level
			// application.
			get
			{
				if (null == _metaObject)
					return false;
				Guid gAppGuid = this.ApplicationGuid;
				if (gAppGuid == Guid.Empty)
					return false;
				IMetaObjectStub metaStubApp = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, gAppGuid);
				Debug.Assert(metaStubApp != null);
				if (metaStubApp.ParentObjectGuid == Guid.Empty)
					return false; // App is top level
				else
				{
					IMetaObjectStub metaStubApParent = APEnvironment.ObjectMgr.GetMetaObjectStub(metaStubApp.ProjectHandle, metaStubApp.ParentObjectGuid);
					Debug.Assert(metaStubApParent != null);
					if (typeof(IPlcLogicObject).IsAssignableFrom(metaStubApParent.ObjectType))
						return false; // This happens since V4.1: because of SW-Explorer App can no longer be at the root level, but exist in Plclogicobject
					else
						// to be simple: the app is a child of another AppOrVis
						return true;
				}
			}
		}

		#region ILibManVisibility implementation =========================================

		public bool ElementIdsAutomaticallyCorrected
		{
			get { return _bElementIdsAutomaticallyCorrected; }
			set { _bElementIdsAutomaticallyCorrected = value; }
		}

		#endregion

		/// <summary>
		/// Configures the visualization to be compilable by a version >= 3.4 i.e. with language model version 0
		/// </summary>
		private void PrepareForLanguageModelVersion_0()
		{
			// A missing meta object counts as a dialog when the FB description is rebuilt; the
			// version 1 variant below does the same.
			bool bIsDialog = (null == _metaObject) || Utilities.IsDialogVisualization(this._metaObject);
			this._genLmmData.RecreateVisuFbDescription(PELTELOR.ElreVia.VisualObject.MajorLanguageModelVersion.Version_0, bIsDialog);
		}

		/// <summary>
		/// Configures the visualization to be compilable by a version >= 3.5.17.0 i.e. with language model version 1
		/// </summary>
		private void PrepareForLanguageModelVersion_1()
		{
			bool bIsDialog = (null == _metaObject) || Utilities.IsDialogVisualization(this._metaObject);
			this._genLmmData.RecreateVisuFbDescription(PELTELOR.ElreVia.VisualObject.MajorLanguageModelVersion.Version_1, bIsDialog);
		}

		#region IVisualObject9 implementation ==========================================

		/// <summary>
		/// Hidden when the visual property marks the object internal or the signature carries the
		/// hide attribute; needs an assigned meta object.
		/// </summary>
		public bool IsVisible(ISignature signature)
		{
			// hide if internal
			IVisualProperty3 visuProperty = _metaObject.GetProperty(GUID_VISUALPROPERTY) as IVisualProperty3;
			if (visuProperty != null && visuProperty.Internal)
				return false;
			if (signature != null && signature.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE))
				return false;

			return true;
		}

		/// <summary>
		/// Without a meta object, the context is None, with an empty guid and description.
		/// </summary>
		public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription)
		{
			if (MetaObject != null)
			{
				signatureGuid = MetaObject.ObjectGuid;
				stDescription = MetaObject.Name;
				return RefactoringContextType.ObjectProvidingLanguageModel;
			}
			else
			{
				stDescription = string.Empty;
				signatureGuid = Guid.Empty;
				return RefactoringContextType.None;
			}

		}
		#endregion

		#region IGraphicalPreviewProvider -------------------------------------------------
		/// <summary>
		/// Paints a scaled preview through an offline renderer initialized from the meta object.
		/// </summary>
		public void Paint(System.Drawing.Graphics g, System.Drawing.Rectangle rect)
		{
			var renderer = APEnvironment.CreateOfflineVisualizationRenderer();
			renderer.Initialize(this.MetaObject);
			renderer.PaintScaled(g, rect);
		}
		#endregion

		#region frame interface implementation
		public IHierarchicalProperties FrameInterfaceConfiguration
		{
			get { return _frameInterfaceModel; }
		}

		/// <summary>
		/// Replaces any existing frame interface model with a new, empty one.
		/// </summary>
		public void CreateFrameInterfaceConfiguration()
		{
			_frameInterfaceModel = new PELTELOR.ElreVia.VisualObject.HierarchicalProperties.HierarchicalProperties();
		}
		
		#endregion

		#endregion

		#region conversion ================================================================

		/// <summary>
		/// Rewrites the cached language-model string of a VisualObject through the registered
		/// language-model converters.
		/// </summary>
		private class VisualObjectConversionManager
		{
			private VisualObject _vo;

			public VisualObjectConversionManager(VisualObject vo)
			{
				_vo = vo;
			}

			public void Convert()
			{
				ConvertLanguageModel();
			}

			/// <summary>
			/// Every converter whose HaveToConvert accepts the stored version runs in turn. Before
			/// the first one runs, the utility is prepared with a clone of the generated data, so
			/// the object's own data stays unchanged until conversion succeeds. The target version
			/// is the highest VersionAfterConversion of all converters, applied or not.
			/// </summary>
			private void ConvertLanguageModel()
			{
				ConversionUtility conversionUtility = new ConversionUtility(_vo._stGeneratedLanguageModel);
				int nVersionAfterConversion = 0;
				foreach (ILanguageModelConverter converter in APEnvironment.LanguageModelConverters)
				{
					nVersionAfterConversion = Math.Max(converter.VersionAfterConversion, nVersionAfterConversion);
					if (converter.HaveToConvert(conversionUtility.LanguageModelVersion))
					{
						if (!conversionUtility.ReadyForConversion)
						{
							Debug.Assert(_vo._genLmmData != null);
							GeneratedLanguageModelEntriesData lmData = (GeneratedLanguageModelEntriesData)((GenericObject)_vo._genLmmData).Clone();
							conversionUtility.Prepare(lmData);
						}
						converter.ConvertLanguageModel(conversionUtility);
					}
				}
				// Only a completed conversion replaces the cached string and the generated data
				// and posts a conversion message; failures while writing the XML become a
				// ConversionFailedException.
				if (conversionUtility.ConversionDone)
				{
					try
					{
						_vo._stGeneratedLanguageModel = XmlUtils.GetXmlAsString(conversionUtility.WriteXml(nVersionAfterConversion));
						_vo._genLmmData = conversionUtility.LanguageModelEntries;
						string stMessage = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualizationConversionDonePattern"), _vo._genLmmData.VisuFbDescription.FbName);
						APEnvironment.MessageStorage.AddMessage(VisualObjectConversionMessageCategory.Singleton, new VisualObjectConversionDoneMessage(stMessage, APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty));
					}
					catch (Exception ex)
					{
						throw new ConversionFailedException("Problem during generation of languagemodel as xml", ex);
					}
				}
			}

			/// <summary>
			/// This static initializer creates the watcher when the conversion manager type is
			/// initialized.
			/// </summary>
			private static VisualObjectConversionsMessageWatcher s_MessageWatcher = VisualObjectConversionsMessageWatcher.Singleton;

			/// <summary>
			/// Single instance that clears the conversion messages whenever the primary project
			/// switches; the private constructor throws if a second instance is attempted.
			/// </summary>
			private class VisualObjectConversionsMessageWatcher
			{
				private static VisualObjectConversionsMessageWatcher s_instance;

				private VisualObjectConversionsMessageWatcher()
				{
					if (s_instance != null)
						throw new InvalidOperationException("Only one instance of VisualObjectConversionsMessageWatcher allowed");
					APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
				}

				private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
				{
					APEnvironment.MessageStorage.ClearMessages(VisualObjectConversionMessageCategory.Singleton);
				}

				internal static VisualObjectConversionsMessageWatcher Singleton
				{
					get
					{
						if (s_instance == null)
							s_instance = new VisualObjectConversionsMessageWatcher();
						return s_instance;
					}
				}
			}
		}

		#endregion
	}
}
