/*
 * Answers questions about how an application displays its visualization. Each public method first
 * checks that the GUID refers to an application object and throws ArgumentException otherwise,
 * then delegates the display-mode logic to Utilities and VisualModeUtilities.
 */
using System;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{7124FF99-556F-4800-8928-EDE4382006C8}")]
    public class VisualizationInformationService : IVisualInformationService2
    {
        #region IVisualInformationService Members

        /// <summary>
        /// An application without a visualization manager counts as using the integrated
        /// visualization; otherwise the internal-mode check on the application decides.
        /// </summary>
        public bool UsesIntegratedVisualization(int iProjectHandle, Guid gdApplication)
        {
            IMetaObjectStub app = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdApplication);
            if (!typeof(IApplicationObject).IsAssignableFrom(app.ObjectType))
            {
                throw new ArgumentException("No reference to application object");
            }
            if (!Utilities.IsApplicationWithVisuManager(iProjectHandle, gdApplication))
            {
                return true;
            }
            return VisualModeUtilities.IsVisualizationUsedInInternalMode(app);
        }

        public EDisplayVariant GetCurrentDisplayVariants(int iProjectHandle, Guid gdApplication)
        {
            IMetaObjectStub app = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdApplication);
            if (typeof(IApplicationObject).IsAssignableFrom(app.ObjectType))
            {
                return VisualModeUtilities.GetDisplayVariants(app);
            }
            else throw new ArgumentException("No reference to application object");
        }

        /// <summary>
        /// True only for the TargetVisu and hmiTarget variants; an ArgumentException from
        /// GetCurrentDisplayVariants is passed on to the caller.
        /// </summary>
        public bool ExistsOnlyTargetVisu(int iProjectHandle, Guid gdApplication)
        {
            EDisplayVariant variant = GetCurrentDisplayVariants(iProjectHandle, gdApplication);
            if (EDisplayVariant.TargetVisu == variant || EDisplayVariant.hmiTarget == variant)
                return true;
            else
                return false;
        }

        #endregion
    }
}
