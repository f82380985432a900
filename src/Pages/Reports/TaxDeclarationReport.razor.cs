/*
 * Drives a page for creating or editing a tax declaration and keeps an editable Header beside a
 * TempHeader snapshot used to undo edits. On first load it gets the active company, the screen's
 * dictionary and the user's admin flag. On a new page it blocks creation while the last
 * declaration has status 1 or 2; otherwise it seeds the date range and any prior payment from that
 * declaration. OnParametersSetAsync then loads the declaration named by the route Id. Save,
 * UpdateStatus and GenerateDetails call TaxDeclarationService and retake the snapshot after each
 * server change.
 */
using Blazored.SessionStorage;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Stimulsoft.Data.Extensions;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.Helpers;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Components.GridComponents;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.General;
using GaldaTra.Common.ViewModels.Reports;

namespace GaldaTra.Common.Pages.Reports
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/TaxDeclarationReport/New")]
    [Route("/BO/TaxDeclarationReport/{Id:int}")]
    public partial class TaxDeclarationReport
    {
        [Inject]
        public LanguageHelper _languageHelper { get; set; } = default!;
        [Inject]
        public DictionaryService dictionaryService { get; set; } = default!;
        [Inject]
        public NavigationManager navigationManager { get; set; } = default!;
        [Inject]
        public TaxDeclarationService TaxDeclarationService { get; set; } = default!;
        [Inject]
        public SharedAuthService sharedAuthService { get; set; } = default!;
        [Inject]
        public UserService userService { get; set; } = default!;
        [Inject]
        public IToastService toastService { get; set; } = default!;
        /// <summary>
        /// Falls back to the key itself when the dictionary has no entry, so an untranslated key is
        /// shown as is.
        /// </summary>
        public string Translate(string key) => PDictionary.GetValueOrDefault(key, key);
        [Parameter]
        public int Id { get; set; } = 0;
        /// <summary>
        /// Starts as null, which never equals an int, so the first parameter pass always loads;
        /// Save sets it to the new Id so navigating to the created record skips a reload.
        /// </summary>
        public int? PrevId { get; set; } = null;

        /// <summary>
        /// The New route has no Id segment, so Id stays 0 there.
        /// </summary>
        public bool IsEditPage => Id != 0;
        public Dictionary<string, string> PDictionary { get; set; } = new();
        /// <summary>
        /// Only OnInitializedAsync enables export, and only when the page opens on an existing
        /// declaration.
        /// </summary>
        public bool DisableExportBtn { get; set; } = true;
        public bool IsEditing { get; set; } = false;

        public Dictionary<string, string> LangDictionary { get; set; } = [];

        public TaxDeclarationHeaderDto Header { get; set; } = new();
        public TaxDeclarationHeaderDto TempHeader { get; set; } = new();

        /// <summary>
        /// Becomes true once OnParametersSetAsync has set up Header for the current Id.
        /// </summary>
        public bool Render { get; set; } = false;

        public CompaniesViewModel company { get; set; } = new();

        public int ScreenId => 313;
        public string ScreenCode => "TXD";

        /// <summary>
        /// Sales details add their tax and all others subtract it: a sale taxed 100 and a purchase
        /// taxed 30 give 70.
        /// </summary>
        public double TotalTax => Header.Details.Sum(td => td.IsSales ? td.CalculatedTaxAmount : -td.CalculatedTaxAmount);
        /// <summary>
        /// With TotalTax 70, PrevTaxPaid 10 and PrevPeriodAdjustment -5, NetTax is 75.
        /// </summary>
        public double NetTax => TotalTax + Header.PrevTaxPaid + Header.PrevPeriodAdjustment;

        public TaxGrid PurchaseTaxesGrid { get; set; }
        public TaxGrid SaleTaxesGrid { get; set; }


        public bool IsAdmin { get; set; } = false;

        protected override async Task OnInitializedAsync()
        {
           
            company = await sharedAuthService.GetActiveUserCompany();
            // Both properties point to the same dictionary instance.
            LangDictionary = PDictionary = await dictionaryService.GetScreenDictionaryAsync(ScreenId);

            var user =  await userService.GetUserDetails();
            IsAdmin = user.IsAdmin;
            
            if (Id == 0){
                var lastDeclaration = await TaxDeclarationService.GetLastTaxDeclaration();
                
                // Status 1 or 2 counts as unresolved, and a new header is itself created with
                // status 1.
                if (lastDeclaration != null && new int[]{1,2}.Contains(lastDeclaration.StatusId)){
                    toastService.ShowInfo(dictionaryService.GetDictionaryValue($"Cannot Create a new Tax Declaration Report because the Last Entry {lastDeclaration.Code} was not resolved. please update its status to Paid/unpaid or deleted if you want to recreate it", 313));
                    navigationManager.NavigateTo("/BO/TaxDeclarationReport");
                    return;
                }
                
                // The period runs from the day after the last ToDate to one month later: a last
                // ToDate of 31 Mar gives 1 Apr to 1 May. Without a previous declaration it spans
                // the current quarter.
                Header = new TaxDeclarationHeaderDto
                {
                    DocumentDate = DateTime.Now,
                    FromDate = lastDeclaration == null ? DateTime.Now.FirstDayOfQuarter() : lastDeclaration.ToDate.AddDays(1),
                    ToDate = lastDeclaration == null ? DateTime.Now.LastDayOfQuarter() : lastDeclaration.ToDate.AddDays(1).AddMonths(1),
                    StatusId = 1
                };

                // Only a previous declaration with status 9 carries its NetTax forward as
                // PrevTaxPaid.
                if (lastDeclaration != null && lastDeclaration.StatusId == 9)
                    Header.PrevTaxPaid = lastDeclaration.NetTax;

                Clone();
            }
            else
                DisableExportBtn = false;

        }

        protected override async Task OnParametersSetAsync()
        {
            // Repeated parameter passes for the same Id keep the in-memory Header, including
            // unsaved edits.
            if (PrevId == Id)
                return;

            if (IsEditPage)
            {
                Header = await TaxDeclarationService.GetTaxDeclaration(Id);
                Clone();
            }
            else
                IsEditing = true;

            Render = true;
        }

        public void Clone()
        {
            TempHeader = Header.Clone();
        }

        public void Discard()
        {
            // Cloning again keeps the snapshot separate from the restored Header, so a second
            // Discard still works.
            Header = TempHeader.Clone();
            IsEditing = false;
        }

        public async Task Save()
        {
            try{
                // NetTax is computed on the page, so it is stored on Header before sending.
                Header.NetTax = NetTax;
                if (IsEditPage)
                {
                    await TaxDeclarationService.UpdateTaxDeclaration(Header);
                    IsEditing = false;
                }
                else
                {
                    var header = await TaxDeclarationService.CreateTaxDeclaration(Header);

                    // The server result supplies the Id and Code; copying them onto the existing
                    // Header keeps the edited details in memory.
                    PrevId = header.Id;
                    Header.Id = PrevId.Value;
                    Header.Code = header.Code;

                    IsEditing = false;
                    Clone();

                    // PrevId already equals the new Id here, so the parameter pass after this
                    // navigation does not refetch.
                    navigationManager.NavigateTo($"/BO/TaxDeclarationReport/{Header.Id}");
                }
            }
            catch(Exception ){
            }
        }


        public async Task UpdateStatus(byte StatusId){
            try{
                // The server's returned header replaces the local one, and the snapshot is retaken
                // so Discard restores the new status.
                Header = await TaxDeclarationService.UpdateTaxDeclarationStatus(Header.Id, StatusId);
                Clone();
            }
            catch(Exception ){
            }
        }


        public void FromDateChangedHandler(DateTime date) => Header.FromDate = date;
        public void ToDateChangedHandler(DateTime date) => Header.ToDate = date;

        public async Task GenerateDetails()
        {
            try{
                // Header.Id is 0 for an unsaved declaration; the returned list replaces all
                // details, and both grids are refreshed so they show it.
                var details = await TaxDeclarationService.GenerateTaxDeclarationDetails(Header.FromDate, Header.ToDate, Header.Id);
                Header.Details = details;

                await SaleTaxesGrid.Refresh();
                await PurchaseTaxesGrid.Refresh();
            }
            catch(Exception ){
            }
        }
    }
}
