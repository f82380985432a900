/*
 * Client-side service that talks to the POS API through one named HttpClient and to browser local
 * storage through JS interop. SaveUserData and EditUserData stamp each reconciliation line with
 * the shift, an entry time, employee details and a ratio of actual to book value, then POST or PUT
 * the list. The read methods fetch company currency info, reconciliation lines, transaction
 * totals, archive data and company currency, and mostly return an empty object instead of throwing
 * when a response is unsuccessful. The remaining methods send shift lifecycle PUTs whose responses
 * are not read.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting;
using Microsoft.JSInterop;
using SoldaRa.Shared.Data;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.Sales;

namespace GaldaTra.Common.Services.POSServices
{
    /// <summary>
    /// Each JS interop call here needs a live browser connection, so these methods can only run
    /// where local storage is reachable.
    /// </summary>
    public class ConcilReportService
    {
        public HttpClient HttpClient { get; set; }
        public IJSRuntime Js { get; set; }
        public IWebHostEnvironment WebHostEnvironment { get; set; }
        /// <summary>
        /// Creates the named client from the factory; its base address and handlers come from the
        /// configuration registered under that name.
        /// </summary>
        public ConcilReportService(IHttpClientFactory httpClientFactory, IJSRuntime js, IWebHostEnvironment webHostEnvironment)
        {
            HttpClient = httpClientFactory.CreateClient("RaltazaPOSAPI");
            Js = js;
            this.WebHostEnvironment = webHostEnvironment;
        }
        /// <summary>
        /// Stamps every line, posts the list, and returns the deserialized header. An unsuccessful
        /// status or an empty body gives a new empty ReportHeader. Exceptions are written to the
        /// console and the same empty header is returned, so callers never see a throw.
        /// </summary>
        public async Task<ReportHeader> SaveUserData(List<UserReconciliation> data, int ShiftId, int TimeZoneFlag = 0)
        {
            ReportHeader Result = new ReportHeader();
            try
            {
                string TimeZoneId = string.Empty;
                ReportSetting Settings = new ReportSetting();
                // The entry time comes from the stored time zone only when TimeZoneFlag is 1 and a
                // zone is stored. Otherwise it is the current local time minus 20 seconds, which
                // is always the case for calls that omit the flag.
                DateTime EntryDate = DateTime.Now;
                Settings = await Js.LoadDataFromLocalStorage<ReportSetting>("ReportSetting");
                if (Settings is not null && string.IsNullOrEmpty(Settings.TimeZoneId) == false)
                {
                    TimeZoneId = Settings.TimeZoneId;
                }

                if (TimeZoneFlag == 1 && !string.IsNullOrEmpty(TimeZoneId))
                {

                    EntryDate = ConvertGiventimeZone(EntryDate, TimeZoneId);
                }
                else
                {
                    EntryDate = DateTime.Now.AddSeconds(-20);
                }
                // All lines in one call share the same entry time and shift id.
                foreach (UserReconciliation record in data)
                {
                    record.EntryDateLocal = EntryDate;

                    record.ShiftId = ShiftId;
                    record.EntryDate = EntryDate;
                    // Employee, reporting group and branch ids are read from local storage once
                    // per line; keys that are missing fall back to whatever
                    // LoadDataFromLocalStorage returns for int.
                    record.EmployeeId = await Js.LoadDataFromLocalStorage<int>("EmployeeId");
                    record.CreateUserHeadOfDepartment = await Js.LoadDataFromLocalStorage<int>("EmployeeReportingGroupId");
                    record.EmployeeBranchId = await Js.LoadDataFromLocalStorage<int>("EmployeeBranchId");
                    // The stored rate is the ratio of actual to book value. For example, actual
                    // 350 over book 100 gives 3.5.
                    record.ExchangeRate = record.ActualValue / record.BookValue;
                }
                var dataView = new StringContent(System.Text.Json.JsonSerializer.Serialize(data, GaldaTra.Common.Extensions.JsonSerializerConfig.Options()), System.Text.Encoding.UTF8, "application/json");
                var responseSaveHeader = await HttpClient.PostAsync("api/POS/UserCashHandover/save", dataView);
                if (responseSaveHeader.IsSuccessStatusCode)
                {
                    var newHeader = await responseSaveHeader.Content.ReadAsStringAsync();
                    if (string.IsNullOrEmpty(newHeader) == false)
                    {
                        Result = System.Text.Json.JsonSerializer.Deserialize<ReportHeader>(newHeader, GaldaTra.Common.Extensions.JsonSerializerConfig.Options());

                    }

                }


                return Result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return Result;
            }

        }

        /// <summary>
        /// Applies the same stamping as SaveUserData, then sends a PUT carrying the user Id and
        /// ShiftId. It returns nothing and does not read the response.
        /// </summary>
        public async Task EditUserData(List<UserReconciliation> data, int ShiftId, int Id, int TimeZoneFlag = 0)
        {
            string TimeZoneId = string.Empty;
            ReportSetting Settings = new ReportSetting();
            DateTime EntryDate = DateTime.Now;
            Settings = await Js.LoadDataFromLocalStorage<ReportSetting>("ReportSetting");
            if (Settings is not null && string.IsNullOrEmpty(Settings.TimeZoneId) == false)
            {
                TimeZoneId = Settings.TimeZoneId;
            }

            if (TimeZoneFlag == 1 && !string.IsNullOrEmpty(TimeZoneId))
            {

                EntryDate = ConvertGiventimeZone(EntryDate, TimeZoneId);
            }
            else
            {
                EntryDate = DateTime.Now.AddSeconds(-20);
            }
            foreach (UserReconciliation record in data)
            {
                record.EntryDateLocal = EntryDate;
                record.ShiftId = ShiftId;
                record.EntryDate = EntryDate;
                record.EmployeeId = await Js.LoadDataFromLocalStorage<int>("EmployeeId");
                record.CreateUserHeadOfDepartment = await Js.LoadDataFromLocalStorage<int>("EmployeeReportingGroupId");
                record.EmployeeBranchId = await Js.LoadDataFromLocalStorage<int>("EmployeeBranchId");
                record.ExchangeRate = record.ActualValue / record.BookValue;
            }
            var dataView = new StringContent(System.Text.Json.JsonSerializer.Serialize(data, GaldaTra.Common.Extensions.JsonSerializerConfig.Options()), System.Text.Encoding.UTF8, "application/json");
            var responseSaveHeader = await HttpClient.PutAsync($"api/POS/UserCashHandover?Id={Id}&ShiftId={ShiftId}", dataView);
        }
        /// <summary>
        /// The company id comes from local storage. An unsuccessful response yields a new empty
        /// CompanyCurrencyView.
        /// </summary>
        public async Task<CompanyCurrencyView> GetCompanyInfo()
        {
            int CompanyId = await Js.LoadDataFromLocalStorage<int>("CompanyId");
            var response = await HttpClient.GetAsync($"api/POS/User-Company-Currency?CompanyId={CompanyId}");

            if (response.IsSuccessStatusCode)
            {
                return System.Text.Json.JsonSerializer.Deserialize<CompanyCurrencyView>(await response.Content.ReadAsStringAsync(), GaldaTra.Common.Extensions.JsonSerializerConfig.Options());
            }

            return new CompanyCurrencyView();
        }
        /// <summary>
        /// Sends the stored time zone, run through FormatTimeZoneName, as the TimeZone query value,
        /// or an empty value when none is stored. An unsuccessful status or a null body gives an
        /// empty list.
        /// </summary>
        public async Task<IEnumerable<UserReconciliation>> GetUserReconciliation(int ShiftId, int UserId, int ShiftUserId = 0)
        {
            ReportSetting Settings = new ReportSetting();
            string TimeZoneId = string.Empty;
            Settings = await Js.LoadDataFromLocalStorage<ReportSetting>("ReportSetting");
            if (Settings is not null && string.IsNullOrEmpty(Settings.TimeZoneId) == false)
            {
                TimeZoneId = Settings.TimeZoneId;
            }
            if (!string.IsNullOrEmpty(TimeZoneId))
            {

                TimeZoneId = FormatTimeZoneName(TimeZoneId);
            }
            if (TimeZoneId is null)
            {
                TimeZoneId = "0";
            }
            var responseSaveHeader = await HttpClient.GetAsync($"api/POS/User-Concil-Report?ShiftId={ShiftId}&UserId={UserId}&ShiftUserId={ShiftUserId}&TimeZone={TimeZoneId}");

            if (responseSaveHeader.IsSuccessStatusCode)
            {
                return System.Text.Json.JsonSerializer.Deserialize<IEnumerable<UserReconciliation>>(await responseSaveHeader.Content.ReadAsStringAsync(), GaldaTra.Common.Extensions.JsonSerializerConfig.Options()) ?? new List<UserReconciliation>();
            }
            return new List<UserReconciliation>();
        }

        /// <summary>
        /// Sends both signature ids in a ConcilReport body to the shift ADD endpoint.
        /// </summary>
        public async Task SaveConcilHeader(int ShiftId, int AdminSignature, int PosSupervisorSignature)
        {
            ConcilReport CR = new ConcilReport();
            CR.ShiftId = ShiftId;
            CR.SteAdminId = AdminSignature;
            CR.PosSupervisorSignatureId = PosSupervisorSignature;
            var dataView = new StringContent(System.Text.Json.JsonSerializer.Serialize(CR, GaldaTra.Common.Extensions.JsonSerializerConfig.Options()), System.Text.Encoding.UTF8, "application/json");
            var responseSaveHeader = await HttpClient.PutAsync($"api/POS/Shift/ADD/{ShiftId}", dataView);
        }

        /// <summary>
        /// The admin id is read from local storage ("EmployeeId") instead of being passed in.
        /// </summary>
        public async Task AdminSave(int ShiftId, int PosSupervisorSignature)
        {
            ConcilReport CR = new ConcilReport();
            CR.ShiftId = ShiftId;
            CR.PosSupervisorSignatureId = PosSupervisorSignature;
            int admin = await Js.LoadDataFromLocalStorage<int>("EmployeeId");
            CR.SteAdminId = admin;
            var dataView = new StringContent(System.Text.Json.JsonSerializer.Serialize(CR, GaldaTra.Common.Extensions.JsonSerializerConfig.Options()), System.Text.Encoding.UTF8, "application/json");
            var responseSaveHeader = await HttpClient.PutAsync($"api/POS/Shift/Admin-Save/{ShiftId}", dataView);
        }

        /// <summary>
        /// Sends only the shift and supervisor signature ids.
        /// </summary>
        public async Task PosSupervisorSave(int ShiftId, int PosSupervisorSignature)
        {
            ConcilReport CR = new ConcilReport();
            CR.ShiftId = ShiftId;
            CR.PosSupervisorSignatureId = PosSupervisorSignature;
            var dataView = new StringContent(System.Text.Json.JsonSerializer.Serialize(CR, GaldaTra.Common.Extensions.JsonSerializerConfig.Options()), System.Text.Encoding.UTF8, "application/json");
            var responseSaveHeader = await HttpClient.PutAsync($"api/POS/Pos-Supervisor-Save/{ShiftId}", dataView);
        }

        /// <summary>
        /// Shift lifecycle calls: each sends an empty PUT to its endpoint and ignores the response.
        /// </summary>
        public async Task OpenShift(int ShiftId)
        {
            var responseSaveHeader = await HttpClient.PutAsync($"ApI/POS/OpenShift/{ShiftId}", null);

        }

        public async Task FinalCloseShift(int ShiftId)
        {
            var responseSaveHeader = await HttpClient.PutAsync($"api/POS/final-close/{ShiftId}", null);

        }
        public async Task AssignCashier(int ShiftId, int UserId, int TimeZoneFlag = 0)
        {
            var responseSaveHeader = await HttpClient.PutAsync($"api/POS/assign-cashier/{ShiftId}/{UserId}", null);

        }

        public async Task UndoCloseShift(int ShiftId)
        {
            var responseUndo = await HttpClient.PutAsync($"api/POS/undoClose/{ShiftId}", null);
        }
        /// <summary>
        /// An unsuccessful status or a null body gives an empty list.
        /// </summary>
        public async Task<IEnumerable<UserReconciliation>> GetCashHandoversRecord(int ShiftId, int userid)
        {

            HttpResponseMessage response = await HttpClient.GetAsync($"/api/POS/ConcilReport?ShiftId={ShiftId}&UserId={userid}");

            if (response.IsSuccessStatusCode)
            {
                return System.Text.Json.JsonSerializer.Deserialize<IEnumerable<UserReconciliation>>(await response.Content.ReadAsStringAsync(), GaldaTra.Common.Extensions.JsonSerializerConfig.Options()) ?? new List<UserReconciliation>();
            }
            return new List<UserReconciliation>();
        }
        /// <summary>
        /// An unsuccessful status or a null body gives a new empty ArchiveAndclose.
        /// </summary>
        public async Task<ArchiveAndclose> GetArchiveAndClose(int ShiftId)
        {
            HttpResponseMessage response = await HttpClient.GetAsync($"/api/POS/Archive-Do/{ShiftId}");

            if (response.IsSuccessStatusCode)
            {
                return System.Text.Json.JsonSerializer.Deserialize<ArchiveAndclose>(await response.Content.ReadAsStringAsync(), GaldaTra.Common.Extensions.JsonSerializerConfig.Options()) ?? new ArchiveAndclose();
            }
            return new ArchiveAndclose();
        }
        /// <summary>
        /// Sums transaction Amounts per OperationTypeId into named fields: 1 OpeningBalance, 2
        /// CashIn, 3 Loans, 4 Salary, 5 Advances, 6 OtherExpense, 7 Receiving, 8 ExcessShortage, 9
        /// Handover, 10 Sales, 11 CreditSales. For example, rows (1, 100), (10, 40) and (10, 60)
        /// give OpeningBalance 100 and Sales 100. Types with no rows leave their field at 0.
        /// </summary>
        public async Task<ConcilReportView> GetUserConcilreport(int ShiftId, int ShiftUserId)
        {
            double open = 0;
            double Loans = 0;
            double Salary = 0;
            double Advance = 0;
            double OtherExpense = 0;
            double Receiving = 0;
            double ExcessShortage = 0;
            double Handover = 0;
            double CreditSales = 0;
            double Sales = 0;
            double CashIn = 0;
            double CashOut = 0;
            double PosCash = 0;
            double Discount = 0;
            double Returns = 0;

            HttpResponseMessage response = await HttpClient.GetAsync($"/api/POS/user-concil-header?ShiftId={ShiftId}&shiftUserId={ShiftUserId}");
            // Any unsuccessful status gives an all-zero view.
            if (!response.IsSuccessStatusCode)
            {
                return new ConcilReportView();
            }
            var data = System.Text.Json.JsonSerializer.Deserialize<IEnumerable<Transactionreport>>(await response.Content.ReadAsStringAsync(), GaldaTra.Common.Extensions.JsonSerializerConfig.Options()) ?? new List<Transactionreport>();

            var openingBalance = data.Where(x => x.OperationTypeId == 1);

            if (openingBalance != null && openingBalance.Count() > 0)
            {
                open = openingBalance.Sum(y => y.Amount);
            }
            var loan = data.Where(x => x.OperationTypeId == 3);

            if (loan != null && loan.Count() > 0)
            {
                Loans = loan.Sum(y => y.Amount);
            }
            var Sal = data.Where(x => x.OperationTypeId == 4);

            if (Sal != null && Sal.Count() > 0)
            {
                Salary = Sal.Sum(y => y.Amount);
            }
            var Adv = data.Where(x => x.OperationTypeId == 5);

            if (Adv != null && Adv.Count() > 0)
            {
                Advance = Adv.Sum(y => y.Amount);
            }
            var other = data.Where(x => x.OperationTypeId == 6);

            if (other != null && other.Count() > 0)
            {
                OtherExpense = other.Sum(y => y.Amount);
            }
            var receipt = data.Where(x => x.OperationTypeId == 7);

            if (receipt != null && receipt.Count() > 0)
            {
                Receiving = receipt.Sum(y => y.Amount);
            }
            var excess = data.Where(x => x.OperationTypeId == 8);

            if (excess != null && excess.Count() > 0)
            {
                ExcessShortage = excess.Sum(y => y.Amount);
            }
            var handover = data.Where(x => x.OperationTypeId == 9);

            if (handover != null && handover.Count() > 0)
            {
                Handover = handover.Sum(y => y.Amount);
            }
            var creditSale = data.Where(x => x.OperationTypeId == 11);

            if (creditSale != null && creditSale.Count() > 0)
            {
                CreditSales = creditSale.Sum(y => y.Amount);
            }
            var cashSale = data.Where(x => x.OperationTypeId == 10);

            if (cashSale != null && cashSale.Count() > 0)
            {
                Sales = cashSale.Sum(y => y.Amount);
            }
            var cashIn = data.Where(x => x.OperationTypeId == 2);

            if (cashIn != null && cashIn.Count() > 0)
            {
                CashIn = cashIn.Sum(y => y.Amount);
            }
            return new ConcilReportView
            {
                OpeningBalance = open,
                Loans = Loans,
                Salary = Salary,
                Advances = Advance,
                Returns = Returns,
                Discount = Discount,
                OtherExpense = OtherExpense,
                Receiving = Receiving,
                ExcessShortage = ExcessShortage,
                Handover = Handover,
                CreditSales = CreditSales,
                Sales = Sales,
                CashIn = CashIn,
                CashOut = CashOut,
                Cash = PosCash,
            };
        }
        /// <summary>
        /// Fetches the company currency record. An unsuccessful status or a null body gives a new
        /// empty CompanyView.
        /// </summary>
        public async Task<CompanyView> SpecialCurrency(int Id)
        {
            var response = await HttpClient.GetAsync("/api/Companies/CompanyCurrency");
            if (response.IsSuccessStatusCode)
            {
                var data = (System.Text.Json.JsonSerializer.Deserialize<CompanyView>(await response.Content.ReadAsStringAsync(), GaldaTra.Common.Extensions.JsonSerializerConfig.Options()) ?? new CompanyView());
                return data;
            }
            return new CompanyView();
        }

        #region Timezone
        /// <summary>
        /// Looks up the zone by its system id; an unknown id makes FindSystemTimeZoneById throw,
        /// which is caught and logged. The method then returns the input time minus 20 seconds.
        /// Otherwise it converts the time to UTC, which treats an unspecified Kind as local, and
        /// then into the target zone.
        /// </summary>
        public static DateTime ConvertGiventimeZone(DateTime time, string TimeZone)
        {
            TimeZoneInfo destinationTimeZone = null;
            try
            {
                destinationTimeZone = TimeZoneInfo.FindSystemTimeZoneById(TimeZone);
            }
            catch
            {
                Console.WriteLine("Timezone Not Found");
            }
            if (destinationTimeZone is null)
            {
                time = time.AddSeconds(-20);
                return time;
            }
            var utc = time.ToUniversalTime();
            var destinationTime = TimeZoneInfo.ConvertTimeFromUtc(utc, destinationTimeZone);
            return destinationTime;
        }
        #endregion
    }
}
