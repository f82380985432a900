/*
 * Adds four settable properties to a partial page class, each starting as an empty collection,
 * empty string or new view so none begins null.
 */
using System.Collections.Generic;
using SoldaRa.PointOfSale.ViewModels;

namespace GaldaTra.Common.Pages.Billing
{
    public partial class PosPageMin : CommonPOSFunctions
    {
        public IEnumerable<PosCategoryView> PosCategories { get; set; } = [];
        public string ProductName { get; set; } = string.Empty;
        public PosShiftUserView CashierInfo { get; set; } = new PosShiftUserView();
        public string Base64 { get; set; } = string.Empty;
    }
}
