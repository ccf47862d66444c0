using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface is provided by the device catalog editor.
    /// </summary>
    /// <remarks>
    /// <para lang="de"><b>Anmerkung:</b> Das Ger&#228;tekatalog-Editor-Plugin stellt einen Datenbankeditor &#252;r die Abteilung "Ger&#228;te" zur Verf&#252;gung. Er dient dem Umgang mit den XML-Datenbanken, die auf den Entwicklungsrechnern oder in der Datenquelle liegen.</para>
    /// <para lang="de"><b>Anmerkung:</b> Der Editor ist in sich ausgeschlossen. Alles, was er mit der "Au&#223;enwelt" austauscht, sind Ger&#228;tekatalog-Anweisungen.</para>
    /// </remarks>

    [ReleasedInterfaceAttribute]
    public interface IDeviceCatalogue
    {
        /// <summary>
       /// Gets the device catalogue filter instance, used when creating the device catalogue. An instance of the interface can then be assigned to <see cref="IDeviceCatalogue.Filter"/> to be used as filter.
       /// </summary>
        IDeviceCatalogueFilter Filter { get; set;}

        /// <summary>
        /// The device whose context shapes the catalogue contents.
        /// </summary>
        IDeviceIdentification Context { get; set;}

        /// <summary>
        /// Switches the tree to a layout grouped by vendor.
        /// </summary>
        bool VendorSpecificStructure{ get; set; }

        /// <summary>
        /// Creates an instance of the device catalogue filter interface. Initially, a pre configured filter to match all child connectors with the same interface as those in the specified array is assigned. This instance can then be setup using the properties provided through the interface.
        /// </summary>
        /// <param name="matchingChildConnectors">The matching child connectors.</param>
        /// <returns>The instance of the interface.</returns>
        IDeviceCatalogueFilter CreateChildConnectorFilter(string[] matchingChildConnectors);
        /// <summary>
        /// Windows Forms control that hosts the catalogue.
        /// </summary>
        Control Control{ get; }
        IDeviceDescription SelectedDevice{ get; }
        event EventHandler SelectionChanged;
        /// <summary>
        /// Pair with EndUpdate so that batched changes refresh the view once.
        /// </summary>
        void BeginUpdate();
        void EndUpdate();
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceCatalogue2 : IDeviceCatalogue
    {
        /// <summary>
        /// Gives a filter preset for controller devices, assignable to Filter.
        /// </summary>
        IDeviceCatalogueFilter CreatePLCFilter();
        event EventHandler CatalogueTreeDoubleClick;
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceCatalogue3 : IDeviceCatalogue2
    {
        /// <summary>
        /// Restricts the listing to versions matching this identification.
        /// </summary>
        IDeviceIdentification VersionMatch{get; set;}

        /// <summary>
        /// When set, only the listed devices are offered.
        /// </summary>
        IDeviceIdentification[] AllowOnly { get; set;}
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceCatalogue4:IDeviceCatalogue3
    {
       /// <summary>
       /// Used together with MultiSelect to get and set several selected devices at once.
       /// </summary>
       IDeviceIdentification[] SelectedDeviceIds { get;set;}
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceCatalogue5:IDeviceCatalogue4
    {
        bool MultiSelect { get;set;}
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceCatalogue6:IDeviceCatalogue5
    {
        /// <summary>
        /// Tells filters which add-device situation this catalogue serves.
        /// </summary>
        AddDeviceContext AddDeviceContext { get; set; }
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceCatalogue7:IDeviceCatalogue6
    {
        /// <summary>
        /// Determines whether the hosting application can accept devices selected from catalogue by
        /// dragging and dropping.
        /// </summary>
        bool EnableDrag{ set; get;}

        /// <summary>
        /// The name of the device to be dragged.
        /// </summary>
        string DeviceNameForDrag { set; get;}
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceCatalogue8:IDeviceCatalogue7
    {
        /// <summary>
        /// Set or gets the search text.
        /// </summary>
        string SearchText{ set; get;}
    }
}
