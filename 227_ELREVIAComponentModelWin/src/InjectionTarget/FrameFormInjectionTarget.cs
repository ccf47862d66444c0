/*
 * Lets a field or property typed as IWinFormWrapperProxy be filled by the component model.
 * GetInjectionValue checks the member's type and returns a single WinFormWrapperProxy kept by this
 * target. Assign then writes that value into the member through reflection. Initialize must run
 * first, because both depend on Member.
 */
using System;
using System.Globalization;
using System.Reflection;
using PELTELOR.ElreVia.Core.ComponentModel.Internal;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.ComponentModelWin.InjectionValue;

namespace ELREVIA.ComponentModelWin.InjectionTarget
{
	[TypeGuid(TypeGuid)]
	public class FrameFormInjectionTarget : IInjectionTarget
	{
		public const string TypeGuid = "{375FE0A8-4F0B-4D19-8956-532259E99DFF}";

		public void Initialize(MemberInfo member)
		{
			Member = member;
		}

		public MemberInfo Member { get; private set; }

		public IInjectionValue GetInjectionValue(Type callingType)
		{
			// The value is built once per target and reused after that, and callingType plays no
			// part.
			if (_injectionValue == null)
			{
				// MemberType is null for a member that is neither a field nor a property, and
				// IsAssignableFrom(null) is false, so such a member also throws.
				if (!typeof(IWinFormWrapperProxy).IsAssignableFrom(MemberType))
				{
					throw new WrongMemberTypeForInjectionException(Member, typeof(IWinFormWrapperProxy));
				}
                _injectionValue = new WinFormWrapperProxy();
			}
			return _injectionValue;
		}
		private IInjectionValue _injectionValue;

		public IDependency CreateDependency(Guid targetPlugInGuid, Version targetPlugInVersion)
		{
			// This target reports no dependency for any target plug-in.
			return null;
		}

		public void Assign(IDependencyInjectable injectable, IInjectionValue value)
		{
			var fieldInfo = Member as FieldInfo;
			var propertyInfo = Member as PropertyInfo;
			// A member that is neither a field nor a property is left unset, without an error.
			if (fieldInfo != null)
			{
				fieldInfo.SetValue(injectable, value);
			}
			else if (propertyInfo != null)
			{
				propertyInfo.SetValue(injectable, value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, null, (CultureInfo)null);
			}
		}

		private Type MemberType
		{
			get
			{
				var fieldInfo = Member as FieldInfo;
				var propertyInfo = Member as PropertyInfo;
				if (fieldInfo != null)
				{
					return fieldInfo.FieldType;
				}
				else if (propertyInfo != null)
				{
					return propertyInfo.PropertyType;
				}
				return null;
			}
		}
	}
}
