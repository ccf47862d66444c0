/*
 * Holds settings for the lengthy operation window: a localized hint and a desired height and
 * width, which default to null, 0 and 0 when not set.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedClass]
	public class LengthyOperationWindowConfiguration
	{
		public string LocalizedHint { get; set; }
		public int DesiredHeight { get; set; }
		public int DesiredWidth { get; set; }
	}
}
