using System;
using PELTELOR.ElreVia.Safety.NVLObject;
using PELTELOR.ElreVia.Safety.SafetyChecker;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// Class to store the relation between an object representing the Specific Function Object 
    /// and the object for which the SignatureCheck is to be performed.
    /// </summary>
    public class ObjectToCheckAfterProjectLoad
    {
        /// <summary>
        /// ObjectGuidSignature of type <see cref="PELTELOR.ElreVia.Safety.SafetyChecker.ISpecificFunctionObject"/> to be used by SignatureCheck
        /// </summary>
        public Guid ObjectGuidToLoad { get; private set; }

        /// <summary>
        /// ObjectGuidSignature of type <see cref="PELTELOR.ElreVia.Utilities.Primitive"/>  for which the SignatureCheck is to be performed
        /// </summary>
        public Guid ObjectGuidSignature { get; private set; }

        /// <summary>
        /// DataName of the ObjectGuidSignature
        /// </summary>
        public string SignatureName { get; private set; }

        /// <summary>
        /// Constructor for the mapping between an object of type <see cref="PELTELOR.ElreVia.Safety.SafetyChecker.ISpecificFunctionObject"/> 
        /// and an object of type <see cref="PELTELOR.ElreVia.Utilities.Primitive"/> for which the SignatureCheck is to be performed.
        /// This constructor is used if the given signature-data is a property of an object like <see cref="PELTELOR.ElreVia.Safety.NVLObject.ISafetyNVLTableEntryDecl"/>
        /// </summary>
        /// <param name="objectGuidToLoad">ObjectGuidSignature of type <see cref="PELTELOR.ElreVia.Safety.SafetyChecker.ISpecificFunctionObject"/> to be used by SignatureCheck</param>
        /// <param name="objectGuidSignature">ObjectGuid which is the owner of the right side signature property </param>
        /// <param name="stSignatureName">the DataName of the ObjectGuidSignature within its owner-object</param>
        public ObjectToCheckAfterProjectLoad(Guid objectGuidToLoad, Guid objectGuidSignature, string stSignatureName)
        {
            // The first GUID identifies the object used to run the signature check, and the second
            // identifies the object that owns the signature property.
            ObjectGuidToLoad = objectGuidToLoad;
            ObjectGuidSignature = objectGuidSignature;
            // The signature is looked up by this data name inside the owner given by
            // ObjectGuidSignature, so the name must match the property's data name exactly.
            SignatureName = stSignatureName;
        }
    }
}
