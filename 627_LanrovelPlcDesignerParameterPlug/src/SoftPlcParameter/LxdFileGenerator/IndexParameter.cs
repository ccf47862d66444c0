/*
 * Common base of IndexParameterInst and IndexParameterVar; only derived classes set index,
 * variable and templates, while the data location stays publicly settable.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
	internal class IndexParameter
	{
		public int Index { get; protected set; }
		public IVariable Variable { get; protected set; }
		public LanrovelParamTemplate[] SortedParameterTemplateList { get; protected set; }
		public DataLocationHolder DataLocationHolder { get; set; }
	}
}
