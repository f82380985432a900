/*
 * Supplies interface text in English or Arabic and keeps the shared culture, the right-to-left
 * layout flag and the saved language choice in step with that text. Two built-in tables map lookup
 * keys to display text, and ChosenDictionary points at one of them. GetCurrentLanguageAsync picks
 * that table once, from the code saved in local storage under "BlazorCulture", and ChangeLanguage
 * flips it later. In Arabic, a lookup that names a screen code can instead read a per-screen table
 * that GetScreenDictionaryInternalAsync loads from browser local storage or, failing that, from a
 * web API, then keeps in memory. Both cache layers are keyed by screen code alone, so
 * ChangeLanguage empties both whenever the language changes.
 */
using System.Collections.Concurrent;
using System.Globalization;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.ViewModels.DictionaryViewModels;

namespace GaldaTra.Common.Services;


/// <summary>
/// Holds mutable per-instance state: the chosen table, the screen cache, the load markers and the
/// one-time initialization task. Every caller sharing one instance therefore sees the same language
/// at the same moment. Lookups made before GetCurrentLanguageAsync finishes use whichever table the
/// constructor picked.
/// </summary>
public class DictionaryService
{
    /// <summary>
    /// JS interop handle used only to read and write per-screen tables through localStorage.getItem
    /// and localStorage.setItem, bypassing localStorageService for those two operations.
    /// </summary>
    private readonly IJSRuntime JSRuntime;
    /// <summary>
    /// Storage wrapper for the "BlazorCulture" entry and for listing and deleting "dictionary_"
    /// keys. ClearLocalStorageCacheAsync can only remove the screen tables if this wrapper sees the
    /// same browser store that the JS interop calls write to.
    /// </summary>
    private readonly IAppLocalStorageService localStorageService;
    /// <summary>
    /// Receives the right-to-left flag each time SetCultureInfo runs, so component layout direction
    /// follows the language change.
    /// </summary>
    private readonly SyncfusionBlazorService _SyncfusionBlazorService;
    /// <summary>
    /// Sends the one HTTP request this class makes, in GetDictionaryFromApi.
    /// </summary>
    private readonly HttpClientHelper _httpClientHelper;
    /// <summary>
    /// Shared language state. SetCultureInfo writes its Culture and LangCode, and IsEnglish reads
    /// its IsRTL, so every language decision in this class goes through this object rather than
    /// through a local field.
    /// </summary>
    private readonly LanguageHelper _LanguageHelper;
    /// <summary>
    /// Backing store for UserModules and UserMenus; this class keeps no copy of either collection
    /// itself.
    /// </summary>
    private readonly UserDataHelper _UserDataHelper;
    /// <summary>
    /// Task created by the first GetCurrentLanguageAsync call. It is never reset, so through that
    /// method the saved culture is read at most once per instance, and every later caller awaits
    /// the same work.
    /// </summary>
    private Task? initializationTask;
    /// <summary>
    /// Becomes true only after the saved culture has been applied and a table chosen; it is a
    /// second guard in case GetCurrentLanguageFromCacheAsync is reached again.
    /// </summary>
    private bool _isInitialized;

    /// <summary>
    /// True whenever the language helper does not report right-to-left, so any right-to-left state
    /// is treated as the Arabic branch everywhere below, including the screen-table check in
    /// GetDictionaryValue.
    /// </summary>
    public bool IsEnglish => !_LanguageHelper.IsRTL;

    /// <summary>
    /// Value suitable for an HTML dir attribute: "ltr" in English and "rtl" otherwise, derived from
    /// the same flag as IsEnglish.
    /// </summary>
    public string Dir => IsEnglish ? "ltr" : "rtl";
    
    /// <summary>
    /// In-flight marker per screen code. TryAdd succeeds for only one caller per code until the
    /// finally block removes the key, so overlapping requests for the same screen start at most one
    /// load between them.
    /// </summary>
    private ConcurrentDictionary<int, bool> _isLoading = new ConcurrentDictionary<int, bool>();
    /// <summary>
    /// Per-screen tables filled by GetScreenDictionaryInternalAsync. Only non-empty tables are
    /// stored, the key carries no language, and ChangeLanguage empties it. GetDictionaryValue reads
    /// it only while IsEnglish is false.
    /// </summary>
    private ConcurrentDictionary<int, Dictionary<string,string>> _dictionaryCache = new ConcurrentDictionary<int, Dictionary<string,string>>();
    /// <summary>
    /// Table used for plain lookups. It always refers to either english or arabic, assigned by
    /// reference in the constructor, GetCurrentLanguageFromCacheAsync and ChangeLanguage, so any
    /// edit made through this property changes the underlying table itself.
    /// </summary>
    public Dictionary<string, string> ChosenDictionary { get; set; } = new Dictionary<string, string>();
    /// <summary>
    /// English table: each key is the string passed to GetDictionaryValue and each value is the
    /// text shown. Keys are matched exactly with the default comparer, so "Discount", "DISCOUNT"
    /// and "DiscountV2" are three separate entries. A repeated key makes the initializer throw when
    /// the service is built. The "language" entry holds the switch label written in the other
    /// language. A key present only in the arabic table returns null here.
    /// </summary>
    public Dictionary<string, string> english = new Dictionary<string, string>() {
        { "Cant Update have Discount", "Cant Update have Discount" },
        { "Invalid Service Amount", "Invalid Service Amount" },
        { "LINE", "LINE" },
        { "ITEM CODE", "ITEM CODE" },
        { "DESCRIPTION", "DESCRIPTION" },
        { "PRICE", "PRICE" },
        { "QTY", "QTY" },
        { "TAX", "TAX" },
        { "AMOUNT", "AMOUNT" },
        { "Discount Amount", "DISCOUNT AMOUNT" },
        { "DiscountV2", "DISCOUNT" },
        { "LINE:", "LINE : " },
        { "ITEM QUANTITIES:", "ITEM QUANTITIES :" },
        { "Total", "Total" },
        { "Paid", "Paid" },
        { "Balance", "Balance" },
        { "POS", "POS : " },
        { "Shift", "Shift #: " },
        { "Shift Date", "Shift Date: " },
        { "Invoice No", "Invoice No: " },
        { "Clerk", "Clerk: " },
        { "Time", "Time: " },
        { "Retrieve Hold Invoice", "Retrieve Hold Invoice" },
        { "language", "تغيير اللغة" },
        { "Barcode", "Barcode" },
        { "State", "State: " },
        { "Locked", "Locked" },
        { "Retrieve Replacement Amount", "Retrieve Replacement Amount" },
        { "The Printer is Currently Offline!", "The Printer is Currently Offline!" },
        { "Warning", "Warning" },
        { "Error", "Error" },
        { "User ID", "User ID" },
        { "ID", "ID" },
        { "Password", "Password" },
        { "Invalid Credentials", "Invalid Credentials" },
        { "Visit", "Visit" },
        { "Powered By", "Powered By" },
        { "Submit", "Submit" },
        { "DashBoard", "DashBoard" },
        { "Sign Out", "Sign Out" },
        { "Date", "Date" },
        { "Previous Sessions", "Previous Sessions" },
        { "Payment processing has commenced.", "Payment processing has commenced." },
        { "Not Authorized", "You are not authorized to proceed with this action." },
        { "Amount is null", "Please Enter a Valid Amount." },
        { "No InvoiceDetails have been entered", "No Invoice Details Have Been Entered" },
        { "Invoice has been paid", "The Invoice Has Been Paid" },
        { "Product was not found", "The product you are looking for could not be found." },
        { "The barcode field is empty.", "The Barcode Field is Empty." },
        { "The invoice you are looking for could not be found.", "The invoice you are looking for could not be found." },
        { "Kindly complete your current transaction before proceeding further.", "Kindly complete your current transaction before proceeding further." },
        { "The credit note you are looking for could not be found.", "The credit note you are looking for could not be found." },
        { "Refund Period Exceeded! Whole Amount can't be refunded", "Refund Period Exceeded! Whole Amount can't be refunded" },
        { "The quantity entered is invalid.", "The quantity entered is invalid." },
        { "Starts", "Starts" },
        { "Ends", "Ends" },
        { "Code", "Code" },
        { "Product", "Product" },
        { "Ok", "Ok" },
        { "The barcode field requires your attention. Kindly provide the necessary information", "The barcode field requires your attention. Kindly provide the necessary information" },
        { "Cancel", "Cancel" },
        { "Max Product Quantity Reached!", "Max Product Quantity Reached!" },
        { "Invalid Operation", "Invalid Operation" },
        { "Clerk Credentials", "Clerk Credentials" },
        { "Access", "Access" },
        { "Please provide a password to proceed.", "Please provide a password to proceed." },
        { "Manager Credentials", "Manager Credentials" },
        { "Discount", "Discount" },
        { "Amount", "Amount" },
        { "Percent", "Percent" },
        { "Line No (Optional)", "Line No (Optional)" },
        { "Line No", "Line No" },
        { "Discount Percentage Exceeded", "Discount Percentage Exceeded" },
        { "Margin", "Margin" },
        { "FIND", "FIND" },
        { "BILL CODE", "BILL CODE" },
        { "Message:", "Message:" },
        { "The replacement does not contain any lines. Kindly check and revise as needed.", "The replacement does not contain any lines. Kindly check and revise as needed." },
        { "A line item has an invalid quantity. Kindly check and revise as necessary.", "A line item has an invalid quantity. Kindly check and revise as necessary." },
        { "Replacement Completed", "Replacement Completed" },
        { "Currency", "Currency" },
        { "OPTIONS", "OPTIONS" },
        { "PAYMENT", "PAYMENT" },
        { "Billing", "Billing"},
        { "Calculator", "Calculator"},
        { "Price Check", "Price Check"},
        { "Product Price Check", "Product Price Check"},
        { "Enter", "Enter" },
        { "Enter barcode...", "Enter barcode..."},
        { "Open Drawer", "Open Drawer" },
        { "We Have Detected An Active Session. Would You Like To End It?", "We Have Detected An Active Session. Would You Like To End It?" },
        { "Invoice has been issued", "Invoice has been issued" },
        { "No PerForma Invoice Details Have Been Entered", "No ProForma Invoice Details Have Been Entered" },
        { "Customer Details", "Customer Details" },
        { "Name", "Name" },
        { "Phone Number", "Phone Number" },
        { "Alt. Phone Number", "Alt. Phone Number" },
        { "Name And Phone Fields Are Required!", "Name And Phone Fields Are Required!" },
        { "Notes", "Notes" },
        { "Next", "Next" },
        { "Done", "Done" },
        { "Building Name/Number", "Building Name/Number" },
        { "Apartment Number", "Apartment Number" },
        { "Road", "Road" },
        { "Block/Zip Code", "Block/Zip Code" },
        { "Additional Directions", "Additional Directions" },
        { "Area", "Area" },
        { "Some Fields Are Incomplete!", "Some Fields Are Incomplete!" },
        { "Address", "Address" },
        { "Personal Information", "Personal Information" },
        { "Name, Phone, And Countries Fields Are Required!", "Name, Phone, And Countries Fields Are Required!" },
        { "Phone Number or Country Is Not Valid", "Phone Number or Country Is Not Valid" },
        { "Back", "Back" },
        { "Delivery", "Delivery" },
        { "Parts Of The Day", "Parts Of The Day" },
        { "Delivery Date", "Delivery Date" },
        { "Retrieve Performa Invoice", "Retrieve Proforma Invoice" },
        { "Barcode or Phone Number", "Barcode or Phone Number" },
        { "Warning: The Delivery is Not Enabled! Customer Needs to Pickup.", "Warning: The Delivery is Not Enabled! Customer Needs to Pickup." },
        { "Selected Delivery Slot", "Selected Delivery Slot" },
        { "Invoice Replacement is Disabled.", "The replacement of the invoice is currently disabled." },
        { "Tax Inclusive", "Tax Inclusive" },
        { "Total Amount", "Total Amount" },
        { "Performa Invoice", "Proforma Invoice" },
        { "Slot(s) Remaining", "Slot(s) Remaining" },
        { "Whole Amount can't be refunded", "Whole Amount can't be refunded" },
        { "Printing of the invoice is not possible until payment is made.", "Printing of the invoice is not possible until payment is made." },
        { "Printing of the invoice is not possible until it has been issued.", "Printing of the invoice is not possible until it has been issued." },
        { "OFFLINE MODE: Please Contact IT Departmant", "OFFLINE MODE: Please Contact IT Departmant" },
        { "Logout Successful!", "Logout Successful!" },
        { "Connected", "Connected" },
        { "Disconnected", "Disconnected" },
        { "Alert", "Alert" },
        { "The Creation of Proforma Invoice is Not Feasible in Offline Mode.", "The Creation of Proforma Invoice is Not Feasible in Offline Mode." },
        { "Loading...", "Loading..." },
        { "Connect & Sync", "Connect & Sync" },
        { "Print X Report", "Print X Report" },
        { "Yes", "Yes" },
        { "YES", "YES" },
        { "Printing the X report will Close this user's session. Are you sure?", "Printing the X report will Close this user's session. Are you sure?" },
        { "Print Report", "Print Report" },
        { "Generating Report...", "Generating Report..." },
        { "Redirecting...", "Redirecting..." },
        { "Logging Out The Cashier In 3 Seconds...", "Logging Out The Cashier In 3 Second(s)..." },
        { "Logging Out The Cashier In", "Logging Out The Cashier In" },
        { "Second(s)", "Second(s)" },
        { "Print Invoice", "Print Invoice" },
        { "Active", "Active" },
        { "Action Has Been Disabled By Adminsitrator.", "Action Has Been Disabled By the Adminsitrator." },
        { "Checking Credentials","Checking Credentials" },
        { "No Shortcut", "NO SHORTCUT" },
        { "Optimizing The Dashboard To Deliver An Exceptional Work Experience For You", "Optimizing The Dashboard To Deliver An Exceptional Work Experience For You" },
        { "The device is not authorized to access returns. Please contact IT Support for assistance.","The device is not authorized to access returns. Please contact IT Support for assistance." },
        { "Unhandled Excepetion: Please Contact IT Departmant","Unhandled Excepetion: Please Contact IT Departmant" },
        { "Category", "Category" },
        { "Search Product", "Search Product" },
        { "Product Name", "Product Name" },
        { "ENTER","ENTER"},
        { "PAY","PAY"},
        { "Close User Shift","Close User Shift"},
        { "Are you sure? You want to close user's session.","Are you sure? You want to close user's session."},
        { "Local API Not Found", "Local API Not Found"},
        { "SKU", "SKU"},
        { "Quantity", "Quantity"},
        { "Product Foreign Name", "Product Foreign Name"},
        { "Product Details", "Product Details"},
        { "PAYMENT INFO", "PAYMENT INFO"},
        { "Foreign Payment Methods", "Foreign Payment Methods"},
        { "Cash", "Cash"},
        { "Kindly input the amount and choose the suitable payment method", "Kindly input the amount and choose the suitable payment method"},
        { "Payment Methods", "Payment Methods"},
        { "Customer", "Customer"},
        { "Search", "Search"},
        { "Enter Loyalty Card Barcode or Contact...", "Enter Loyalty Card Barcode or Contact..."},
        { "Customer Not Found", "Customer Not Found"},
        { "Retrieve", "Retrieve"},
        { "Loyalty Barcode", "Loyalty Barcode"},
        { "Customer Name", "Customer Name"},
        { "Total Loyalty Points", "Total Loyalty Points"},
        { "Registration Location", "Registration Location"},
        { "Edit", "Edit"},
        { "Redeem", "Redeem"},
        { "Point", "Point"},
        { "Save", "Save"},
        { "Change", "Change"},
        { "Redeem Points", "Redeem Points"},
        { "Minimum Required Points To Redeem", "Minimum Required Points To Redeem"},
        { "Add New Customer", "Add New Customer" },
        { "Customer Email", "Customer Email"},
        { "Name, Country and Phone Fields are Compulsory" , "Name, Country and Phone Fields are Compulsory"},
        { "A valid Email is Required", "A Valid Email is Required" },
        { "Points cannot be redeemed as the invoice balance is zero." ,"Points cannot be redeemed as the invoice balance is zero."},
        { "CUSTOMER" , "CUSTOMER"},
        { "All Fields Are Required!", "All Fields Are Required!" },
        { "Configure","Configure"},
        { "Point Of Sale Name", "Point Of Sale Name"},
        { "Device Configuration", "Device Configuration"},
        { "The Point of Sale is blocked by the Print Manager", "The Point of Sale is blocked by the Print Manager"},
        { "Print Manager is not found. Contact IT Support", "Print Manager is not found. Contact IT Supported by the Print Manager" },
        { "The Print Manager has been successfully established and connected", "The Print Manager has been successfully established and connected" },
        { "No Installed Printers Found", "No Printers Found" },
        { "Printing Invoice...", "Printing Invoice..." },
        { "Configuration - Not Enough Permission", "Configuration - Not Enough Permission" },
        { "Invalid Id or Password!", "Invalid Id or Password!"},
        { "User Has No Active Shift!", "User Has No Active Shift!" },
        { "Total Hours Worked", "Total Hours Worked" },
        { "hours", "Hours" },
        { "and", "and" },
        { "minutes", "Minutes" },
        { "Seconds", "Seconds" },
        { "Show Numpad", "Show Numpad" },
        { "Hide Numpad", "Hide Numpad" },
        { "Perform Later IN ERP System", "Perform Later IN ERP System" },
        { "User has a pending invoice", "User has a pending invoice" },
        { "Perform User's Funds Reconciliation", "Perform User's Funds Reconciliation" },
        { "Do You Want To Perform User's Funds Reconciliation Now?", "Do You Want To Perform User's Funds Reconciliation Now?" },
        { "Current Password", "Current Password" },
        { "Change Password", "Change Password" },
        { "New Password","New Password" },
        { "Password was Changed Successfully", "Password was Changed Successfully"},
        { "Unable to Change Password! Please Try Again", "Unable to Change Password! Please Try Again"},
        { "The Barcode Does Not Conform to The Designated PLU Barcode Standards", "The Barcode Does Not Conform to The Designated PLU Barcode Standards"},
        { "No", "No"},
        { "NO", "NO"},
        { "Open New Session?", "Open New Session?"},
        { "No Active Shift Found! Do You Want To Add a New Shift?", "No Active Shift Found! Do You Want To Add a New Shift?"},
        { "Machine is being used by another employee!", "Machine is being used by another employee!"},
        { "Machine does not exist in the records.", "Machine does not exist in the records."},
        { "User already has a session in another location!", "User already has a session in another location!"},
        { "Form - Opening POS User Shift", "Form - Opening POS User Shift"},
        { "Device Information", "Device Information"},
        { "Shift Location", "Shift Location"},
        { "Please Select Location Here", "Please Select Location Here"},
        { "Opening Balance", "Opening Balance"},
        { "Show Denomination", "Show Denomination"},
        { "Opening Balance By Denominations", "Opening Balance By Denominations"},
        { "Total Opening Balance", "Total Opening Balance"},
        { "Monetary", "Monetary"},
        { "Count", "Count"},
        { "Discount By Amount", "Discount By Amount"},
        { "Discount By Percentage", "Discount By Percentage"},
        { "Discount By line", "Discount By line"},
        { "Product is Deactivated! it is Not Meant to be Sold", "Product is Deactivated! it is Not Meant to be Sold"},
        { "Change Back", "Change Back"},
        { "Outstanding Balance", "Outstanding Balance"},
        { "Setteled", "Setteled"},
        { "Discount Cannot be Applied to Voided Lines", "Discount Cannot be Applied to Voided Lines"},
        { "EXIT", "EXIT" },
        { "REPLACE", "REPLACE" },
        { "REFUND", "REFUND" },
        { "HOLD", "HOLD" },
        { "VOID", "VOID" },
        { "CANCEL", "CANCEL" },
        { "DISCOUNT", "DISCOUNT" },
        { "KEYBOARD", "KEYBOARD" },
        { "Invoice Reference", "Invoice Reference" },
        { "REFERENCE", "REFERENCE" },
        { "Reference Number", "Reference Number" },
        { "Comment", "Comment" },
        { "You Can Login Now!","You Can Login Now!" },
        { "Shift Has Been Created Successfully!","Shift Has Been Created Successfully!" },
        { "Email is Not in A Correct Format","Email is Not in A Correct Format" },
        { "New Price", "New Price" },
        { "Should Not Apply Tax", "Should Not Apply Tax" },
        { "Is Percentage", "Is Percentage" },
        { "Service Price", "Service Price" },
        { "Reference Has Been Added Successfully","Reference Has Been Added Successfully" },
        { "Unable To Add Reference! Please Try Again", "Unable To Add Reference! Please Try Again" },
        { "No Invoice With Matching Invoice is Found", "No Invoice With a Matching Invoice is Found" },
        { "Customer Has Been Added Successfully", "Customer Has Been Added Successfully" },
        { "Custom Service","Custom Service" },
        { "Service","Service" },
        { "SERVICE","SERVICE" },
        { "Description","Description" },
        { "Reason for replacement","Reason for replacement" },
        { "Please enter a barcode or phone number","Please enter a barcode or phone number"},
        { "Please enter a valid quantity for the selected line","Please enter a valid quantity for the selected line"},
        { "Confirmation","Confirmation"},
        { "The invoice includes products that already have discounts applied. By applying a discount to the entire invoice, the product discounts will be overwritten","The invoice includes products that already have discounts applied. By applying a discount to the entire invoice, the product discounts will be overwritten"},
        { "Replacement Page","Replacement Page"},
        { "Add Customer","Add Customer"},
        { "Action Not Authorized","Action Not Authorized"},
        { "PRODUCT BARCODE","PRODUCT BARCODE"},
        { "Discount percentage is not valid","Discount percentage is not valid"},
        { "The Invoice Has Been Processed","The Invoice Has Been Processed"},
        { "Discount By Invoice line" ,"Discount By Invoice line"},
        { "Retrieve Proforma Invoice","Retrieve Proforma Invoice"},
        { "Gross Amount","Gross Amount"},
        { "Tax Amount","Tax Amount"},
        { "Tax Exclusive","Tax Exclusive"},
        { "Proforma Invoice","Proforma Invoice"},
        { "Add","Add"},
        { "OR","OR"},
        { "Your Internet Connection is Currently Unavailable!","Your Internet Connection is Currently Unavailable!"},
        { "ORPlease Ensure That Your Internet Connection is Active and Functioning Properly","Please Ensure That Your Internet Connection is Active and Functioning Properly"},
        { "Create New Credit Note","Create New Credit Note"},
        { "Credit Note Barcode","Credit Note Barcode" },
        { "Are you sure you want to continue? The paid amount with a bank payment is larger than the actual invoice's amount.","Are you sure you want to continue? The paid amount with a bank payment is larger than the actual invoice's amount."},
        { "Pending", "Pending"},
        { "Retrieve Credit Note", "Retrieve Credit Note"},
        { "Hold", "Hold"},
        { "Cancelled", "Cancelled"},
        { "Called", "Called"},
        { "Return", "Return"},
        { "Proforma Pending", "Proforma Pending"},
        { "Proforma Issued", "Proforma Issued"},
        { "Unknown Status", "Unknown Status"},
        { "Confirm", "Confirm" },
        { "Grand Total", "Grand Total"},
        { "Upgrade in Progress", "Upgrade in Progress"},
        { "The current cached application is not up-to-date. We strongly encourage you to verify and confirm the update process.", "The current cached application is not up-to-date. We strongly encourage you to verify and confirm the update process."},
        { "Select a Name", "Select a Name" },
        { "Change Language", "Change Language" },
        { "LogIn", "LogIn" },
        { "Choose additional currencies", "Choose additional currencies" },
        { "Please select a country", "Please select a country" },
        { "Please select a shift to access the Z-Report (End-of-day report).", "Please select a shift to access the Z-Report (End-of-day report)." },
        { "Are you certain about your decision to print the Z-Report?", "Are you certain about your decision to print the Z-Report?" },
        { "Close", "Close" },
        { "Information", "Information" },
        { "Printer", "Printer" },
        { "Display", "Display" },
        { "Cash Drawer", "Cash Drawer" },
        { "Remarks", "Remarks" },
        { "Machine Name", "Machine Name" },
        { "Left Margin", "Left Margin" },
        { "Top Margin", "Top Margin" },
        { "Machine Setup", "Machine Name" },
        { "Port", "Port" },
        { "Lines Per Page", "Lines Per Page" },
        { "Cash Drawer Connected", "Cash Drawer Connected" },
        { "Printer Connected", "Printer Connected" },
        { "Are You Sure? You Want To Discard The Changes.", "Are You Sure? You Want To Discard The Changes."},
        { "Product Images", "Product Images" },
        { "Supplier Name", "Supplier Name" },
        { "Mobile", "Mobile"},
        { "phone", "phone" },
        { "Country", "Country"},
        { "Website", "Website"},
        { "Tax Registration Number", "Tax Registration Number" },
        { "Commercial Registration", "Commercial Registration" },
        { "Default Currency", "Default Currency" },
        { "Is Active", "Is Active"},
        { "Print Z Report", "Print Z Report"},
        { "Print Sold & Return items Report", "Print Sold & Return items Report"},
        { "Print Canceled Invoices Report", "Print Canceled Invoices Report"},
        { "Print Voided Items Report", "Print Voided Items Report"},
        { "An error occurred while saving changes. Please try again later.", "An error occurred while saving changes. Please try again later."},
        { "Changes has Been Saved Successfully", "Changes has Been Saved Successfully"},
        { "Page Refreshed Successfully", "Page Refreshed Successfully"},
        { "Filter By", "Filter By" },
        { "Sales Tax", "Sales Tax" },
        { "Purchase Tax", "Purchase Tax" },
        { "It compares the expected amount of money the user should have against the actual cash in the register; a result of zero indicates no discrepancies,a positive amount suggests that the cashier has taken more money than intended, and a negative amount indicates that there is less money than expected, suggesting a shortfall.", "It compares the expected amount of money the user should have against the actual cash in the register; a result of zero indicates no discrepancies,a positive amount suggests that the cashier has taken more money than intended, and a negative amount indicates that there is less money than expected, suggesting a shortfall." },
        { "The user's machine is automatically selected if they are associated with one." , "The user's machine is automatically selected if they are associated with one."},
        { "Unable to access the back office offline. Please check your internet connection", "Unable to access the back office offline. Please check your internet connection"},
        { "Working Offline", "Working Offline" },
        { "Connection", "Connection" },
        { "N/A", "N/A" },
        { "There is Offline Data Waiting To be synced", "There is Offline Data Waiting To be synced" },
        { "Re-Login to continue Shift", "Re-Login to continue Shift" },
        { "SYNC", "SYNC" },
        { "Clear", "Clear" },
        { "Would you like to return to the current ongoing invoice?", "Would you like to return to the current ongoing invoice?" },
        { "Are you sure? You want to perform cashback and settle?", "Are you sure? You want to perform cashback and settle?" },
        { "Inventory", "Inventory" },
        { "Customers", "Customers" },
        { "Purchases", "Purchases" },
        { "Sales Summary", "Sales Summary" },
        { "Credit sales", "Credit sales" },
        { "CANNOT DELETE BARCODE during an active shift!", "CANNOT DELETE BARCODE during an active shift!" },
        { "Print type", "Print type" },
        { "Paperless", "Paperless"},
        { "Print", "Print" },
        { "Both", "Both" },
        { "Tax Declaration Reports", "Tax Declaration Reports" },
        { "Saved Successfully", "Saved Successfully" },
        { "Category Code Must at least 2 characters", "Category Code Must at least 2 characters" },

    };
    /// <summary>
    /// Arabic table, consulted whenever IsEnglish is false and no per-screen table answers the
    /// lookup. Its key set differs from english: keys such as "Profile" and "Go Back" exist only
    /// here, so in English those lookups return null. The reverse holds for keys found only in
    /// english. A key must match character for character, spaces and case included. The "language"
    /// entry here holds the English switch label.
    /// </summary>
    public Dictionary<string, string> arabic = new Dictionary<string, string>() {
        { "Optimizing The Billing Section To Deliver An Exceptional Work Experience For You", "تحميل الفوترة لتقديم تجربة عمل لا مثيل لها" },
        { "Dashboard", "لوحة المعلومات" },
        { "Profile", "الملف الشخصي" },
        { "Go Back", "العودة" },
        { "Log Out", "الخروج" },
        { "LogOut?", "الخروج؟" },
        { "Back Office", "الإدارة" },
        { "Point of Sale", "نقاط البيع" },
        { "Welcome", "مرحبًا" },
        { "Which module are you interested in accessing?", "ما هو النظام الذي ترغب في الوصول اليه ؟" },
        { "Cant Update an Invoice With a Discount", "لايمكن تعديل الفاتورة المخفضه" },
        { "Invalid Service Amount", "قيمة الخدمة خطأ" },
        { "LINE", "سطر" },
        { "ITEM CODE", "رمز الصنف" },
        { "DESCRIPTION", "الوصف" },
        { "PRICE", "السعر" },
        { "QTY", "الكمية" },
        { "TAX", "الضريبة" },
        { "AMOUNT", "المبلغ" },
        { "Discount Amount", "مبلغ الخصم" },
        { "DiscountV2", "الخصم" },
        { "LINE:", "السطر" },
        { "ITEM QUANTITIES:", "كميات الصنف :" },
        { "Total", "الإجمالي" },
        { "Paid", "المدفوع" },
        { "Balance", "المتبقي" },
        { "POS", "نقاط البيع : " },
        { "Shift", "الوردية #: " },
        { "Shift Date", "التاريخ: " },
        { "Invoice No", "رقم الفاتورة: " },
        { "Clerk", "الكاشير: " },
        { "Time", "الوقت: " },
        { "Retrieve Hold Invoice", "استرداد فاتورة معلقة" },
        { "language", "Switch Language" },
        { "Barcode", "باركود" },
        { "Locked", "مقفل" },
        { "State", "حالة نقطة البيع: " },
        { "Retrieve Replacement Amount", "استرداد مبلغ الاستبدال" },
        { "The Printer is Currently Offline!", "حاليًا الطابعة غير متصلة!" },
        { "Warning", "تحذير" },
        { "Error", "خطأ" },
        { "User ID", "معرّف المستخدم" },
        { "ID", "المعرّف" },
        { "Password", "كلمة المرور" },
        { "Invalid Credentials", "البيانات خاطئة" },
        { "Visit", "قم بزيارة " },
        { "Powered By", "مدعوم بواسطة" },
        { "Submit", "دخول" },
        { "DashBoard", "لوحة التحكم" },
        { "Sign Out", "تسجيل الخروج" },
        { "Date", "تاريخ" },
        { "Previous Sessions", "الجلسات السابقة" },
        { "Payment processing has commenced.", "بدأت عملية الدفع" },
        { "Not Authorized", "ما عندك تخويل للمواصلة" },
        { "Amount is null", "الرجاء إدخال المبلغ." },
        { "No InvoiceDetails have been entered", "لم تدخل تفاصيل الفاتورة" },
        { "Invoice has been paid", "دُفعت الفاتورة" },
        { "Product was not found", "لا وجود للصنف" },
        { "The barcode field is empty.", "حقل الباركود فارغ" },
        { "The invoice you are looking for could not be found.", "لم يعثر على الفاتورة" },
        { "Kindly complete your current transaction before proceeding further.", "الرجاء إكمال العملية قبل المتابعة." },
        { "The credit note you are looking for could not be found.", "لم يعثر على فاتورة الاستبدال." },
        { "Refund Period Exceeded! Whole Amount can't be refunded", "فترة الإرجاع أنتهت! لا يمكن ارجاع المبلغ كله." },
        { "The quantity entered is invalid.", "خطأ في الكمية المدخلة." },
        { "Starts", "يبدأ " },
        { "Ends", "ينتهي" },
        { "Code", "الرمز" },
        { "Product", "الصنف" },
        { "Ok", "موافق" },
        { "The barcode field requires your attention. Kindly provide the necessary information", "يرجى توفير المعلومات اللازمة في حقل الباركود." },
        { "Cancel", "إلغاء" },
        { "Max Product Quantity Reached!", "الكمية المسموحة للصنف بلغت حدها!" },
        { "Invalid Operation", "عملية خاطئة" },
        { "Clerk Credentials", "بيانات تسجيل الدخول للكاشير" },
        { "Access", "الدخول" },
        { "Please provide a password to proceed.", "الرجاء تسجيل كلمة مرور للمتابعة." },
        { "Manager Credentials", "بيانات دخول المدير" },
        { "Discount", "الخصم" },
        { "DISCOUNT", "الخصم"},
        { "Amount", "المبلغ" },
        { "Percent", "النسبة المئوية " },
        { "Line No (Optional)", "رقم السطر (اختياري)" },
        { "Line No", "رقم السطر" },
        { "Discount Percentage Exceeded", "تم تجاوز نسبة الخصم المسموحة" },
        { "Margin", "هامش" },
        { "FIND", "البحث" },
        { "BILL CODE", "رمز الفاتورة" },
        { "Message:", "الرسالة:" },
        { "The replacement does not contain any lines. Kindly check and revise as needed.", "يرجى التحقق من فاتورة الاستبدال لخلوها من العناصر." },
        { "A line item has an invalid quantity. Kindly check and revise as necessary.", "يرجى التحقق من الأصناف لاحتواء أحدهم كمية خاطئة." },
        { "Replacement Completed", "اكتملت عملية الاستبدال." },
        { "Currency", "العملة" },
        { "OPTIONS", "الخيارات" },
        { "PAYMENT", "الدفع" },
        { "Connect Printer", "توصيل الطابعة" },
        { "Billing", "الفواتير" },
        { "Calculator", "الحاسبة" },
        { "Price Check", "فحص السعر" },
        { "Product Price Check", "فحص سعر الصنف" },
        { "Enter", "ادخال" },
        { "Enter barcode...", "أدخل الباركود..." },
        { "Open Drawer", "فتح الدرج" },
        { "We Have Detected An Active Session. Would You Like To End It?", "يوجد جلسة نشطة. هل تريد إنهاؤها؟" },
        { "Invoice has been issued", "أصدرت الفاتورة" },
        { "No PerForma Invoice Details Have Been Entered", ".لا وجود لأية تفاصيل فاتورة غير مدفوعة" },
        { "Customer Details", "معلومات العميل" },
        { "Name", "الاسم" },
        { "Phone Number", "رقم الهاتف" },
        { "Alt. Phone Number", "رقم الهاتف الثاني" },
        { "Name And Phone Fields Are Required!", " حقول الاسم ورقم الهاتف إلزامية!" },
        { "Notes", "ملاحظات" },
        { "Next", "التالي" },
        { "Done", "تم" },
        { "Building Name/Number", "اسم/رقم المبنى" },
        { "Apartment Number", "رقم الشقة" },
        { "Road", "الطريق" },
        { "Block/Zip Code", "الرقم البريدي/رمز المنطقة" },
        { "Additional Directions", "تعليمات إضافية" },
        { "Area", "منطقة" },
        { "Some Fields Are Incomplete!", "بعض الحقول ناقصة!" },
        { "Address", "العنوان" },
        { "Personal Information", "معلومات شخصية" },
        { "Name, Phone, And Countries Fields Are Required!", "الاسم، رقم الهاتف، وحقل الدولة مطلوبين!" },
        { "Phone Number or Country Is Not Valid", "رقم الهاتف أو الدولة غير صحيحة." },
        { "Back", "العودة" },
        { "BACK", "العودة" },
        { "Customer Info", "معلومات العملاء" },
        { "Delivery", "توصيل" },
        { "Parts Of The Day", "أوقات اليوم" },
        { "Delivery Date", "تاريخ التسليم" },
        { "Bill", "فاتورة" },
        { "Retrieve Performa Invoice", "استرداد الفاتورة الغير مدفوعة" },
        { "Barcode or Phone Number", " الباركود أو رقم الهاتف" },
        { "Warning: The Delivery is Not Enabled! Customer Needs to Pickup.", "تحذير: خاصية التوصيل مقفلة! لابد من الاستلام من المحل." },
        { "Selected Delivery Slot", "الفترة المحددة لتوصيل الطلبية" },
        { "Invoice Replacement is Disabled.", "تعذر استبدال الفاتورة حاليًا." },
        { "Tax Inclusive", "شامل الضريبة" },
        { "Total Amount", "المبلغ الإجمالي" },
        { "Performa Invoice", "الفاتورة الغير مدفوعة" },
        { "Slot(s) Remaining", "الفترة/الفترات المتبقية" },
        { "Whole Amount can't be refunded", ".لا يمكن استرداد المبلغ كله" },
        { "Printing of the invoice is not possible until payment is made.", ".لا يمكن طباعة الفاتورة حتى يتم الدفع" },
        { "Printing of the invoice is not possible until it has been issued.", ".لا يمكن طباعة الفاتورة حتى يتم إصدارها" },
        { "OFFLINE MODE: Please Contact IT Departmant", "العمل بدون انترنت فُعل : يرجى التواصل مع قسم تقنية المعلومات" },
        { "Logout Successful!", "!سُجل الخروج بنجاح" },
        { "Connected", "متصل" },
        { "Disconnected", "غير متصل" },
        { "Alert", "تنبيه" },
        { "The Creation of Proforma Invoice is Not Feasible in Offline Mode.", ".لا يمكن إنشاء فاتورة غير مدفوعة في وضع عدم الاتصال" },
        { "Loading...", "...جارِ التحميل " },
        { "Connect & Sync", "الاتصال والمزامنة" },
        { "Print X Report", "اطبع تقرير نهاية الوردية للمستخدم" },
        { "Printing the X report will Close this user's session. Are you sure?", "ستؤدي طباعة تقرير نهاية المناوبة إلى إغلاق جلسة هذا المستخدم. أأنت متأكد من ذلك؟" },
        { "Yes", "نعم" },
        { "YES", "نعم" },
        { "Print Report", "طباعة التقرير" },
        { "Generating Report...", "تكوين التقرير..." },
        { "Redirecting...", "إعادة التوجيه..." },
        { "Logging Out The Cashier In 3 Seconds...", "تسجيل الخروج للكاشير خلال 3 ثوان...." },
        { "Logging Out The Cashier In", "تسجيل خروج الكاشير خلال" },
        { "Second(s)", "ثواني" },
        { "Print Invoice", "طباعة" },
        { "Active", "نشط" },
        { "No Shortcut", "لا يوجد اختصار" },
        { "Action Has Been Disabled By Adminsitrator.", "تم تعطيل الإجراء من قبل المدير." },
        { "Checking Credentials","التحقق من بيانات الاعتماد" },
        { "Optimizing The Dashboard To Deliver An Exceptional Work Experience For You", "تحميل لوحة المعلومات لتقديم تجربة عمل استثنائية" },
        { "The device is not authorized to access returns. Please contact IT Support for assistance.","الجهاز غير مصرح له بالوصول إلى المرتجعات. يرجى الاتصال بدعم تكنولوجيا المعلومات للحصول على المساعدة." },
        { "Unhandled Excepetion: Please Contact IT Departmant","خطأ: يرجى التواصل مع قسم تكنولوجيا المعلومات" },
        { "Category", "الفئة" },
        { "Search Product", "البحث عن الصنف" },
        { "Product Name", "اسم الصنف" },
        { "ENTER","إدخال"},
        { "PAY","دفع"},
        { "Close User Shift","إغلاق وردية المستخدم"},
        { "Are you sure? You want to close user's session.","متأكد من إغلاق جلسة المستخدم؟."},
        { "Local API Not Found", "لم يتم العثور على API محلي"},
        { "SKU", "رمز الصنف"},
        { "Quantity", "الكمية"},
        { "Product Foreign Name", "اسم الصنف الأجنبي"},
        { "Product Details", "تفاصيل الصنف"},
        { "PAYMENT INFO", "معلومات الدفع"},
        { "Foreign Payment Methods", "طرق الدفع بالعملات الأجنبية"},
        { "Cash", "نقد"},
        { "Payment Methods", "طرق الدفع"},
        { "Kindly input the amount and choose the suitable payment method", "يرجى إدخال المبلغ واختيار طريقة الدفع المناسبة"},
        { "Enter Loyalty Card Barcode or Contact...", "أدخل باركود بطاقة الولاء أو الاتصال" },
        { "Customer", "العميل"},
        { "Search", "بحث"},
        { "Customer Not Found", "لم يُعثر على العميل"},
        { "Retrieve", "استرجاع"},
        { "Loyalty Barcode", "باركود بطاقة الولاء"},
        { "Customer Name", "اسم العميل"},
        { "Total Loyalty Points", "مجموع نقاط الولاء"},
        { "Registration Location", "موقع التسجيل"},
        { "Edit", "تعديل"},
        { "Redeem", "استرداد"},
        { "Point", "نقطة"},
        { "Should Not  Apply Tax", "غير خاضع للضريبة "},
        { "Is Percentage", "نسبة"},
        { "Save", "حفظ"},
        { "Forgot Password", "نسيت كلمة المرور"},
        { "Change", "تغيير"},
        { "Redeem Points", "استرداد نقاط المكافآت"},
        { "Minimum Required Points To Redeem", "الحد الأدنى من النقاط المطلوبة للاستبدال"},
        { "Add New Customer", "إضافة عميل جديد" },
        { "Customer Email", "البريد الإلكتروني للعميل"},
        { "Name, Country and Phone Fields are Compulsory" , "حقول الاسم والبلد والهاتف إلزامية"},
        { "A valid Email is Required", "البريد إلالكتروني إلزامي" },
        { "Points cannot be redeemed as the invoice balance is zero." ,"لا يمكن استبدال النقاط لأن رصيد الفاتورة صفر"},
        { "CUSTOMER" , "العميل"},
        { "All Fields Are Required!", "جميع الحقول مطلوبة" },
        { "Configure","إعدادات الجهاز"},
        { "Point Of Sale Name", "اسم نقطة البيع"},
        { "The Point of Sale is blocked by the Print Manager", "تم حظر نقطة البيع من قبل برنامج الطباعة"},
        { "Print Manager is not found. Contact IT Support", "لم يُعثر على برنامج مدير الطباعة. اتصل بالدعم الفني" },
        { "The Print Manager has been successfully established and connected", "تم الأتصال ببرنامج الطباعة" },
        { "No Installed Printers Found", "لم يتم العثور على طابعات" },
        { "Printing Invoice...", "جارِ طباعة الفاتورة..." },
        { "Configuration - Not Enough Permission", "إعدادات - لست مخول لإتمام هذه العملية" },
        { "Total Hours Worked", "مجموع ساعات العمل" },
        { "hours", "ساعات العمل" },
        { "and", "و" },
        { "minutes", "دقائق" },
        { "Seconds", "ثواني" },
        { "Invalid Id or Password!", "معرف المستخدم أو كلمة المرور خطأ"},
        { "User Has No Active Shift!", "لا وردية نشطة للمستخدم" },
        { "User has a pending invoice", "المستخدم لديه فاتورة معلقة" },
        { "Device Configuration", "تعريف الجهاز" },
        { "Perform User's Funds Reconciliation", "تسليم صندوق المستخدم" },
        { "Do You Want To Perform User's Funds Reconciliation Now?", "هل تريد إجراء تسليم الصندوق الآن؟" },
        { "Show Numpad", "إظهار لوحة المفاتيح" },
        { "Hide Numpad", "إخفاء لوحة المفاتيح" },
        { "Perform Later IN ERP System", "نفذ العملية في البرنامج الرئيسي لاحقًا" },
        { "Current Password", "كلمة المرور الحالية" },
        { "Change Password", "تغيير كلمة المرور" },
        { "New Password","كلمة مرور جديدة"},
        { "Password was Changed Successfully", "تم تغيير كلمة المرور بنجاح"},
        { "Unable to Change Password! Please Try Again", "فشل تغيير كلمة المرور! يرجى المحاولة مرة أخرى"},
        { "The Barcode Does Not Conform to The Designated PLU Barcode Standards", "الباركود لا يتوافق مع معايير الباركود بي ال يو"},
        { "No", "لا"},
        { "NO", "لا" },
        { "Machine Allocation Does Not Match.", "هذا ليس الجهاز المٌخصص لك"},
        { "Open New Session?", "فتح جلسة جديدة؟"},
        { "No Active Shift Found! Do You Want To Add a New Shift?", "لم يتم العثور على وردية نشطة! هل تريد فتح وردية جديدة؟"},
        { "Machine is being used by another employee!", " الجهاز يُستخدم من قبل موظف آخر"},
        { "Machine does not exist in the records.", "لا وجود للجهاز في السجلات"},
        { "User already has a session in another location!", "لدى المستخدم جلسة في موقع آخر"},
        { "Form - Opening POS User Shift", "فتح وردية مستخدم جديدة"},
        { "Device Information", "معلومات الجهاز"},
        { "Shift Location", "موقع الوردية"},
        { "Please Select Location Here", "الرجاء تحديد الموقع هنا"},
        { "Opening Balance", "الرصيد الافتتاحي"},
        { "Show Denomination", "إظهار فئات العملات"},
        { "Opening Balance By Denominations", "الرصيد الافتتاحي حسب فئات العملات"},
        { "Total Opening Balance", "مجموع الرصيد الافتتاحي"},
        { "Monetary", "النقدية"},
        { "Count", "العدد"},
        { "Discount By Amount", "الخصم حسب المبلغ"},
        { "Discount By Percentage", "الخصم بالنسبة المئوية"},
        { "Discount By line", "الخصم حسب السطر"},
        { "Product is Deactivated! it is Not Meant to be Sold", "تم تعطيل المنتج! من المفترض أن لا يتم بيعه"},
        { "Change Back", "المتبقي"},
        { "Outstanding Balance", "الرصيد غير المسدد"},
        { "Setteled", "المبلغ مكتمل"},
        { "Discount Cannot be Applied to Voided Lines", "لا يمكن تطبيق الخصم على الاصناف الملغاة"},
        { "Invoice Reference", "مرجع الفاتورة" },
        { "REFERENCE", "المرجع" },
        { "Reference Number", "الرقم المرجعي" },
        { "Comment", "التعليق" },
        { "EXIT", "خروج" },
        { "CR NOTE", "فاتورة إستبدال" },
        { "REFUND", "إسترجاع المبلغ" },
        { "HOLD", " تعليق الفاتورة" },
        { "VOID", " إلغاء الصنف" },
        { "CANCEL", " إلغاء الفاتورة" },
        { "KEYBOARD", "لوحة المفاتيح" },
        { "You Can Login Now!","الآن يمكنك تسجيل الدخول" },
        { "Shift Has Been Created Successfully!","أُنشأت الوردية بنجاح" },
        { "Email is Not in A Correct Format","البريد الإلكتروني ليس بتنسيق صحيح" },
        { "Service Price","سعر الخدمة" },
        { "New Price", "سعر جديد" },
        { "Reference Has Been Added Successfully","أُضيف المرجع بنجاح" },
        { "Unable To Add Reference! Please Try Again", "فشل إضافة مرجع! يرجى المحاولة مرة أخرى" },
        { "No Invoice With Matching Invoice is Found", "لم يُعثر على فاتورة مع فاتورة مطابقة" },
        { "Customer Has Been Added Successfully", " أُضيف العميل بنجاح" },
        { "Custom Service","خدمة مخصصة" },
        { "Service","خدمة" },
        { "SERVICE","خدمة" },
        { "Description","وصف" },
        { "Add Customer","إضافة عميل"},
        { "Reason for replacement","سبب الاستبدال" },
        { "Please enter a barcode or phone number","الرجاء إدخال الباركود أو رقم الهاتف" },
        { "Please enter a valid quantity for the selected line","الرجاء إدخال كمية صالحة في السطر المحدد"},
        { "Replacement Page","صفحة الاستبدال"},
        { "The invoice includes products that already have discounts applied. By applying a discount to the entire invoice, the product discounts will be overwritten" , "تتضمن الفاتورة أصناف طُبق عليها خصم. عند تطبيق خصم على الفاتورة كلها سيستبدل الخصم بخصم جديد"},
        { "Action Not Authorized","لست مخول لإتمام العملية" },
        { "PRODUCT BARCODE","باركود الصنف" },
        { "Discount percentage is not valid","نسبة الخصم خطأ" },
        { "The Invoice Has Been Processed","الفاتورة أُستعملت سابقًا"},
        { "Gross Amount","المبلغ الإجمالي"},
        { "Tax Amount","قيمة الضريبة"},
        { "Tax Exclusive","غير شامل للضريبة"},
        { "Proforma Invoice","الفاتورة الغير مدفوعة"},
        { "Add","إضافة"},
        { "OR","أو"},
        { "User Already Has an Active Session!","المستخدم لديه جلسة نشطة"},
        { "Your Internet Connection is Currently Unavailable!","حاليًا لستَ متصل بالانترنت"},
        { "Please Ensure That Your Internet Connection is Active and Functioning Properly","الرجاء التأكد من أنك متصل بالانترنت"},
        { "Create New Credit Note","إنشاء مذكرة ائتمان جديدة"},
        { "Credit Note Barcode","الباركود لمذكرة الائتمان"},
        { "Discount By Invoice line" ,"تخفيض بحسب السطر"},
        { "Retrieve Proforma Invoice","استرداد الفاتورة الغير مدفوعة"},
        { "Are you sure you want to continue? The paid amount with a bank payment is larger than the actual invoice's amount.","متأكد من إتمام العملية؟ ستدفع بمبلغ أعلى من قيمة الفاتورة"},
        { "Pending", "قيد الانتظار"},
        { "Hold", "معلق"},
        { "Cancelled", "ألغيت"},
        { "Called", "أُستدعيت"},
        { "Return", "إرجاع"},
        { "Proforma Pending", "الفاتورة الغير مدفوعة قيد الانتظار"},
        { "Proforma Issued", "تم اصدار فاتورة غير مدفوعة"},
        { "Unknown Status", "حالة مجهولة"},
        { "Confirm", "تأكيد" },
        { "Upgrade in Progress", "جارِ التحديث"},
        { "Retrieve Credit Note", "استرداد مذكرة الائتمان"},
        { "The current cached application is not up-to-date. We strongly encourage you to verify and confirm the update process.", "هناك تحديثات جديدة. نوصي بالتحديث لضمان تجربة مثالية"},
        { "Grand Total", "المجموع الإجمالي"},
        { "Retail Product", "منتج تجزئة" },
        { "Parent Category", "الفئة الرئيسية" },
        { "Select Sub-Category", "اختر الفئة الفرعية" },
        { "Search Categories By Name", "البحث باستخدام اسم الفئة" },
        { "Sub-Category", "الفئة الفرعية" },
        { "No matched Category, do you want to add the category in list?", "لا وجود للفئة، تريد إنشاء فئة جديدة؟" },
        { "ADD NEW", "إضافة" },
        { "Discard", "إلغاء" },
        { "Add as a New Variant?", "إضافة متغير جديد؟" },
        { "Cannot Create Empty Variant", "ادخل اسمًا للفئة" },
        { "New Product Attribute", "صفة صنف جديدة" },
        { "Attribute Name", "اسم الصفة" },
        { "Select a Name", "اختر اسما للصنف" },
        { "Change Language", "تغيير اللغة" },
        { "LogIn", "تسجيل الدخول" },
        { "Unlock Billing Page", "فتح صفحة الفوترة" },
        { "Email", "بريد إلكتروني" },
        { "An email has been sent to you for changing the password", "أرسلنا لك بريد إلكتروني لتغيير كلمة المرور" },
        { "Already have an account", "عندك حساب في سجلاتنا" },
        { "Points Cannot be Redeemed as Min Radeem Limit is Not Met", "لم تستوفي الحد الأدنى لاسترداد النقاط لذا لا يمكن استبدال النقاط"},
        { "Choose additional currencies", "العملات الاضافية" },
        { "Please select a country", "الرجاء اختيار الدولة" },
        { "Please select a shift to access the Z-Report (End-of-day report).", "حدد الوردية لتحصل إلى تقرير Z (تقرير نهاية اليوم)." },
        { "Similar Products", "أصناف مماثلة" },
        { "No Similar Products Found", "لا يوجد أصناف مماثلة" },
        { "Are you certain about your decision to print the Z-Report?", "متأكد من طباعة تقرير نهاية اليوم؟" },
        { "Need Help", "تحتاج مساعدة" },
        { "Read Our Documentation at", "اقرأ دليل المستخدم على" },
        { "GalneZa Documentation", "دليل المستخدم" },
        { "or Open a Support Ticket", "أو افتح تذكرة دعم" },
        { "Here", "هنا" },
        { "Close", "إغلاق" },
        { "Information", "معلومات" },
        { "Printer", "الطابعة" },
        { "Display", "الشاشة" },
        { "Cash Drawer", "درج النقود" },
        { "Machine Setup", "إعدادت الجهاز" },
        { "Remarks", "ملاحظات" },
        { "Left Margin", "الهامش الأيسر" },
        { "Top Margin", "الهامش العلوي" },
        { "Machine Name", "اسم الجهاز" },
        { "Port", "المنفذ" },
        { "Cannot Refund or Settle with Remaining Balance", "لا تستطيع إتمام العملية مع وجود رصيد متبقي" },
        { "Lines Per Page", "أسطر لكل صفحة" },
        { "Cash Drawer Connected", "درج النقود متصل" },
        { "Printer Connected", "الطابعة متصلة" },
        { "Are You Sure? You Want To Discard The Changes.","متأكد من تجاهل التغييرات؟"},
        { "Product Images", "صور الصنف" },
        { "Supplier Name", "اسم المورد" },
        { "Mobile", "الهاتف النقال"},
        { "phone", "الهاتف" },
        { "Keyboard", "لوحة المفاتيح" },
        { "Hide Keyboard", "إخفاء لوحة المفاتيح" },
        { "Show Keyboard", "إظهار لوحة المفاتيح" },
        { "Country", "الدولة" },
        { "Website", "الموقع الإلكتروني" },
        { "Tax Registration Number", "رقم السجل الضريبي" },
        { "Commercial Registration", "السجل التجاري" },
        { "Default Currency", "العملة الافتراضية" },
        { "Is Active", "نشط؟"},
        { "Need Help Learning", "تحتاج مزيد من المعلومات" },
        { "Show Similar Products", "عرض أصناف مماثلة" },
        { "Print Z Report", "طباعة تقرير نهاية اليوم لجميع نقاط البيع" },
        { "Print Sold & Return items Report", "طباعة تقرير الأصناف المباعة والمرتجعة" },
        { "Print Canceled Invoices Report", "طباعة تقرير الفواتير الملغاة" },
        { "Print Voided Items Report", "طباعة تقرير الأصناف الملغاة" },
        { "An error occurred while saving changes. Please try again later.", "حدث خطأ أثناء حفظ المعلومات، يرجى المحاولة مرة آخرى"},
        { "Changes has Been Saved Successfully", "حُفظت التغييرات بنجاح"},
        { "Email, UserName, or User Id", "البريد الإلكتروني أو اسم المستخدم أو معرف المستخدم" },
        { "Email/UserName/User Id", "البريد الإلكتروني / اسم المستخدم / معرف المستخدم" },
        { "Printers Imported", "الطابعات المستوردة" },
        { "Do Not Show Again", "لا تظهر مرة أخرى" },
        { "You don't have the permission to add a customer", "ما عندك تخويل لإضافة عميل" },
        { "Login failed: Invalid User Id/Email or Password", "فشل تسجيل الدخول: معرف مستخدم/بريد إلكتروني أو كلمة مرورخاطئة" },
        { "Login failed: The expiration date has exceeded the grace period", "فشل تسجيل الدخول: أنتهت فترة السماح بعد إنتهاء إشتراكك" },
        { "Login failed: Company Account is Deactivated", "فشل تسجيل الدخول: إشتراك الشركة تعطل" },
        { "Login failed: Email or Id is Required", "فشل تسجيل الدخول: مطلوب البريد الإلكتروني أو المعرف" },
        { "Login failed: The user does not have a machine associated with it", "فشل تسجيل الدخول: المستخدم ليس مربوط بجهاز" },
        { "Login failed: The user lacks sufficient permissions to access the billing page", "فشل تسجيل الدخول: يفتقر المستخدم إلى التخويلات الكافية للوصول إلى صفحة الفوترة" },
        { "Login failed: User's account has been deactivated by an administrator", "فشل تسجيل الدخول: عطل المسؤول حساب المستخدم" },
        { "Updating stock is currently unavailable", "خدمة التحديث المباشر للمخزون غير متاحة" },
        { "Failed to add customer loyalty points.", "فشل إضافة نقاط الولاء للعميل" },
        { "Unexpected Behaviour: Please retry the payment or cancel the invoice and redo it again", "خطأ/ الرجاء اعادة المحاولة أو الغاء الفاتورة وادخالها من جديد" },
        { "Page Refreshed Successfully", "الصفحة تحدثت"},
        { "Filter By", "تصفية بحسب" },
        { "Sales Tax", "ضريبة البيع" },
        { "Purchase Tax", "ضريبة الشراء" },
        { "Subtotal", "المجموع الفرعي" },
        { "Net Amount", "صافي المبلغ" },
        { "Net Subtotal", "صافي المجموع الفرعي" },
        { "REPLACE", "استبدال"},
        { "It compares the expected amount with the actual cash. A zero means no discrepancy, a positive amount indicates excess, and a negative amount signals a shortfall." , "يقارن المبلغ الفعلي بالمتوقع. الصفر يعني عدم وجود تناقض ، الموجب يعني فائض ، والمبلغ السالب يعني عجز"},
        { "The user's machine is automatically selected if they are associated with one." , "سيحدد جهاز المستخدم تلقائيا في حالة ارتباطهما"},
        { "Unable to access the back office offline. Please check your internet connection", "لا يمكن الوصول إلى نظام الإدارة بدون انترنت. يرجى التحقق من اتصالك بالإنترنت"},
        { "Printer - No Paper", "الطابعة - لا يوجد أوراق" },
        { "Report Distribution", "لتوزيع التقرير" },
        { "Legal or Compliance Requirement", "المتطلبات القانونية أو متطلبات الامتثال" },
        { "Stakeholder Request", "طلب من المالك" },
        { "Software Hang", "خلل في البرنامج" },
        { "Other", "أخرى" },
        { "Working Offline", "يعمل دون اتصال" },
        { "Connection", "الاتصال" },
        { "N/A", "لا يوجد" },
        { "There is Offline Data Waiting To be synced", "هناك بيانات غير متصلة بالإنترنت تنتظر المزامنة" },
        { "Re-Login to continue Shift", "أعد تسجيل الدخول لمواصلة المناوبة" },
        { "SYNC", "مزامنة" },
        { "Totals", "المجاميع" },
        { "Clear", "مسح"},
        { "Confirmation", "تاكيد"},
        { "Would you like to return to the current ongoing invoice?", "هل تود العودة إلى الفاتورة الحالية؟" },
        { "Are you sure? You want to perform cashback and settle?", "هل أنت متأكد؟ هل تريد إجراء تسوية الاسترداد النقدي؟" },
        { "Inventory", "المخزون" },
        { "Customers", "العملاء" },
        { "Purchases", "المشتريات" },
        { "Sales Summary", "ملخص المبيعات" },
        { "Credit sales", "مبيعات آجلة" },
        { "CANNOT DELETE BARCODE during an active shift!", "لا يمكن حذف الباركود أثناء الوردية النشطة!" },
        { "Print type", "نوع الطباعة" },
        { "Paperless", "ملف" },
        { "Print", "طباعة" },
        { "Both", "كلاهما" },
        { "Network", "الشبكة" },
        { "SYNC & Work Online", "المزامنة عبر الإنترنت" },
        { "Tax Declaration Reports", "تقرير الإقرار الضريبي" },
        { "IMPORTANT: Please be aware that any Point of Sale (POS) data that has not been synchronized will be permanently deleted.", "هام: يرجى العلم بأن أي بيانات لنقاط البيع لم تتم مزامنتها سيتم حذفها نهائيا." },
        { "Saved Successfully", "تم حفظه بنجاح" },
        { "Category Code Must at least 2 characters", "يجب أن يتكون رمز الفئة من حرفان على الاقل" },
        { "Status", "الحالة" },
        { "Open", "متصلة" },
        { "Closed!", "مغلقة" },
        { "This Website is Blocked!", "الاتصال محظور" },
        { "Waiting for user response...", "بانتظار الاتصال.." },
        { "Printer Status", "حالة الطابعة" },
    };


    /// <summary>
    /// Pass-through to the shared UserDataHelper. Reads and writes go straight to it, so other
    /// holders of that helper see the same dictionary.
    /// </summary>
    public Dictionary<string, ModuleViewModel> UserModules
    {
        get => _UserDataHelper.UserModules;
        set => _UserDataHelper.UserModules = value;
    }
    /// <summary>
    /// Same pass-through as UserModules, for the user's menu list.
    /// </summary>
    public List<UserMenuViewModel> UserMenus
    {
        get => _UserDataHelper.UserMenus;
        set => _UserDataHelper.UserMenus = value;
    }
    /// <summary>
    /// Clears both collections on the shared helper. ChangeLanguage calls this first, so anything
    /// reading UserModules or UserMenus after a language switch finds null until something assigns
    /// them again.
    /// </summary>
    public void ClearModuleMenus()
    {
        // The null-forgiving operator only silences nullable warnings; the value actually stored
        // is null.
        UserModules = null!;
        UserMenus = null!;
    }

    /// <summary>
    /// Field initializers run before this body, so both tables already exist when the body picks
    /// one of them.
    /// </summary>
    public DictionaryService(IJSRuntime JSRuntime, IAppLocalStorageService localStorageService,
                            HttpClientHelper httpClientHelper, LanguageHelper _LanguageHelper, 
                            SyncfusionBlazorService _SyncfusionBlazorService, UserDataHelper _UserDataHelper)
    {
        this.JSRuntime = JSRuntime;
        this.localStorageService = localStorageService;
        _httpClientHelper = httpClientHelper;
        this._LanguageHelper = _LanguageHelper;
        this._SyncfusionBlazorService = _SyncfusionBlazorService;
        this._UserDataHelper = _UserDataHelper;

        // Chooses from whatever the language helper holds at construction time. The saved choice
        // is applied only later by GetCurrentLanguageAsync, so lookups made before that finishes
        // may come from the other table.
        ChosenDictionary = IsEnglish ? english : arabic;
    }

 


    /// <summary>
    /// Returns one shared task for loading the language at startup. The first call starts
    /// GetCurrentLanguageFromCacheAsync and stores its task; every later call returns that same
    /// task. Awaiting it many times therefore reads storage once. A task that faulted stays faulted
    /// for all later callers, because it is never replaced.
    /// </summary>
    public Task GetCurrentLanguageAsync()
    {
        if (initializationTask == null)
        {
            // Stored before it completes, so callers arriving while the storage read is still
            // pending await the same operation instead of starting a second one.
            initializationTask = GetCurrentLanguageFromCacheAsync();
        }
        return initializationTask;
    }

    /// <summary>
    /// Applies a language code to the shared culture state. For example, "ar" gives an Arabic
    /// Culture with LangCode "ar" and passes the helper's right-to-left flag to Syncfusion, but
    /// numbers and dates keep en-US formats because the later steps overwrite them. It does not set
    /// CultureInfo.CurrentCulture; ChangeLanguage sets that itself after calling this.
    /// </summary>
    private void SetCultureInfo(string langCode)
    {
        // A culture built with new CultureInfo(name) is writable, which is why its NumberFormat
        // and DateTimeFormat can be replaced a few lines below.
        _LanguageHelper.Culture = new CultureInfo(langCode);
        // Keeps only the two-letter code, for example "en" for a culture named "en-US".
        _LanguageHelper.LangCode = _LanguageHelper.Culture.TwoLetterISOLanguageName;
        // Read after Culture and LangCode are assigned, so the flag passed here is the helper's
        // value after the new culture is stored.
        _SyncfusionBlazorService.EnableRtl(_LanguageHelper.IsRTL);
        // The language changes text and direction only. Digits, decimal separators and date
        // patterns stay en-US in both languages, so formatting and parsing of amounts and dates
        // behave the same after a switch.
        CultureInfo fixedCultureInfo = new CultureInfo("en-US");
        _LanguageHelper.Culture.NumberFormat = fixedCultureInfo.NumberFormat;
        _LanguageHelper.Culture.DateTimeFormat = fixedCultureInfo.DateTimeFormat;
        // These set the defaults for threads that have no culture of their own yet. The calling
        // thread's current culture is left as it was.
        CultureInfo.DefaultThreadCurrentCulture = _LanguageHelper.Culture;
        CultureInfo.DefaultThreadCurrentUICulture = _LanguageHelper.Culture;
    }

    /// <summary>
    /// Reads the saved code under "BlazorCulture", uses "en" when nothing is saved, applies it, and
    /// picks the matching table. Only "en", in any letter case, selects english; every other saved
    /// value, such as "ar", selects arabic. SetCultureInfo receives the raw saved value either way.
    /// </summary>
    private async Task GetCurrentLanguageFromCacheAsync()
    {
        // GetCurrentLanguageAsync already reuses its task, so this early return matters only if
        // the method is reached by some other path.
        if (_isInitialized)
        {
            return;
        }

        // A null result from storage becomes "en", so a first run with nothing saved starts in
        // English.
        var culture = await localStorageService.GetItemAsync<string>("BlazorCulture") ?? "en";
        SetCultureInfo(culture);
        // ToUpper normalizes the comparison, so "en" and "EN" both select the english table.
        ChosenDictionary = culture.ToUpper() == "EN" ? english : arabic;
        // Set last, so an exception in any earlier step leaves the flag false.
        _isInitialized = true;
    }

    /// <summary>
    /// Plain lookup in the chosen table. An unknown key returns null, not the key itself. A call
    /// with a single argument binds to this overload rather than the one with an optional
    /// screenCode, because C# prefers a candidate that needs no default arguments.
    /// </summary>
    public string GetDictionaryValue(string key)
    {
        return ChosenDictionary.GetValueOrDefault(key);
    }

    /// <summary>
    /// Screen-aware lookup, reached only when a screen code is written in the call. In English, or
    /// with a null code, it behaves exactly like the plain lookup. In Arabic it prefers the
    /// per-screen table: on a cache hit it answers only from that table and returns null for
    /// missing keys without falling back. On a miss it starts a background load and answers this
    /// call from the chosen table.
    /// </summary>
    public string GetDictionaryValue(string key, int? screenCode = null)
    {
        if (screenCode != null)
        {
            if (!IsEnglish)
            {
                Dictionary<string, string>? dictionary;
                // Example: screen 12 in Arabic. The first call misses, queues a load and returns
                // the arabic table's value. Once the load has stored a non-empty table under 12,
                // later calls are answered here from that table alone.
                if (_dictionaryCache.TryGetValue(screenCode.Value, out dictionary))
                {
                    return dictionary.GetValueOrDefault(key);
                }
                // Not awaited, so this call returns at once. Failures inside the load are caught
                // and logged there. A load that finds nothing caches nothing, so each later call
                // for that screen queues another load. If one is already running, the new one
                // leaves through the _isLoading check.
                Task.Run(async () => await PrepareScreenDictionaryAsync(screenCode.Value));
            } 
           
        }
        // Used for English, for calls without a screen code, and for an Arabic call whose screen
        // table is not cached yet.
        return ChosenDictionary.GetValueOrDefault(key);
    }

      
    /// <summary>
    /// Warms the cache for one screen and discards the table itself; the background load in
    /// GetDictionaryValue goes through here.
    /// </summary>
    public async Task PrepareScreenDictionaryAsync(int screenCode)
    {
        await GetScreenDictionaryInternalAsync(screenCode, returnDictionary: false);
    }

    /// <summary>
    /// Same load path, but the caller receives the table. It may return an empty dictionary without
    /// waiting if another load for the same code is already running.
    /// </summary>
    public async Task<Dictionary<string, string>> GetScreenDictionaryAsync(int screenCode)
    {
        return await GetScreenDictionaryInternalAsync(screenCode, returnDictionary: true);
    }
    /// <summary>
    /// Loads one screen's table through three tiers: the in-memory cache, then browser local
    /// storage, then the API. Non-empty results are cached in memory, and API results are also
    /// written to local storage so a later session skips the request. Failures are logged and
    /// produce an empty dictionary, never an exception.
    /// </summary>
    private async Task<Dictionary<string, string>> GetScreenDictionaryInternalAsync(int screenCode, bool returnDictionary)
    {
        // TryAdd acts as the per-screen lock: it returns false while another call still holds the
        // marker for this code.
        var isLoading = _isLoading.TryAdd((screenCode), true);
        if (!isLoading)
        {
            // A caller that finds a load already running does not wait for it. It gets the cached
            // table if one exists, otherwise a new empty dictionary.
            return _dictionaryCache.ContainsKey((screenCode)) ? _dictionaryCache[screenCode] : new();
        }
        try
        {
            // Checked again after taking the marker, because another load may have stored the
            // table between this caller's earlier cache check and now.
            if (_dictionaryCache.ContainsKey(screenCode))
            {
                return _dictionaryCache[screenCode];
            }
            else
            {
                var dictionary = await LoadDictionaryFromLocalStorage(screenCode);
                // A missing or empty stored table falls through to the API instead of being
                // cached, so an empty result is never kept in memory.
                if ((dictionary != null) && (dictionary.Count > 0))
                {
                    _dictionaryCache[screenCode] = dictionary;
                    return dictionary;
                }
                else
                {
                    // Reached only when local storage held nothing usable for this screen code.
                    dictionary = await GetDictionaryFromApi(screenCode);
                    if ((dictionary != null) && (dictionary.Count > 0))
                    {
                        _dictionaryCache[screenCode] = dictionary;
                        // Written under "dictionary_{screenCode}", the key
                        // LoadDictionaryFromLocalStorage reads and ClearLocalStorageCacheAsync
                        // deletes.
                        await SaveDictionaryToLocalStorage(screenCode, dictionary);
                        return dictionary;
                    }
                }
            }

        }
        catch (System.Exception e)
        {
            // One catch covers storage access, JSON parsing and the HTTP call alike; the caller
            // then receives the empty dictionary returned below.
            System.Console.WriteLine($"Error fetching dictionary for screenCode {screenCode}: {e.Message}");
        }
        finally
        {
            // Runs on every path, including the early returns, so the marker is always released
            // and a later call can retry the load.
            _isLoading.TryRemove(screenCode, out _);
        }
        // Reached after an exception, or when neither storage nor the API produced a non-empty
        // table.
        return new Dictionary<string, string>();
    }


    /// <summary>
    /// Requests the table for one screen from the API and turns a null body into an empty
    /// dictionary. The second argument to Get is passed as true.
    /// </summary>
    private async Task<Dictionary<string, string>> GetDictionaryFromApi(int screenid)
    {
        try
        {
            // An exception is logged here and rethrown, so GetScreenDictionaryInternalAsync
            // catches it and logs its message a second time.
            return await _httpClientHelper.Get<Dictionary<string, string>>($"api/Dictionaries/ScreenDictionary/{screenid}", true) ?? new();
        }
        catch (System.Exception e) { Console.WriteLine(e.Message); throw; }
    }


    /// <summary>
    /// Switches between English and Arabic. Steps run in this order: clear user menus, apply the
    /// new culture, set the current thread's culture, empty both screen-table caches, save the
    /// code, and only then swap ChosenDictionary. Until that last step, plain lookups keep
    /// returning the previous language's text. If saving throws, the culture has already changed
    /// but the table has not.
    /// </summary>
    public async Task ChangeLanguage(bool ToDefaultPath = false)
    {
        ClearModuleMenus();
        // Decided from the language in effect before the switch: English gives "ar", and anything
        // else gives "en".
        var newCultureCode = IsEnglish ? "ar" : "en";
        // A separate instance, used only to hand SaveCulture its two-letter name.
        var newCulture = new CultureInfo(newCultureCode);
        SetCultureInfo(newCultureCode);
        // SetCultureInfo only sets the defaults for new threads; this line makes the calling
        // thread use the new culture immediately.
        CultureInfo.CurrentCulture = _LanguageHelper.Culture;
        // Screen tables carry no language in their key, so both the memory cache and the stored
        // copies are emptied. They are refilled on demand after the switch.
        _dictionaryCache.Clear();
        await ClearLocalStorageCacheAsync();
        // Saves the code that GetCurrentLanguageFromCacheAsync reads on the next start.
        await SaveCulture(newCulture);
        
        // Chosen from the new code directly rather than from IsEnglish.
        ChosenDictionary = newCultureCode == "ar" ? arabic : english;
    }

    /// <summary>
    /// Replaces the saved language with the culture's two-letter name, for example "ar" or "en",
    /// which GetCurrentLanguageFromCacheAsync reads back and compares against "EN".
    /// </summary>
    public async Task SaveCulture(System.Globalization.CultureInfo cultureInfo)
    {
        // Removal comes first, so if the following write fails, nothing is saved and the next
        // start falls back to "en".
        await localStorageService.RemoveItemAsync("BlazorCulture");
        // Stored as a plain string rather than a serialized value.
        await localStorageService.SetItemAsStringAsync("BlazorCulture", cultureInfo.TwoLetterISOLanguageName);

    }

    /// <summary>
    /// Serializes the table to JSON and writes it through the browser's localStorage under
    /// "dictionary_{screenCode}", for example "dictionary_12".
    /// </summary>
    private async Task SaveDictionaryToLocalStorage(int screenCode, Dictionary<string, string> dictionary)
    {
        var dictionaryJson = System.Text.Json.JsonSerializer.Serialize(dictionary);
        await JSRuntime.InvokeVoidAsync("localStorage.setItem", $"dictionary_{screenCode}", dictionaryJson);
    }

    /// <summary>
    /// Returns null when the key is absent or its value is empty. Malformed JSON makes Deserialize
    /// throw, and the catch in GetScreenDictionaryInternalAsync turns that into an empty result. A
    /// stored JSON "null" also deserializes to null.
    /// </summary>
    private async Task<Dictionary<string, string>?> LoadDictionaryFromLocalStorage(int screenCode )
    {
        // localStorage.getItem yields null for a key that was never set, which arrives here as a
        // null string.
        var dictionaryJson = await JSRuntime.InvokeAsync<string>("localStorage.getItem", $"dictionary_{screenCode}");
        if (!string.IsNullOrEmpty(dictionaryJson))
        {
            return System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(dictionaryJson);
        }
        return null;
    }

    /// <summary>
    /// Deletes every stored key starting with "dictionary_", which covers all saved screen tables.
    /// The "BlazorCulture" entry and all other keys are left in place. The key list is fetched
    /// once, and the keys are then removed one at a time.
    /// </summary>
    public async Task ClearLocalStorageCacheAsync()
    {
        var keys = await localStorageService.KeysAsync();
        foreach (var key in keys)
        {
            // This prefix must match the key format written by SaveDictionaryToLocalStorage, or
            // stored screen tables would survive a language change.
            if (key.StartsWith("dictionary_"))
            {
                await localStorageService.RemoveItemAsync(key);
            }
        }
    }
}
