using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
	/// <summary>
	/// An adapter for a ruler object of a presenter.
	/// </summary>
    public class RulerValue : IRulerValue
    {
		#region Privat Members

        /// <summary>
        /// Absolute X position of the ruler.
        /// </summary>
        private INumber mHorizontalDisplacement;

        /// <summary>
        /// Absolute Y position of the ruler.
        /// </summary>
        private INumber mVerticalDisplacement;

        /// <summary>
        /// Absolute velocity of the ruler.
        /// </summary>
        private INumber mVelocity;

        /// <summary>
        /// Absolute acceleration of the ruler.
        /// </summary>
        private INumber mAcceleration;

        /// <summary>
        /// Absolute jerk of the ruler.
        /// </summary>
        private INumber mJerk;

        /// <summary>
        /// X position unit of the ruler.
        /// </summary>
        private string mHorizontalDisplacementUnit;

        /// <summary>
        /// Y position unit of the ruler.
        /// </summary>
        private string mVerticalDisplacementUnit;
       
        /// <summary>
        /// Velocity unit of the ruler.
        /// </summary>
        private string mVelocityUnit;

        /// <summary>
        /// Acceleration unit of the ruler.
        /// </summary>
        private string mAccelerationUnit;

        /// <summary>
        /// Jerk unit of the ruler.
        /// </summary>
        private string mJerkUnit;

		#endregion

		#region Interface IRulerValue       

        /// <summary>
        /// Gets the absolut X value.
        /// </summary>
        public INumber HorizontalDisplacement
        {
            // The setters are internal, so only this assembly fills in ruler readings. Callers
            // outside it see a snapshot they cannot change.
            get
            {
                // This is null until the producer assigns it. No default value is set.
                return mHorizontalDisplacement;
            }
            internal set
            {
                mHorizontalDisplacement = value;
            }
        }

        /// <summary>
        /// Gets the absolut Y value.
        /// </summary>
        public INumber VerticalDisplacement
        {
            get
            {
                return mVerticalDisplacement;
            }
            internal set
            {
                mVerticalDisplacement = value;
            }
        }

        /// <summary>
        /// Gets absolut velocity value at the relative X value.
        /// </summary>
        public INumber Velocity
        {
            get
            {
                // This is the velocity value at the ruler position. Its unit is held separately in
                // VelocityUnit.
                return mVelocity;
            }
            internal set
            {
                mVelocity = value;
            }
        }


        /// <summary>
        /// Gets absolut acceleration value at the relative X value.
        /// </summary>
        public INumber Acceleration
        {
            get
            {
                // This is the acceleration value at the ruler position. Its unit is held
                // separately in AccelerationUnit.
                return mAcceleration;
            }
            internal set
            {
                mAcceleration = value;
            }
        }


        /// <summary>
        /// Gets absolut jerk value at the relative X value .
        /// </summary>
        public INumber Jerk
        {
            get
            {
                // This is the jerk value at the ruler position. Its unit is held separately in
                // JerkUnit.
                return mJerk;
            }
            internal set
            {
                mJerk = value;
            }
        }


        /// <summary>
        /// Gets the the unit of horizontal displacement.
        /// </summary>
        public string HorizontalDisplacementUnit
        {
            get
            {
                // Units are plain strings with no check against the values. The producer must set
                // each one along with its matching number.
                return mHorizontalDisplacementUnit;
            }
            internal set
            {
                mHorizontalDisplacementUnit = value;
            }
        }

        /// <summary>
        /// Gets the unit of vertical displacement.
        /// </summary>
        public string VerticalDisplacementUnit
        {
            get
            {
                return mVerticalDisplacementUnit;
            }
            internal set
            {
                mVerticalDisplacementUnit = value;
            }
        }


        /// <summary>
        /// Gets the unit of velocity.
        /// </summary>
        public string VelocityUnit
        {
            get
            {
                return mVelocityUnit;
            }
            internal set
            {
                mVelocityUnit = value;
            }
        }

        /// <summary>
        /// Gets the unit of acceleration.
        /// </summary>
        public string AccelerationUnit
        {
            get
            {
                return mAccelerationUnit;
            }
            internal set
            {
                mAccelerationUnit = value;
            }
        }

        /// <summary>
        /// Gets the unit of jerk 
        /// </summary>
        public string JerkUnit
        {
            get
            {
                return mJerkUnit;
            }
            internal set
            {
                mJerkUnit = value;
            }
        }

		#endregion
	}
}
