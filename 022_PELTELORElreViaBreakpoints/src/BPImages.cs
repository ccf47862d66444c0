/*
 * Turns sixteen embedded icon resources into bitmaps once, in the static constructor, and keeps
 * them in static read-only fields. The fields form four families: code breakpoints, watchpoints,
 * data breakpoints and data watchpoints, each with enabled, hit, disabled and conditional
 * variants. GetImageForBreakpoint reads a breakpoint's state and returns one of these shared
 * bitmaps. It picks the family from Watchpoint and IsDataBreakpoint on IBP5, and the variant from
 * IsEnabled, IsHit and the IBP3 condition. Every caller gets the same Image instances, so they are
 * shared by all uses.
 */
namespace PELTELOR.ElreVia.Breakpoints
{
	using System.Drawing;

	using PELTELOR.ElreVia.Core.Imaging;
	using PELTELOR.ElreVia.Breakpoints;

	/// <summary>
	/// Class BPImages holds the images for breakpoints
	/// </summary>
	internal class BPImages
	{

		/// <summary>
		/// Plain code breakpoint images come first, followed by their _WP watchpoint counterparts;
		/// being static readonly, all of them can be assigned only in the static constructor.
		/// </summary>
		public static readonly Image IMAGE_ENABLED;
		public static readonly Image IMAGE_ENABLEDHIT;
		public static readonly Image IMAGE_DISABLED;
		public static readonly Image IMAGE_ENABLED_CONDITIONAL;
		public static readonly Image IMAGE_ENABLED_WP;
		public static readonly Image IMAGE_ENABLED_WP_CONDITIONAL;
		public static readonly Image IMAGE_ENABLEDHIT_WP;
		public static readonly Image IMAGE_DISABLED_WP;

		/// <summary>
		/// Data breakpoint images in the same four variants, followed by the data watchpoint
		/// counterparts.
		/// </summary>
		public static readonly Image IMAGE_DATAENABLED;
		public static readonly Image IMAGE_DATAENABLEDHIT;
		public static readonly Image IMAGE_DATADISABLED;
		public static readonly Image IMAGE_DATAENABLED_CONDITIONAL;
		public static readonly Image IMAGE_ENABLED_DATAWP;
		public static readonly Image IMAGE_ENABLED_DATAWP_CONDITIONAL;
		public static readonly Image IMAGE_ENABLEDHIT_DATAWP;
		public static readonly Image IMAGE_DISABLED_DATAWP;

		/// <summary>
		/// Runs once, before any member is first used, so every field is set before
		/// GetImageForBreakpoint reads it. Each icon is fetched with typeof(BreakpointNode) and the
		/// full resource name; if any lookup or conversion throws, every later access to the class
		/// raises TypeInitializationException.
		/// </summary>
		static BPImages()
		{
			Icon breakpoint = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledBreakpoint.ico");
			Icon breakpointhit = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledHitBreakpoint.ico");
			Icon breakpointdisabled = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.DisabledBreakpoint.ico");
			Icon breakpointconditional = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledConditionalBreakpoint.ico");

			// Bitmap.FromHicon builds a Bitmap from the native icon handle, so each field holds a
			// bitmap rather than the Icon object.
			IMAGE_ENABLED                 = Bitmap.FromHicon(breakpoint.Handle);
			IMAGE_ENABLEDHIT              = Bitmap.FromHicon(breakpointhit.Handle);
			IMAGE_DISABLED                = Bitmap.FromHicon(breakpointdisabled.Handle);
			IMAGE_ENABLED_CONDITIONAL     = Bitmap.FromHicon(breakpointconditional.Handle);

			Icon watchpoint = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledWatchpoint.ico");
			Icon watchpointhit = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledHitWatchpoint.ico");
			Icon watchpointdisabled = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.DisabledWatchpoint.ico");
			Icon watchpointconditional = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledConditionalWatchpoint.ico");

			IMAGE_ENABLED_WP              = Bitmap.FromHicon(watchpoint.Handle);
			IMAGE_ENABLEDHIT_WP           = Bitmap.FromHicon(watchpointhit.Handle);
			IMAGE_DISABLED_WP             = Bitmap.FromHicon(watchpointdisabled.Handle);
			IMAGE_ENABLED_WP_CONDITIONAL  = Bitmap.FromHicon(watchpointconditional.Handle);


			Icon databreakpoint = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledDataBreakpoint.ico");
			Icon databreakpointhit = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledHitDataBreakpoint.ico");
			Icon databreakpointdisabled = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.DisabledDataBreakpoint.ico");
			Icon databreakpointconditional = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledConditionalDataBreakpoint.ico");

			IMAGE_DATAENABLED             = Bitmap.FromHicon(databreakpoint.Handle);
			IMAGE_DATAENABLEDHIT          = Bitmap.FromHicon(databreakpointhit.Handle);
			IMAGE_DATADISABLED            = Bitmap.FromHicon(databreakpointdisabled.Handle);
			IMAGE_DATAENABLED_CONDITIONAL = Bitmap.FromHicon(databreakpointconditional.Handle);


			Icon databreakpointwp = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledDataWatchpoint.ico");
			Icon databreakpointhitwp = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledHitDataWatchpoint.ico");
			Icon databreakpointdisabledwp = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.DisabledDataWatchpoint.ico");
			Icon databreakpointconditionalwp = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledConditionalDataWatchpoint.ico");

			IMAGE_ENABLED_DATAWP              = Bitmap.FromHicon(databreakpointwp.Handle);
			IMAGE_ENABLEDHIT_DATAWP           = Bitmap.FromHicon(databreakpointhitwp.Handle);
			IMAGE_DISABLED_DATAWP             = Bitmap.FromHicon(databreakpointdisabledwp.Handle);
			IMAGE_ENABLED_DATAWP_CONDITIONAL  = Bitmap.FromHicon(databreakpointconditionalwp.Handle);
		}

		/// <summary>
		/// Precedence is fixed: family first (watchpoint, then data), then disabled over
		/// everything, then hit over conditional, then plain enabled. For example, an enabled data
		/// watchpoint that is hit and also has a condition returns IMAGE_ENABLEDHIT_DATAWP, because
		/// IsHit is tested first. Every branch assigns one of the sixteen fields. The argument must
		/// be non-null, because IsEnabled is read on it in every branch.
		/// </summary>
		public static Image GetImageForBreakpoint(IBP breakpoint)
		{
			Image img = null;
			// A breakpoint that does not implement IBP5 can never be treated as a watchpoint or
			// data breakpoint, so it always gets a plain code breakpoint image.
			IBP5 breakpointEx = breakpoint as IBP5;
			// watch point
			if (breakpointEx != null && breakpointEx.Watchpoint)
			{
				// data breakpoints
				if (breakpointEx.IsDataBreakpoint())
				{
					// approved
					if (breakpoint.IsEnabled)
					{
						// hit
						if (breakpoint.IsHit)
						{
							img = BPImages.IMAGE_ENABLEDHIT_DATAWP;
						}
						else if (breakpoint as IBP3 != null && !string.IsNullOrEmpty((breakpoint as IBP3).Condition))
						{
							// Counts as conditional only if the object also implements IBP3 and
							// its Condition is neither null nor empty; a whitespace-only condition
							// still counts.
							img = BPImages.IMAGE_ENABLED_DATAWP_CONDITIONAL;
						}
						else
						{
							img = BPImages.IMAGE_ENABLED_DATAWP;
						}
					}
					// disabled
					else
					{
						// Disabled wins even when IsHit is true or a condition is set, because
						// those are tested only in the enabled branch.
						img = BPImages.IMAGE_DISABLED_DATAWP;
					}
				}
				// code breakpoints
				else
				{
					// approved
					if (breakpoint.IsEnabled)
					{
						// hit
						if (breakpoint.IsHit)
						{
							img = BPImages.IMAGE_ENABLEDHIT_WP;
						}
						else if (breakpoint as IBP3 != null && !string.IsNullOrEmpty((breakpoint as IBP3).Condition))
						{
							img = BPImages.IMAGE_ENABLED_WP_CONDITIONAL;
						}
						else
						{
							img = BPImages.IMAGE_ENABLED_WP;
						}
					}
					// disabled
					else
					{
						img = BPImages.IMAGE_DISABLED_WP;
					}
				}
			}
			// breakpoint
			else
			{
				// data breakpoints
				if (breakpointEx != null && breakpointEx.IsDataBreakpoint())
				{
					// approved
					if (breakpoint.IsEnabled)
					{
						// hit
						if (breakpoint.IsHit)
						{
							// Reached only when IBP5 is implemented, Watchpoint is false and
							// IsDataBreakpoint returns true.
							img = BPImages.IMAGE_DATAENABLEDHIT;
						}
						else if (breakpoint as IBP3 != null && !string.IsNullOrEmpty((breakpoint as IBP3).Condition))
						{
							img = BPImages.IMAGE_DATAENABLED_CONDITIONAL;
						}
						else
						{
							img = BPImages.IMAGE_DATAENABLED;
						}
					}
					// disabled
					else
					{
						img = BPImages.IMAGE_DATADISABLED;
					}
				}
				// code breakpoints
				else
				{
					// approved
					if (breakpoint.IsEnabled)
					{
						// hit
						if (breakpoint.IsHit)
						{
							// Plain code breakpoints end here, including every breakpoint that
							// does not implement IBP5.
							img = BPImages.IMAGE_ENABLEDHIT;
						}
						else if (breakpoint as IBP3 != null && !string.IsNullOrEmpty((breakpoint as IBP3).Condition))
						{
							img = BPImages.IMAGE_ENABLED_CONDITIONAL;
						}
						else
						{
							img = BPImages.IMAGE_ENABLED;
						}
					}
					// disabled
					else
					{
						img = BPImages.IMAGE_DISABLED;
					}
				}
			}

			return img;
		}

	}
}
