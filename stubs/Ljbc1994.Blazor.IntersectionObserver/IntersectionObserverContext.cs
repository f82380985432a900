// Stand-in for the Ljbc1994.Blazor.IntersectionObserver package (not the real one): what the
// IntersectionObserve component hands to its child content: the element to watch (set by the
// child through Ref.Current) and whether that element is in view.
using Microsoft.AspNetCore.Components;

namespace Ljbc1994.Blazor.IntersectionObserver
{
    public class IntersectionObserverContext
    {
        public ForwardReference Ref { get; } = new();

        public bool IsIntersecting { get; internal set; }
    }

    public class ForwardReference
    {
        public ElementReference Current { get; set; }
    }
}
