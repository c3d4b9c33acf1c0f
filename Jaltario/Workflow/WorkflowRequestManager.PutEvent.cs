/*
 * Adds to the workflow request manager a call that posts ready-made HTTP content to the gate URL
 * with extra query text, and returns the parsed workflow response.
 */
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.DataStorage.Ufs;
using Jaltario.Exceptions;
using Jaltario.Json;
using Jaltario.Models;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Requests;
using Jaltario.Showcase;
using Jaltario.Stands.Ufs;
using Jaltario.TreTsLib;
using Jaltario.Workflow;
using Jaltario.Workflow.View.Data;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Jaltario.Workflow
{
    public partial class WorkflowRequestManager : UfsRequestManagerBase, IWorkflowRequestManager
    {
        /// <summary>
        /// The caller builds the content and the query text.
        /// </summary>
        public async Task<UfsWorkflowResponse> PutEventAsync(
            HttpContent content,
            string urlOption)
        {
            // urlOption is appended after the question mark exactly as given. For example,
            // pid=1&event=next gives GateUrl?pid=1&event=next.
            var url = $"{GateUrl}?{urlOption}";
            return await AuthPost<UfsWorkflowResponse>(url, content, null);
        }
    }
}
