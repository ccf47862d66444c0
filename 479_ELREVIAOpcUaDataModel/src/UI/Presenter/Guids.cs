/*
 * Holds two fixed, read-only GUID values named for the undo and redo edit actions.
 */
using System;

namespace ELREVIA.OpcUaDataModel.UI.Presenter
{
  internal static class Guids
  {
    internal static readonly Guid EDIT_UNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
    internal static readonly Guid EDIT_REDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
  }
}
