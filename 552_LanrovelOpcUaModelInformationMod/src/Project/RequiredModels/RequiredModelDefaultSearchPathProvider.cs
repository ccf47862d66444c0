using System;

namespace Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels
{
	public class RequiredModelDefaultSearchPathProvider : IRequiredModelDefaultSearchPathProvider
	{
		/// <summary>
		/// Builds the path under the machine-wide common application data folder, shared by all
		/// users.
		/// </summary>
		public string GetRequiredModelDefaultSearchPath()
		{
			return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TODO", "OpcUaModelEditor", "CustomModels");
		}
	}
}
