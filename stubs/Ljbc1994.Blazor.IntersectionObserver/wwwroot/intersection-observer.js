// Stand-in for the Ljbc1994.Blazor.IntersectionObserver package (not the real one): one browser
// IntersectionObserver per watched element, reporting each change to the .NET component.
const observers = new Map();

export function observe(id, element, dotNetRef) {
    if (!element) {
        return;
    }
    const observer = new IntersectionObserver(entries => {
        const entry = entries[entries.length - 1];
        dotNetRef.invokeMethodAsync("OnIntersectionChanged", entry.isIntersecting);
    });
    observer.observe(element);
    observers.set(id, observer);
}

export function unobserve(id) {
    const observer = observers.get(id);
    if (observer) {
        observer.disconnect();
        observers.delete(id);
    }
}
