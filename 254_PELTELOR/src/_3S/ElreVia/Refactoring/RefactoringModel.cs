namespace _3S.ElreVia.Refactoring {
	using PELTELOR.ElreVia.Utilities;
	using System;
	using System.Collections.Generic;


	/// <summary>
	/// A base class for Refactoring infrastructure info base classes.
	/// Provides the base with EqualityComparer methods (Description-independant) and Name/Guid properties.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	internal abstract class IdAndDescription<T> : IEquatable<IdAndDescription<T>> where T : IdAndDescription<T> {
		/// <summary>
		/// The user viewabale information about this operation.
		/// </summary>
		public string Description { get; private set; }
		/// <summary>
		/// The ID (GUID) of this element.
		/// </summary>
		public Guid Id { get; private set; }

		/// <param name="id">The ID (GUID) of this element.</param>
		/// <param name="description">The user viewabale information 
		/// about this element.</param>
		protected IdAndDescription(Guid id, string description) {
			this.Id = id;
			this.Description = description;
		}

		/// <summary>
		/// Determines whether two ids are the same without considering their description.
		/// </summary>
		/// <param name="other">The <see cref="IdAndDescription{T}"/> to compare.</param>
		/// <returns>Whether the two objects are identical.</returns>
		public bool Equals(IdAndDescription<T> other) {
			// Equality uses Id and runtime type and ignores Description. A context and an
			// operation sharing a GUID are therefore not equal.
			if (other == null)
				return false;
			return Id.Equals(other.Id) && this.GetType().Equals(other.GetType());
		}

		/// <summary>
		/// Determines whether two ids are the same without considering their description.
		/// </summary>
		/// <param name="obj">The <see cref="IdAndDescription{T}"/> to compare.</param>
		/// <returns>Whether the two objects are identical.</returns>
		public override bool Equals(object obj) {
			return Equals(obj as IdAndDescription<T>);
		}

		/// <returns>A value that can be used as key for dictionaries.</returns>
		public override int GetHashCode() {
			// Uses Id only. This is consistent with Equals, because equal objects always share
			// their Id.
			return Id.GetHashCode();
		}
	}

	/// <summary>
	/// A base class for <see cref="IAutomaticRefactoringOperationInfo"/> 
	/// storing Id and description of an operation.
	/// </summary>
	internal class RefactoringOperationInfo : IdAndDescription<RefactoringOperationInfo>, IAutomaticRefactoringOperationInfo {
		internal RefactoringOperationInfo(Guid id, string description) : base(id, description) { }

		internal static System.Collections.Generic.Dictionary< Guid, RefactoringOperationInfo > InstanceDict {
			get { return LazyInstanceDict.Value; }
		}

		/// <summary>
		/// Built once on first access; Lazy's default mode makes that thread-safe. Definers that
		/// appear later are not picked up.
		/// </summary>
		internal static readonly Lazy<Dictionary<Guid, RefactoringOperationInfo>> LazyInstanceDict =
			new Lazy<Dictionary<Guid, RefactoringOperationInfo>>(CreateDictionary);

		private static Dictionary<Guid, RefactoringOperationInfo> CreateDictionary() {
			var result = new Dictionary<Guid, RefactoringOperationInfo>();

			foreach (var automaticRefactoringOperationDefiner in APEnvironment.AutomaticRefactoringOperationDefiners) {
				foreach (var possibleOperation in automaticRefactoringOperationDefiner.DefinedOperations) {
					// Indexer assignment means that on a duplicate GUID across definers the last
					// definer's description wins instead of an exception.
					result[possibleOperation.Key] = new RefactoringOperationInfo(possibleOperation.Key, possibleOperation.Value);
				}
			}
			return result;
		}

		internal static ICollection<IAutomaticRefactoringOperationInfo> Instances {
			// A new read-only wrapper over the dictionary's values on every access.
			get { return new ReadOnlyCollectionWrapper<IAutomaticRefactoringOperationInfo, RefactoringOperationInfo>(InstanceDict.Values); }
		}
	}

	/// <summary>
	/// A <see cref="IAutomaticRefactoringOperationContext"/> implementation
	/// providing a name and available operations.
	/// </summary>
	internal class RefactoringContext : IdAndDescription<RefactoringContext>, IAutomaticRefactoringOperationContext {
		internal RefactoringContext(Guid id, string description) : base(id, description) { }

		private readonly HashSet<Guid> _availableOperationsHashSet = new HashSet<Guid>();
		public ICollection<Guid> AvailableOperations => _availableOperationsHashSet;

		internal static Dictionary<Guid, RefactoringContext> InstanceDict {
			get { return LazyInstanceDict.Value; }
		}

		private static readonly Lazy<Dictionary<Guid, RefactoringContext>> LazyInstanceDict =
			new Lazy<Dictionary<Guid, RefactoringContext>>(CreateDictionary);
		
		/// <summary>
		/// Two passes. All contexts are registered before any availability is read, so a definer
		/// may add operations to a context declared by another definer, in any order.
		/// </summary>
		private static Dictionary<Guid, RefactoringContext> CreateDictionary() {
			var result = new Dictionary<Guid, RefactoringContext>();

			foreach (var automaticRefactoringOperationDefiner in APEnvironment.AutomaticRefactoringOperationDefiners) {
				foreach (var possibleContext in automaticRefactoringOperationDefiner.DefinedContexts) {
					result[possibleContext.Key] = new RefactoringContext(possibleContext.Key, possibleContext.Value);
				}
			}
			foreach (var automaticRefactoringOperationDefiner in APEnvironment.AutomaticRefactoringOperationDefiners) {
				foreach (var possibleAvailability in automaticRefactoringOperationDefiner.AvailableOperations) {
					RefactoringContext context;
					// Pairs naming an unknown context are dropped, and operation ids are not
					// checked here. The set ignores duplicate pairs.
					if (result.TryGetValue(possibleAvailability.Key, out context)) {
						context._availableOperationsHashSet.Add(possibleAvailability.Value);
					}
				}
			}
			return result;
		}

		internal static ICollection<IAutomaticRefactoringOperationContext> Instances {
			get { return new ReadOnlyCollectionWrapper<IAutomaticRefactoringOperationContext, RefactoringContext>(InstanceDict.Values); }
		}
	}
}
