/*
 * Pairs an index offset with its sorted parameter templates; IndexParameterInst.TakeOverInstData
 * selects the pair whose offset matches.
 */
namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
	internal class IndexOffsetParamTemplatePair
	{
		public IndexOffsetParamTemplatePair(ushort indexOffset, LanrovelParamTemplate[] sortedParamTemplateList)
		{
			IndexOffset = indexOffset;
			SortedParameterTemplateList = sortedParamTemplateList;
		}

		public ushort IndexOffset { get; }
		public LanrovelParamTemplate[] SortedParameterTemplateList { get; }
	}
}
