using System;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.ManagedLibraryInternal;

namespace PELTELOR.ElreVia.LibManObject
{
	public static class ILibManItemExtensions
	{
		// Attempts to load the given items.
		// Returns null if successful, an exception if not.
		public static Exception TryLoad(this ILibManItem lmi)
		{
			if (lmi is ILibManItem2 lmi2)
				return lmi2.TryLoad();

			try
			{
				lmi.Load();
				return null;
			}
			catch (Exception ex)
			{
				return ex;
			}
		}

		public static Exception TryLoad(this ILibManItem lmi, ILibraryResolutionContext ctx)
		{
			if(lmi is ILibManItem4 lmiCtx)
			{
				return lmiCtx.TryLoad(ctx);
			}
			return TryLoad(lmi);
		}

		public static ILibManItem[] GetDependencies(this ILibManItem lmi, ILibraryResolutionContext ctx)
		{
			if (lmi is ILibManItem5 lmiCtx)
				return lmiCtx.GetDependencies(ctx);
			return lmi.GetDependencies(); 
		}

		public static IManagedLibrary GetManagedLibrary(this ILibManItem lmi, ILibraryResolutionContext ctx)
		{
			// First try the new more general interface
			if (lmi is IManagedLibManItem2 lmiMi)
			{
				var result = lmiMi.GetManagedLibrary(ctx);
				if (result != null)
				{
					return result;
				}
			}

			// Then the only possibly posisble interface that is not IManagedLibManItem2
			if (lmi is IManagedLibManItem lmiM)
			{
				if (lmiM.ManagedLibrary != null)
				{
					return lmiM.ManagedLibrary;
				}
			}

			if (lmi is IPlaceholderLibManItem placeholder)
			{
				if (placeholder.EffectiveResolution != null)
				{
					return placeholder.EffectiveResolution;
				}
			}

			return null;
		}
	}
}
