/*
 * Reads project structure and target settings for devices in the primary project. It finds an
 * application by name below a device, climbs from any object to its device, and resolves a
 * device's target settings, runtime version, code generator and byte order. Object lookups go
 * through APEnvironment.ObjectMgr using the primary project's handle, and the descendant search is
 * a lazy depth-first walk over an explicit stack. CreateCodegenerator throws on a bad device
 * argument but falls back to Code386 when settings are missing or generator setup fails.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.TraceOnlineCommunication
{
	internal static class ProjectHelper
	{
		/// <summary>
		/// Lazy enumerable of an object and everything below it; each GetEnumerator call starts a
		/// fresh walk from the root.
		/// </summary>
		private class EnuDescs : IEnumerable<IMetaObjectStub> 
		{
			private readonly int m_nProjHandle;
			private readonly Guid m_gdRoot;

			public EnuDescs(int nProjHandle, Guid gdRoot)
			{
				m_nProjHandle = nProjHandle;
				m_gdRoot = gdRoot;
			}

			public IEnumerator<IMetaObjectStub> GetEnumerator()
			{
				LStack<Guid> stack = new LStack<Guid>();
				stack.Push(m_gdRoot);
				// Depth-first pre-order: a parent is yielded before its children are pushed, so
				// children come out in reverse SubObjectGuids order. A guid that no longer exists
				// is skipped together with its subtree.
				while (stack.Count != 0)
				{
					Guid gdCur = stack.Pop();
					if (APEnvironment.ObjectMgr.ExistsObject(m_nProjHandle, gdCur))
					{
						IMetaObjectStub mosCur = APEnvironment.ObjectMgr.GetMetaObjectStub(m_nProjHandle, gdCur);
						yield return mosCur;
						foreach (Guid subGuid in mosCur.SubObjectGuids)
						{
							stack.Push(subGuid);
						}
					}
				}
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		public static Guid GetApplicationGuid(Guid gdDevObj, string stApplicationName)
		{
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
			// The device itself is the walk's first item; names match case-insensitively with the
			// invariant culture, and the first application found wins. With no project, no device
			// or no match, the result is Guid.Empty.
			if (proj != null && APEnvironment.ObjectMgr.ExistsObject(proj.Handle, gdDevObj))
			{
				foreach (IMetaObjectStub desc in AllDescendants(proj.Handle, gdDevObj))
				{
					if (typeof(IApplicationObject).IsAssignableFrom(desc.ObjectType) && string.Compare(desc.Name, stApplicationName, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						return desc.ObjectGuid;
					}
				}
			}
			return Guid.Empty;
		}

		private static IEnumerable<IMetaObjectStub> AllDescendants(int nProjHandle, Guid gdRoot)
		{
			return new EnuDescs(nProjHandle, gdRoot);
		}

		/// <summary>
		/// An empty guid gives null; a non-empty guid that is not a device makes
		/// CreateCodegenerator throw ArgumentException. Otherwise PritatroByteOrder true maps to
		/// MSBFirst and false to LSBFirst.
		/// </summary>
		public static ByteOrder? GetTargetByteOrderOfDevice(Guid gdDevice)
		{
			if (gdDevice != Guid.Empty)
			{
				ICodegenerator gen = CreateCodegenerator(gdDevice, false);
				if (gen != null)
					return gen.PritatroByteOrder ? ByteOrder.MSBFirst : ByteOrder.LSBFirst;
			}
			return null;
		}

		public static ICodegenerator CreateCodegenerator(Guid gdDevice, bool bSimulation)
		{
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
			// This check sits outside the try, so the ArgumentException reaches the caller instead
			// of becoming the Code386 fallback.
			if (gdDevice == Guid.Empty || proj == null || !Exists<IDeviceObject>(proj.Handle, gdDevice))
			{
				throw new ArgumentException("CreateCodegenerator");
			}
			try
			{
				if (bSimulation)
				{
					return APEnvironment.CreateCode386();
				}
				ITargetSettings ts = GetTargetSettings(gdDevice);
				if (ts == null)
				{
					// no device type set
					return APEnvironment.CreateCode386();
				}

				string generatorType = LocalTargetSettings.CodegeneratorGuid.GetStringValue(ts);
				ICodegenerator gen = APEnvironment.CreateCodegenerator(new Guid(generatorType));
				gen.Setup(ts);
				return gen;
			}
			catch
			{
				// Any failure falls back to Code386, including a generator guid string that won't
				// parse, no generator for that guid, or Setup throwing.
				return APEnvironment.CreateCode386();
			}
		}


		private static T GetObjToRead<T>(int nProj, Guid gdObj)
		{
			return (T)APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdObj).Object;
		}
        
        public static ITargetSettings GetTargetSettings(Guid gdDevice)
        {
			// The cast in GetObjToRead throws if the object is not an IDeviceObject; no existence
			// check is made here.
			IDeviceObject devicebj = GetObjToRead<IDeviceObject>(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdDevice);
            // Settings are keyed by the device identification; a null result is treated by
            // CreateCodegenerator as no device type set.
            return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devicebj.DeviceIdentification);
        }

		public static Version GetRuntimeIdentification(Guid gdDevice)
		{
			ITargetSettings ts = GetTargetSettings(gdDevice);
			string stVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(ts);
			try
			{
				return new Version(stVersion);
			}
			catch
			{
			}
			return new Version(1, 0, 0, 0);
		}

        /// <summary>
        /// Returns false both for a missing object and for one of another type; T may be an
        /// interface, since the test uses IsAssignableFrom.
        /// </summary>
        public static bool Exists<T>(int nProj, Guid gdObj)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(nProj, gdObj))
            {
				IMetaObjectStub moCur = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdObj);
                return (typeof(T).IsAssignableFrom(moCur.ObjectType));
            }
            return false;
        }
        
        public static Guid GetDeviceGuid(int nProj, Guid gdObj)
		{
			IMetaObjectStub moCur = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdObj);
			// Climbs to the top-level object, the one with an empty parent guid, and returns it
			// only if it is a device. An object under a non-device root gives Guid.Empty.
			while (moCur.ParentObjectGuid != Guid.Empty)
			{
				moCur = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, moCur.ParentObjectGuid);
			}
			if (!typeof(IDeviceObject).IsAssignableFrom(moCur.ObjectType))
			{
				return Guid.Empty;
			}
			return moCur.ObjectGuid;
		}
	}
}
