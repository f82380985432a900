/*
 * Client for the report column designer endpoints. It lists reports, the templates and fields of a
 * report, and the hidden fields of a template. It also creates and deletes templates and hidden
 * fields. Every call goes through the injected HttpClientHelper. The list reads wrap the call in a
 * try/catch that rethrows with a bare throw, so exceptions reach the caller with their stack trace
 * intact. Setting the default template and changing orientation are issued through Get and return
 * a list of templates.
 */
using Blazored.LocalStorage;
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Services.General
{
    public class ReportDesignerService
    {
        private readonly HttpClientHelper httpClientHelper;

        public ReportDesignerService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }

        public async Task<List<ReportsView>> GetReports()
        {
            try
            {
                List<ReportsView> ReportsView = await httpClientHelper.Get<List<ReportsView>>($"api/ReportColumnDesigner/ReportsList", true);
                return ReportsView;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<List<ReportTemplatePrintView>> GetReportTemplates(int ReportId, byte? StatusId)
        {
            try
            {
                // A null StatusId concatenates as an empty string. For example, ReportId 5 with no
                // status gives "ReportId=5&StatusId=" with no value after the last equals sign.
                List<ReportTemplatePrintView> Templates = await httpClientHelper.Get<List<ReportTemplatePrintView>>($"api/ReportColumnDesigner/ReportTemplatesList?ReportId=" + ReportId + "&StatusId=" + StatusId, true);
                return Templates;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<List<ReportFieldView>> GetReportFields(int ReportId)
        {
            try
            {
                List<ReportFieldView> Fields = await httpClientHelper.Get<List<ReportFieldView>>($"api/ReportColumnDesigner/ReportFieldsList?ReportId=" + ReportId, true);
                return Fields;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<List<ReportTemplateHiddenFieldView>> GetReportHiddenFields(int ReportTemplateId)
        {
            try
            {
                List<ReportTemplateHiddenFieldView> Fields = await httpClientHelper.Get<List<ReportTemplateHiddenFieldView>>($"api/ReportColumnDesigner/ReportTemplateHiddenFieldsList?ReportTemplateId=" + ReportTemplateId, true);
                return Fields;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<ReportTemplateHiddenFieldView> AddHiddenField(ReportTemplateHiddenFieldView HiddenField)
        {
            return await httpClientHelper.Add<ReportTemplateHiddenFieldView, ReportTemplateHiddenFieldView>("api/ReportColumnDesigner/ReportTemplateHiddenFieldsCreate", HiddenField, true);
        }

        public async Task<ReportTemplateHiddenFieldView> RemoveHiddenField(int ReportTemplateHiddenFieldId)
        {
            // The hidden-field id travels in the query string rather than as a path segment.
            return await httpClientHelper.Delete<ReportTemplateHiddenFieldView>($"api/ReportColumnDesigner/ReportTemplateHiddenFieldsDelete?ReportTemplateHiddenFieldId=" + ReportTemplateHiddenFieldId, true);
        }

        public async Task<ReportTemplatePrintView> AddTemplate(ReportTemplatePrintView ReportTemplate)
        {
            return await httpClientHelper.Add<ReportTemplatePrintView, ReportTemplatePrintView>("api/ReportColumnDesigner/ReportTemplateCreate", ReportTemplate, true);

        }

        public async Task<ReportTemplatePrintView> DeleteTemplate(int ReportTemplateId)
        {
            // The query parameter is named ReportTemplatePrintId, but it carries the
            // ReportTemplateId argument unchanged.
            return await httpClientHelper.Delete<ReportTemplatePrintView>($"api/ReportColumnDesigner/ReportTemplateDelete?ReportTemplatePrintId=" + ReportTemplateId, true);
        }

        public async Task<List<ReportTemplatePrintView>> SetTemplateDefualt(int ReportTemplateId, int ReportId)
        {
            // Both ids go in the query. For example, template 7 of report 3 gives
            // "ReportTemplateId=7&ReportId=3".
            return await httpClientHelper.Get<List<ReportTemplatePrintView>>($"api/ReportColumnDesigner/ReportTemplateSetDefault?ReportTemplateId=" + ReportTemplateId + "&ReportId=" + ReportId,true);
        }

        public async Task<List<ReportTemplatePrintView>> ChangeReportTemplateOrentation(int TemplateId, bool IsLandscape)
        {
            // The query carries the negation of IsLandscape. Passing true sends
            // "IsLandscape=False", and passing false sends "IsLandscape=True".
            return await httpClientHelper.Get<List<ReportTemplatePrintView>>($"api/ReportColumnDesigner/ReportTemplateChangeOrentation?TemplateId=" + TemplateId + "&IsLandscape=" + !IsLandscape, true);
        }
    }
}
