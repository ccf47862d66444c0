namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.IECCodeConverter;


}
