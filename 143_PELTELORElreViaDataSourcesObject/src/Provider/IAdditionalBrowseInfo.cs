namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using PELTELOR.ElreVia.Compiler;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.ImagePool;
    using PELTELOR.ElreVia.TaskConfig;
    using PELTELOR.ElreVia.TextList;

    /// <summary>
    /// Base interface for implementation of additional 
    /// browsing information
    /// </summary>
    [ReleasedInterface]
    public interface IAdditionalBrowseInfo
    {
        /// <summary>
        /// Get declaration part of a ELREVIA ST Global Variable List if available.
        /// </summary>
        string GetGVLDeclarationSTSnippet();
    }

    /// <summary>
    /// Factory for browse-result descriptors; each method builds one info object from project data
    /// such as application names, an alarm or trend XML document, text lists or image pool items.
    /// </summary>
    [ReleasedInterface]
    public interface IAdditionalBrowseInfoHelper
    {
        /// <summary>
        /// Takes the application names as an array; the result hands them back through
        /// IApplicationInfo.GetApplications.
        /// </summary>
        IApplicationInfo GetApplicationInfo(string[] stApplications);
        /// <summary>
        /// Alarm and trend information are read from an XmlDocument, so callers must already have
        /// parsed the configuration.
        /// </summary>
        IAlarmConfigInfo GetAlarmConfigInfo(XmlDocument xml);
        ITrendRecordingManagerInfo GetTrendRecordingInfo(XmlDocument xml);
        IAlarmConfigTextListInfo CreateAlarmConfigTextListInfo(string stApplication);
        IImagePoolInfo CreateImagePoolInfo(string stName, IImagePoolItemInfo[] imagePoolItemInfo);
        /// <summary>
        /// Needs both the item and its pool, since an item alone does not name the pool it belongs
        /// to.
        /// </summary>
        IImagePoolItemInfo CreateImagePoolItemInfo(IImagePoolItem item, IImagePoolObject imagePool);
    }

    /// <summary>
    /// Extends IAdditionalBrowseInfoHelper
    /// </summary>
    [ReleasedInterface]
    public interface IAdditionalBrowseInfoHelper2 : IAdditionalBrowseInfoHelper
    {
        /// <summary>
        /// Creates a new ITaskDescription
        /// </summary>
        /// <param name="taskObject">Task object</param>
        /// <param name="nProjectHandle">Project handle of the task</param>
        /// <param name="gdApp">Guid of application</param>
        /// <returns>Newly created ITaskDescription</returns>
        ITaskDescription CreateTaskDescription(ITaskObject taskObject, int nProjectHandle, Guid gdApp);
    }

    /// <summary>
    /// Source of additional browse information; each call derives a fresh set describing what was
    /// found.
    /// </summary>
    [ReleasedInterface]
    public interface IAdditionalBrowseInfoProvider
    {
        IAdditionalBrowseInfoSet DeriveAdditionalBrowseInfo();
    }

    /// <summary>
    /// Initialize must run before DeriveAdditionalBrowseInfo so the provider knows which project
    /// handle and application to read.
    /// </summary>
    [ReleasedInterface]
    public interface IELREVIAApplicationAdditionalBrowseInfoProvider : IAdditionalBrowseInfoProvider
    {
        void Initialize(int projectHandle, Guid appGuid);
    }

    /// <summary>
    /// Result of one derivation; the ICollection members can be added to by whoever fills the set,
    /// while the IEnumerable members are read only here.
    /// </summary>
    [ReleasedInterface]
    public interface IAdditionalBrowseInfoSet
    {
        ICollection<IAdditionalBrowseInfo> AdditionalBrowseInfos
        {
            get;
        }

        IApplicationInfo ApplicationInfo
        {
            // The only settable member, so the application info can be attached after the set is
            // created.
            get;
            set;
        }

        IEnumerable<IAlarmConfigInfo> AlarmConfigInfos
        {
            get;
        }

        IEnumerable<ITrendRecordingManagerInfo> TrendRecordingInfos
        {
            get;
        }

        ICollection<IAlarmConfigTextListInfo> AlarmConfigTextListInfos
        {
            get;
        }

        ICollection<IImagePoolInfo> ImagePoolInfos
        {
            get;
        }

        ICollection<ITaskDescription> TaskDescriptions
        {
            get;
        }
    }

    /// <summary>
    /// Browse info listing the applications found on the datasource.
    /// </summary>
    [ReleasedInterface]
    public interface IApplicationInfo : IAdditionalBrowseInfo
    {
        string[] GetApplications();
    }

    [ReleasedInterface]
    public interface IAlarmConfigInfo : IAdditionalBrowseInfo
    {
        /// <summary>
        /// Application name the AlarmConfig belongs to.
        /// </summary>
        string Application
        {
            get;
        }

        /// <summary>
        /// Classes and groups are returned as arrays; an empty array means none were found.
        /// </summary>
        IAlarmClassInfo[] GetAlarmClasses();
        IAlarmGroupInfo[] GetAlarmGroups();
        int CountLatchVariables
        {
            get;
        }

        int CountMessages
        {
            get;
        }

        /// <summary>
        /// GetReferencedImages provides the set of images used by the alarm configuration in its different areas, e.g. within texts used within messages or latch variable lists.
        /// </summary>
        IImagePoolInfo[] GetReferencedImages();

        /// <summary>
        /// GetFontsOfDisplayOptions provides a set of all specific fonts used by the alarm configuration within its texts, e.g in text format (font info) of messages.
        /// </summary>
        IFontInfo[] GetFontsOfDisplayOptions();
    }

    /// <summary>
    /// Extends IAlarmConfigInfo
    /// </summary>
    [ReleasedInterface]
    public interface IAlarmConfigInfo2 : IAlarmConfigInfo
    {
        /// <summary>
        /// Information about how contained alarm configuration deals with alarm transitions.
        /// </summary>
        IAlarmStateTransitionInfo StateTransitionInfo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Holds the expressions, as text, used to detect alarm transitions.
    /// </summary>
    [ReleasedInterface]
    public interface IAlarmStateTransitionInfo
    {
        /// <summary>
        /// expression that causes alarm setting, describing positive rising edge transition
        /// </summary>
        string ExprActive
        {
            get;
        }

        /// <summary>
        /// expression that causes historic alarm setting, describing positive rising edge transition
        /// </summary>
        string ExprHistoric
        {
            get;
        }
    }

    /// <summary>
    /// Alarm class as reported by browsing; Priority is a byte, so values range from 0 to 255.
    /// </summary>
    [ReleasedInterface]
    public interface IAlarmClassInfo
    {
        string Name
        {
            get;
        }

        byte Priority
        {
            get;
        }
    }

    [ReleasedInterface]
    public interface IAlarmGroupInfo
    {
        string Name
        {
            get;
        }

        int CountAlarms
        {
            get;
        }

        /// <summary>
        /// Name of the text list holding the group texts; it links alarm groups to entries in
        /// RelatedTextLists.
        /// </summary>
        string TextListName
        {
            get;
        }
    }

    /// <summary>
    /// Collects the text lists used by one application's alarm configuration; lists are added one
    /// at a time with AddTextList.
    /// </summary>
    [ReleasedInterface]
    public interface IAlarmConfigTextListInfo
    {
        /// <summary>
        /// Application name the AlarmConfig belongs to.
        /// </summary>
        string Application
        {
            get;
        }

        /// <summary>
        /// The name is passed separately from the object so the list can be recorded under the name
        /// the alarm configuration refers to.
        /// </summary>
        void AddTextList(ITextListObject textList, string stTextListName);

        ITextListInfo[] GetTextLists();
    }
}
