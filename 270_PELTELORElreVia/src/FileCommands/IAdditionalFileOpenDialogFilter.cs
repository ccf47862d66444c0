using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.FileCommands
{
   /// <summary>A file type that the file-open dialog of the file commands offers, and its opening.</summary>
   [ReleasedInterface]
   public interface IAdditionalFileOpenDialogFilter
   {
      bool Enabled { get; }

      /// <summary>"Name|pattern" as the file dialog takes it.</summary>
      string FileFilter { get; }

      void Open(string fileName);
   }
}
