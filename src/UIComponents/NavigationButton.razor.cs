/*
 * Shows an arrow-only MdButton that navigates to Url when clicked. The arrow direction depends on
 * whether it is a back button and on the current text direction. Navigation goes through
 * MdButton's OnClick, so it runs inside MdButton's loading handling rather than through its
 * NavLink parameter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.UIComponents
{
    public class NavigationButton : ComponentBase
    {
        [Parameter]
        public string Url { get; set; } = string.Empty;
        [Parameter]
        public bool IsBack { get; set; } = true;

        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        [Inject]
        public NavigationManager navigationManager { get; set; }

        private string FontAwesomeIconClass 
        {
            get
            {
                // Points left for a back button in left-to-right layout or a forward button in
                // right-to-left layout, and right otherwise. For example, IsRTL true with IsBack
                // true gives the right arrow.
                if ((!_languageHelper.IsRTL && IsBack) || (_languageHelper.IsRTL && !IsBack))
                {
                    return "fa-solid fa-arrow-left";
                }
                else
                {
                    return "fa-solid fa-arrow-right";
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MdButton>(0);
            builder.AddComponentParameter(1, "FontSize", 2d);
            builder.AddComponentParameter(2, "Color", MdButton.Colors.White);
            builder.AddComponentParameter(3, "IconClass", FontAwesomeIconClass);
            // No NavLink or ChildContent is passed, so the button shows only the icon, and a click
            // runs GoToPage as MdButton's OnClick.
            builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create(this, GoToPage));
            builder.CloseComponent();
        }

        public void GoToPage()
        {
            navigationManager.NavigateTo(Url, false, false);
        }
    }
}
