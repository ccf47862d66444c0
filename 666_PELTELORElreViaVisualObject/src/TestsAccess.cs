using System.Runtime.CompilerServices;

// The visual object's tests reach the declaration model's header text, which the documentation contribution reads.
[assembly: InternalsVisibleTo("VisualObject.Tests")]
