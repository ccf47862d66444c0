using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Core.Components;

namespace AlleTro
{
    /// <summary>
    /// Allows you to check if the given String Array contains a FB_/PRG_/Program in Network/BaseLayer.
    /// For Read- and Write-Actions, use flag bRemoveAll = false, the class will visit the whole network tree, 
    /// not just the base layer and only get the actual input.
    /// This is different for FB_IsAlarmPresent.
    /// </summary>
    class ContainsInstanceChecker : IBoxTreeVisitor
    {
        List<string> _instanceNames = new List<string>();
        INetwork _inw;

        /// <summary>
        /// Tells the visitor, if it checks the base-layer or the whole string. Use bRemoveAll = true while executing IsAlarmPresent.
        /// </summary>
        bool _bRemoveAll;

        bool _bFound;

        #region Construction Initialization Disposal


        /// <summary>
        /// Avoid default initialization.
        /// </summary>
        /// <param name="inw"></param>
        /// <param name="instanceNames"></param>
        /// <param name="bRemoveAll"></param>
        private ContainsInstanceChecker(INetwork inw, String [] instanceNames, bool bRemoveAll)
        {
            // The whole search runs inside the constructor, so the result is ready as soon as
            // construction returns.
            _inw = inw;

            // instanceNames must not be null, because AddRange throws on null.
            _instanceNames.AddRange(instanceNames);

            //Init of Variables
            _bRemoveAll = bRemoveAll;

            //Starting the search in the Networktree.
            for (int i = 0; i < _inw.NetworkItemCount; i++)
            {
                // Network items that are not box trees are skipped.
                IBoxTree root = _inw.GetTree(i) as IBoxTree;
                if (null != root)
                {
                    //Starting the Visit() for each Root
                    root.Visit(this);
                }
            }
        }

        #endregion

        #region Implementations and Properties

        /// <summary>
        /// Finds out if the given FB/Program is being called in the baselayer. Returns false if it isn't. Visitor.
        /// </summary>
        /// <param name="nw"></param>
        /// <param name="instanceNames">Name of the Instance we check for in the treeLayer/all Layers. </param>
        /// <param name="bRemoveAll"></param>
        /// <returns></returns>
        public static bool CheckRemoveFromNetwork(INetwork nw, String[] instanceNames, bool bRemoveAll)
        {
           
            ContainsInstanceChecker cic = new ContainsInstanceChecker(nw, instanceNames, bRemoveAll);
            return cic.FBFound;
        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            //Look at the right side of an assignment (e.g. a = f(b) as f(b))
            ibta.RValue.Visit(this);
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            //Call type needs to be Function block
            if (ibtb.CallType == Operator.CALLFB)
            {
                string name = null;
                // With bRemoveAll the box type name is compared. Otherwise the instance expression
                // is compared.
                if (_bRemoveAll)
                {
                    name = ibtb.BoxType;                    
                }
                else
                {
                    name = ibtb.Instance.OperandExpr;
                }
                // List.Contains is an exact, case-sensitive match. Null or empty names never
                // match.
                if (false == String.IsNullOrEmpty(name) && _instanceNames.Contains(name))
                {
                    _bFound = true;
                    // Stops descending into this box only. The rest of the tree is still visited,
                    // and the flag simply stays true.
                    return;
                }
            }

            // Inputs of any box, including boxes that are not function block calls, are searched.
            // Plain operands are skipped because they cannot hold a call.
            foreach (IBoxTree box in ibtb.InputItemList)
            {
                if (box.IsOperand() == false)
                {
                    box.Visit(this);
                }
            }
        }

        public void VisitOperand(IBoxTreeOperand ibto)
        {
            //Nothing to do
        }

        public bool FBFound
        {
            get { return _bFound; }
        } 

        #endregion
    }
}
