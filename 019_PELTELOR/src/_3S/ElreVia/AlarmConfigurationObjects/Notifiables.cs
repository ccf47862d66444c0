/*
 * Provides a factory that lists the supported alarm notifiable kinds, along with two of those
 * kinds: one that runs an executable with parameters and one that calls a function block instance
 * with an optional parameter structure. Both turn a detail string into their settings through
 * DeriveConfiguration and report them through Details. They also expose their text to the editor's
 * search and replace: GetSearchableTextBlocks tags each text with an EditorPosition, and
 * GetContentString and Replace use the same position to find and change that text, so the three
 * must agree on how positions map to fields. The call notifiable also builds
 * StructureComponentAssignment entries from a function signature, keeps their values across
 * signature changes, and lets refactoring rewrite the instance and those values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	#region class IAlarmNotifiableFactory

	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{9A525753-9044-4495-96C0-D18F11279AE1}")]
	internal sealed class AlarmNotifiableFactory : IAlarmNotifiableFactory
	{
		/// <summary>
		/// Creates new objects on every read, so callers get independent prototypes and changing
		/// one never affects a later read.
		/// </summary>
		public IAlarmNotifiable[] SupportedInstances
		{
			get { return new IAlarmNotifiable[] { new VariableNotifiable(), new ExecuteNotifiable(), new CallNotifiable() }; }
		}
	}
	#endregion

	#region executable

	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{084D18AD-0BBB-4941-AC36-893CB95A791E}")]
	internal sealed class ExecuteNotifiable : PELTELOR.ElreVia.AlarmConfigurationObjects.AbstractNotifiable, IExecuteNotifiable, IAlarmNotifiable2
	{
		#region Fields

		/// <summary>
		/// Program to run; null or empty makes Details throw IncompleteConfigurationException.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("Executable")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private string _stExecutable;

		/// <summary>
		/// Arguments kept as separate tokens; may be null, and is rebuilt by splitting on single
		/// spaces when edited through Replace.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("Parameters")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Clone)]
		private string[] _stParameters;

		#endregion

		#region IAlarmNotifiable Members

		public string Name
		{
			get { return PELTELOR.ElreVia.AlarmConfigurationObjects.Strings.ExecuteNotifiable_Name; }
		}

		/// <summary>
		/// Rebuilds the command line by appending each parameter after one space; e.g. Executable
		/// "tool.exe" with parameters ["-a", "b"] yields "tool.exe -a b". Throws when no executable
		/// is configured, so callers showing details must handle that case.
		/// </summary>
		public string Details
		{
			get
			{
				if (string.IsNullOrEmpty(this._stExecutable))
				{
					throw new IncompleteConfigurationException(this);
				}
				StringBuilder details = new StringBuilder();
				details.Append(_stExecutable);
				if (this._stParameters != null && 0 < this._stParameters.Length)
				{
					for (int i = 0; i < this._stParameters.Length; i++)
					{
						details.Append(" ").Append(this._stParameters[i]);
					}
				}
				return details.ToString();
			}
		}

		#endregion

		#region IExecuteNotifiable Members

		public string Executable
		{
			get { return this._stExecutable; }
			set { this._stExecutable = value; }
		}

		public string[] Parameters
		{
			get { return this._stParameters; }
			set { this._stParameters = value; }
		}

		public IAlarmNotifiable NewInstance
		{
			get { return new ExecuteNotifiable(); }
		}

		#endregion

		#region IAlarmNotifiable2

		/// <summary>
		/// Yields up to two blocks, one for the executable and one for the parameters joined with
		/// single spaces, each tagged with its own editor position so GetContentString and Replace
		/// can later locate the same text.
		/// </summary>
		public PELTELOR.ElreVia.Core.Objects.SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition, int iIndex)
		{
			List<PELTELOR.ElreVia.Core.Objects.SearchableTextBlock> blocks = new List<PELTELOR.ElreVia.Core.Objects.SearchableTextBlock>();

			if (!string.IsNullOrEmpty(this._stExecutable))
			{
				AlarmConfigurationChildObject.AddSearchableTextBlock(blocks, this._stExecutable, EditorPosition.ExecuteNotifiableExecutable, tablePosition);
			}
			if (this._stParameters != null && 0 < this._stParameters.Length)
			{
				string executableParameters = string.Join(" ", this._stParameters);
				AlarmConfigurationChildObject.AddSearchableTextBlock(blocks, executableParameters, EditorPosition.ExecuteNotifiableParameters, tablePosition);
			}
			return blocks.ToArray();
		}

		/// <summary>
		/// Returns the text a search block at this position refers to, joining parameters with
		/// single spaces exactly as GetSearchableTextBlocks does, so offsets computed on one match
		/// the other; any other position gives an empty string.
		/// </summary>
		public string GetContentString(EditorPosition position)
		{
			string docContent = string.Empty;

			switch (position)
			{
				case EditorPosition.ExecuteNotifiableExecutable:
					docContent = this._stExecutable;
					break;
				case EditorPosition.ExecuteNotifiableParameters:
					docContent = string.Join(" ", this._stParameters);
					break;
			}

			return docContent;
		}

		/// <summary>
		/// Edits the field named by position in place; for parameters it joins them, applies the
		/// replacement to the joined text and splits again, so a replacement containing spaces
		/// changes the number of parameters. Returns null in every case.
		/// </summary>
		public PELTELOR.ElreVia.Core.Messages.IMessage Replace(PELTELOR.ElreVia.AlarmConfigurationObjects.EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
		{
			switch (position)
			{
				case EditorPosition.ExecuteNotifiableExecutable:
					AlarmCommon.Replace(ref this._stExecutable, nPositionOffset, nLength, stReplacement);
					break;

				case EditorPosition.ExecuteNotifiableParameters:
					string stParameterList = string.Join(" ", this._stParameters);
					AlarmCommon.Replace(ref stParameterList, nPositionOffset, nLength, stReplacement);
					// Splitting without RemoveEmptyEntries means adjacent spaces in the edited
					// text yield empty parameters.
					this._stParameters = stParameterList.Split(' ');
					break;
			}
			return null;
		}

		public bool IsSupportedExpression(PELTELOR.ElreVia.Core.LanguageModel.IExpression expression)
		{
			/*
			 * Strings are supported by global construct.
			 * Integers are supported because we accept numeric string parameters.
			 * Enumeration literals are supported because we accept enumeration literal strings.
			 */
			return true;
		}

		/// <summary>
		/// Resets the configuration from one line: the first space-separated token becomes the
		/// executable and the rest become parameters, with runs of spaces ignored; e.g. "  run.exe
		/// -x   1 " gives executable "run.exe" and parameters ["-x", "1"]. Blank or whitespace-only
		/// input leaves an empty executable and null parameters. Always returns true.
		/// </summary>
		public bool DeriveConfiguration(string stDetail)
		{
			/*
			 * Schema: Executable Params[]
			 * Separator: ' ' (space)
			 */
			_stParameters = null;
			if (string.IsNullOrWhiteSpace(stDetail))
			{
				_stExecutable = string.Empty;
			}
			else
			{
				string[] vals = stDetail.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				_stExecutable = vals[0];
				if (1 < vals.Length)
				{
					// Copies tokens 1 to n-1, so a single token leaves the parameters null rather
					// than an empty array.
					_stParameters = new string[vals.Length - 1];
					for (int i = 1; i < vals.Length; i++)
					{
						_stParameters[i - 1] = vals[i];
					}
				}
			}

			return true;
		}

		#endregion
	}

	#endregion

	#region call

	/// <summary>
	/// Calls a function block instance named by an expression, optionally passing an additional
	/// parameter structure whose components are held as StructureComponentAssignment entries; a
	/// component's list index doubles as its row in encoded editor positions.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{9EE2FB53-BA71-45d8-B2AD-EDFD743D1513}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
	internal sealed class CallNotifiable
		: PELTELOR.ElreVia.AlarmConfigurationObjects.AbstractNotifiable,
		ICallNotifiable,
		PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring.ISupportsRefactoringRenameOperation,
		PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring.ISupportsRefactoringRemoveOperation,
		PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring.ISupportsGenericRefactoringOperation,
		IAlarmNotifiable2, IHasExpression
	{
		#region Fields

		/// <summary>
		/// The instance expression text; DeriveConfiguration sets it only when the text parses as a
		/// component access expression.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("FunctionblockInstance")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private string _stFunctionblockInstance;

		/// <summary>
		/// Name of the structure used for extra call parameters, compared case-insensitively with a
		/// signature's name in UsesAdditionalParameterStructure.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("AdditionalParameterStructure")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private string _stAdditionalParameterStructure;

		/// <summary>
		/// Untyped list whose elements are cast to IStructureComponentAssignment on every read, so
		/// any other element type fails at the cast.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("StructureComponentAssignments")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Clone)]
		private ArrayList _structureComponentAssignments = new ArrayList();

		#endregion

		#region Static Methods and Fields

		/// <summary>
		/// Used as a set: keys are the accepted TypeClass values and every value is null; filled
		/// once by the static constructor and only read afterwards.
		/// </summary>
		private static Hashtable s_SupportedTypes;

		static CallNotifiable()
		{
			CallNotifiable.s_SupportedTypes = new Hashtable();

			//Bool..LReal
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Bool, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Byte, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Word, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DWord, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LWord, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.SInt, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Int, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DInt, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LInt, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.USInt, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UInt, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDInt, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.ULInt, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Real, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LReal, null);

			//String..WString
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.String, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.WString, null);

			//Time..Time of Day
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Time, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Date, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DateAndTime, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.TimeOfDay, null);

			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Pointer, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Enum, null);
			CallNotifiable.s_SupportedTypes.Add(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LTime, null);
		}

		#endregion

		#region IAlarmNotifiable Members

		public string Name
		{
			get { return PELTELOR.ElreVia.AlarmConfigurationObjects.Strings.CallNotifiable_Name; }
		}

		/// <summary>
		/// Returns the raw instance expression and throws IncompleteConfigurationException when
		/// none is set.
		/// </summary>
		public string Details
		{
			get
			{
				if (string.IsNullOrEmpty(this._stFunctionblockInstance))
				{
					throw new IncompleteConfigurationException(this);
				}
				return this._stFunctionblockInstance;
			}
		}

		#endregion

		#region ICallNotifiable Members

		public string FunctionblockInstance
		{
			get { return this._stFunctionblockInstance; }
			set { this._stFunctionblockInstance = value; }
		}

		public string AdditionalParameterStructure
		{
			get { return this._stAdditionalParameterStructure; }
			set { this._stAdditionalParameterStructure = value; }
		}

		/// <summary>
		/// The getter returns a new array, so rearranging it does not change the list, though the
		/// elements themselves are shared; the setter clears the list first, so assigning null
		/// leaves no components.
		/// </summary>
		public IStructureComponentAssignment[] StructureComponents
		{
			get
			{
				IStructureComponentAssignment[] collection = null;
				if (this._structureComponentAssignments != null)
				{
					collection = new IStructureComponentAssignment[this._structureComponentAssignments.Count];
					for (int i = 0; i < this._structureComponentAssignments.Count; i++)
					{
						collection[i] = (IStructureComponentAssignment)_structureComponentAssignments[i];
					}
				}
				return collection;
			}
			set
			{
				this._structureComponentAssignments.Clear();
				if (value != null)
				{
					this._structureComponentAssignments.AddRange(value);
				}
			}
		}

		/// <summary>
		/// Membership test against the static set; e.g. Bool, String and Pointer are accepted,
		/// while any type class not added in the static constructor is not.
		/// </summary>
		public bool IsSupportedType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass type)
		{
			return CallNotifiable.s_SupportedTypes.ContainsKey(type);
		}

		/// <summary>
		/// Builds one unfilled assignment per entry of signature.All, in order, with the entry's
		/// original name as LValue and an empty RValue; the type stays at its default when the
		/// entry has no type, and Mandatory comes from the AlarmManagerMandatoryParameter
		/// attribute. Throws InvalidPOUException, before anything is created, unless the signature
		/// is a function call.
		/// </summary>
		public IStructureComponentAssignment[] CreateStructureComponentAssignments(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature)
		{
			int parameterCount = 0;
			if (signature.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.FunctionCall)
			{
				parameterCount = signature.All.Length;
			}
			else
			{
				throw new InvalidPOUException(signature);
			}

			IStructureComponentAssignment[] collection = new IStructureComponentAssignment[parameterCount];

			for (int i = 0; i < parameterCount; i++)
			{
				StructureComponentAssignment assignment = new StructureComponentAssignment();
				collection[i] = assignment;
				assignment.LValue = signature.All[i].OrgName;
				assignment.RValue = string.Empty;
				if (null != signature.All[i].Type)
				{
					assignment.Type = signature.All[i].Type.Class;
				}
				assignment.Mandatory = signature.All[i].HasAttribute("AlarmManagerMandatoryParameter");
			}

			return collection;
		}

		#endregion

		#region IAlarmNotifiable Members

		public IAlarmNotifiable NewInstance
		{
			get { return new CallNotifiable(); }
		}

		#endregion

		#region IAlarmNotifiable2

		/// <summary>
		/// Adds one block for the instance and one per component whose RValue is set; for
		/// components the incoming tablePosition is replaced by a position encoding row i and the
		/// RValue column, so each block points at its own table cell, while iIndex is passed as the
		/// block's editor position.
		/// </summary>
		public PELTELOR.ElreVia.Core.Objects.SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition, int iIndex)
		{
			List<PELTELOR.ElreVia.Core.Objects.SearchableTextBlock> blocks = new List<PELTELOR.ElreVia.Core.Objects.SearchableTextBlock>();

			if (!string.IsNullOrEmpty(this._stFunctionblockInstance))
			{
				AlarmConfigurationChildObject.AddSearchableTextBlock(blocks, this._stFunctionblockInstance, EditorPosition.CallNotifiableFBInstance, tablePosition);
			}

			//structure component assignments
			if (this._structureComponentAssignments != null && 0 < this._structureComponentAssignments.Count)
			{
				for (int i = 0; i < this._structureComponentAssignments.Count; i++)
				{
					IStructureComponentAssignment structureComponent = (IStructureComponentAssignment)this._structureComponentAssignments[i];
					if (!string.IsNullOrEmpty(structureComponent.RValue))
					{
						int columnIndex = PELTELOR.ElreVia.AlarmConfigurationObjects.APEnvironment.AdditionalParameterStructureTableColumns.GetColumnIndex(AdditionalParameterStructureProperty.RValue);
						tablePosition = PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.Utils.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AdditionalParameterStructure, i, (byte)columnIndex);
						AlarmConfigurationChildObject.AddSearchableTextBlock(blocks, structureComponent.RValue, (EditorPosition)iIndex, tablePosition);
					}
				}
			}

			return blocks.ToArray();
		}

		/// <summary>
		/// Mirrors Replace: the instance position returns the instance text, while any other
		/// position is decoded into subelement, row and column and yields a component's RValue only
		/// when it lies in the additional parameter structure, the row exists and the column is the
		/// RValue column; every other case returns an empty string.
		/// </summary>
		public string GetContentString(EditorPosition position)
		{
			string docContent = string.Empty;

			if (position == EditorPosition.CallNotifiableFBInstance)
			{
				docContent = this._stFunctionblockInstance;
			}
			else
			{
				EmbeddedSubelement subElement = EmbeddedSubelement.NoSubelement;
				int nIndex;
				byte nCol = byte.MaxValue;
				if (PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition(position, out subElement, out nIndex, out nCol))
				{
					if (subElement == EmbeddedSubelement.AdditionalParameterStructure && null != this._structureComponentAssignments && 0 <= nIndex && nIndex < this._structureComponentAssignments.Count)
					{
						if (AdditionalParameterStructureProperty.RValue == PELTELOR.ElreVia.AlarmConfigurationObjects.APEnvironment.AdditionalParameterStructureTableColumns.GetProperty(nCol))
						{
							docContent = ((IStructureComponentAssignment)this._structureComponentAssignments[nIndex]).RValue;
						}
					}
				}
			}

			return docContent;
		}

		/// <summary>
		/// Applies the replacement to whatever text GetContentString returns for the same position
		/// and writes it back; positions that do not decode to an existing RValue cell are ignored.
		/// Returns null in every case.
		/// </summary>
		public PELTELOR.ElreVia.Core.Messages.IMessage Replace(EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
		{
			if (position == EditorPosition.CallNotifiableFBInstance)
			{
				AlarmCommon.Replace(ref this._stFunctionblockInstance, nPositionOffset, nLength, stReplacement);
			}
			else
			{
				EmbeddedSubelement subElement = EmbeddedSubelement.NoSubelement;
				int nIndex;
				byte nCol = byte.MaxValue;
				if (PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition(position, out subElement, out nIndex, out nCol))
				{
					if (subElement == EmbeddedSubelement.AdditionalParameterStructure && null != this._structureComponentAssignments && 0 <= nIndex && nIndex < this._structureComponentAssignments.Count)
					{
						if (AdditionalParameterStructureProperty.RValue == PELTELOR.ElreVia.AlarmConfigurationObjects.APEnvironment.AdditionalParameterStructureTableColumns.GetProperty(nCol))
						{
							IStructureComponentAssignment structureComponent = (IStructureComponentAssignment)this._structureComponentAssignments[nIndex];
							string docContent = structureComponent.RValue;
							// Works on a local copy because RValue is a property and cannot be
							// passed by ref, so the result must be assigned back afterwards.
							AlarmCommon.Replace(ref docContent, nPositionOffset, nLength, stReplacement);
							structureComponent.RValue = docContent;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// False when no structure name is set; otherwise true only if the signature's original
		/// name matches it ignoring case, e.g. "MyParams" matches "MYPARAMS".
		/// </summary>
		internal bool UsesAdditionalParameterStructure(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature)
		{
			if (string.IsNullOrEmpty(this._stAdditionalParameterStructure))
			{
				return false;
			}
			return signature.OrgName.Equals(this._stAdditionalParameterStructure, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Rebuilds the components from newSignature while keeping values: non-empty RValues are
		/// indexed by LValue ignoring case and copied onto new components with the same name, and
		/// parameters absent from the new signature lose their values. E.g. old A:="x", B:="" with
		/// new parameters a and C give a:="x", C:="". The old components must be read before the
		/// final assignment, because the setter clears the list.
		/// </summary>
		internal void UpdateAdditionalParameterStructure(PELTELOR.ElreVia.Core.LanguageModel.ISignature oldSignature, PELTELOR.ElreVia.Core.LanguageModel.ISignature newSignature)
		{
			Dictionary<string, string> dicOldAssignments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			IStructureComponentAssignment[] oldComponents = StructureComponents;
			//KeepValues
			if (null != oldComponents && 0 < oldComponents.Length)
			{
				for (int iIndex = 0; iIndex < oldComponents.Length; iIndex++)
				{
					if (!string.IsNullOrEmpty(oldComponents[iIndex].RValue))
					{
						// Dictionary.Add throws ArgumentException if two old components carry
						// values under LValues that are equal ignoring case.
						dicOldAssignments.Add(oldComponents[iIndex].LValue, oldComponents[iIndex].RValue);
					}
				}
			}

			// Throws InvalidPOUException if newSignature is not a function call, before the stored
			// components are changed.
			IStructureComponentAssignment[] newComponents = CreateStructureComponentAssignments(newSignature);

			if (null != newComponents && 0 < newComponents.Length)
			{
				for (int iIndex = 0; iIndex < newComponents.Length; iIndex++)
				{
					string stValue = null;
					if (dicOldAssignments.TryGetValue(newComponents[iIndex].LValue, out stValue))
					{
						newComponents[iIndex].RValue = stValue;
					}
				}
			}

			StructureComponents = newComponents;
		}

		public bool IsSupportedExpression(PELTELOR.ElreVia.Core.LanguageModel.IExpression expression)
		{
			// Only component access expressions can serve as the instance, matching what
			// DeriveConfiguration accepts.
			return expression is PELTELOR.ElreVia.Core.LanguageModel.ICompoAccessExpression;
		}

		/// <summary>
		/// Parses the detail text as an expression and stores the text unchanged as the instance
		/// only when the result is a component access expression; otherwise the current instance is
		/// kept and false is returned.
		/// </summary>
		public bool DeriveConfiguration(string stDetail)
		{
			PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDetail, false, false, false, false);
			PELTELOR.ElreVia.Core.LanguageModel.ICompoAccessExpression instance = (APEnvironment.LanguageModelMgr.CreateParser(scanner) as PELTELOR.ElreVia.Core.LanguageModel.IParser2).ParseExpression() as PELTELOR.ElreVia.Core.LanguageModel.ICompoAccessExpression;
			bool bValid = null != instance;

			if (null != instance)
			{
				_stFunctionblockInstance = stDetail;
			}

			return bValid;
		}

		#endregion

		#region ISupportsRefactoringRenameOperation Members

		/// <summary>
		/// Decides by the node's position: when its low eight bits equal the instance position, the
		/// instance text is rewritten; otherwise the full position is decoded, and an additional
		/// parameter structure position rewrites the RValue of the component at the decoded row.
		/// Returns whether anything was rewritten.
		/// </summary>
		public bool Rename(PELTELOR.ElreVia.Refactoring.IRefactoringRenameOperation renameOperation, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node)
		{
			bool bReplaced = false;
			EditorPosition position = (EditorPosition)(node.Position & 0xFF);

			//From InstanceName property
			if (EditorPosition.CallNotifiableFBInstance == position)
			{
				this._stFunctionblockInstance = AlarmCommon.Replace(this._stFunctionblockInstance, renameOperation, node);
				bReplaced = true;
			}
			else
			{
				EmbeddedSubelement enSubelement = EmbeddedSubelement.NoSubelement;
				int nIndex;
				byte byCol = byte.MaxValue;
				position = (EditorPosition)node.Position;
				PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition(position, out enSubelement, out nIndex, out byCol);
				//From AdditionalParameterStructure encoded editor position
				if (EmbeddedSubelement.AdditionalParameterStructure == enSubelement)
				{
					IStructureComponentAssignment assign = this._structureComponentAssignments[nIndex] as IStructureComponentAssignment;
					assign.RValue = AlarmCommon.Replace(assign.RValue, renameOperation, node);
					bReplaced = true;
				}
			}

			return bReplaced;
		}

		/// <summary>
		/// This overload never renames anything and returns false for every call.
		/// </summary>
		public bool Rename(PELTELOR.ElreVia.Refactoring.IRefactoringRenameOperation renameOperation, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node, byte byCol)
		{
			return false;
		}

		#endregion

		#region ISupportsRefactoringRemoveOperation Members

		/// <summary>
		/// Removal is handled as a generic text refactoring of the referenced component value; the
		/// object itself is never marked for deletion.
		/// </summary>
		public bool Remove(PELTELOR.ElreVia.Refactoring.IRefactoringHelper3 refactoringHelper3, PELTELOR.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent, PELTELOR.ElreVia.Refactoring.ICrossRefCollection crossReferences, Guid objectGuid, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node, out bool bDeleteObject)
		{
			bDeleteObject = false;
			return Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
		}

		#endregion

		#region ISupportsGenericRefactoringOperation Members

		/// <summary>
		/// Decodes the node position and, for an additional parameter structure row within the
		/// list, lets the refactoring helper rewrite that component's RValue; the value is written
		/// back only when the helper reports a change, and empty values are left alone. Other
		/// positions, including the instance, return false.
		/// </summary>
		public bool Refactor(PELTELOR.ElreVia.Refactoring.IRefactoringHelper3 refactoringHelper3, PELTELOR.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent, PELTELOR.ElreVia.Refactoring.ICrossRefCollection crossReferences, Guid objectGuid, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node)
		{
			bool bModified = false;
			EmbeddedSubelement subElement = EmbeddedSubelement.NoSubelement;
			int nIndex;
			byte byCol = byte.MaxValue;
			EditorPosition position = (EditorPosition)node.Position;
			PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition(position, out subElement, out nIndex, out byCol);
			if (EmbeddedSubelement.AdditionalParameterStructure == subElement && this._structureComponentAssignments != null && nIndex < this._structureComponentAssignments.Count)
			{
				IStructureComponentAssignment structureComponent = this._structureComponentAssignments[nIndex] as IStructureComponentAssignment;
				string docContent = structureComponent.RValue;
				if (!string.IsNullOrEmpty(docContent))
				{
					bModified = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref docContent);
				}
				if (bModified)
				{
					structureComponent.RValue = docContent;
				}
			}
			return bModified;
		}

		#endregion

		#region IHasExpression Members

		/// <summary>
		/// Determines code expressions within the notifiable
		/// </summary>
		/// <returns>A collection of code expressions</returns>
		public ICollection<string> DetermineExpressions()
		{
			// Collects each non-empty component RValue in list order; the instance expression
			// itself is not included.
			List<string> expressions = new List<string>();
			IStructureComponentAssignment[] assigns = this.StructureComponents;
			if (null != assigns && 0 < assigns.Length)
			{
				for (int iIndex = 0; iIndex < assigns.Length; iIndex++)
				{
					if (!string.IsNullOrEmpty(assigns[iIndex].RValue))
					{
						expressions.Add(assigns[iIndex].RValue);
					}
				}
			}
			return expressions;
		}

		#endregion
	}
	#endregion
}
