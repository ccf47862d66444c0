/*
 * Mirrors the Label, Complete and Total members of IProgressStatusField as methods that each
 * receive the original field, so each customized value can build on or replace the original one.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ICustomizedProgressStatusField : ICustomizedStatusField
	{
		string GetLabel (IProgressStatusField originalStatusField);
		int GetComplete (IProgressStatusField originalStatusField);
		int GetTotal (IProgressStatusField originalStatusField);
	}
}
