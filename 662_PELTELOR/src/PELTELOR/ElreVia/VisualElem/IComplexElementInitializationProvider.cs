// The complex element initialization contracts: in no part; written from their implementers (666's alarm table, XY chart
// and trace initializations) and their caller (666's CodeGeneration/ComplexElementInitialization.cs).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Generates the initialization function block of a complex element (one that needs global configuration variables).
	/// </summary>
	public interface IComplexElementInitializationProvider
	{
		void Initialize(IMetaObject moVisu, IVisualElem elem, object initData, string stFbName, bool bImplicit);

		string GenerateInitFbDeclaration();

		string GenerateInitFbInitializeDeclaration(string stMethodName, bool bImplicit);

		string GenerateInitFbInitializeImplementation(string stMethodName, bool bImplicit);
	}

	public interface IComplexElementInitializationProvider2 : IComplexElementInitializationProvider
	{
		void SetSourcePosition(long lPosition);
	}

	public interface IComplexElementInitializationProvider3 : IComplexElementInitializationProvider2
	{
		void SetLmBuilder(ILanguageModelBuilder3 lmBuilder);

		bool HasInputActionWithUnitConversionVariable { get; }
	}
}
