// Stand-in for Syncfusion Blazor (not the real package): the dialog (header, content, footer and
// buttons while Visible, two-way Visible, ShowAsync/HideAsync, the close event) and the tooltip.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;

namespace Syncfusion.Blazor.Popups
{
    public enum Position { TopLeft, BottomLeft, BottomCenter, BottomRight, RightCenter }

    /// <summary>
    /// This class has no Cancel, so an OnClose handler cannot keep the dialog open; in Syncfusion,
    /// setting Cancel in this event stops the close.
    /// </summary>
    public class BeforeCloseEventArgs
    {
    }

    public class SfDialog : SfBaseComponent
    {
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string MinHeight { get; set; }
        [Parameter] public string Target { get; set; }
        [Parameter] public bool IsModal { get; set; }
        [Parameter] public bool ShowCloseIcon { get; set; }
        [Parameter] public bool CloseOnEscape { get; set; } = true;
        [Parameter] public bool AllowDragging { get; set; }
        [Parameter] public bool AllowPrerender { get; set; }
        [Parameter] public bool EnableResize { get; set; }
        [Parameter] public EventCallback<KeyboardEventArgs> OnKeyDown { get; set; }

        internal DialogEvents Events;

        private bool? _given;

        /// <summary>A Visible that the parent passes again unchanged leaves what ShowAsync or HideAsync did.</summary>
        public override Task SetParametersAsync(ParameterView parameters)
        {
            var shown = Visible;
            parameters.SetParameterProperties(this);
            if (parameters.TryGetValue<bool>(nameof(Visible), out var given))
            {
                if (given == _given) Visible = shown;
                _given = given;
            }
            return base.SetParametersAsync(ParameterView.Empty);
        }

        /// <summary>
        /// isFullScreen is ignored here.
        /// </summary>
        public async Task ShowAsync(bool? isFullScreen = null)
        {
            if (Visible) return;
            Visible = true;
            await VisibleChanged.InvokeAsync(true);
            // A caller may go on off the renderer's thread (the invoice lookup awaits with ConfigureAwait(false)).
            await InvokeAsync(StateHasChanged);
        }

        public Task HideAsync() => Close();

        private async Task Close()
        {
            if (!Visible) return;
            if (Events != null) await Events.OnClose.InvokeAsync(new BeforeCloseEventArgs());
            Visible = false;
            await VisibleChanged.InvokeAsync(false);
            StateHasChanged();
        }

        private async Task KeyDown(KeyboardEventArgs e)
        {
            await OnKeyDown.InvokeAsync(e);
            if (CloseOnEscape && e.Key == "Escape") await Close();
        }

        // The header, content and footer templates and the buttons render where they are declared,
        // inside the dialog box; a flex order puts them in place.
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible) return;
            b.OpenElement(10, "div");
            b.AddAttribute(11, "class", "e-dlg-container");
            if (IsModal) { b.OpenElement(12, "div"); b.AddAttribute(13, "class", "e-dlg-overlay"); b.CloseElement(); }
            var style = "display:flex;flex-direction:column;" + (Width != null ? $"width:{Width};" : "")
                + (Height != null && Height != "auto" ? $"height:{Height};" : "") + (MinHeight != null ? $"min-height:{MinHeight};" : "");
            // Target, AllowDragging, EnableResize and DialogPositionData are ignored: the box
            // stays where it is rendered and cannot be moved or resized.
            OpenRoot(b, "div", "e-dialog e-popup" + (IsModal ? " e-dlg-modal" : ""), style);
            b.AddAttribute(14, "role", "dialog");
            b.AddAttribute(15, "tabindex", "-1");
            b.AddAttribute(16, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyDown));
            if (ShowCloseIcon)
            {
                b.OpenElement(20, "div");
                b.AddAttribute(21, "class", "e-dlg-header-content");
                b.AddAttribute(22, "style", "order:0");
                b.OpenElement(26, "button");
                b.AddAttribute(27, "type", "button");
                b.AddAttribute(28, "class", "e-dlg-closeicon-btn");
                b.AddAttribute(29, "aria-label", "Close");
                b.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                b.AddContent(31, "×");
                b.CloseElement();
                b.CloseElement();
            }
            b.OpenComponent<CascadingValue<SfDialog>>(50);
            b.AddAttribute(51, "Value", this);
            b.AddAttribute(52, "IsFixed", true);
            b.AddAttribute(53, "ChildContent", ChildContent);
            b.CloseComponent();
            b.CloseElement();
            b.CloseElement();
        }

        internal static void Part(RenderTreeBuilder b, int seq, string cls, int order, RenderFragment content)
        {
            if (content == null) return;
            b.OpenRegion(seq);
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", cls);
            b.AddAttribute(2, "style", $"order:{order}");
            b.AddContent(3, content);
            b.CloseElement();
            b.CloseRegion();
        }
    }

    public class DialogTemplates : ComponentBase
    {
        [Parameter] public RenderFragment Header { get; set; }
        [Parameter] public RenderFragment Content { get; set; }
        [Parameter] public RenderFragment FooterTemplate { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            SfDialog.Part(b, 0, "e-dlg-header-content e-dlg-header", 0, Header);
            SfDialog.Part(b, 1, "e-dlg-content", 1, Content);
            SfDialog.Part(b, 2, "e-footer-content", 2, FooterTemplate);
        }
    }

    public class DialogEvents : ComponentBase
    {
        [CascadingParameter] internal SfDialog Dialog { get; set; }
        [Parameter] public EventCallback<BeforeCloseEventArgs> OnClose { get; set; }
        protected override void OnInitialized() { if (Dialog != null) Dialog.Events = this; }
    }

    public class DialogPositionData : ComponentBase
    {
        [Parameter] public string X { get; set; }
        [Parameter] public string Y { get; set; }
    }

    public class DialogButtons : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => SfDialog.Part(b, 0, "e-footer-content", 3, ChildContent);
    }

    public class DialogButton : ComponentBase
    {
        [Parameter] public string Content { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public string IconCss { get; set; }
        [Parameter] public IconPosition IconPosition { get; set; }
        [Parameter] public bool IsPrimary { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<SfButton>(0);
            b.AddAttribute(1, "Content", Content);
            b.AddAttribute(2, "CssClass", CssClass);
            b.AddAttribute(3, "IconCss", IconCss);
            b.AddAttribute(4, "IconPosition", IconPosition);
            b.AddAttribute(5, "IsPrimary", IsPrimary);
            b.AddAttribute(7, "OnClick", OnClick);
            b.CloseComponent();
        }
    }

    /// <summary>
    /// A tooltip: its content shows in a box while opened, by code (OpensOn "Custom"), by a click on
    /// what it wraps (OpensOn "Click", a second click closes it), or else as the title of what it
    /// wraps. CloseAsync closes it once the CloseDelay (ms) has passed, unless it was opened again.
    /// </summary>
    public class SfTooltip : SfBaseComponent
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public string Content { get; set; }
        [Parameter] public RenderFragment ContentTemplate { get; set; }
        [Parameter] public string Target { get; set; }
        [Parameter] public string OpensOn { get; set; }
        [Parameter] public Position Position { get; set; }
        [Parameter] public double CloseDelay { get; set; }

        private bool _open;
        private int _opened;

        public Task OpenAsync(object element = null, object animation = null) { _opened++; _open = true; StateHasChanged(); return Task.CompletedTask; }

        public Task CloseAsync(object animation = null)
        {
            var opened = _opened;
            if (CloseDelay <= 0) Close();
            else _ = Task.Delay(TimeSpan.FromMilliseconds(CloseDelay)).ContinueWith(_ => InvokeAsync(() => { if (opened == _opened) Close(); }));
            return Task.CompletedTask;
        }

        private void Close() { _open = false; StateHasChanged(); }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "div", "e-tooltip");
            // Unless OpensOn is Custom or Click, the content only becomes the native title
            // attribute, not a styled popup shown on hover, and Target is ignored, so the tooltip
            // applies only to what it wraps.
            if (Content != null && OpensOn is not ("Custom" or "Click")) b.AddAttribute(10, "title", Content);
            if (OpensOn == "Click") b.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _open ? CloseAsync() : OpenAsync()));
            b.AddContent(11, ChildContent);
            // A tooltip with nothing to show shows no box.
            if (_open && (Content != null || ContentTemplate != null))
            {
                b.OpenElement(12, "div");
                b.AddAttribute(13, "class", $"e-tooltip-wrap e-popup e-{Position.ToString().ToLowerInvariant()}");
                b.AddAttribute(14, "role", "tooltip");
                b.AddEventStopPropagationAttribute(18, "onclick", true);
                if (ContentTemplate != null) b.AddContent(15, ContentTemplate);
                else b.AddContent(16, Content);
                b.CloseElement();
            }
            b.CloseElement();
        }
    }
}
