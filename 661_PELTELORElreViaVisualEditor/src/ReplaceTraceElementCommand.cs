/*
 * Offers replacement of trace elements in the visualization open in the editor. IsVisible shows
 * the command only if three checks pass in turn. The first is the generic visual editor
 * visibility. The second is an active profile whose repository contains the runtime trace element.
 * The third applies when an editor is open: its flattened element list must contain an old trace
 * element. ExecuteBatch saves the editor, converts its element list and passes the single action,
 * if any, to DoReplacements.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    [TypeGuid("{3AC8548F-0329-415B-A538-F3AE25496EBF}")]
    public class ReplaceTraceElementCommand : AbstractReplaceTraceElementCommand, IStandardCommand
    {
        public bool IsVisible(bool bContextMenu)
        {
            // Each stage runs only while visible is still true, so a failed stage skips all later
            // ones.
            bool visible = true;

            if (visible)
            {
                visible = VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
            }

            if (visible)
            {
                // Starts false, so the command stays hidden if the profile is not
                // IVisualizationProfile2 or if its repository lacks the element.
                visible = false;
                IVisualizationProfile2 vp = APEnvironment.VisualProfileMgr.ActiveProfile as IVisualizationProfile2;
                if (null != vp)
                {
                    IRepositoryContent content = vp.RepositoryProfile.Content;
                    IVisualElementIdentification[] ids = content.Elements;
                    bool runtimeTraceElementFound = false;
                    if (null != ids)
                    {
                        // Stops at the first match. All three comparisons ignore case. The library
                        // only needs to start with the prefix, so any text after the comma is
                        // accepted.
                        for (int i = 0; !runtimeTraceElementFound && i < ids.Length; i++)
                        {
                            runtimeTraceElementFound = "VisuFbElemRuntimeTrace".Equals(ids[i].TypeName,
                                StringComparison.OrdinalIgnoreCase)
                                                       && "Trace".Equals(ids[i].Name, StringComparison.OrdinalIgnoreCase)
                                                       && ids[i].InstallationLibrary.StartsWith("VisuElemTrace,",
                                                           StringComparison.OrdinalIgnoreCase);
                        }
                    }

                    visible = runtimeTraceElementFound;
                }
            }

            if (visible)
            {
                // If no editor is open, this stage is skipped and the result of the profile stage
                // stands.
                VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
                if (null != ve)
                {
                    IVisualObject iobj = (IVisualObject)ve.GetObjectToRead().Object;
                    // The flat wrapper lets the elements be scanned by index up to its Count.
                    IFlatVisualElementList flat = APEnvironment.CreateFlatVisualElementWrapper();
                    flat.Initialize(iobj.VisualElemList);
                    int index = 0;
                    int count = flat.Count;
                    bool traceElementFound = false;
                    while (!traceElementFound && index < count)
                    {
                        IVisualElem elem = flat[index];
                        // Unlike the repository check, these comparisons are case-sensitive
                        // ordinal equality. The scan stops at the first element named Trace with
                        // type VisuFbElemTrace.
                        if ("Trace".Equals(elem.ElementName) && "VisuFbElemTrace".Equals(elem.TypeName))
                        {
                            traceElementFound = true;
                        }
                        else
                        {
                            index++;
                        }
                    }

                    visible = traceElementFound;
                }
            }

            return visible;
        }

        public string Name
        {
            get { return Strings.ReplaceTraceElementCommand_Name; }
        }

        public string Description
        {
            get { return Strings.ReplaceTraceElementCommand_Description; }
        }

        public string ToolTipText
        {
            get { return Strings.ReplaceTraceElementCommand_Tooltip; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "replacetraceelement" };

        public void ExecuteBatch(string[] arguments)
        {
            // Requires an open editor, which is saved before its object is read. Arguments are
            // ignored.
            VisualEditor toReplace = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            toReplace.Save(true);

            IMetaObject metaobject = toReplace.GetObjectToRead();
            IVisualObject visu = (IVisualObject)metaobject.Object;

            IElementConverter elementReplacer = APEnvironment.CreateElementConverterTraceToRuntimeTrace();
            IUndoableAction action = elementReplacer.ReplaceElements(metaobject, visu.VisualElemList);

            IUndoableAction[] allActions = null;
            // A null action becomes a null array, which DoReplacements reports as nothing
            // replaced.
            if (null != action)
            {
                allActions = new IUndoableAction[] { action };
            }
            DoReplacements(allActions, toReplace);
        }
    }
}
