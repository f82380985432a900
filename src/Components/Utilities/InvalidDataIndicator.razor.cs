/*
 * Takes child content and derives a CSS class from two flags: none when not invalid, otherwise a
 * red-text class or a general invalid class.
 */
using Microsoft.AspNetCore.Components;


namespace GaldaTra.Common.Components.Utilities
{
    public partial class InvalidDataIndicator
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; } = null!;

        [Parameter]
        public bool Invalid { get; set; }
        [Parameter]
        public bool TextIsRed { get; set; }

        private string GetClass()
        {
            return Invalid ? (TextIsRed ? "invalid-Text" : "invalid-class") : string.Empty;
        }
    }
}
