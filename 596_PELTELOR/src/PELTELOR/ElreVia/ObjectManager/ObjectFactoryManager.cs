/*
 * Finds object factories created by APEnvironment. They are loaded once, on first use, and indexed
 * by the GUID from each factory's TypeGuidAttribute. Each public member calls Initialize when its
 * field is null, so the list and the lookup table are built together. Lookups filter factories by
 * interface name or by type, skipping any factory whose type check throws, or fetch one factory by
 * its GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class ObjectFactoryManager : IObjectFactoryManager
	{
		private IObjectFactory[] _factories;
		private Dictionary<Guid, IObjectFactory> _factoriesByTypeGuid;

		public IObjectFactory[] Factories
		{
			get
			{
				if (_factories == null)
					Initialize();
				return _factories;
			}
		}

		public IObjectFactory[] GetFactories(string stObjectItf)
		{
			if (stObjectItf == null)
				throw new ArgumentNullException("stObjectItf");
			if (_factories == null)
				Initialize();
			LList<IObjectFactory> list = new LList<IObjectFactory>();
			foreach (IObjectFactory fac in _factories)
			{
				try
				{
					// A factory whose type check throws is skipped by the empty catch instead of
					// failing the whole lookup.
					if (ReflectionHelper.IsAssignableFrom(stObjectItf, fac.ObjectType))
						list.Add(fac);
				}
				catch
				{
				}
			}
			return list.ToArray();
		}

		public IObjectFactory[] GetFactories(Type typeObject)
		{
			if (typeObject == null)
				throw new ArgumentNullException("typeObject");
			if (_factories == null)
				Initialize();
			LList<IObjectFactory> exact = new LList<IObjectFactory>();
			LList<IObjectFactory> derived = new LList<IObjectFactory>();
			foreach (IObjectFactory fac in _factories)
			{
				try
				{
					// Exact matches come first, then assignable types. For example, asking for
					// Base when factories exist for Derived and then Base returns Base, then
					// Derived.
					if (typeObject == fac.ObjectType)
						exact.Add(fac);
					else if (typeObject.IsAssignableFrom(fac.ObjectType))
						derived.Add(fac);
				}
				catch
				{
				}
			}
			LList<IObjectFactory> list = new LList<IObjectFactory>();
			list.AddRange(exact);
			list.AddRange(derived);
			return list.ToArray();
		}

		public IObjectFactory GetFactory(Guid objectFactoryGuid)
		{
			if (_factoriesByTypeGuid == null)
				Initialize();
			IObjectFactory res;
			// Returns null for an unknown GUID instead of throwing.
			_factoriesByTypeGuid.TryGetValue(objectFactoryGuid, out res);
			return res;
		}

		private void Initialize()
		{
			_factories = APEnvironment.CreateObjectFactories().ToArray();
			// ToDictionary throws if two factories carry the same type GUID.
			_factoriesByTypeGuid = _factories.ToDictionary(f => TypeGuidAttribute.FromObject(f).Guid);
		}
	}
}
