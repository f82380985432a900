/*
 * Loads and shows the audit history of one document. GetHistory sets ShowHistory, then fetches the
 * entries from Route, or from the voucher history endpoint when Route is empty, and replaces
 * transactions with the result. OnParametersSet empties the list whenever parameters change.
 * GetStatement and TranslateTransaction turn each entry into a display line, switching to Arabic
 * text when languageHelper.IsRTL is set.
 */
using Microsoft.AspNetCore.Components;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Components.Transactions
{
    public partial class TransactionHistory
    {

        [Inject]
        public LanguageHelper languageHelper { get; set; }

        [Inject]
        public HttpClientHelper httpClientHelper { get; set; }

        [Parameter]
        public int Id { get; set; }

		[Parameter]
		public string Route { get; set; } = string.Empty;

		public List<TransactionView> transactions { get; set; } = new();

        public string Audit => languageHelper.IsRTL ? "سجل المراجعة" : "Logs";

		public bool ShowHistory { get; set; }

        

		public string GetStatement(TransactionView transaction)
        {
            var at = languageHelper.IsRTL ?  "المستند في" : "the Document at";     
			// The date uses day/month/year with 24-hour time, so a "Posted" entry reads "Posted
			// the Document at" followed by that formatted date.
			return $"{TranslateTransaction(transaction.TypeName)} {at} {transaction.Date:dd/MM/yyyy HH:mm}";
        }

        public string TranslateTransaction(string transaction)
        {
            // In left-to-right mode the type name is returned unchanged, so the switch below only
            // runs for RTL.
            if (!languageHelper.IsRTL)
                return transaction;
        
            switch (transaction)
            {
                case "Created":
                    return "صنع";
                case "Updated":
                    return "حدث";
                case "Posted":
                    return "رحل";
                case "UnPosted":
                    return "ألغى ترحيل";
                // Any type name not listed falls through unchanged.
                default:
                    return transaction;
            }
        }


        protected override void OnParametersSet()
        {
            // Stale entries from the previous document are dropped, but ShowHistory is left as it
            // was.
            transactions.Clear();
        }

        public async Task GetHistory()
        {
            ShowHistory = true;
            // The second argument, true, is passed through to the helper as given.
            var res = await httpClientHelper.Get<List<TransactionView>>(string.IsNullOrEmpty(Route) ? $"api/Voucher/{Id}/History" : Route, true);
            transactions = res;
        }

        public class TransactionView
		{
            public DateTime Date { get; set; }
            public string TypeName { get; set; } = string.Empty;
            public string UserName { get; set; } = string.Empty;
            public string Reason { get; set; } = string.Empty;
		}
	}
}
