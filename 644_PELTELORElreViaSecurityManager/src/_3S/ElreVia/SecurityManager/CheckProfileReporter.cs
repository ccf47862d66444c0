using PELTELOR.ElreVia.Core.Components;
using System;

namespace _3S.ElreVia.SecurityManager
{
	#region Internal Class CheckProfileReporter

	/// <summary>
	/// Reports whether a specific plug-in passes the profile check.
	/// </summary>
	internal class CheckProfileReporter : ICheckProfileReporter
	{
		#region Fields

		private readonly PlugInInformation m_targetPlugIn;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructs a new instance of a CheckProfileReporter.
		/// </summary>
		/// <param name="targetPlugIn">The plug-in whose validity is of interest.</param>
		internal CheckProfileReporter(PlugInInformation targetPlugIn)
		{
			m_targetPlugIn = targetPlugIn;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets whether the target plug-in is valid.
		/// </summary>
		internal bool PlugInValid { get; private set; } = true;

		#endregion

		#region ICheckProfileReporter

		/// <summary>
		/// Gets whether missing plug-in versions are checked.
		/// </summary>
		public bool CheckMissingPlugInVersions
		{
			get { return true; }
		}

		/// <summary>
		/// Gets whether missing plug-in keys are checked.
		/// </summary>
		public bool CheckMissingPlugInKeys
		{
			get { return true; }
		}

		/// <summary>
		/// Gets whether invalid plug-in keys are checked.
		/// </summary>
		public bool CheckInvalidPlugInKeys
		{
			get { return true; }
		}

		/// <summary>
		/// Called when the key of a plug-in is invalid.
		/// </summary>
		/// <param name="plugInInfo">The plug-in concerned.</param>
		/// <returns>false if the plug-in is the target plug-in; true otherwise.</returns>
		public bool OnPlugInKeyIsInvalid(PlugInInformation plugInInfo)
		{
			bool bIsTarget = object.ReferenceEquals(m_targetPlugIn, plugInInfo);
			if (bIsTarget)
			{
				PlugInValid = false;
			}
			return !bIsTarget;
		}

		/// <summary>
		/// Called when the key of a plug-in is missing.
		/// </summary>
		/// <param name="plugInInfo">The plug-in concerned.</param>
		/// <returns>false if the plug-in is the target plug-in; true otherwise.</returns>
		public bool OnPlugInKeyIsMissing(PlugInInformation plugInInfo)
		{
			return OnPlugInKeyIsInvalid(plugInInfo);
		}

		/// <summary>
		/// Called when the version of a plug-in is missing.
		/// </summary>
		/// <param name="plugInGuid">The guid of the plug-in concerned.</param>
		/// <returns>false if the plug-in is the target plug-in; true otherwise.</returns>
		public bool OnPlugInVersionIsMissing(Guid plugInGuid)
		{
			bool bIsTarget = m_targetPlugIn.Name.Guid == plugInGuid;
			if (bIsTarget)
			{
				PlugInValid = false;
			}
			return !bIsTarget;
		}

		#endregion
	}

	#endregion
}
