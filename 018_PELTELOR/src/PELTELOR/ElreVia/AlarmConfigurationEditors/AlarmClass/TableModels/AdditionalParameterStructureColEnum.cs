namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels
{
	/// <summary>
	/// The columns of the additional parameter structure table, in the order its model adds them (written from its
	/// callers: the model's column indexes and the edit action's editor position of a row's value).
	/// </summary>
	internal enum AdditionalParameterStructureColEnum : byte
	{
		LVALUE,
		TYPE,
		MANDATORY,
		RVALUE
	}
}
