/*
 * Contract for the central state holder, which hands out models and adapters by type and
 * measure-system adapters per template id or per axis. It also provides a number factory and a
 * ValidationForced event paired with ForceValidation.
 */
using System;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

namespace Lanrovel.Motion.Contracts.Presenter
{
    public interface IApplicationStateManager : IManager
    {
        T GetModel<T>();

        T GetAdapter<T>() where T : IPresenterAdapter;

        T GetTemplateMeasureSystemAdapter<T>(int measureSystemId) where T : IMeasureSystemAdapter;

        T GetAppliedMeasureSystemAdapter<T>(AxisScale pScale) where T : IMeasureSystemAppliedAdapter;

        INumberSet NumberFactory { get; }

        event EventHandler ValidationForced;

        void ForceValidation();

        string GetCurrentDeviceStrategyType(IPresenterSession session);
    }
}
