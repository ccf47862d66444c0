/*
 * Gathers everything about one safety option: its strategies, parameters, groups, relations,
 * mappings and checksums, along with the package it belongs to. The internal Add methods build it
 * up, and the public interface members read it back through linear searches over the lists.
 * Lookups return null when nothing matches. When names or ids repeat, the first item added wins.
 */
using System;
using System.Collections.Generic;

using Lanrovel.Safety.Model;

using Lanrovel.Safety.Documents;

namespace Lanrovel.Safety.DescriptionManager.Model
{
	class SafetyOptionDescription : ISafetyOptionDescription
	{
		readonly SafetyPackage safetyPackage;

		readonly IList<ISafetyOptionStrategy> strategies = new List<ISafetyOptionStrategy>();
		readonly IList<IParameterGroup> parameterGroups = new List<IParameterGroup>();
		readonly IList<SafetyParameter> parameters = new List<SafetyParameter>();
		readonly IList<ParameterRelation> parameterRelations = new List<ParameterRelation>();
		readonly IList<ParameterMapping> parameterMappings = new List<ParameterMapping>();
		/// <summary>
		/// Holds one checksum per source, so AddChecksum overwrites an existing entry.
		/// </summary>
		readonly IDictionary<ChecksumSource, Checksum> checksums = new Dictionary<ChecksumSource, Checksum>();

		public SafetyOptionDescription(SafetyPackage safetyPackage)
		{
			this.safetyPackage = safetyPackage;
		}

		public string DeviceTypeName { get; internal set; }
		public Version Version { get; internal set; }
		public Version InternalVersion { get; internal set; }

		#region ISafetyOptionProperties Members

		public IEnumerable<ISafetyOptionStrategy> Strategies { get { return strategies; } }
		/// <summary>
		/// Compares names exactly and case-sensitively, returning the first match in insertion
		/// order.
		/// </summary>
		public ISafetyOptionStrategy GetStrategy(string name)
		{
			ISafetyOptionStrategy strategy = null;
			foreach (ISafetyOptionStrategy s in strategies) {
				if (s.Name == name) {
					strategy = s;
					break;
				}
			}
			return strategy;
		}

		public IEnumerable<ISafetyParameter> Parameters { get { return parameters; } }

		public IEnumerable<IParameterGroup> ParameterGroups { get { return parameterGroups; } }
		public IEnumerable<IParameterRelation> ParameterRelations { get { return parameterRelations; } }
		public IEnumerable<IParameterMapping> ParameterMappings { get { return parameterMappings; } }

		public IParameterRelation GetParameterRelation(ISafetyParameter parameter, object value)
		{
			IParameterRelation parameterRelation = null;
			foreach (ParameterRelation r in parameterRelations) {
				// Parameters are compared by reference and values by Equals, so a relation built
				// with int 1 matches a boxed int 1 but not 1L.
				if (r.BaseParameter == parameter && r.Value.Equals(value)) {
					parameterRelation = r;
					break;
				}
			}
			return parameterRelation;
		}

		public void AddChecksum(ChecksumSource source, Checksum checksum)
		{
			checksums[source] = checksum;

		}

		/// <summary>
		/// A missing source gives null instead of a KeyNotFoundException.
		/// </summary>
		public Checksum GetChecksum(ChecksumSource source)
		{
			return checksums.ContainsKey(source) ? checksums[source] : null;
		}

		#endregion
		#region internal

		internal SafetyPackage SafetyPackage { get { return safetyPackage; } }

		internal void AddStrategy(SafetyOptionStrategy strategy)
		{
			strategies.Add(strategy);
		}

		internal void AddParameterGroup(ParameterGroup parameterGroup)
		{
			parameterGroups.Add(parameterGroup);
		}

		internal void AddParameter(SafetyParameter parameter)
		{
			parameters.Add(parameter);
		}

		/// <summary>
		/// Returns the first parameter whose id matches exactly, or null.
		/// </summary>
		internal SafetyParameter GetParameter(string id)
		{
			foreach (SafetyParameter p in parameters) {
				if (p.Id == id) {
					return p;
				}
			}
			return null;
		}

		internal void AddParameterRelation(ParameterRelation relation)
		{
			parameterRelations.Add(relation);
		}

		internal void AddParameterMapping(ParameterMapping mapping)
		{
			parameterMappings.Add(mapping);
		}
		#endregion
	}
}
