/*
 * Snapshots the flags an item exposes through five optional attribute interfaces into one plain
 * object, and can write them back. CreateFromItem reads a flag as false when the item lacks the
 * interface that declares it. WriteToItem sets only the flags whose interface the item implements.
 * Equals and GetHashCode compare all six flags, so snapshots taken before and after an edit can be
 * compared by value.
 */
namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Provides cached versions of the IExtendedLibManItemAttributes* interfaces.
	/// </summary>
	internal class ExtendedLibManItemAttributes
	{
		public bool Optional { get; set; }
		public bool QualifiedOnly { get; set; }
		public bool LinkAllContent { get; set; }
		public bool SystemLibrary { get; set; }
		public bool HideWhenReferencedAsDependency { get; set; }
		public bool PublishSymbolsInContainer { get; set; }
		
		/// <summary>
		/// Missing interfaces yield false; for example, an item implementing only the second
		/// interface produces a snapshot in which only SystemLibrary can be true.
		/// </summary>
		public static ExtendedLibManItemAttributes CreateFromItem(ILibManItem lmi)
		{
			IExtendedLibManItemAttributes lmiE = lmi as IExtendedLibManItemAttributes;
			IExtendedLibManItemAttributes2 lmiE2 = lmi as IExtendedLibManItemAttributes2;
			IExtendedLibManItemAttributes3 lmiE3 = lmi as IExtendedLibManItemAttributes3;
			IExtendedLibManItemAttributes4 lmiE4 = lmi as IExtendedLibManItemAttributes4;
			IExtendedLibManItemAttributes5 lmiE5 = lmi as IExtendedLibManItemAttributes5;
			return new ExtendedLibManItemAttributes
			{
				HideWhenReferencedAsDependency = lmiE != null && lmiE.HideWhenReferencedAsDependency,
				PublishSymbolsInContainer = lmiE != null && lmiE.PublishSymbolsInContainer,
				SystemLibrary = lmiE2 != null && lmiE2.SystemLibrary,
				LinkAllContent = lmiE3 != null && lmiE3.LinkAllContent,
				QualifiedOnly = lmiE4 != null && lmiE4.QualifiedOnly,
				Optional = lmiE5 != null && lmiE5.Optional
			};
		}

		/// <summary>
		/// Flags whose interface the item lacks are silently skipped, so a snapshot written to a
		/// different item may not read back the same.
		/// </summary>
		public void WriteToItem(ILibManItem lmi)
		{
			IExtendedLibManItemAttributes lmiE = lmi as IExtendedLibManItemAttributes;
			IExtendedLibManItemAttributes2 lmiE2 = lmi as IExtendedLibManItemAttributes2;
			IExtendedLibManItemAttributes3 lmiE3 = lmi as IExtendedLibManItemAttributes3;
			IExtendedLibManItemAttributes4 lmiE4 = lmi as IExtendedLibManItemAttributes4;
			IExtendedLibManItemAttributes5 lmiE5 = lmi as IExtendedLibManItemAttributes5;
			if (lmiE != null)
			{
				lmiE.HideWhenReferencedAsDependency = HideWhenReferencedAsDependency;
				lmiE.PublishSymbolsInContainer = PublishSymbolsInContainer;
			}
			if (lmiE2 != null)
			{
				lmiE2.SystemLibrary = SystemLibrary;
			}
			if (lmiE3 != null)
			{
				lmiE3.LinkAllContent = LinkAllContent;
			}
			if (lmiE4 != null)
			{
				lmiE4.QualifiedOnly = QualifiedOnly;
			}
			if (lmiE5 != null)
			{
				lmiE5.Optional = Optional;
			}
		}

		public override bool Equals(object obj)
		{
			ExtendedLibManItemAttributes other = obj as ExtendedLibManItemAttributes;
			return other != null && other.HideWhenReferencedAsDependency == HideWhenReferencedAsDependency
				&& other.LinkAllContent == LinkAllContent && other.Optional == Optional
				&& other.PublishSymbolsInContainer == PublishSymbolsInContainer && other.QualifiedOnly == QualifiedOnly
				&& other.SystemLibrary == SystemLibrary;
		}

		/// <summary>
		/// Starts from the type's hash and XORs in one fixed constant per true flag, so equal flag
		/// sets give equal hashes; an all-false snapshot hashes to the type hash alone.
		/// </summary>
		public override int GetHashCode()
		{
			int nResult = this.GetType().GetHashCode();
			if (HideWhenReferencedAsDependency)
				nResult ^= 1204813993;
			if (LinkAllContent)
				nResult ^= -1881721371;
			if (Optional)  
				nResult ^= -1412376807;
			if (PublishSymbolsInContainer)
				nResult ^= -818850166;
			if (QualifiedOnly)
				nResult ^= 552618075;
			if (SystemLibrary)
				nResult ^= 1515808630;
			return nResult;
		}
	}
}
