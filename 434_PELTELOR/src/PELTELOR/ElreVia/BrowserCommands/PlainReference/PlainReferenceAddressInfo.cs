/*
 * Presents an absolute address as the location of a pointer. Area, bit offset and offset come from
 * the original address. Size is the given pointer size, and Type is the pointer type taken from
 * the watch expression. SignatureID and VariableID are passed on only when the original address
 * also implements IAddressInfo2, and are -1 otherwise.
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
	internal sealed class PlainReferenceAddressInfo : IAddressInfo3
	{
		private IAbsoluteAddressInfo _orgAddressInfo;
		private IType _type;
		private int _iPointerSize;

		internal PlainReferenceAddressInfo(IAbsoluteAddressInfo orgAddressInfo, PointerWatchExpression pointerWatchExpression, int iPointerSize)
		{
			this._orgAddressInfo = orgAddressInfo;
			// The type is read once here, so later changes made through the watch expression do
			// not reach it.
			this._type = pointerWatchExpression.Type;
			this._iPointerSize = iPointerSize;
		}

		public int Area
		{ get { return this._orgAddressInfo.Area; } }
		public byte BitOffset
		{ get { return this._orgAddressInfo.BitOffset; } }
		public int Offset
		{ get { return this._orgAddressInfo.Offset; } }
		public int SignatureID
		{
			get
			{
				IAddressInfo2 orgAddressInfo = _orgAddressInfo as IAddressInfo2;
				// -1 stands for "no signature", as the original address carries no IAddressInfo2
				// data.
				if (orgAddressInfo == null)
					return -1;

				return orgAddressInfo.SignatureID;
			}
		}
		public int Size
		{ get { return this._iPointerSize; } }
		public IType Type
		{ get { return this._type; } }
		public int VariableID
		{
			get
			{
				IAddressInfo2 orgAddressInfo = _orgAddressInfo as IAddressInfo2;
				if (orgAddressInfo == null)
					return -1;

				return orgAddressInfo.VariableID;
			}
		}
	}
}
