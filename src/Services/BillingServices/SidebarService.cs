/*
 * Relays a sidebar collapse flag to one callback; assigning the property replaces any earlier
 * subscriber.
 */
namespace GaldaTra.Common.Services.BillingServices
{
    public class SidebarService
    {
        public Action<bool> OnSidebarCollapseChanged { get; set; }

        public void ChangeSidebarCollapse(bool value)
        {
            if (OnSidebarCollapseChanged != null)
            {
                OnSidebarCollapseChanged(value);
            }
        }
    }
}
