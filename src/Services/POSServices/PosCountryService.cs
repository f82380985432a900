/*
 * Holds in-memory tables keyed by two-letter country code: cities, currency codes and phone-number
 * rules. The constructor projects the phone-rule table through dmo into CountriesList. This works
 * because property initializers run before the constructor body, so both dictionaries are filled
 * by then. IsValidPhoneNumber and FormatPhoneNumber both clean the input with
 * ExtractNumericValuesAndPlus, then remove either the "+" calling code or its zero-prefixed form
 * before checking or rebuilding the number. GetCountryCodeAndNumber works the other way, finding a
 * country from a number's prefix.
 */
using System.Text.RegularExpressions;
using GaldaTra.Common.ViewModels.POS;
using Match = System.Text.RegularExpressions.Match;

namespace GaldaTra.Common.Services.POSServices;


    public class PosCountryService
    {

        /// <summary>
        /// Filled once by the constructor with one entry per PhoneNumbers key (25 entries); a
        /// country without phone rules never appears here.
        /// </summary>
        public List<Countries> CountriesList { get; set; }

        // The countries offered are those whose phone numbers the service checks.
        public PosCountryService() => CountriesList = PhoneNumbers.Select(p => dmo(new Country { Name = p.Value.CountryName, TwoLetterCode = p.Key })).ToList();

        public string DefaultCountry { get; set; }

        /// <summary>
        /// Looks the code up with the dictionary's default case-sensitive comparer, so "us" finds
        /// nothing. A known code returns the table's own list instance, so changes made by the
        /// caller alter the table.
        /// </summary>
        public List<string> GetCitiesForCountry(string country)
        {
            if (countriesAndCities.TryGetValue(country, out var cities))
            {
                return cities;
            }
            else
            {
                // An unknown code gets a fresh empty list rather than null, so callers can bind or
                // enumerate it directly.
                return new List<string>();
            }
        }


        /// <summary>
        /// Dialing rules for one country: CallingCode is the "+" form, CallingCodeWithZeros is the
        /// alternative prefix, and PhoneNumberLength is the digit count left once a prefix is
        /// removed.
        /// </summary>
        public class PhoneNumberInfo
        {
            public string CountryName { get; set; } = string.Empty;
            public string CallingCode { get; set; } = string.Empty;
            public string CallingCodeWithZeros { get; set; } = string.Empty;
            public int PhoneNumberLength { get; set; }
        }

        /// <summary>
        /// Example: "+44 7911 123456" with "GB" is reduced to "+447911123456". The "+44" is then
        /// removed, leaving "7911123456", and its 10 digits match GB's length, so the result is
        /// true. A number with neither prefix is measured whole, so the bare national "7911123456"
        /// also passes.
        /// </summary>
        public bool IsValidPhoneNumber(string phoneNumber, string countryCode)
        {
            // An unknown country code is rejected before the number is parsed.
            if (!PhoneNumbers.ContainsKey(countryCode))
            {
                return false;
            }

            phoneNumber = ExtractNumericValuesAndPlus(phoneNumber);

            // Input with no digits or '+' at all reduces to an empty string and is rejected here.
            if (string.IsNullOrEmpty(phoneNumber))
            {
                return false;
            }

            var phoneNumberInfo = PhoneNumbers[countryCode];
            string phoneNumberWithoutCode = phoneNumber;

            // The "+" form is tried first and at most one prefix is removed.
            if (phoneNumberWithoutCode.StartsWith(phoneNumberInfo.CallingCode))
            {
                phoneNumberWithoutCode = phoneNumberWithoutCode.Remove(0, phoneNumberInfo.CallingCode.Length);
            }
            else if (phoneNumberWithoutCode.StartsWith(phoneNumberInfo.CallingCodeWithZeros))
            {
                phoneNumberWithoutCode = phoneNumberWithoutCode.Remove(0, phoneNumberInfo.CallingCodeWithZeros.Length);
            }

            // The remaining digits must match the country's length exactly; a bare prefix such as
            // "+44" leaves an empty string and fails.
            if (string.IsNullOrEmpty(phoneNumberWithoutCode) || phoneNumberWithoutCode.Length != phoneNumberInfo.PhoneNumberLength)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike IsValidPhoneNumber, the indexer throws KeyNotFoundException for an unknown code,
        /// and the length is not checked. Example: "0044 7911 123456" with "GB" becomes
        /// "00447911123456"; "0044" is removed and "+447911123456" is returned.
        /// </summary>
        public string FormatPhoneNumber(string phoneNumber, string countryCode)
        {
            var phoneNumberInfo = PhoneNumbers[countryCode];
            phoneNumber = ExtractNumericValuesAndPlus(phoneNumber);
            if (phoneNumber.StartsWith(phoneNumberInfo.CallingCode))
            {
                phoneNumber = phoneNumber.Remove(0, phoneNumberInfo.CallingCode.Length);
            }
            else if (phoneNumber.StartsWith(phoneNumberInfo.CallingCodeWithZeros))
            {
                phoneNumber = phoneNumber.Remove(0, phoneNumberInfo.CallingCodeWithZeros.Length);
            }

            return phoneNumberInfo.CallingCode + phoneNumber;
        }

        /// <summary>
        /// The input is used as given, without cleaning. Entries are tried in the dictionary's
        /// enumeration order and the first matching prefix wins. US and CA share "+1", so a "+1"
        /// number gets whichever of the two the loop reaches first.
        /// </summary>
        public (string countryCode, string phoneNumber) GetCountryCodeAndNumber(string phoneNumber)
        {
            foreach (var kvp in PhoneNumbers)
            {
                var phoneNumberInfo = kvp.Value;

                if (phoneNumber.StartsWith(phoneNumberInfo.CallingCode))
                {
                    return (kvp.Key, phoneNumber.Substring(phoneNumberInfo.CallingCode.Length));
                }
                else if (phoneNumber.StartsWith(phoneNumberInfo.CallingCodeWithZeros))
                {
                    return (kvp.Key, phoneNumber.Substring(phoneNumberInfo.CallingCodeWithZeros.Length));
                }
            }

            // No prefix matched, so both parts of the tuple are null.
            return (null, null);
        }

        /// <summary>
        /// Keeps each run of digits and '+' characters and joins them. For example, "(+44) 79-11"
        /// gives "+44", "79" and "11", which join to "+447911". A '+' in the middle of the input is
        /// kept where it stands.
        /// </summary>
        private string ExtractNumericValuesAndPlus(string input)
        {
            Regex regex = new Regex(@"[0-9+]+");
            var matches = regex.Matches(input);

            // Joining Match objects uses their string form, which is the matched text.
            string numericAndPlus = string.Join("", matches.Cast<Match>());
            return Regex.Replace(numericAndPlus, @"\s+", "");
        }
        /// <summary>
        /// Sample cities per country code, read only through GetCitiesForCountry; its keys are the
        /// same 25 codes as the other two tables.
        /// </summary>
        public Dictionary<string, List<string>> countriesAndCities { get; } = new Dictionary<string, List<string>>
    {
        { "US", new List<string> { "New York", "Los Angeles", "Chicago", "Houston" } },
        { "GB", new List<string> { "London", "Manchester", "Birmingham", "Edinburgh" } },
        { "FR", new List<string> { "Paris", "Lyon", "Marseille", "Toulouse" } },
        { "DE", new List<string> { "Berlin", "Munich", "Frankfurt", "Hamburg" } },
        { "JP", new List<string> { "Tokyo", "Osaka", "Yokohama", "Nagoya" } },
        { "AU", new List<string> { "Sydney", "Melbourne", "Brisbane", "Perth" } },
        { "CA", new List<string> { "Toronto", "Vancouver", "Montreal", "Calgary" } },
        { "CN", new List<string> { "Beijing", "Shanghai", "Guangzhou", "Shenzhen" } },
        { "IN", new List<string> { "Mumbai", "Delhi", "Bangalore", "Hyderabad" } },
        { "BR", new List<string> { "Sao Paulo", "Rio de Janeiro", "Brasília", "Salvador" } },
        { "ZA", new List<string> { "Johannesburg", "Cape Town", "Durban", "Pretoria" } },
        { "IT", new List<string> { "Rome", "Milan", "Naples", "Turin" } },
        { "MX", new List<string> { "Mexico City", "Guadalajara", "Monterrey", "Puebla" } },
        { "RU", new List<string> { "Moscow", "Saint Petersburg", "Novosibirsk", "Yekaterinburg" } },
        { "ES", new List<string> { "Madrid", "Barcelona", "Valencia", "Seville" } },
        { "NL", new List<string> { "Amsterdam", "Rotterdam", "The Hague", "Utrecht" } },
        { "AR", new List<string> { "Buenos Aires", "Cordoba", "Rosario", "Mendoza" } },
        { "TR", new List<string> { "Istanbul", "Ankara", "Izmir", "Antalya" } },
        { "SE", new List<string> { "Stockholm", "Gothenburg", "Malmö", "Uppsala" } },
        { "CH", new List<string> { "Zurich", "Geneva", "Basel", "Bern" } },
        { "SA", new List<string> { "Riyadh", "Jeddah", "Mecca", "Medina" } },
        { "KR", new List<string> { "Seoul", "Busan", "Incheon", "Daegu" } },
        { "AE", new List<string> { "Dubai", "Abu Dhabi", "Sharjah", "Ajman" } },
        { "EG", new List<string> { "Cairo", "Alexandria", "Giza", "Shubra El Kheima" } },
        { "AL", new List<string> { "Tirana", "Shkoder", "Durres", "Vlore" } }
    };

    /// <summary>
    /// Consulted by dmo to fill each country's currency code; several codes map to the same value,
    /// for example EUR for FR, DE, IT, ES and NL.
    /// </summary>
    public Dictionary<string, string> countriesAndCurrencies { get; } = new Dictionary<string, string>
    {
        { "US", "USD" },
        { "GB", "GBP" },
        { "FR", "EUR" },
        { "DE", "EUR" },
        { "JP", "JPY" },
        { "AU", "AUD" },
        { "CA", "CAD" },
        { "CN", "CNY" },
        { "IN", "INR" },
        { "BR", "BRL" },
        { "ZA", "ZAR" },
        { "IT", "EUR" },
        { "MX", "MXN" },
        { "RU", "RUB" },
        { "ES", "EUR" },
        { "NL", "EUR" },
        { "AR", "ARS" },
        { "TR", "TRY" },
        { "SE", "SEK" },
        { "CH", "CHF" },
        { "SA", "SAR" },
        { "KR", "KRW" },
        { "AE", "AED" },
        { "EG", "EGP" },
        { "AL", "ALL" }
    };

    /// <summary>
    /// Source of CountriesList and of every phone check; adding a country here makes it appear in
    /// the list and become valid for phone checks.
    /// </summary>
    public Dictionary<string, PhoneNumberInfo> PhoneNumbers { get; } = new Dictionary<string, PhoneNumberInfo>
    {
        { "US", new PhoneNumberInfo {
            CountryName = "United States",
            CallingCode = "+1",
            CallingCodeWithZeros = "0101",
            PhoneNumberLength = 10
        } },
        { "GB", new PhoneNumberInfo {
            CountryName = "United Kingdom",
            CallingCode = "+44",
            CallingCodeWithZeros = "0044",
            PhoneNumberLength = 10
        } },
        { "FR", new PhoneNumberInfo {
            CountryName = "France",
            CallingCode = "+33",
            CallingCodeWithZeros = "0033",
            PhoneNumberLength = 9
        } },
        { "DE", new PhoneNumberInfo {
            CountryName = "Germany",
            CallingCode = "+49",
            CallingCodeWithZeros = "0049",
            PhoneNumberLength = 11
        } },
        { "JP", new PhoneNumberInfo {
            CountryName = "Japan",
            CallingCode = "+81",
            CallingCodeWithZeros = "0081",
            PhoneNumberLength = 11
        } },
        { "AU", new PhoneNumberInfo {
            CountryName = "Australia",
            CallingCode = "+61",
            CallingCodeWithZeros = "0061",
            PhoneNumberLength = 10
        } },
        { "CA", new PhoneNumberInfo {
            CountryName = "Canada",
            CallingCode = "+1",
            CallingCodeWithZeros = "0111",
            PhoneNumberLength = 10
        } },
        { "CN", new PhoneNumberInfo {
            CountryName = "China",
            CallingCode = "+86",
            CallingCodeWithZeros = "0086",
            PhoneNumberLength = 11
        } },
        { "IN", new PhoneNumberInfo {
            CountryName = "India",
            CallingCode = "+91",
            CallingCodeWithZeros = "0091",
            PhoneNumberLength = 10
        } },
        { "BR", new PhoneNumberInfo {
            CountryName = "Brazil",
            CallingCode = "+55",
            CallingCodeWithZeros = "0055",
            PhoneNumberLength = 11
        } },
        { "ZA", new PhoneNumberInfo {
            CountryName = "South Africa",
            CallingCode = "+27",
            CallingCodeWithZeros = "0027",
            PhoneNumberLength = 10
        } },
        { "IT", new PhoneNumberInfo {
            CountryName = "Italy",
            CallingCode = "+39",
            CallingCodeWithZeros = "0039",
            PhoneNumberLength = 10
        } },
        { "MX", new PhoneNumberInfo {
            CountryName = "Mexico",
            CallingCode = "+52",
            CallingCodeWithZeros = "0052",
            PhoneNumberLength = 10
        } },
        { "RU", new PhoneNumberInfo {
            CountryName = "Russia",
            CallingCode = "+7",
            CallingCodeWithZeros = "0811",
            PhoneNumberLength = 10
        } },
        { "ES", new PhoneNumberInfo {
            CountryName = "Spain",
            CallingCode = "+34",
            CallingCodeWithZeros = "0034",
            PhoneNumberLength = 9
        } },
        { "NL", new PhoneNumberInfo {
            CountryName = "Netherlands",
            CallingCode = "+31",
            CallingCodeWithZeros = "0031",
            PhoneNumberLength = 10
        } },
        { "AR", new PhoneNumberInfo {
            CountryName = "Argentina",
            CallingCode = "+54",
            CallingCodeWithZeros = "0054",
            PhoneNumberLength = 10
        } },
        { "TR", new PhoneNumberInfo {
            CountryName = "Turkey",
            CallingCode = "+90",
            CallingCodeWithZeros = "0090",
            PhoneNumberLength = 10
        } },
        { "SE", new PhoneNumberInfo {
            CountryName = "Sweden",
            CallingCode = "+46",
            CallingCodeWithZeros = "0046",
            PhoneNumberLength = 10
        } },
        { "CH", new PhoneNumberInfo {
            CountryName = "Switzerland",
            CallingCode = "+41",
            CallingCodeWithZeros = "0041",
            PhoneNumberLength = 9
        } },
        { "SA", new PhoneNumberInfo {
            CountryName = "Saudi Arabia",
            CallingCode = "+966",
            CallingCodeWithZeros = "00966",
            PhoneNumberLength = 9
        } },
        { "KR", new PhoneNumberInfo {
            CountryName = "South Korea",
            CallingCode = "+82",
            CallingCodeWithZeros = "0082",
            PhoneNumberLength = 11
        } },
        { "AE", new PhoneNumberInfo {
            CountryName = "United Arab Emirates",
            CallingCode = "+971",
            CallingCodeWithZeros = "00971",
            PhoneNumberLength = 9
        } },
        { "EG", new PhoneNumberInfo {
            CountryName = "Egypt",
            CallingCode = "+20",
            CallingCodeWithZeros = "0020",
            PhoneNumberLength = 10
        } },
        { "AL", new PhoneNumberInfo {
            CountryName = "Albania",
            CallingCode = "+355",
            CallingCodeWithZeros = "00355",
            PhoneNumberLength = 8
        } }
    };


        /// <summary>
        /// Copies a Country into a Countries entry and adds the currency code and flag path. Only
        /// Name and TwoLetterCode are set by the constructor, so the three-letter and numeric codes
        /// come through with their default values. A code with no currency entry gets "". The flag
        /// path is built from the lower-cased code, so "GB" gives "/CountryFlags/gb.svg".
        /// </summary>
        private Countries dmo(Country c)
        {
            return new Countries
            {
                Name = c.Name,
                TwoLetterCode = c.TwoLetterCode,
                ThreeLetterCode = c.ThreeLetterCode,
                NumericCode = c.NumericCode,
                CurrencyCode = countriesAndCurrencies.ContainsKey(c.TwoLetterCode)
                            ? countriesAndCurrencies[c.TwoLetterCode]
                            : "",
                CountryImage = $"/CountryFlags/{c.TwoLetterCode.ToLower()}.svg"
            };
        }
    }
