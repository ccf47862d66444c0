// Written from its callers (in no part): the kinds of token DeclarationModel's scanner gives a declaration's text.
// Each kind is its own bit, so that ModelToken.HasType tests a token against one kind or the groups below.
using System;

namespace PELTELOR.ElreVia.VisualObject
{
	[Flags]
	internal enum ModelTokenType : long
	{
		Text = 1L << 0,
		Function = 1L << 1,
		FunctionBlock = 1L << 2,
		Interface = 1L << 3,
		Method = 1L << 4,
		Program = 1L << 5,
		Property = 1L << 6,
		Type = 1L << 7,
		Colon = 1L << 8,
		Struct = 1L << 9,
		Union = 1L << 10,
		EnumLeftParenthesis = 1L << 11,
		Var = 1L << 12,
		VarAccess = 1L << 13,
		VarConfig = 1L << 14,
		VarExternal = 1L << 15,
		VarGlobal = 1L << 16,
		VarInOut = 1L << 17,
		VarInput = 1L << 18,
		VarOutput = 1L << 19,
		VarStat = 1L << 20,
		VarTemp = 1L << 21,
		Implements = 1L << 22,
		Extends = 1L << 23,
		EndVar = 1L << 24,
		Constant = 1L << 25,
		Retain = 1L << 26,
		Persistent = 1L << 27,
		Semicolon = 1L << 28,
		At = 1L << 29,
		Assign = 1L << 30,
		CPlusPlusCommentLastInLine = 1L << 31,
		CPlusPlusCommentFirstInLine = 1L << 32,
		PascalComment = 1L << 33,
		DocumentationComment = 1L << 34,
		EndOfLine = 1L << 35,
		Whitespace = 1L << 36,
		Pragma = 1L << 37,

		AnyComment = CPlusPlusCommentLastInLine | CPlusPlusCommentFirstInLine | PascalComment | DocumentationComment,
		AnyBlank = Whitespace | EndOfLine,
		AnyBlankOrComment = AnyBlank | AnyComment,
	}
}
