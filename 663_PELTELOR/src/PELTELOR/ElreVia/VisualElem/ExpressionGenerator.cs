/*
 * Builds a textual access path for a type node. Setting Node walks up the Parent chain, stacking
 * nodes until one whose type name matches GenerateUpToTypeName. Expression then pops the stack
 * outermost first and appends text for each node kind after Prefix. GenerateUpToTypeName must be
 * set before Node, because the walk reads it.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{09042DCE-016A-4E51-AD46-BF1D9859039B}")]
	public class ExpressionGenerator : ITypeNodeExpressionGenerator
	{
		private string GetAccessString(IPointerTypeNode ptn)
		{
			return ptn.Name + "^";
        }

        private string GetAccessString(IStructuredTypeNode stn)
		{
			return stn.Name + ".";
        }

        private string GetAccessString(IArrayTypeNode atn)
		{
			return atn.Name;
        }

        private string GetAccessString(IBasicTypeNode btn)
		{
			return btn.Name;
        }

        private string GetAccessString(IVisualizationNode node)
		{
			return node.Name;
        }

        private string GetAccessString(IDynamicArrayNode dan, bool bWithoutDeref)
		{
			if (bWithoutDeref) return dan.Name;
			else return dan.Name + "^";
		}

		#region declartions

		private System.Collections.Stack m_Stack = new System.Collections.Stack();

		private string m_stPrefix = string.Empty;
		private string _stTypeUpto = string.Empty;

		#endregion

		#region properties

		public string Expression
		{
			get
			{
				// Works on a clone, so Expression can be read repeatedly without emptying the
				// stored stack.
				System.Collections.Stack st = (System.Collections.Stack)m_Stack.Clone();
				string result = m_stPrefix;
				while(st.Count > 0)
				{
					ITypeNode node = (ITypeNode)st.Pop();
					if(node is IPointerTypeNode)
						result += this.GetAccessString((IPointerTypeNode)node);
					else if(node is IArrayTypeNode)
						result += this.GetAccessString((IArrayTypeNode)node);
					else if(node is IStructuredTypeNode)
						result += this.GetAccessString((IStructuredTypeNode)node);
					else if(node is IBasicTypeNode)
						result += this.GetAccessString((IBasicTypeNode)node);
					else if(node is IDynamicArrayNode)
						result += this.GetAccessString((IDynamicArrayNode)node,(st.Count == 0)); 
					else if(node is IVisualizationNode)
						result += this.GetAccessString((IVisualizationNode)node);
					else
						System.Diagnostics.Debug.Assert(false,"Invalid Type");
				}
				return result;
			}
		}

		public ITypeNode Node
		{
			set
			{
				m_Stack.Clear();
				ITypeNode node = value;
				System.Diagnostics.Debug.Assert(node != null);
				do
				{
					m_Stack.Push(node);
					ITypeNode parent = node.Parent;
					node = parent;
				}
				while(node != null && string.Compare(node.Type.Name,_stTypeUpto,StringComparison.OrdinalIgnoreCase) != 0);
			}
		}

		public string Prefix
		{
			get
			{
				return m_stPrefix;
			}

			set
			{
				// A null value is ignored. A missing dot is appended, so "Visu" becomes "Visu.".
				if(value != null && !value.EndsWith("."))
					m_stPrefix = value + ".";
				else if(value != null)
					m_stPrefix = value;
			}
		}

		public string GenerateUpToTypeName
		{
			set
			{
				this._stTypeUpto = value;
			}
			get
			{
				return this._stTypeUpto;
			}
		}
		#endregion
	}
}
