/*
 * Supplies two pieces of alarm class editing support: a fixed list of seven attribute names, and a
 * clipboard object that holds an array of alarm notification actions. The clipboard class keeps
 * the actions in a typed array but shows them to serialization as an object array, copying in both
 * directions. Its Format and its serialization key are the same KEYWORD string.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.UtilitiesContrib;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
  [TypeGuid("{FFB2FD22-7608-498C-87BB-092DBF42D616}")]
  class AlarmConfigAttributeProvider : IAttributeProvider
  {
    /// <summary>
    /// Filled once in the constructor; ProvidedAttributes hands out this same list, not a copy.
    /// </summary>
    LList<IAttribute> _attributes = new LList<IAttribute>();

    public AlarmConfigAttributeProvider()
    {
      _attributes.Add(new GenericAttribute("AlarmManagerAdditionalData"));
      _attributes.Add(new GenericAttribute("AlarmManagerMandatoryParameter"));
      _attributes.Add(new GenericAttribute("analysis"));
      _attributes.Add(new GenericAttribute("alarm_creation_disable"));
      _attributes.Add(new GenericAttribute("alarm_creation_default"));
      _attributes.Add(new GenericAttribute("alarm_creation_inheritance_disable"));
      _attributes.Add(new GenericAttribute("alarm_creation_accept_implicit_name"));
    }

    public System.Collections.Generic.IEnumerable<IAttribute> ProvidedAttributes
    {
      get { return _attributes; }
    }

    /// <summary>
    /// Minimal attribute that only carries a name fixed at construction.
    /// </summary>
    class GenericAttribute : IAttribute
    {
      string _stName;
      internal GenericAttribute(string stName)
      {
        _stName = stName;
      }

      public string Name
      {
        get { return _stName; }
      }
    }
  }

  [TypeGuid("{427D62A5-53A5-4564-A612-22229BD81784}")]
  [StorageVersion("3.4.3.0")]
  public class AlarmNotificationActionClipboardData : GenericObject2, AlarmConfigurationEditors.Common.IClipboardData, IArchivable
  {
    public const string KEYWORD = "AlarmNotificationActions";

    [DefaultSerialization(KEYWORD), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.ShallowCopy)]
    private object[] AlarmNotificationActionsToStore
    {
      // The getter copies the typed array into a new object array; the setter allocates a new
      // typed array and copies back, so Array.Copy throws if any element does not implement
      // IAlarmNotificationAction.
      get
      {
        object[] aActions = new object[_alarmNotificationActions.Length];
        Array.Copy(_alarmNotificationActions, aActions, _alarmNotificationActions.Length);
        return aActions;
      }
      set
      {
        _alarmNotificationActions = new IAlarmNotificationAction[value.Length];
        Array.Copy(value, _alarmNotificationActions, value.Length);
      }
    }

    private IAlarmNotificationAction[] _alarmNotificationActions;

    /// <summary>
    /// Leaves the action array unset until AlarmNotificationActionsToStore is assigned.
    /// </summary>
    public AlarmNotificationActionClipboardData()
    {
    }

    /// <summary>
    /// Keeps the caller's array itself, so later changes to it show through
    /// AlarmNotificationActions.
    /// </summary>
    internal AlarmNotificationActionClipboardData(IAlarmNotificationAction[] alarmNotificationActions)
    {
      _alarmNotificationActions = alarmNotificationActions;
    }

    internal IAlarmNotificationAction[] AlarmNotificationActions
    {
      get { return _alarmNotificationActions; }
    }

    #region IClipboardData Members

    /// <summary>
    /// Returns KEYWORD, the same string used as the serialization key for the actions.
    /// </summary>
    public string Format
    {
      get
      {
        return KEYWORD;
      }
    }

    #endregion
  }
}
