/*
 * Keeps an editable working copy of a trend recording object's storage settings and writes it back
 * to the original only in SaveChanges. The constructor copies the original into a fresh object and
 * creates one cached limit object for each kind of limit. Initialize then pushes every value to
 * the view. The dialog reports each edit through the view-listener methods, which check the text
 * they get and push the last good value back when it fails. Choosing another kind of limit only
 * changes which cached object the working copy points at, so values typed for another kind survive
 * the switch.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TrendRecordingObjects;

namespace PELTELOR.ElreVia.TrendRecordingEditors.TrendStorage
{
    /// <summary>
    /// Mediator between TrendStorageConfigDialog and the trend recording object.
    /// </summary>
    internal sealed class TrendStorageConfigController : ITrendStorageConfigViewListener
    {
        /// <summary>
        /// The dialog; every value shown and every control enabled or disabled goes out through
        /// this listener.
        /// </summary>
        private ITrendStorageConfigModelListener _trendStorageConfigModelListener;

        // these two are initialized with the same object in the constructor
        // set your changes to the working copy temporarily
        // at SaveChanges you got the opportunity to commit your changes
        private ITrendRecordingObject2 _trendRecordingObjectOriginal;
        /// <summary>
        /// This class writes the original only in SaveChanges, so edits land on the working copy or
        /// the cached limits until then.
        /// </summary>
        private ITrendRecordingObject2 _trendRecordingObjectWorkingCopy;

        // just to avoid the creating of a new object when the selection is changed 
        // so you can use it as a kind of cache
        private IFileLimit _noLimit;
        /// <summary>
        /// The value-changed methods write into these caches even while another kind is selected;
        /// the working copy sees a value once its Limit points at that cache.
        /// </summary>
        private ICountRecordsLimit _countRecordsLimit;
        private IStorageSizeLimit _storageSizeLimit;

        /// <summary>
        /// Makes MaxNumberOfVariablesChanged prompt once per controller, on the first non-empty
        /// text; it is cleared after OK and after Cancel alike.
        /// </summary>
        private Boolean _bFirstChangeOfMaxNumberOfVariables;

        internal TrendStorageConfigController(ITrendStorageConfigModelListener trendStorageConfigModelListener, ITrendRecordingObject2 trendRecordingObject)
        {
            _trendStorageConfigModelListener = trendStorageConfigModelListener;

            _trendRecordingObjectOriginal = trendRecordingObject;

            _trendRecordingObjectWorkingCopy = APEnvironment.CreateTrendRecordingObject();
            CopyTo(_trendRecordingObjectOriginal, _trendRecordingObjectWorkingCopy);

            _noLimit = APEnvironment.CreateNoLimit();

            _countRecordsLimit = APEnvironment.CreateCountRecordsLimit();

            _storageSizeLimit = APEnvironment.CreateStorageSizeLimit();

            // If the copied limit already has a count or size limit, its values are copied into the
            // fresh instance so the dialog starts from them. Otherwise the fresh ones stay.
            switch (_trendRecordingObjectWorkingCopy.Limit.Type)
            {
                case FileLimit.CountRecords:
                    // The type check guards the cast: a limit reporting CountRecords that isn't an
                    // ICountRecordsLimit stays in place, and the cache keeps its defaults.
                    if (_trendRecordingObjectWorkingCopy.Limit is ICountRecordsLimit)
                    {
                        _countRecordsLimit.CountRecords = ((ICountRecordsLimit)_trendRecordingObjectWorkingCopy.Limit).CountRecords;
                        _trendRecordingObjectWorkingCopy.Limit = _countRecordsLimit;
                    }
                    break;

                case FileLimit.StorageSize:
                    if (_trendRecordingObjectWorkingCopy.Limit is IStorageSizeLimit)
                    {
                        _storageSizeLimit.Size = ((IStorageSizeLimit)_trendRecordingObjectWorkingCopy.Limit).Size;
                        _storageSizeLimit.Unit = ((IStorageSizeLimit)_trendRecordingObjectWorkingCopy.Limit).Unit;
                        _trendRecordingObjectWorkingCopy.Limit = _storageSizeLimit;
                    }
                    break;
            }

            _bFirstChangeOfMaxNumberOfVariables = true;
        }

        /// <summary>
        /// NoLimit disables all three value controls; CountRecords enables only the record count,
        /// StorageSize only the size and its unit.
        /// </summary>
        private void EnableLimitComponents(FileLimit limit)
        {
			_trendStorageConfigModelListener.SetEnabled(EditorPosition.MaximumStorageValue, (FileLimit.StorageSize == limit));
			_trendStorageConfigModelListener.SetEnabled(EditorPosition.MaximumStorageUnit, (FileLimit.StorageSize == limit));
			_trendStorageConfigModelListener.SetEnabled(EditorPosition.CountRecordsValue, (FileLimit.CountRecords == limit));
        }

        public void Initialize()
        {
            // The view starts from the working copy: its values, the units a storage size can have, the
            // cached limits' values, and the working copy's kind of limit with the controls that kind enables.
            _trendStorageConfigModelListener.ShowMaxNumberOfVariables(_trendRecordingObjectWorkingCopy.MaxNumberOfVariables);
            _trendStorageConfigModelListener.ShowStoreEveryNMilliseconds(_trendRecordingObjectWorkingCopy.StoreEveryNMilliseconds);
            // Enum.GetValues lists each named member, so aliases sharing a value would repeat;
            // Distinct keeps each value once. The units are loaded before StorageSizeUnitChanged
            // so the unit to select is already in the list.
            _trendStorageConfigModelListener.SetStorageSizeUnits(Enum.GetValues(typeof(StorageSizeUnit)).Cast<StorageSizeUnit>().Distinct().ToArray());
            _trendStorageConfigModelListener.CountRecordsChanged(_countRecordsLimit.CountRecords);
            _trendStorageConfigModelListener.StorageSizeChanged(_storageSizeLimit.Size);
            _trendStorageConfigModelListener.StorageSizeUnitChanged(_storageSizeLimit.Unit);
            // The kind of limit comes after the cached values, and EnableLimitComponents makes the
            // enabled controls match it.
            _trendStorageConfigModelListener.LimitChanged(_trendRecordingObjectWorkingCopy.Limit.Type);
            EnableLimitComponents(_trendRecordingObjectWorkingCopy.Limit.Type);
        }

        /// <summary>
        /// Runs when OK is clicked; Limit goes over as whichever cached or copied object the
        /// working copy holds at that moment.
        /// </summary>
        public void SaveChanges()
        {
            CopyTo(_trendRecordingObjectWorkingCopy, _trendRecordingObjectOriginal);
        }

        /// <summary>
        /// Each failing case sets bOverflow, which writes the working copy's current value back
        /// into the text box, so the box can't stay empty or out of range. Example: "300" is above
        /// byte's 255, Convert.ToByte throws OverflowException, and the previous value is shown
        /// again.
        /// </summary>
        public void MaxNumberOfVariablesChanged(String stMaxNumberOfVariables)
        {
            Boolean bOverflow = false;

            if (String.IsNullOrEmpty(stMaxNumberOfVariables))
            {
                bOverflow = true;
            }
            else
            {
                if (_bFirstChangeOfMaxNumberOfVariables)
                {
                    PromptResult result = APEnvironment.MessageService.Prompt(
                        Strings.ChangeOfMaxNumberOfVariables_Message,                        
                        PromptChoice.OKCancel, 
                        PromptResult.Cancel,
                        string.Empty,
                        null);
                    // Cancel treats this edit like bad input: nothing is stored and the old value
                    // comes back. Later edits are not asked about again.
                    if (PromptResult.Cancel == result)
                    {
                        bOverflow = true;
                    }
                    _bFirstChangeOfMaxNumberOfVariables = false;
                }

                try
                {
                    if (!bOverflow)
                    {
                        _trendRecordingObjectWorkingCopy.MaxNumberOfVariables = Convert.ToByte(stMaxNumberOfVariables);
                    }
                }
                catch (OverflowException)
                {
                    bOverflow = true;
                }
                catch (FormatException)
                {
                    bOverflow = true;
                }
            }

            if (bOverflow)
            {
                _trendStorageConfigModelListener.ShowMaxNumberOfVariables(_trendRecordingObjectWorkingCopy.MaxNumberOfVariables);
            }
        }

        /// <summary>
        /// Same pattern without the prompt, over the UInt32 range: "4294967296" overflows and the
        /// box reverts, while "0" is stored.
        /// </summary>
        public void StoreEveryNMillisecondsChanged(String stStoreEveryNMilliseconds)
        {
            Boolean bOverflow = false;

            if (String.IsNullOrEmpty(stStoreEveryNMilliseconds))
            {
                bOverflow = true;
            }
            else
            {
                try
                {
                    _trendRecordingObjectWorkingCopy.StoreEveryNMilliseconds = Convert.ToUInt32(stStoreEveryNMilliseconds);
                }
                catch(OverflowException)
                {
                    bOverflow = true;
                }
                catch(FormatException)
                {
                    bOverflow = true;
                }
            }

            if (bOverflow)
            {
                _trendStorageConfigModelListener.ShowStoreEveryNMilliseconds(_trendRecordingObjectWorkingCopy.StoreEveryNMilliseconds);
            }
        }


        /// <summary>
        /// A value matching no case leaves Limit as it is, but EnableLimitComponents still runs for
        /// it.
        /// </summary>
        public void LimitChanged(FileLimit limit)
        {
            // In the constructor the _trendRecordingObjectWorkingCopy will be initialized
            // up-to-date with the limit.
            // Therefore it is necessary, that each limit is valid at any time.

            switch (limit)
            {
                case FileLimit.CountRecords:
                    _trendRecordingObjectWorkingCopy.Limit = _countRecordsLimit;
                    break;

                case FileLimit.StorageSize:
                    _trendRecordingObjectWorkingCopy.Limit = _storageSizeLimit;
                    break;

                case FileLimit.NoLimit:
                    _trendRecordingObjectWorkingCopy.Limit = _noLimit;
                    break;
            }

            EnableLimitComponents(limit);
        }

        public void CountRecordsChanged(ulong ulCountRecords)
        {
            _countRecordsLimit.CountRecords = ulCountRecords;
        }

        public void StorageSizeChanged(ulong ulSize)
        {
            _storageSizeLimit.Size = ulSize;
        }

        public void StorageSizeUnitChanged(StorageSizeUnit unit)
        {
            _storageSizeLimit.Unit = unit;
        }

        #region internal auxiliary methods
        /// <summary>
        /// Used both ways: original to working copy in the constructor, and back in SaveChanges.
        /// </summary>
        internal static void CopyTo(ITrendRecordingObject2 source, ITrendRecordingObject2 target)
        {
            target.MaxNumberOfVariables = source.MaxNumberOfVariables;
            target.StoreEveryNMilliseconds = source.StoreEveryNMilliseconds;
            target.Limit = source.Limit;
        }

        #endregion
    }
}
