using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety.Test;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyEditor.InternalCrc;

namespace PELTELOR.ElreVia.Safety.Application
{
    /// <summary>IApplicationCodeVisitor for collecting the sources of the choosen application</summary>
    internal class UncheckedApplicationCollector : IApplicationCodeVisitor
    {
        /// <summary>
        /// The code of all visited objects is concatenated in visit order. The CRC in GetCode
        /// covers this exact sequence.
        /// </summary>
        private MemoryStream _applicationCodeStream = new MemoryStream();

        [SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        internal Dictionary<string, int> _objectNameToPositionInStream = new Dictionary<string, int>();
        private int _nPosInStream = 0;

        public UncheckedApplicationCollector()
        {
        }

        /// <summary>
        /// This method is called when a code block is found in the language state of the containing object.
        ///
        /// Note: This method is used for all safety objects...this means for defines, notes, gvls, pous, 
        /// nvls, implements, tasks, safety tasks etc.
        ///
        /// </summary>
        /// <param name="code">An array of bytes containing the code block</param>
        /// <param name="stCodeName">The name of the code block</param>
        /// <param name="containingElreviaObject">The object containing the code block which is passed as parameter. In most cases the object that this code block originates from.</param>
        /// <param name="alCheckerDeclIds">List containing checker ids of objects to check</param>
        /// <param name="dllCheckerCallcodeIds">maps checker decl ids to checker callcode ids</param>
          virtual public  void VisitCodeObject(byte[] code, string stCodeName, IObject containingElreviaObject, long[] alCheckerDeclIds, Dictionary<long, long> dllCheckerCallcodeIds)
        {
            bool bStopAdding = false;

            //test: manipulate the code which is to be returned for safetychecking-process
            if (TestHelper.DataManipulationManager != null && TestHelper.DataManipulationManager.DoManipulationNow)
            {
                bool bRead = false;

                // Under test manipulation, code from a non-GVL object is stored, and later GVL
                // code can be swapped for it or left out.
                if (containingElreviaObject is ISafetyGVLObject)
                {
                    //BugZilla5282
                    if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bRead, "GetSafetyCode_MissingObjects")
                        )
                    {
                        //let's NOT add a code object to the application collector...
                        bStopAdding = true;
                    }
                    else if (null != TestHelper.DataManipulationManager.StoredTestData && (bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bRead, "GetSafetyCode_WrongObjects")
                        )
                    {
                        code = TestHelper.DataManipulationManager.StoredTestData;
                    }
                }
                else
                {
                    TestHelper.DataManipulationManager.StoredTestData = code;
                }
            }

            if (false == bStopAdding)
            {
                //add data related to the object
                if (false == this._objectNameToPositionInStream.ContainsKey(stCodeName))
                {
                    this._applicationCodeStream.Write(code, 0, code.Length);
                    this._objectNameToPositionInStream.Add(stCodeName, this._nPosInStream++);
                }
            }
        }

        /// <summary>
        /// this method is to be called after the collection
        /// </summary>
        internal void GetCode(out byte[] abyAppCode, out UInt32 uAppCrc)
        {
            abyAppCode = this._applicationCodeStream.ToArray();

            // The CRC is taken over all collected bytes with a fixed start value. Any change in
            // content or order changes it.
            uAppCrc = new SafetyCrcCalculator().CalculateEther32Crc(1526644958u, abyAppCode);
        }
    }

    /// <summary>IApplicationCodeVisitor for collecting all checker relevant infos</summary>
    internal class CheckedApplicationCollector : UncheckedApplicationCollector
    {
        [SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        internal List<ICodeObjectPositions> _positionInStreamToObjectPosition = new List<ICodeObjectPositions>();

        public CheckedApplicationCollector()
        {
        }

        public override void VisitCodeObject(byte[] code, string stCodeName, IObject containingElreviaObject, long[] alCheckerDeclIds, Dictionary<long, long> dllCheckerCallcodeIds)
        {
            // The base call runs first so the stream and name map are updated before positions are
            // recorded.
            base.VisitCodeObject(code, stCodeName, containingElreviaObject, alCheckerDeclIds, dllCheckerCallcodeIds);

            long lPositionInStreamOfCodeProject = PositionHelper.CombinePosition(281462091808769L, 0);

            long lPositionInStreamOfCodeDeclaration = PositionHelper.CombinePosition(281462091808770L, 0);

            long lPositionInStreamOfLinkCode = PositionHelper.CombinePosition(281462091808771L, 0);



            ICodeObjectPositions lCodePosition = SafetyInstances.CheckerService.NewCodeObjectPositions();

            lCodePosition.SetData(containingElreviaObject.MetaObject.ProjectHandle,
                containingElreviaObject.MetaObject.ObjectGuid,
                lPositionInStreamOfCodeProject,
                lPositionInStreamOfCodeDeclaration,
                lPositionInStreamOfLinkCode,
                alCheckerDeclIds,
                dllCheckerCallcodeIds);

            // A position entry is added on every visit, even for duplicate names the base class
            // skipped. So this list can be longer than the name map.
            _positionInStreamToObjectPosition.Add(lCodePosition);
        }

    }



}
