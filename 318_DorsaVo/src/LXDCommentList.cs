/*
 * Container element for Comment symbols. During reading, CreateChild turns each "Comment" tag into
 * an LXDComment and passes any other name to the base class. Comments returns the LXDComment
 * children as a new list in document order.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
	/// <summary>
	/// List of Comments
	/// </summary>
	public class LXDCommentList : LXDElement
	{
		public const string LXD_COMMENTLIST = "CommentList";

		/// <summary>
		/// Only LXDComment is accepted, matched by exact type.
		/// </summary>
		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if(typeOfChild == typeof(LXDComment))
			{
				return true;
			}
			return false;
		}

		public LXDCommentList(LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName = LXD_COMMENTLIST;
		}

		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement child;
			if (childElementName == LXDComment.LXD_COMMENT)
			{
				child = new LXDComment(this);
			}
			else
			{
				child = base.CreateChild(childElementName);
			}
			return child;
		}

		public ICollection<LXDComment> Comments
		{
			get
			{
				List<LXDComment> comments = new List<LXDComment>();
				foreach(LXDElement child in _childList)
				{
					LXDComment comment = child as LXDComment;
					if(comment != null)
					{
						comments.Add(comment);
					}
				}
				return comments;
			}
		}
	}
}
