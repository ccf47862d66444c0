/*
 * Runs a text list import or export by building a five-string argument array and executing it
 * under a fixed command Guid through ICommandManager2 when the engine's command manager supports
 * it, or else through the import command's ExecuteBatch. Import puts the file in the first slot
 * with mode "0"; export puts it in the second slot with mode "2". The remaining slots carry the
 * project handle and the text list object Guid, both turned into strings.
 */
#region Using directives

using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    static class ObjHelper
    {
        public readonly static Guid GeneralImportExportTextListCommand = new Guid("{D75434A7-7D1A-4add-8F10-7CFF82D18CF6}");
        public static void ImportTextList(string stTextListFile, int iProjectHandle, Guid textListObjectGuid)
        {
            // With no import command registered, nothing runs, even when ICommandManager2 is
            // available.
            if(null != APEnvironment.ImportTextListCommandOrNull)
            {
                if (APEnvironment.Engine.CommandManager is ICommandManager2)
                {
                    ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(GeneralImportExportTextListCommand, new string[] { stTextListFile, String.Empty, 0.ToString(), iProjectHandle.ToString(), textListObjectGuid.ToString() });
                }
                else
                {
                    // Fallback path: the same argument layout is passed to the import command
                    // directly.
                    APEnvironment.ImportTextListCommandOrNull.ExecuteBatch(new string[] { stTextListFile, String.Empty, 0.ToString(), iProjectHandle.ToString(), textListObjectGuid.ToString() });
                }
            }
        }

        public static void ExportTextList(string stTextListFile, int iProjectHandle, Guid textListObjectGuid)
        {
            // Export is gated on the import command too, and its fallback runs that same command
            // with the export layout.
            if (null != APEnvironment.ImportTextListCommandOrNull)
            {
                if (APEnvironment.Engine.CommandManager is ICommandManager2)
                {
                    ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(GeneralImportExportTextListCommand, new string[] { String.Empty, stTextListFile, 2.ToString(), iProjectHandle.ToString(), textListObjectGuid.ToString() });
                }
                else
                {
                    APEnvironment.ImportTextListCommandOrNull.ExecuteBatch(new string[] { String.Empty, stTextListFile, 2.ToString(), iProjectHandle.ToString(), textListObjectGuid.ToString() });
                }
            }
        }
    }
}
