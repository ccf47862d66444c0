using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// Represents a structure for instances of multiple usage, which don't have local dynamictexts or references in
	/// their subcontrols (i.e. dynamictexts and references only allowed on level 0 of sub-TN-hierarchy).
	/// </summary>
	internal class MultipleUsageInstancesBefore3200 : MultipleUsageInstances_Textual
	{
		public MultipleUsageInstancesBefore3200(DynamicInstancesList_Base list) : base(list, null)
		{
		}

		/// <summary>
		/// Reuses an existing structure of the same type name when it is equivalent to tn, so equal
		/// sub-hierarchies share one instance and nothing new is added.
		/// </summary>
		public override void AddInstanceIfNeeded(ITypeNode tn)
		{
			foreach (MultipleUsageStructure_Base mus in this[tn.Type.Name])
			{
				if (mus.IsEquivalentTo(tn))
				{
					_typeNode2InstanceMap[tn] = mus;
					return;
				}
			}

			MultipleUsageStructure_Base mus2 = CreateMultipleUsageStructure(tn, _namesProv.UniqueName);
			// Only a structure that reports Used is stored and mapped. An unused one is dropped,
			// and tn then has no entry in _typeNode2InstanceMap.
			if (mus2.Used)
			{
				DoAddInstance(tn.Type.Name, mus2);
				_typeNode2InstanceMap[tn] = mus2;
			}
		}
	}
}
