/*
 * Declares a CFC parameter as three interfaces, each extending the one before. The base holds an
 * identifier, an IType and string initial and current values, and it also requires archiving,
 * cloning and comparison. ICFCParameter2 adds category, unit, limits, origin, instance and
 * description, and ICFCParameter3 adds a namespace library. A caller holding an older interface
 * keeps working with a newer implementation.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface ICFCParameter : ICFCItem, IGenericObject, IArchivable, ICloneable, IComparable
	{
		string Identifier { get; set;}   
		
		IType Type { get; set;}      
		
		string InitialValue { get; set;}      
		
		string Value { get; set;}                  
	}

	[Core.Components.ReleasedInterface]
    public interface ICFCParameter2 : ICFCParameter
	{
		string Category { get; set;}      

		string Unit { get; set;}      
		
		/// <summary>
		/// Min and Max are kept as strings, like InitialValue and Value.
		/// </summary>
		string Min { get; set;}      
		
		string Max { get; set;}      
		
		ParameterOrigin Origin { get; set;}
		
		string Instance { get; set;}

        string Description { get; set; }
	}

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S101:Types should be named in PascalCase", Justification = "Name should match with the others")]
    [Core.Components.ReleasedInterface]
    public interface ICFCParameter3 : ICFCParameter2
    {
        string NamespaceLibrary { get; set; }
    }
}
