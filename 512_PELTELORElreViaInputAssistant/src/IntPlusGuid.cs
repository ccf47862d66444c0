/*
 * Pairs an integer with a Guid as an immutable value with value equality, so instances can serve
 * as keys in hashed collections.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CompileControllerInterface;
using PELTELOR.ElreVia.DocumentationServiceInterface;
using PELTELOR.ElreVia.EditorInterface;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.HelpProviderInterface;
using PELTELOR.ElreVia.IECExpression;
using PELTELOR.ElreVia.IECPropertyObject;
using PELTELOR.ElreVia.Internal.DeclarationEditor;
using PELTELOR.ElreVia.Paths;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ObjectManagerInterface;

namespace PELTELOR.ElreVia.InputAssistant
{
	internal class IntPlusGuid
	{
		private int _nInt;
		private Guid _guid;

		public IntPlusGuid(int nInt, Guid guid)
		{
			_nInt = nInt;
			_guid = guid;
		}

		public int Int
		{
			get { return _nInt; }
		}

		public Guid Guid
		{
			get { return _guid; }
		}
		
		/// <summary>
		/// Equality needs an IntPlusGuid whose two parts both match; null or any other type gives
		/// false.
		/// </summary>
		public override bool Equals(object obj)
		{
            IntPlusGuid ipg = obj as IntPlusGuid;
            return ipg!=null && Int == ipg.Int && Guid == ipg.Guid;
		}

		public override int GetHashCode()
		{
			// Combines the two hashes with XOR over the same fields Equals compares, so equal
			// instances always hash alike.
			return _nInt.GetHashCode() ^ _guid.GetHashCode();
		}
	}
}
