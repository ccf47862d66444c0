/*
 * Extends MeasureSystemObjectAdapter with the scaling members of an IScalableMeasureSystemModel,
 * passing Scaling and GetScaleUnit straight to that model.
 */
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

// ReSharper disable CheckNamespace
namespace Lanrovel.Motion.Implementations.Presenter.Adapters
// ReSharper restore CheckNamespace
{
    public class ScalableMeasureSystemObjectAdapter : MeasureSystemObjectAdapter, IScalableMeasureSystemAdapter
    {
        #region Fields

        private readonly IScalableMeasureSystemModel scalableMeasureSystem;

        #endregion

        #region Constructors
        public ScalableMeasureSystemObjectAdapter(IScalableMeasureSystemModel scalableMeasureSystem)
            : base(scalableMeasureSystem)
        {
            // The base receives the same model for the shared members and change forwarding; this
            // typed reference serves only the scaling members.
            this.scalableMeasureSystem = scalableMeasureSystem;
        }

        #endregion

        #region IScalableMeasureSystem

        /// <inheritdoc/>
        public ScalingType Scaling
        {
            get
            {
                return this.scalableMeasureSystem.Scaling;
            }
        }

        /// <inheritdoc/>
        public string GetScaleUnit(byte degreeOfDerivation)
        {
            // The derivative degree goes to the model unchanged; no check of it is made here.
            return this.scalableMeasureSystem.GetScaleUnit(degreeOfDerivation);
        }

        #endregion
    }
}
