/*
 * Holds server settings deserialized from XML with a Configuration root element. Each scalar
 * setting carries both an XML element name and an environment variable name, so
 * EnvironmentVariableAccess can override the values read from the file. Driver entries are read as
 * generic nodes and turned into driver configurations on first access to Drivers.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Config;
using Lanrovel.Common.Tools.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


namespace Lanrovel.Communication.Ld2.Service.Core.Configuration;

[XmlRoot("Configuration")]
[Serializable]
public class Ld2ServerSettings : ILd2ServerSettings
{
    /// <summary>
    /// Computed at most once; changes to Generics after the first Drivers read are not reflected.
    /// </summary>
    private readonly Lazy<IDriverCommonConfiguration[]> drivers;

    public Ld2ServerSettings()
    {
        this.drivers = new Lazy<IDriverCommonConfiguration[]>(this.GetDrivers);
    }

    [XmlIgnore]
    public IDriverCommonConfiguration[] Drivers => this.drivers.Value;

    [XmlArray("Drivers")]
    [XmlArrayItem("Driver")]
    public List<GenericNode> Generics { get; set; }

    [XmlElement("IsMetricsEnabled")]
    [EnvironmentVariable("LD2_METRICS_ENABLED")]
    public bool IsMetricsEnabled { get; set; }

    [XmlElement("LogDetailsMinLevel")]
    [EnvironmentVariable("LD2_LOG_DETAILS_MIN_LEVEL")]
    public string LogDetailsMinLevel { get; set; } = "";

    [XmlElement("LogDetailsQueueLength")]
    [EnvironmentVariable("LD2_LOG_DETAILS_QUEUE_LENGTH")]
    public int LogDetailsQueueLength { get; set; }

    [XmlElement("LogMinLevel")]
    [EnvironmentVariable("LD2_LOG_MIN_LEVEL")]
    public string LogMinLevel { get; set; } = "";

    [XmlElement("LogOutputPath")]
    [EnvironmentVariable("LD2_LOG_OUTPUT_PATH")]
    public string LogOutputPath { get; set; } = "";

    /// <summary>
    /// Invokes each node and keeps only results that implement IDriverCommonConfiguration. For
    /// example, three nodes where one yields some other type give a two-element array. A null or
    /// empty Generics list gives an empty array.
    /// </summary>
    private IDriverCommonConfiguration[] GetDrivers()
    {
        return this.Generics is {Count: > 0}
                       ? (from IDriverCommonConfiguration a in this.Generics.Select(n => n.Invoke())
                                                 .Where(o => o is IDriverCommonConfiguration)
                          select a).ToArray()
                       : Array.Empty<IDriverCommonConfiguration>();
    }
}
