/*
 * Contracts for the list of recently opened projects, whose entries are read, pinned and removed
 * by their index.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.FileCommands
{
   /// <summary>The recently opened projects (the pick list).</summary>
   [ReleasedInterface]
   public interface IPickListService
   {
      void Add(string stPath);

      int Count { get; }

      string GetPath(int index);

      bool IsPinned(int index);

      void Remove(int index);

      void SetPin(int index, bool pin);

      int Version { get; }
   }

   [ReleasedInterface]
   public interface IPickListService2 : IPickListService
   {
      /// <summary>
      /// Adds a path with a read-only flag that IsReadOnly then reports by index.
      /// </summary>
      void Add(string path, bool readOnly);

      bool IsReadOnly(int index);
   }
}
