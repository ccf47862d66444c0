/*
 * Keeps one byte array of IO-Link parameter file data per terminal number, in memory. Set replaces
 * any earlier array, Get returns null for a terminal without one, and Remove ignores missing
 * terminals. TerminalsWithAssociatedFile exposes the dictionary's live key collection, and
 * Initialize does nothing.
 */
using System.Collections.Generic;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Engineering.IoLink.Contracts.Model;

public class IoLinkDataElement : IDataElement
{
    private readonly Dictionary<int, byte[]> iolXmlFiles = new Dictionary<int, byte[]>();

    public void Initialize(IProjectElement projectElement)
    {
    }

    public byte[] GetIoLinkParameterFileData(int terminalNumber)
    {
        if (iolXmlFiles.TryGetValue(terminalNumber, out var parameterFileData))
        {
            return parameterFileData;
        }

        return null;
    }

    public void SetIoLinkParameterFileData(int terminalNumber, byte[] byteArray)
    {
        iolXmlFiles[terminalNumber] = byteArray;
    }

    public void RemoveData(int terminalNumber)
    {
        if (iolXmlFiles.ContainsKey(terminalNumber))
        {
            iolXmlFiles.Remove(terminalNumber);
        }
    }

    public IEnumerable<int> TerminalsWithAssociatedFile => iolXmlFiles.Keys;
}
