// The unit conversion object's contracts, which no part declares, written from their callers (this part, its
// editor 658, the HMI project wizard 504) and their implementations here and in 658.
namespace PELTELOR.ElreVia.UnitConversionObject
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// What decides whether a conversion is chosen: nothing, the visualization's client language (a list split by
	/// ',' or ';') or the value of a variable ("left==right"). The editor's condition column lists them in this
	/// order.
	/// </summary>
	public enum ConversionCondition
	{
		None,
		Language,
		Variable,
		// The names the editor (658) gives the same conditions.
		AlwaysValid = None,
		NO_CONDITION = None,
		ConditionIsTrue = None,
		ExpectedValue = Variable,
		VARIABLE = Variable,
		VariableValueEqualsValueList = Variable,
		LanguageSetting = Language,
		IECLANGUAGE = Language,
		VisuLanguageListMatches = Language,
		// A condition on a parameter, which the generated visualization's conversions (671) skip
		Parameter = 11200
	}

	/// <summary>
	/// One conversion of the unit conversion object.
	/// </summary>
	[ReleasedInterface]
	public interface IUnitConversionBase : IGenericObject, ICloneable
	{
		int ConversionId { get; set; }
		string ConversionName { get; set; }
		IConversionType ConversionType { get; set; }
		/// <summary>The text form of the type's settings (IConversionType.TypeSettingsInfo).</summary>
		string ConversionSetting { get; set; }
		ConversionCondition ConversionCondition { get; set; }
		string ConditionValue { get; set; }
		Guid ConversionFBGuid { get; set; }
		Guid MethodConvertGuid { get; set; }
		Guid MethodReverseGuid { get; set; }
	}

	/// <summary>
	/// The unit conversion object: its list of conversions.
	/// </summary>
	[ReleasedInterface]
	public interface IUnitConversionObject : IObject
	{
		IUnitConversionBase CreateConversion(string name, IConversionType type, string setting, ConversionCondition condition, string conditionvalue);
		IUnitConversionBase AddConversion(IUnitConversionBase conversion);
		IUnitConversionBase InsertConversionAt(int iIndex, IUnitConversionBase input);
		void SetConversionId(IUnitConversionBase conversion, int Id);
		void RemoveConversion(string name);
		List<IUnitConversionBase> ConversionList { get; }
		IUnitConversionBase GetConversion(string name);
		IUnitConversionBase GetConversion(int id);
		ushort GetNextId();
	}

	[ReleasedInterface]
	public interface IUnitConversionObject2 : IUnitConversionObject
	{
		IUnitConversionBase CreateConversion(string name, IConversionType type, string setting, ConversionCondition condition, string conditionvalue, Guid FBGuid, Guid ConvertGuid, Guid ReverseGuid);
		Guid InitPrgGuid { get; set; }
	}

	/// <summary>
	/// Replaces text of the object at a source position, with the offsets of the generated code.
	/// </summary>
	[ReleasedInterface]
	public interface IReplaceConversionPart
	{
		void ReplaceConversionPart(long nPosition, int nLength, string stReplacement);
	}

	/// <summary>
	/// Hands the refactoring of a cross reference in the object to the object.
	/// </summary>
	[ReleasedInterface]
	public interface IUnitConversionRefactoringHelper
	{
		bool Refactor(PELTELOR.ElreVia.Refactoring.IRefactoringHelper3 refactoringHelper3, PELTELOR.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent,
			PELTELOR.ElreVia.Refactoring.ICrossRefCollection crossReferences, Guid objectGuid, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node);
	}

	/// <summary>
	/// A source position in the object (see UnitConversionPosition): the conversion and the field it points at.
	/// </summary>
	[ReleasedInterface]
	public interface IUnitConversionSourcePosition
	{
		long Position { get; set; }
		int ConversionId { get; set; }
		int InfoEntry { get; set; }
		bool ConversionType { get; set; }
		bool ConditionSetting { get; set; }
		bool ConversionName { get; set; }
		long SetConversionTypePos(int ConversionId, int TypeInfo);
		long SetConditionSettingPos(int ConversionId, int ConditionInfo);
	}

	[ReleasedInterface]
	public interface IUnitConversionSourcePosition2 : IUnitConversionSourcePosition
	{
		bool TypeUsesConditionSetting { get; set; }
		bool ConditionSettingValueLeft { get; set; }
		bool SwitchableTypeRefConversionName { get; set; }
	}

	/// <summary>
	/// The editor that shows a conversion type's control; the control's changes go through its undo.
	/// </summary>
	[ReleasedInterface]
	public interface IConversionTypeControlHost
	{
		void ExecuteUndoAction(IUndoableAction action);
		void ExecuteCompoundUndoAction(IUndoableAction[] actions);
	}

	/// <summary>
	/// Makes a conversion type; the editor lists the factories by their index.
	/// </summary>
	[ReleasedInterface]
	public interface IConversionTypeFactory
	{
		int Index { get; }
		string Name { get; }
		Icon SmallIcon { get; }
		IConversionType CreateConversionType();
	}

	/// <summary>
	/// The kind of a conversion and its settings, with the control that edits them.
	/// </summary>
	[ReleasedInterface]
	public interface IConversionType : IGenericObject, ICloneable
	{
		string Name { get; }
		Icon SmallIcon { get; }
		Control CreateControl(IConversionTypeControlHost Hosteditor);
		/// <summary>The settings as text, stored as the conversion's setting.</summary>
		string TypeSettingsInfo();
		void Load(Control control, int nProjectHandle, Guid gdOwningObject, IUnitConversionBase conversion);
		void Save(Control control);
		void Update(Control control, IConversionType typeValues);
	}

	/// <summary>
	/// A type whose conversion and its reverse are ST expressions over a variable.
	/// </summary>
	[ReleasedInterface]
	public interface IConversionTypeGeneratesSTCode
	{
		string GetConversionExpression(string stVariable, IUnitConversionBase conversion, int nProjectHandle, Guid ObjGuid, out IMessage message, out List<string> lstVariableForAssignment);
		string GetRevertExpression(string stVariable, IUnitConversionBase conversion, int nProjectHandle, Guid ObjGuid, out IMessage message);
	}

	/// <summary>
	/// The type's settings as a list of texts (the values of its fields).
	/// </summary>
	[ReleasedInterface]
	public interface IImportV2TypeSettings
	{
		List<string> GetTypeSetting();
		void UpdateTypeSetting(List<string> lstUpdatedValues);
	}

	/// <summary>
	/// A type whose settings are found and replaced in: by the text the user sees, or by the generated code.
	/// </summary>
	[ReleasedInterface]
	public interface IConversionTypeReplacer : IImportV2TypeSettings
	{
		IConversionType Replace(int iPosition, short nPositionOffset, int nLength, string stReplacement);
		IConversionType ReplaceInGenCode(int iPosition, short nPositionOffset, int nLength, string stReplacement);
	}

	/// <summary>
	/// A type whose settings are source positions (InfoEntry) of messages.
	/// </summary>
	[ReleasedInterface]
	public interface IConversionTypeUsesErrorPosition
	{
		string GetPositionText(int iPosition);
		string GetContentString(int iPosition, int nLength, bool bWord);
		void Select(Control control, int iPosition);
		int GetSelection(Control control);
	}

	[ReleasedInterface]
	public interface IConversionTypeUsesErrorPosition2 : IConversionTypeUsesErrorPosition, IConversionTypeReplacer
	{
		void Select2(Control control, int iPosition, long nPositionOffset, int nLength);
		long GetSelection2(Control control, out int nLength, IUnitConversionSourcePosition convPos);
	}

	/// <summary>
	/// A type whose conversion is chosen by a condition per entry (the switchable type): its methods' bodies are ST
	/// code, and its control edits the entries' condition values.
	/// </summary>
	[ReleasedInterface]
	public interface IConversionTypeUsesConditionSetting
	{
		string GetConversionMethodBody(string stVariable, string stVarOutput, IUnitConversionBase conversion, string ParentObjName, int nProjectHandle, Guid ObjGuid, out IMessage[] messages, out List<string> lstConditionVariableForAssignment);
		string GetRevertMethodBody(string stVariable, string stVarOutput, IUnitConversionBase conversion, string ParentObjName, int nProjectHandle, Guid ObjGuid, out IMessage[] messages);
		string GetOldConditionValueOfSelection(Control control);
		int UpdateObjectAndControl(Control control, string ConditionValue, int EntryId);
		void ResetConditionValuesInObjectAndControl(Control control, IConversionType ConvType);
	}

	[ReleasedInterface]
	public interface IConversionTypeUsesConditionSetting2 : IConversionTypeUsesConditionSetting
	{
		/// <summary>The entries' condition values, "left==right" each.</summary>
		List<string> GetConditionValue();
		void UpdateConditionValue(List<string> lstUpdatedValues);
		/// <summary>The names of the conversions the entries refer to.</summary>
		ICollection<string> AllReferencedConversions();
		IConversionType Replace(int iRow, bool bLeftValue, bool bConditionVariable, short nPositionOffset, int nLength, string stReplacement, bool bUndoAction, Control control, int ConversionId);
		IConversionType ReplaceInGenCode(int iRow, bool bLeftValue, bool bConditionVariable, short nPositionOffset, int nLength, string stReplacement);
		string GetContentString2(int iPosition, int nLength, bool bWord, bool bLeftSide, bool bConditionVariable);
		void SelectValue(Control control, int iRow);
		void SelectRefConversion(Control control, int iPosition, short nPositionOffset, int nLength);
		long GetSelection(Control control, out int nRow);
	}

	/// <summary>
	/// One entry of a switchable conversion: the conversion it refers to and the condition value that chooses it.
	/// </summary>
	[ReleasedInterface]
	public interface ISwitchableTypeEntry : IGenericObject, ICloneable
	{
		int EntryId { get; set; }
		string RefConversionName { get; set; }
		string SwitchConditionValue { get; set; }
	}

	/// <summary>
	/// A type that refers to other conversions of the object.
	/// </summary>
	[ReleasedInterface]
	public interface IConversionTypeRefOtherConversions
	{
		ICollection<ISwitchableTypeEntry> RefConversionsList { get; }
	}

	/// <summary>
	/// A type whose control takes the editor's delete, cut, copy and paste commands.
	/// </summary>
	[ReleasedInterface]
	public interface IConversionTypeStandardCommand
	{
		bool CanExecuteStandardCommand(Guid commandGuid, Control control);
		void ExecuteEditDelete(Control control);
		void ExecuteCopyToClipboard(Control control);
		void ExecuteCutToClipboard(Control control);
		void ExecutePasteFromClipboard(Control control);
	}
}
