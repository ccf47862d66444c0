/*
 * Defines two serializable network items: a demux node for box trees and a statement record.
 * BoxTreeDemux stores a variable id and one input subtree, and it hands itself to a visitor
 * through VisitDemux. ILStatement only stores an operator, a prefix, an operand and a postfix, and
 * it has no logic of its own. The field attributes give each field's serialized key and its
 * duplication method. Strings and ints are copied by value, and subtree or operand references are
 * cloned.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    #region Classes

    /// <summary>
    /// The demux node never acts as an operand. IsOperand always returns false, and Flags builds a
    /// new Flags object on every read, so changes made to the returned object are not kept in this
    /// item.
    /// </summary>
    [StorageVersion( "3.5.8.0" ), TypeGuid( "{BD8AF6F7-724B-40E6-8BDC-A80D572814C7}" )]
    class BoxTreeDemux : AbstractNWLItem, IBoxTreeDemux
    {
        /// <summary>
        /// Copied by value when the item is duplicated, and readable and writable through VarId.
        /// </summary>
        [DefaultSerialization( "VarId" ), DefaultDuplication( DuplicationMethod.Value ), StorageVersion( "3.4.1.0" )]
        int _varId;

        /// <summary>
        /// This single input subtree is cloned on duplication. SetInputTree is its only setter, and
        /// the Input property is read-only.
        /// </summary>
        [DefaultSerialization( "Input" ), DefaultDuplication( DuplicationMethod.Clone ), StorageVersion( "3.4.1.0" )]
        IBoxTree _ibtInput;

        public BoxTreeDemux()
        {
            // nothing to do
        }

        #region IBoxTreeDemux Members

        public int VarId
        {
            get
            {
                return this._varId;
            }
            set
            {
                this._varId = value;
            }
        }

        public IBoxTree Input
        {
            get
            {
                return this._ibtInput;
            }
        }

        #endregion

        #region IBoxTree Members

        /// <summary>
        /// The visitor must also implement IBoxTreeVisitor2. With the `as` cast, any other visitor
        /// becomes null, and the call then throws a NullReferenceException.
        /// </summary>
        public void Visit( IBoxTreeVisitor ibtv )
        {
            (ibtv as IBoxTreeVisitor2).VisitDemux( this );
        }

        #endregion

        #region IOperand Members

        public bool IsOperand()
        {
            return false;
        }

        public IFlags Flags
        {
            get
            {
                return new Flags();
            }
        }
        /// <summary>
        /// Clears ids by running an NWLItemVisitor that wraps an NWLItemIdClearer through Visit.
        /// The wrapper therefore has to satisfy the same IBoxTreeVisitor2 cast.
        /// </summary>
        public void ClearID()
        {
            this.Visit( new NWLItemVisitor( new NWLItemIdClearer() ) );

            return;
        }

        /// <summary>
        /// iIndex is ignored because there is only one input slot. Each call replaces the previous
        /// subtree, whatever index is passed.
        /// </summary>
        public void SetInputTree( int iIndex, IBoxTree ibtTree )
        {
            this._ibtInput = ibtTree;
        }

        #endregion
    }
    /// <summary>
    /// Holds the four textual and operand parts of one statement. The three strings are duplicated
    /// by value, and the operand is cloned, so a duplicated statement does not share its operand
    /// with the source.
    /// </summary>
    [StorageVersion( "3.4.4.70" ), TypeGuid( "{5015A5B9-8073-407E-8D22-7B13F163096B}" )]
    class ILStatement : AbstractNWLItem, IILStatement
    {
        [DefaultSerialization( "Operator" ), DefaultDuplication( DuplicationMethod.Value ), StorageVersion( "3.3.0.0" )]
        string _stOperator;

        [DefaultSerialization( "Prefix" ), DefaultDuplication( DuplicationMethod.Value ), StorageVersion( "3.3.0.0" )]
        string _stPreFix;

        [DefaultSerialization( "Operand" ), DefaultDuplication( DuplicationMethod.Clone ), StorageVersion( "3.3.0.0" )]
        IOperand _operand;

        [DefaultSerialization( "Postfix" ), DefaultDuplication( DuplicationMethod.Value ), StorageVersion( "3.3.0.0" )]
        string _stPostFix;

        public ILStatement()
        {

        }

        #region IILStatement Members

        /// <summary>
        /// Operator
        /// </summary>
        public string Operator
        {
            get
            {
                return this._stOperator;
            }
            set
            {
                this._stOperator = value;
            }
        }

        /// <summary>
        /// Prefix
        /// </summary>
        public string PreFix
        {
            get
            {
                return this._stPreFix;
            }
            set
            {
                this._stPreFix = value;
            }
        }

        /// <summary>
        /// Operand
        /// </summary>
        public IOperand Operand
        {
            get
            {
                return this._operand;
            }
            set
            {
                this._operand = value;
            }
        }

        /// <summary>
        /// Postfix
        /// </summary>
        public string PostFix
        {
            get
            {
                return this._stPostFix;
            }
            set
            {
                this._stPostFix = value;
            }
        }

        #endregion
    }

    #endregion
}
