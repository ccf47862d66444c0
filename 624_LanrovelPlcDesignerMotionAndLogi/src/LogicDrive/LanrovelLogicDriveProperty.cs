/*
 * Holds a single task GUID as an object property and exposes it to serialization under the one
 * value name "UpdateTaskGuid". The serializer reads and writes it through GetSerializableValue and
 * SetSerializableValue, Clone copies it into a new instance, and CompareTo reports a match only
 * when another instance carries the same GUID.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.LogicDrive
{
    [TypeGuid("{7CCBCEC4-8547-435a-926E-BBE081E97A5E}")]
    public class LanrovelLogicDriveProperty : IObjectProperty
    {
        public const string ValueNameUpdateTaskGuid = "UpdateTaskGuid";

        private Guid guidUpdateTask;
        /// <summary>
        /// This is the only listed name, so serialization covers just the update task GUID.
        /// </summary>
        private string[] serializableValueNames = new string[] { ValueNameUpdateTaskGuid };

        /// <summary>
        /// Parameterless constructor required for cloning
        /// </summary>
        public LanrovelLogicDriveProperty()
        {
        }

        public LanrovelLogicDriveProperty(
            Guid guidUpdateTask
        )
        {
            this.guidUpdateTask = guidUpdateTask;
        }

        public void AfterDeserialize()
        {
        }

        public void BeforeSerialize()
        {
        }

        public object GetSerializableValue(
            string stValueName
        )
        {
            if (stValueName == ValueNameUpdateTaskGuid)
            {
                return this.guidUpdateTask;
            }
            // Any other value name yields null.
            return null;
        }

        public string[] SerializableValueNames
        {
            get { return this.serializableValueNames; }
        }

        public void SetSerializableValue(
            string stValueName,
            object   value
        )
        {
            if (stValueName == ValueNameUpdateTaskGuid)
            {
                // A value that is not a boxed Guid is ignored, so the previous GUID stays, which
                // is Guid.Empty on an instance from the parameterless constructor.
                if (value is Guid)
                {
                    this.guidUpdateTask = (Guid)value;
                }
            }
        }

        public object Clone()
        {
            return new LanrovelLogicDriveProperty( this.guidUpdateTask );
        }

        public int CompareTo(
            object obj
        )
        {
            // The result is 0 only for another instance of this type with an equal GUID; any other
            // object or GUID gives -1, and 1 is never returned.
            if (   obj is LanrovelLogicDriveProperty
                && this.guidUpdateTask == (Guid)((LanrovelLogicDriveProperty)obj).GetSerializableValue(ValueNameUpdateTaskGuid)
            )
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
    }
}
