/*
 * Holds a click callback and an icon CSS class, which stays empty unless the parent sets one.
 */
using Microsoft.AspNetCore.Components;

namespace GaldaTra.Common.Components.Utilities
{
    public partial class DeleteIcon
    {
        [Parameter]
        public EventCallback OnClick { get; set; }

        [Parameter]
        public string IconClass { get; set; } = string.Empty;


    }
}
