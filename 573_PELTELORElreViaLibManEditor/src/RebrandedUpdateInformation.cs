namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Update information for a rebranded library. The base class receives the versions in the
    /// caller's order, while AvailableUpdateItems holds the same libraries reversed.
    /// </summary>
    internal class RebrandedUpdateInformation : UpdateInformation
    {
        // The latest version comes at position 0, but it is needed at the last position. That's why the items are added backwards.
        internal readonly LibManObject.IManagedLibrary[] AvailableUpdateItems;
        internal LibManObject.IManagedLibrary SelectedUpdateItem;

        // ----------------------------- constructor -----------------------------

        internal RebrandedUpdateInformation(string stDisplayName, LibManObject.IManagedLibrary[] availableUpdateItems)
            : base(stDisplayName, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(availableUpdateItems, manlib => manlib.Version)), /*Command used for updates...*/ string.Empty)
        {
            Utilities.LList<LibManObject.IManagedLibrary> rebrandedLibraryArray = new Utilities.LList<LibManObject.IManagedLibrary>();
            // Reverses the order, so the caller's last element becomes item 0. The node treats
            // item 0 as the newest version.
            for (int i = availableUpdateItems.Length - 1; 0 <= i; --i)
            {
                rebrandedLibraryArray.Add(availableUpdateItems[i]);
            }
            AvailableUpdateItems = rebrandedLibraryArray.ToArray();
        }
    }
}
