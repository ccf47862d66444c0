/*
 * One contract lists the HTML5 controls used under a given project handle and visualization
 * manager Guid. The other receives verification outcomes for installed elements: a changed or
 * missing hash, and a missing or changed signature hash together with its verification result.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

namespace PELTELOR.ElreVia.VisualObject.NativeElement.Html5ModificationDetection
{
    interface IHtml5ControlsProvider
    {
        IEnumerable<ISingleHtml5ControlInfo> GetUsedHtml5Controls(int projectHandle, Guid visuMgr);
    }

    interface IHtml5ElementVerificationMessageHandler
    {
        void ErrorChangedHash(Html5InstalledElem installedElem, IHtml5ControlHashValue hash);
        void WarnMissingHash(Html5InstalledElem installedElem, IHtml5ControlHashValue hash);
        void MissingSignatureHash(Html5InstalledElem installedElem, VerificationResult result, String hash, IHtml5ControlHashValue elemHash);
        void ChangedSignatureHash(Html5InstalledElem installedElem, VerificationResult result, string hash, IHtml5ControlHashValue elemHash);
    }

}
