/*
 * Holds fixed version values as static read-only two-element byte arrays and constant strings.
 * readonly fixes the array references, not their elements.
 */
using System;

internal class _XceedVersionInfo
{
  public static readonly byte[] DMSMinVersion = new byte[] { 5, 8 };

  public static readonly byte[] UploadLatestVersion = new byte[] { 3, 1 };
  public static readonly byte[] UploadMinVersion    = new byte[] { 3, 1 };

  public const string BaseVersion = "5.8";
  public const string Version     = "5.8.16181.00000";
}
