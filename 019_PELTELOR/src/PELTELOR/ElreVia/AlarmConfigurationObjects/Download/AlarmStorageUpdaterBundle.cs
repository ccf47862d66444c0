/*
 * Collects and orders the schema updaters for one local alarm storage file. Updaters that change
 * the stored version are keyed by target version, so each version is added once. Updaters with an
 * Undefined target, such as the version table updater, are always added. AddMissingUpdaters fills
 * version gaps, and SortUpdates orders the list by target version before the caller runs Updates.
 */
#region using
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater;
#endregion

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
  internal sealed class AlarmStorageUpdaterBundle
  {
    #region attribute
    private List<IAlarmStorageUpdater> _lstUpdater;
    private Dictionary<EAlarmStorageVersions, IAlarmStorageUpdater> _htVersionModifyingUpdater;
    private string _stAlarmStorageFileName;
    private bool _bTblAlarmEnlargerAdded;

    #endregion attribute

    #region constructor

    internal AlarmStorageUpdaterBundle(string stAlarmStorageFileName)
    {
      _lstUpdater = new List<IAlarmStorageUpdater>();
      _htVersionModifyingUpdater = new Dictionary<EAlarmStorageVersions, IAlarmStorageUpdater>();
      _stAlarmStorageFileName = stAlarmStorageFileName;
    }

    #endregion constructor

    #region method

    /// <summary>
    /// Asserts the target's numeric value is above 1. The factory may return null for a version, in
    /// which case nothing is added.
    /// </summary>
    internal void Add(EAlarmStorageVersions eTargetVersion)
    {
      Debug.Assert(1 < (int)eTargetVersion,  string.Format("{0}: unsupported version", eTargetVersion));
      IAlarmStorageUpdater updater = AlarmStorageUpdaterFactory.Instance.CreateInstance(eTargetVersion, _stAlarmStorageFileName);
      if (null != updater)
      {
        Add(updater);
      }
    }

    /// <summary>
    /// Builds the enlarger from the old and new latch variable counts. The assertion allows only
    /// one enlarger per bundle, and the flag records it.
    /// </summary>
    internal void AddTblAlarmEnlarger(int iCountLatchVariablesCurr, int iCountLatchVariablesMax)
    {
      Debug.Assert(!_bTblAlarmEnlargerAdded, "AddTblAlarmEnlarger can be only called once");

      IAlarmStorageUpdater updater = AlarmStorageUpdaterFactory.Instance.CreateInstance(
          _stAlarmStorageFileName,
          iCountLatchVariablesCurr,
          iCountLatchVariablesMax
      );
      Add(updater);
      _bTblAlarmEnlargerAdded = true;
    }

    internal void AddTblVersionUpdater()
    {
      IAlarmStorageUpdater updater = AlarmStorageUpdaterFactory.Instance.CreateVersionUpdater(_stAlarmStorageFileName);
      Add(updater);
    }

    /// <summary>
    /// An updater whose target version is already present is dropped silently, so the first one
    /// added for a version wins.
    /// </summary>
    private void Add(IAlarmStorageUpdater alarmStorageUpdater)
    {
      bool bAddAlarmUpdater = false;

      EAlarmStorageVersions eTargetVersion = alarmStorageUpdater.TargetVersion;
      if (EAlarmStorageVersions.Undefined == eTargetVersion)
      {
        // versions updater will be added always
        bAddAlarmUpdater = true;
      }
      else
      {
        // check if an updater with the target version
        bAddAlarmUpdater = !_htVersionModifyingUpdater.ContainsKey(eTargetVersion);
      }

      if (bAddAlarmUpdater)
      {
        // add updater to the updates
        _lstUpdater.Add(alarmStorageUpdater);
        if (EAlarmStorageVersions.Undefined != eTargetVersion)
        {
          // add version modifying update
          _htVersionModifyingUpdater.Add(eTargetVersion, alarmStorageUpdater);
        }
      }
    }

    /// <summary>
    /// Acts only when some update is already queued, so a current file still gets no work.
    /// Otherwise each version from versionCurrent + 1 up to ALARM_STORAGE_FILE_VERSION_CURRENT
    /// without an updater gets one. For example, with current 5 and a constant of 7, versions 6 and
    /// 7 are added unless already present.
    /// </summary>
    internal void AddMissingUpdaters(EAlarmStorageVersions versionCurrent)
    {
      if (this.ContainsUpdates)
      {
        // enforce that the version is up-to-date
        EAlarmStorageVersions eMaximalVersion = (EAlarmStorageVersions)AlarmStorageUpdater.ALARM_STORAGE_FILE_VERSION_CURRENT;
        if (versionCurrent < eMaximalVersion)
        {
          for (EAlarmStorageVersions i = versionCurrent + 1; i <= eMaximalVersion; i += 1)
          {
            if (!_htVersionModifyingUpdater.ContainsKey(i))
            {
              this.Add(i);
            }
          }
        }
      }
    }

    internal bool ContainsUpdates
    {
      get { return 0 < _lstUpdater.Count; }
    }

    internal void SortUpdates()
    {
      if (ContainsUpdates)
      {
        _lstUpdater.Sort(new AlarmStorageUpdaterComparer());
      }
    }

    internal ICollection<IAlarmStorageUpdater> Updates
    {
      get { return _lstUpdater; }
    }
    #endregion method


    /// <summary>
    /// Compares target versions only. List.Sort is not stable, so updaters with equal targets may
    /// end up in any order among themselves.
    /// </summary>
    private class AlarmStorageUpdaterComparer : IComparer<IAlarmStorageUpdater>
    {
      public int Compare(IAlarmStorageUpdater x, IAlarmStorageUpdater y)
      {
        return x.TargetVersion.CompareTo(y.TargetVersion);
      }
    }
  }
}
