/*
 * Pairs an alarm state transition with a selection flag that starts as false.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
  internal sealed class AlarmStateTransitionWrapper : ICloneable
  {
    private AlarmStateTransition _alarmStateTransition;
    private bool _bSelected = false;

    /// <summary>
    /// Used only by Clone.
    /// </summary>
    private AlarmStateTransitionWrapper() { }

    internal AlarmStateTransitionWrapper(AlarmStateTransition alarmStateTransition)
    {
      _alarmStateTransition = alarmStateTransition;
    }

    internal AlarmStateTransition AlarmStateTransition
    {
      get { return _alarmStateTransition; }
      set { _alarmStateTransition = value; }
    }

    internal bool Selected
    {
      get { return _bSelected; }
      set { _bSelected = value; }
    }

    #region ICloneable Members

    /// <summary>
    /// Shallow copy: the clone shares the same AlarmStateTransition object and copies the flag, so
    /// changing Selected on the clone leaves the original unchanged.
    /// </summary>
    public object Clone()
    {
      return new AlarmStateTransitionWrapper() { _alarmStateTransition = _alarmStateTransition, _bSelected = _bSelected };
    }
    #endregion
  }
}
