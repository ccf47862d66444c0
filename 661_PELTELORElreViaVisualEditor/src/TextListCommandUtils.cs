/*
 * Compares the texts stored in a project's visualizations and user management group names with the
 * default text of the text list rows their text ids point to. CheckTextIdsInVisualizations walks
 * every object of the project: it reads group names from visual manager objects and flattens the
 * element list of each selected visualization. Every element goes to CheckTextIdInVisualElem for
 * the static text, the tooltip and any additional localizable text paths, and that method recurses
 * into subelements. Mismatches and caught exceptions become message lines that can be saved to a
 * text file; if there are none, a confirmation is shown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Static class with functions related to multilanguage texts.
    /// </summary>
    internal static class TextListCommandUtils
    {
        /// <summary>
        /// CommandCategory for TextList-Commands.
        /// </summary>
        internal static readonly Guid TextListCommandCategory = new Guid("{C9D546B1-4E1F-47ac-91A8-DA252AE3927A}");

        /// <summary>
        /// The text list editor in front (a switchable enumeration editor's active text list editor), or null.
        /// In no part: written from the text list commands' calls.
        /// </summary>
        internal static ITextListEditor CurrentTextListEditor
        {
            get
            {
                // Without a frame there is no active view, and the property returns null.
                object activeView = APEnvironment.Engine.Frame != null ? APEnvironment.Engine.Frame.ActiveView : null;
                // A switchable enumeration editor delegates to its active editor; the result is
                // null if that editor is no text list editor.
                if (activeView is ISwitchableTextListEnumerationEditor2 switchableEditor)
                    return switchableEditor.ActiveEditor as ITextListEditor;
                return activeView as ITextListEditor;
            }
        }

        /// <summary>
        /// Check TextIds in the given visualizations. If invalid ids are found, the detailed messages can be saved to a text file.
        /// Otherwise a confirmation message is shown.
        /// </summary>
        public static void CheckTextIdsInVisualizations(ITextListObject textList, IMetaObject metaObject)
        {
            // Ids of all objects in the project that owns metaObject; each is checked by its
            // stub's type below.
            Guid[] ids = APEnvironment.ObjectMgr.GetAllObjects(metaObject.ProjectHandle);
            List<string> problems = new List<string>();
            string tgtTextPath = "m_StaticTexts.pstText";
            string tgtTextIdPath = "_pstTextId";
            string tgtTooltipPath = "m_StaticTexts.pstToolTip";
            string tgtTooltipIdPath = "_pstTooltipId";
            string tgtFormat = Strings.TextListInvalidTextIdsText;
            string tgtTooltipFormat = Strings.TextListInvalidTextIdsTooltip;
            string tgtUserMgmtFormat = Strings.TextListInvalidVisuUserMgmtGroupNames;

            // Visualizations are limited to those sharing metaObject's parent; an empty parent
            // guid lets every visualization through.
            Guid parentId = metaObject.ParentObjectGuid;
            foreach (Guid id in ids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, id);
                // usermgmt
                if (typeof(IVisualManagerObject).IsAssignableFrom(stub.ObjectType))
                {
                    IVisualManagerObject5 visuMgmt = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, stub.ObjectGuid).Object as IVisualManagerObject5;
                    if (visuMgmt != null && visuMgmt.VisuUserMgmt != null)
                    {
                        foreach(IVisuGroup group in visuMgmt.VisuUserMgmt.GetGroups())
                        {
                            int row;
                            string groupTextId = group.GroupNameIndex;
                            // Only group ids found in the text list are compared; an id the list
                            // does not contain is not reported.
                            if (textList.ContainsText(groupTextId, 0, out row) && !textList.GetTextListRowAt(row).Default.Equals(group.Name))
                            {
                                string formattedString = string.Format(tgtUserMgmtFormat, groupTextId, group.Name);
                                problems.Add(formattedString);
                            }
                        }
                    }
                }
                // vis
                if (typeof(IVisualObject).IsAssignableFrom(stub.ObjectType))
                {
                    if (parentId == Guid.Empty || stub.ParentObjectGuid == parentId)
                    {
                        // The outer try covers loading the object and the inner one covers walking
                        // its elements, so one failing visualization adds its exception message
                        // and the loop goes on with the next object.
                        try
                        {
                            IMetaObject visu = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, id);
                            if (visu != null)
                            {
                                try
                                {
                                    // An element list that is not an IVisualElemList2 throws here,
                                    // and its message is recorded by the inner catch.
                                    IVisualElemList2 elemsRoot = (IVisualElemList2)((IVisualObject)visu.Object).VisualElemList;
                                    IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
                                    flatList.Initialize(elemsRoot);
                                    foreach (IVisualElem elem in flatList)
                                    {
                                        CheckTextIdInVisualElem(textList, elem, tgtTextPath, tgtTextIdPath, tgtFormat, visu.Name, problems);
                                        CheckTextIdInVisualElem(textList, elem, tgtTooltipPath, tgtTooltipIdPath, tgtTooltipFormat, visu.Name, problems);
                                        // Extra text/id path pairs are checked with the static
                                        // text format, not the tooltip format.
                                        if (elem is IVisualElem13)
                                        {
                                            ICollection<ILocalizableTextPaths> paths = ((IVisualElem13)elem).AdditionalLocalizableTexts;
                                            if (paths != null)
                                            {
                                                foreach (ILocalizableTextPaths elemPath in paths)
                                                {
                                                    CheckTextIdInVisualElem(textList, elem, elemPath.TextPath, elemPath.TextIDPath, tgtFormat, visu.Name, problems);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    problems.Add(ex.Message);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            problems.Add(ex.Message);
                        }
                    } 
                }
            }

            // The save dialog appears only when something was found; the confirmation is shown
            // only when nothing was.
            if (problems.Count > 0)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Textdateien (*.txt)|*.txt";
                // Cancelling or choosing no file name writes nothing and shows no further message.
                if (sfd.ShowDialog() == DialogResult.OK && sfd.FileName != "")
                {
                    AuthFileStream fs = new AuthFileStream(sfd.FileName, FileMode.Create, FileAccess.Write);
                    // Uses the system default encoding and writes one problem per line.
                    StreamWriter sw = new StreamWriter(fs, Encoding.Default);

                    foreach (string error in problems)
                    {
                        sw.WriteLine(error);
                    }

                    // The writer is flushed before the stream because the writer buffers text that
                    // has not yet reached the stream.
                    sw.Flush();
                    fs.Flush();
                    sw.Close();
                    fs.Close();
                }
            }
            else
            {
                APEnvironment.MessageService.Information(Strings.CheckTextIdOK, "TextList_CheckTextIds_Failed");
            }
        }

        /// <summary>
        /// Recursive check of text and text-id in the subelements of the given visual element. problems will contain found problems.
        /// </summary>
        /// <param name="stTextMember">Constrant text path to target text member. Example: m_StaticTexts.pstText.</param>
        /// <param name="stTextIdMember">Path to target text id member. Example: _pstTextId.</param>
        /// <param name="stOutputFormat">Format string for error text output. Example 1: %s is not the expected text for the known text id %s. 
        /// Must have "{0}" for id and "{1}" for tgt text.</param>
        /// <param name="stObjectName">Name of the information source.</param>
        /// <param name="alProblems">Arraylist for output of found problems.</param>
        private static void CheckTextIdInVisualElem(ITextListObject textList, IVisualElem elem, string stTextMember, string stTextIdMember, string stOutputFormat, string stObjectName, List<string> alProblems)
        {
            // An element without the text member skips the comparison but is still searched for
            // subelements below.
            IVisualElemMember textMember = elem.GetVisualElemMember(stTextMember);
            if (textMember != null)
            {
                IVisualElemMember textIdMember = elem.GetVisualElemMember(stTextIdMember);
                string stTextId = String.Empty;
                // Example: id "T1" whose row default is "Start", with element text "Go", produces
                // stOutputFormat with {0}=T1, {1}=Go, {2}=object name and {3}=element instance
                // name. A null text never equals the default and is always reported.
                string text = (string)textMember.Value;
                if (textIdMember != null)
                {
                    stTextId = (string)textIdMember.Value;
                    int row;
                    if (textList.ContainsText(stTextId, 0, out row) && !textList.GetTextListRowAt(row).Default.Equals(text))
                    {
                        string formattedString = string.Format(stOutputFormat, stTextId, text, stObjectName, elem.InstanceName);
                        alProblems.Add(formattedString);
                    }
                }
            }

            // Only IVisualElem8 elements can have subelements; each subelement is checked with the
            // same paths and format.
            if (elem is IVisualElem8)
            {
                // recursion for subelements
                IVisualElemList subElems = ((IVisualElem8)elem).GetSubElements();
                if (subElems != null && subElems.Count > 0)
                {
                    foreach (IVisualElem subElem in subElems)
                    {
                        CheckTextIdInVisualElem(textList, subElem, stTextMember, stTextIdMember, stOutputFormat, stObjectName, alProblems);
                    }
                }
            }
        }
    }
}
