/*
 * Exposes editor icons as static readonly fields copied from properties of the Strings class, so
 * each property is read once when its holding class is initialized and that same Icon instance is
 * then shared by every user.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	static class Icons
	{
		internal static readonly System.Drawing.Icon DataSourceSmall = PELTELOR.ElreVia.DataSourcesEditor.Strings.DataSourceSmall;
	}

	static class CommonIcons
	{
		internal static readonly System.Drawing.Icon SmallSignatureIcon = PELTELOR.ElreVia.DataSourcesEditor.Strings.STSmall;
		internal static readonly System.Drawing.Icon SmallVarIcon = PELTELOR.ElreVia.DataSourcesEditor.Strings.VarSmall;
		internal static readonly System.Drawing.Icon SmallReadOnlyIcon = PELTELOR.ElreVia.DataSourcesEditor.Strings.ReadSmall;
		internal static readonly System.Drawing.Icon SmallWriteOnlyIcon = PELTELOR.ElreVia.DataSourcesEditor.Strings.WriteSmall;
		internal static readonly System.Drawing.Icon SmallReadWriteIcon = PELTELOR.ElreVia.DataSourcesEditor.Strings.ReadWriteSmall;
		/// <summary>
		/// The disabled variants pair with the read-only, write-only and read-write icons above.
		/// </summary>
		internal static readonly System.Drawing.Icon SmallReadOnlyDisabledIcon = PELTELOR.ElreVia.DataSourcesEditor.Strings.ReadSmallDisabled;
		internal static readonly System.Drawing.Icon SmallWriteOnlyDisabledIcon = PELTELOR.ElreVia.DataSourcesEditor.Strings.WriteSmallDisabled;
		internal static readonly System.Drawing.Icon SmallReadWriteDisabledIcon = PELTELOR.ElreVia.DataSourcesEditor.Strings.ReadWriteSmallDisabled;
		internal static readonly System.Drawing.Icon GlobeSmall = PELTELOR.ElreVia.DataSourcesEditor.Strings.GlobeSmall;
	}
}
