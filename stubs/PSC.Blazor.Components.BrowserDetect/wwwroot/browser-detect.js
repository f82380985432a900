// Stand-in for the PSC.Blazor.Components.BrowserDetect package (not the real one).
export function getUserAgent() {
    return navigator.userAgent;
}
