/*
 * Wraps a required gateway driver together with parameters that can be attached later. ToString
 * returns the driver's name.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	internal class GatewayDriverItem
	{
		private IGatewayDriver _driver;
		/// <summary>
		/// Null until the setter is used, because the constructor never assigns it.
		/// </summary>
		private IGatewayParams _params;

		public GatewayDriverItem(IGatewayDriver driver)
		{
			if (driver == null)
			{
				throw new ArgumentNullException("driver");
			}
			_driver = driver;
		}

		public IGatewayDriver Driver
		{
			get
			{
				return _driver;
			}
		}

		public IGatewayParams Params
		{
			get
			{
				return _params;
			}
			set
			{
				_params = value;
			}
		}

		public override string ToString()
		{
			return _driver.Name;
		}
	}
}
