/*
 * Holds the two inputs a parent passes in: a nullable met flag and the condition text.
 */
using Microsoft.AspNetCore.Components;

namespace GaldaTra.Common.Components.ProductComponents
{
    public partial class ConditionMeetComp
    {
        [Parameter]
        public bool? ConditionMeet { get; set; }
        [Parameter]

        public string Condition { get; set; } = string.Empty;
    }
}
