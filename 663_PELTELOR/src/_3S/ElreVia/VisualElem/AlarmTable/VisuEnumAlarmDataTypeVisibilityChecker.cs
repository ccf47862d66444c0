/*
 * Decides which entries of an alarm data type combo box are shown, from how many messages and
 * latch variables the alarm configuration allows. Initialize must run first: it finds the
 * application holding the alarm configuration, then reads both limits from the data source named
 * in the element's m_sDatasource member, or falls back to the alarm configuration object below
 * that application. IsVisible then checks each entry's condition string against the two stored
 * limits, which stay 0 if Initialize never ran.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.DataSourcesObject;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
    [TypeGuid("{616204A5-439C-4A80-8D64-A215B53435F4}")]
    internal sealed class VisuEnumAlarmDataTypeVisibilityChecker : IDynamicEnumMemberVisibilityChecker
    {
        /// <summary>
        /// Maximum number of messages that can be configured for one Alarm Group
        /// </summary>
        private int _iMaxCountMessages;

        /// <summary>
        /// Maximum number of latched variables that can be configured for one Alarm Group
        /// </summary>
        private int _iMaxCountLatchVariables;

        /// <summary>
        /// Prepare attributes for visibility checks:
        /// Determine number of configured messages for corresponding AlarmGroupFB template
        /// </summary>
        public void Initialize(int iProjectHandle, Guid gdVisu, IVisualElem visualElem, ITypeNodeTree typeNodeTree)
        {
            IVisualElemMember visualElemMember;
            IMetaObject visuObj;

            // A fresh delegate is built and initialized with this element only to reach its search
            // for the configuration application.
            AlarmTableComplexElementDelegate visuMoDelegate = new AlarmTableComplexElementDelegate();
            visuMoDelegate.Initialize(visualElem);
            visuObj = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdVisu);
            // Null when the visualization lies under no application with an alarm configuration;
            // only that case gets the fixed limits 1 and 2.
            IMetaObjectStub confAppStub = visuMoDelegate.GetAlarmConfigurationContainingApplication(visuObj);

            // Based on the current value of "Datasource", determine the count of messages for the current Alarm Group
            PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmManagerToolkit alarmApi = APEnvironment.CreateAlarmManagerToolkit();

            if (confAppStub == null)
            {
                _iMaxCountMessages = 1;
                _iMaxCountLatchVariables = 2;
            }
            else
            {
                // Currently selected ProViCon is stored in "m_sDatasource"
                visualElemMember = visualElem.GetVisualElemMember("m_sDatasource");
                if (visualElemMember != null && visualElemMember.Value != null)
                {
                    string selectedProviderConnection = visualElemMember.Value as string;
                    if (!string.IsNullOrEmpty(selectedProviderConnection))
                    {
                        // The lookup goes on only if exactly one data sources container exists
                        // below the application; zero or several go to the fallback.
                        List<IObject> dataSourcesObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(confAppStub.ProjectHandle, typeof(IDataSourcesObject), confAppStub.ObjectGuid);
                        if (dataSourcesObjects != null && dataSourcesObjects.Count == 1)
                        {
                            // The list is reused to hold the single data sources below that
                            // container.
                            dataSourcesObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(confAppStub.ProjectHandle, typeof(IDataSourceObject), dataSourcesObjects[0].MetaObject.ObjectGuid);
                            if (dataSourcesObjects != null)
                            {
                                bool providerConnectionFound = false;
                                int i = 0;
                                while (i < dataSourcesObjects.Count && !providerConnectionFound)
                                {
                                    // string.Equals compares ordinally and case-sensitively; on a
                                    // match the loop ends with i at the matching index.
                                    providerConnectionFound = dataSourcesObjects[i].MetaObject.Name.Equals(selectedProviderConnection);
                                    if (!providerConnectionFound)
                                    {
                                        i++;
                                    }
                                }
                                if (providerConnectionFound)
                                {
                                    IDataSourceObject providerObj = dataSourcesObjects[i] as IDataSourceObject;
                                    if (providerObj != null)
                                    {
                                        var alarmInfo = providerObj.LastAdditionalBrowseInfoResult;
                                        if (alarmInfo != null)
                                        {
                                            // Only the first IAlarmConfigInfo entry counts, and
                                            // the early return skips the fallback, so both limits
                                            // then come from the data source.
                                            foreach (var interfaceInfo in alarmInfo)
                                            {
                                                var alcInfo = interfaceInfo as IAlarmConfigInfo;
                                                if (alcInfo != null)
                                                {
                                                    _iMaxCountMessages = alcInfo.CountMessages;
                                                    _iMaxCountLatchVariables = alcInfo.CountLatchVariables;
                                                    return;
                                                }
                                            }                                            
                                        }
                                    }
                                }
                            }
                        }
                    }
                } 
                //no datasource, use default-Values
                _iMaxCountMessages = 0;
                _iMaxCountLatchVariables = 0;
                // fallback to default, if datasource could not be accessed, e.g. Provider removed
                var alarmApi4 = alarmApi as PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmManagerToolkit4;
                // Reached whenever a step above fails; the limits start at 0, hiding every entry
                // with a positive threshold, unless the toolkit is an IAlarmManagerToolkit4 and an
                // IAlarmConfigurationObject3 exists below the application. Its out parameters come
                // latch variables first, then messages.
                if (alarmApi4 != null)
                {
                    var alarmConfigObj =
                        Utilities.GetAllObjectsOfTypeBelow<IAlarmConfigurationObject3>(
                            confAppStub.ProjectHandle, confAppStub.ObjectGuid).FirstOrDefault();
                    
                    if (alarmConfigObj != null)
                    {
                        alarmApi4.GetMaxCountLatchVariablesAndMessages(alarmConfigObj, out _iMaxCountLatchVariables, out _iMaxCountMessages);
                    }                    
                }
            }
        }

        /// <summary>
        /// This method uses the prepared attribute values ( "CountMessageColumns" ) to determin whether the current choice
        /// should be displayed in the combo box view or not
        /// </summary>
        public bool IsVisible(string stVisibleIfAttributeValue)
        {
            bool isVisible = true;
            // The value needs exactly three comma-separated parts with >= in the middle, for
            // example CountMessageColumns,>=,3, shown only if at least three messages are allowed.
            // Parts are not trimmed, so spaces around commas break the match; a malformed value,
            // unknown name or unparsable number leaves the entry visible, and a null value throws
            // here.
            string[] tokens = stVisibleIfAttributeValue.Split(new Char[] { ',' });
            if (tokens.Length == 3 && ">=".Equals(tokens[1]))
            {
                // The code below shows how to generically visibily control combo-box entries of Datatype "VisuEnumAlarmDataType"
                if ("CountMessageColumns".Equals(tokens[0]))
                {
                    // Example: with the limits 1 and 2 used when no configuration application
                    // exists, CountMessageColumns,>=,2 is hidden while CountLatchVars,>=,2 stays
                    // visible.
                    int temp = 0;
                    if (int.TryParse(tokens[2], out temp))
                    {
                        isVisible = _iMaxCountMessages >= temp;
                    }
                }
                if ("CountLatchVars".Equals(tokens[0]))
                {
                    int temp = 0;
                    if (int.TryParse(tokens[2], out temp))
                    {
                        isVisible = _iMaxCountLatchVariables >= temp;
                    }
                }
            }
            return isVisible;
        }
    }
}
