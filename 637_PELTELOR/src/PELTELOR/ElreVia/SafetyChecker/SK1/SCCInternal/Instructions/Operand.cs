/*
 * Defines the operand kinds that the stack checker pushes and pops: literal values, variable
 * reads, operator results and partially built MUX selections. Each keeps its source position, a
 * mutable Usage that the checker reads and rewrites, and an OpReported flag that suppresses
 * follow-up type errors. Display text and type information are looked up on each access from the
 * value or string table or from the declaration.
 */
using System;
using _3S.ElreVia.SafetyChecker.CodeChecker;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions;

[ConditionalActivateMessages("AP.Safety")]
internal abstract class AbstractOperand
{
	private SCCOutputPosition _pos;

	private OpUse _usage;

	private bool _reported = false;

	public SCCOutputPosition PPosition => _pos;

	public OpUse Usage
	{
		get
		{
			return _usage;
		}
		set
		{
			_usage = value;
		}
	}

	public bool OpReported
	{
		get
		{
			return _reported;
		}
		set
		{
			_reported = value;
		}
	}

	/// <summary>
	/// The base getters throw. Of the operand classes here, only VarOperand overrides them, so they
	/// must be called only on variable operands.
	/// </summary>
	public virtual AbstractObjectProvider PInsttype
	{
		get
		{
			throw new InternalLogicErrorException();
		}
	}

	public virtual bool PIsElementary
	{
		get
		{
			throw new InternalLogicErrorException();
		}
	}

	public virtual bool IsReferenceToVar => false;

	public virtual bool IsConstantValue => false;

	/// <summary>
	/// The position is copied once from the provider, so later changes to the provider are not
	/// reflected.
	/// </summary>
	protected AbstractOperand(IPositionProvider pp, OpUse u)
	{
		if (pp == null)
		{
			throw new ArgumentNullException("pp");
		}
		_usage = u;
		_pos = pp.PPosition;
	}
}
[ConditionalActivateMessages("AP.Safety")]
internal class ValOperand : AbstractOperand, IOperand, IPositionProvider, ITypeProvider
{
	private IValueTable _valtab;

	private int _nID;

	public override bool IsConstantValue => true;

	/// <summary>
	/// Both text and type are fetched from the value table by _nID on every access.
	/// </summary>
	public string Display => _valtab.GetValueStringRepresentation(_nID);

	public string PTypename
	{
		get
		{
			TypeClass valueType = _valtab.GetValueType(_nID);
			return valueType.ToString();
		}
	}

	public TypeClass PTypeclass => _valtab.GetValueType(_nID);

	internal int BinaryValue => _valtab.GetValueBinary(_nID);

	internal ValOperand(IPositionProvider pp, IValueTable valtab, int nID)
		: base(pp, OpUse.UseableMustUse)
	{
		if (valtab == null)
		{
			throw new ArgumentNullException("valtab");
		}
		_valtab = valtab;
		_nID = nID;
	}
}
[ConditionalActivateMessages("AP.Safety")]
internal class VarOperand : AbstractOperand, IOperand, IPositionProvider, ITypeProvider
{
	private IStringTable _stringtab;

	private AbstractDeclarationProvider _dproIfFound;

	private int _nID;

	private bool _bRef;

	private ReadType _readtype;

	internal AbstractDeclarationProvider DeclarationIfFound => _dproIfFound;

	internal ReadType Readtype => _readtype;

	public override bool IsReferenceToVar => _bRef;

	/// <summary>
	/// A variable without a declaration counts as constant; with a declaration, only the CONSTANT
	/// modifier makes it one.
	/// </summary>
	public override bool IsConstantValue
	{
		get
		{
			FullScope fullScope;
			if (_dproIfFound != null)
			{
				fullScope = _dproIfFound.PDefn;
				return fullScope.Modifier == ScopeModifier.CONSTANT;
			}
			return true;
		}
	}

	public string Display => _stringtab.GetString(_nID);

	public string PTypename
	{
		get
		{
			if (_dproIfFound != null)
			{
				return _dproIfFound.PTypename;
			}
			return "?";
		}
	}

	/// <summary>
	/// Without a declaration the type falls back to UserdefType and the name to "?". OpReported is
	/// already set in that case, so PopAnyValue skips its UserdefType branch.
	/// </summary>
	public TypeClass PTypeclass
	{
		get
		{
			if (_dproIfFound != null)
			{
				return _dproIfFound.PTypeclass;
			}
			return TypeClass.UserdefType;
		}
	}

	public override AbstractObjectProvider PInsttype
	{
		get
		{
			if (_dproIfFound != null)
			{
				return _dproIfFound.PInsttype;
			}
			return null;
		}
	}

	/// <summary>
	/// An undeclared variable counts as elementary.
	/// </summary>
	public override bool PIsElementary
	{
		get
		{
			if (_dproIfFound == null)
			{
				return true;
			}
			return _dproIfFound.PIsElementary;
		}
	}

	/// <summary>
	/// Only call-output-pin reads start as optional FB outputs; every other read must be consumed.
	/// OpReported starts true when there is no declaration, so the checker adds no type errors for
	/// it.
	/// </summary>
	internal VarOperand(IPositionProvider pp, ReadType readtype, bool bRef, AbstractDeclarationProvider dproIfFound, IStringTable strtab, int nID)
		: base(pp, (readtype == ReadType.CallOutPin) ? OpUse.UseableOptFbOutput : OpUse.UseableMustUse)
	{
		if (strtab == null)
		{
			throw new ArgumentNullException("strtab");
		}
		OpReported = dproIfFound == null;
		_readtype = readtype;
		_stringtab = strtab;
		_dproIfFound = dproIfFound;
		_nID = nID;
		_bRef = bRef;
		// An ID of 65535 turns the operand blank, so popping it reports that an operand was
		// expected.
		if (_nID == 65535)
		{
			Usage = OpUse.UnuseableBlank;
		}
	}
}
[ConditionalActivateMessages("AP.Safety")]
internal class OperatorOperand : AbstractOperand, IOperand, IPositionProvider, ITypeProvider
{
	private SafetyOpCodes _opcode;

	private bool _isExtended;

	private string _stOpname;

	private TypeClass _tcResult;

	public string Display => $"{_stOpname}(...)";

	public string PTypename => _tcResult.ToString();

	public TypeClass PTypeclass => _tcResult;

	internal bool IsExtended => _isExtended;

	internal OperatorOperand(IPositionProvider pp, Instruction instr, TypeClass result)
		: base(pp, OpUse.UseableMustUse)
	{
		_opcode = instr.Opcode;
		_isExtended = instr.OpIsExtended;
		// The display name is the opcode's enum name in upper case, shown as "NAME(...)".
		_stOpname = instr.Opcode.ToString().ToUpperInvariant();
		_tcResult = result;
	}

	/// <summary>
	/// Used when the name is given explicitly. Such operators are never extended.
	/// </summary>
	internal OperatorOperand(IPositionProvider pp, SafetyOpCodes opcode, string stOpname, TypeClass tcResult)
		: base(pp, OpUse.UseableMustUse)
	{
		if (stOpname == null)
		{
			throw new ArgumentNullException("stOpname");
		}
		_opcode = opcode;
		_isExtended = false;
		_stOpname = stOpname;
		_tcResult = tcResult;
	}
}
/// <summary>
/// Stands for a MUX whose case list is still being built. The stack checker rejects it anywhere
/// except PopMuxOutput.
/// </summary>
[ConditionalActivateMessages("AP.Safety")]
internal class PartialMux : AbstractOperand, IOperand, IPositionProvider, ITypeProvider
{
	private TypeClass _tcOfMuxCases;

	private int _nCaseNr;

	internal int CaseNr => _nCaseNr;

	public string Display => "MUX(...)";

	public string PTypename => _tcOfMuxCases.ToString();

	public TypeClass PTypeclass => _tcOfMuxCases;

	internal PartialMux(IPositionProvider pp, TypeClass tcOfMuxCases, int nCaseNr)
		: base(pp, OpUse.UseableMustUse)
	{
		_tcOfMuxCases = tcOfMuxCases;
		_nCaseNr = nCaseNr;
	}
}
