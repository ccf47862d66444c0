// Stand-in for the platform's switchable declaration editor contract version 4 and its view mode (namespace
// PELTELOR.ElreVia.TabularDeclarationEditor), written from the GVL editor (238), which gives a persistent list's
// inner editor the persistent declaration context and asks which view it shows.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TabularDeclarationEditor
{
   /// <summary>The view the switchable declaration editor shows: the declaration's text, or its table.</summary>
   public enum SwitchableDeclarationEditorMode
   {
      Gui = 2100,
      Textual = 2101
   }

   /// <summary>How a variable that is used but not declared is declared from this editor.</summary>
   [Flags]
   public enum UnresolvedDeclarationContextFlags
   {
      None = 0,
      Persistent = 0x2100,
      PersistentIsDB = 0x4200
   }

   [ReleasedInterface]
   public interface ISwitchableDeclarationEditor4 : ISwitchableDeclarationEditor3
   {
      UnresolvedDeclarationContextFlags UnresolvedDeclarationContextFlags { get; set; }
   }
}
