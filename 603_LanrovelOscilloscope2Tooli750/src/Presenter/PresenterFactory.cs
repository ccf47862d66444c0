/*
 * Creates presenters, building the oscilloscope presenter itself and handing every other request
 * to a base factory.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Oscilloscope2.Tool.i750.Presenter;

namespace Lanrovel.Oscilloscope2.Tool.i750.Presenter
{
    /// <summary>
    ///   Presenter factory.
    /// </summary>
    internal class PresenterFactory : IPresenterFactory
    {
        public PresenterFactory()
        {
            // BaseFactory starts null, so it must be assigned before any other presenter type is
            // requested, or the fallback throws NullReferenceException.
            BaseFactory = default;
        }

        #region IPresenterFactory Members

        /// <inheritdoc cref="IPresenterFactory.BaseFactory"/>
        public IPresenterFactory BaseFactory { get; set; }

        /// <inheritdoc cref="IPresenterFactory.CreatePresenter&lt;T>"/>
        public T CreatePresenter<T>() where T : class, IPresenter
        {
            var presenter = default(T);

            // Exact type match: asking for OscilloscopePresenter itself goes to the base factory.
            if (typeof(T) == typeof(IOscilloscopePresenter))
            {
                presenter = new OscilloscopePresenter() as T;
            }

            return presenter ?? BaseFactory.CreatePresenter<T>();
        }

        #endregion
    }
}
