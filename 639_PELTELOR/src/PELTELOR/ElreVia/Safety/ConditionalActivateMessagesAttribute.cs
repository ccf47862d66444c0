using System;

namespace PELTELOR.ElreVia.Safety
{
    /// <summary>A custom attribute that holds a condition for activating messages.</summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public class ConditionalActivateMessagesAttribute : System.Attribute
    {
        	
        /// <summary>Constructor. Copies the given parameters to the corresponding fields.</summary>
        public ConditionalActivateMessagesAttribute(string condition) 
        {
            // Stored verbatim, and AllowMultiple lets one target carry several conditions.
            _condition = condition;
        }
        	
        /// <summary>Returns the condition.</summary>
        public string Condition
        {
            get { return _condition; }
        }
        	
        /// <summary>
        /// Null when the constructor was given null; nothing here checks or normalizes the
        /// condition text.
        /// </summary>
        string _condition;	/* the condition */
    }
}
