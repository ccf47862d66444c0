/*
 * Describes one attribute by its name, description and scope, which the constructor sets and the
 * properties only read back. CheckValue accepts every value: for any arguments it returns true and
 * sets error to an empty string, so callers never get a rejection from this type.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    internal class GenericAttribute : ICheckedAttribute
    {

        private string _name;
        private string _description;

        private AttributeScope _scope;
        private Version _requiredCompilerVersion = new Version(3, 0, 0, 0);

        public GenericAttribute(string name,string description,AttributeScope scope)
        {
            _name=name;
            _description=description;
            _scope=scope;
        }

        //------------------------------------------------------------------------
		public string Description
		{ 	
			get 
			{
                return _description;
			} 
		} 

		//------------------------------------------------------------------------
		public Version RequiredCompilerVersion
		{ 	
			get 
			{
                return _requiredCompilerVersion;
			} 
		} 

		//------------------------------------------------------------------------
		public AttributeScope Scope
		{ 	
			get 
			{
                return _scope;
			} 
		} 

		//------------------------------------------------------------------------
		public bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error)
		{
            error = string.Empty;

            return true;
        }

		//------------------------------------------------------------------------
		public string Name
		{ 	
			get 
			{
                return _name;
			} 
		} 
    }
}
