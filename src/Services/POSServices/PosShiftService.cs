/*
 * Client for point-of-sale shift endpoints. It reads, creates and closes shifts and drives
 * per-user shift sessions through their create, start, reconcile, end, update and delete steps. It
 * also fetches the company currency format. The shift read shares one cache entry with the create
 * and close calls that clear it. All session steps go through Update with the ShiftUserView as the
 * body and differ only by route. Two helpers turn a time string into a part-of-day label or a
 * bool, and LanguageHelper.IsRTL chooses Arabic or English text for the label.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosShiftService
    {
        private readonly HttpClientHelper httpClientHelper;
        private readonly LanguageHelper _languageHelper;
        private readonly CacheService _cacheService;

        public PosShiftService(HttpClientHelper httpClientHelper, LanguageHelper languageHelper, CacheService cacheService)
        {
            this.httpClientHelper = httpClientHelper;
            _languageHelper = languageHelper;
            _cacheService = cacheService;
        }
        public async Task<ShiftView> GetShifts()
        {
            // Cached under the fixed key "Shifts"; creating or closing a shift through this service
            // drops that entry, so the next call asks the server again.
            return await _cacheService.GetOrAddAsync("Shifts", async () =>
            {
                return await httpClientHelper.Get<ShiftView>($"api/Shifts", true);
            });
        }

        public async Task<IEnumerable<PosLoginView>> GetConnectionStrings(int ShiftId)
        {
            return await httpClientHelper.Get<IEnumerable<PosLoginView>>($"api/Shifts/PosLogins?ShiftId={ShiftId}", true);
        }

        public async Task<IEnumerable<PosLoginView>> RemoveDuplicateConnectionStrings(int ShiftId)
        {
            // A ShiftId of 0 returns null without sending any request, so callers must handle a
            // null sequence.
            if (ShiftId == 0)
                return null;

            return await httpClientHelper.Get<IEnumerable<PosLoginView>>($"api/Shifts/RemoveDuplicatesPosLogins?ShiftId={ShiftId}", true);
        }

        public async Task<PagedList<DetailedUserShiftView>> GetAllShifts(PaginationParams paginationParams)
        {
            // The search string is URL-encoded, so '&', '#' or spaces in it reach the server as text.
            return await httpClientHelper.Get<PagedList<DetailedUserShiftView>>($"api/Shifts/AllShifts?SearchString={Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}&PageNumber={paginationParams.PageNumber}&PageSize={paginationParams.PageSize}", true);
        }

        public async Task<ShiftView> GetShift(int Id)
        {
            return await httpClientHelper.Get<ShiftView>($"api/Shifts/{Id}", true);
        }

        public async Task<ShiftView> GetLocationShift()
        {
            return await httpClientHelper.Get<ShiftView>("api/Shifts/ActiveLocationShift", true);
        }

        public async Task<ShiftUserView> CheckUserShift(int UserID)
        {
            return await httpClientHelper.Get<ShiftUserView>($"api/Shifts/CheckIfConcurrentShift/{UserID}", true);
        }

        public async Task<ShiftUserView> GetUserShift(int UserID, int ShiftId,int ShiftUserId)
        {
            // All three ids become path segments in the order user, shift, shift user.
            return await httpClientHelper.Get<ShiftUserView>($"api/Shifts/{UserID}/{ShiftId}/{ShiftUserId}", true);
        }

        public async Task<ShiftView> CreateShift()
        {
            // The cache entry is removed before the request, so the next GetShifts goes to the
            // server even if this request throws.
            _cacheService.Remove("Shifts");
            // This overload passes only the route and sends no body.
            return await httpClientHelper.Add<ShiftView>($"api/Shifts", true);
        }

        public async Task<ShiftView> CloseShift(int Id)
        {
            _cacheService.Remove("Shifts");
            // Closing likewise sends only the shift id in the route.
            return await httpClientHelper.Update<ShiftView>($"api/Shifts/{Id}", true);
        }


        public async Task<ShiftUserView> CreateUserSesion(ShiftUserView shiftUser)
        {
            // Creating a session uses the Update call on the bare api/Shifts route. The update,
            // delete, start, reconcile and end steps add a route suffix.
            return await httpClientHelper.Update<ShiftUserView, ShiftUserView>($"api/Shifts", shiftUser, true);
        }

        public async Task<ShiftUserView> UpdateUserSesion(ShiftUserView shiftUser)
        {
            return await httpClientHelper.Update<ShiftUserView, ShiftUserView>($"api/Shifts/Update", shiftUser, true);
        }

        public async Task<ShiftUserView> DeleteUserSesion(ShiftUserView shiftUser)
        {
            return await httpClientHelper.Update<ShiftUserView, ShiftUserView>($"api/Shifts/Delete", shiftUser, true);
        }

        public async Task<ShiftUserView> StartUserSesion(ShiftUserView shiftUser)
        {
            return await httpClientHelper.Update<ShiftUserView, ShiftUserView>($"api/Shifts/StartShift", shiftUser, true);
        }
        public async Task<EndShiftResponseDto> ReconcilUserSesion(ShiftUserView shiftUser)
        {
            // Reconcile and end return an EndShiftResponseDto rather than the session view that
            // was sent.
            return await httpClientHelper.Update<EndShiftResponseDto, ShiftUserView>($"api/Shifts/ReconcilShift", shiftUser, true);
        }
        public async Task<EndShiftResponseDto> EndUserSesion(ShiftUserView shiftUser)
        {
            return await httpClientHelper.Update<EndShiftResponseDto, ShiftUserView>($"api/Shifts/EndShift", shiftUser, true);
        }

        public async Task<CompanyCurrencyView> GetCurrencyFormat()
        {
            return await httpClientHelper.Get<CompanyCurrencyView>($"api/PosDownloads/CompanyCurrencyInfo", true);
        }

        public string GetPartOfDay(string timeString)
        {
            bool isRTL = _languageHelper.IsRTL;
            // DateTime.TryParse follows the current culture. A string that fails to parse gets the
            // invalid-format label instead of throwing.
            if (DateTime.TryParse(timeString, out DateTime dateTime))
            {
                int hour = dateTime.Hour;
                // The hour bands are 0–11 morning, 12–17 afternoon, 18–20 evening and 21–23 night.
                // For example, "19:45" has hour 19 and yields "Evening Shift" in English.
                if (hour >= 0 && hour < 12)
                {
                    return isRTL ? "وردية صباحية" : "Morning Shift";
                }
                else if (hour >= 12 && hour < 18)
                {
                    return isRTL ? "وردية بعد الظهر" : "Afternoon Shift";
                }
                else if (hour >= 18 && hour < 21)
                {
                    return isRTL ? "الوردية المسائية" : "Evening Shift";
                }
                else
                {
                    return isRTL ? "الوردية الليلية" : "Night Shift";
                }
            }
            else
            {
                return isRTL ? "تنسيق الوقت غير صالح" : "Invalid Time Format";
            }
        }

        public bool GetPartOfDayBool(string timeString)
        {
            var isRTL = _languageHelper.IsRTL;
            // Returns true for hours 0–17 and for unparseable strings, and false for hours 18–23.
            // For example, "14:30" gives true and "22:00" gives false.
            if (DateTime.TryParse(timeString, out DateTime dateTime))
            {
                int hour = dateTime.Hour;
                if (hour >= 0 && hour < 12)
                {
                    return true;
                }
                else if (hour >= 12 && hour < 18)
                {
                    return true;
                }
                else if (hour >= 18 && hour < 21)
                {
                    return false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
    }
}
