/*
 * Exposes the mapping editor's mapping operations over HTTP. Each action gets a back-end queries
 * object from the current request through Helper, calls one method on its MappingQueries, and
 * wraps the result in an HTTP response. GET actions read node ids from route segments and answer
 * 200 OK. POST actions bind a JSON body, answer 400 when it is null, and otherwise answer 201
 * Created with the string the back end returns. Any exception in an action becomes a 500 carrying
 * only the exception message. The controller keeps no fields, so each request resolves its own
 * back-end instance.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;

namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd.Controller
{
    /// <summary>
    /// Cross-origin browser calls are allowed only from the localhost:3000 origin, with any header
    /// and HTTP method. Requests from pages on other origins are refused by the browser, not by
    /// this code.
    /// </summary>
    [EnableCors(origins: "http://localhost:3000", headers: "*", methods: "*")]
    [Route("api/Mapping")]
    public class MappingController : ApiController
    {

        [HttpGet]
        [Route("api/Mapping/GetEligibleInformationModelNodesForMapping/{nodeId}")]
        public HttpResponseMessage GetEligibleInformationModelNodesForMapping(string nodeId)
        {
            try
            {
                // The lookup sits inside the try, so a failure to resolve the back end also
                // returns a 500 instead of an unhandled error.
                var backEndQueriesInstance = Helper.GetBackEndQueriesInstance(Request);
                EligibleMappingNode[] result = backEndQueriesInstance.MappingQueries.GetEligibleInformationModelNodesForMapping(nodeId);
                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception e)
            {
                // Only e.Message goes to the client; the exception type and stack trace are not
                // sent.
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }

        [HttpGet]
        [Route("api/Mapping/GetAutoCompleteMappingSuggestions/{nodeId}")]
        public HttpResponseMessage GetAutoCompleteMappingSuggestions(string nodeId)
        {
            try
            {
                var backEndQueriesInstance = Helper.GetBackEndQueriesInstance(Request);
                AutoCompleteMappingInfo[] result = backEndQueriesInstance.MappingQueries.GetAutoCompleteMappingSuggestions(nodeId);
                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }


        [HttpPost]
        [Route("api/Mapping/PerformMappingOperation/")]
        public HttpResponseMessage PerformMappingOperation([FromBody] MappingOperationNodes mappingOperationNodes)
        {
            try
            {
                // Web API leaves the parameter null when the body is empty or cannot be bound to
                // MappingOperationNodes, so such requests get 400 without reaching the back end.
                if (mappingOperationNodes == null)
                {
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, "Invalid payload");
                }
                var backEndQueriesInstance = Helper.GetBackEndQueriesInstance(Request);
                string result = backEndQueriesInstance.MappingQueries.PerformMappingOperation(mappingOperationNodes);
                // 201 is returned with the back-end string as the body and no Location header.
                return Request.CreateResponse(HttpStatusCode.Created, result);
            }
            catch (System.Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }


        [HttpPost]
        [Route("api/Mapping/PerformDeleteMappingOperation/")]
        public HttpResponseMessage PerformDeleteMappingOperation([FromBody] DeleteMappingOperationPayload payload)
        {
            try
            {
                // A body that lacks InformationModelNodeId still binds to a non-null payload, so
                // it passes this check and the back end receives a null id.
                if (payload == null)
                {
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, "Invalid payload");
                }
                var backEndQueriesInstance = Helper.GetBackEndQueriesInstance(Request);
                string result = backEndQueriesInstance.MappingQueries.PerformDeleteMappingOperation(payload.InformationModelNodeId);
                return Request.CreateResponse(HttpStatusCode.Created, result);
            }
            catch (System.Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }

        [HttpGet]
        [Route("api/Mapping/GetNotMappableInformation/{selectedNodeId}/{toBeMappedWithNodeId}")]
        public HttpResponseMessage GetNotMappableInformation(string selectedNodeId, string toBeMappedWithNodeId)
        {
            try
            {
                var backEndQueriesInstance = Helper.GetBackEndQueriesInstance(Request);
                NotMappableInformation result = backEndQueriesInstance.MappingQueries.GetNotMappableInformation(selectedNodeId,toBeMappedWithNodeId);
                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }

        [HttpGet]
        [Route("api/Mapping/CanCreateNodesAndMapAutomatically/{informationModelNodeId}/{datasourceNodeId}")]
        public HttpResponseMessage CanCreateNodesAndMapAutomatically(string informationModelNodeId, string datasourceNodeId)
        {
            try
            {
                var backEndQueriesInstance = Helper.GetBackEndQueriesInstance(Request);
                // The boolean is sent as a bare JSON true or false. It takes the same two ids as
                // the POST action CreateNodesAndMapAutomatically.
                bool result = backEndQueriesInstance.MappingQueries.CanCreateNodesAndMapAutomatically(informationModelNodeId, datasourceNodeId);
                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }

        [HttpPost]
        [Route("api/Mapping/CreateNodesAndMapAutomatically/")]
        public HttpResponseMessage CreateNodesAndMapAutomatically([FromBody] CreateNodesAndMapPayload payload)
        {
            try
            {
                if (payload == null)
                {
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, "Invalid payload");
                }
                var backEndQueriesInstance = Helper.GetBackEndQueriesInstance(Request);
                string result = backEndQueriesInstance.MappingQueries.CreateNodesAndMapAutomatically(payload.InformationModelNodeId,payload.DatasourceNodeId);
                // The information model node id is passed first and the data source node id
                // second, matching the back-end method's parameter order.
                return Request.CreateResponse(HttpStatusCode.Created, result);
            }
            catch (System.Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }
    }

    /// <summary>
    /// Request body for PerformDeleteMappingOperation; JSON property names bind to this property by
    /// name.
    /// </summary>
    public class DeleteMappingOperationPayload
    {
        public string InformationModelNodeId { get; set; }
    }

    /// <summary>
    /// Request body for CreateNodesAndMapAutomatically. A missing property binds as null and is
    /// passed on unchecked.
    /// </summary>
    public class CreateNodesAndMapPayload
    {
        public string InformationModelNodeId { get; set; }
        public string DatasourceNodeId { get; set; }
    }
}
