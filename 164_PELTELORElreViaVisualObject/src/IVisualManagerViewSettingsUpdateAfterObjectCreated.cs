using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude/>
    /// <summary>
    /// Interface for special IVisualManagerViewSettings implementations to update source
    /// dependent settings.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualManagerViewSettingsUpdateAfterObjectCreated
	{
        /// <summary>
        /// Called once the visual manager object exists, so settings that depend on its source can
        /// be derived from the project handle and object guid given here.
        /// </summary>
        void UpdateAfterCreation(int nProjectHandle, Guid guidVisualManagerObject);
	}
}
