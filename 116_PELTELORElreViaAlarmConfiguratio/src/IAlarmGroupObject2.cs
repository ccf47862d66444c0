namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// 
	/// Alarm framework interfaces
	/// 

	///----------------------------------------------------------------------------------------------
	///	Interface IAlarmColumnLookup
	///----------------------------------------------------------------------------------------------
	/// <summary>
	/// Implementors of this interface are used to assign alarm configuraiton properties to side conditions
	/// on alarm tables within an alarm configuration view.
	/// </summary>

	//**********************************************************************************************
	//	Interface IAlarmColumnLookup
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarmColumnLookup
	{
		/// <summary>
		/// Gets the column index for distinct alarm configuration properties.
		/// </summary>
		/// <param name="prop">The alarm configuration property</param>
		/// <returns>The column index or -1 for one of the properties EditorPosition.MessageNotifiableMessage and 
		/// EditorPosition.LatchVariableNotifiableVariable1 if these columns are not visible. See method InsertColumn of view 
		/// delegate IProjectView3LanguageModel.</returns>
		int GetColumnIndex( AlarmProperty prop );
		
		/// <summary>
		/// Gets alarm configuration property for a column index.
		/// </summary>
		/// <param name="iColumnIndex">The column index</param>
		/// <returns>The alarm configuration property</returns>
		AlarmProperty GetProperty( int iColumnIndex );
	}
	
	//**********************************************************************************************
	//	Interface IAlarmColumnLookup2
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarmColumnLookup2 : IAlarmColumnLookup
	{
		/// <summary>
		/// Initialize must be called as first method. It sets default constant values for the
		/// visible columns of the columns classes. 
		/// </summary>
		/// <param name="iCountMessageColumns"></param>
		/// <param name="iCountLatchVariables"></param>
		void Initialize(int iCountMessageColumns, int iCountLatchVariables);

		/// <summary>
		/// Returns the number of columns for single messages.
		/// </summary>
		int CountMessageColumns
		{
			// Set by Initialize; read it only after Initialize has been called.
			get;
		}

		/// <summary>
		/// Returns the number of columns for latch variables.
		/// </summary>
		int CountLatchVariables
		{
			// Also set by Initialize, from iCountLatchVariables.
			get;
		}

		/// <summary>
		/// Determines whether the column with index iColumnIndex is a column for latch 
		/// variables or not.
		/// If so the out argument is valued with the latch variable index, else -1.
		/// </summary>
		/// <param name="iColumnIndex"></param>
		/// <param name="iWhichLatchVariable"></param>
		/// <returns></returns>
		bool IsLatchVariable(int iColumnIndex, out int iWhichLatchVariable);

		/// <summary>
		/// Determines whether the column with index iColumnIndex is a column for single 
		/// messages or not.
		/// If so the out argument is valued with the index of the column, else -1.
		/// </summary>
		/// <param name="iColumnIndex"></param>
		/// <param name="iWhichMessage"></param>
		/// <returns></returns>
		bool IsMessageColumn(int iColumnIndex, out int iWhichMessage);
	}
	
	///----------------------------------------------------------------------------------------------
	/// Interface IAdditionalParameterStructureColumnLookup
	///----------------------------------------------------------------------------------------------
	
	//**********************************************************************************************
	//	Interface IAdditionalParameterStructureColumnLookup
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAdditionalParameterStructureColumnLookup
	{
		/// <summary>
		/// Maps in both directions; GetProperty(GetColumnIndex(p)) should return p for visible
		/// columns.
		/// </summary>
		int GetColumnIndex( AdditionalParameterStructureProperty prop );
		/// <summary>
		/// Gives the property for a column index.
		/// </summary>
		AdditionalParameterStructureProperty GetProperty( int iColumnIndex );
	}
}
