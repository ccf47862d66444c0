// The tests write an HTML5 control back through its serializer, which is internal to the repository.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("VisualElemRepository.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("VisualElem.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("VisualObject.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("VisualObjectEditing.Tests")]
