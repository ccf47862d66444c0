/*
 * Checks for and removes variable declarations in the text of a global variable list. Only lists
 * whose Interface is an ITextVarDeclObject are handled; any other list gives false.
 * ExistGvlVariable does a plain text search for one exact declaration. DeleteGvlVariable finds a
 * line that holds an object GUID wrapped in '#' and removes that line together with the line after
 * it. It then writes the new text back through InsertGvlNewText, which opens the object for
 * modification, replaces its text and hands it back to the object manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    class LanrovelUtilitiesGvl : ILanrovelUtilitiesGvl
    {
        #region ILanrovelUtilitiesGvl Members

        public bool ExistGvlVariable(IGVLObject gvl, string typeName)
        {
            if (gvl == null)    return false;
            if (!(gvl.Interface is ITextVarDeclObject)) return false;

            // The match is exact and ordinal, including single spaces. For typeName "Motor" only
            // the text "g_Motor : Motor;" matches, so a tab or a second space gives false.
            if (((ITextVarDeclObject)gvl.Interface).TextDocument.Text.IndexOf("g_" + typeName + " : " + typeName + ";", StringComparison.Ordinal) != -1)
                return true;

            return false;
        }


        /// <summary>
        /// Delete Identifier from GVL:
        /// e.g. #7fb330e6-deec-4acc-b011-911a1ca25f25#
        /// <param name="gvl"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        /// </summary>
        public bool DeleteGvlVariable(IGVLObject gvl, Guid objectGuid)
        {
            if (gvl == null) return false;
            if (!(gvl.Interface is ITextVarDeclObject)) return false;

            string strVarDef = ((ITextVarDeclObject)gvl.Interface).TextDocument.Text;

            // Search for phrase "#7fb330e6-deec-4acc-b011-911a1ca25f25#"
            const string marker = "#";
            // Guid's default ToString gives the lowercase hyphenated form, so the text is searched
            // for "#" + that form + "#", as in the summary example.
            int iStartMarker = strVarDef.IndexOf(marker + objectGuid + marker, StringComparison.Ordinal);
            if (iStartMarker == -1)
                return false;
           
            // Start of line: first '\n' before (or at) iStartMarker
            int nStartline = iStartMarker;
            // Walks back to the newline before the marker. If there is none, it stops at index 0,
            // so the first line is handled the same way.
            while (nStartline > 0)
            {
                if (strVarDef[nStartline] == '\n')
                    break;
                nStartline--;
            }

            // Start of next line or iStart
            if (strVarDef[nStartline] == '\n')
                nStartline++;

            // end of line: first '\n' after (or at) iStartMarker
            int iEndLine = iStartMarker;
            // Ends on the newline that ends the marker line, or on Length when the marker is on
            // the last line without a newline.
            while (iEndLine < strVarDef.Length)
            {
                if (strVarDef[iEndLine] == '\n')
                    break;
                iEndLine++;
            }

            // end of next line or iEnd
            if (iEndLine < strVarDef.Length)
            {
                // Skips that newline and runs on to the end of the following line, so two lines
                // are removed. For "A\n#g#\nx : T;\nB" the start is 2 and the end is 12, and the
                // 11 characters "#g#\nx : T;\n" are removed, leaving "A\nB".
                iEndLine++;
                while (iEndLine < strVarDef.Length)
                {
                    if (strVarDef[iEndLine] == '\n')
                        break;
                    iEndLine++;
                }
            }

            // Remove GVL-identifier (nStartline .. iEndLine)
            int iCountChars = iEndLine - nStartline + 1;
            // When no newline was found, the end index equals Length and the +1 would run one past
            // the string, so the count is clipped.
            if (nStartline + iCountChars > strVarDef.Length)
                iCountChars = strVarDef.Length - nStartline;
            string strNewVarDef = strVarDef.Remove(nStartline, iCountChars);

            InsertGvlNewText(gvl, strNewVarDef);

            return true;
        }

        /// <summary>
        /// Helper to update GVL
        /// </summary>
        /// <param name="gvl"></param>
        /// <param name="text"></param>
        private void InsertGvlNewText(IGVLObject gvl, string text)
        {
            // Stays null if GetObjectToModify throws, so the finally block only hands back an
            // object that was actually opened.
            IMetaObject toModify = null;
            try
            {
                toModify = APEnvironment.ObjectMgr.GetObjectToModify(gvl.MetaObject.ProjectHandle, gvl.MetaObject.ObjectGuid);
                ((ITextVarDeclObject)((IGVLObject)toModify.Object).Interface).TextDocument.Text = text;
            }
            finally
            {
                // Runs even when the text assignment throws, so an object that was opened for
                // modification is always passed back with SetObject(…, true, null).
                if (toModify != null)   APEnvironment.ObjectMgr.SetObject(toModify, true, null);
            }
        }

        #endregion
    }
}
