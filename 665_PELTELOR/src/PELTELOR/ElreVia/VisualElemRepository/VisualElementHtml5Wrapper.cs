/*
 * Builds a visualization element signature for an HTML5 control by generating IEC structured-text
 * declarations as strings and parsing them into ISignature objects. The constructor first records
 * the generic-input setting, then parses the helper types the element refers to and stores them by
 * name for FindSignature. Next it turns a fixed "$Key {value}" comment string into an attribute
 * dictionary, adds a category, and generates the element's FUNCTION_BLOCK, whose parsed result
 * becomes SignElement. Finally it composes the element id and stamps the image-pool GUID onto that
 * signature. Valid reports whether that last parse produced a signature.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	internal class VisualElementHTML5Wrapper : VisualElementSignatureWrapper, ISignatureProvider, IElementIdProvider

	{
		/// <summary>
		/// Set once in the constructor as Company|VersionString|Name of the control data model.
		/// </summary>
		private readonly string _stElementId = null;

		/// <summary>
		/// Text list prefix for the NameTextId and DescriptionTextId attributes written into the
		/// element function block.
		/// </summary>
		public const string TEXTLIST_NAME_FOR_CONTROL_TEXTS = "ControlTexts";
		public const string IMAGEPOOL_NAME_FOR_ELEMENT_IMAGES = "ElementImages";
		private string _stLibDisplayName;
		private readonly bool _bGenericInput;
		private readonly Html5ControlDataModel _html5ControlDataModel;

		/// <summary>
		/// Helper type signatures keyed by their declared type name; Dictionary.Add would throw if
		/// one name were registered twice.
		/// </summary>
		readonly Dictionary<string, ISignature> _signatures = new Dictionary<string, ISignature>();

		/// <summary>
		/// Empty unless generic input is enabled, in which case it is replaced with Toggle and Tap.
		/// </summary>
		private List<string> _availableInputs = new List<string>();


		public VisualElementHTML5Wrapper(Html5ControlDataModel html5ControlDataModel, string elementPath, Guid gdImagePool)
		{
			if (string.IsNullOrEmpty(elementPath))
				throw new ArgumentNullException("elementPath");

			_bGenericInput = html5ControlDataModel.GenericInput;
			_html5ControlDataModel = html5ControlDataModel;
			// This has to run before CreateElementFB, because the generated ComplexInputs
			// attribute is joined from AvailableInputs; it in turn relies on _bGenericInput having
			// been assigned on the line above.
			InitializeGenericInput();

			// Each of these parses its own text into a separate signature and registers it in
			// _signatures; the element FB written later declares members of these types.
			AddVisuStructPoint();
			AddVisuStructRectangle();
			AddVisuFbMoveAbsolute();
			AddVisuFbAnalyzeStateVars();

			// After parsing, NativeElement maps to null and therefore becomes a valueless
			// attribute, while Name, ImageId, ElementType, Type and SortFlag carry the braced
			// values.
			string stAllComments = "$NativeElement" + " " +
									"$Name {" + html5ControlDataModel.Name + "}" + " " +
									"$ImageId {ElementImages.ElementImage}" + " " +
									"$ElementType {Rectangle}" + " " +
									"$Type {ElementWrapper}" + " " +
									"$SortFlag {400}";
			Dictionary<string, string> dict = GetAttributesFromComment(stAllComments);
			// Category is not part of the comment string; a blank selection falls back to "Special
			// Controls".
			dict["Category"] = !string.IsNullOrWhiteSpace(html5ControlDataModel.Category.SelectedItem)
								   ? html5ControlDataModel.Category.SelectedItem
								   : "Special Controls";

			CreateElementFB(dict);

			// For Company "A", VersionString "B" and Name "Gauge" the id is "A|B|Gauge".
			_stElementId = html5ControlDataModel.Company + "|" + html5ControlDataModel.VersionString + "|" + html5ControlDataModel.Name;

			((ISignatureWithObjectGuid)SignElement).ObjectGuid = gdImagePool;
		}

		private void InitializeGenericInput()
		{
			if (UseGenericInput)
			{ AvailableInputs = new List<string> { "Toggle", "Tap" }; }
		}

        public string LibDisplayName
		{
			get
			{
				// Nothing else in this class assigns the field, so the first read stores the fixed
				// display string and every later read returns it.
				if (string.IsNullOrEmpty(_stLibDisplayName))
				{
                    _stLibDisplayName =
                        "VisuElems, 3.5.13.0 (System)";
				}
				return _stLibDisplayName;
			}
		}

		public string ElementId
		{
			get { return _stElementId; }
		}

		public ISignature SignElement { get { return _signElement; } }

		void AddVisuStructRectangle()
		{
			StringBuilder sb = new StringBuilder(1000);
			sb.Append(@"
            { attribute 'StaticElementPosition'}
            { attribute 'conditionalshow' := 'visu_elemdev'}
            TYPE VisuStructRectangle : STRUCT

            { attribute 'DisplayTextId' := 'TL_ElementProperties.XCoordinate'}
            { attribute 'DescriptionUseFromParent'}
            iX: INT;
            { attribute 'DisplayTextId' := 'TL_ElementProperties.YCoordinate'}
            { attribute 'DescriptionUseFromParent'}
            iY: INT;
            // the element orientation can also change
            { attribute 'ComplexPropertyChangeListener' := 'AEF0ADFC-5918-4a69-9DED-D5857F5CF29C'}
            { attribute 'StaticElementWidth'}
            { attribute 'DisplayTextId' := 'TL_ElementProperties.Width'}
            { attribute 'DescriptionUseFromParent'}
            iWidth: INT;
            { attribute 'ComplexPropertyChangeListener' := 'AEF0ADFC-5918-4a69-9DED-D5857F5CF29C'}
            { attribute 'StaticElementHeight'}
            { attribute 'DisplayTextId' := 'TL_ElementProperties.Height'}
            { attribute 'DescriptionUseFromParent'}
            iHeight: INT;
            { attribute 'Visible' := 'False'}
            { attribute 'StaticElementAngle'}
            { attribute 'DisplayTextId' := 'TL_ElementProperties.Angle'}
            { attribute 'DescriptionUseFromParent'}
            m_iAngle: INT;
            END_STRUCT
            END_TYPE");

			string stText = sb.ToString();

			// The struct is registered under the same name it declares, so
			// FindSignature("VisuStructRectangle") returns it.
			ISignature signElement = ParseSignature(stText);
			_signatures.Add("VisuStructRectangle", signElement);
		}

		void AddVisuStructPoint()
		{
			StringBuilder sb = new StringBuilder(1000);
			sb.Append(@"
{attribute 'ieccodeconversion_generate_checksum'}
{attribute 'ieccodeconversion_createfactorymethod'}
{attribute 'ieccodeconversion_createarrayfactorymethod'}
{attribute 'ieccodeconversion_creategenericsetter'}
{attribute 'ieccodeconversion_implementexistinginterface' := 'PELTELOR.ElreVia.VisuGenerated.IVisuStructPoint'}
{attribute 'm4export_hide'}
// Structure can be used also from end users (Polygon dynamic array)
TYPE VisuStructPoint :
STRUCT
	{attribute 'DisplayTextId' := 'TL_ElementProperties.XCoordinate'}
	{attribute 'DescriptionUseFromParent'}
	{attribute 'PossibleRealCoordinates' := 'rX'}
	iX : INT;
	{attribute 'DisplayTextId' := 'TL_ElementProperties.YCoordinate'}
	{attribute 'DescriptionUseFromParent'}
	{attribute 'PossibleRealCoordinates' := 'rY'}
	iY : INT;
END_STRUCT
END_TYPE");

			string stText = sb.ToString();

			ISignature signElement = ParseSignature(stText);
			_signatures.Add("VisuStructPoint", signElement);
		}

		void AddVisuFbMoveAbsolute()
		{
			StringBuilder sb = new StringBuilder(1000);
			sb.Append(@"
{attribute 'Animation'}
{attribute 'ieccodeconversion_generate_checksum'}
{attribute 'conditionalshow' := 'visu_elemdev'}
{attribute 'tapawarenessderivation' := 'VisuFbMoveAbsoluteTapAware'}
{attribute 'RealCoordinatesPaintFb':= 'VisuFbMoveAbsoluteF'}
{attribute 'RealCoordinatesTapAwareFb':= 'VisuFbMoveAbsoluteTapAwareF'}
FUNCTION_BLOCK VisuFbMoveAbsolute
VAR_INPUT
	{attribute 'Visible' := 'False'}
	{attribute 'DescriptionUseFromParent'}
	Data : VisuStructMoveAbsoluteData;
END_VAR
VAR_IN_OUT
END_VAR
VAR
END_VAR");

			// The function block has only the Data input; the struct type it uses is declared and
			// parsed separately below and itself refers to VisuStructPoint.
			string stText = sb.ToString();

			ISignature signElement = ParseSignature(stText);
			_signatures.Add("VisuFbMoveAbsolute", signElement);

			StringBuilder sb2 = new StringBuilder(1000);
			sb2.Append(@"
{attribute 'conditionalshow' := 'visu_elemdev'}
{attribute 'ieccodeconversion_generate_checksum'}
TYPE VisuStructMoveAbsoluteData :
STRUCT
	{attribute 'DisplayTextId' := 'TL_ElementProperties.Movement'}
	{attribute 'DescriptionTextId' := 'TL_ElementProperties.Desc_MoveAbsoluteBy'}	
	MoveBy :			 	VisuStructPoint;							(* set as Variable *)
	{attribute 'DisplayTextId' := 'TL_ElementProperties.Rotation'}
	{attribute 'DescriptionTextId' := 'TL_ElementProperties.Desc_RotateBy'}
	{attribute 'PossibleRealCoordinates' := 'rRotateBy'}
	RotateBy : 				INT				:= 0;						(* set as Variable *)
	{attribute 'DisplayTextId' := 'TL_ElementProperties.Scaling'}
	{attribute 'DescriptionTextId' := 'TL_ElementProperties.Desc_ScaleBy'}
	{attribute 'PossibleRealCoordinates' := 'rScaleBy'}
	ScaleBy : 				INT					:= VISU_SCALEBASE;		(* set as Variable *)
	{attribute 'DisplayTextId' := 'TL_ElementProperties.InteriorRotation'}
	{attribute 'DescriptionTextId' := 'TL_ElementProperties.Desc_RotateInteriorBy'}
	{attribute 'PossibleRealCoordinates' := 'rRotateInteriorBy'}
	RotateInteriorBy : 		INT				:= 0;						(* set as Variable *)
END_STRUCT
END_TYPE");
			string stText2 = sb2.ToString();
			ISignature signElement2 = ParseSignature(stText2);
			_signatures.Add("VisuStructMoveAbsoluteData", signElement2);
		}

		void AddVisuFbAnalyzeStateVars()
		{
			StringBuilder sb = new StringBuilder(1000);
			sb.Append(@"
{attribute 'Animation'}
{attribute 'ieccodeconversion_generate_checksum'}
{attribute 'conditionalshow' := 'visu_elemdev'}
{attribute 'tapawarenessderivation' := 'VisuFbAnalyzeStateVarsTapAware'}
FUNCTION_BLOCK VisuFbAnalyzeStateVars
VAR_INPUT
	{attribute 'Visible' := 'False'}
	State :					VisuStructElementState;						(* set as Variable *)
	{attribute 'Visible' := 'False'}
	{attribute 'FlagVariable'}
	wStateVarsValid :		WORD;										(* set according to used Variables *)
END_VAR
VAR_IN_OUT
	_EffectiveState :		VisuStructElementState;						(* evtl. as Parameter to Method Execute *)
END_VAR
VAR
END_VAR");

			// The two BOOL members of the state struct below carry FlagValue bits 16#0001 and
			// 16#0002 next to this block's FlagVariable-marked WORD.
			string stText = sb.ToString();

			ISignature signElement = ParseSignature(stText);
			_signatures.Add("VisuFbAnalyzeStateVars", signElement);

			StringBuilder sb2 = new StringBuilder(1000);
			sb2.Append(@"
{attribute 'conditionalshow' := 'visu_elemdev'}
{attribute 'ieccodeconversion_generate_checksum'}
TYPE VisuStructElementState :
STRUCT
	{attribute 'DisplayTextId' := 'TL_ElementProperties.Invisible'}
	{attribute 'FlagValue' := '16#0001'}
	{attribute 'DescriptionTextId' := 'TL_ElementProperties.Desc_StateInvisible'}
	bInvisible :			BOOL		:= FALSE;
	{attribute 'DisplayTextId' := 'TL_ElementProperties.InputsDeactivated'}
	{attribute 'FlagValue' := '16#0002'}
	{attribute 'DescriptionTextId' := 'TL_ElementProperties.Desc_StateInputDeactivated'}
	bInputDeactivated :		BOOL		:= FALSE;
END_STRUCT
END_TYPE");
			string stText2 = sb2.ToString();
			ISignature signElement2 = ParseSignature(stText2);
			_signatures.Add("VisuStructElementState", signElement2);
		}

		private string GetDescriptionTextId()
		{
			var hierarchicalProperties = _html5ControlDataModel.HierarchicalProperties;
			// Only the first hierarchical description node is used; a null property tree or no
			// such node gives an empty id.
			var entry = hierarchicalProperties?.Entries.OfType<IHierarchicalDescriptionNode>().FirstOrDefault();

			if (string.IsNullOrWhiteSpace(entry?.DataEntry.DescriptionId)) return string.Empty;
				
			return entry.DataEntry.DescriptionId;
		}

		// this function creates the fb definition
		private void CreateElementFB(Dictionary<string, string> attributes)
		{
			StringBuilder sb = new StringBuilder(10000);
			string stElementType = string.Empty;
			string sControlName = string.Empty;
			bool bAttributes = false;
			bool bAddAbsoluteMovement = false;
			foreach (string key in attributes.Keys)
			{
				if (key.Equals("Name", StringComparison.OrdinalIgnoreCase))
					sControlName = attributes[key];
				else if (key.Equals("ElementType", StringComparison.OrdinalIgnoreCase))
					stElementType = attributes[key];
					
				// Both flags become true as soon as the dictionary has any key, which decides
				// whether the movement and state-variable members are emitted later.
				bAttributes = true;
				bAddAbsoluteMovement = true;
				
				if (attributes[key] != null) //attribut has value
					sb.AppendFormat("{{attribute '{0}' := '{1}'}}\r\n", key, attributes[key]);
				else  //just an attribute without any value
					sb.AppendFormat("{{attribute '{0}'}}\r\n", key);
			}

			string sControlDescription = GetDescriptionTextId();
			
			// With Name "Gauge" this writes NameTextId := 'ControlTexts.Gauge'; an empty
			// description id leaves DescriptionTextId as 'ControlTexts.' with nothing after the
			// dot.
			sb.AppendFormat("{{attribute '{0}' := '{1}.{2}'}}\r\n", "NameTextId",		  TEXTLIST_NAME_FOR_CONTROL_TEXTS, sControlName);
			sb.AppendFormat("{{attribute '{0}' := '{1}.{2}'}}\r\n", "DescriptionTextId",  TEXTLIST_NAME_FOR_CONTROL_TEXTS, sControlDescription);

			sb.AppendFormat("FUNCTION_BLOCK {0}\r\nVAR_INPUT\r\n", _html5ControlDataModel.Name);
			// Only the Rectangle element type gets position, center, animation and input members;
			// the constructor's comment string always sets ElementType to Rectangle, so this
			// branch is taken there.
			if (!string.IsNullOrEmpty(stElementType) && stElementType.Equals("Rectangle", StringComparison.OrdinalIgnoreCase))
			{
				sb.Append("{attribute 'Category' := 'Simple|Standard'}\r\n");
			    sb.Append("{attribute 'VisuBlobInit' := '0'}\r\n");
                sb.Append("{attribute 'DisplayTextId' := 'TL_ElementProperties.Position'}\r\n");
				sb.Append("{attribute 'DescriptionTextId' := 'TL_ElementProperties.Desc_StaticRectElemPos'}\r\n");
				sb.Append("{attribute 'AddChildByAttribute' := 'StaticElementAngle'}\r\n");
				sb.Append("m_StaticPosition: VisuStructRectangle;\r\n");

				sb.Append("{ attribute 'AnimationData'}\r\n");
				sb.Append("{ attribute 'Category' := 'Animation'}\r\n");
				sb.Append("{ attribute 'DisplayTextId' := 'TL_ElementProperties.Center'}\r\n");
				sb.Append("{ attribute 'DescriptionTextId' := 'TL_ElementProperties.Desc_StaticCenter'}\r\n");
				sb.Append("m_StaticCenter: VisuStructPoint;\r\n");

				// The members are emitted in a fixed order: position, center, absolute movement,
				// state variables, then the generic input handler.
				CreateElementFBAddAbsoluteMovement(sb, bAddAbsoluteMovement);

                CreateElementFBAddStateVars(sb, bAttributes);

				CreateElementFbUseGenericInput(sb);
			}

			sb.Append("END_VAR\r\n");

			// This parse sets the signature that SignElement and Valid expose.
			_signElement = ParseSignature(sb.ToString());
		}

		private void CreateElementFbUseGenericInput(StringBuilder sb)
		{
		    if (UseGenericInput)
		    {
                // With generic input enabled this yields "Toggle, Tap" for the ComplexInputs
                // attribute.
                string sInputs = string.Join(", ", AvailableInputs);
		        sb.Append("{attribute 'Visible' := 'False'}\r\n");
		        sb.Append("{attribute 'DirectlyAssignable'}\r\n");
		        sb.Append("{attribute 'Input'}\r\n");
                sb.Append("{attribute 'ComplexInputs' := '"+ sInputs + "'}\r\n");
                sb.Append("m_pInputHandler : POINTER TO VisuFbInputBase2;\r\n");
		    }
		}
		private static void CreateElementFBAddStateVars(StringBuilder sb, bool bAddStateVars)
		{
			if (bAddStateVars)
			{
				sb.Append("{ attribute 'Category' := 'Standard'}\r\n");
				sb.Append("{ attribute 'Animation'}\r\n");
				sb.Append("{ attribute 'DisplayTextId' := 'TL_ElementProperties.StateVariables'}\r\n");
				sb.Append("{ attribute 'DescriptionTextId' := 'TL_ElementProperties.Desc_StateVariables'}\r\n");
				sb.Append("m_pStateVariables: POINTER TO VisuFbAnalyzeStateVars;\r\n");
			}
		}

		private static void CreateElementFBAddAbsoluteMovement(StringBuilder sb, bool bAddAbsoluteMovement)
		{
			if (bAddAbsoluteMovement)
			{
				sb.Append("{ attribute 'Category' := 'Animation|Standard'}\r\n");
				sb.Append("{ attribute 'Animation'}\r\n");
				sb.Append("{ attribute 'EditorType' := 'VariableWithConversion'}\r\n");
				sb.Append("{ attribute 'DisplayTextId' := 'TL_ElementProperties.AbsoluteMovement'}\r\n");
				sb.Append("{ attribute 'DescriptionTextId' := 'TL_ElementProperties.Desc_MoveAbsolute'}\r\n");
				sb.Append("m_pAbsoluteAnimation: POINTER TO VisuFbMoveAbsolute;\r\n");
			}
		}

		private Dictionary<string, string> GetAttributesFromComment(string stAllComments)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			if (string.IsNullOrEmpty(stAllComments))
				return attributes;
			// Repeated spaces are collapsed first so that splitting on single spaces produces no
			// empty tokens between words.
			while (stAllComments.Contains("  "))
				stAllComments = stAllComments.Replace("  ", " ");
			string[] split = stAllComments.Split(' ');
			for (int i = 0; i < split.Length; i++)
			{
				// Tokens not starting with "$" are skipped; they are taken only as the value token
				// following a key.
				if (split[i].StartsWith("$") == false)
					continue;
				string stAttribute = split[i].Substring(1);
				if (split.Length > i + 1 && split[i + 1].StartsWith("{"))
				{
					// Drops the first and last character, so "{Gauge}" gives "Gauge"; a value
					// therefore has to be one space-free token in braces.
					string stValue = split[i + 1].Substring(1, split[i + 1].Length - 2);
					// Dictionary.Add throws if the same "$" key appears twice in the string.
					attributes.Add(stAttribute, stValue);
				}
				else
					attributes.Add(stAttribute, null); // this is for attributes with no value
			}
			return attributes;
		}

		/// <summary>
		/// This function creates a new signature by itfText.
		/// </summary>
		/// <param name="itfText">The itf text.</param>
		/// <returns></returns>
		internal ISignature ParseSignature(string itfText)
		{
			// The scanner is created from the raw declaration text and the parser is cast with
			// "as"; the Debug.Assert is compiled only into debug builds, so elsewhere a parser
			// that is not IParser3 reaches ParseInterface as null.
			IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(APEnvironment.LanguageModelMgr.CreateScanner(itfText, true, false, true, false)) as IParser3;
			Debug.Assert(parser != null, "parser3 != null");
			return parser.ParseInterface();
		}

		public ISignature FindSignature(string name)
		{
			// Only the six helper type names registered in the constructor are found; any other
			// name returns null.
			if (_signatures.ContainsKey(name))
				return _signatures[name];
			return null;
		}

		public override bool Valid
		{
			// False when the element function block parse returned null.
			get { return (_signElement != null); }
		}

		public bool UseGenericInput
		{
            get { return _bGenericInput; }
		}

		public List<string> AvailableInputs
		{
			get { return _availableInputs;}
			private set { _availableInputs = value; }
		}
    }
}
