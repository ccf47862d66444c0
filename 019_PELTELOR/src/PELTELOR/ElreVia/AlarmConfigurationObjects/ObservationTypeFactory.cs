 /*
  * Supplies one prototype of each supported observation kind, in a fixed order. Every read builds
  * a new array with new instances, so changes to one result never affect later reads.
  */
 using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{bd753d0c-3c05-4556-b207-52f8328abd82}")]
    internal sealed class ObservationTypeFactory : IObservationTypeFactory
    {
        #region IObservationTypeFactory Members

        public IObservationType[] SupportedInstances
        {
            get
            {
                return new IObservationType[]
				{
					new DigitalObservation(),
                    new UpperLimitObservation(),
                    new LowerLimitObservation(),
                    new OutOfAreaObservation(),
                    new ForbiddenAreaObservation(),
                    new ChangeObservation(),
                    new EventObservation(),
                    new AlarmAPIObservation()
				};
            }
        }

        #endregion
    }
}
