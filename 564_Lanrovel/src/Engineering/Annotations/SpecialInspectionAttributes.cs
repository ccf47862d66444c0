/*
 * Declares attribute classes that store their constructor arguments, if any, in read-only
 * properties and contain no other logic. AttributeUsage on each class limits where it may be
 * placed, whether it may repeat and whether derived types inherit it. Several constructors chain
 * to a fuller overload and fill the missing values with defaults. Some of these attributes are
 * applied inside this file itself: BaseType on BaseTypeAttribute, UseFilter on
 * ClassUseFilterAttribute's properties, ClassUseFilter on CommentAttribute and BasePath on a
 * BasePathAttribute constructor parameter.
 */
namespace Lanrovel.Engineering.Annotations {
    using System;
    
    
    [AttributeUsage(AttributeTargets.All, AllowMultiple=false, Inherited=true)]
    internal sealed class RequiredAttribute : Attribute
    {
        /// <summary>
        /// A bare [Required] therefore means Required is true, and [Required(false)] is the only
        /// way to get false.
        /// </summary>
        public RequiredAttribute() : this(true) 
        {}
        
        public RequiredAttribute(bool required) {
            Required = required;
        }
        
        public bool Required { get; private set; }
    }
    
    
    
    /// <summary>
    /// AllowMultiple lets one class name several base types. The class also applies the attribute
    /// to itself, with typeof(Attribute).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=true, Inherited=true)]
    [BaseType(typeof(Attribute))]
    internal sealed class BaseTypeAttribute : Attribute
    {
        public BaseTypeAttribute([ContractKey] Type baseType) {
            BaseType = baseType;
        }
        
        [ContractKey] public Type BaseType { get; private set; }
    }
    
    
    
    [AttributeUsage(AttributeTargets.All, AllowMultiple=false, Inherited=true)]
    internal sealed class UseFilterAttribute : Attribute
    {
        /// <summary>
        /// Each shorter overload supplies the Default member of the enum it does not receive, then
        /// delegates to the two-argument constructor. So [UseFilter] sets both properties to
        /// Default.
        /// </summary>
        public UseFilterAttribute() : this(MemberAccessUsage.Default, MemberAccessTarget.Default)
        {}
        
        public UseFilterAttribute(MemberAccessUsage useKinds) : this(useKinds, MemberAccessTarget.Default) {
        }
        
        public UseFilterAttribute(MemberAccessTarget useTargets) : this(MemberAccessUsage.Default, useTargets) {
        }
        
        public UseFilterAttribute(MemberAccessUsage useKinds, MemberAccessTarget useTargets) {
            UseKinds = useKinds;
            UseTargets = useTargets;
        }
        
        public MemberAccessUsage UseKinds { get; private set; }
        
        public MemberAccessTarget UseTargets { get; private set; }
    }
    
    
    
    /// <summary>
    /// This has the same shape as UseFilterAttribute but may be placed on classes only. Its own two
    /// properties are marked with UseFilter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=true)]
    internal sealed class ClassUseFilterAttribute : Attribute
    {
        public ClassUseFilterAttribute() : this(MemberAccessUsage.Default, MemberAccessTarget.Default)
        {}
        
        public ClassUseFilterAttribute(MemberAccessUsage useKinds) : this(useKinds, MemberAccessTarget.Default) {
        }
        
        public ClassUseFilterAttribute(MemberAccessTarget useTargets) : this(MemberAccessUsage.Default, useTargets) {
        }
        
        public ClassUseFilterAttribute(MemberAccessUsage useKinds, MemberAccessTarget useTargets) {
            UseKinds = useKinds;
            UseTargets = useTargets;
        }
        
        [UseFilter] public MemberAccessUsage UseKinds { get; private set; }
        
        [UseFilter] public MemberAccessTarget UseTargets { get; private set; }
    }
    
    
    
    /// <summary>
    /// There is no AttributeUsage here, so the .NET default applies: any target, a single use per
    /// element, and inherited.
    /// </summary>
    [ClassUseFilter]
    internal sealed class CommentAttribute : Attribute
    {
        
        /// <summary>
        /// The parameterless form leaves Comment null.
        /// </summary>
        public CommentAttribute() 
        {}
        
        public CommentAttribute([ContractKey] string comment) {
            Comment = comment;
        }
        
        [ContractKey] public string Comment { get; private set; }
    }
    
    
    
    /// <summary>
    /// AllowMultiple is not given, so it keeps its default of false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited=true)]
    internal sealed class MethodOnlyAttribute : Attribute
    {
        
        public MethodOnlyAttribute() 
        {}
    }
    
    
    
    /// <summary>
    /// Provides path to a resource which base path is a specified parameter value
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal class BasePathAttribute : Attribute
    {
        
        /// <summary>
        /// The class is not sealed so that AnonymousBasePathAttribute can derive from it. The
        /// parameterless form leaves BasePath null.
        /// </summary>
        public BasePathAttribute() 
        {}
        
        /// <summary>
        /// The constructor's own parameter is marked with BasePath, the attribute being declared
        /// here.
        /// </summary>
        public BasePathAttribute([BasePath] string basePath) {
            BasePath = basePath;
        }
        
        /// <summary>
        /// Base path value
        /// </summary>
        [ContractKey] public string BasePath { get; private set; }
    }
    
    
    
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    internal sealed class AnonymousPropertyAttribute : Attribute
    {
        
        public AnonymousPropertyAttribute() 
        {}
        
        public AnonymousPropertyAttribute([ContractKey] string anonymousProperty) {
            AnonymousProperty = anonymousProperty;
        }
        
        /// <summary>
        /// Anonymous nameless properties
        /// </summary>
        [ContractKey] public string AnonymousProperty { get; private set; }
    }
    
    
    
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class AnonymousBasePathAttribute : BasePathAttribute
    {
        
        /// <summary>
        /// Both constructors implicitly call the parameterless base constructor. The inherited
        /// BasePath therefore stays null, and only AnonymousProperty is ever set.
        /// </summary>
        public AnonymousBasePathAttribute() 
        {}
        
        public AnonymousBasePathAttribute([ContractKey] string anonymousProperty) {
            AnonymousProperty = anonymousProperty;
        }
        
        /// <summary>
        /// Anonymous nameless properties
        /// </summary>
        [ContractKey] public string AnonymousProperty { get; private set; }
    }
    
    
    
    /// <summary>
    /// This has the same members and targets as AnonymousPropertyAttribute and differs only in its
    /// type name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    internal sealed class AnonymousValueAttribute : Attribute
    {
        
        public AnonymousValueAttribute() 
        {}
        
        public AnonymousValueAttribute([ContractKey] string anonymousProperty) {
            AnonymousProperty = anonymousProperty;
        }
        
        /// <summary>
        /// Anonymous nameless properties
        /// </summary>
        [ContractKey] public string AnonymousProperty { get; private set; }
    }
    
    
    
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, Inherited=true)]
    internal sealed class SerializedNameAttribute : Attribute
    {
        
        /// <summary>
        /// The parameterless form leaves Name null.
        /// </summary>
        public SerializedNameAttribute() 
        {}
        
        public SerializedNameAttribute([ContractKey] string name) {
            Name = name;
        }
        
        [ContractKey] public string Name { get; private set; }
    }
    
    
    
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, Inherited=true)]
    internal sealed class LookupNameAttribute : Attribute
    {
        /// <summary>
        /// There is no parameterless constructor, so a name must always be supplied.
        /// </summary>
        public LookupNameAttribute([ContractKey] string name) {
            Name = name;
        }
        
        [ContractKey] public string Name { get; private set; }
    }
}
