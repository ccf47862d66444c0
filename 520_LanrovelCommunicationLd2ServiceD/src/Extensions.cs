#region usings

using System;
using System.Collections.Generic;

#endregion usings

namespace Lanrovel.Communication.Ld2.Service.Driver.Common {
  /// <summary>
  /// Contains extensions methods for <see cref="Exception"/> class.
  /// </summary>
  public static class Extensions {
    /// <summary>
    /// Gets the full exception message by concatenating <see cref="Exception.Message"/> and the
    /// <see cref="Exception.InnerException"/> message strings.
    /// </summary>
    /// <param name="e">Exception.</param>
    /// <returns>Exception message</returns>
    public static string GetFullMessage( this Exception e) {
      var messages = new List<string>();
      // Walks the whole inner-exception chain, so the result is empty for a null exception and
      // otherwise lists outer to inner messages.
      while( e != null)
        {
        messages.Add( e.Message);
        e = e.InnerException;
        }

      return string.Join( " ", messages);
    }

  }
}
