// Stand-in for the Ljbc1994.Blazor.IntersectionObserver package (not the real one): renders its
// child content with an IntersectionObserverContext, watches the element the child content puts
// in Context.Ref.Current, and renders again whenever that element enters or leaves the view.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Ljbc1994.Blazor.IntersectionObserver.Components
{
    public class IntersectionObserve : ComponentBase, IAsyncDisposable
    {
        private readonly IntersectionObserverContext context = new();
        private DotNetObjectReference<IntersectionObserve> selfReference;
        private ElementReference observedElement;
        private string observerId;

        [Inject] private IntersectionObserverService ObserverService { get; set; }

        [Parameter] public RenderFragment<IntersectionObserverContext> ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, ChildContent?.Invoke(context));
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The child may hand over another element on a later render; the watch follows it.
            var element = context.Ref.Current;
            if (element.Id == null || (observerId != null && element.Id == observedElement.Id))
                return;
            if (observerId != null)
                await ObserverService.Unobserve(observerId);
            selfReference ??= DotNetObjectReference.Create(this);
            observedElement = element;
            observerId = await ObserverService.Observe(element, selfReference);
        }

        [JSInvokable]
        public void OnIntersectionChanged(bool isIntersecting)
        {
            if (context.IsIntersecting == isIntersecting)
                return;
            context.IsIntersecting = isIntersecting;
            StateHasChanged();
        }

        public async ValueTask DisposeAsync()
        {
            try
            {
                if (observerId != null)
                    await ObserverService.Unobserve(observerId);
            }
            catch (JSDisconnectedException)
            {
            }
            selfReference?.Dispose();
        }
    }
}
