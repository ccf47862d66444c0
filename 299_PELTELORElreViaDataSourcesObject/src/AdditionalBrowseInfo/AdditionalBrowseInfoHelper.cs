/*
 * Turns XML descriptions of an alarm configuration and of trend recordings into info objects, and
 * wraps constructors and factory calls for the other info types. GetAlarmConfigInfo walks the
 * alarmconfiguration root through four optional sections: alarm classes, alarm groups, referenced
 * image pools and fonts. Each child node goes through a CreateInstance call, and any null result
 * is dropped. GetTrendRecordingInfo collects trendrecording nodes under the same pattern.
 * CreateTaskDescription pairs a task's name with its interval in microseconds, which
 * TaskIntervalMicros asks from the checker of the task's parent task configuration object.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.DataSourcesObject.AdditionalBrowseInfo
{
    /// <summary>
    /// The class holds no fields, so each call builds new objects only from its arguments and one
    /// instance can serve any number of calls.
    /// </summary>
    [TypeGuid("{615D0706-2825-4FC8-B931-6A606F0ECCC9}")]
    public sealed class AdditionalBrowseInfoHelper : IAdditionalBrowseInfoHelper2
    {
        #region IAdditionalBrowseInfoHelper Members

        public IApplicationInfo GetApplicationInfo(string[] stApplications)
        {
            return (IApplicationInfo)new ApplicationInfo(stApplications);
        }

        /// <summary>
        /// Returns null when the document has no alarmconfiguration root element or when that root
        /// lacks an application attribute. A missing section leaves its array null, while a section
        /// that is present but has no usable children gives an empty array.
        /// </summary>
        public IAlarmConfigInfo GetAlarmConfigInfo(System.Xml.XmlDocument xml)
        {
            AlarmConfigInfo alarmConfigInfo = null;

            string stApplicationName = String.Empty;
            // These defaults only hold when there is no alarmgroups section. Inside that section,
            // a missing countmessages attribute falls back to 1 instead of 2.
            int iCountLatchVars = 2;
            int iCountMessages = 2;
            // Get Alarm Configuration
            System.Xml.XmlNode alarmConfiguration = xml.SelectSingleNode("alarmconfiguration");
            if (alarmConfiguration != null)
            {
                System.Xml.XmlNode applicationName = alarmConfiguration.Attributes.GetNamedItem("application");
                if (applicationName != null)
                {
                    // Kept so that it can prefix the names of application-local image pools
                    // further down.
                    stApplicationName = applicationName.Value;

                    // Get Alarm Classes
                    IAlarmClassInfo[] alarmClassInfos = null;
                    {
                        System.Xml.XmlNode alarmClassNodes = alarmConfiguration.SelectSingleNode("alarmclasses");
                        if (alarmClassNodes != null)
                        {
                            List<AlarmClassInfo> alarmClassInfoList = new List<AlarmClassInfo>();
                            System.Xml.XmlNodeList beanClassNodes = alarmClassNodes.SelectNodes("alarmclass");
                            if (beanClassNodes != null)
                            {
                                foreach (System.Xml.XmlNode alarmClassNode in beanClassNodes)
                                {
                                    // Nodes for which CreateInstance returns null are skipped, so
                                    // the array can be shorter than the number of alarmclass
                                    // elements.
                                    AlarmClassInfo alarmClassInfo = AlarmClassInfo.CreateInstance(alarmClassNode);
                                    if (alarmClassInfo != null)
                                    {
                                        alarmClassInfoList.Add(alarmClassInfo);
                                    }
                                }
                            }

                            // Built even when no alarmclass child was added, so a present but
                            // empty section yields a zero-length array rather than null.
                            alarmClassInfos = alarmClassInfoList.ToArray();

                        }
                    }
                    // Get Alarm Groups
                    IAlarmGroupInfo[] alarmGroupInfos = null;
                    {
                        System.Xml.XmlNode alarmGroupNodes = alarmConfiguration.SelectSingleNode("alarmgroups");
                        if (alarmGroupNodes != null)
                        {
                            // For example, countlatchvars="4" gives 4, and an absent attribute
                            // gives 2.
                            iCountLatchVars = GetAttributeValueAsInt(alarmGroupNodes, "countlatchvars", 2);
                            iCountMessages = GetAttributeValueAsInt(alarmGroupNodes, "countmessages", 1);

                            List<AlarmGroupInfo> alarmGroupInfoList = new List<AlarmGroupInfo>();
                            System.Xml.XmlNodeList beanClassNodes = alarmGroupNodes.SelectNodes("alarmgroup");
                            if (beanClassNodes != null)
                            {
                                foreach (System.Xml.XmlNode alarmGroupNode in beanClassNodes)
                                {
                                    AlarmGroupInfo alarmGroupInfo = AlarmGroupInfo.CreateInstance(alarmGroupNode);
                                    if (alarmGroupInfo != null)
                                    {
                                        alarmGroupInfoList.Add(alarmGroupInfo);
                                    }
                                }
                            }

                            alarmGroupInfos = alarmGroupInfoList.ToArray();

                        }
                    }
                    // Get Image Pools
                    IImagePoolInfo[] imagePoolInfos = null;
                    {
                        System.Xml.XmlNode referencedImageNodes = alarmConfiguration.SelectSingleNode("referencedimages");
                        if (referencedImageNodes != null)
                        {
                            List<ImagePoolInfo> imagePoolInfoList = new List<ImagePoolInfo>();

                            System.Xml.XmlNodeList imagePoolNodes = referencedImageNodes.SelectNodes("imagepool");
                            if (imagePoolNodes != null)
                            {
                                foreach (System.Xml.XmlNode imagePoolNode in imagePoolNodes)
                                {
                                    // An imagepool element without a name attribute is dropped
                                    // entirely, together with all of its image children.
                                    System.Xml.XmlNode imagePoolName = imagePoolNode.Attributes.GetNamedItem("name");
                                    if (imagePoolName != null)
                                    {
                                        String stPoolName = imagePoolName.Value;

                                        ImagePoolItemInfo[] imagePoolItemInfos = null;

                                        // Get Common Image Pool
                                        {
                                            System.Xml.XmlNodeList beanClassNodes = imagePoolNode.SelectNodes("image");
                                            if (beanClassNodes != null)
                                            {
                                                List<ImagePoolItemInfo> imagePoolItemInfoList = new List<ImagePoolItemInfo>();
                                                foreach (System.Xml.XmlNode imagePoolItemNode in beanClassNodes)
                                                {
                                                    ImagePoolItemInfo imagePoolItemInfo = ImagePoolItemInfo.CreateInstance(imagePoolItemNode);
                                                    if (imagePoolItemInfo != null)
                                                    {
                                                        imagePoolItemInfoList.Add(imagePoolItemInfo);
                                                    }
                                                }
                                                imagePoolItemInfos = imagePoolItemInfoList.ToArray();
                                            }
                                        }

                                        // Create the final names for the image pool: GlobalImagePool and ApplicationName_LocalImagePools 
                                        string stDisplayPoolName = stPoolName;
                                        // The comparison is case-sensitive. With application
                                        // "App1", the pool "Pool1" becomes "App1_Pool1", while
                                        // "GlobalImagePool" keeps its plain name.
                                        if (!"GlobalImagePool".Equals(stPoolName))
                                        {
                                            stDisplayPoolName = string.Format("{0}_{1}", stApplicationName, stPoolName);
                                        }

                                        // A pool with no parsable images is still added, with an
                                        // empty item array.
                                        imagePoolInfoList.Add(new ImagePoolInfo(stDisplayPoolName, imagePoolItemInfos));

                                    }

                                }

                            }

                            imagePoolInfos = imagePoolInfoList.ToArray();

                        }
                    }
                    // Get Fonts
                    IFontInfo[] fontInfos = null;
                    {
                        System.Xml.XmlNode fontItemNodes = alarmConfiguration.SelectSingleNode("fonts");
                        if (fontItemNodes != null)
                        {
                            List<FontInfo> fontInfoList = new List<FontInfo>();
                            System.Xml.XmlNodeList beanClassNodes = fontItemNodes.SelectNodes("font");
                            if (beanClassNodes != null)
                            {
                                foreach (System.Xml.XmlNode fontItemNode in beanClassNodes)
                                {
                                    FontInfo fontInfo = FontInfo.CreateInstance(fontItemNode);
                                    if (fontInfo != null)
                                    {
                                        fontInfoList.Add(fontInfo);
                                    }
                                }
                            }

                            fontInfos = fontInfoList.ToArray();
                        }
                    }

                    // The application name passed here is the same attribute value held in
                    // stApplicationName.
                    alarmConfigInfo = new AlarmConfigInfo(applicationName.Value, alarmClassInfos, alarmGroupInfos, imagePoolInfos, fontInfos, iCountLatchVars, iCountMessages);
                }
            }

            return alarmConfigInfo;
        }

        /// <summary>
        /// Returns null when there is no trendrecordings root or it has no application attribute.
        /// Otherwise it returns a manager whose recording array may be empty, since nodes that
        /// CreateInstance rejects are left out.
        /// </summary>
        public ITrendRecordingManagerInfo GetTrendRecordingInfo(System.Xml.XmlDocument xml)
        {
            ITrendRecordingManagerInfo trendRecordingManagerInfo = null;

            // Get the application
            System.Xml.XmlNode trendRecordings = xml.SelectSingleNode("trendrecordings");
            if (trendRecordings != null)
            {
                System.Xml.XmlNode applicationName = trendRecordings.Attributes.GetNamedItem("application");
                if (applicationName != null)
                {
                    List<ITrendRecordingInfo> trendRecordingInfoList = new List<ITrendRecordingInfo>();

                    // Get the Trend Recording Items
                    System.Xml.XmlNodeList trendRecordingNodes = trendRecordings.SelectNodes("trendrecording");
                    if (trendRecordingNodes != null)
                    {
                        foreach (System.Xml.XmlNode trendRecordingNode in trendRecordingNodes)
                        {
                            TrendRecordingInfo trendRecordingInfo = TrendRecordingInfo.CreateInstance(trendRecordingNode);
                            if (trendRecordingInfo != null)
                            {
                                trendRecordingInfoList.Add(trendRecordingInfo);
                            }
                        }
                    }

                    trendRecordingManagerInfo = new TrendRecordingManagerInfo(applicationName.Value, trendRecordingInfoList.ToArray());
                }
            }

            return trendRecordingManagerInfo;
        }

        public IAlarmConfigTextListInfo CreateAlarmConfigTextListInfo(string stApplication)
        {
            return new AlarmConfigTextListInfo(stApplication);
        }

        public IImagePoolInfo CreateImagePoolInfo(string stName, IImagePoolItemInfo[] imagePoolItemInfo)
        {
            return new ImagePoolInfo(stName, imagePoolItemInfo);
        }

        public IImagePoolItemInfo CreateImagePoolItemInfo(PELTELOR.ElreVia.ImagePool.IImagePoolItem item, PELTELOR.ElreVia.ImagePool.IImagePoolObject imagePool)
        {
            return ImagePoolItemInfo.CreateInstance(item, imagePool);
        }

        /// <summary>
        /// The name is read from the task's meta object. The interval stays null whenever
        /// TaskIntervalMicros cannot determine it.
        /// </summary>
        public ITaskDescription CreateTaskDescription(ITaskObject taskObject, int nProjectHandle, Guid gdApp)
        {
            string stName = taskObject.MetaObject.Name;
            ulong? ulTaskInterval = TaskIntervalMicros(taskObject);
            return new TaskDescription(stName, ulTaskInterval);
        }

        #region private methods

        /// <summary>
        /// Returns the default when the node or the attribute is missing. If the attribute exists
        /// but is not an integer, int.TryParse writes 0 into the result, so countlatchvars="abc"
        /// gives 0, not the default.
        /// </summary>
        private int GetAttributeValueAsInt(System.Xml.XmlNode xmlNode, string stAttribute, int iDefaultValue)
        {
            int iAttrValue = iDefaultValue;
            if (xmlNode != null)
            {
                System.Xml.XmlNode xmlAttr = xmlNode.Attributes.GetNamedItem(stAttribute);
                if (xmlAttr != null)
                {
                    int.TryParse(xmlAttr.Value, out iAttrValue);
                }
            }
            return iAttrValue;
        }

        /// <summary>
        /// Reads the task's parent object through the object manager and casts its Object to
        /// ITaskConfigObject and that object's Checker to ITaskChecker4. Either cast throws
        /// InvalidCastException if the parent is of another kind. Returns null for a null task, an
        /// interval the checker does not know, or a failed evaluation.
        /// </summary>
        private ulong? TaskIntervalMicros(ITaskObject to)
        {
            if (to != null)
            {
                IObjectManager om = APEnvironment.ObjectMgr;
                IMetaObject parentMoh = om.GetObjectToRead(to.MetaObject.ProjectHandle, to.MetaObject.ParentObjectGuid);
                ITaskChecker4 taskChecker = (ITaskChecker4)((ITaskConfigObject)parentMoh.Object).Checker;
                TimeSpan interval;
                string message;
                // The && short-circuits, so EvaluateTaskInterval is only called for tasks whose
                // interval the checker reports as known.
                if (taskChecker.HasKnownInterval(to) && taskChecker.EvaluateTaskInterval(to, out interval, out message))
                {
                    // Integer division drops any sub-microsecond remainder. A 10 ms interval is
                    // 100,000 ticks and gives 10,000; 15 ticks give 1.
                    return (ulong?)interval.Ticks / 10; //µs = ticks/10; System.TimeSpan has 100ns stepres
                }
            }
            return null;
        }

        #endregion


        #endregion
    }
}
