/*
 * Creates value objects and templates for the generic value interfaces. An enum template is
 * registered with EnumTemplateManager before its EnumValue is made, because the value keeps only
 * the template guid and looks the template up later.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	/// <summary>Factory class for value objects.</summary>
	[TypeGuid("{B9E19460-423E-4fc7-A67B-0463B777A9A6}")]
	public class GenericValueFactory : IGenericValueFactory
	{
		#region IGenericValueFactory
		public IGenericValueTemplate CreateTemplate(Type type)
		{
			// The types are checked in this order. Any other type, including null (for which
			// IsAssignableFrom returns false), yields null.
			if (typeof(IEnumValueTemplate).IsAssignableFrom(type))
				return new EnumValueTemplate();
			else if (typeof(ISubrangeValueTemplate).IsAssignableFrom(type))
				return new SubrangeValueTemplate();
			else if (typeof(IIECValueTemplate).IsAssignableFrom(type))
				return new IECValueTemplate();
            else
                return null;

		}
		public IIECValue Create(IIECValueTemplate template)
		{
			if (template == null)
				throw new ArgumentNullException("template");
			// Only the base type name is carried into the new value.
			return new IECValue(template.BaseType);
		}
		public IBoolValue CreateBool()
		{
			return new BoolValue();
		}

		public IStringValue CreateString()
		{
			return new StringValue();
		}

		public IEnumValue Create(IEnumValueTemplate template)
		{
            if (template == null)
                throw new ArgumentNullException("template");

            // Registers the template before the value is created. The result of Add is not
            // checked.
            EnumTemplateManager.Singleton.Add(template);
			return new EnumValue(template.TemplateGuid);
		}
		public ISubrangeValue Create(ISubrangeValueTemplate template)
		{
			if (template == null)
				throw new ArgumentNullException("template");
			// The bounds are copied as numbers, so later changes to the template do not reach this
			// value.
			return new SubrangeValue(template.LowerBound, template.UpperBound, template.BaseType);
		}

		public IEnumValueTemplate GetEnumValueTemplate(Guid guid)
		{
            return EnumTemplateManager.Singleton.Get(guid);
		}

		public bool AddEnumValueTemplate(IEnumValueTemplate template)
		{
            return EnumTemplateManager.Singleton.Add(template);
		}
		#endregion
	}
}
