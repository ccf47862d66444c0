using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.POU
{
    /// <summary>
    /// Exactly one of arguments may be non-null. 
    /// Helper class to exchange information on objects. 
    /// </summary>
    public class ObjectAccess
    {
        /// <summary>
        /// These fields are filled lazily from whichever constructor argument was given, and then
        /// cached.
        /// </summary>
        private IObject _object;
        private IMetaObject _metaObject;
        private IMetaObjectStub _metaObjectStub;

        private int _projectHandle = -1;
        private Guid _objectGuid = Guid.Empty;

        /// <summary>
        /// Instantiate with harsch item: may mean to register unregisterd object!
        /// </summary>
        /// <param name="nProWillBe"></param>
        /// <param name="oNotYetInOMan"></param>
        /// <param name="guidWillBeParent"></param>
        public ObjectAccess(int nProWillBe, IObject oNotYetInOMan, Guid guidWillBeParent)
        {
            // if this is used, obj considered first param still OM-ignorant, and must be registered first
            _object = oNotYetInOMan;
            _projectHandle = nProWillBe;
        }

        /// <summary>
        /// Instantiate primarily with project and guid when accessing objects in APs obj mgr
        /// </summary>
        /// <param name="nProInOMan"></param>
        /// <param name="guidInOMan"></param>
        public ObjectAccess(int nProInOMan, Guid guidInOMan)
        {
            _projectHandle = nProInOMan;
            _objectGuid = guidInOMan;
        }

        /// <summary>
        /// Instantiate using already obtained IMetaObjectStub
        /// </summary>
        /// <param name="most"></param>
        public ObjectAccess(IMetaObjectStub most)
        {
            _projectHandle = most.ProjectHandle;
            _objectGuid = most.ObjectGuid;
            _metaObjectStub = most;
            // The stub may also be a full meta object; if so, it is cached as one too.
            _metaObject = most as IMetaObject;
        }

        /// <summary>
        /// Instantiate using already obtained IMetaObject.
        /// </summary>
        /// <param name="moMaybeDeleted"></param>
        public ObjectAccess(IMetaObject moMaybeDeleted)
        {
            _projectHandle = moMaybeDeleted.ProjectHandle;
            _objectGuid = moMaybeDeleted.ObjectGuid;
            _metaObjectStub = moMaybeDeleted as IMetaObjectStub;
            _metaObject = moMaybeDeleted;
        }

        /// <summary>
        /// Property at uutput parameter
        /// </summary>
        public int ProjectHandle
        {
            get { return _projectHandle; }
        }

        /// <summary>
        /// Property at uutput parameter
        /// </summary>
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// May or may not be set. So accessor might only return null, avoid use, use <paramref name="GetMetaObject"/> instead.
        /// </summary>
        public IMetaObjectStub MetaObjectStub
        {
            get { return _metaObjectStub; }
        }

        /// <summary>
        /// May or may not be set. So accessor might only return null, avoid use, use <paramref name="GetObject"/> instead.
        /// </summary>
        public IMetaObject MetaObject
        {
            get { return _metaObject; }
        }


        /// <summary>
        /// May or may not be set. So accessor might only return null, avoid use, use <paramref name="GetObject"/> instead.
        /// </summary>
        /// 

        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public IObject Object
        {
            // Caches the object of the meta object on first access, but unlike GetObject it never
            // queries the object manager.
            get { if (_object == null && _metaObject != null)
            { _object = _metaObject.Object; }
                return _object; }
        }

        /// <summary>
        /// Get the contained IMetaObjectStub, null if not available
        /// </summary>
        /// <returns></returns>
        public IMetaObjectStub GetMetaObjectStub()
        {
            if (_metaObjectStub == null)
            {
                // The existence check comes first, so an unknown handle and guid yields null
                // instead of a lookup call.
                if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _objectGuid))
                {

                    _metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _objectGuid);
                    if (_metaObject == null)
                        _metaObject = _metaObjectStub as IMetaObject;
                }
            }
            return _metaObjectStub;
        }

        /// <summary>
        /// Get the contained or obtainable IMetaObject (may be doubtable with respect to licenses). null if not available
        /// </summary>
        /// <returns></returns>
        public IMetaObject GetMetaObject()
        {
            if (_metaObject == null)
            {

                if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _objectGuid))
                {

                    _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, _objectGuid);
                    if (_metaObjectStub == null)
                        _metaObjectStub = _metaObject as IMetaObjectStub;
                }
            }
            return _metaObject;
        }

        /// <summary>
        /// Get the contained or obtainable IObject (may be doubtable with respect to licenses). null if not available
        /// </summary>
        /// <returns></returns>
        public IObject GetObject()
        {
            if (_object == null)
            {
                // Fills _metaObject as a side effect and may leave it null; the null check below
                // covers that case.
                GetMetaObject();
                if (_metaObject != null)
                {
                    _object = _metaObject.Object;
                }
            }
            return _object;
        }
    }



    public static class LM
    {
        /// <summary>
        /// Use APEnvironment.LanguageModelManager.CreateScanner and ...CreateParser to implement convenience function typically used for single Expression
        /// Exceptions can be thrown
        /// </summary>
        /// <param name="stExpr"></param>
        /// <returns></returns>
        public static IExpression ParseExpression(string stExpr)
        {
            // The string is scanned and parsed as a single operand, so text after the first
            // operand is not parsed.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpr, false, false, false, false);

            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
            IExpression expr = parser.ParseOperand();
            return expr;
        }




        /// <summary>
        /// Aux function to get info about IEC object XXX: this may be a derived fun block of a complex library
        /// </summary>
        /// <param name="stQType">Type to resolve. Best, provide fully qualified name with namespaces added with ornamentation or in plain text: "::MyXXX::FUB1" </param>
        /// <param name="metaObj">Object the type occurs in, define possible visible scope, may not be null</param>
        /// <param name="outSignReferencedFB">Signature of resolved type</param>
        /// <param name="outOaReferencedFB">Access to resolved type, containing library, in case of found type lying in saved lib or package</param>
        public static void ResolveIfFBReference(string stQType, IMetaObject metaObj, out ISignature outSignReferencedFB, out ObjectAccess outOaReferencedFB)
        {
            // better set "out" parameters to avoid errors!
            outSignReferencedFB = null;
            outOaReferencedFB = null;

            // An empty guid has no scope to search in, so nothing is resolved.
            if (metaObj.ObjectGuid == Guid.Empty)
                return; // cannot resolve such through empty IMO?

            try
            {
                IPreCompileContext precompileContext = null;

                Guid gu = APEnvironment.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.ObjectGuid).ParentObjectGuid;
                precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(gu);

                gu = metaObj.ObjectGuid;
                precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(gu);

                // If no context is registered for the object, the one found together with its
                // signature is used instead.
                if (precompileContext == null)
                    APEnvironment.LanguageModelMgr.FindSignature(metaObj.ObjectGuid, out precompileContext);
                if (precompileContext != null)
                {
                    IPrecompileScope scopeOuter = precompileContext.CreatePrecompileScope(metaObj.ObjectGuid);

                    scopeOuter.FindSignatureGlobal(stQType);
                    IVariable var;
                    IPrecompileScope scope;
                    // Plain names go through the declaration lookup; dotted names are parsed and
                    // looked up globally, which needs IPrecompileScope2.
                    if (!stQType.Contains(".")) // scope resolution not to be applied to non-simple names yet
                    {
                        scopeOuter.FindDeclaration(stQType, out var, out outSignReferencedFB, out scope);
                        // A name that resolves to a variable is not a type reference, so no
                        // function block access is given, although the signature may stay set.
                        if (var != null)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (scopeOuter is IPrecompileScope2)
                        {
                            IPrecompileScope2 scope2 = (IPrecompileScope2)scopeOuter;
                            IExpression expr = LM.ParseExpression(stQType);
                            outSignReferencedFB = scope2.FindSignatureGlobal(expr);
                        }
                    }
                    if (outSignReferencedFB == null)
                        return; // not found
                    gu = outSignReferencedFB.ObjectGuid;

                    // This fetches the context of the referenced block itself, to read its library
                    // path when the signature carries none.
                    APEnvironment.LanguageModelMgr.FindSignature(gu, out precompileContext);

                    string stLibId = outSignReferencedFB.LibraryPath;
                    if (string.IsNullOrEmpty(outSignReferencedFB.LibraryPath) && precompileContext != null)
                        stLibId = precompileContext.LibraryPath;

                    // No library path means the block lives in the primary project.
                    if (string.IsNullOrEmpty(stLibId))
                    {
                        outOaReferencedFB = new ObjectAccess(APEnvironment.Engine.Projects.PrimaryProject.Handle, gu);
                        return;
                    }

                    // No break is used, so if several projects match, the last one found wins; if
                    // none match, the access stays null.
                    foreach (PELTELOR.ElreVia.Core.IProject project in APEnvironment.Engine.Projects.Projects)
                    {
                        // how do we find the project corresponding to . LibraryPath?
                        if (Libs.IsSameLibrary(project.Id, stLibId))
                        {
                            outOaReferencedFB = new ObjectAccess(project.Handle, gu);
                        }

                    }


                } // if(precompileContext != null)
                
            
            }
                
            
            catch { }
        }
    }


    /// <summary>
    /// Dummy class here to manage libraries, should be replaced by optimal general implementation.
    /// </summary>
    public static class Libs
    {
        /// <summary>
        /// Dummy function to check whether lib ok, may fail due to different paths or text or so. Illegal library paths may throw exception.
        /// </summary>
        /// <param name="stProjectId1"></param>
        /// <param name="stProjectId2"></param>
        /// <returns></returns>
        public static bool IsSameLibrary(string stProjectId1, string stProjectId2)
        {
            // This is a plain ordinal string equality, so the same library written with a
            // different path or case does not match.
            return stProjectId1 == stProjectId2;
        }
    }
}
