/*
 * Raises OnCheckHasSafetyParameter for an ILesDevice and reads the subscribers' safety answers
 * back from the shared event args.
 */
using System;

using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;


namespace Lanrovel.PlcDesigner.Parameter.Plugin
{
	// wrapperclass for implementation of IParamDeviceManager interface
	internal class InterfaceImplParamDeviceManager : IParamDeviceManager
	{
		#region "Implementation of IParamDeviceManager"

		public event EventHandler<CheckHasSafetyParameterEventArgs> OnCheckHasSafetyParameter;

		#endregion

		#region "Implementation helper functions"

		/// <summary>
		/// Both results start false and are taken from args only after every handler returns; with
		/// no subscriber, or if a handler throws and the exception is swallowed, the caller gets
		/// false for both.
		/// </summary>
		internal void FireOnCheckHasSafetyParameter(ILesDevice lesDevice, out bool hasSafety, out bool isSafetyMotionDrive)
		{
			hasSafety = false;
			isSafetyMotionDrive = false;

			if (this.OnCheckHasSafetyParameter != null)
			{
				try
				{
					CheckHasSafetyParameterEventArgs args = new CheckHasSafetyParameterEventArgs(lesDevice);

					this.OnCheckHasSafetyParameter(this, args);

					hasSafety = args.HasSafety;
					isSafetyMotionDrive = args.IsSafetyMotionDrive;
				}
				catch { }
			}
		}
		#endregion
	}
}
