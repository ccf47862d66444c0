/*
 * Validates the data variable entered for a two-dimensional-array table property and records its
 * evaluated layout in a companion member named by ARRAY_TYPE_MEMBER. PropertyChanged reads the
 * allowed array kinds from a "ValidArrayType" attribute on the node's parent or grandparent,
 * evaluates the new variable, asks before replacing an existing one, and then either stores a
 * DataVariableInformation or writes the old variable back into currentValue.
 * HasArrayDeclarationChanged and UpdateDataArray later re-evaluate the stored variables: the first
 * only reports a changed declaration for elements flagged "UpdateDataArray", and the second
 * overwrites the stored information. A lookup table of installed elements is built on first use
 * and rebuilt when the active visualization profile changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Table;
using PELTELOR.ElreVia.VisualElem.Table.ComplexPropertyChangeListener;
using PELTELOR.ElreVia.VisualElem.Table.Exceptions;
using PELTELOR.ElreVia.VisualElem.Table.Merge;
using PELTELOR.ElreVia.VisualElem.Table.TableModel;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.ComplexPropertyChangeListener
{
	/// <summary>
	/// Listens to changes of two dimensional arrays
	/// </summary>
	[TypeGuid("{C8EF9CDB-E204-4382-AAAD-687D97488A83}")]
	internal sealed class TwoDimensionalArrayComplexPropertyChangeListener : IComplexPropertyChangeListener, ITableElementDataArrayUpdater
	{
		#region Constants

		/// <summary>
		/// Holds '|'-separated EValidArrayType names and is looked up on the parent and then the
		/// grandparent of the edited node.
		/// </summary>
		private const string VALID_ARRAY_TYPE_ATTRIBUTE = "ValidArrayType";

		/// <summary>
		/// Appended to a type node's complete path to address the member that stores that node's
		/// DataVariableInformation.
		/// </summary>
		internal static readonly string ARRAY_TYPE_MEMBER       = "m_DataArrayType";
		#endregion

		#region Members

		/// <summary>
		/// Null until the first HasArrayDeclarationChanged call; once set, it marks that the
		/// profile event is subscribed.
		/// </summary>
		private IVisualizationProfileManager _visualizationProfileManager = null;
		/// <summary>
		/// Installed elements keyed by GetVisuElementHashtableKey; filled on first use and refilled
		/// on every active-profile change.
		/// </summary>
		private Dictionary<string, IVisualElementIdentification> _htVisuElementsOfCurrentProfile = null;

		#endregion

		#region Methods

		/// <summary>
		/// Determines all visu elements of the current active visualization profile
		/// </summary>
		private void DetermineAllVisuElementsOfCurrentProfile()
		{
		  // The null check makes the subscription and the first fill happen once per listener
		  // instance; later calls rely on the event to keep the table current.
		  if (_visualizationProfileManager == null)
		  {
			_visualizationProfileManager = APEnvironment.VisualProfileMgr;
			_visualizationProfileManager.AfterActiveProfileChanged += new VisualizationProfileChangedEventHandler(this.OnActiveVisuProfileChanged);

			FillVisuElementsHashtable();
		  }
		}

		private void FillVisuElementsHashtable()
		{
			// When the repository reports no installed elements, an existing table keeps its
			// entries and a missing one stays null.
			if (APEnvironment.VisualElementRepository.AllInstalledElements != null)
			{
				IVisualElementIdentification[] visualElementDescriptions = APEnvironment.VisualElementRepository.AllInstalledElements;

				if (_htVisuElementsOfCurrentProfile == null)
				{
					_htVisuElementsOfCurrentProfile = new Dictionary<string, IVisualElementIdentification>();
				}
				else
				{
					_htVisuElementsOfCurrentProfile.Clear();
				}

				if (visualElementDescriptions != null)
				{
					foreach (IVisualElementIdentification visualElementDescription in visualElementDescriptions)
					{
						// Dictionary.Add throws ArgumentException if two installed elements share
						// both name and type name.
						_htVisuElementsOfCurrentProfile.Add(this.GetVisuElementHashtableKey(visualElementDescription.Name, visualElementDescription.TypeName), visualElementDescription);
					}
				}
			}
		}

		private void OnActiveVisuProfileChanged(object sender, VisualizationProfileChangedEventArgs e)
		{
		  FillVisuElementsHashtable();
		}

		private string GetVisuElementHashtableKey(string stName, string stTypeName)
		{
			// Name and type name are joined with a tab, so name "Table" with type "T" gives
			// "Table\tT".
			return string.Format("{0}\t{1}", stName, stTypeName);
		}

		/// <summary>
		/// Scans the siblings of typeNode in child order and returns the complete path of the first
		/// one carrying "OptionalComplexElementInitProvider", or null when none does; typeNode must
		/// have a parent.
		/// </summary>
		private string GetIComplexElementCallCompletePath(ITypeNode typeNode)
		{
			bool bIComplexElementCallFound = false;

			ITypeNode parentTypeNode = typeNode.Parent;
			int iChildCount = parentTypeNode.ChildCount;

			int iChildIndex = 0;
			string stIComplexElementCallCompletePath = null;

			while ((iChildIndex < iChildCount) && !bIComplexElementCallFound)
			{
				ITypeNode childTypeNode = parentTypeNode.GetChild(iChildIndex);

				bIComplexElementCallFound = childTypeNode.Attributes.HasAttribute("OptionalComplexElementInitProvider");

				if (bIComplexElementCallFound)
				{
					stIComplexElementCallCompletePath = childTypeNode.CompletePath;
				}
				else
				{
					iChildIndex++;
				}
			}

			return stIComplexElementCallCompletePath;
		}

		#region ArrayType determination

		/// <summary>
		/// Values combine bitwise as the attribute's names are parsed; Any sets every defined bit.
		/// </summary>
		[Flags]
		private enum EValidArrayType
		{
			None               = 0x0000,
			OneDimensional     = 0x0001,
			TwoDimensional     = 0x0002,
			ArrayOfStruct      = 0x0004,

			NumericBaseType    = 0x0010,
			Any                = 0xffff,
		}

		/// <summary>
		/// Gets the array type restriction defined for the passed type node
		/// </summary>
		/// <param name="typeNode"></param>
		/// <returns></returns>
		private EValidArrayType GetArrayTypeRestriction(ITypeNode typeNode)
		{
			// Any is returned when neither ancestor carries the attribute, which turns off every
			// check in IsValidArray.
			EValidArrayType evalidArrayTypes = EValidArrayType.Any;
			string stValidArrayTypeValue     = null;

			if (typeNode.Parent != null)
			{
				// ATTENTION ATTENTION ATTENTION: In the case of the MatrixDialog attribute the attribute is put one level higher !
				if (typeNode.Parent.Attributes.HasAttribute(VALID_ARRAY_TYPE_ATTRIBUTE))
				{
					stValidArrayTypeValue = typeNode.Parent.Attributes.GetAttributeValue(VALID_ARRAY_TYPE_ATTRIBUTE);
				}
				else if (typeNode.Parent.Parent != null && typeNode.Parent.Parent.Attributes.HasAttribute(VALID_ARRAY_TYPE_ATTRIBUTE))
				{
					stValidArrayTypeValue = typeNode.Parent.Parent.Attributes.GetAttributeValue(VALID_ARRAY_TYPE_ATTRIBUTE);
				}
			}

			if (stValidArrayTypeValue != null)
			{
				// Example: "TwoDimensional|NumericBaseType" yields 0x0012. This Enum.Parse
				// overload is case-sensitive, so "twodimensional" is rejected.
				string[] stValidArrayTypes = stValidArrayTypeValue.Split(new char[] { '|' });
				evalidArrayTypes = EValidArrayType.None;
				foreach (string stValidArrayType in stValidArrayTypes)
				{
					try
					{
						evalidArrayTypes |= (EValidArrayType)Enum.Parse(typeof(EValidArrayType), stValidArrayType);
					}
					catch (ArgumentException)
					{
						string stErrorMessage = string.Format(Strings.InvalidArrayTypeValue_Error, stValidArrayType, VALID_ARRAY_TYPE_ATTRIBUTE);
						APEnvironment.MessageService.Error(stErrorMessage);
						// On an unknown name the error is shown and only the flags parsed before
						// it are returned, so "TwoDimensional|Bogus" gives TwoDimensional; an
						// empty part, as in "A||B", fails the same way.
						return evalidArrayTypes;
					}
				}
			}

			return evalidArrayTypes;
		}

		/// <summary>
		/// Returns true for Any. Otherwise the variable's array kind must have its flag set, and
		/// with NumericBaseType set every column type must pass IsNumericType; array kinds outside
		/// the three cases pass the shape test. Example: TwoDimensional|NumericBaseType rejects a
		/// one-dimensional array and also a two-dimensional one with a non-numeric column.
		/// </summary>
		private bool IsValidArray(DataVariableInformation currVarInfo, EValidArrayType validArrayTypes)
		{
			bool isValidArray = true;

			if (EValidArrayType.Any != validArrayTypes)
			{
				switch (currVarInfo.ArrayType)
				{
					case EArrayType.OneDimensional: 
						isValidArray = (EValidArrayType.OneDimensional == (EValidArrayType.OneDimensional & validArrayTypes));
						break;
					case EArrayType.TwoDimensional:
						isValidArray = (EValidArrayType.TwoDimensional == (EValidArrayType.TwoDimensional & validArrayTypes));
						break;
					case EArrayType.ArrayOfStruct:
						isValidArray = (EValidArrayType.ArrayOfStruct == (EValidArrayType.ArrayOfStruct & validArrayTypes));
						break;
				}

				if (isValidArray && ((EValidArrayType.NumericBaseType == (EValidArrayType.NumericBaseType & validArrayTypes))))
				{
					TypeClass[] coltypeColumnTypes = currVarInfo.ColumnTypes;
					// Null ColumnTypes leaves the result of the shape test unchanged.
					if (coltypeColumnTypes != null)
					{
						int iIndex = 0;
						bool isNoNumericType = false;
						while (iIndex < coltypeColumnTypes.Length && !isNoNumericType)
						{
							if (IsNumericType(coltypeColumnTypes[iIndex]))
							{
								iIndex++;
							}
							else
							{
								isNoNumericType = true;
							}
						}
						isValidArray = !isNoNumericType; 
					}
				}
			}

			if (!isValidArray)
			{
				// Each allowed kind goes on its own line of the message, which is shown before
				// false is returned.
				System.Text.StringBuilder errorString = new System.Text.StringBuilder();

				if (EValidArrayType.OneDimensional == (EValidArrayType.OneDimensional & validArrayTypes))
				{
					errorString.AppendFormat("\r\n- {0}", Strings.ArrayPropertyOneDimensional_Text);
				}
				if (EValidArrayType.TwoDimensional == (EValidArrayType.TwoDimensional & validArrayTypes))
				{
					errorString.AppendFormat("\r\n- {0}", Strings.ArrayPropertyTwoDimensional_Text);
				}
				if (EValidArrayType.ArrayOfStruct == (EValidArrayType.ArrayOfStruct & validArrayTypes))
				{
					errorString.AppendFormat("\r\n- {0}", Strings.ArrayPropertyArrayOfStruct_Text);
				}
				if (EValidArrayType.NumericBaseType == (EValidArrayType.NumericBaseType & validArrayTypes))
				{
					errorString.AppendFormat("\r\n- {0}", Strings.ArrayPropertyNumericBaseType_Text);
				}
				string errorStr = errorString.ToString();

				string stErrorMessage = string.Format(Strings.InvalidArrayType_Error, errorStr);

				APEnvironment.MessageService.Error(stErrorMessage);
			}

			return isValidArray;
		}

		/// <summary>
		/// Determines whether the passed <paramref name="typeClass"/> is a numeric type.
		/// </summary>
		/// <param name="typeClass"></param>
		/// <returns></returns>
		private bool IsNumericType(TypeClass typeClass)
		{
			// Date and time types count as numeric here along with the integer and real types.
			return (TypeClass.Byte == typeClass) ||
					 (TypeClass.Word == typeClass) ||
					 (TypeClass.DWord == typeClass) ||
					 (TypeClass.LWord == typeClass) ||
					 (TypeClass.SInt == typeClass) ||
					 (TypeClass.Int == typeClass) ||
					 (TypeClass.DInt == typeClass) ||
					 (TypeClass.LInt == typeClass) ||
					 (TypeClass.USInt == typeClass) ||
					 (TypeClass.UInt == typeClass) ||
					 (TypeClass.UDInt == typeClass) ||
					 (TypeClass.ULInt == typeClass) ||
					 (TypeClass.Real == typeClass) ||
					 (TypeClass.LReal == typeClass) ||
					 (TypeClass.Date == typeClass) ||
					 (TypeClass.DateAndTime == typeClass) ||
					 (TypeClass.Time == typeClass) ||
					 (TypeClass.TimeOfDay == typeClass) ||
					 (TypeClass.LTime == typeClass) ||
					 (TypeClass.LTimeOfDay == typeClass) ||
					 (TypeClass.LDate == typeClass) ||
					 (TypeClass.LDateAndTime == typeClass);
		}

		#endregion

		#endregion

		#region IComplexPropertyChangeListener Members

		/// <summary>
		/// Returns false on every path. The outcome depends on four cases: any new value when the
		/// old variable is empty, clearing the field, entering a different variable, and entering
		/// the same variable again. A null currentValue changes nothing.
		/// </summary>
		public bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, IPropertyViewNode propertyViewNode, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree, ref object currentValue)
		{
			// Stays empty when the member is missing or not a string, which sends any non-null new
			// value down the first branch without a prompt.
			string stOldDataVariable = string.Empty;

			try
			{
				EValidArrayType validArrayTypes = GetArrayTypeRestriction(typeNode);

				VisualizationContext visualizationContext = DataArrayComplexPropertyChangeListener.CreateVisualizationContext(guidOwningObject);
				string completePath = visualElemMemberProvider.GetCompletePath(propertyViewNode);
				IVisualElemMember visualElemMember = visualElemMemberProvider.GetVisualElemMember(lTypeNodeId, completePath, true, null);
				if (visualElemMember != null && visualElemMember.Value != null && visualElemMember.Value is string)
				{
					stOldDataVariable = (string)visualElemMember.Value;
				}

				bool rememberOldValue = false;
				bool eraseVarInfo = false;

				ITableModel currentTableModelInstance = null;
				IVisualElemMember visualElemDataMember = null;

				if ((currentValue != null) && string.Empty.Equals(stOldDataVariable))
				{
					// A first assignment is accepted without asking and is validated below.
					rememberOldValue = true;
				}
				else if ((currentValue != null) && (currentValue is string) && (((string) currentValue).Length==0) && (!(currentValue.Equals(stOldDataVariable))))
				{
					// Clearing the field removes the stored array information instead of
					// evaluating an empty variable.
					eraseVarInfo = true;
				}
				else if (currentValue != null && !currentValue.Equals(stOldDataVariable))
				{
					// User Action -> new data variable entered
					string stErrorMessage = null;
					// A different variable is evaluated first, so an unknown name is reported and
					// reverted before the user is asked anything; stErrorMessage serves as a
					// format string with the entered text as its argument.
					currentTableModelInstance = DataVariableEvaluator.Instance.Evaluate(currentValue as string, visualizationContext, out stErrorMessage);
					if (currentTableModelInstance == null)
					{
						// Undefined variable entered
						string stErrormessageOut = string.Format(stErrorMessage, currentValue);
						APEnvironment.MessageService.Error(stErrormessageOut);

						// Assigning the ref parameter hands the old variable back to the caller in
						// place of the entered one.
						currentValue = stOldDataVariable;
					}
					else
					{
						// Query user about whether he want's to change dataVariable
						if (APEnvironment.MessageService.Prompt(Strings.ChangeArrayVariable_Message1, PromptChoice.YesNo, PromptResult.No) == PromptResult.Yes)
						{
							// Yes keeps the new variable; the prompt defaults to No, which
							// restores the old one.
							rememberOldValue = true;
						}
						else
						{
							currentValue = stOldDataVariable;
						}
					}
				}
				else if (currentValue != null && currentValue.Equals(stOldDataVariable))
				{
					// Dialog action - Re-establish the actual variable
					rememberOldValue = true;
				}

				if (rememberOldValue)
				{
					// The variable is evaluated again here because the first and last branches
					// arrive without any evaluation. If this yields null, currentValue is kept but
					// no information is stored.
					currentTableModelInstance = DataVariableEvaluator.Instance.Evaluate(currentValue as string, visualizationContext);
					if (currentTableModelInstance != null)
					{
						DataVariableInformation currVarInfo = new DataVariableInformation(currentTableModelInstance);
						currVarInfo.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(currentValue as string, visualizationContext);
						if (IsValidArray(currVarInfo, validArrayTypes))
						{
							// Example: a node at "Table.Data" stores its information in
							// "Table.Data.m_DataArrayType".
							string completePathToArrayMember = string.Format("{0}.{1}", typeNode.CompletePath, ARRAY_TYPE_MEMBER);
							visualElemDataMember = visualElemMemberProvider.GetVisualElemMember(completePathToArrayMember, true, currVarInfo);
							visualElemDataMember.Value = currVarInfo;

							// Activate now I_Element Call
							string completePathToIElementCall = this.GetIComplexElementCallCompletePath(typeNode);
							// The sibling found by GetIComplexElementCallCompletePath is fetched
							// with create set and with typeNode's complete path as its value.
							visualElemMemberProvider.GetVisualElemMember(completePathToIElementCall, true, typeNode.CompletePath);
						}
						else
						{
							currentValue = stOldDataVariable;
						}
					}
				}
				else if (eraseVarInfo)
				{
					string completePathToArrayMember = string.Format("{0}.{1}", typeNode.CompletePath, ARRAY_TYPE_MEMBER);
					// Passing false looks the member up without creating it, so clearing a node
					// that never had data stores nothing.
					visualElemDataMember = visualElemMemberProvider.GetVisualElemMember(completePathToArrayMember, false, null);
					if (visualElemDataMember != null) visualElemDataMember.Value = null;
				}
			}
			catch (InvalidArrayDimensionsException)
			{
				// Each evaluation failure caught here shows its own message and restores the old
				// variable, so a failed edit leaves the property as it was.
				string errorMessage = Strings.InvalidArrayDimensions_Message;
				APEnvironment.MessageService.Error(errorMessage);

				currentValue = stOldDataVariable;
			}
			catch (ReverseArrayBoundsException ex)
			{
				string errorMessage = string.Format(Strings.ReverseArrayBoundsException_Message, ex.GetLowerBound(), ex.GetUpperBound());
				APEnvironment.MessageService.Error(errorMessage);

				currentValue = stOldDataVariable;
			}
			catch (UnknownUserDefinedTypeException ex)
			{
				string errorMessage = string.Format(Strings.UnknownUserDefinedTypeException_Message, ex.TypeName);
				APEnvironment.MessageService.Error(errorMessage);

				currentValue = stOldDataVariable;
			}
			catch (UnsupportedBaseTypeException ex)
			{
				string errorMessage = string.Format(Strings.UnsupportedBaseTypeException_Message, ex.TypeName);
				APEnvironment.MessageService.Error(errorMessage);

				currentValue = stOldDataVariable;
			}
			catch (ArrayBoundsException ex)
			{
				APEnvironment.MessageService.Error(ex.Reason.Message);

				currentValue = stOldDataVariable;
			}

			return false;
		}

		public void Replace(int nPositionOffset, int nLength, string stReplacement, IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree)
		{
			// The used table visu does not support inplace editing
		}

		#endregion

		#region ITableElementDataArrayUpdater Members

		/// <summary>
		/// Checks only elements whose installed description implements
		/// IVisualElementIdentification5 and carries "UpdateDataArray", and stops at the first
		/// changed declaration. A node is skipped when its variable is empty, the element is not a
		/// GenericVisualElem, no information was stored, or evaluation yields null.
		/// </summary>
		public bool HasArrayDeclarationChanged(IVisualElem visualElem, Guid guidOwningObject)
		{
			bool bHasArrayDeclarationChanged = false;

			this.DetermineAllVisuElementsOfCurrentProfile();

			string stKeyValue = this.GetVisuElementHashtableKey(visualElem.ElementName, visualElem.TypeName);

			IVisualElementIdentification visualElementDescription = null;

			if (_htVisuElementsOfCurrentProfile != null && _htVisuElementsOfCurrentProfile.TryGetValue(stKeyValue, out visualElementDescription))
			{
				IVisualElementIdentification5 visualElementDesc5 = visualElementDescription as IVisualElementIdentification5;

				if (visualElementDesc5 != null && visualElementDesc5.HasAttribute("UpdateDataArray"))
				{
					VisualizationContext visualizationContext = DataArrayComplexPropertyChangeListener.CreateVisualizationContext(guidOwningObject);

					ITypeNode[] arTypedNodesWithAttribute = Utilities.FindTypeNodesByAttribute(visualElem.DescriptionTree, "TwoDimensionalArray");

					if (arTypedNodesWithAttribute != null)
					{
						int iLength = arTypedNodesWithAttribute.Length;
						
						int iIndex = 0;
						while (iIndex < iLength && !bHasArrayDeclarationChanged)
						{
							IBasicTypeNode currBasicTypeNode = arTypedNodesWithAttribute[iIndex] as IBasicTypeNode;
							if (currBasicTypeNode != null)
							{
								string stTableDataVariable = currBasicTypeNode.Value as string;

								if (!string.IsNullOrEmpty(stTableDataVariable) && visualElem is GenericVisualElem)
								{
									GenericVisualElem genVisuElem = (GenericVisualElem)visualElem;

									string stDataVarInfoMemberPath = string.Format("{0}.{1}", currBasicTypeNode.CompletePath, ARRAY_TYPE_MEMBER);

									IVisualElemMember visualElemMember = genVisuElem.GetVisualElemMember(stDataVarInfoMemberPath, false, null);
									if (visualElemMember != null && visualElemMember.Value != null && visualElemMember.Value is DataVariableInformation)
									{
										DataVariableInformation currentDataVarInfo = (DataVariableInformation)visualElemMember.Value;
										ITableModel currentTableModelInstance = DataVariableEvaluator.Instance.Evaluate(stTableDataVariable, visualizationContext);
										if (currentTableModelInstance != null)
										{
											DataVariableInformation currVarInfo = new DataVariableInformation(currentTableModelInstance);
											currVarInfo.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(stTableDataVariable, visualizationContext);

											// Declaration texts are compared ignoring case, so a
											// difference only in letter case does not count as a
											// change.
											bHasArrayDeclarationChanged = !currVarInfo.DataArrayType.Equals(currentDataVarInfo.DataArrayType, StringComparison.OrdinalIgnoreCase);
										}
									}
								}
							}

							iIndex++;
						}
					}
				}
			}

			return bHasArrayDeclarationChanged;
		}

		/// <summary>
		/// Unlike HasArrayDeclarationChanged, this ignores the profile table and visits every
		/// "TwoDimensionalArray" node, replacing the stored information with a fresh evaluation.
		/// Nodes without stored information stay without it, and evaluation exceptions are not
		/// caught here.
		/// </summary>
		public void UpdateDataArray(IVisualElem visualElem, Guid guidOwningObject)
		{
			VisualizationContext visualizationContext = DataArrayComplexPropertyChangeListener.CreateVisualizationContext(guidOwningObject);

			ITypeNode[] arTypedNodesWithAttribute = Utilities.FindTypeNodesByAttribute(visualElem.DescriptionTree, "TwoDimensionalArray");

			if (arTypedNodesWithAttribute != null)
			{
				foreach (ITypeNode typNode in arTypedNodesWithAttribute)
				{
					IBasicTypeNode currBasicTypeNode = typNode as IBasicTypeNode;
					if (currBasicTypeNode != null)
					{
						string stTableDataVariable = currBasicTypeNode.Value as string;

						if (!string.IsNullOrEmpty(stTableDataVariable) && visualElem is GenericVisualElem)
						{
							GenericVisualElem genVisuElem = (GenericVisualElem)visualElem;

							string stDataVarInfoMemberPath = string.Format("{0}.{1}", currBasicTypeNode.CompletePath, ARRAY_TYPE_MEMBER);

							IVisualElemMember visualElemMember = genVisuElem.GetVisualElemMember(stDataVarInfoMemberPath, false, null);
							if (visualElemMember != null && visualElemMember.Value != null && visualElemMember.Value is DataVariableInformation)
							{
								DataVariableInformation currentDataVarInfo = (DataVariableInformation)visualElemMember.Value;
								ITableModel currentTableModelInstance = DataVariableEvaluator.Instance.Evaluate(stTableDataVariable, visualizationContext);
								if (currentTableModelInstance != null)
								{
									DataVariableInformation currVarInfo = new DataVariableInformation(currentTableModelInstance);
									currVarInfo.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(stTableDataVariable, visualizationContext);
									visualElemMember.Value = currVarInfo;
								}
							}
						}
					}
				}
			}
		}

		#endregion
	}
}
