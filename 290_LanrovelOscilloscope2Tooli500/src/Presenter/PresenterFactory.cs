/*
 * Builds presenters by requested interface, making an OscilloscopePresenter for
 * IOscilloscopePresenter and handing every other type to the chained BaseFactory, which starts
 * null and must be set before other types are requested.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;

namespace Lanrovel.Oscilloscope2.Tool.i500.Presenter
{
    internal class PresenterFactory : IPresenterFactory
    {
        #region Constructor

        public PresenterFactory()
        {
            this.BaseFactory = null;
        }

        #endregion Constructor

        #region IPresenterFactory implementation

        public IPresenterFactory BaseFactory
        {
            get;
            set;
        }

        public T CreatePresenter<T>() where T : class, IPresenter
        {
            T presenter = null;

            // Exact type match only: asking for IPresenter or a derived interface skips this
            // branch.
            if (typeof(T) == typeof(IOscilloscopePresenter))
            {
                presenter = new OscilloscopePresenter() as T;
            }

            // A null result here means the type was not handled, so the request falls through to
            // the base factory.
            return presenter ?? this.BaseFactory.CreatePresenter<T>();
        }

        #endregion IPresenterFactory implementation
    }
}
