/*
 * Defines one delegate type that takes a text and any number of extra arguments, and returns
 * nothing.
 */
using DescriptionDataFunctions.i900.Contracts;

namespace DescriptionDataFunctions.i900
{
    public delegate void TidManagerLogWriteLine(string text, params object[] args);
}
