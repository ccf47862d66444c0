using System.Collections.Generic;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.Device.Components
{
    /// <summary>
    /// Is DataElement, that is attached to a device and holds the warning sections of its description.
    /// </summary>
    internal class InformationDataElement : IDataElement
    {
        public void Initialize(IProjectElement projectElement)
        {
        }

        /// <summary>
        /// Gets or sets the warning sections; null until they were asked for once.
        /// </summary>
        public ICollection<IWarningSection> WarningSections { get; set; }

        public bool HasWarnings
        {
            get { return WarningSections != null && WarningSections.Count > 0; }
        }
    }
}
