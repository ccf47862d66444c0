namespace Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies
{
	using Lanrovel.Engineering.Parameter.Contracts.Model;
	using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
	using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;

	using System.Collections.Generic;
	using System.IO;

	using global::Engineering.ComponentModel.FunctionStrategies;
	using Task = System.Threading.Tasks.Task;

	/// <summary>
	/// Implements the custom parameter file extension.
	/// </summary>
	public class ParameterFileExtension : IParameterFileExtension, IFunctionStrategy
	{
		/// <summary>
		/// Gets or sets the context.
		/// </summary>
		/// <value>
		/// The context.
		/// </value>
		public object Context { get; set; }

		/// <summary>
		/// Gets the <see cref="AxesDeviceType"/>.
		/// </summary>
		/// <value>
		/// The <see cref="AxesDeviceType"/>.
		/// </value>
		public AxesDeviceType DeviceType
		{
			get
			{
				// The parameter file format treats this device as single axis only.
				return AxesDeviceType.SingleAxis;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="IParameterFileExtension"/> provides parameters known by Privalixs FileBased Commissioning format.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if Privalix FileBased Commissioning is supported; otherwise, <see langword="false" />.
		/// </value>
		public bool SupportsPrivalixFileFormat
		{
			get
			{
				// Always true, so parameter files of this device also take part in the Privalix
				// file-based commissioning format.
				return true;
			}
		}

		/// <summary>
		/// Gets the parameter list that is to be exported.
		/// </summary>
		/// <param name="axis">Zero-based axis.</param>
		/// <param name="parameterValues">The initial parameter list.</param>
		/// <param name="file">The file.</param>
		/// <returns>
		/// The new parameter list that is to be exported.
		/// </returns>
		public IEnumerable<IParameterValue> GetExportParameterList(int axis, IEnumerable<IParameterValue> parameterValues, FileInfo file)
		{
			// Export passes the given list through unchanged; the axis and file are not used.
			return parameterValues;
		}

		/// <summary>
		/// Gets the parameter list that is to be imported.
		/// </summary>
		/// <param name="axis">Zero-based axis.</param>
		/// <param name="parameterValues">The initial parameter list.</param>
		/// <returns>
		/// The new parameter list that is to be imported.
		/// </returns>
		public Dictionary<ParameterId, object> GetImportParameterList(int axis, Dictionary<ParameterId, object> parameterValues)
		{
			// Import passes the given values through unchanged, including null.
			return parameterValues;
		}
	}
}
