/*
 * Visitor that writes generated ST as plain text to a TextWriter. Each method and function block
 * is framed by comment lines carrying its name and Guids.
 */
using System;
using System.IO;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	#region class DumpGenerator //---------------------------------

	public class DumpGenerator : IStGeneratorVisitor
	{
		#region members

		private TextWriter m_tw;

		#endregion

		#region construction

		public DumpGenerator(TextWriter tw)
		{
			m_tw = tw;
		}

		#endregion

		#region public methods

		public void visit(IStStatement elem)
		{
			m_tw.WriteLine(elem.GenerateST());
		}

		public void visit(MethodHelper mh)
		{
			// Output order is header comment, prototype, declaration, statements, footer comment,
			// then a blank line. The declaration and statements call back into this visitor.
			m_tw.WriteLine("// Implementation of Method {0} with Guid {1}, belonging to POU {2}", mh.Name, mh.Guid.ToString(), mh.ParentGuid.ToString());
			m_tw.WriteLine(mh.Prototype);
			mh.Declaration.Generate(this);
			mh.Statements.Generate(this);
			m_tw.WriteLine("// End Implementation of Method {0}", mh.Name);
			m_tw.WriteLine();
		}

		public void visit(FbHelper fb)
		{
			m_tw.WriteLine("// Implementation Fb {0} with Guid {1}", fb.Name, fb.Guid.ToString());
			m_tw.WriteLine(fb.Prototype);
			fb.Declaration.Generate(this);
			// A function block's body is written as a lone ';'. Its methods follow after its
			// footer, each dumped through visit(MethodHelper).
			m_tw.WriteLine(";");
			m_tw.WriteLine("// End Implementation of Fb {0}", fb.Name);
			m_tw.WriteLine();
			foreach (MethodHelper method in fb.Methods)
			{
				method.Generate(this);
			}
		}

		public void visit(DeclarationHelper dh)
		{
			m_tw.WriteLine(dh.GenerateST());
		}

		#endregion
	}

	#endregion class DumpGenerator //----------------------------
}
