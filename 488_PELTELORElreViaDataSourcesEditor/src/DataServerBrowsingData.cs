/*
 * Provides in-memory browsing types: variables, named scalar types, structures with an ordered
 * member list, and arrays whose members are variables named by their index. An ArrayType copies
 * its dimensions, multiplies them into a member count, and builds at most 1000 members at
 * construction. Reading Members later builds the rest. ArrayDimension keeps a mutable current
 * position that works as an odometer digit while member names are generated.
 */
using System;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	class Variable : IVariable
	{

		string _name;
		IDataType _type;
		bool _bImplicitlyAdded;
		
		internal Variable(string name, IDataType type, bool bImplicitlyAdded)
		{
			_name = name;
			_type = type;
			_bImplicitlyAdded = bImplicitlyAdded;
		}
		#region IVariable Members

		public string Name
		{
			get 
			{ 
				return _name; 
			}
		}

		public IDataType Type
		{
			get 
			{ 
				return _type; 
			}
		}

		/// <summary>
		/// Every variable reports ReadWrite as its maximal access, whatever its type.
		/// </summary>
		public BrowseAccess MaximalAccess
		{
			get 
			{ 
				return BrowseAccess.ReadWrite;
			}
		}

		public bool ImplicitlyAdded
		{
			get 
			{ 
				return _bImplicitlyAdded; 
			}
		}
		#endregion
	}

	abstract class BaseDataType : IDataType
	{
		private string _name;
		private int _iSize;

		protected BaseDataType(string name, int iSize)
		{
			_name = name;
			_iSize = iSize;
		}

		#region IDataType Members

		public string Name
		{
			get { return _name; }
		}

		public int Size
		{
			get { return _iSize;    }
		}

		#endregion
	}

	class ScalarType : BaseDataType
	{
		internal ScalarType(string name, int iSize) : base(name, iSize)
		{
		}
	}

	class Structure : BaseDataType, IStructuredType
	{
		protected List<IVariable> _variables = new List<IVariable>();

		internal Structure(string name, int iSize) : base(name, iSize)
		{
		}

		internal void Add(IVariable var)
		{
			_variables.Add(var);
		}

		#region IStructuredType Members

		public virtual IEnumerable<IVariable> Members
		{
			get { return _variables; }
		}


		public virtual int MemberCount
		{
			get { return _variables.Count; }
		}

		#endregion
	}

	class ArrayType : Structure, IArrayType
	{
		IDataType _baseDataType;
		int _iMemberCount;
		List<ArrayDimension> _arrayDimension = new List<ArrayDimension>();

		internal ArrayType(string name, int iSize, IDataType baseDataType, IArrayDimension[] dimensions)
			: base(name, iSize)
		{
			_baseDataType = baseDataType;

			foreach(IArrayDimension dim in dimensions)
				_arrayDimension.Add( new ArrayDimension(dim.LowerBound, dim.UpperBound));

			Initialize();
		}

		private void CreateMembers(int iMax)
		{
			// Nothing is generated when there are no dimensions or the first dimension is empty.
			// Otherwise names start from each dimension's CurrentPos, so a later call continues
			// where a capped call stopped.
			bool bFinished = (_arrayDimension.Count == 0 || !(_arrayDimension[0].Elements > 0));

			List<string> memberNames = new List<string>();
			while (!bFinished)
			{
				// A positive iMax caps the names made in this call; -1 means no cap.
				if (iMax > 0 && memberNames.Count >= iMax)
					break;

				StringBuilder indexString = new StringBuilder();
				indexString.Append("[");
				for(int i=0; i < _arrayDimension.Count; i++)
				{
					indexString.AppendFormat("{0}", _arrayDimension[i].CurrentPos);
					if (i < _arrayDimension.Count - 1)
						indexString.Append(", ");
				}
				indexString.Append("]");
				memberNames.Add(indexString.ToString());

				// Calculate next index for last array dimension 
				// and iterate from array dimension top to array dimension 1
				bFinished = true;
				// The last dimension advances fastest. For bounds 1..2 and 0..1 the names are [1,
				// 0], [1, 1], [2, 0], [2, 1]. The loop ends once every dimension sits at its upper
				// bound.
				for (int iAD = _arrayDimension.Count - 1; iAD >= 0; iAD--)
				{
					if (_arrayDimension[iAD].CurrentPos < _arrayDimension[iAD].UpperBound)
					{
						// Inkrement index in this array dimension 
						_arrayDimension[iAD].CurrentPos++;

						// Set indexes of subsequent array dimensions to lower bound
						for (int iSubsequentAD = _arrayDimension.Count - 1; iSubsequentAD > iAD; iSubsequentAD--)
							_arrayDimension[iSubsequentAD].CurrentPos = _arrayDimension[iSubsequentAD].LowerBound;						

						bFinished = false;								

						break;
					}
				}
			}

			foreach (string member in memberNames)
				Add(new Variable(member, _baseDataType, false));

		}

		private void Initialize()
		{
			_iMemberCount = 0;
			// The member count is the product of the dimension lengths. For example, 1..10 and
			// 0..4 give 10 × 5 = 50. With no dimensions it stays 0.
			foreach (ArrayDimension arrayDim in _arrayDimension)
			{
				if (_iMemberCount == 0)
					_iMemberCount = arrayDim.UpperBound - arrayDim.LowerBound + 1;
				else
					_iMemberCount = (arrayDim.UpperBound - arrayDim.LowerBound + 1)  * _iMemberCount;
			}

			// For a large array only the first 1000 members are built here, while MemberCount
			// still reports the full count.
			if (_iMemberCount > 1000)
				CreateMembers(1000);
			else
				CreateMembers(-1);
		}

		#region IArrayType Members
		
		public IDataType Base
		{
			get
			{
				return _baseDataType;
			}
		}

		public IArrayDimension[] Dimensions
		{
			get
			{
				IArrayDimension[] arrayDims = _arrayDimension.ToArray();
				return arrayDims;
			}
		}

		#endregion

		#region IStructuredType Members

		public override IEnumerable<IVariable> Members
		{
			get
			{
				// Builds the remaining members on first access when the list is shorter than the
				// full count.
				if (_variables.Count < _iMemberCount && _iMemberCount > 0)
					CreateMembers(-1);
				
				return _variables;
			}
		}

		public override int MemberCount
		{
			get 
			{
				return _iMemberCount;
			}
		}

		#endregion
	}

	class ArrayDimension: IArrayDimension
	{
		int _iLowerBound;
		int _iUpperBound;
		int _iCurrentPos;

		public ArrayDimension(int iLowerBound, int iUpperBound)
		{
			_iLowerBound = iLowerBound;
			_iUpperBound = iUpperBound;
			_iCurrentPos = _iLowerBound;
		}

		#region IArrayDimension Members

		public int UpperBound
		{
			get
			{
				return _iUpperBound;
			}
		}

		public int LowerBound
		{
			get
			{
				return _iLowerBound;
			}
		}

		public int CurrentPos
		{
			get
			{
				return _iCurrentPos;
			}
			set
			{
				_iCurrentPos = value;
			}
		}

		public int Elements
		{
			get
			{
				// Counts the bounds inclusively, so 0..9 gives 10; reversed bounds give zero or a
				// negative number.
				return (_iUpperBound + 1) - _iLowerBound;
			}
		}

		#endregion
	}
}
