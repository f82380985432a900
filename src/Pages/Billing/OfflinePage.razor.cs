/*
 * Renders a full-page notice at /Offline, shown only to authorized users inside
 * OfflineAlertLayout: a wifi-off SVG icon followed by two headings whose text is looked up in the
 * currently chosen dictionary. The render tree is built by hand rather than from a Razor template,
 * so element nesting, sequence numbers and the scope attribute all have to be kept consistent
 * manually.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.Pages.Billing;

[Authorize]
[Layout(typeof(OfflineAlertLayout))]
[Route("/Offline")]
public class OfflinePage : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to every element here, and also written inside the SVG
    /// markup, so styles keyed to it match the icon, the container and both headings alike.
    /// </summary>
    private const string ScopeAttribute = "b-j28obktsli";

    /// <summary>
    /// Inserted as one raw markup frame, so the renderer does not diff inside it; changing the icon
    /// means editing this string.
    /// </summary>
    private const string WifiOffIconMarkup =
        "<svg version='1.1' xmlns='http://www.w3.org/2000/svg' id='wifi-off' x='0px' y='0px' width='128' height='128' viewBox='0 0 128 128' b-j28obktsli><circle id='circle2' r='13.310177' cy='101.33982' cx='64.17115' fill='#FFFFFF' fill-opacity='0.2' b-j28obktsli></circle>\n        <path d='M 64.171875 50.351562 C 56.761498 50.351562 49.579062 51.832508 42.824219 54.753906 C 36.311638 57.575549 30.496361 61.60802 25.537109 66.738281 L 41.925781 82.585938 C 47.81133 76.500878 55.691463 73.152344 64.15625 73.152344 C 68.9834 73.152344 73.642316 74.261855 77.849609 76.34375 L 77.708984 76.195312 L 91.5 62.570312 L 98.832031 69.396484 L 102.14844 66.083984 C 97.217405 61.153091 91.474747 57.277371 85.076172 54.583984 C 78.449586 51.776592 71.4111 50.351563 64.171875 50.351562 z ' id='path834' fill='#FFFFFF' fill-opacity='0.2' b-j28obktsli></path>\n        <path id='path6' d='m 64.171153,13.32735 c -12.241515,0 -24.126619,2.39398 -35.327688,7.139613 C 18.041417,25.041446 8.3366735,31.582528 0,39.904951 L 16.117569,56.02252 c 6.241817,-6.241818 13.509686,-11.144067 21.589847,-14.56424 8.365175,-3.53418 17.257626,-5.329771 26.435093,-5.329771 18.027166,0 34.999778,6.982855 47.811181,19.665999 L 128,39.591435 C 119.72033,31.368767 110.04409,24.898938 99.29933,20.381459 88.169087,15.707221 76.340986,13.32735 64.171153,13.32735 Z' fill='#FFFFFF' fill-opacity='0.2' b-j28obktsli></path>\n        <polygon transform='matrix(0.14833718,0,0,0.14833718,-0.04594785,8.48508)' points='639.2,559.099 549.7,648.599 616.8,715.7 706.3,626.2 795.8,715.7 862.899,648.599 773.399,559.099 862.899,469.599 795.8,402.5 706.3,492 616.8,402.5 549.7,469.599 ' id='polygon8' fill='#FFFFFF' fill-opacity='0.5' b-j28obktsli><animate attributeName='opacity' dur='2s' values='0.5;1;0.5' repeatCount='indefinite' begin='0.1' b-j28obktsli></animate></polygon></svg>\n\n    ";

    /// <summary>
    /// Set by the component's dependency injection before rendering; the null! only silences the
    /// nullability warning.
    /// </summary>
    [Inject]
    public DictionaryService DictionaryService { get; set; } = null!;

    /// <summary>
    /// Sequence numbers 0 to 13 are fixed literals that increase in source order; Blazor's diffing
    /// compares frames by them, so they must not be computed or reused.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "loading-container");
        builder.AddAttribute(2, ScopeAttribute);
        builder.AddMarkupContent(3, WifiOffIconMarkup);

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex flex-column gap-2 loading");
        builder.AddAttribute(6, ScopeAttribute);

        builder.OpenElement(7, "h2");
        builder.AddAttribute(8, ScopeAttribute);
        // The English sentence is both the lookup key and the text passed as the default.
        builder.AddContent(9, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Your Internet Connection is Currently Unavailable!"));
        builder.CloseElement();

        builder.AddMarkupContent(10, "\n        ");

        builder.OpenElement(11, "h2");
        builder.AddAttribute(12, ScopeAttribute);
        builder.AddContent(13, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Please Ensure That Your Internet Connection is Active and Functioning Properly"));
        builder.CloseElement();

        // Closes the inner flex div, then the outer container; each OpenElement needs exactly one
        // matching close.
        builder.CloseElement();
        builder.CloseElement();
    }
}
