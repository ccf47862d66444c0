using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// This utility class identify some types of object.
	/// </summary>
    static class AdIdentifyObject
    {
		/// <summary>
		/// Identifies what kind of object you have in hand.
		/// In Safety context every result is reset.
		/// </summary>
		/// <param name="owner">The designated <see cref="IObject" />.</param>
		/// <param name="stActionName">The name of the action if the object is an action.</param>
		/// <param name="bTransition">Is transition.</param>
		/// <param name="bPouMethod">Is POU method.</param>
		/// <param name="bPropertyAccessor">Is property accessor.</param>
        static public void GetObjectType(IObject owner,
                                            out String stActionName, 
                                            out bool bTransition,
			                                out bool bPouMethod, 
                                            out bool bPropertyAccessor)
        {
            // Every out value is always reset, whatever owner is passed in, so no object is ever
            // treated as an action, transition, method or accessor.
            stActionName = null;
            bTransition = false;
            bPouMethod = false;
            bPropertyAccessor = false;
		}
	}
}
