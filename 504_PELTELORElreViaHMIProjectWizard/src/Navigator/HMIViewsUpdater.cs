/*
 * Holds a single shared ActiveApplicationChanged event. Singleton creates the instance lazily, and
 * the constructor throws if an instance already exists. Subscribers are stored in a
 * WeakMulticastDelegate, and CombineUnique prevents the same handler from being added twice.
 * CallActiveApplicationChangedEvent raises the event with the current primary project, possibly
 * null, as its only argument.
 */
using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
	internal class HMIViewsUpdater
	{
		private static HMIViewsUpdater s_Singleton;
		
		/// <summary>
		/// A second direct construction throws, so callers should go through Singleton.
		/// </summary>
		public HMIViewsUpdater()
		{
			if (s_Singleton != null)
			{
				throw new InvalidOperationException("There must be only one instance of HMIViewsUpdater");
			}
			s_Singleton = this;
		}
		
		internal static HMIViewsUpdater Singleton
		{
			get
			{
				if (s_Singleton == null)
				{
					s_Singleton = new HMIViewsUpdater();
				}
				return s_Singleton;
			}
		}
		
		#region Events

		private WeakMulticastDelegate _ehActiveApplicationChanged;

		internal event ProjectChangedEventHandler ActiveApplicationChanged
		{
			add { _ehActiveApplicationChanged = WeakMulticastDelegate.CombineUnique(_ehActiveApplicationChanged, value); }
			remove { _ehActiveApplicationChanged = WeakMulticastDelegate.Remove(_ehActiveApplicationChanged, value); }
		}

		internal void CallActiveApplicationChangedEvent()
		{
			if (_ehActiveApplicationChanged != null)
			{
				_ehActiveApplicationChanged.Invoke(new object[1] { APEnvironment.Engine.Projects.PrimaryProject });
			}
		}
		#endregion Events
	}
}
