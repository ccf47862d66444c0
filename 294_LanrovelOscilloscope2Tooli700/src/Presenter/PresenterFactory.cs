using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;

namespace Lanrovel.Oscilloscope2.Tool.i700.Presenter
{
    /// <summary>
    /// Presenter factory for the tool i700.
    /// </summary>
    internal class PresenterFactory : IPresenterFactory
    {
        /// <summary>
        /// BaseFactory starts out unset and has to be assigned by the host before this factory can
        /// fall back to it.
        /// </summary>
        public PresenterFactory()
        {
            BaseFactory = null;
        }

        #region IPresenterFactory Members

        /// <summary>
        /// Get an instance of a specific presenter type.
        /// </summary>
        /// <typeparam name="T">IPresenter type.</typeparam>
        /// <returns>IPresenter instance.</returns>
        public T CreatePresenter<T>()
            where T: class, IPresenter
        {
            T presenter = null;

            // Only an exact match on the interface type is handled here; a request for a derived
            // or concrete presenter type is passed to the base factory.
            if (typeof(T) == typeof(IOscilloscopePresenter))
            {
                presenter = new OscilloscopePresenter() as T;
            }

            // Falls back to the base factory for every other presenter type, so BaseFactory must
            // be set before any other type is requested or the call throws.
            return (presenter != null) ? presenter : (T)BaseFactory.CreatePresenter<T>();
        }

        /// <summary>
        /// Get or set the base/parent presenter factory.
        /// </summary>
        public IPresenterFactory BaseFactory { get; set; }

        #endregion
    }
}
