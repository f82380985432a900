/*
 * Holds one settable flag, DisableButtons, false until a caller sets it.
 */
namespace GaldaTra.Common.Services.BillingServices
{
    public class PosButtonService
    {
        public bool DisableButtons { get; set; } = false;
    }
}
