/*
 * Holds three fixed GUIDs, exposed as StyleContentControl, StyleContentModel and StlyeListHelper,
 * for use as identifiers in the style editor.
 */
using System;

namespace PELTELOR.VisualStylesEditor
{
  internal static class Guids
  {
    internal static readonly Guid StyleContentControl = new Guid("{E5A4A9F3-449E-41d6-BC76-7766FE97E319}");
    internal static readonly Guid StyleContentModel = new Guid("{DB613CB4-4201-4cf8-9EA0-CA46EED465CA}");
    internal static readonly Guid StlyeListHelper = new Guid("{0CD79BA6-C8DB-437c-95BD-4B2C8E3C51C2}");
  }
}
