using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.Device
{
  /// <summary>
  ///   Is DataElement, that is attached to instances of the <see cref="IDescription" /> model.
  ///   Access this instance through the static getter <see cref="GetInstance" />.
  /// </summary>
  public class DescriptionDataElement : IDataElement
  {
    /// <summary>
    ///   Gets the <see cref="DescriptionDataElement"/> that is attached to the <paramref name="projectElement"/>
    /// </summary>
    /// <param name="projectElement">The projectelement that is something like and <see cref="IDescription"/></param>
    /// <returns>The instance of <see cref="DescriptionDataElement"/> that is associated with this model</returns>
    /// <exception cref="ArgumentException">Thrown if <paramref name="projectElement" /> is not of type <see cref="IDescription"/>.</exception>
    public static DescriptionDataElement GetInstance(IProjectElement projectElement)
    {
      return SystemManager.GetService<IProjectManager>().GetDataElement<DescriptionDataElement>(projectElement);
    }

    /// <summary>
    ///   Initializes the internal structure of this data element.
    /// </summary>
    /// <param name="projectElement">The project element.</param>
    public void Initialize(IProjectElement projectElement)
    {

    }

    /// <summary>
    ///   Gets or sets the device description.
    /// </summary>
    /// <value>
    ///   The device description.
    /// </value>
    public IDescription Description { get; set; }

    /// <summary>
    ///   Gets or sets the name of the device description that is used on that device.
    /// </summary>
    public string DescriptionName { get; set; }
  }
}
