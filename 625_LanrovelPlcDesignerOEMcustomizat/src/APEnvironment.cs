/*
 * Static access point for the plugin's host services: each property or factory method reaches into
 * one lazily built DependencyBag and returns what the matching injected provider or proxy yields.
 * The bag is created on the first access of any member, and Lazy<T>'s default mode runs its
 * factory once even when threads race, so every later call reuses the same bag. Nothing is cached
 * at this level beyond the bag itself, so each getter reads its provider again on every call.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.ScriptEngine;
using System;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin
{
	internal class APEnvironment
	{
        /// <summary>
        /// Deferring construction means injection does not run when the type loads, only when a
        /// caller first needs a service.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine5 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        public static ILanrovelUtilities LanrovelUtilities
        {
            get
            {
                return s_bag.Value.LanrovelUtilities.Value;
            }
        }

        public static IScriptEngine ScriptEngine
        {
            get
            {
                return s_bag.Value.ScriptEngineProvider.Value;
            }
        }

        public static ILanrovelLesAdapter LanrovelLesAdapter
        {
            get
            {
                return s_bag.Value.LanrovelLesAdapter.Value;
            }
        }

        public static ILanrovelParameter LanrovelParameter
        {
            get
            {
                return s_bag.Value.LanrovelParameter.Value;
            }
        }

		public static IWinFormWrapper FrameForm
		{
			get
			{
				return s_bag.Value.FrameFormProxy.FrameForm;
			}
		}

		public static IObjectManager13 ObjectMgr
		{
			get
			{
                return s_bag.Value.ObjectMgrProvider.Value;
			}
		}

		public static IObjectManagerUtilities ObjectManagerUtilities
		{
			get
			{
                return s_bag.Value.ObjectManagerUtilities.Value;
			}
		}


		/// <summary>
		/// Uses the provider's Create rather than a Value property, unlike the shared services
		/// here; CreatePLCopenXMLImportService below does the same.
		/// </summary>
		public static INativeXmlImportService2 CreateNativeXmlImportService()
		{
			return s_bag.Value.NativeXmlImportServiceProvider.Create();
		}

		public static IMessageStorage2 MessageStorage
		{
			get
			{
				return s_bag.Value.MessageStorageProvider.Value;
			}
		}

		public static IPLCopenXMLImportService CreatePLCopenXMLImportService()
		{
			return s_bag.Value.PLCopenXMLImportServiceProvider.Create();
		}

        /// <summary>
        /// Optional dependency; the same caveat as LanrovelUtilities applies.
        /// </summary>
        public static IEngineeringSystemProvider EngineeringSystemProvider
        {
            get
            {
                return s_bag.Value.EngineeringSystemProvider.Value;
            }
        }
	}
}
