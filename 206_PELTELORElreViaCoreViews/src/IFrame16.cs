/*
 * Adds a MainFormClosing event with plain EventArgs, which carry no Cancel flag for handlers to
 * set.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame16 : IFrame15
	{
		event EventHandler MainFormClosing;
	}
}
