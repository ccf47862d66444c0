using System;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
	/// <summary>
	/// This method may be used to manipulate certain data.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	public class DataManipulationMgr
	{
		/// <summary>
		/// Event to manipulate data before usage
		/// </summary>
		public event IncomingObjectEventHandler IncomingObject;

		/// <summary>
		/// constructor
		/// </summary>
		public DataManipulationMgr()
		{
			// The caller check runs first, so an unlisted caller ends the process before anything
			// is registered.
			TestHelper.VerifyCallingPlugin();
			// Only the first instance becomes the manager. Later instances still work on their own
			// but are not registered.
			if (TestHelper.DataManipulationManager == null)
			{
				TestHelper.DataManipulationManager = this;
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
		}

		/// <summary>
		/// use this method to manipulate an incoming object
		/// </summary>
		/// <param name="objectData">input object to be manipulated</param>
		/// <param name="stDataIdentifier">a data identifier string defined by the caller</param>
		/// <returns>the manipulated object, or the input object if no manipulation is registered</returns>
		public object ManipulateIncomingObject(object objectData, string stDataIdentifier)
		{
			object result;
			// With no handlers the input object is returned as it is. Otherwise the last value a
			// handler writes to ObjectData is returned.
			if (IncomingObject != null)
			{
				// manipulation done by event based caller
				IncomingObjectEventArgs e = new IncomingObjectEventArgs(objectData, stDataIdentifier);
				IncomingObject(this, e);
				result = e.ObjectData;
			}
			else
			{
                TestHelper.DoNothingButRespectCodingRules();
                result = objectData;
            }
			return result;
		}

		/// <summary>
		/// Allows derived classes to react on a change of incoming object data.
		/// </summary>
		/// <param name="e">The event argument that encapsulates incoming object event data.</param>
		protected virtual void OnIncomingObject(IncomingObjectEventArgs e)
		{
			if (IncomingObject != null)
            {
                IncomingObject(this, e);
            }
            else
			{
                TestHelper.DoNothingButRespectCodingRules();
            }
		}

		/// <summary>
		/// Releases this object from its duty, so that DataManipulation get possible again.
		/// </summary>
		public void Unregister()
		{
			// This clears the manager even when it is another instance, because the setter accepts
			// null without checking.
			TestHelper.DataManipulationManager = null;
		}
	}

	/// <summary>
	/// Event handler to handle incoming data which can be manipulated before usage
	/// </summary>
	/// <param name="sender">sender object</param>
	/// <param name="e">event argument object containing the data</param>
	public delegate void IncomingObjectEventHandler(object sender, IncomingObjectEventArgs e);

	/// <summary>
	/// Manipulation event argument class
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	public class IncomingObjectEventArgs : EventArgs
	{
		/// <summary>
		/// no description of no return value, can NOT assign to null
		/// </summary>
		private readonly string _stDataIdentifier = string.Empty;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="objectData">the incoming object</param>
		/// <param name="stDataIdentifier">the data identifier according to what is to be manipulated</param>
		public IncomingObjectEventArgs(object objectData, string stDataIdentifier)
		{
			ObjectData = objectData;
			DataIdentifier = stDataIdentifier;
		}

		/// <summary>
		/// the data identifier according to what is to be manipulated
		/// </summary>
		public string DataIdentifier { get; private set; }

		/// <summary>
		/// the incoming object
		/// </summary>
		public object ObjectData { get; set; }
	}

}
