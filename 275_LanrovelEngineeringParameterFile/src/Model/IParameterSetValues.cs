/*
 * One numbered parameter set, seen through read-only views of all, valid and invalid values and of
 * every imported entry as objects. UnknownParameterValues is the exception, an IDictionary of raw
 * objects keyed by ParameterId.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.ParameterFileManager.Contracts.Model
{
  public interface IParameterSetValues
  {
    int Number { get; }

    ReadOnlyCollection<IParameterValue> ParameterValues { get; }

    ReadOnlyCollection<IParameterValue> ValidParameterValues { get; }

    ReadOnlyCollection<IParameterValue> InvalidParameterValues { get; }

    IDictionary<ParameterId, object> UnknownParameterValues { get; }

    ReadOnlyCollection<object> AllImportedParameters { get; }

  }
}
