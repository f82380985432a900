/*
 * Invokes the AsyncOpertaion callback once, after the first render; later renders skip it because
 * firstRender is then false.
 */
using Microsoft.AspNetCore.Components;

namespace GaldaTra.Common.Components.Utilities
{
    public partial class AsyncOperation
    {

        [Parameter]
        public EventCallback AsyncOpertaion { get; set; }

        protected override void OnAfterRender(bool firstRender)
        {
            if (firstRender)
            {
                AsyncOpertaion.InvokeAsync();
            }
            return;
        }
    }
}
