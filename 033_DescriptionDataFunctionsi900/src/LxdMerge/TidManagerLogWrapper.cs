/*
 * Forwards log lines, with the text and args unchanged, to the IDescriptionDataFunctionsLog given
 * at construction, adding nothing of its own.
 */
using System;
using DescriptionDataFunctions.i900.Contracts;

namespace DescriptionDataFunctions.i900.LxdMerge
{
    class TidManagerLogWrapper
    {
        private readonly IDescriptionDataFunctionsLog log;

        internal TidManagerLogWrapper(IDescriptionDataFunctionsLog log)
        {
            this.log = log;
        }

        internal void WriteLine(String text, params Object[] args)
        {
            log.WriteLine(text, args);
        }
    }
}
