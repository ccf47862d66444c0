using System.Linq;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// <para>Base of the installer and the uninstaller: runs the items of a package's components through
    /// an item executor and records each step in a package database.</para>
    /// </summary>
    internal abstract class AbstractInstaller
    {
        protected readonly PackageInstallationContext _context;
        protected readonly AbstractItemExecutor _itemExecutor;
        protected readonly AbstractPackageDatabase _database;

        protected AbstractInstaller(PackageInstallationContext context, AbstractItemExecutor itemExecutor, AbstractPackageDatabase database)
        {
            _context = context;
            _itemExecutor = itemExecutor;
            _database = database;
        }

        /// <summary>
        /// Runs the action; the text names it in the log of the installation.
        /// </summary>
        internal abstract bool Execute(string stAction);

        /// <summary>
        /// The kind under which the database keeps the item's counters, checksums and steps: its native
        /// (not localized) kind text.
        /// </summary>
        protected static string GetItemKindText(IItem item)
        {
            return (item as IItem3)?.NativeKindText ?? item.Kind.ToString();
        }

        /// <summary>
        /// The item's reference counter, also when it was recorded under a localized kind text; null
        /// where the item is not counted.
        /// </summary>
        protected int? GetReferenceCount(IItem item)
        {
            return _database.GetReferenceCount(GetItemKindText(item), item.GetDataId(_context), (item as IItem3)?.LocalizedKindTexts.ToArray());
        }
    }
}
