/*
 * Maps each parameter through the given factory and keeps the non-null results in input order, so
 * a factory can skip a parameter by returning null.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LdaGeneration
{
  internal static class ParameterValueCollector
  {
    public static List<TResult> Collect<TParameter, TResult>(
      IEnumerable<TParameter> parameters,
      Func<TParameter, TResult> createParameterValue)
      where TResult : class
    {
      List<TResult> resultList = new List<TResult>();
      foreach (TParameter parameter in parameters)
      {
        TResult result = createParameterValue(parameter);
        // For example, results [a, null, b] produce the list [a, b].
        if ((object) result != null)
          resultList.Add(result);
      }
      return resultList;
    }
  }
}
