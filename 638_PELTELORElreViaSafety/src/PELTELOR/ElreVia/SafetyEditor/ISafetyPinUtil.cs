using System;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.SafetyEditor
{
    /// <summary>
    /// Provides access to safety PLC functionalities.
    /// </summary>
    [ReleasedInterface]
    public interface ISafetyPinUtil
    {
        /// <summary>
        /// Compares two standard list of different serialized text objects found in CPC downloads.
        /// </summary>
        /// <param name="listProject">list of project</param>
        /// <param name="listTarget">list of target</param>
        bool CompareObjectLists(Byte[] listProject, Byte[] listTarget);

        /// <summary>
        /// Gets the pin state of a safety application using passed data arrays.
        /// </summary>
        /// <param name="pinProject">serialized byte array containing project pin information</param>
        /// <param name="appSource">serialized byte array containing byte code</param>
        /// <param name="appAux">serialized byte array containing auxiliary information</param>
        /// <param name="stPinInfo">Information for a concrete pin state.</param>
        /// <param name="appInfo">Serialized app info object as byte array.</param>        
        bool GetDownloadPinState(Byte[] pinProject, Byte[] appSource, Byte[] appAux, out String stPinInfo, out Byte[] appInfo);

        /// <summary>
        /// Gets the state of the project source code download to the CPC.
        /// </summary>
        /// <param name="appSource">serialized third encoded source code</param>
        /// <param name="appAux">serialized third encoded auxiliary code</param>
        /// <param name="objectList">encoded list of txt confgiuration objects</param>
        bool GetDownloadProjectState(Byte[] appSource, Byte[] appAux, Byte[] objectList);

        /// <summary>
        /// Gets a list of info texts from a serialized app object.
        /// </summary>
        /// <param name="appInfo">Serialized app info object as byte array.</param>
        /// <param name="obj">Out structured object holding all of the info texts separated from delimiters.</param>
        void GetAppInfoTexts(Byte[] appInfo, out IAppInfo obj);
    }

    /// <summary>
    /// Provides separated data information from target info properties.
    /// </summary>
    [ReleasedInterface]
    public interface IAppInfo
    {
        /// <summary>
        /// App info display label for XML item: &lt;Name&gt; (project app name).
        /// </summary>
        String LabelAppName { get; }
        
        /// <summary>
        /// App info display value for XML item: &lt;Name&gt; (project app name).
        /// </summary>
        String ValueAppName { get; }

        /// <summary>
        /// App info display label for XML item: &lt;Comment&gt; (project app comment).
        /// </summary>
        String LabelAppComment { get; }
        
        /// <summary>
        /// App info display value for XML item: &lt;Comment&gt; (project app comment).
        /// </summary>
        String ValueAppComment { get; }

        /// <summary>
        /// App info display label for XML item: &lt;Version&gt; (exexcutable safety app version).
        /// </summary>
        String LabelExecVersion { get; }
        
        /// <summary>
        /// App info display value for XML item: &lt;Version&gt; (exexcutable safety app version).
        /// </summary>
        String ValueExecVersion { get; }

        /// <summary>
        /// App info display label for XML item: &lt;Date&gt; (date of last download).
        /// </summary>
        String LabelDownloadDate { get; }
        
        /// <summary>
        /// App info display value for XML item: &lt;Date&gt; (date of last download).
        /// </summary>
        String ValueDownloadDate { get; }

        /// <summary>
        /// App info display label for XML item: &lt;App&gt; -> &lt;Name&gt; (applied pin name).
        /// </summary>
        String LabelPinName { get; }
        
        /// <summary>
        /// App info display value for XML item: &lt;App&gt; -> &lt;Name&gt; (applied pin name).
        /// </summary>
        String ValuePinName { get; }

        /// <summary>
        /// App info display label for XML item: &lt;App&gt; -> &lt;Revision&gt; (revision of applied pin).
        /// </summary>
        String LabelPinRevision { get; }
        
        /// <summary>
        /// App info display value for XML item: &lt;App&gt; -> &lt;Revision&gt; (revision of applied pin).
        /// </summary>
        String ValuePinRevision { get; }

        /// <summary>
        /// App info display label for XML item: &lt;App&gt; -> &lt;Crc&gt; (crc checksum of applied pin).
        /// </summary>
        String LabelPinCrc { get; }
        
        /// <summary>
        /// App info display value for XML item: &lt;App&gt; -> &lt;Crc&gt; (crc checksum of applied pin).
        /// </summary>
        String ValuePinCrc { get; }

        /// <summary>
        /// App info display label for XML item: &lt;App&gt; -> &lt;AdditionalInfo&gt; (last change application information).
        /// </summary>
        String LabelLastChange { get; }
        
        /// <summary>
        /// App info display value for XML item: &lt;App&gt; -> &lt;AdditionalInfo&gt; (last change application information).
        /// </summary>
        String ValueLastChange { get; }
    }
}
