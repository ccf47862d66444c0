/*
 * Lists the perspectives, finds one by name, and creates, imports or loads one; ImportPerspective
 * takes an overwriteExisting flag while LoadPerspective only reads a stream. PerspectiveActivating
 * carries cancelable args with the initializer list, and PerspectiveActivated carries the
 * activated perspective.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IPerspectiveManager
	{
		IEnumerable<IPerspective> Perspectives { get; }
		IPerspective GetPerspective (string name);
		IPerspective CreatePerspective (string name);
		IPerspective ImportPerspective (Stream stream, bool overwriteExisting);
		IPerspective LoadPerspective (Stream stream);
		event EventHandler<PerspectiveActivatingEventArgs> PerspectiveActivating;
		event EventHandler<PerspectiveActivatedEventArgs> PerspectiveActivated;
	}
}
