/*
 * Stores the default trace appearance in user options. Reads return a clone of the stored value,
 * or a freshly created default when none is stored. Writes keep the given object as is.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TraceObject
{
	[TypeGuid("{50BE7D3B-4043-48D9-9020-CEDB72F03468}")]
	public class TraceDefaultConfiguration :  ITraceDefaultConfiguration
	{
		public IAppearanceSettings GetDefaultAppearance()
		{
			if (UserOptions.DefaultAppearance != null)
				return (IAppearanceSettings)((ICloneable) UserOptions.DefaultAppearance).Clone();
			else
				return AppearanceSettings.CreateDefault();			
		}

		public void SetDefaultAppearance(IAppearanceSettings appearance)
		{
			UserOptions.DefaultAppearance = appearance;
		}
	}
}
