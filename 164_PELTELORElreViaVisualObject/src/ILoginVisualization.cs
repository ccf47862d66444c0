/*
 * Exposes login visualization errors as a string-to-string dictionary.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface ILoginVisualization
	{
		Dictionary<string, string> LoginVisuErrors { get; }
	}
}
