/*
 * Connects the editor facade to a view service loaded at run time. ValidatePlcData opens a
 * presenter session, sets its permission, gets the view service and returns a handle holding the
 * result, the session and the service. SavePlcData must get a handle from ValidatePlcData, because
 * it reuses that session and service. It saves only after a successful validation.
 */
using System.Collections.Generic;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Implementations.EditorFacade.View;
namespace Lanrovel.Motion.Implementations.EditorFacade.Data;
public class DataFacade : IDataFacade
{
    public IValidationHandle ValidatePlcData(bool hasUserPermissionToModify, TrackType trackType, IDataStorageHandler[] dataStorageHandler, bool isSegmentBased, double referenceVelocity, double xMinRange, double xMaxRange, string xUnit, double yMinRange, double yMaxRange, string yUnit, DataModel dataModel, PointDistribution pointDistribution, int amountOfPoints, int maxSegments, int maxAllowedTracks, List<string> trackNames, List<int> maxTappets)
    {
        var presenter = SessionLoader.CreateSession();
        if (presenter == null)
        {
            // No presenter could be loaded, so the handle reports failure with no session or
            // service.
            return new ValidationHandle(false, null, null);
        }
        ((IPresenterSession)presenter).UserPermission = hasUserPermissionToModify ? Permission.HasPermission : Permission.HasNoPermission;
        var service = ((IPresenterSession)presenter).GetService<Lanrovel.Motion.Contracts.View.IViewService>();
        if (service == null)
        {
            // The session is kept, but without a service the result is false.
            return new ValidationHandle(false, presenter, null);
        }
        // Enum casts keep the underlying values, so the facade and View enums must match member by
        // member.
        return new ValidationHandle(service.ValidatePLCData((IViewSession)presenter, (Lanrovel.Motion.Contracts.View.TrackType)trackType, dataStorageHandler, isSegmentBased, referenceVelocity, xMinRange, xMaxRange, xUnit, yMinRange, yMaxRange, yUnit, (Lanrovel.Motion.Contracts.View.DataModel)dataModel, (Lanrovel.Motion.Contracts.View.PointDistribution)pointDistribution, amountOfPoints, maxSegments, maxAllowedTracks, trackNames, maxTappets), presenter, service);
    }
    public void SavePlcData(IValidationHandle handle, TrackType trackType, IDataStorageHandler[] dataStorageHandler)
    {
        // A failed validation ends here, which also covers handles without a service.
        if (!handle.ValidationResult)
        {
            return;
        }
        // Only ValidationHandle carries the session and service needed to save; other
        // implementations do nothing.
        if(handle is ValidationHandle convertedValidationHandle)
        {
            convertedValidationHandle.ViewService.SavePLCData(convertedValidationHandle.ViewSession, (Lanrovel.Motion.Contracts.View.TrackType)trackType, dataStorageHandler);
        } 
    }
}
