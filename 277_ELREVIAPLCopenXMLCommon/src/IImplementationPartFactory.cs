#pragma warning disable 419

namespace ELREVIA.PLCopenXMLCommon
{
  /// <summary>
  /// This interface allows factory class implementations to create language implementation parts for any graphical object
  /// type defined in the PLCopenXML/CML common object model. Only graphical elements are relevant for this interface.
  /// Any instance of such a factory class can be inserted into the GraphicalObjectBase.AddToImplementation method while
  /// exporting PLCopenXML/CML code.
  /// </summary>
  /// <typeparam name="T">Class of the language implementation part type</typeparam>
  public interface IImplementationPartFactory<T>
  {
    /// <summary>
    /// Method is invoked when a Comment object is to be exported
    /// </summary>
    /// <param name="comment">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Comment comment);

    /// <summary>
    /// Method is invoked when an Error object is to be exported
    /// </summary>
    /// <param name="error">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Error error);

    /// <summary>
    /// Method is invoked when a Connector object is to be exported
    /// </summary>
    /// <param name="connector">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Connector connector);

    /// <summary>
    /// Method is invoked when a Continuation object is to be exported
    /// </summary>
    /// <param name="continuation">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Continuation continuation);

    /// <summary>
    /// Method is invoked when an ActionBlock object is to be exported
    /// </summary>
    /// <param name="actionBlock">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(ActionBlock actionBlock);

    /// <summary>
    /// Method is invoked when a VendorElement object is to be exported
    /// </summary>
    /// <param name="vendorElement">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(VendorElement vendorElement);

    /// <summary>
    /// Method is invoked when a Block object is to be exported
    /// </summary>
    /// <param name="block">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Block block);

    /// <summary>
    /// Method is invoked when an InVariable object is to be exported
    /// </summary>
    /// <param name="inVariable">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(InVariable inVariable);

    /// <summary>
    /// Method is invoked when an OutVariable object is to be exported
    /// </summary>
    /// <param name="outVariable">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(OutVariable outVariable);

    /// <summary>
    /// Method is invoked when an InOutVariable object is to be exported
    /// </summary>
    /// <param name="inOutVariable">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(InOutVariable inOutVariable);

    /// <summary>
    /// Method is invoked when a Label object is to be exported
    /// </summary>
    /// <param name="label">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Label label);

    /// <summary>
    /// Method is invoked when a Jump object is to be exported
    /// </summary>
    /// <param name="jump">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Jump jump);

    /// <summary>
    /// Method is invoked when a Return object is to be exported
    /// </summary>
    /// <param name="ret">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Return ret);

    /// <summary>
    /// Method is invoked when a Coil object is to be exported
    /// </summary>
    /// <param name="coil">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Coil coil);

    /// <summary>
    /// Method is invoked when a Contact object is to be exported
    /// </summary>
    /// <param name="contact">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Contact contact);

    /// <summary>
    /// Method is invoked when a LeftPowerRail object is to be exported
    /// </summary>
    /// <param name="leftPowerRail">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(LeftPowerRail leftPowerRail);

    /// <summary>
    /// Method is invoked when a RightPowerRail object is to be exported
    /// </summary>
    /// <param name="rightPowerRail">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(RightPowerRail rightPowerRail);

    /// <summary>
    /// Method is invoked when a Step object is to be exported
    /// </summary>
    /// <param name="step">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Step step);

    /// <summary>
    /// Method is invoked when a JumpStep object is to be exported
    /// </summary>
    /// <param name="jumpStep">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(JumpStep jumpStep);

    /// <summary>
    /// Method is invoked when a Transition object is to be exported
    /// </summary>
    /// <param name="transition">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Transition transition);

    /// <summary>
    /// Method is invoked when a Divergence object is to be exported
    /// </summary>
    /// <param name="divergence">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Divergence divergence);

    /// <summary>
    /// Method is invoked when a Convergence object is to be exported
    /// </summary>
    /// <param name="convergence">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Convergence convergence);

    /// <summary>
    /// Method is invoked when an Action object is to be exported
    /// </summary>
    /// <param name="action">The object to be exported</param>
    /// <returns>The language specific implementation item in T representing the graphical object</returns>
    T CreateImplementationPart(Action action);
  }
}
