/*
 * Holds the base and full version strings as compile-time constants.
 */
using System;

class _XceedVersionInfo
{
  public const string BaseVersion = "5.1";
  public const string Version = "5.1.12125.10470";
}
