/*
 * A named perspective that can be updated, reset, activated with or without keeping the current
 * view positions, exported to a stream and removed, and that lists its view infos.
 */
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IPerspective
	{
		string Name { get; set; }
		bool UserDefined { get; set; }
		void Update ();
		void Reset ();
		void Activate (bool retainCurrentViewPositions);
		void Export (Stream stream);
		void Remove ();
		IViewInfo[] GetViewInfos ();
	}
}
