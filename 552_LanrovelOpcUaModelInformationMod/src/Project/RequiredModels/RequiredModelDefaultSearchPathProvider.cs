using System;

namespace Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels
{
	public class RequiredModelDefaultSearchPathProvider : IRequiredModelDefaultSearchPathProvider
	{
		private readonly string searchPath;

		/// <summary>
		/// The mapping editor plug-in (626) names its search path; an empty one keeps the default.
		/// </summary>
		public RequiredModelDefaultSearchPathProvider(string searchPath = null)
		{
			this.searchPath = searchPath;
		}

		/// <summary>
		/// Builds the path under the machine-wide common application data folder, shared by all
		/// users.
		/// </summary>
		public string GetRequiredModelDefaultSearchPath()
		{
			if (!string.IsNullOrEmpty(searchPath))
			{
				return searchPath;
			}

			return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TODO", "OpcUaModelEditor", "CustomModels");
		}
	}
}
