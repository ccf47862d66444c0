/*
 * Holds bookkeeping for grouping recipe variables of user-defined types. UserdefTypeToOptimize
 * collects the recipe variables that share one member and type. UserdefTypeOptimization describes
 * a run of such entries for one variable, optionally with nested optimizations whose total count
 * can replace its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.RecipeManObject
{
	public class UserdefTypeToOptimize
	{
		private readonly List<IRecipeVariable> vars = new List<IRecipeVariable>();
		public string Member { get; set; }
		public string Type { get; set; }
		public string VarName { get; set; }
		public string CopyVarName { get; set; }
		public string VarNameStrings { get; set; }
		public UserdefTypeToOptimize(string member, string type, IRecipeVariable var)
		{
			this.Member = member;
			this.Type = type;
			this.vars.Add(var);
		}
		public void AddRecipeVariable(IRecipeVariable var)
		{
			this.vars.Add(var);
		}
		/// <summary>
		/// Returns true as soon as any collected variable has non-null Boundaries.
		/// </summary>
		public bool ContainsBoundaries()
		{
			foreach (IRecipeVariable current in this.vars)
			{
				if (current.Boundaries != null)
				{
					return true;
				}
			}
			return false;
		}
		public IEnumerable<IRecipeVariable> RecipeVariables
		{
			get
			{
				return this.vars;
			}
		}
	}
	public class UserdefTypeOptimization
	{
		public int VarPosition { get; set; }
		public int NextVarPosition { get; set; }
		public string VarName { get; set; }
		public List<UserdefTypeToOptimize> Userdef { get; set; }
		public string VarNamePrefix { get; set; }
		/// <summary>
		/// Items may be UserdefTypeOptimization or List&lt;string&gt;; UserdefInnerCount ignores
		/// anything else.
		/// </summary>
		public List<object> InnerOptimizations { get; set; }
		public int StartIndex { get; set; }
		public int EndIndex { get; set; }
		public int PosStart { get; set; }
		public int PosEnd { get; set; }
		public bool DeeperCheckPossible { get; set; }
		public bool UseInner { get; set; }
		public int InnerCount { get; set; }
		public UserdefTypeOptimization(int iVarPosition, int iNextVarPosition, string sVarName, List<UserdefTypeToOptimize> userdef, int iStartIndex, int iEndIndex)
		{
			this.VarPosition = iVarPosition;
			this.NextVarPosition = iNextVarPosition;
			this.VarName = sVarName;
			this.Userdef = userdef;
			this.StartIndex = iStartIndex;
			this.EndIndex = iEndIndex;
		}
		/// <summary>
		/// Sums nested counts recursively, counting each List&lt;string&gt; item by its Count. If
		/// the sum is smaller than Userdef.Count, it sets UseInner and InnerCount and returns the
		/// sum. For example, 5 entries with inner items of 2 strings and a nested count of 1 give
		/// 3, so UseInner becomes true. Otherwise it returns Userdef.Count and leaves both flags at
		/// their earlier values.
		/// </summary>
		public int UserdefInnerCount()
		{
			int num = 0;
			if (this.InnerOptimizations != null)
			{
				foreach (object current in this.InnerOptimizations)
				{
					UserdefTypeOptimization userdefTypeOptimization = current as UserdefTypeOptimization;
					if (userdefTypeOptimization != null)
					{
						num += userdefTypeOptimization.UserdefInnerCount();
					}
					else
					{
						List<string> list = current as List<string>;
						if (list != null)
						{
							num += list.Count;
						}
					}
				}
				if (this.Userdef.Count > num)
				{
					this.UseInner = true;
					this.InnerCount = num;
					return num;
				}
			}
			return this.Userdef.Count;
		}
		public string ConGenKey
		{
			get
			{
				// With VarName "v", StartIndex 2, PosStart 0 and PosEnd 4, the key is "v2]0_4".
				return this.VarName + this.StartIndex.ToString() + "]" + this.PosStart.ToString() + "_" + this.PosEnd.ToString();
			}
		}
	}
}
