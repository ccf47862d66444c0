using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VarDeclObject;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model
{
	/// <summary>
	/// Represents a parameter template that contains extended information.
	/// </summary>
	internal class LanrovelParamTemplateExt
	{
		#region const for pragma values
		/// <summary>
		/// Pragma item - variable
		/// </summary>
		private const string ITEM_NAME_Variable = "VAR";
		/// <summary>
		/// Pragma item - index offset
		/// </summary>
		private const string ITEM_NAME_IndexOffset = "INDEX-OFFSET";
		/// <summary>
		/// Pragma item - subindex
		/// </summary>
		private const string ITEM_NAME_Subindex = "SUBINDEX";
		/// <summary>
		/// Pragma item - default
		/// </summary>
		private const string ITEM_NAME_Default = "VALUE";
		/// <summary>
		/// Pragma item - displayname
		/// </summary>
		private const string ITEM_NAME_DisplayName = "DISPLAYNAME";
		/// <summary>
		/// Pragma item - displayname german
		/// </summary>
		private const string ITEM_NAME_DisplayName_DE = "DISPLAYNAME_DE";
		/// <summary>
		/// Pragma item - type
		/// </summary>
		private const string ITEM_NAME_Type = "TYPE";
		/// <summary>
		/// Pragma item - unit
		/// </summary>
		private const string ITEM_NAME_Unit = "UNIT";
		/// <summary>
		/// Pragma item - unit german
		/// </summary>
		private const string ITEM_NAME_Unit_DE = "UNIT_DE";
		/// <summary>
		/// Pragma item - unitfactor
		/// </summary>
		private const string ITEM_NAME_UnitFactor = "UNITFACTOR";
		/// <summary>
		/// Pragma item - min
		/// </summary>
		private const string ITEM_NAME_Min = "MIN";
		/// <summary>
		/// Pragma item - max
		/// </summary>
		private const string ITEM_NAME_Max = "MAX";
		/// <summary>
		/// Pragma item - bitcoding
		/// </summary>
		private const string ITEM_NAME_BitCoding = "BITCODING";
		/// <summary>
		/// Pragma item - bitcoding german
		/// </summary>
		private const string ITEM_NAME_BitCoding_DE = "BITCODING_DE";
		/// <summary>
		/// Pragma item - access
		/// </summary>
		private const string ITEM_NAME_Access = "ACCESS";
		/// <summary>
		/// Pragma item - enuminfo
		/// </summary>
		private const string ITEM_NAME_EnumInfo = "ENUMINFO";
		/// <summary>
		/// Pragma item - enuminfo german
		/// </summary>
		private const string ITEM_NAME_EnumInfo_DE = "ENUMINFO_DE";
		/// <summary>
		/// Pragma item - attributes
		/// </summary>
		private const string ITEM_NAME_Attributes = "ATTRIBUTES";
		/// <summary>
		/// Pragma item - csource
		/// </summary>
		private const string ITEM_NAME_CSource = "CSOURCE";
		/// <summary>
		/// Pragma item - userclass
		/// </summary>
		private const string ITEM_NAME_UserClass = "USERCLASS";
		/// <summary>
		/// Pragma item - description
		/// </summary>
		private const string ITEM_NAME_Description = "DESCRIPTION";
		/// <summary>
		/// Pragma item - category
		/// </summary>
		private const string ITEM_NAME_Category = "CATEGORY";
		/// <summary>
		/// Pragma item - scale routine
		/// </summary>
		private const string ITEM_NAME_Scaleroutine = "SCALEROUTINE";
		/// <summary>
		/// Pragma item - menu item -> if the value is not equal -1 then this variable only occurs in the parameter list if it contained by the DT property list of the device 
		/// </summary>
		private const string ITEM_NAME_MenuItem = "MENUITEM";


		private const string ITEM_NAME_Variable_2 = "Var";
		private const string ITEM_NAME_IndexOffset_2 = "Index-Offset";
		private const string ITEM_NAME_Subindex_2 = "SubIndex";
		private const string ITEM_NAME_Default_2 = "Value";
		private const string ITEM_NAME_DisplayName_2 = "DisplayName";
		private const string ITEM_NAME_DisplayName_DE_2 = "DisplayName_DE";
		private const string ITEM_NAME_Type_2 = "Type";
		private const string ITEM_NAME_Unit_2 = "Unit";
		private const string ITEM_NAME_Unit_DE_2 = "Unit_DE";
		private const string ITEM_NAME_UnitFactor_2 = "UnitFactor";
		private const string ITEM_NAME_Min_2 = "Min";
		private const string ITEM_NAME_Max_2 = "Max";
		private const string ITEM_NAME_BitCoding_2 = "BitCoding";
		private const string ITEM_NAME_BitCoding_DE_2 = "BitCoding_DE";
		private const string ITEM_NAME_Access_2 = "Access";
		private const string ITEM_NAME_EnumInfo_2 = "EnumInfo";
		private const string ITEM_NAME_EnumInfo_DE_2 = "EnumInfo_DE";
		private const string ITEM_NAME_Attributes_2 = "Attributes";
		private const string ITEM_NAME_UserClass_2 = "UserClass";
		private const string ITEM_NAME_Description_2 = "Description";
		private const string ITEM_NAME_Category_2 = "Category";
		private const string ITEM_NAME_MenuItem_2 = "MenuItem";

		#endregion
		#region private fields
		/// <summary>
		/// the attributename in the declaration, used to insert a new pragma value and update a pragma value
		/// </summary>
		private string pragmaAttribute = null;
		private string orgName;
		#endregion
		#region public properties

		/// <summary>
		/// The attribute number: LanrovelParamTemplateExt_NUMBER
		/// </summary>
		public int ParamTemplateNumber { get; set; }

		public string VariableName { get; set; }

		public string IndexOffset { get; set; }

		public string SubIndex { get; set; }

		public string DefaultValue { get; set; }

		public string DisplayName { get; set; }

		public string DisplayName_DE { get; set; }

		public string Unit { get; set; }

		public string Unit_DE { get; set; }

		public string UnitFactor { get; set; }

		public string EnumInfo { get; set; }

		public string EnumInfo_DE { get; set; }

		public string BitCoded { get; set; }

		public string BitCoded_DE { get; set; }

		public string UserClass { get; set; }
		
		public string Access { get; set; }
		
		public string MenuItem { get; set; }
		
		public string MaxLimit { get; set; }

		public string MinLimit { get; set; }

		public string Description { get; set; }

		public string Category { get; set; }
		
		public string Attributes { get; set; }

		/// <summary>
		/// The variable type as declared in the DUT
		/// if the type is not of scalar type(e.g. Array, ...) e.g. SINT, REAL, BOOL
		/// </summary>
		public TypeClass OriginalType { get; set; }

		public Guid ObjectGuid { get; private set; } = Guid.Empty;

		public Guid ApplGuid { get; set; } = Guid.Empty;

		#endregion
		#region ctor/dtor

		public LanrovelParamTemplateExt(Guid applGuid)
		{
			IndexOffset = "0";
			SubIndex = "1";
			DefaultValue = "0";
			Access = "rw";
			DisplayName = "Unknown";
			MenuItem = "-1";
			this.ParamTemplateNumber = -1;
			OriginalType = TypeClass.UNKNWON;
			ApplGuid = applGuid;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LanrovelParamTemplateExt"/> class.
		/// </summary>
		/// <param name="variableName">The variable name.</param>
		/// <param name="indexOffset">The index offset.</param>
		/// <param name="subIndex">The sub-index.</param>
		/// <param name="displayName">The display name.</param>
		/// <param name="attributes">The attributes.</param>
		public LanrovelParamTemplateExt(string variableName, string indexOffset, string subIndex, string displayName, string attributes)
		{
			VariableName = variableName;
			IndexOffset = indexOffset;
			SubIndex = subIndex;
			DisplayName = displayName;
			Attributes = attributes;
		}

		#endregion
		#region event DataTypeUnknown

		public static event EventHandler UnknownDataType;
		protected static void OnknownDataType(LanrovelParamTemplateExt paramTemplateExt, EventArgs e)
		{
			if (UnknownDataType != null)
			{
				UnknownDataType(paramTemplateExt, e);
			}
		}
		#endregion
		#region static methods

		/// <summary>
		/// Get all parameter templates of the given DUT or POU
		/// </summary>
		/// <param name="devDescCustomItemsPlc"></param>
		/// <param name="langModelUtil"></param>
		/// <param name="preCompileContext"></param>
		/// <param name="allPreCompileContexts"></param>
		/// <param name="list"></param>
		/// <param name="guidApp"></param>
		/// <param name="guidDutPou"></param>
		/// <param name="dutPouName"></param>
		/// <param name="includeBaseType"></param>
		public static void GetLanrovelParamTemplates(DevDescCustomItemsPlc devDescCustomItemsPlc, ILanguageModelUtilities2 langModelUtil, IPreCompileContext preCompileContext, IPreCompileContext[] allPreCompileContexts,
			List<LanrovelParamTemplateExt> list, Guid guidApp, Guid guidDutPou, string dutPouName,
			bool includeBaseType)
		{
			if (list == null)
				return;
			ISignature dutPou = preCompileContext?.GetSignature(guidDutPou);
			if (dutPou == null)
				return;
			// Only signatures marked with the LanrovelParamExist attribute are searched for
			// templates.
			if (dutPou.GetAttributeValue("LanrovelParamExist") == null)
				return;
			foreach (string attr in dutPou.Attributes)
			{
				if (attr.IndexOf("LanrovelParamTemplateExt_", StringComparison.Ordinal) != -1)
				{
					LanrovelParamTemplateExt obj = GetLanrovelParamTemplate(devDescCustomItemsPlc, langModelUtil, preCompileContext, allPreCompileContexts, guidApp, guidDutPou, dutPouName, dutPou, attr, dutPou?.GetAttributeValue(attr));
					if (obj != null)
					{
						list.Add(obj);
					}
				}
			}
			if (includeBaseType)
			{
				// Base types are followed recursively, and their templates are added to the same
				// list. A cycle in the base types would not end here.
				if (((ISignature2)dutPou).BaseExpression != null)
				{
					IMetaObject baseMo = Helper.FindObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, preCompileContext.ApplicationGuid, typeof(PELTELOR.ElreVia.POUObject.IPOUObject), ((ISignature2)dutPou).BaseExpression.ToString());
					if (baseMo != null)
						GetLanrovelParamTemplates(devDescCustomItemsPlc, langModelUtil, preCompileContext, allPreCompileContexts, list, guidApp, baseMo.ObjectGuid, baseMo.Name, includeBaseType);
				}
			}
		}

		public static LanrovelParamTemplateExt GetLanrovelParamTemplate(DevDescCustomItemsPlc devDescCustomItemsPlc, ILanguageModelUtilities2 langModelUtil, IPreCompileContext preCompileContext, IPreCompileContext[] allPreCompileContexts, Guid guidApp, Guid guidDutPou, string dutPouName, ISignature sigDutPou, string attr, string attrValue)
		{
			// A null attribute name gets through this check and then fails in Parse.
			if (attr != null && attr.IndexOf("LanrovelParamTemplateExt_", StringComparison.Ordinal) == -1)
			{
				return null;
			}
			if (sigDutPou == null)
			{
				return null;
			}
			LanrovelParamTemplateExt obj = new LanrovelParamTemplateExt(preCompileContext.ApplicationGuid);
			if (!obj.Parse(sigDutPou, attr, attrValue, devDescCustomItemsPlc))
				return null;

			TypeClass eType = GetDataTypeFromVariable(langModelUtil, preCompileContext, allPreCompileContexts, guidApp, guidDutPou, dutPouName, obj.VariableName);
			if (eType != TypeClass.UNKNWON)
			{
				obj.OriginalType = eType;
			}
			else
			{
				// The template is still returned when its type is unknown. Subscribers of
				// UnknownDataType are told about it.
				OnknownDataType(obj, new EventArgs());
			}
			return obj;
		}

		public static TypeClass GetDataTypeFromVariable(ILanguageModelUtilities2 langModelUtil, IPreCompileContext preCompileContext, IPreCompileContext[] allPreCompileContexts, Guid guidApp, Guid guidDutPou, string dutPouName, string variableName)
		{
			try
			{
				IEvaluationContext evalContext = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(guidApp, guidDutPou);
				if (langModelUtil != null)
				{
					// Resolves the signature that declares the variable. This can be a base type
					// and not the DUT or POU itself.
					Guid sigGuid = langModelUtil.PreCompileUtils.GetDeclaringSignature(evalContext, $"{dutPouName}.{variableName}");
					ISignature sigDutPou = preCompileContext?.GetSignature(sigGuid);
					if (sigDutPou == null)
					{
						//search in all older compile runs
						foreach (IPreCompileContext precomp in allPreCompileContexts)
						{
							if (preCompileContext != precomp)
							{
								ISignature sigOld = precomp?.GetSignature(sigGuid);
								if (sigOld != null)
								{
									sigDutPou = sigOld;
									break;
								}
							}
						}
					}
					if (sigDutPou != null)
					{
						// convert the full path of the variable, e.g. BASECNTRL.wSerNumFirst to local variable name
						string[] variableNames = variableName.Split('.');
						string varName = variableNames[variableNames.Length - 1];
						// restore variable name, in case of an array type, remove the array part
						varName = varName.Split('[')[0];
						varName = varName.ToUpper();
						if (sigDutPou.All != null)
						{
							foreach (IVariable variable in sigDutPou.All)
							{
								if (variable.Name == varName)
								{
									// For arrays and similar types, the base type's class is
									// returned.
									return variable.OriginalType.BaseType.Class;
								}
							}
						}
					}
				}
			}
			catch
			{
				return TypeClass.UNKNWON;
			}
			return TypeClass.UNKNWON;
		}

		/// <summary>
		/// Sets the member variables that are stored as name-value-pairs
		/// </summary>
		/// <returns><c>true</c> if successful, <c>false</c> otherwise</returns>
		internal bool Parse(ISignature signature, string pragmaAttribute, string pragmaAttributeValue, DevDescCustomItemsPlc devDescCustomItemsPlc)
		{
			ObjectGuid = signature.ObjectGuid;
			orgName = signature.OrgName;
			this.pragmaAttribute = pragmaAttribute;
			int number;
			// Only the suffix after "LanrovelParamTemplateExt_" is parsed. If it is not a number,
			// ParamTemplateNumber keeps its value, which is -1 from the constructor.
			if (int.TryParse(this.pragmaAttribute.Substring("LanrovelParamTemplateExt_".Length), out number))
			{
				this.ParamTemplateNumber = number;
			}
			return Parse(pragmaAttributeValue);
		}

		internal bool Parse(string pragmaAttributeValue)
		{
			List<NameValuePair> items = NameValuePair.SplitAttributeValues(pragmaAttributeValue);

			foreach (NameValuePair nameValue in items)
			{
				// A null value stops the parse with false. Empty values are skipped, so the field
				// keeps its default from the constructor.
				string value = NameValuePair.RemoveStringMarks(nameValue.Value);
				if (value == null)
					return false;

				if (value == string.Empty)
					continue;

				// Item names are compared upper-cased against the upper-case constants, so the
				// writer's mixed-case names are matched. Unknown names are ignored.
				switch (nameValue.Name.ToUpper())
				{
						case ITEM_NAME_Variable:
							VariableName = value;
							continue;
						case ITEM_NAME_IndexOffset:
							IndexOffset = value;
							continue;
						case ITEM_NAME_Subindex:
							SubIndex = value;
							continue;
						case ITEM_NAME_Default:
							DefaultValue = value;
							continue;
						case ITEM_NAME_DisplayName:
							DisplayName = value;
							continue;
						case ITEM_NAME_DisplayName_DE:
							DisplayName_DE = value;
							continue;
						case ITEM_NAME_Unit:
							Unit = value;
							continue;
						case ITEM_NAME_Unit_DE:
							Unit_DE = value;
							continue;
						case ITEM_NAME_UnitFactor:
							UnitFactor = value;
							continue;
						case ITEM_NAME_Max:
							MaxLimit = value;
							continue;
						case ITEM_NAME_Min:
							MinLimit = value;
							continue;
						case ITEM_NAME_Access:
							Access = value;
							continue;
						case ITEM_NAME_EnumInfo:
							EnumInfo = value;
							continue;
						case ITEM_NAME_EnumInfo_DE:
							EnumInfo_DE = value;
							continue;
						case ITEM_NAME_BitCoding:
							BitCoded = value;
							continue;
						case ITEM_NAME_BitCoding_DE:
							BitCoded_DE = value;
							continue;
						case ITEM_NAME_Attributes:
						Attributes = value;
							continue;
						case ITEM_NAME_UserClass:
							UserClass = value;
							continue;
						case ITEM_NAME_Description:
							Description = value;
							continue;
						case ITEM_NAME_Category:
							Category = value;
							continue;
						case ITEM_NAME_MenuItem:
							MenuItem = value;
							continue;
				}
			}
			return true;
		}

		/// <summary>
		/// only search for the variable name and return this value
		/// </summary>
		/// <param name="pragmaAttributeValue"></param>
		/// <returns></returns>
		internal static string ParseVariableName(string pragmaAttributeValue)
		{
			List<NameValuePair> items = NameValuePair.SplitAttributeValues(pragmaAttributeValue);

			foreach (NameValuePair nameValue in items)
			{
				string value = NameValuePair.RemoveStringMarks(nameValue.Value);
				if (value == null)
					return null;

				if (value == string.Empty)
					continue;

				if (nameValue.Name.ToUpper() == ITEM_NAME_Variable)
				{
						return value;
				}
			}
			return null;
		}

		/// <summary>
		/// Writes a new attribute value to the dut or fb. Adds a new Attribute at the specified position in the declaration text.
		/// </summary>
		/// <param name="nodeFbDut">the tree node that contains the new ParamTemplate</param>
		/// <param name="moDutOrFb">the represented object</param>
		/// <returns></returns>
		internal static bool WriteNewParamTemplateExtPragma(TreeTableView treeTableView, PeTypeNodeFbDut nodeFbDut,
																 IMetaObject moDutOrFb,string variable)
		{
			ITextVarDeclObject tvdo = null;
			bool isPOU = false;
			bool success = true;

			// get a destination for the new attribute xxxx
			if (moDutOrFb.Object is PELTELOR.ElreVia.DUTObject.IDUTObject dut && dut.Interface is ITextVarDeclObject)
			{
				tvdo = dut.Interface as ITextVarDeclObject;
			}
			else if (moDutOrFb.Object is PELTELOR.ElreVia.POUObject.IPOUObject pou && pou.Interface is ITextVarDeclObject)
			{
				tvdo = pou.Interface as ITextVarDeclObject;
				isPOU = true;
			}
			else
				return false;

			//insert pragma
			if (tvdo != null)
			{
				string inputText = tvdo.TextDocument.Text;

				// insert the new pragma attribute directly behind the first declaration mark ('TYPE' for struct or enum, 'FUNCTION_BLOCK' for FB, ...)
				string declaration = isPOU ? "FUNCTION_BLOCK" : "TYPE";
				int index = -1;
				int lastIndex = 0;
				// The search is done on the upper-cased text, but the index is used on the
				// original text. This holds because upper-casing keeps the length the same here.
				// Hits that CheckIfCorrectDeclaration rejects are skipped and the search goes on
				// past them.
				while (lastIndex < inputText.Length)
				{
					index = Helper.FindTextOutsideOfComments(inputText.ToUpper(), declaration, lastIndex);
					if (index == -1)
						break;
					if (Helper.CheckIfCorrectDeclaration(moDutOrFb, inputText, index, declaration))
					{
						break;
					}
					lastIndex = index + declaration.Length;
				}
				if (index == -1)
				{
					return false;
				}

				// create a new pragma attribute name and index (calculate free unused subindex)

				//first get all numbers that are used for the pragma attributes(LanrovelParamTemplateExt_xx)
				SortedList<int, int> nameUsed = new SortedList<int, int>();
				//second - to calculate the free IndexOffset and SubIndex
				//key - IndexOffset as int
				//value - list of used subindices
				Dictionary<int, SortedList<int, int>> usedIndices = new Dictionary<int, SortedList<int, int>>();
				if (nodeFbDut != null)
				foreach (ITreeTableNode child in nodeFbDut.Children)
				{
					if (child is PeTypeNodeVar paramVar)
					{
						LanrovelParamTemplateExt paramExt = paramVar.ParTemplExt;
						if (paramExt.ParamTemplateNumber >= 0 && !nameUsed.ContainsKey(paramExt.ParamTemplateNumber))
							nameUsed.Add(paramExt.ParamTemplateNumber, paramExt.ParamTemplateNumber);

						ushort indexOffset;
						byte subIndex;
						// Only entries whose offset fits a ushort and whose subindex fits a byte
						// count as used. Other text is ignored and may be handed out again.
						if (ushort.TryParse(paramExt.IndexOffset, out indexOffset) && byte.TryParse(paramExt.SubIndex, out subIndex))
						{
							if (usedIndices.TryGetValue(indexOffset, out SortedList<int, int> subIndiceList))
							{
								if (!subIndiceList.ContainsKey(subIndex))
									subIndiceList.Add(subIndex, subIndex);
							}
							else
							{
								SortedList<int, int> subIndices = new SortedList<int, int>
								{
									{ subIndex, subIndex }
								};
								usedIndices.Add(indexOffset, subIndices);
							}
						}
					}
				}
				// Template numbers start at 1. Numbers below zero mean the attribute name had no
				// numeric suffix, and they were left out of nameUsed above.
				int paramNumber = Helper.GetFreeNumber(1, nameUsed);
				int nextIndexOffset = 0;
				int nextSubIndex = 1;
				// Only offsets already holding a subindex are probed. The first offset with a free
				// subindex in 1..255 wins, else the search moves on. E.g. offset 0 uses 1..255, so
				// the result is offset 1, subindex 1.
				while (usedIndices.ContainsKey(nextIndexOffset))
				{
					// GetFreeNumber gets 1 as its start value, so subindex 0 is never handed out
					// here.
					nextSubIndex = Helper.GetFreeNumber(1, usedIndices[nextIndexOffset]);
					if (nextSubIndex <= 0xff)
						break;
					nextIndexOffset++;
					nextSubIndex = 1;
				}

				// finally write the new attribute text
				IMetaObject moModified = null;
				int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

				string pragmaName = $"LanrovelParamTemplateExt_{paramNumber}";

				LanrovelParamTemplateExt obj = new LanrovelParamTemplateExt(variable, nextIndexOffset.ToString(), nextSubIndex.ToString(), 
					moDutOrFb.Name + ": " + variable, "P");

				string initiateValue = GetInitiateValue(moDutOrFb, variable);
				if (initiateValue != null)
					obj.DefaultValue = initiateValue;

				string pragmaValue = obj.CreatePragmaValue();
				try
				{
					string text = inputText.Insert(index, $"{{attribute '{pragmaName}' := {pragmaValue}}}\n");
					moModified = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, moDutOrFb.ObjectGuid);
					if (moModified.Object is PELTELOR.ElreVia.POUObject.IPOUObject pou1)
					{
						((ITextVarDeclObject)pou1.Interface).TextDocument.Text = text;
					}
					else if (moModified.Object is PELTELOR.ElreVia.DUTObject.IDUTObject dut1)
					{
						((ITextVarDeclObject)dut1.Interface).TextDocument.Text = text;
					}
				}
				catch
				{
					success = false;
				}
				finally
				{
					// Only an object taken for modification is stored back. It is stored even when
					// setting the text threw, so the object is not left checked out.
					if (moModified != null && moModified.IsToModify)
						APEnvironment.ObjectMgr.SetObject(moModified, true, null);
				}

				// The tree is only updated when an object was taken for modification. A null
				// treeTableView, as passed from WriteNewPragmaValue, skips the UI part entirely.
				if (moModified != null)
				{
					//create the ParamTemplate
					if (treeTableView != null)
					{
						Guid appGuid = Helper.GetApplicationGuid(moModified.ProjectHandle, moModified.ObjectGuid);
						IPreCompileContext preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
						IPreCompileContext[] allPreCompileContexts = Helper.GetAllPreCompileContexts();
						DevDescCustomItemsPlc dummy = new DevDescCustomItemsPlc();
						var sig = preCompileContext.GetSignature(moDutOrFb.ObjectGuid);
						LanrovelParamTemplateExt newParamTempl = GetLanrovelParamTemplate(dummy, APEnvironment.LanguageModelUtilities,
							preCompileContext, allPreCompileContexts, appGuid, moDutOrFb.ObjectGuid,
							moDutOrFb.Name, sig, pragmaName, NameValuePair.RemoveStringMarks(pragmaValue));
						PeTypeNodeVar node = new PeTypeNodeVar(nodeFbDut, treeTableView.Model as PeTypeModel, newParamTempl);
						nodeFbDut?.Children.Add(node);
						TreeTableViewNode viewNode = treeTableView.GetViewNode(nodeFbDut);
						if (viewNode != null && !viewNode.Expanded)
							viewNode.Expand();
						treeTableView.Model.RaiseStructureChanged(new TreeTableModelEventArgs(nodeFbDut, -1, node));

						if (treeTableView.Model is PeTypeModel peTypeModel)
						{
							peTypeModel.FireEventVariableAdded(node.ParTemplExt);
						}
					}
				}
			}
			return success;
		}

		/// <summary>
		/// Writes a new attribute value.
		/// </summary>
		/// <param name="errorMessage">the error message (empty if not used)</param>
		/// <returns></returns>
		public bool WriteNewPragmaValue(out string errorMessage)
		{
			bool success = true;
			errorMessage = null;
			string pragma = CreatePragmaValue();
			IMetaObject moModified = null;
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			try
			{
				IMetaObject moDutOrFb = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, ObjectGuid);
				if (moDutOrFb == null)
				{
					// the Object seems to be deleted
					errorMessage = string.Format(ResourcesEditor.ErrorPOUNotExist, orgName);
					return false;
				}

				// get the source of the new attribute xxxx
				ITextVarDeclObject tvdo = null;
				if (moDutOrFb.Object is PELTELOR.ElreVia.DUTObject.IDUTObject dut && dut.Interface is ITextVarDeclObject)
				{
					tvdo = dut.Interface as ITextVarDeclObject;
				}
				else if (moDutOrFb.Object is PELTELOR.ElreVia.POUObject.IPOUObject pou && pou.Interface is ITextVarDeclObject)
				{
					tvdo = pou.Interface as ITextVarDeclObject;
				}
				else
					return false;
				if (tvdo != null)
				{
					string inputText = tvdo.TextDocument.Text;
					if (pragmaAttribute == null)
						return WriteNewParamTemplateExtPragma(null, null, moDutOrFb, VariableName);
					int startIndex = Helper.FindTextOutsideOfComments(inputText, "'" + pragmaAttribute + "'");
					if (startIndex == -1)
					{
						// attribute not found
						errorMessage = string.Format(ResourcesEditor.PragmaAttributIsMissing, pragmaAttribute);
						return false;
					}
					// The extra 2 skips the two quote marks around the attribute name. The search
					// for ":=" then starts after the name.
					startIndex += pragmaAttribute.Length + 2;
					startIndex = inputText.IndexOf(":=", startIndex, StringComparison.Ordinal);
					if (startIndex == -1)
					{
						errorMessage = string.Format(ResourcesEditor.ErrorAttributeUnValid, pragmaAttribute);
						return false;
					}
					startIndex += 2;
					startIndex = inputText.IndexOf("'", startIndex, StringComparison.Ordinal);
					if (startIndex == -1)
					{
						errorMessage = string.Format(string.Format(ResourcesEditor.ErrorAttributeUnValid, pragmaAttribute));
						return false;
					}
					// The value ends at the next single quote. A quote inside a value would cut it
					// short.
					int endIndex = inputText.IndexOf("'", startIndex + 1, StringComparison.Ordinal);
					if (endIndex == -1)
					{
						errorMessage = string.Format(ResourcesEditor.ErrorAttributeUnValid, pragmaAttribute);
						return false;
					}
					// Everything from the opening to the closing quote of the value is replaced.
					// CreatePragmaValue brings its own quotes, so the new value can be inserted at
					// the same start index.
					string textAfterModification = inputText.Remove(startIndex, endIndex - startIndex + 1);
					textAfterModification = textAfterModification.Insert(startIndex, pragma);

					moModified = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, ObjectGuid);
					if (moModified.Object is PELTELOR.ElreVia.POUObject.IPOUObject pou2)
					{
						((ITextVarDeclObject)pou2.Interface).TextDocument.Text = textAfterModification;
					}
					else if (moModified.Object is PELTELOR.ElreVia.DUTObject.IDUTObject dut2)
					{
						((ITextVarDeclObject)dut2.Interface).TextDocument.Text = textAfterModification;
					}
				}
			}
			catch (PermissionNotGrantedException)
			{
				success = false;
			}
			catch
			{
				errorMessage = string.Format(ResourcesEditor.ErrorAttributeUnValid, pragmaAttribute);
				success = false;
			}
			finally
			{
				if (moModified != null && moModified.IsToModify)
					APEnvironment.ObjectMgr.SetObject(moModified, true, null);
			}
			return success;
		}

		public bool DeletePragma(IMetaObject moModified, out string errorMessage)
		{
			errorMessage = null;
			bool success = true;
			IMetaObject moDutOrFb = null;
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			try
			{
				// A passed-in object is used as is. Otherwise the object is read again by its
				// GUID.
				IMetaObject mo = moModified ?? APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, ObjectGuid);
				if (mo == null)
				{
					// the Object seems to be deleted - don't bother the user and return true
					return true;
				}

				// get the source of the new attribute xxxx
				ITextVarDeclObject tvdo = null;
				if (mo.Object is PELTELOR.ElreVia.DUTObject.IDUTObject dut && dut.Interface is ITextVarDeclObject)
				{
					tvdo = dut.Interface as ITextVarDeclObject;
				}
				else if (mo.Object is PELTELOR.ElreVia.POUObject.IPOUObject pou && pou.Interface is ITextVarDeclObject)
				{
					tvdo = pou.Interface as ITextVarDeclObject;
				}
				else
					return false;
				if (tvdo != null)
				{
					string inputText = tvdo.TextDocument.Text;
					if (pragmaAttribute == null)
						return true;
					// As in the update path, the name is searched with its quotes, so a longer name
					// that begins with this one does not match.
					int startPragmaAttr = Helper.FindTextOutsideOfComments(inputText, "'" + pragmaAttribute + "'");
					if (startPragmaAttr == -1)
					{
						// attribute not found - don't bother the user and return true
						return true;
					}
					// we have to search for the start-position of the pragma-line, because we have to remove it
					int startIndex = startPragmaAttr;
					while (startIndex > 0)
					{

						startIndex--;
						if (inputText[startIndex] == '\n')
						{
							startIndex++; //we don't want to remove the line feed of the preceding line
							break;
						}
					}
					startPragmaAttr += pragmaAttribute.Length;
					startPragmaAttr = inputText.IndexOf(":=", startPragmaAttr, StringComparison.Ordinal);
					if (startPragmaAttr == -1)
					{
						// attribute not found in expected format - don't bother the user and return true
						return true;
					}
					startPragmaAttr += 2;
					startPragmaAttr = inputText.IndexOf("'", startPragmaAttr, StringComparison.Ordinal);
					if (startPragmaAttr == -1)
					{
						// attribute not found in expected format - don't bother the user and return true
						return true;
					}
					int endPragmaAttr = inputText.IndexOf("'", startPragmaAttr + 1, StringComparison.Ordinal);
					if (endPragmaAttr == -1)
					{
						// attribute not found in expected format - don't bother the user and return true
						return true;
					}
					// search for end of the pragma attribute
					endPragmaAttr = inputText.IndexOf("}", endPragmaAttr + 1, StringComparison.Ordinal);
					if (endPragmaAttr == -1)
					{
						// attribute not found in expected format - don't bother the user and return true
						return true;
					}

					// search for the end of this line to remove the complete line including the \n
					int endLine = inputText.IndexOf("\n", endPragmaAttr + 1, StringComparison.Ordinal);
					int removeLength = 0;
					// Removes up to and including the line feed after the closing brace. If there
					// is none, everything to the end of the text is removed.
					if (endLine != -1)
					{
						// the attribute was not the last one
						removeLength = endLine - startIndex + 1;
					}
					else
					{
						// the attribute was the last one - just remove the rest of the line
						removeLength = inputText.Length - startIndex;
					}
					string textAfterModification = inputText.Remove(startIndex, removeLength);

					// A passed-in object is edited in place, and the caller stores it. Otherwise
					// the object is taken for modification here and stored in the finally block.
					moDutOrFb = moModified ?? APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, ObjectGuid);
					if (moDutOrFb.Object is PELTELOR.ElreVia.POUObject.IPOUObject pou2)
					{
						((ITextVarDeclObject)pou2.Interface).TextDocument.Text = textAfterModification;
					}
					else if (moDutOrFb.Object is PELTELOR.ElreVia.DUTObject.IDUTObject dut2)
					{
						((ITextVarDeclObject)dut2.Interface).TextDocument.Text = textAfterModification;
					}
				}
			}
			catch (PermissionNotGrantedException)
			{
				success = false;
			}
			catch (Exception)
			{
				errorMessage = string.Format(ResourcesEditor.ErrorAttributeUnValid, pragmaAttribute);
				success = false;
			}
			finally
			{
				//if the modified moMetaObject has been passed to this function than we can leave the main writing function to write it
				if (moModified == null && moDutOrFb != null && moDutOrFb.IsToModify)
					APEnvironment.ObjectMgr.SetObject(moDutOrFb, true, null);
			}
			return success;
		}

		private string CreatePragmaValue()
		{
			string sbPragma = "'";

			if (!string.IsNullOrEmpty(VariableName))
				sbPragma += $"{ITEM_NAME_Variable_2}=\"{VariableName}\", ";
			if (!string.IsNullOrEmpty(IndexOffset))
				sbPragma += $"{ITEM_NAME_IndexOffset_2}=\"{IndexOffset}\", ";
			if (!string.IsNullOrEmpty(SubIndex))
				sbPragma += $"{ITEM_NAME_Subindex_2}=\"{SubIndex}\", ";
			if (!string.IsNullOrEmpty(DisplayName))
				sbPragma += $"{ITEM_NAME_DisplayName_2}=\"{DisplayName}\", ";
			if (!string.IsNullOrEmpty(DisplayName_DE))
				sbPragma += $"{ITEM_NAME_DisplayName_DE_2}=\"{DisplayName_DE}\", ";
			if (!string.IsNullOrEmpty(DefaultValue))
				sbPragma += $"{ITEM_NAME_Default_2}=\"{DefaultValue}\", ";
			if (!string.IsNullOrEmpty(Unit))
				sbPragma += $"{ITEM_NAME_Unit_2}=\"{Unit}\", ";
			if (!string.IsNullOrEmpty(Unit_DE))
				sbPragma += $"{ITEM_NAME_Unit_DE_2}=\"{Unit_DE}\", ";
			if (!string.IsNullOrEmpty(Access))
				sbPragma += $"{ITEM_NAME_Access_2}=\"{Access}\", ";
			if (!string.IsNullOrEmpty(Attributes))
				sbPragma += $"{ITEM_NAME_Attributes_2}=\"{Attributes}\", ";
			if (!string.IsNullOrEmpty(MinLimit))
				sbPragma += $"{ITEM_NAME_Min_2}=\"{MinLimit}\", ";
			if (!string.IsNullOrEmpty(MaxLimit))
				sbPragma += $"{ITEM_NAME_Max_2}=\"{MaxLimit}\", ";
			if (!string.IsNullOrEmpty(EnumInfo))
				sbPragma += $"{ITEM_NAME_EnumInfo_2}=\"{EnumInfo}\", ";
			if (!string.IsNullOrEmpty(EnumInfo_DE))
				sbPragma += $"{ITEM_NAME_EnumInfo_DE_2}=\"{EnumInfo_DE}\", ";
			if (!string.IsNullOrEmpty(BitCoded))
				sbPragma += $"{ITEM_NAME_BitCoding_2}=\"{BitCoded}\", ";
			if (!string.IsNullOrEmpty(BitCoded_DE))
				sbPragma += $"{ITEM_NAME_BitCoding_DE_2}=\"{BitCoded_DE}\", ";
			if (!string.IsNullOrEmpty(UnitFactor) && UnitFactor != "1/1" && UnitFactor != "1")
				sbPragma += $"{ITEM_NAME_UnitFactor_2}=\"{UnitFactor}\", ";
			// The menu item "-1" is the default set in the constructor and is not written.
			if (!string.IsNullOrEmpty(MenuItem) && MenuItem != "-1")
				sbPragma += $"{ITEM_NAME_MenuItem_2}=\"{MenuItem}\", ";
			if (!string.IsNullOrEmpty(Description))
				sbPragma += $"{ITEM_NAME_Description_2}=\"{Description}\", ";
			if (!string.IsNullOrEmpty(Category))
				sbPragma += $"{ITEM_NAME_Category_2}=\"{Category}\", ";
			if (!string.IsNullOrEmpty(UserClass))
				sbPragma += $"{ITEM_NAME_UserClass_2}=\"{UserClass}\", ";
			// Every item ends in ", ". The last separator is cut off and the closing quote added.
			// With no items the result is only the opening quote.
			if (sbPragma.EndsWith(", "))
				return sbPragma.Substring(0, sbPragma.Length - 2) + "'";
			else
				return sbPragma;
		}

		private static string GetInitiateValue(IMetaObject moDutOrFb, string variableName)
		{
			if (moDutOrFb == null)
				return null;
			if (variableName == null)
				return null;

			try
			{
				Guid appGuid = Helper.GetApplicationGuid(moDutOrFb.ProjectHandle, moDutOrFb.ObjectGuid);
				IPreCompileContext preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
				if (preCompileContext == null)
					return null;

				ISignature sigDutPou = preCompileContext.GetSignature(moDutOrFb.ObjectGuid);
				string varname = variableName.ToUpper();
				// The signature comes from the last compile, so a newly declared variable may not
				// be found yet. In that case null is returned and the constructor default stays.
				foreach (IVariable variable in sigDutPou.All)
				{
					if (variable.Name == varname)
					{
						if (variable.Initial == null)
							return null;
						return variable.Initial.ToString();
					}
				}
			}
			catch
			{
				return null;
			}
			return null;
		}

		public class BitCodedListEntry
		{
			public BitCodedListEntry(int bit, string text, bool definedInPragma)
			{
				Bit = bit;
				Text = text;
				DefinedInPragma = definedInPragma;
			}

			public int Bit { get; private set; }

			public string Text{ get; private set; }

			public bool DefinedInPragma { get; private set; }
		}
		#endregion
	}
}
