using System;

namespace _3S.ElreVia.TaskEditor
{
	/// <summary>
	/// Handler for profiler events.</summary>
	public delegate void ProfilerEventHandler(object sender, EventArgs e);
}
