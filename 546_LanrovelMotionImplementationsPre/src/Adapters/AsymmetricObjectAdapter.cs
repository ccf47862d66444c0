/*
 * Adapts a lambda function model for the presenter by reusing the discrete adapter's handling of
 * the model and its horizontal and vertical measure adapters, adding only the ILambdaAdapter
 * Lambda value, which is null here.
 */
using System;

using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Implementations;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    /// <summary>
    /// Subclasses can override the virtual Lambda to supply a real number.
    /// </summary>
    public class AsymmetricObjectAdapter : DiscreteObjectAdapter, ILambdaAdapter
    {
        #region construction and initialization

        /// <summary>
        /// Forwards all three arguments unchanged to the base constructor and keeps no state of its
        /// own.
        /// </summary>
        public AsymmetricObjectAdapter(Contracts.Model.Functions.ILambdaFunction modAccelerationTrapezoidModel,
            MeasureSystemObjectAdapter hMeasureSystemObjectAdapter,
            MeasureSystemObjectAdapter vMeasureSystemObjectAdapter)
            : base(modAccelerationTrapezoidModel,hMeasureSystemObjectAdapter,vMeasureSystemObjectAdapter)
        {
        }

        #endregion construction and initialization

        #region ILambdaAdapter Members

        /// <summary>
        /// 不对称系数未是用
        /// </summary>
        public virtual Contracts.Math.INumber Lambda => null;
        #endregion
    }
}
