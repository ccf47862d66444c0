/*
 * Picks the tree builder that fills the compare-tree branch for one alarm configuration object: an
 * observation type, a file limit or a notification action. A single factory is created lazily and
 * reached through Instance. Each CreateInstance overload maps its argument to a new builder, which
 * then casts the same argument to the specific interface it reads. An argument that matches no
 * case yields null, so callers get no builder for it.
 */
using System;

using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.ObservationTypes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.FileLimits;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.NotificationActions;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder
{
    internal sealed class TreeBuilderFactory
    {
        /// <summary>
        /// Holds the one factory, created on the first read of Instance and returned on every later
        /// read.
        /// </summary>
        private static TreeBuilderFactory s_Instance;

        internal static TreeBuilderFactory Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new TreeBuilderFactory();
                }

                return s_Instance;
            }
        }

        /// <summary>
        /// Private, so the factory can only be obtained through Instance.
        /// </summary>
        private TreeBuilderFactory()
        {
        }

        /// <summary>
        /// Chooses by the Type property rather than by the object's interfaces; the chosen builder
        /// then casts to its own interface, so Type and the implemented interface have to agree or
        /// the cast throws.
        /// </summary>
        internal ITreeBuilder CreateInstance(IObservationType observationType)
        {
            ITreeBuilder returnValue = null;

            switch (observationType.Type)
            {
                case ObservationType.Digital:
                    returnValue = new DigitalObservationTreeBuilder(observationType);
                    break;
                case ObservationType.UpperLimit:
                    returnValue = new UpperLimitObservationTreeBuilder(observationType);
                    break;
                case ObservationType.LowerLimit:
                    returnValue = new LowerLimitObservationTreeBuilder(observationType);
                    break;
                // Inside and outside areas fall through to one builder, which reads the same
                // bounds, operators, expression and hysteresis for either.
                case ObservationType.AreaOutside:
                case ObservationType.AreaInside:
                    returnValue = new AreaObservationTreeBuilder(observationType);
                    break;
                case ObservationType.Change:
                    returnValue = new ChangeObservationTreeBuilder(observationType);
                    break;
            }

            // Null when the observation's Type has no case above.
            return returnValue;
        }

        /// <summary>
        /// File limits follow the same scheme: NoLimit, CountRecords and StorageSize each get their
        /// builder, and any other Type returns null.
        /// </summary>
        internal ITreeBuilder CreateInstance(IFileLimit fileLimit)
        {
            ITreeBuilder returnValue = null;

            switch (fileLimit.Type)
            {
                case FileLimit.NoLimit:
                    returnValue = new NoLimitFileLimitTreeBuilder(fileLimit);
                    break;
                case FileLimit.CountRecords:
                    returnValue = new CountRecordsFileLimitTreeBuilder(fileLimit);
                    break;
                case FileLimit.StorageSize:
                    returnValue = new MaxStorageSizeFileLimitTreeBuilder(fileLimit);
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Notification actions are told apart by the interfaces they implement, tested in the
        /// order variable, call, execute. An object implementing more than one of them gets the
        /// builder of the first match, and one implementing none gets null.
        /// </summary>
        internal ITreeBuilder CreateInstance(IAlarmNotifiable alarmNotifiable)
        {
            ITreeBuilder returnValue = null;

            if (alarmNotifiable is IVariableNotifiable)
            {
                returnValue = new VariableNotifiableTreeBuilder(alarmNotifiable);
            }
            else if (alarmNotifiable is ICallNotifiable)
            {
                returnValue = new CallNotifiableTreeBuilder(alarmNotifiable);
            }
            else if (alarmNotifiable is IExecuteNotifiable)
            {
                returnValue = new ExecuteNotifiableTreeBuilder(alarmNotifiable);
            }

            return returnValue;
        }
    }
}
