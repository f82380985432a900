/*
 * A response that holds two invoice headers, the called invoice and a new one.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class TwoInvoicesResponeDto
{
    public InvoiceHeaderViewModel CalledInvoice { get; set; }
    public InvoiceHeaderViewModel NewInvoice { get; set; }
}
