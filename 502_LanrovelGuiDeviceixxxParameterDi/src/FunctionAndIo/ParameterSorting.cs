#region using
using System.Diagnostics.CodeAnalysis;

using Lanrovel.Engineering.Parameter.Contracts.Model;
#endregion

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.FunctionAndIo
{
  /// <summary>Class to store the parameter value, which will be displayed on DeviceData.
  /// The difference was created because the IParameter Interface does not have the function RawValue.
  /// </summary>
  [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "This is a false positive")]
  internal class ParameterSorting
  {
    #region properties

    /// <summary>
    /// Gets or sets the parameter.
    /// </summary>
    /// <value>
    /// The parameter.
    /// </value>
    public IParameter Parameter { get; set; }

    /// <summary>
    /// Gets or sets the value which the Device reads, for example the wordData_8002
    /// </summary>
    /// <value>
    /// The value in RawValue.
    /// </value>
    public int DeviceValue { get; set; }
    #endregion
  }
}
