// Stand-in for host pieces the visual editor (661) names: the platform's dialog state extension, through which a
// dialog hands the host its additional settings to keep with its size and position (this stand-in keeps no dialog
// state). Called members only.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Common
{
   /// <summary>A dialog whose state the host keeps holds additional settings besides its size and position.</summary>
   public interface IDialogStateExtension
   {
      Dictionary<string, string> GetAdditionalSettings();
      void SetAdditionalSettings(Dictionary<string, string> settings);
   }
}
