using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.ViewModels.Masters;
using GaldaTra.Common.ViewModels.POS;
using PosProfileView = SoldaRa.PointOfSale.ViewModels.PosProfileView;
using PosProfilePolicyView = SoldaRa.PointOfSale.ViewModels.PosProfilePolicyView;
using LoyaltyPgrmSettingsView = SoldaRa.PointOfSale.ViewModels.LoyaltyPgrmSettingsView;
using PosCustomerView = SoldaRa.PointOfSale.ViewModels.PosCustomerView;

namespace SoldaRa.PointOfSale.Data;

/// <summary>
/// The POS store: the local SQLite copy of what the till needs offline (company, profile, users,
/// permissions, products, shifts, invoices), filled from the server by SQlitePopulatorHelper. Each
/// table is named as its set, as the raw DELETE statements of the callers expect.
/// </summary>
public class POSDbContext(DbContextOptions<POSDbContext> options) : DbContext(options)
{
    public DbSet<CompanyView> Company { get; set; }
    public DbSet<PosProfileView> PosProfile { get; set; }
    public DbSet<PosProfilePaymentView> PosProfilePayment { get; set; }
    public DbSet<PosProfilePolicyView> PosProfilePolicies { get; set; }
    public DbSet<PosDeliveryProfileView> PosDeliveryProfiles { get; set; }
    public DbSet<PosProfileProductView> PosProfileProducts { get; set; }
    public DbSet<CustomerServiceDeviceView> CustomerServiceDevices { get; set; }
    public DbSet<InventoryProductsPolicyView> InventoryProductsPolicies { get; set; }
    public DbSet<WhatsAppPolicyView> WhatsAppPolicies { get; set; }
    public DbSet<LoyaltyPgrmSettingsView> LoyaltyPgrm { get; set; }
    public DbSet<PaymentType> PosPaymentTypes { get; set; }
    public DbSet<Currency> PosCurrencies { get; set; }
    public DbSet<PosCurrencyDenominationView> PosCurrencyDenominations { get; set; }
    public DbSet<PosOpeningBalanceByDenominationDto> OpeningBalanceDenominations { get; set; }
    public DbSet<PosShortcutsView> PosShortcuts { get; set; }
    public DbSet<PosCategoryView> PosCategories { get; set; }
    public DbSet<ProductView> PosProducts { get; set; }
    public DbSet<TagVM> PosTags { get; set; }
    public DbSet<PosMachineView> Machines { get; set; }
    public DbSet<PosUser> PosUsers { get; set; }
    public DbSet<UserPermissions> UserPermissins { get; set; }
    public DbSet<OfflinePassword> OfflinePasswords { get; set; }
    public DbSet<PosShiftUserView> ShiftUsers { get; set; }
    public DbSet<OfflineShift> Shifts { get; set; }
    public DbSet<UserSessionView> UserSessions { get; set; }
    public DbSet<PosCustomerView> PosCustomers { get; set; }
    public DbSet<InvoiceHeaderViewModel> Invoices { get; set; }
    public DbSet<InvoiceDetailViewModel> InvoiceDetails { get; set; }
    public DbSet<InvoicePaymentView> InvoicePayments { get; set; }
    public DbSet<PosInvoiceDesignerView> PosInvoiceDesign { get; set; }
    public DbSet<PosInvoiceTemplate> PosInvoiceTemplates { get; set; }
    public DbSet<PosInvoiceFont> PosInvoiceFonts { get; set; }
    public DbSet<PrinterView> Printer { get; set; }
    public DbSet<LineView> PrinterLines { get; set; }
    public DbSet<SyncLog> SyncLogs { get; set; }
    public DbSet<UserDto> UserDetails { get; set; }

    /// <summary>
    /// Keys of the rows whose id is not named Id: one offline password per user, one permission
    /// row per user and name, templates and fonts by their own ids, a product row per product and
    /// barcode (the server sends one for each barcode of a product); an invoice's lines, payments
    /// and deliveries point at it through their InvoiceHeaderId; a machine's devices go with it; the
    /// profile's delivery settings point at it, as its other settings do, so they are cleared first.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<PosUser>().HasKey(v => v.UserId);
        modelBuilder.Entity<OfflinePassword>().HasKey(v => v.PosUserId);
        modelBuilder.Entity<UserPermissions>().HasKey(v => new { v.UserId, v.PermName });
        modelBuilder.Entity<PosInvoiceTemplate>().HasKey(v => v.ReportId);
        modelBuilder.Entity<PosInvoiceFont>().HasKey(v => v.FontId);
        modelBuilder.Entity<ProductView>().HasKey(v => new { v.Id, v.Barcode });
        modelBuilder.Entity<InvoiceHeaderViewModel>().HasMany(v => v.InvoiceDetails).WithOne().HasForeignKey(v => v.InvoiceHeaderId);
        modelBuilder.Entity<InvoiceHeaderViewModel>().HasMany(v => v.InvoicePayments).WithOne().HasForeignKey(v => v.InvoiceHeaderId);
        modelBuilder.Entity<InvoiceHeaderViewModel>().HasMany(v => v.InvoiceDeliveryDetail).WithOne().HasForeignKey(v => v.InvoiceHeaderId);
        modelBuilder.Entity<PosMachineView>().HasMany(v => v.MachineDevices).WithOne().OnDelete(DeleteBehavior.Cascade);
        modelBuilder.Entity<PosProfileView>().HasOne(v => v.PosDeliveryPolicies).WithOne().HasForeignKey<PosDeliveryProfileView>("PosProfileId");
    }
}
