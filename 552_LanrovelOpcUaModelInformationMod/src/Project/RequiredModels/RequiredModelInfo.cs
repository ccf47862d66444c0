/*
 * Plain data record pairing a required model's file name and model info with two usage flags.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels
{
	public class RequiredModelInfo
	{
		public string FileName { get; set; }
		public ModelInfo ModelInfo { get; set; }
		public bool UsedInMainModel { get; set; }
		public bool Referenced { get; set; }

	}
}
