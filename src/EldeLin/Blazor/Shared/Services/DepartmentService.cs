/*
 * Client for department data with two request paths. List calls and delete go through
 * HttpClientHelper. GetDepartmentss, GetDepartment, add and update use the raw HttpClient and
 * check the response themselves. The two raw reads treat 204 No Content as empty or null and turn
 * any other non-success status into an exception carrying the status and the response body. Add
 * and update call EnsureSuccessStatusCode before reading the body.
 */
using EldeLin.Blazor.Shared;
using System.Net.Http.Json;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using static System.Net.Mime.MediaTypeNames;

namespace EldeLin.Blazor.Shared.Services
{
    public class DepartmentService
    {
        private readonly HttpClientHelper httpClientHelper;
        /// <summary>
        /// Used where the status code is checked here rather than inside the helper.
        /// </summary>
        private readonly HttpClient httpClient;

        public DepartmentService(HttpClientHelper httpClientHelper, HttpClient httpClient)
        {
            this.httpClientHelper = httpClientHelper;
            this.httpClient = httpClient;
        }
        public async Task<IEnumerable<Department>> GetDepartments()
        {
            return await httpClientHelper.Get<IEnumerable<Department>>($"api/Department", true);
        }
        public async Task<IEnumerable<Department>> GetDepartments(byte CompanyId)
        {
            // The company is sent as a query value, e.g. 3 gives api/Department/V2?CompanyId=3.
            return await httpClientHelper.Get<IEnumerable<Department>>($"api/Department/V2?CompanyId={CompanyId}", true);
        }
        public async Task<IEnumerable<Department>> GetBranchDepartments(int BranchId)
        {
            return await httpClientHelper.Get<IEnumerable<Department>>($"api/Department/{BranchId}", true);
        }
        public async Task<IEnumerable<Department>> GetLocationDepartments(int BranchId)
        {
            // The only call in this class that passes false as the helper's second argument. The
            // BranchId value goes into the ByLocationId route.
            return await httpClientHelper.Get<IEnumerable<Department>>($"api/Department/ByLocationId/{BranchId}", false);
        }

        /// <summary>
        /// Reads the same route as GetDepartments() but as DepartmentView, handling the status
        /// here.
        /// </summary>
        public async Task<IEnumerable<DepartmentView>> GetDepartmentss()
        {
            try
            {
                var response = await httpClient.GetAsync($"api/Department");
                if (response.IsSuccessStatusCode)
                {
                    // A 204 reply has no body to parse, so an empty sequence is returned instead.
                    if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
                    {
                        return Enumerable.Empty<DepartmentView>();
                    }
                    return await response.Content.ReadFromJsonAsync<IEnumerable<DepartmentView>>();
                }
                var message = await response.Content.ReadAsStringAsync();
                // Example message: "Http status code: NotFound message: " followed by the body
                // text.
                throw new Exception($"Http status code: {response.StatusCode} message: {message}");
            }
            catch (Exception ex)
            {
                // Re-wrapping keeps only the message, so callers get a plain Exception without the
                // original type or stack trace.
                throw new Exception(ex.Message);
            }
        }

        public async Task<DepartmentView> GetDepartment(int id)
        {
            try
            {
                var response = await httpClient.GetAsync($"{$"api/Department/{id}"}");
                if (response.IsSuccessStatusCode)
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
                    {
                        // 204 yields null for this single-item read. Example: id 7 requests
                        // api/Department/7.
                        return null;
                    }
                    return await response.Content.ReadFromJsonAsync<DepartmentView>();
                }
                var message = await response.Content.ReadAsStringAsync();
                throw new Exception($"Http status code: {response.StatusCode} message: {message}");
            }
            catch (Exception ex)
            {
                // Rethrows unchanged, unlike GetDepartmentss, which wraps the error.
                throw;
            }
        }

        /// <summary>
        /// A non-success status throws before the body is read as a DepartmentView.
        /// </summary>
        public async Task<DepartmentView> AddDepartment(DepartmentView departments)
        {
            // The leading slash makes the path resolve from the root of the client's base address.
            var result = await httpClient.PostAsJsonAsync("/api/Department", departments);
            result.EnsureSuccessStatusCode();
            return await result.Content.ReadFromJsonAsync<DepartmentView>();
        }

        public async Task<DepartmentView> UpdateDepartment(DepartmentView departments)
        {
            // The Id goes into both the path and the body, e.g. Id 5 gives /api/Department/5.
            var result = await httpClient.PutAsJsonAsync("/api/Department/" + departments.Id.ToString(), departments);
            result.EnsureSuccessStatusCode();
            return await result.Content.ReadFromJsonAsync<DepartmentView>();
        }

        public async Task<bool> DeleteDepartment(int id)
        {
            // Returns whatever bool the helper reads from the delete reply.
            return await httpClientHelper.Delete<bool>($"/api/Department/{id}", true);
        }
    }
}
