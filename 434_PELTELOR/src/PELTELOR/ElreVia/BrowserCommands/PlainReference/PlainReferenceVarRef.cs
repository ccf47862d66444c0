/*
 * Wraps a variable reference so that a reference-typed value is watched as a pointer.
 * WatchExpression returns a PointerWatchExpression built over the original watch expression.
 * AddressInfo returns a PlainReferenceAddressInfo made from the base of the dereference access.
 * The other members pass through to the wrapped reference. Members of optional interfaces fall
 * back to -1 or null when the wrapped reference lacks them.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.BrowserCommands.PlainReference
{
	internal sealed partial class PlainReferenceVarRef : IVarRef4
	{
		private IVarRef _varRef;
		private PlainReferenceAddressInfo _plainReferenceAddressInfo;

		internal PlainReferenceVarRef(IVarRef varRef, int iPointerSize)
		{
			this._varRef = varRef;
			// The pointer expression must exist before the address info is built, because that
			// address info copies its type.
			this._pointerWatchExpression = new PointerWatchExpression(varRef.WatchExpression);

			// An address is built only when the original address is a dereference access whose
			// base is absolute; in every other case AddressInfo returns null.
			IDeRefAccessInfo deRefAccess = _varRef.AddressInfo as IDeRefAccessInfo;
			if (deRefAccess != null)
			{
				if (deRefAccess.Base is IAbsoluteAddressInfo)
				{
					this._plainReferenceAddressInfo = new PlainReferenceAddressInfo(deRefAccess.Base as IAbsoluteAddressInfo, this._pointerWatchExpression, iPointerSize);

				}
			}
		}

		public Guid ApplicationGuid
		{
			get { return this._varRef.ApplicationGuid; }
		}

		public IExpression WatchExpression
		{
			get { return this._pointerWatchExpression; }

		}

		public bool GetFlag(VarRefFlag vrflag)
		{
			return this._varRef.GetFlag(vrflag);
		}

		public ISourcePosition Position
		{
			get { return this._varRef.Position; } 
		}
		public IAddressInfo AddressInfo
		{
			get { return this._plainReferenceAddressInfo; }
		}
		/// <summary>
		/// Equality and hashing come from the wrapped reference, so the wrapper hashes the same as
		/// the reference it wraps.
		/// </summary>
		public override bool Equals(object obj)
		{
			return this._varRef.Equals(obj);
		}

		public override int GetHashCode()
		{
			return this._varRef.GetHashCode();
		}

		public object ConstantValue
		{
			get { return this._varRef.ConstantValue; }
		}
		public int SignatureId
		{
			get
			{
				IVarRef2 orgVarRef = this._varRef as IVarRef2;
				if (orgVarRef == null)
					return -1;

				return orgVarRef.SignatureId;
			}
		}
		public IExpression InstancePathExpression
		{
			get
			{
				IVarRef3 orgVarRef3 = this._varRef as IVarRef3;
				if (orgVarRef3 == null)
					return null;

				return orgVarRef3.InstancePathExpression;
			}
		}
		public string DisplayExpression
		{
			get
			{
				IVarRef4 orgVarRef4 = this._varRef as IVarRef4;
				if (orgVarRef4 == null)
					return null;

				return orgVarRef4.DisplayExpression;
			}
			// When the wrapped reference lacks IVarRef4, the assigned value is dropped without any
			// error.
			set
			{
				IVarRef4 orgVarRef4 = this._varRef as IVarRef4;
				if (orgVarRef4 != null)
					orgVarRef4.DisplayExpression = value;
			}
		}
	}
}
