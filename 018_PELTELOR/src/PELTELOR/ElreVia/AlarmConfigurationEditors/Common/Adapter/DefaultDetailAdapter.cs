/*
 * Wraps a configurable object's details, falling back to an incomplete-configuration adapter when
 * reading them throws IncompleteConfigurationException.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Adapter{
	internal sealed class DefaultDetailAdapter: IDetailAdapter{
		IConfigurable							_configurable = null;

		/// <summary>
		/// Details is read once only so that the exception surfaces during construction; the value
		/// is discarded.
		/// </summary>
		private DefaultDetailAdapter(IConfigurable configurable){
			string details = configurable.Details;
			_configurable = configurable;
		}

		internal static IDetailAdapter CreateInstance(IConfigurable configurable){
			IDetailAdapter detailAdapter = null;
			try{
				detailAdapter = new DefaultDetailAdapter(configurable);
			}
			catch(IncompleteConfigurationException){
				detailAdapter = new IncompleteConfigurationDetailAdapter();
			}
			return detailAdapter;
		}

		public string Details{
			get{return _configurable.Details;}
		}

		public bool Incomplete{
			get{return false;}
		}
	}
}
