/*
 * Exception the repository dialog throws when a named repository can't be selected.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManEditor
{
    public class RepositoryLocationsException : ApplicationException
    {
        public RepositoryLocationsException(string stMessage):base(stMessage)
        {}
    }
}
