using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;

namespace Lanrovel.Oscilloscope2.Tool.D8400.Presenter
{
	/// <summary>
	/// Overrides only the oscilloscope and settings presenters; every other presenter type is
	/// delegated to BaseFactory, so BaseFactory must be set before CreatePresenter is called.
	/// </summary>
	internal class PresenterFactory : IPresenterFactory
	{
		public PresenterFactory()
		{
			BaseFactory = null;
		}

		public IPresenterFactory BaseFactory { get; set; }

		public T CreatePresenter<T>() where T : class, IPresenter
		{
			T presenter = null;

			// Überschreiben der Basis-Oszilloskop-Handlung

			if (typeof(T) == typeof(IOscilloscopePresenter))
				presenter = new OscilloscopePresenter() as T;

			// Überschreiben der Basis-Einstellungshandlung

			if (typeof(T) == typeof(ISettingsPresenter))
				presenter = new RecordingSetupPresenter() as T;

			// Sofern das Präsenter-Objekt nicht oben definiert worden ist, Abruf der
			// Basis-Präsenter-Fabrik

			return presenter ?? BaseFactory.CreatePresenter<T>();
		}
	}
}
