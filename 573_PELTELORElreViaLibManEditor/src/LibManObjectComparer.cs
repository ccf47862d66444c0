using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// IObjectComparer implementation for the compare object manager.
	/// </summary>
	[Core.Components.TypeGuid("{17EA3C00-15DB-4df1-9632-381427672BAB}")]
	public class LibManObjectComparer : PELTELOR.ElreVia.ProjectCompare.IObjectComparer
	{
		#region IObjectComparer Members

		/// <summary>
		/// Checks if the passed type is accepted by the compare object manager.
		/// </summary>
		/// <param name="objectType">The type an object the compare object manager wants to know, if it can use it.
		/// Do not us a compare object manager with types it does not accegt.</param>
		/// <param name="embeddedObjectTypes">The embeeded object types of the object the compare object manager wants to know, if it can use them. Passed null if not embedded object types are available.</param>
		/// <returns>true, if custom parsing is accepted for this type, false otherwise.</returns>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Only library manager objects qualify, and only when they carry no embedded types. A
			// null type is rejected, and an empty embedded-type array counts the same as null.
			return
				objectType != null &&
				typeof(PELTELOR.ElreVia.LibManObject.ILibManObject).IsAssignableFrom(objectType) &&
					(embeddedObjectTypes == null ||
					embeddedObjectTypes.Length == 0);
		}

		/// <summary>
		/// Checks if the two object given passed are equal in the sense of this comparer.
		/// </summary>
		/// <param name="leftObject">The left object.</param>
		/// <param name="rightObject">The right object.</param>
		/// <param name="bIgnoreWhitespace">true to ignore white spaces (not used).</param>
		/// <param name="bIgnoreComments">true to ignore comments (not used).</param>
		/// <param name="bIgnoreProperties">true to ignore properties (not used).</param>
		/// <returns>true, if they are equal.</returns>
		public bool CheckEquality(PELTELOR.ElreVia.Core.Objects.IObject leftObject, PELTELOR.ElreVia.Core.Objects.IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			// The same reference, including both null, is equal without any further checks.
			if (leftObject == rightObject)
			{
				return true;
			}
			// If either side is null or not a library manager object, the result is false.
			LibManObject.ILibManObject lmoLeft = leftObject as LibManObject.ILibManObject;
			if (lmoLeft != null)
			{
				LibManObject.ILibManObject lmoRight = rightObject as LibManObject.ILibManObject;
				if (lmoRight != null)
				{
					return CheckEquality(lmoLeft, lmoRight);
				}
			}
			return false;
		}
		
		/// <summary>
		/// Checks equality between two library manager objects.
		/// </summary>
		/// <param name="lmoLeft">Left object for equality checking.</param>
		/// <param name="lmoRight">Right object for equality checking.</param>
		/// <returns>true, if are equal.</returns>
		public bool CheckEquality(LibManObject.ILibManObject lmoLeft, LibManObject.ILibManObject lmoRight)
		{
			// Compare Item Identification
			// ---------------------------
			Dictionary<string, LibManObject.ILibManItem> itemsLeft = lmoLeft.GetTopLevelLibManItemTable();
			Dictionary<string, LibManObject.ILibManItem> itemsRight = lmoRight.GetTopLevelLibManItemTable();

			// Tables are compared in the order items, redirections, parameter values. The first
			// mismatch returns false, so the later tables are never built.
			if (!Common.EqualsDictionary(itemsLeft, itemsRight, LibManItemEqualityComparer.Instance))
			{
				return false;
			}

			// Compare redirection tables
			// --------------------------
			Dictionary<string, string> redirectionsLeft = lmoLeft.GetRedirections();
			Dictionary<string, string> redirectionsRight = lmoRight.GetRedirections();

			// Redirection targets are compared case-sensitively with invariant-culture rules.
			if (!Common.EqualsDictionary(redirectionsLeft, redirectionsRight, StringComparer.InvariantCulture))
			{
				return false;
			}

			// Compare parameter values
			// ------------------------
			Dictionary<string, Dictionary<string, Core.LanguageModel.IExpression>> parameterValuesLeft = lmoLeft.GetParameterValues();
			Dictionary<string, Dictionary<string, Core.LanguageModel.IExpression>> parameterValuesRight = lmoRight.GetParameterValues();

			// Each library's parameter table is compared value by value, with expressions matched
			// by their text.
			if (!Common.EqualsDictionary(parameterValuesLeft, parameterValuesRight, ExpressionTableEqualityComparer))
			{
				return false;
			}

			return true;
		}

		#endregion

		/// <summary>
		/// Equality comparer for library manager items.
		/// </summary>
		public sealed class LibManItemEqualityComparer : IEqualityComparer<LibManObject.ILibManItem>
		{
			/// <summary>
			/// Stateless, so one shared instance serves every comparison.
			/// </summary>
			public static readonly LibManItemEqualityComparer Instance = new LibManItemEqualityComparer();

			#region IEqualityComparer<LibManObject.ILibManItem> Members

			/// <summary>
			/// Determines whether the the specified objects are equal.
			/// </summary>
			/// <param name="x">The first object to compare.</param>
			/// <param name="y">The second object to compare.</param>
			/// <returns>The value true if the specified objects are equal; otherwise, false.</returns>
			public bool Equals(LibManObject.ILibManItem x, LibManObject.ILibManItem y)
			{
				// The same reference, including both null, is equal. Exactly one null side is
				// unequal.
				if (x == y)
				{
					return true;
				}
				if (x == null || y == null)
				{
					return false;
				}

				// Names are compared with string ==, which is ordinal and case-sensitive.
				// Namespace, attributes and default resolution are only read once the names match.
				if (x.Name != y.Name)
				{
					return false;
				}

				string xStNamespace;
				ExtendedLibManItemAttributes xAttributes;
				string xStDefaultResolution;

				GetItemInfo(x, out xStNamespace, out xAttributes, out xStDefaultResolution);

				string yStNamespace;
				ExtendedLibManItemAttributes yAttributes;
				string yStDefaultResolution;

				GetItemInfo(y, out yStNamespace, out yAttributes, out yStDefaultResolution);

				if (!xStNamespace.Equals(yStNamespace))
				{
					return false;
				}
				if (!xAttributes.Equals(yAttributes))
				{
					return false;
				}
				if (!xStDefaultResolution.Equals(yStDefaultResolution))
				{
					return false;
				}

				return true;
			}

			private static void GetItemInfo(LibManObject.ILibManItem lmi, out string stNamespace, out ExtendedLibManItemAttributes attributes, out string stDefaultResolution)
			{
				System.Diagnostics.Debug.Assert(lmi != null);

				stNamespace = lmi.Namespace;
				attributes = ExtendedLibManItemAttributes.CreateFromItem(lmi);
				LibManObject.IPlaceholderLibManItem plmi = lmi as LibManObject.IPlaceholderLibManItem;
				// Items that are not placeholders get an empty default resolution, so two such
				// items always agree on this field.
				stDefaultResolution = plmi != null ? plmi.DefaultResolution : string.Empty;
			}

			/// <summary>
			/// Returns a hash code for this instance.
			/// </summary>
			/// <param name="obj">The object.</param>
			/// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
			public int GetHashCode(LibManObject.ILibManItem obj)
			{
				throw new NotImplementedException("Not needed at the current time.");
			}

			#endregion
		}

		/// <summary>
		/// Equality comparer for expressions.
		/// </summary>
		public sealed class ExpressionEqualityComparer : IEqualityComparer<Core.LanguageModel.IExpression>
		{
			/// <summary>
			/// Stateless, so one shared instance serves every comparison.
			/// </summary>
			public static readonly ExpressionEqualityComparer Instance = new ExpressionEqualityComparer();

			#region IEqualityComparer<IExpression> Members

			/// <summary>
			/// Determines whether the the specified objects are equal.
			/// </summary>
			/// <param name="x">The first object to compare.</param>
			/// <param name="y">The second object to compare.</param>
			/// <returns>The value true if the specified objects are equal; otherwise, false.</returns>
			public bool Equals(Core.LanguageModel.IExpression x, Core.LanguageModel.IExpression y)
			{
				if (x == y)
				{
					return true;
				}
				if (x == null || y == null)
				{
					return false;
				}
				// Two distinct expression objects are equal when they print the same text.
				return x.ToString() == y.ToString();
			}

			/// <summary>
			/// Returns a hash code for this instance.
			/// </summary>
			/// <param name="obj">The object.</param>
			/// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
			public int GetHashCode(Core.LanguageModel.IExpression obj)
			{
				// Hashes the same text Equals compares, so equal expressions get equal hash codes.
				return obj.ToString().GetHashCode();
			}

			#endregion
		}

		/// <summary>
		/// Equality comparer for dictionaries.
		/// </summary>
		public sealed class DictionaryEqualityComparer<TKey, TValue> : IEqualityComparer<Dictionary<TKey, TValue>>
		{
			public readonly IEqualityComparer<TValue> Comparer;

			public DictionaryEqualityComparer(IEqualityComparer<TValue> comparer)
			{
				// A value comparer is required; null throws at construction.
				Comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));
			}

			#region IEqualityComparer<Dictionary<TKey,TValue>> Members

			/// <summary>
			/// Determines whether the the specified objects are equal.
			/// </summary>
			/// <param name="x">The first object of type T to compare.</param>
			/// <param name="y">The second object of type T to compare.</param>
			/// <returns>The value true if the specified objects are equal; otherwise, false.</returns>
			public bool Equals(Dictionary<TKey, TValue> x, Dictionary<TKey, TValue> y)
			{
				return Common.EqualsDictionary(x, y, Comparer);
			}

			/// <summary>
			/// Returns a hash code for this instance.
			/// </summary>
			/// <param name="obj">The object.</param>
			/// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
			public int GetHashCode(Dictionary<TKey, TValue> obj)
			{
				throw new NotImplementedException("Not needed at the current time.");
			}

			#endregion
		}
		/// <summary>
		/// Built once from the shared expression comparer and reused for every parameter-table
		/// comparison.
		/// </summary>
		private static readonly DictionaryEqualityComparer<string, Core.LanguageModel.IExpression> ExpressionTableEqualityComparer = new DictionaryEqualityComparer<string, Core.LanguageModel.IExpression>(ExpressionEqualityComparer.Instance);
	}
}
