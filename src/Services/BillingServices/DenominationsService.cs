namespace GaldaTra.Common.Services.BillingServices
{
    /// <summary>
    /// Fixed list of cash note values per ISO currency code, used for cash entry.
    /// </summary>
    public class DenominationsService
    {
        /// <summary>
        /// Each list is sorted ascending; some Middle East currencies include fractional values
        /// such as 0.25 and 0.5.
        /// </summary>
        private readonly Dictionary<string, List<decimal>> denominationsByCurrency;

        public DenominationsService()
        {
            denominationsByCurrency = new Dictionary<string, List<decimal>>
            {
                {"USD", new List<decimal> {1, 5, 10, 20, 50, 100}}, //<- United States Dollar
                {"EUR", new List<decimal> {5, 10, 20, 50, 100, 200}}, //<- Euro
                {"GBP", new List<decimal> {5, 10, 20, 50}}, //<- British Pound
                {"JPY", new List<decimal> {1000, 5000, 10000}}, //<- Japanese Yen
                {"AUD", new List<decimal> {5, 10, 20, 50, 100}}, //<- Australian Dollar
                {"CAD", new List<decimal> {5, 10, 20, 50, 100, 1000}}, //<- Canadian Dollar
                {"NZD", new List<decimal> {5, 10, 20, 50, 100}}, //<- New Zealand Dollar
                {"SGD", new List<decimal> {2, 5, 10, 50, 100, 1000}}, //<- Singapore Dollar
                {"HKD", new List<decimal> {10, 20, 50, 100, 500, 1000}}, //<- Hong Kong Dollar
                {"CNY", new List<decimal> {1, 5, 10, 20, 50, 100}}, //<- Chinese Yuan
                {"KRW", new List<decimal> {1000, 5000, 10000, 50000}}, //<- South Korean Won
                {"THB", new List<decimal> {20, 50, 100, 500, 1000}}, //<- Thai Baht
                {"DZD", new List<decimal> {100, 200, 500, 1000, 2000}}, //<- Algerian Dinar
                {"EGP", new List<decimal> {5, 10, 20, 50, 100, 200}}, //<- Egyptian Pound
                {"ZAR", new List<decimal> {10, 20, 50, 100, 200, 500}}, //<- South African Rand
                {"INR", new List<decimal> {10, 20, 50, 100, 200, 500, 2000}}, //<- Indian Rupee
                {"IDR", new List<decimal> {1000, 2000, 5000, 10000, 20000, 50000, 100000 }}, // <- Indonesian Rupiah
                {"PKR", new List<decimal> {10, 20, 50, 100, 500, 1000}}, //<- Pakistani Rupee
                {"SEK", new List<decimal> {20, 50, 100, 200, 500, 1000}}, //<- Swedish Krona
                {"CHF", new List<decimal> {10, 20, 50, 100, 200, 1000}}, //<- Swiss Franc
                {"NOK", new List<decimal> {50, 100, 200, 500, 1000, 5000}}, //<- Norwegian Krone
                {"MXN", new List<decimal> {20, 50, 100, 200, 500, 1000}}, //<- Mexican Peso
                {"BRL", new List<decimal> {2, 5, 10, 20, 50, 100}}, //<- Brazilian Real
                {"ARS", new List<decimal> {2, 5, 10, 20, 50, 100, 200, 500, 1000}}, //<- Argentinian Peso

                //Middle East
                {"BHD", new List<decimal> {0.5m, 1, 5, 10, 20}}, //<- Bahraini Dinar
                {"OMR", new List<decimal> {0.5m, 1, 5, 10, 20, 50}}, //<- Omani Rial
                {"QAR", new List<decimal> {1, 5, 10, 50, 100, 500}}, //<- Qatari Riyal
                {"KWD", new List<decimal> {0.25m, 0.5m, 1, 5, 10, 20}}, //<- Kuwaiti Dinar
                {"SAR", new List<decimal> {1, 5, 10, 50, 100, 500}}, //<- Saudi Riyal
                {"AED", new List<decimal> {5, 10, 20, 50, 100, 200, 500, 1000 }}, //<- U.A.E. Dirham
            };
        }

        /// <summary>
        /// An unknown code gives an empty new list; a known code returns the shared stored list, so
        /// callers must not modify it.
        /// </summary>
        public List<decimal> GetDenominations(string currencyCode)
        {
            return denominationsByCurrency.TryGetValue(currencyCode, out var denominations) ? denominations : new List<decimal>();
        }
    }

}
