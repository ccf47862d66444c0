/*
 * Publishes the attributes that the static analysis declares, so they can be listed with those of
 * other providers. The constructor fills the list with a single "naming" attribute that accepts
 * any value. ProvidedAttributes returns that same list object on each call.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    //------------------------------------------------------------------------
	[TypeGuid("{17BE7D5E-BE5E-42E8-ACE3-73F701840564}")]
    internal class StaticAnalysisAttributeProvider : IAttributeProvider
    {

        //---------------------------------------------------------------------
        private LList<IAttribute> _attributes = new LList<IAttribute>();

        //---------------------------------------------------------------------
        public StaticAnalysisAttributeProvider()
        {
            // The scope flags are combined with a bitwise OR, so this one entry covers both
            // variables and methods.
            _attributes.Add(new GenericAttribute(StaticAnalysisUtilities.ATTRIBUTE_NAMING, "", AttributeScope.Variable|AttributeScope.Method));
        }

        //---------------------------------------------------------------------
        public System.Collections.Generic.IEnumerable<IAttribute> ProvidedAttributes
        { 	
			get 
			{
                return _attributes;	
			} 
        }
    }
}
