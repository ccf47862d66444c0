/*
 * Bundles one member's duplication method, type, getter and setter delegates into a record whose
 * readonly fields are set only by the constructor.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal sealed class CloneableMemberAccess
	{
		public readonly DuplicationMethod Duplication;
		public readonly Type Type;
		public readonly GetterDelegate Getter;
		public readonly SetterDelegate Setter;


		public CloneableMemberAccess(DuplicationMethod duplication, Type type, GetterDelegate getter, SetterDelegate setter)
		{
			Duplication = duplication;
			Type = type;
			Getter = getter;
			Setter = setter;
		}
	}
}
