using System.Drawing;

using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// The icons the editor shows for itself, its nodes and the access rights of a variable. They
	/// are loaded once from the editor's strings.
	/// </summary>
	static class CommonIcons
	{
		internal static readonly Icon SmallSymbolConfigIcon = Strings.SymbolConfigSmall;
		internal static readonly Icon LargeSymbolConfigIcon = Strings.SymbolConfigSmall;
		internal static readonly Icon SmallSignatureIcon = Strings.STSmall;
		internal static readonly Icon SmallVarIcon = Strings.VarSmall;
		internal static readonly Icon SmallNamespaceIcon = Strings.NamespaceSmall;

		private static readonly Icon[] ACCESS_ICONS = { Strings.ReadSmall, Strings.WriteSmall, Strings.CallOrExecute, Strings.ReadWriteSmall, Strings.ReadExecuteSmall, Strings.WriteExecuteSmall, Strings.ReadWriteExecuteSmall };

		/// <summary>The width of the widest access icon.</summary>
		internal static readonly int SymbolAccessMaxIconWidth = System.Linq.Enumerable.Max(ACCESS_ICONS, icon => icon.Width);

		/// <summary>The icon of an access right; no access has none.</summary>
		internal static Icon GetIcon(SymbolAccess access)
		{
			switch (access)
			{
				case SymbolAccess.Read: return Strings.ReadSmall;
				case SymbolAccess.Write: return Strings.WriteSmall;
				case SymbolAccess.ReadWrite: return Strings.ReadWriteSmall;
				case SymbolAccess.Execute: return Strings.CallOrExecute;
				case SymbolAccess.ReadExecute: return Strings.ReadExecuteSmall;
				case SymbolAccess.WriteExecute: return Strings.WriteExecuteSmall;
				case SymbolAccess.ReadWriteExecute: return Strings.ReadWriteExecuteSmall;
				default: return null;
			}
		}
	}
}

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// The tool images of the symbol rights page: the same load and save icons as the device
	/// editor's rights page (059).
	/// </summary>
	static class Icons
	{
		internal static readonly Icon LoadFromDisk = DeviceCommunicationEditor.Strings.IconLoadFromDisk;
		internal static readonly Icon SaveToDisk = DeviceCommunicationEditor.Strings.IconSaveToDisk;
	}
}
