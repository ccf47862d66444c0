/*
 * A limit that carries no data and only reports FileLimit.NoLimit. TrendRecordingObject uses it as
 * the initial limit and when the device's target setting selects no limit.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Limits
{
    [TypeGuid("{AE2496D7-9F83-4F98-820E-9A5FA48827B8}")]
    [StorageVersion("3.5.5.0")]
    internal sealed class NoLimit : GenericObject2, IFileLimit
    {
 
        #region IFileLimit Members

        public FileLimit Type
        {
            get { return FileLimit.NoLimit; }
        }
        #endregion
      
    }
}
