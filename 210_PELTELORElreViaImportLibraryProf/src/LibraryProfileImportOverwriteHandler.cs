/*
 * Lets a caller decide whether an import replaces a conflicting stored entry.
 */
namespace PELTELOR.ElreVia.ImportLibraryProfile
{
	delegate bool LibraryProfileImportOverwriteHandler(LibraryProfileEntry existingEntry, LibraryProfileEntry newEntry);
}
