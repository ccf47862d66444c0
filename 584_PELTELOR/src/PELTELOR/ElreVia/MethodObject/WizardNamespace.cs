// The method wizard's namespace, named in using lines of the method objects; its classes stand in PELTELOR.ElreVia.MethodObject.
namespace PELTELOR.ElreVia.MethodObject.Wizard { }
