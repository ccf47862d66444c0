/*
 * Decides whether two values are equal by dispatching on their shape: nulls first, then arrays,
 * lists and dictionaries, whose elements are compared recursively, and finally single values. Each
 * runtime type of a single value is classified once into a ComparisonTypeInfo held in the static
 * s_typeInfos cache. A fixed set of primitive types is compared through IComparable, and types
 * whose TypeConverter converts to and from string are compared by invariant string. Everything
 * else is compared by reading attributed fields and properties through reflection and recursing
 * into their values. Those member values fall into text, property, comment and whitespace groups,
 * and the three ignore flags skip whole groups; the flags do nothing on the other paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Default implementation of IObjectComparer, IEmbeddedObjectComparer and IObjectPropertyComparer.
    /// Performs comparison based on types: Types with built-in comparsion operators or string
    /// conversion operators are compared directly, other types are analyzed in the default serialization.
    /// </summary>
    /// <remarks>
    /// The GenericObjectComparer analyzes each type it encounters once and stores the resulting
    /// information statically for further comparisons.
    /// Types with a <see cref="TypeConverter"/> that converts from and to string are compared by their
    /// invariant string representation. All other types are compared member by member.
    /// 
    /// For types:
    /// 
    /// TypeGuidAttribute, for all types that are not defined in the core library and are not enums.
    /// 
    /// For members:
    /// 
    /// DefaultComparisonAttribute, for all members to be used for comparison. Its Relevance property
    /// determines the category.
    /// 
    /// DefaultSerializationAttribute, for all members that will be serialized. Such members are compared as text,
    /// unless a DefaultComparisonAttribute is present, which takes precedence.
    /// The generic comparer ignores members with no attributes.
    /// </remarks>
    class GenericObjectComparer : IObjectComparer, IEmbeddedObjectComparer, IObjectPropertyComparer
    {
        #region IObjectComparer Members

        /// <summary>
        /// Accepts every object type, which lets GenericEmbeddedObjectComparer fall back to this
        /// class for anything.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return true;
        }

        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // All three interface entry points funnel into CheckEqualityBase, which takes untyped
            // objects.
            return CheckEqualityBase(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
        }

        #endregion

        #region IEmbeddedObjectComparer Members

        public bool AcceptsObjectType(Type embeddedObjectType)
        {
            return true;
        }

        public bool CheckEquality(IEmbeddedObject leftEmbeddedObject, IEmbeddedObject rightEmbeddedObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            return CheckEqualityBase(leftEmbeddedObject, rightEmbeddedObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
        }

        #endregion

        #region IObjectPropertyComparer Members

        public bool AcceptsObjectProperty(Guid propertyTypeGuid)
        {
            return true;
        }

        public bool CheckEquality(IObjectProperty leftProperty, IObjectProperty rightProperty, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            return CheckEqualityBase(leftProperty, rightProperty, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
        }

        #endregion

        #region Private implementation

        /// <summary>
        /// Every recursive step comes back here, whether for an element, a dictionary entry or a
        /// member value, so nesting of any depth is handled by recursion.
        /// </summary>
        private bool CheckEqualityBase(object leftObject, object rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // Two nulls are equal and exactly one null is not, so no method called below ever
            // receives a null argument.
            if (leftObject == null && rightObject == null)
            {
                return true;
            }
            if (leftObject == null || rightObject == null)
            {
                return false;
            }
            // Arrays are tested before IList because arrays also implement IList. An array paired
            // with a non-array list skips this branch and is compared as a list below, so
            // int[]{1,2} and a List<int> holding 1 and 2 are equal.
            if (leftObject.GetType().IsArray && rightObject.GetType().IsArray)
            {
                return CheckArrayEquality(leftObject as Array, rightObject as Array, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
            }
            if ((leftObject is IList) && (rightObject is IList))
            {
                return CheckListEquality(leftObject as IList, rightObject as IList, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
            }
            if ((leftObject is IDictionary) && (rightObject is IDictionary))
            {
                return CheckDictionaryEquality(leftObject as IDictionary, rightObject as IDictionary, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
            }
            // Anything that is not a matching pair of collections, including a collection paired
            // with a non-collection, goes to single-value comparison.
            return CheckSingleEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
        }

        /// <summary>
        /// Both sides must map to the same cached ComparisonTypeInfo; because GetTypeInfo stores
        /// one instance per Type, that means the same runtime type.
        /// </summary>
        internal bool CheckSingleEquality(object leftObject, object rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            System.Diagnostics.Debug.Assert(leftObject != null);
            System.Diagnostics.Debug.Assert(rightObject != null);
            ComparisonTypeInfo leftType = GetTypeInfo(leftObject.GetType());
            ComparisonTypeInfo rightType = GetTypeInfo(rightObject.GetType());
            // This is a reference comparison of cached infos. Example: a boxed 5 (Int32) and 5L
            // (Int64) get different infos and are unequal before any value is read.
            if (leftType != rightType)
            {
                return false;
            }
            // The method stored for the type decides how values are read; both converters come
            // from the same type's info.
            switch (leftType.Method)
            {
                case Method.Direct:
                    return CheckDirectEquality(leftObject as IComparable, rightObject as IComparable, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
                case Method.Converter:
                    return CheckConverterEquality(leftObject, rightObject, leftType.Converter, rightType.Converter, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
                case Method.IArchivable:
                    return CheckArchivableEquality(leftObject as IArchivable, rightObject as IArchivable, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
            }
            System.Diagnostics.Debug.Fail("Unexpected method in comparison type info");
            return false;
        }

        /// <summary>
        /// Compares two archivable objects group by group after running BeforeSerialize on each, so
        /// member values are read only after that call.
        /// </summary>
        private bool CheckArchivableEquality(IArchivable leftObject, IArchivable rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            System.Diagnostics.Debug.Assert(leftObject != null);
            System.Diagnostics.Debug.Assert(rightObject != null);
            leftObject.BeforeSerialize();
            rightObject.BeforeSerialize();
            IDictionary<string, object> leftTextValues;
            IDictionary<string, object> leftPropertyValues;
            IDictionary<string, object> leftCommentValues;
            IDictionary<string, object> leftWhitespaceValues;
            CollectRelevantInformation(leftObject, out leftTextValues, out leftPropertyValues, out leftCommentValues, out leftWhitespaceValues);
            IDictionary<string, object> rightTextValues;
            IDictionary<string, object> rightPropertyValues;
            IDictionary<string, object> rightCommentValues;
            IDictionary<string, object> rightWhitespaceValues;
            CollectRelevantInformation(rightObject, out rightTextValues, out rightPropertyValues, out rightCommentValues, out rightWhitespaceValues);
            // Text members are always compared; the property, comment and whitespace groups follow
            // in that order, and each is skipped when its ignore flag is set. Example: with
            // bIgnoreComments true, objects equal in text, properties and whitespace but differing
            // in comments are equal.
            if (CheckRelevantInformationEquality(leftTextValues, rightTextValues, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
            {
                if (bIgnoreProperties || CheckRelevantInformationEquality(leftPropertyValues, rightPropertyValues, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                {
                    if (bIgnoreComments || CheckRelevantInformationEquality(leftCommentValues, rightCommentValues, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                    {
                        return (bIgnoreWhitespace) || CheckRelevantInformationEquality(leftWhitespaceValues, rightWhitespaceValues, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
                    }
                }
            }
            return false; //default when nothing matched
        }

        /// <summary>
        /// Reads the current values of the type's attributed members into one dictionary per group,
        /// keyed by attribute id.
        /// </summary>
        private void CollectRelevantInformation(IArchivable obj, out IDictionary<string, object> textValues, out IDictionary<string, object> propertyValues, out IDictionary<string, object> commentValues, out IDictionary<string, object> whitespaceValues)
        {
            System.Diagnostics.Debug.Assert(obj != null);
            ComparisonTypeInfo typeInfo = GetTypeInfo(obj.GetType());
            System.Diagnostics.Debug.Assert(typeInfo != null);
            System.Diagnostics.Debug.Assert(typeInfo.TextMembers != null);
            System.Diagnostics.Debug.Assert(typeInfo.PropertyMembers != null);
            System.Diagnostics.Debug.Assert(typeInfo.CommentMembers != null);
            System.Diagnostics.Debug.Assert(typeInfo.WhitespaceMembers != null);
            // Empty groups share the static EMPTY_DICTIONARY instead of allocating a new one, so
            // every consumer of these dictionaries must only read them.
            if (typeInfo.TextMembers.Count > 0)
            {
                textValues = new LDictionary<string, object>();
                foreach (KeyValuePair<string, MemberInfo> pair in typeInfo.TextMembers)
                {
                    textValues[pair.Key] = GetMemberInfoValue(pair.Value, obj);
                }
            }
            else
            {
                textValues = EMPTY_DICTIONARY;
            }
            if (typeInfo.PropertyMembers.Count > 0)
            {
                propertyValues = new LDictionary<string, object>();
                foreach (KeyValuePair<string, MemberInfo> pair in typeInfo.PropertyMembers)
                {
                    propertyValues[pair.Key] = GetMemberInfoValue(pair.Value, obj);
                }
            }
            else
            {
                propertyValues = EMPTY_DICTIONARY;
            }
            if (typeInfo.CommentMembers.Count > 0)
            {
                commentValues = new LDictionary<string, object>();
                foreach (KeyValuePair<string, MemberInfo> pair in typeInfo.CommentMembers)
                {
                    commentValues[pair.Key] = GetMemberInfoValue(pair.Value, obj);
                }
            }
            else
            {
                commentValues = EMPTY_DICTIONARY;
            }
            if (typeInfo.WhitespaceMembers.Count > 0)
            {
                whitespaceValues = new LDictionary<string, object>();
                foreach (KeyValuePair<string, MemberInfo> pair in typeInfo.WhitespaceMembers)
                {
                    whitespaceValues[pair.Key] = GetMemberInfoValue(pair.Value, obj);
                }
            }
            else
            {
                whitespaceValues = EMPTY_DICTIONARY;
            }
        }

        /// <summary>
        /// Reads a field directly or a non-indexed property through its getter; any other member
        /// kind carrying the attribute yields null.
        /// </summary>
        private object GetMemberInfoValue(MemberInfo memberInfo, IArchivable obj)
        {
            System.Diagnostics.Debug.Assert(memberInfo != null);
            FieldInfo fieldInfo = memberInfo as FieldInfo;
            if (fieldInfo != null)
            {
                return fieldInfo.GetValue(obj);
            }
            PropertyInfo propertyInfo = memberInfo as PropertyInfo;
            if (propertyInfo != null)
            {
                return propertyInfo.GetValue(obj, null);
            }
            System.Diagnostics.Debug.Fail("Unexpected member type");
            return null;
        }

        /// <summary>
        /// Equal when both maps have the same key set and each key's values are equal recursively.
        /// The second loop catches keys present only on the right, which the first loop can't see.
        /// Example: left {a:1} and right {a:1, b:2} pass the first loop and fail the second.
        /// </summary>
        private bool CheckRelevantInformationEquality(IDictionary<string, object> leftValues, IDictionary<string, object> rightValues, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            System.Diagnostics.Debug.Assert(leftValues != null);
            System.Diagnostics.Debug.Assert(rightValues != null);
            foreach (string key in leftValues.Keys)
            {
                if (!rightValues.ContainsKey(key) || !CheckEqualityBase(leftValues[key], rightValues[key], bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                {
                    return false;
                }
            }
            foreach (string key in rightValues.Keys)
            {
                if (!leftValues.ContainsKey(key))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each object is turned into its culture-invariant string with its own converter, and the
        /// strings are compared ordinally; the ignore flags have no effect here.
        /// </summary>
        private bool CheckConverterEquality(object leftObject, object rightObject, TypeConverter leftConverter, TypeConverter rightConverter, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            System.Diagnostics.Debug.Assert(leftConverter != null);
            System.Diagnostics.Debug.Assert(rightConverter != null);
            string stRight = leftConverter.ConvertToInvariantString(leftObject);
            string stLeft = rightConverter.ConvertToInvariantString(rightObject);
            return stRight == stLeft;
        }

        /// <summary>
        /// The caller guarantees that both sides share a type from the direct table, so CompareTo
        /// gets an argument of its own type. Equality means CompareTo returns 0, which for double
        /// and float also treats NaN as equal to NaN.
        /// </summary>
        private bool CheckDirectEquality(IComparable leftObject, IComparable rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            System.Diagnostics.Debug.Assert(leftObject != null);
            System.Diagnostics.Debug.Assert(rightObject != null);
            return leftObject.CompareTo(rightObject) == 0;
        }

        /// <summary>
        /// Entry order is irrelevant: each left key's value is compared with the value the right
        /// dictionary returns for the same key, and the second loop rejects keys found only on the
        /// right.
        /// </summary>
        private bool CheckDictionaryEquality(IDictionary leftObject, IDictionary rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            System.Diagnostics.Debug.Assert(leftObject != null);
            System.Diagnostics.Debug.Assert(rightObject != null);
            foreach (object key in leftObject.Keys)
            {
                if (!CheckEqualityBase(leftObject[key], rightObject[key], bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                {
                    return false;
                }
            }
            foreach (object key in rightObject.Keys)
            {
                if (!leftObject.Contains(key))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Lists are compared by position, so order matters: [1, 2] and [2, 1] differ.
        /// </summary>
        private bool CheckListEquality(IList leftObject, IList rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            System.Diagnostics.Debug.Assert(leftObject != null);
            System.Diagnostics.Debug.Assert(rightObject != null);
            if (leftObject.Count != rightObject.Count)
            {
                return false;
            }
            for (int i = 0; i < leftObject.Count; ++i)
            {
                if (!CheckEqualityBase(leftObject[i], rightObject[i], bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Follows the same positional rule as lists, reading elements through Array.GetValue with
        /// a single index.
        /// </summary>
        private bool CheckArrayEquality(Array leftObject, Array rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            System.Diagnostics.Debug.Assert(leftObject != null);
            System.Diagnostics.Debug.Assert(rightObject != null);
            if (leftObject.Length != rightObject.Length)
            {
                return false;
            }
            for (int i = 0; i < leftObject.Length; ++i)
            {
                if (!CheckEqualityBase(leftObject.GetValue(i), rightObject.GetValue(i), bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Static initialization

        /// <summary>
        /// Says how values of a classified type are compared: through IComparable, through a string
        /// round-trip with a TypeConverter, or through reflection over attributed members.
        /// </summary>
        private enum Method
        {
            Direct = 0,
            Converter = 1,
            IArchivable = 2
        }

        /// <summary>
        /// Holds a per-type classification that Fill computes once and that is read-only
        /// afterwards; which fields are set depends on Method.
        /// </summary>
        class ComparisonTypeInfo
        {
            private readonly string _stName;
            private readonly Method _method;
            private readonly TypeConverter _converter;
            private readonly IDictionary<string, MemberInfo> _textMembers;
            private readonly IDictionary<string, MemberInfo> _propertyMembers;
            private readonly IDictionary<string, MemberInfo> _commentMembers;
            private readonly IDictionary<string, MemberInfo> _whitespaceMembers;
            /// <summary>
            /// Types in this table are compared with CompareTo and skip the naming, converter and
            /// member steps; the value is the name stored for them.
            /// </summary>
            private static readonly LDictionary<Type, string> DIRECT_TYPES = new LDictionary<Type, string>();
            static ComparisonTypeInfo()
            {
                DIRECT_TYPES[typeof(System.Boolean)] = "bool";
                DIRECT_TYPES[typeof(System.Byte)] = "byte";
                DIRECT_TYPES[typeof(System.SByte)] = "sbyte";
                DIRECT_TYPES[typeof(System.Char)] = "char";
                DIRECT_TYPES[typeof(System.Decimal)] = "decimal";
                DIRECT_TYPES[typeof(System.Double)] = "double";
                DIRECT_TYPES[typeof(System.Single)] = "float";
                DIRECT_TYPES[typeof(System.Int32)] = "int";
                DIRECT_TYPES[typeof(System.UInt32)] = "uint";
                DIRECT_TYPES[typeof(System.Int64)] = "long";
                DIRECT_TYPES[typeof(System.UInt64)] = "ulong";
                DIRECT_TYPES[typeof(System.Int16)] = "short";
                DIRECT_TYPES[typeof(System.UInt16)] = "ushort";
            }

            /// <summary>
            /// Types from the assembly that defines string are named by their full name and need no
            /// TypeGuidAttribute.
            /// </summary>
            private static readonly Assembly CORLIB_ASSEMBLY = typeof(string).Assembly;
            private static readonly Type TYPEGUIDATTRIBUTE_TYPE = typeof(TypeGuidAttribute);


            public ComparisonTypeInfo(Type type)
            {
                if (type == null)
                {
                    throw new ArgumentNullException("type");
                }
                // Readonly fields may be passed as out arguments only inside a constructor, which
                // is why Fill fills them through out parameters.
                Fill(type, out this._stName, out this._method, out this._converter, out this._textMembers, out this._propertyMembers, out this._commentMembers, out this._whitespaceMembers);
            }
            /// <summary>
            /// Classification runs in a fixed order. First comes the direct table, then a name: the
            /// full name for core-library types and enums, otherwise the TypeGuid in braced B
            /// format. Next is a TypeConverter that handles string both ways, and only after that
            /// the member scan.
            /// </summary>
            private static void Fill(Type type, out string stName, out Method method, out TypeConverter converter, out IDictionary<string, MemberInfo> textMembers, out IDictionary<string, MemberInfo> propertyMembers, out IDictionary<string, MemberInfo> commentMembers, out IDictionary<string, MemberInfo> whitespaceMembers)
            {
                System.Diagnostics.Debug.Assert(type != null);
                if (DIRECT_TYPES.TryGetValue(type, out stName))
                {
                    method = Method.Direct;
                    converter = null;
                    textMembers = null;
                    propertyMembers = null;
                    commentMembers = null;
                    whitespaceMembers = null;
                    return;
                }
                if (type.Assembly == CORLIB_ASSEMBLY)
                {
                    stName = type.FullName;
                }
                else
                {
                    object[] attributes = type.GetCustomAttributes(TYPEGUIDATTRIBUTE_TYPE, true);
                    if (attributes != null && attributes.Length > 0)
                    {
                        TypeGuidAttribute attribute = attributes[0] as TypeGuidAttribute;
                        if (attribute != null)
                        {
                            stName = attribute.Guid.ToString("B");
                        }
                        else if (type.BaseType == typeof(Enum))
                        {
                            stName = type.FullName;
                        }
                        else
                        {
                            throw new Exception("Cannot compare");
                        }
                    }
                    else if (type.BaseType == typeof(Enum))
                    {
                        stName = type.FullName;
                    }
                    else
                    {
                        // A non-core type that is neither an enum nor carries a TypeGuid can't be
                        // named, so classification aborts and the exception reaches whoever
                        // started the comparison.
                        throw new Exception("Cannot compare");
                    }
                }

                // A converter that handles string in both directions takes precedence over member
                // inspection, even for types that also carry comparison attributes.
                converter = TypeDescriptor.GetConverter(type);
                if (converter != null && converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string)))
                {
                    method = Method.Converter;
                    textMembers = null;
                    propertyMembers = null;
                    commentMembers = null;
                    whitespaceMembers = null;
                    return;
                }
                converter = null;
                method = Method.IArchivable;
                textMembers = new LDictionary<string, MemberInfo>();
                propertyMembers = new LDictionary<string, MemberInfo>();
                commentMembers = new LDictionary<string, MemberInfo>();
                whitespaceMembers = new LDictionary<string, MemberInfo>();
                // Collects instance members of every visibility; GetMembers does not return
                // private members declared in base classes, so their attributes are not seen.
                MemberInfo[] memberInfos = type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
                System.Diagnostics.Debug.Assert(memberInfos != null);
                foreach (MemberInfo memberInfo in memberInfos)
                {
                    // A DefaultComparisonAttribute decides the group and the id; only the first
                    // returned instance is used.
                    object[] attributes = memberInfo.GetCustomAttributes(typeof(DefaultComparisonAttribute), true);
                    if (attributes != null && attributes.Length > 0)
                    {
                        string stId = ((DefaultComparisonAttribute)attributes[0]).Id;
                        // A Relevance value outside these four cases leaves the member out of
                        // every group.
                        switch (((DefaultComparisonAttribute)attributes[0]).Relevance)
                        {
                            case ComparisonRelevance.Text:
                                // Ids are dictionary keys, so a later member with the same id and
                                // group replaces an earlier one.
                                textMembers[stId] = memberInfo;
                                break;
                            case ComparisonRelevance.Property:
                                propertyMembers[stId] = memberInfo;
                                break;
                            case ComparisonRelevance.Comment:
                                commentMembers[stId] = memberInfo;
                                break;
                            case ComparisonRelevance.Whitespace:
                                whitespaceMembers[stId] = memberInfo;
                                break;
                        }
                    }
                    else
                    {
                        // Without a comparison attribute, a serialized member is compared as text
                        // under its serialization value name; members with neither attribute are
                        // ignored.
                        attributes = memberInfo.GetCustomAttributes(typeof(DefaultSerializationAttribute), true);
                        if (attributes != null && attributes.Length > 0)
                        {
                            string stId = ((DefaultSerializationAttribute)attributes[0]).ValueName;
                            textMembers[stId] = memberInfo;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets the unique serialization identifier
            /// </summary>
            public string Name
            {
                get { return _stName; }
            }

            /// <summary>
            /// Gets the method which can be used to compare objects of the 
            /// type.
            /// </summary>
            public Method Method
            {
                get { return _method; }
            }

            /// <summary>
            /// Gets the converter used for objects of the type (only set 
            /// when the <see cref="Method"/> property is set to
            /// <b>Method.Converter</b>).
            /// </summary>
            public TypeConverter Converter
            {
                get { return _converter; }
            }

            /// <summary>
            /// Gets the members marked as text relevant sorted by id (only
            /// set when the <see cref="Method"/> property is set to
            /// <b>Method.IArchivable</b>).
            /// </summary>
            public IDictionary<string, MemberInfo> TextMembers
            {
                get { return _textMembers; }
            }

            /// <summary>
            /// Gets the members marked as property relevant sorted by id (only
            /// set when the <see cref="Method"/> property is set to
            /// <b>Method.IArchivable</b>).
            /// </summary>
            public IDictionary<string, MemberInfo> PropertyMembers
            {
                get { return _propertyMembers; }
            }

            /// <summary>
            /// Gets the members marked as comment relevant sorted by id (only
            /// set when the <see cref="Method"/> property is set to
            /// <b>Method.IArchivable</b>).
            /// </summary>
            public IDictionary<string, MemberInfo> CommentMembers
            {
                get { return _commentMembers; }
            }

            /// <summary>
            /// Gets the members marked as whitespace relevant sorted by id (only
            /// set when the <see cref="Method"/> property is set to
            /// <b>Method.IArchivable</b>).
            /// </summary>
            public IDictionary<string, MemberInfo> WhitespaceMembers
            {
                get { return _whitespaceMembers; }
            }
        }

        /// <summary>
        /// Keeps one ComparisonTypeInfo per runtime type, shared by all comparer instances, so
        /// reflection runs once per type.
        /// </summary>
        private static readonly LDictionary<Type, ComparisonTypeInfo> s_typeInfos = new LDictionary<Type, ComparisonTypeInfo>();
        /// <summary>
        /// Shared empty group for types that have no members in a group; nothing ever writes to it.
        /// </summary>
        private static readonly LDictionary<string, object> EMPTY_DICTIONARY = new LDictionary<string, object>();
        private static ComparisonTypeInfo GetTypeInfo(Type type)
        {
            if (!s_typeInfos.ContainsKey(type))
            {
                // The info is stored only after the constructor succeeds, so a type that fails
                // classification is not cached and throws again on every later lookup.
                ComparisonTypeInfo typeInfo = new ComparisonTypeInfo(type);
                s_typeInfos[type] = typeInfo;
            }
            return s_typeInfos[type];
        }
        #endregion
    }
}
