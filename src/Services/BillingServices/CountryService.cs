/*
 * Validates and normalizes phone numbers for a fixed table of countries keyed by two-letter code,
 * and exposes that table as a country list for selection. Both IsValidPhoneNumber and
 * FormatPhoneNumber first reduce the input to digits and plus signs, then strip the country's
 * calling code in either its plain form or its form with two zeros after the plus. Validation then
 * compares the remaining length with the table's expected length, while formatting puts the plain
 * calling code back in front without checking length. The PhoneNumbers table is the single source
 * for both the checks and CountriesList.
 */
using System.Text.RegularExpressions;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.BillingServices;

public class CountryService
{
    /// <summary>
    /// Filled once in the constructor, after the PhoneNumbers initializer has run, so entries added
    /// to PhoneNumbers later do not appear here.
    /// </summary>
    public List<Countries> CountriesList { get; set; }
    // The countries offered are those whose phone numbers the service checks.
    public CountryService() => CountriesList = PhoneNumbers.Select(p => new Countries { Name = p.Value.CountryName, TwoLetterCode = p.Key }).ToList();
    public string DefaultCountry { get; set; }
    /// <summary>
    /// Returns true only for a supported country whose number, after cleanup and calling-code
    /// removal, has exactly PhoneNumberLength characters. Example for PK: "+92 300 1234567" becomes
    /// "+923001234567", loses "+92" to leave "3001234567", 10 characters, so true; a local
    /// "03001234567" keeps 11 characters and fails.
    /// </summary>
    public bool IsValidPhoneNumber(string phoneNumber, string countryCode)
    {
        if (!PhoneNumbers.ContainsKey(countryCode))
        {
            // not supporting phone numbers for the given country
            return false;
        }
        // Cleanup runs only after the country check, so an unsupported code returns false before a
        // null number can reach Regex.Matches, which throws on null.
        phoneNumber = ExtractNumericValuesAndPlus(phoneNumber);
        if (string.IsNullOrEmpty(phoneNumber))
        {
            return false;
        }
        var phoneNumberInfo = PhoneNumbers[countryCode];
        string updatedPhoneNumber = phoneNumber;
        // The plain code is tried first; "+0092..." does not start with "+92", so it falls to the
        // zero-padded branch. A number with neither prefix is measured whole, and "0092" without a
        // plus matches neither form.
        if (updatedPhoneNumber.StartsWith(phoneNumberInfo.CallingCode))
        {
            updatedPhoneNumber = updatedPhoneNumber.Remove(0, phoneNumberInfo.CallingCode.Length);
        }
        else if (updatedPhoneNumber.StartsWith(phoneNumberInfo.CallingCodeWithZeros))
        {
            updatedPhoneNumber = updatedPhoneNumber.Remove(0, phoneNumberInfo.CallingCodeWithZeros.Length);
        }
        // A number that was only the calling code, such as "+92" alone, is left empty here and
        // fails.
        if (string.IsNullOrEmpty(updatedPhoneNumber) || updatedPhoneNumber.Length != phoneNumberInfo.PhoneNumberLength)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the number with the plain calling code in front, after stripping whichever prefix
    /// form is present, without checking length. Unlike IsValidPhoneNumber there is no
    /// supported-country check, so the dictionary indexer throws KeyNotFoundException for an
    /// unknown code.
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
        // Example for PK: "+0092 300 1234567" is cleaned to "+00923001234567", loses "+0092" and
        // returns "+923001234567".
        return phoneNumberInfo.CallingCode + phoneNumber;
    }

    /// <summary>
    /// Keeps each run of digits and plus signs and joins the runs, so "(0)30-123" yields "030123";
    /// a plus anywhere in the input is kept and counts toward the length check.
    /// </summary>
    private string ExtractNumericValuesAndPlus(string input)
    {
        // Define a regex pattern to match digits and plus sign
        Regex regex = new Regex(@"[0-9+]+");
        // Match digits and plus sign in the input string
        MatchCollection matches = regex.Matches(input);
        // Concatenate the matched digits and plus sign
        string result = string.Join("", matches);
        // Remove any spaces from the concatenated string
        result = Regex.Replace(result, @"\s+", "");
        return result;
    }

    /// <summary>
    /// Keyed by two-letter country code; each entry's zero form is "+00" followed by the calling
    /// code digits, and PhoneNumberLength counts the characters expected after the calling code is
    /// removed. US and CA share "+1", so a number validates and formats the same for both.
    /// </summary>
    public Dictionary<string, PhoneNumberInfo> PhoneNumbers { get; } = new Dictionary<string, PhoneNumberInfo>()
    {
        ["PK"] = new PhoneNumberInfo
        {
            CountryName = "Pakistan",
            CallingCode = "+92",
            CallingCodeWithZeros = "+0092",
            PhoneNumberLength = 10,
        },
        ["IE"] = new PhoneNumberInfo
        {
            CountryName = "Ireland",
            CallingCode = "+353",
            CallingCodeWithZeros = "+00353",
            PhoneNumberLength = 9,
        },
        ["NL"] = new PhoneNumberInfo
        {
            CountryName = "Netherlands",
            CallingCode = "+31",
            CallingCodeWithZeros = "+0031",
            PhoneNumberLength = 9,
        },
        ["US"] = new PhoneNumberInfo
        {
            CountryName = "United States",
            CallingCode = "+1",
            CallingCodeWithZeros = "+001",
            PhoneNumberLength = 10,
        },
        ["QA"] = new PhoneNumberInfo
        {
            CountryName = "Qatar",
            CallingCode = "+974",
            CallingCodeWithZeros = "+00974",
            PhoneNumberLength = 8,
        },
        ["NO"] = new PhoneNumberInfo
        {
            CountryName = "Norway",
            CallingCode = "+47",
            CallingCodeWithZeros = "+0047",
            PhoneNumberLength = 8,
        },
        ["MA"] = new PhoneNumberInfo
        {
            CountryName = "Morocco",
            CallingCode = "+212",
            CallingCodeWithZeros = "+00212",
            PhoneNumberLength = 9,
        },
        ["MY"] = new PhoneNumberInfo
        {
            CountryName = "Malaysia",
            CallingCode = "+60",
            CallingCodeWithZeros = "+0060",
            PhoneNumberLength = 9,
        },
        ["KW"] = new PhoneNumberInfo
        {
            CountryName = "Kuwait",
            CallingCode = "+965",
            CallingCodeWithZeros = "+00965",
            PhoneNumberLength = 8,
        },
        ["JO"] = new PhoneNumberInfo
        {
            CountryName = "Jordan",
            CallingCode = "+962",
            CallingCodeWithZeros = "+00962",
            PhoneNumberLength = 9,
        },
        ["IT"] = new PhoneNumberInfo
        {
            CountryName = "Italia",
            CallingCode = "+39",
            CallingCodeWithZeros = "+0039",
            PhoneNumberLength = 10,
        },
        ["DE"] = new PhoneNumberInfo
        {
            CountryName = "Germany",
            CallingCode = "+49",
            CallingCodeWithZeros = "+0049",
            PhoneNumberLength = 11,
        },
        ["CN"] = new PhoneNumberInfo
        {
            CountryName = "China",
            CallingCode = "+86",
            CallingCodeWithZeros = "+0086",
            PhoneNumberLength = 11,
        },
        ["TR"] = new PhoneNumberInfo
        {
            CountryName = "Turkey",
            CallingCode = "+90",
            CallingCodeWithZeros = "+0090",
            PhoneNumberLength = 10,
        },
        ["SA"] = new PhoneNumberInfo
        {
            CountryName = "Saudi Arabia",
            CallingCode = "+966",
            CallingCodeWithZeros = "+00966",
            PhoneNumberLength = 9,
        },
        ["RU"] = new PhoneNumberInfo
        {
            CountryName = "Russia",
            CallingCode = "+7",
            CallingCodeWithZeros = "+007",
            PhoneNumberLength = 10,
        },
        ["PT"] = new PhoneNumberInfo
        {
            CountryName = "Portugal",
            CallingCode = "+351",
            CallingCodeWithZeros = "+00351",
            PhoneNumberLength = 9,
        },
        ["OM"] = new PhoneNumberInfo
        {
            CountryName = "Oman",
            CallingCode = "+968",
            CallingCodeWithZeros = "+00968",
            PhoneNumberLength = 8,
        },
        ["MV"] = new PhoneNumberInfo
        {
            CountryName = "Maldives",
            CallingCode = "+960",
            CallingCodeWithZeros = "+00960",
            PhoneNumberLength = 7,
        },
        ["JP"] = new PhoneNumberInfo
        {
            CountryName = "Japan",
            CallingCode = "+81",
            CallingCodeWithZeros = "+0081",
            PhoneNumberLength = 10,
        },
        ["ID"] = new PhoneNumberInfo
        {
            CountryName = "Indonesia",
            CallingCode = "+62",
            CallingCodeWithZeros = "+0062",
            PhoneNumberLength = 10,
        },
        ["FR"] = new PhoneNumberInfo
        {
            CountryName = "France",
            CallingCode = "+33",
            CallingCodeWithZeros = "+0033",
            PhoneNumberLength = 9,
        },
        ["ES"] = new PhoneNumberInfo
        {
            CountryName = "Spain",
            CallingCode = "+34",
            CallingCodeWithZeros = "+0034",
            PhoneNumberLength = 9,
        },
        ["CA"] = new PhoneNumberInfo
        {
            CountryName = "Canada",
            CallingCode = "+1",
            CallingCodeWithZeros = "+001",
            PhoneNumberLength = 10,
            
        },
        ["BH"] = new PhoneNumberInfo
        {
            CountryName = "Bahrain",
            CallingCode = "+973",
            CallingCodeWithZeros = "+00973",
            PhoneNumberLength = 8,
        },
        ["AZ"] = new PhoneNumberInfo
        {
            CountryName = "Azerbaijan",
            CallingCode = "+994",
            CallingCodeWithZeros = "+00994",
            PhoneNumberLength = 9,
        },
        ["AU"] = new PhoneNumberInfo
        {
            CountryName = "Australia",
            CallingCode = "+61",
            CallingCodeWithZeros = "+0061",
            PhoneNumberLength = 9,
        },
        ["AO"] = new PhoneNumberInfo
        {
            CountryName = "Angola",
            CallingCode = "+244",
            CallingCodeWithZeros = "+00244",
            PhoneNumberLength = 9,
        },
        ["AE"] = new PhoneNumberInfo
        {
            CountryName = "UAE",
            PhoneNumberLength = 9,
            CallingCode = "+971",
            CallingCodeWithZeros = "+00971"
        },
        ["CZ"] = new PhoneNumberInfo
        {
            CountryName = "Czech Republic",
            CallingCode = "+420",
            CallingCodeWithZeros = "+00420",
            PhoneNumberLength = 9
        }
    };


    /// <summary>
    /// Describes one country's dialing rules as used by PhoneNumbers; with the empty-string
    /// defaults, StartsWith matches every number and Remove strips nothing.
    /// </summary>
    public class PhoneNumberInfo
    {

        public string CountryName { get; set; } = string.Empty;
        public string CallingCode { get; set; } = string.Empty;
        public string CallingCodeWithZeros { get; set; } = string.Empty;
        /// <summary>
        /// Characters expected after the calling code is stripped; zero by default, which no
        /// non-empty number can match.
        /// </summary>
        public int PhoneNumberLength { get; set; }
    }
}
