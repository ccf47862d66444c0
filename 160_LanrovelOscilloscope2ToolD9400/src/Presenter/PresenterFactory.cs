/*
 * Builds this tool's OscilloscopePresenter for IOscilloscopePresenter and hands every other
 * presenter type to BaseFactory, which starts null and must be assigned first.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;

namespace Lanrovel.Oscilloscope2.Tool.D9400.Presenter
{
    internal class PresenterFactory : IPresenterFactory
    {
        public PresenterFactory()
        {
            BaseFactory = null;
        }
        public IPresenterFactory BaseFactory
        
        {
            get;
            set;
        }
        public T CreatePresenter<T>() where T : class, IPresenter
        {
            T presenter = null;

            if (typeof(T) == typeof(IOscilloscopePresenter))
            {
                presenter = new OscilloscopePresenter() as T;
            }

            // Null means no local presenter was built, so the base factory decides.
            return presenter ?? BaseFactory.CreatePresenter<T>();
        }
    }
}
