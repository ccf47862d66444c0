/*
 * Pairs an interface name with an optional namespace and bases equality and hashing on the dotted
 * string form, so two instances are equal exactly when their rendered names match.
 */
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
	internal class FullyQualifiedInterface
	{
		private string _stInterface;
		private string _stNamespace;

		internal FullyQualifiedInterface(string stInterface, string stNamespace)
		{
			_stInterface = stInterface;
			_stNamespace = stNamespace;
		}

		internal string Interface
		{
			get
			{
				return _stInterface;
			}
		}

		internal string Namespace
		{
			get
			{
				return _stNamespace;
			}
		}

		public override bool Equals(object obj)
		{
			if (obj is FullyQualifiedInterface)
			{
				FullyQualifiedInterface fqiThat = (FullyQualifiedInterface)obj;
				return this.ToString().Equals(fqiThat.ToString());
			}
			return false;
		}

		public override int GetHashCode()
		{
			return this.ToString().GetHashCode();
		}

		/// <summary>
		/// A null or empty namespace renders just the interface name, so ("IFoo", null) and
		/// ("IFoo", "") both give "IFoo" and compare equal.
		/// </summary>
		public override string ToString()
		{
			if (String.IsNullOrEmpty(_stNamespace))
			{
				return _stInterface;
			}
			return String.Format("{0}.{1}", _stNamespace, _stInterface);
		}
	}
}
