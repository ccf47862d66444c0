using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.DUTObject;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor;
using PELTELOR.ElreVia.Controls.Controls;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model
{
	/// <summary>
	/// This class holds the values of the 'LanrovelParamExist' attribute of one FB or struct, which
	/// is identified by ObjectGuid. It reads, writes and removes that attribute in the declaration
	/// text.
	/// </summary>
	class LanrovelParamExist
	{
	    #region Pragma definitions

	    /// <summary>
	    /// Upper-case keys that Parse compares against after calling ToUpper on each attribute
	    /// name, so names match without regard to case.
	    /// </summary>
	    const string ItemNameCinhSource = "CINHSOURCE";
        const string ItemNameHelpId = "HELPID";
        const string ItemNameMenuItem = "MENUITEM";
        const string ItemNameMenuItemDe = "MENUITEM_DE";

        /// <summary>
        /// Mixed-case spellings of the same keys, identical to the names that CreatePragmaValue
        /// writes.
        /// </summary>
        const string ItemNameCinhSource_2 = "CInhSource";
        const string ItemNameHelpId_2 = "HelpID";
        const string ItemNameMenuItem_2 = "MenuItem";
        const string ItemNameMenuItemDe_2 = "MenuItem_DE";
		   
        #endregion

		/// <summary>
		/// Raw menu text in the form "value:text;value:text", which ConvertMenuList can turn into
		/// sorted entries.
		/// </summary>
		public string MenuItemAttrValue { get; set; }
        public string MenuItemAttrValue_DE { get; set; }

        /// <summary>
        /// Set only by Parse and written back unchanged by CreatePragmaValue, so these values
        /// survive a rewrite of the attribute.
        /// </summary>
        private string AttributeCInhibit { get; set; }
        private string HelpOffsets { get; set; }
        public string FbOrStructName { get; set; }
        /// <summary>
        /// Get-only and fixed by the constructor; the write method and the static delete method use
        /// it to load the object again from the primary project.
        /// </summary>
        public Guid ObjectGuid { get; }

        public LanrovelParamExist(string fbOrStructName, Guid objectGuid)
        {
            FbOrStructName = fbOrStructName;
            ObjectGuid = objectGuid;
        }

        /// <summary>
        /// Checks if the LanrovelParamExist pragma is valid. It then sets the values of HelpOffsets, MenuItemAttrValue,
        /// MenuItemAttrValue_DE and AttributeCInhibit accordingly with the pragma attributes.
        /// </summary>
        /// <param name="pragmaAttribute">attribute: 'LanrovelParamExist'</param>
        /// <returns>always false</returns>
        public bool Parse(string pragmaAttribute)
        {
            var attributePairs = NameValuePair.SplitAttributeValues(pragmaAttribute);

            foreach (var pair in attributePairs)
            {
                // A null result stops the loop at once, so pairs after it are not read. An empty
                // value is skipped and leaves the field with whatever it held before.
                var value = NameValuePair.RemoveStringMarks(pair.Value);
                if (value == null)
                    return false;
                if (value == String.Empty)
                    continue;

                // Names not in the switch are ignored, so unknown keys are dropped when
                // CreatePragmaValue rebuilds the attribute.
                switch (pair.Name.ToUpper())
                {
                    case ItemNameHelpId:
                        HelpOffsets = value;
                        break;
                    case ItemNameCinhSource:
                        AttributeCInhibit = value;
                        break;
                    case ItemNameMenuItem:
                        MenuItemAttrValue = value;
                        break;
                    case ItemNameMenuItemDe:
                        MenuItemAttrValue_DE = value;
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Convert content of an attribute into a list. With semicolon as separator. The elements must be 
        /// divided with colon into value and text. Proceeding and trailing spaces are removed from the text.
        /// </summary>
        /// <example>"0 : text0 without leading and trailing spaces ; 1:  text1 with leading and no trailing spaces;"</example>
        /// <param name="content"></param>
        /// <returns>entry list</returns>
        public static MenuListEntry[] ConvertMenuList(string content)
        {
            // The SortedList keys on the numeric value, so the result comes out in ascending order
            // whatever the input order. A repeated value makes Add throw an ArgumentException. For
            // example, "2: b;0:a" gives [0: a, 2: b].
            SortedList<int, MenuListEntry> menuItems = new SortedList<int, MenuListEntry>();
            if (content == null)
                return menuItems.Values.ToArray();

            var splitEntries = content.Split(';');
            foreach (var entry in splitEntries)
            {
                // A trailing ';' produces an empty last element, and it is skipped here.
                if (entry == String.Empty)
                    continue;

                var valueAndText = entry.Split(':');
                // Entries without exactly one colon are skipped, so a text that contains a colon
                // is lost. int.TryParse with default settings accepts spaces around the number, so
                // "0 : x" yields 0.
                if (valueAndText.Length == 2 && int.TryParse(valueAndText[0], out var value))
                {
                    MenuListEntry newEntry = new MenuListEntry()
                                             {
                                             Value = value,
                                             Text = valueAndText[1].Trim()
                                             };
                    menuItems.Add(newEntry.Value, newEntry);
                }
            }
            return menuItems.Values.ToArray();
        }

        /// <summary>
        /// Create a new Pragma and write it into the FB or Struct code.
        /// </summary>
        /// <param name="moDutOrFb">FB or Struct</param>
        /// <returns>operation was successful</returns>
        public bool WriteNewParamExistPragma(IMetaObject moDutOrFb)
        {
            ITextVarDeclObject idecod = null;
            var isFb = false;
            var retVal = true;

            if (moDutOrFb.Object is IDUTObject pouStruct && pouStruct.Interface is ITextVarDeclObject)
            {
                idecod = pouStruct.Interface as ITextVarDeclObject;
            }
            else if ((moDutOrFb.Object is IPOUObject pout) && (pout.Interface is ITextVarDeclObject))
            {
                idecod = pout.Interface as ITextVarDeclObject;
                isFb = true;
            }
            else
            {
                return false;
            }

            if (idecod != null)
            {
                var textLines = idecod.TextDocument.Text;
                // If the name already appears outside comments, the method reports success and
                // leaves the text unchanged.
                if (Helper.FindTextOutsideOfComments(textLines, "LanrovelParamExist") != -1)
                    return true;
                
                var declarationToFind = isFb ? "FUNCTION_BLOCK" : "TYPE";
                // get index of FB or Struct declaration
                int index = -1;
                var startIndex = 0;
                // Each candidate keyword is found in an upper-cased copy and then checked by
                // CheckIfCorrectDeclaration. If it is rejected, the search continues just past
                // that keyword. Finding no further keyword ends the method with false.
                while (startIndex < textLines.Length)
                {
                    index = Helper.FindTextOutsideOfComments(textLines.ToUpper(), declarationToFind, startIndex);

                    if (index == -1)
                        return false;
                    if (Helper.CheckIfCorrectDeclaration(moDutOrFb, textLines, index, declarationToFind))
                        break;
                    startIndex = index + declarationToFind.Length;
                }

                IMetaObject mod = null;
                var idProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                try
                {
                    // The attribute goes onto its own line directly before the declaration
                    // keyword, so it applies to that FUNCTION_BLOCK or TYPE.
                    var updatedText = textLines.Insert(index, "{attribute 'LanrovelParamExist' := '" + CreatePragmaValue() + "'}\n");
                    mod = APEnvironment.ObjectMgr.GetObjectToModify(idProject, moDutOrFb.ObjectGuid);
                    
                    if (mod.Object is IPOUObject)
                    {
                        ((ITextVarDeclObject) ((IPOUObject) mod.Object).Interface).TextDocument.Text = updatedText;
                    }
                    else if (mod.Object is IDUTObject)
                    {
                        ((ITextVarDeclObject) ((IDUTObject) mod.Object).Interface).TextDocument.Text = updatedText;
                    }
                }
                catch
                {
                    retVal = false;
                }
                finally
                {
                    // The modified object is committed only when the object manager reports it as
                    // open for modification. This also happens after a caught exception, with
                    // whatever text had been set by then.
                    if (mod != null && mod.IsToModify)
                    {
                        APEnvironment.ObjectMgr.SetObject(mod, true, null);
                    }
                }
            }
            return retVal;
        }

        public bool WriteNewPragmaValue(out string errorMessage)
        {
            var retVal = true;
            errorMessage = null;
            IMetaObject moDutOrFb = null;
            var idProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            try
            {
                // Both the read and the later write go through ObjectGuid. errorMessage is set
                // only on this missing-object path, and other failures return false with it still
                // null.
                var moToRead = APEnvironment.ObjectMgr.GetObjectToRead(idProject, ObjectGuid);

                if (moToRead == null)
                {
                    errorMessage = string.Format(ResourcesEditor.ErrorPOUNotExist, FbOrStructName);
                    return false;
                }

                ITextVarDeclObject idecod = null;

                if (moToRead.Object is IDUTObject && ((IDUTObject) moToRead.Object).Interface is ITextVarDeclObject)
                {
                    idecod = ((IDUTObject) moToRead.Object).Interface as ITextVarDeclObject;
                }
                else if (moToRead.Object is IPOUObject && ((IPOUObject) moToRead.Object).Interface is ITextVarDeclObject)
                {
                    idecod = ((IPOUObject) moToRead.Object).Interface as ITextVarDeclObject;
                }
                else
                    return false;

                // The attribute check uses the compiled signature, which is looked up through the
                // precompile context of the object's application, and not the raw text.
                var iSignature = APEnvironment.LanguageModelMgr.GetPrecompileContext(Helper.GetApplicationGuid(moToRead.ProjectHandle, moToRead.ObjectGuid)).GetSignature(moToRead.ObjectGuid);
                if (iSignature == null)
                {
                    System.Windows.Forms.MessageBox.Show(@"ToDo: Variable existiert nicht mehr");
                    return false;
                }

                // If the attribute is missing, a new one is inserted. The method returns true
                // whatever WriteNewParamExistPragma returns.
                if (iSignature.GetAttributeValue("LanrovelParamExist") == null)
                {
                    WriteNewParamExistPragma(moToRead);
                    return true;
                }

                if (idecod != null)
                {
                    var txtLines = idecod.TextDocument.Text;

                    // The name is searched with its surrounding quotes, so the next single quote
                    // after it opens the value. The scan expects the value to contain no single
                    // quote of its own; CreatePragmaValue uses double quotes inside it.
                    var searchString = "'LanrovelParamExist'";
                    var pragmaIndex = Helper.FindTextOutsideOfComments(txtLines, searchString);


                    if (pragmaIndex == -1)
                        return false;

                    pragmaIndex = pragmaIndex + searchString.Length;
                    var firstMark = txtLines.IndexOf('\'', pragmaIndex);
                    if (firstMark == -1)
                        return false;

                    firstMark++;
                    var secondMark = txtLines.IndexOf('\'', firstMark);
                    if (secondMark == -1)
                        return false;
                    // After the decrement, firstMark and secondMark are the first and last
                    // characters between the quotes, so the inclusive removal below takes out
                    // exactly the old value. For "'LanrovelParamExist' := 'ab'", firstMark points
                    // at 'a' and secondMark at 'b'.
                    secondMark--;

                    var txtLinesUpdt = txtLines;
                    if (firstMark < secondMark)
                        txtLinesUpdt = txtLines.Remove(firstMark, secondMark - firstMark + 1);
                    var newPragmaValue = CreatePragmaValue();
                    // The new value is inserted where the old one started, between the two single
                    // quotes that remain.
                    txtLinesUpdt = txtLinesUpdt.Insert(firstMark, newPragmaValue);
                    moDutOrFb = APEnvironment.ObjectMgr.GetObjectToModify(idProject, ObjectGuid);
                    if (moDutOrFb.Object is IDUTObject)
                    {
                        ((ITextVarDeclObject)((IDUTObject)moDutOrFb.Object).Interface).TextDocument.Text = txtLinesUpdt;
                    }
                    else if (moDutOrFb.Object is IPOUObject)
                    {
                        ((ITextVarDeclObject)((IPOUObject)moDutOrFb.Object).Interface).TextDocument.Text = txtLinesUpdt;
                    }
                }
            }
            catch
            {
                retVal = false;
            }
            finally
            {
                if (moDutOrFb != null && moDutOrFb.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(moDutOrFb, true, null);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Deletes the LanrovelParamExist pragma from the code.
        /// </summary>
        /// <param name="treeTableView"></param>
        /// <param name="node">node</param>
        /// <returns>sucessful operation = true</returns>
        public static bool DeleteLanrovelParamExistPragma(TreeTableView treeTableView, PeTypeNodeFbDut node)
        {
            ITextVarDeclObject idecod = null;
            var retVal = true;
            var idProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // The node's ParaExist supplies the object guid. If no such object exists there is
            // nothing to delete, which counts as success.
            var moToRead = APEnvironment.ObjectMgr.GetObjectToRead(idProject, node.ParaExist.ObjectGuid);

            if (moToRead == null)
            {
                return true;
            }

            if (moToRead.Object is IDUTObject && ((IDUTObject)moToRead.Object).Interface is ITextVarDeclObject)
            {
                idecod = ((IDUTObject)moToRead.Object).Interface as ITextVarDeclObject;
            }
            else if (moToRead.Object is IPOUObject && ((IPOUObject)moToRead.Object).Interface is ITextVarDeclObject)
            {
                idecod = ((IPOUObject)moToRead.Object).Interface as ITextVarDeclObject;
            }
            else
            {
                return false;
            }

            if (idecod != null)
            {
                var txtLines = idecod.TextDocument.Text;
                var pragmaIndex = Helper.FindTextOutsideOfComments(txtLines, "LanrovelParamExist");

                if (pragmaIndex == -1)
                    return true;

                var newlineFound = false;
                var currentIndex = pragmaIndex;
                while (currentIndex > 0)
                {
                    currentIndex--;
                    if (txtLines[currentIndex] == '\n')
                    {
                        currentIndex++;
                        newlineFound = true;
                        break;
                    }
                }

                var pragmaEnd = txtLines.IndexOf("}", pragmaIndex + "LanrovelParamExist".Length, StringComparison.Ordinal);
                if (pragmaEnd == -1)
                {
                    return true;
                }

                // Removes from the line start through the newline after the brace, or to the end
                // of the text if no newline follows. Any other text on those lines goes too. For
                // "{attribute 'LanrovelParamExist' := 'x'}\nFUNCTION_BLOCK A", this leaves
                // "FUNCTION_BLOCK A".
                var endOflineIndex = txtLines.IndexOf("\n", pragmaEnd + 1, StringComparison.Ordinal);
                var removeCount = 0;
                if (endOflineIndex != -1)
                    removeCount = endOflineIndex - currentIndex + 1;
                else
                    removeCount = txtLines.Length - currentIndex;
                var updtTxtLines = txtLines.Remove(currentIndex, removeCount);

                IMetaObject moDutOrFb = null;
                try
                {
                    moDutOrFb = APEnvironment.ObjectMgr.GetObjectToModify(idProject, moToRead.ObjectGuid);
                    if (moDutOrFb.Object is IPOUObject)
                    {
                        ((ITextVarDeclObject)((IPOUObject)moDutOrFb.Object).Interface).TextDocument.Text = updtTxtLines;
                    }
                    else if (moDutOrFb.Object is IDUTObject)
                    {
                        ((ITextVarDeclObject)((IDUTObject)moDutOrFb.Object).Interface).TextDocument.Text = updtTxtLines;
                    }

                    foreach (var childNode in node.Children)
                    {
                        var peNodeVar = childNode as PeTypeNodeVar;
                        if(peNodeVar != null && !peNodeVar.ParTemplExt.DeletePragma(moDutOrFb, out string errorMessage))
                        {
                            if(!string.IsNullOrEmpty(errorMessage))
                                APEnvironment.Engine.MessageService.Error(errorMessage);
                            break;
                        }
                    }
                }
                catch
                {
                    retVal = false;
                }
                finally
                {
                    if (moDutOrFb != null && moDutOrFb.IsToModify)
                    {
                        APEnvironment.ObjectMgr.SetObject(moDutOrFb, true, null);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Fields are written in a fixed order, CInhSource, HelpID, MenuItem, MenuItem_DE, and null
        /// fields are left out. For example, HelpOffsets "5" and MenuItemAttrValue "0:a" give
        /// HelpID="5", MenuItem="0:a". When all fields are null the result is an empty string.
        /// </summary>
        private string CreatePragmaValue()
        {
            var newPragmaValue = "";

            if (AttributeCInhibit != null)
            {
                newPragmaValue += "CInhSource=\"" + AttributeCInhibit + "\", ";
            }

            if (HelpOffsets != null)
            {
                newPragmaValue += "HelpID=\"" + HelpOffsets + "\", ";
            }

            if (MenuItemAttrValue != null)
            {
                newPragmaValue += "MenuItem=\"" + MenuItemAttrValue + "\", ";
            }

            if (MenuItemAttrValue_DE != null)
            {
                newPragmaValue += "MenuItem_DE=\"" + MenuItemAttrValue_DE + "\", ";
            }

            // Each part ends in ", ", so the separator after the last part is removed here.
            if (newPragmaValue.EndsWith(", "))
                newPragmaValue = newPragmaValue.Substring(0, newPragmaValue.Length - 2);

            return newPragmaValue;
        }

        /// <summary>
        /// One numeric value with its display text, as produced by ConvertMenuList. ToString
        /// formats it as "value: text", for example "3: Off".
        /// </summary>
        public class MenuListEntry
        {
            public int Value { get; set; }
            public string Text { get; set; }

            public override string ToString()
            {
                return $"{Value}: {Text}";
            }
        }
    }
}
