/*
 * Shortcuts that build a Uri from a string, optionally with an explicit UriKind.
 */
using System;

namespace PELTELOR.ElreVia.ObjectManager
{
  static class Extensions
  {
    internal static Uri ToUri(this string path, UriKind kind)
    {
      return new Uri(path, kind);
    }

    internal static Uri ToUri(this string path)
    {
      return new Uri(path);
    }
  }
}
