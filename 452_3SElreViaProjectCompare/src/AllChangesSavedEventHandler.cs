/*
 * Handler for IDiffView5.AllChangesSaved; it receives only the sender.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedDelegate]
	public delegate void AllChangesSavedEventHandler(Object sender);
}
