/*
 * Opens the trend recording object behind the trend element selected in the visual editor.
 * IsVisible offers the command only when a trend is selected and, under the GE_V35_10 condition,
 * when the element's m_sDatasource member is empty. ExecuteBatch reads the element's Trace packet
 * container and resolves the application that holds the visualization's data. It then searches the
 * project's trend recording objects for one whose name equals the element's m_sTrendRecording
 * value and that lies below that application, and opens the match in its default editor view.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.VisualEditor.Wizards.Trace;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TrendRecordingObjects;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
    [Core.Components.TypeGuid("{0CADCA12-2CBE-435D-BB5A-51E7BD41ABEE}")]
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_trend_edit_trend_recording.htm")]
    public sealed class TrendRecordingConfigCommand : CmpTraceMgrUsingElementConfigCommand
    {
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "trendrecordingconfig" };

        #region ICommand Members

        public override string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        #endregion

        #region IStandardCommand Member

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.TrendRecordingSmall.ico");
            }
        }

        #endregion

        #region Abstracts
        /// <summary>
        /// Same lookup as the appearance command: the selected trend element, with its id
        /// discarded.
        /// </summary>
        protected override IVisualElem8 GetVisualElemToConfigure(VisualEditor editor) {
            int nIdSelectedTrend = 0;
            return editor.GetCurrentlySelectedTrend(out nIdSelectedTrend);
        }
        #endregion

        #region Overrides

        public override string Name
        {
            get
            {
                return Strings.TrendConfigTrendRecording_Name;
            }
        }

        /// <summary>
        /// Hidden when no visual editor is open within the compound element list or no trend is
        /// selected.
        /// </summary>
        public override bool IsVisible(bool bContextMenu)
        {
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if (editor == null)
            {
                return false;
            }

            bool bVisible = true;

            IVisualElem8 visuElem = GetVisualElemToConfigure(editor);

            if (bVisible)
            {
                bVisible = (visuElem != null);
            }

            if (bVisible)
            {
                // When the condition holds and m_sDatasource has a non-null value, visibility
                // requires that value to be empty; a non-string value casts to null and so counts
                // as empty. A missing member or a null value leaves the command visible.
                if (CompilerVersions.GE_V35_10)
                {
                    IVisualElemMember member = visuElem.GetVisualElemMember("m_sDatasource");
                    if (member != null && member.Value != null)
                    {
                        bVisible = string.IsNullOrEmpty((member.Value as string));
                    }
                }
            }

            return bVisible;
        }

        #endregion

        #region ICommand Members

        #endregion

        /// <summary>
        /// Does nothing unless a trend is selected, its Trace member holds a packet container,
        /// m_sTrendRecording is non-empty and a data-containing application is found.
        /// </summary>
        public override void ExecuteBatch(string[] arguments)
        {
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            IVisualElem8 visuElem = GetVisualElemToConfigure(editor);

            if (visuElem != null)
            {
                IVisualElemMember member = visuElem.GetVisualElemMember("Trace");
                if (member != null && member.Value != null)
                {
                    ITraceMgrPacketContainer traceMgrPacketContainer = member.Value as ITraceMgrPacketContainer;
                    if (traceMgrPacketContainer != null)
                    {
                        IMetaObject visuMetaObject = editor.GetObjectToRead();
                        // pattern elements cannot access "uncompiled" trends.
                        IMetaObjectStub applicationObject = APEnvironment.CreateApplicationConfigurationEvaluator().GetDataContainingApplication(visuMetaObject, traceMgrPacketContainer.Element);
                        string stTrend = null;


                        // The member variable is reused for the recording name; a missing member
                        // leaves stTrend null, which ends the method at the check below.
                        member = visuElem.GetVisualElemMember("m_sTrendRecording");
                        if (member != null)
                        {
                            stTrend = member.Value as string;
                        }

                        if (!string.IsNullOrEmpty(stTrend) && applicationObject != null)
                        {
                            List<IMetaObjectStub> allTrendsOfProject = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(visuMetaObject.ProjectHandle, typeof(PELTELOR.ElreVia.RuntimeStorage.ITrendRecordingObject2));
                            if (allTrendsOfProject != null)
                            {
                                IMetaObjectStub trend = null;
                                bool bFound = false;
                                int i = 0;
                                int nTrendsOfProjectCount = allTrendsOfProject.Count;
                                // Stops at the first trend whose name matches exactly
                                // (case-sensitive Equals) and for which HasParent reports the
                                // resolved application. If recordings named T exist under two
                                // applications, only the one below the resolved application is
                                // opened.
                                while (!bFound && i < nTrendsOfProjectCount)
                                {
                                    trend = allTrendsOfProject[i];
                                    if (trend.Name.Equals(stTrend))
                                    {
                                        bFound = APEnvironment.ObjectMgrUtilities.HasParent(trend, applicationObject);
                                    }
                                    if (!bFound)
                                    {
                                        i++;
                                    }
                                }

                                // After an unsuccessful search, trend still points at the last
                                // entry inspected, so the flag, not trend, decides whether
                                // anything opens.
                                if (bFound)
                                {
                                    Type objectType = trend.ObjectType;
                                    Type[] aEmbeddedObjectTypes = trend.EmbeddedObjectTypes;

                                    // The view factory is chosen from the trend's object type and
                                    // embedded types, then the view is opened with a null third
                                    // argument.
                                    Guid guidFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(objectType, aEmbeddedObjectTypes);
                                    APEnvironment.Engine.Frame.OpenEditorView(trend, guidFactory, null);
                                }
                            }
                        }
                    }
                }
            }
        }

    }
} //namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
