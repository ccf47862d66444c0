/*
 * Index parameter built from an instance: the constructor sets only the index, and
 * TakeOverInstData must run afterwards to copy the variable, source kind, existence data and the
 * template list for one index offset.
 */
using System;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
	internal class IndexParameterInst : IndexParameter
	{
		public LanrovelParamInst OrgLanrovelParamInst { get; private set; }
		public LanrovelParamExist LanrovelParamExist { get; set; }
		public DefType ParameterSource { get; private set; }

		public IndexParameterInst(int index)
		{
			this.Index = index;
		}

		public void TakeOverInstData(LanrovelParamInst inst, int relevantIndexOffset)
		{
			OrgLanrovelParamInst = inst;
			Variable = inst.Variable;
			ParameterSource = (inst is LanrovelParamInstMotionNode) ? DefType.MotionNode : DefType.Inst;
			LanrovelParamExist = inst.LanrovelParamExist;
			// The first pair with a matching offset wins; if none matches, the template list is
			// left unchanged, which is null on a fresh object.
			foreach (IndexOffsetParamTemplatePair i in inst.LanrovelParamExist.GetSortedParameterTemplateList())
			{
				if (i.IndexOffset == relevantIndexOffset)
				{
					SortedParameterTemplateList = i.SortedParameterTemplateList;
					break;
				}
			}
		}

		public enum DefType
		{
			Inst,
			MotionNode,
			Var
		}
	}
}
