/*
 * Index parameter built from a single variable parameter: it takes that parameter's variable and
 * index, and the parameter itself serves as its only template.
 */
using System;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
	internal class IndexParameterVar : IndexParameter
	{
		public LanrovelParamVar LanrovelParamVar { get; private set; }

		public IndexParameterVar(LanrovelParamVar lanrovelParamVar)
		{
			this.LanrovelParamVar = lanrovelParamVar;
			Variable = lanrovelParamVar.Variable;
			Index = lanrovelParamVar.Index;
			SortedParameterTemplateList = new LanrovelParamTemplate[]
			{
				lanrovelParamVar
			};
		}
	}
}
