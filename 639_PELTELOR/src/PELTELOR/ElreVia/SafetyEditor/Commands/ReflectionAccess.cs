/*
 * Wraps an object so that its fields, properties and methods can be reached by name through
 * reflection, including non-public members. Instance lookups use the runtime type of the wrapped
 * object. The method helpers try narrower lookups first and fall back to a lookup by name only.
 * When no method is found, the helpers throw ArgumentNullException through AssertNotNull.
 */
using System;
using System.Reflection;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SafetyEditor.Commands
{
	/// <summary>
	/// Helper class to call overridden methods.
	/// </summary>
	internal class ReflectionAccess
	{
		/// <summary>
		/// The wrapped target. It is set once in the constructor and used by every instance member.
		/// </summary>
		private readonly object _inner;
		
		public ReflectionAccess(object obj)
		{
			this._inner = obj;
		}

		public object Inner
		{
			get
			{
				return _inner;
			}
		}
		
		public T GetFieldValue<T>(string fieldName)
		{
			// A name that matches no field makes GetField return null, so the next line throws
			// instead of returning a default value.
			FieldInfo type = this._inner.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return (T)type.GetValue(_inner);
		}

		public void SetFieldValue(string fieldName, object value)
		{
			FieldInfo type = this._inner.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			type.SetValue(_inner, value);
		}

		public T GetPropertyValue<T>(string stProperty)
		{
			PropertyInfo type = this._inner.GetType().GetProperty(stProperty, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// GetGetMethod(true) also returns a non-public getter, so properties with private
			// accessors can be read.
			return (T)(type.GetGetMethod(true).Invoke(this._inner, null));
		}
		
		public void SetPropertyValue(string stProperty, object value)
		{
			PropertyInfo type = this._inner.GetType().GetProperty(stProperty, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			type.GetSetMethod(true).Invoke(this._inner, new object[]{ value });
		}
		
		/// <summary>
		/// Unlike the other setters, this one returns quietly when the property is missing and only
		/// writes any exception message to the console.
		/// </summary>
		public void SetPropertyValue(string stProperty, Func<ITreeTableNode, bool> func)
		{
			try
			{
				PropertyInfo type = this._inner.GetType().GetProperty(stProperty, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if(type == null)
				{
					return;
				}
				type.GetSetMethod(true).Invoke(this._inner, new object[]{ func });
			}
			catch(Exception ex)
			{
				Console.WriteLine("Exception when trying to attach: " + ex.Message);
			}
		}

		public T GetStaticPropertyValue<T>(string stProperty)
		{
			// Looks up a static property on the wrapped object's runtime type and invokes its
			// getter with a null target.
			PropertyInfo type = this._inner.GetType().GetProperty(stProperty, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			return (T)(type.GetGetMethod(true).Invoke(null, null));
		}

		public void InvokeVoidMethod(string methodName, Type[] paramtypes, object[] args)
		{
			// This first lookup finds public methods only. The two fallbacks below add non-public
			// ones, and the last fallback ignores the parameter types completely.
			MethodInfo method = this._inner.GetType().GetMethod(methodName, paramtypes);
			if(method == null)
			{
				method = this._inner.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, paramtypes, null);
				if(method == null)
				{
					method = this._inner.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				}
			}
			ReflectionAccess.AssertNotNull(method, $"Reflection: Symbol resolution failed");
			method.Invoke(this._inner, args);
		}

		public void InvokeVoidMethod(string methodName, object[] args)
		{
			// Prefers a parameterless overload. If there is none, it falls back to any method with
			// that name.
			MethodInfo method = this._inner.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new Type[0] {}, null);
			if(method == null) 
			{
				method = this._inner.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			}
			ReflectionAccess.AssertNotNull(method, $"Reflection: Symbol resolution failed");
			method.Invoke(this._inner, args);
		}

		public static void InvokeStaticVoidMethod(Type type, string methodName, object[] args)
		{
			// When no static method of that name is found, the call returns without invoking
			// anything.
			MethodInfo method = type.GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			ReflectionAccess.AssertNotNull(method != null, $"Reflection: Symbol resolution failed");
			if(method == null)
			{
				return;
			}
			method.Invoke(null, args);
		}

		public static object InvokeStaticMethod(Type type, string methodName, object[] args)
		{
			MethodInfo method = type.GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			ReflectionAccess.AssertNotNull(method, $"Reflection: Symbol resolution failed");
			return method?.Invoke(null, args);
		}

		public TOutput InvokeMethodO<TInput, TOutput>(string methodName, out TInput param)
		{
			// First looks for an overload whose single parameter is TInput passed by reference,
			// which is how out parameters appear to reflection.
			MethodInfo method = this._inner.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new[] { typeof(TInput).MakeByRefType() }, null);
			if(method == null)
			{
				method = this._inner.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			}

			ReflectionAccess.AssertNotNull(method, $"Reflection: Symbol resolution failed");

			object[] pars = new object[1];
			// Invoke writes the out value back into pars, so pars[0] holds the result after the
			// call and is copied to param.
			var returnObj = (TOutput)method.Invoke(this._inner, pars);
			param = (TInput)pars[0];

			return returnObj;
		}
		private static void AssertNotNull(object obj, string msg)
		{
			if(obj == null)
			{
				throw new ArgumentNullException(nameof(obj), msg);
			}
		}
	}
}
