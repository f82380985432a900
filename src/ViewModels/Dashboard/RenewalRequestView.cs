/*
 * Dashboard views for tenant subscriptions: a tenant summary with a derived status line,
 * termination reasons with a text fallback, and a machine-limit change request. The derived values
 * are computed on each read from the other properties.
 */
using System;

namespace GaldaTra.Common.ViewModels.Dashboard
{
    public class TenantMinimalView
    {
        public int ID { get; set; }
        public string Name { get; set; } = string.Empty;
        public string BusinessName { get; set; } = string.Empty;
        public string BusinessEmail { get; set; } = string.Empty;
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Nullable, but starts at 0 rather than null.
        /// </summary>
        public int? NumberOfUsers { get; set; } = 0;
        public byte PlanTypeId {  get; set; }
        public byte BillingCycleId {  get; set; }
        public string PlanTypeName {  get; set; } = string.Empty;
        public bool IsPosRequired {  get; set; }
        public int NumberOfDevices {  get; set; }
        public bool IsProduction {  get; set; }
        public string BillingCycleName {  get; set; } = string.Empty;
        public int ExistingMachines {  get; set; }
        public int ExistingUsers {  get; set; }
        public int GracePeriod {  get; set; }
        public int DaysToExpire {  get; set; }
        public int DaysSinceCreation {  get; set; }
        public string RefundReason { get; set; } = string.Empty;
        public int RefundReasonId { get; set; } = 1;
        public int ProcessId { get; set; } = 1;
        public string PhoneNumber { get; set; } = string.Empty;
        public bool AutoRenewal { get; set; }
        public bool IsPendingRequest { get; set; }
        public string RequestStatus {  get; set; } = string.Empty;
        /// <summary>
        /// A pending request status wins; otherwise DaysToExpire decides, so 0 gives "Subscription
        /// Status: Grace" and 3 gives "Subscription Status: Active".
        /// </summary>
        public string ClientSubscriptionStatus
        {
            get
            {
                if (!string.IsNullOrEmpty(RequestStatus)) { return $"Subscription Status: {RequestStatus}"; }
                else
                {
                    var status = DaysToExpire <= 0 ? "Grace" : "Active";                  
                    return $"Subscription Status: {status}";
                }
            }
        }

    }

    
    public class TenantTerminationReasonView
    {
        public byte Id { get; set; }
        public string TerminationReason  { get; set; } = string.Empty;
        public string? TerminationReasonForeign { get; set; }
        /// <summary>
        /// Read-only: returns the foreign text when it is non-empty, otherwise TerminationReason.
        /// </summary>
        public string? TerminationReasonAr { 
            get
            {
                if (!string.IsNullOrEmpty(TerminationReasonForeign)) return TerminationReasonForeign;
                else return TerminationReason;

            } 
        }
        public bool ShowInRefunding { get; set; }

        
    }

    public class TenantMachineUpgradeRequest
    {
        public int ID {  get; set; }
        public int CurrenctMachineLimit {  get; set; }
        public int NewMachineLimit {  get; set; }
        /// <summary>
        /// True only when the new limit exceeds the current one by at least 2: current 3 with new 5
        /// gives true, and new 4 gives false.
        /// </summary>
        public bool IsReductionAllowed
        {
            get
            {
                return NewMachineLimit > CurrenctMachineLimit + 1;
            }
        }
    }
}
