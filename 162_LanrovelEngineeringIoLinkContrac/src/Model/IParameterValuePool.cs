using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Collections.Generic;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
  /// <summary>
  /// A pool for parameter values
  /// </summary>
  public interface IParameterValuePool
  {
    /// <summary>
    /// Requests all specified Index Ids from the device
    /// </summary>
    /// <param name="indexIdList"></param>
    void Read(IEnumerable<IndexId> indexIdList);

    /// <summary>
    /// Requests all specified parameters from the device
    /// </summary>
    /// <param name="parameters"></param>
    void Read(IEnumerable<IParameter> parameters);

    /// <summary>
    /// Returns the parameter value associated with the specified IndexId from the pool
    /// </summary>
    /// <param name="indexId"></param>
    /// <returns>the current parameter value or null, if unknown</returns>
    IParameterValue GetParameterValue(IndexId indexId);

    /// <summary>
    /// Returns the parameter value associated with the specified parameter from the pool
    /// </summary>
    /// <param name="parameter">the parameter</param>
    /// <returns>the current parameter value or null, if unknown</returns>
    IParameterValue GetParameterValue(IParameter parameter);
  }
}
