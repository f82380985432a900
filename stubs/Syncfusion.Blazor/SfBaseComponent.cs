// Stand-in for Syncfusion Blazor (not the real package): the base of every component, the
// service registration and the shared enums.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;

namespace Syncfusion.Blazor
{
    /// <summary>Common parameters; extra HTML attributes land on the root element.</summary>
    public abstract class SfBaseComponent : ComponentBase
    {
        [Inject] protected IServiceProvider Services { get; set; }

        [Parameter] public string ID { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public bool EnableRtl { get; set; }
        [Parameter] public bool EnablePersistence { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        protected bool IsRtl => EnableRtl || (Services?.GetService<SyncfusionBlazorService>()?.IsRtl ?? false);

        /// <summary>Opens the root element with the id, classes, direction and extra attributes.</summary>
        protected void OpenRoot(RenderTreeBuilder b, string tag, string cls, string style = null)
        {
            b.OpenElement(0, tag);
            b.AddMultipleAttributes(1, AdditionalAttributes);
            if (!string.IsNullOrEmpty(ID)) b.AddAttribute(2, "id", ID);
            var extra = AdditionalAttributes != null && AdditionalAttributes.TryGetValue("class", out var c) ? " " + c : "";
            b.AddAttribute(3, "class", $"{cls} {CssClass}{extra}".Trim());
            if (IsRtl) b.AddAttribute(4, "dir", "rtl");
            if (style != null) b.AddAttribute(5, "style", style);
        }
    }

    /// <summary>Settings shared by all components.</summary>
    public class SyncfusionBlazorService
    {
        internal bool IsRtl { get; private set; }

        public void EnableRtl(bool enable = true) => IsRtl = enable;
    }

    /// <summary>Supplies the components' own texts in the user's language.</summary>
    public interface ISyncfusionStringLocalizer
    {
        string GetText(string key);
        System.Resources.ResourceManager ResourceManager { get; }
    }

    public static class SyncfusionBlazorExtensions
    {
        public static IServiceCollection AddSyncfusionBlazor(this IServiceCollection services)
        {
            services.AddSingleton<SyncfusionBlazorService>();
            return services;
        }
    }

    public enum Adaptors { JsonAdaptor, UrlAdaptor, WebApiAdaptor, CustomAdaptor }

    public enum Operator { None, Equal, Contains, StartsWith }

    public enum Theme { Material }

    public enum AnimationEffect { SlideLeftIn, None }
}
