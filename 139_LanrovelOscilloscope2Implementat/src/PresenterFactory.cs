using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;

namespace Lanrovel.Oscilloscope2.Implementations.Presenter
{
    /// <summary>
    /// Base presenter factory: creates the presenters that all device tools share.
    /// </summary>
    public class PresenterFactory : IPresenterFactory
    {
        /// <summary>
        /// Get or set the base/parent presenter factory.
        /// </summary>
        public IPresenterFactory BaseFactory { get; set; }

        /// <summary>
        /// Get an instance of a specific presenter type; types this factory does not know go to
        /// the base factory, if one is set.
        /// </summary>
        public T CreatePresenter<T>() where T : class, IPresenter
        {
            if (typeof(T) == typeof(IToolBarPresenter))
            {
                return new ToolBarPresenter() as T;
            }

            return BaseFactory?.CreatePresenter<T>();
        }
    }
}
