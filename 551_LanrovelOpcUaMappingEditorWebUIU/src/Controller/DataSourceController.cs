/*
 * Serves the mapping editor's data-source views over HTTP GET: the selected source's root node,
 * one node, a node's properties, and the list of available sources. Each action resolves an
 * IBackEndQueries per request via Helper.GetBackEndQueriesInstance(Request) and reads through its
 * DataSourceContainer. Success returns 200 with the result serialized; any exception becomes a 500
 * carrying only the exception message.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;

namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd.Controller
{
    public class SelectedDataSource
    {
        public string selectedDataSource;
    }

    /// <summary>
    /// Cross-origin calls are allowed with any header and method, but only from this one origin.
    /// </summary>
    [EnableCors(origins: "http://localhost:3000", headers: "*", methods: "*")]
    [Route("api/DataSource")]
    public class DataSourceController : ApiController
    {
        [Route("api/DataSource")]
        public System.Net.Http.HttpResponseMessage Get()
        {
            try
            {
                IBackEndQueries invoke = Helper.GetBackEndQueriesInstance(Request);
                // The single root node is wrapped in a one-element array, so the response body is
                // an array of length one rather than a bare object.
                DataSourceNodeInfo[] dataSourceTree = new DataSourceNodeInfo[] { invoke.DataSourceContainer.GetSelectedDataSourceQueries().GetDataSourceRootNode() };
                return Request.CreateResponse(HttpStatusCode.OK, dataSourceTree);
            }
            catch (Exception ex)
            {
                // Every failure maps to 500, whatever its cause, and the client receives just
                // ex.Message, not the stack trace.
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [Route("api/DataSource/Properties/{nodeId}")]
        public System.Net.Http.HttpResponseMessage GetDataSourceNodeProperties(string nodeId)
        {
            try
            {
                IBackEndQueries invoke = Helper.GetBackEndQueriesInstance(Request);
                // nodeId is the raw route segment. It is passed to the currently selected source's
                // queries, and the result is an array of properties for that node.
                DataSourceNodeProperties[] dataSourceNodeInfo = invoke.DataSourceContainer.GetSelectedDataSourceQueries().GetDataSourceNodeProperties(nodeId);
                return Request.CreateResponse(HttpStatusCode.OK, dataSourceNodeInfo);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [Route("api/DataSource/{nodeId}")]
        public System.Net.Http.HttpResponseMessage Get(string nodeId)
        {
            try
            {
                try
                {
                    // Attempt to execute the request
                    IBackEndQueries gateway = Helper.GetBackEndQueriesInstance(Request);
                    // Looks up one node of the selected source by the route's nodeId.
                    DataSourceNodeInfo dataSourceNodeInfo = gateway.DataSourceContainer.GetSelectedDataSourceQueries().GetDataSourceSpecificNode(nodeId);
                    return Request.CreateResponse(HttpStatusCode.OK, dataSourceNodeInfo);
                }
                catch (Exception ex)
                {
                    // Handle the exception and return a meaningful error response
                    return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
                }
            }
            catch (Exception ex)
            {

                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }


        /// <summary>
        /// This literal segment and the {nodeId} template each match one segment. Attribute routing
        /// ranks literal segments first, so this path reaches this action and is not read as a node
        /// id.
        /// </summary>
        [HttpGet]
        [Route("api/DataSource/GetDataSourceList/")]
        public System.Net.Http.HttpResponseMessage GetDataSourceList()
        {
            try
            {
                IBackEndQueries invoke = Helper.GetBackEndQueriesInstance(Request);
                // Unlike the other actions, this reads from the container itself rather than the
                // selected source's queries.
                DataSourceListData[] listOfDataSource = invoke.DataSourceContainer.GetDataSourceList();
                return Request.CreateResponse(HttpStatusCode.OK, listOfDataSource);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
    }
}
