/*
 * Renders a status badge whose CSS class comes from a color. For module codes "INV" and "ACC",
 * OnParametersSet replaces the Color parameter with a color derived from StatusId. Any other code
 * keeps the Color passed in, which is green by default. SetColor then turns the enum into the
 * class name that follows "status".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.UIComponents;

public class Status : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        // For example, ModuleCode "ACC" with StatusId 4 becomes Gold, giving the class "status
        // gold".
        builder.AddAttribute(1, "class", "status " + SetColor());
        builder.AddAttribute(2, "b-wk97m1te32");
        builder.AddContent(3, StatusName);
        builder.AddMarkupContent(4, "\n    ");
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }

    [Parameter]
    public byte StatusId { get; set; }

    [Parameter]
    public string StatusName { get; set; } = string.Empty;

    [Parameter]
    public Colors Color { get; set; } = Colors.Green;

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public string ModuleCode { get; set; } = string.Empty;

    /// <summary>
    /// Runs before each render that follows new parameters, so for these two codes the mapping
    /// overrides whatever Color the parent set.
    /// </summary>
    protected override void OnParametersSet()
    {
        switch (ModuleCode)
        {
            // INV ids outside the listed cases, such as 5, fall to Blue. Ids 2 and 8 share Green,
            // 22 and 25 share DarkGreen, and 111 maps to Clear.
            case "INV":
                switch (StatusId)
                {
                    case 1:
                        Color = Colors.Blue;
                        break;
                    case 2:
                        Color = Colors.Green;
                        break;
                    case 3:
                        Color = Colors.Yellow;
                        break;
                    case 8:
                        Color = Colors.Green;
                        break;
                    case 111:
                        Color = Colors.Clear;
                        break;
                    case 21:
                        Color = Colors.Red;
                        break;
                    case 25:
                    case 22:
                        Color = Colors.DarkGreen;
                        break;
                    default:
                        Color = Colors.Blue;
                        break;
                }
                break;
            // Each ACC id from 0 to 9 has a color, with 0 and 8 both Red. Ids of 10 and above fall
            // to Blue.
            case "ACC":
                switch (StatusId)
                {
                    case 0: Color = Colors.Red; break;
                    case 1: Color = Colors.LightGray; break;
                    case 2: Color = Colors.Teal; break;
                    case 3: Color = Colors.LightYellow; break;
                    case 4: Color = Colors.Gold; break;
                    case 5: Color = Colors.Green; break;
                    case 6: Color = Colors.Purple; break;
                    case 7: Color = Colors.Indigo; break;
                    case 8: Color = Colors.Red; break;
                    case 9: Color = Colors.Orange; break;
                    default: Color = Colors.Blue; break;
                }
                break;
        }
    }

    /// <summary>
    /// Maps each enum member to a lowercase class, with hyphens in two-word names. A value outside
    /// the declared members, such as one cast from an int, yields "blue".
    /// </summary>
    public string SetColor()
    {
        return Color switch
        {
            Colors.Yellow => "yellow",
            Colors.LightYellow => "light-yellow",
            Colors.Blue => "blue",
            Colors.Red => "red",
            Colors.Green => "green",
            Colors.DarkGreen => "darkgreen",
            Colors.Gray => "gray",
            Colors.LightGray => "light-gray",
            Colors.Gold => "gold",
            Colors.Teal => "teal",
            Colors.Purple => "purple",
            Colors.Indigo => "indigo",
            Colors.Orange => "orange",
            Colors.Clear => "clear",
            _ => "blue",
        };
    }

    /// <summary>
    /// The enum is nested in Status, so other code refers to it as Status.Colors. Its members are
    /// numbered from 0 in declaration order, though only the names matter here.
    /// </summary>
    public enum Colors
    {
        Yellow,
        Red,
        Blue,
        Green,
        DarkGreen,
        Gray,
        Clear,
        Indigo,
        Purple,
        Gold,
        LightYellow,
        Teal,
        LightGray,
        Orange
    }
}
