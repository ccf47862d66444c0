using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace PELTELOR.ElreVia.BrowserCommands
{
    /// <summary>
    /// Public implementation of the ISelectionDescription2 interface
    /// </summary>
    [TypeGuid("99999999-d4a9-444e-a8d4-9b7ffef19d14")]
	public class SelectionDescription : ISelectionDescription2, ISelectionDescription
	{
		#region Properties
		/// <summary>
		/// Gets or sets the expression as part of the complete instance at the selected position
		/// </summary>
		public string Expression { get; set; }

		/// <summary>
		/// Gets or sets the instance path to be used with the selected expression
		/// May be null if no specific instance path is for this selection available
		/// </summary>
		public string InstancePath { get; set; }

		/// <summary>
		/// Gets or sets the identified legacy kind of the InstancePath
		/// </summary>
		public EInstancePathDescription InstancePathDescription { get; set; }

		/// <summary>
		/// Gets or sets the guid of the PLC object containing the expression at the selected position
		/// </summary>
		public Guid ObjectGuid { get; set; }

		/// <summary>
		/// Gets or sets the IPreCompileContext required to compute the monitoring address for
		/// the selected expression using the IIdentifierHelper interface
		/// </summary>
		public IPreCompileContext PreCompileContext { get; set; }

		/// <summary>
		/// Gets or sets the handle of the project containing the value
		/// </summary>
		public int ProjectHandle { get; set; }

		#endregion  Properties
	}
}
