/*
 * Renders a product's image strip and three modal dialogs built in code. The first is a gallery
 * dialog with a large selected image beside clickable thumbnails, the second an uploader that
 * posts files to the product's upload endpoint, and the third a delete confirmation. The image
 * strip is a carousel, or a placeholder when there are no images, and both call OnBtnClick on
 * click. All state and handlers come from ProductImagesBase. ImagesList drives the carousel and
 * thumbnails, SelectedImage drives the large picture, and Visibility and AddImageVisibility are
 * two-way bound to the gallery and upload dialogs. EnableEdit decides whether the delete and
 * upload buttons appear, and a shared style block is emitted on every render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Pages.Products.ProductDetails
{
    public class ProductImages : ProductImagesBase
    {
        /// <summary>
        /// These inline styles are reused by the placeholder markup strings and by the
        /// attribute-built elements in BuildImagesContent, so the empty and filled galleries get
        /// the same sizes and borders.
        /// </summary>
        private const string LargeImageStyle = "height:150px;width:150px; border: 1px solid #BCE0FD; border-radius: 1rem;";
        private const string ThumbnailFrameStyle = "border: 1px solid #BCE0FD; border-radius: 1rem;";
        private const string ThumbnailStyle = "height:50px;width:50px;";
        /// <summary>
        /// Passed to SfUploader as AllowedExtensions, as a comma-separated list in which each
        /// format appears both with and without its leading dot.
        /// </summary>
        private const string AllowedImageExtensions = ".gif, gif, .jpg, jpg, .jpeg, jpeg, .png, png, .avif, avif";

        /// <summary>
        /// Classes used by the builders below: Img-Height-Width sizes carousel images to 150px,
        /// DialogGrid splits the gallery into two columns (large image, thumbnails), ImagesGrid
        /// puts thumbnails three to a row, and the container .btn rule shifts a btn-classed element
        /// up by 110% of its own height.
        /// </summary>
        private const string StyleMarkup = @"<style>

	.Img-Height-Width{
		height: 150px;
		width: 150px;
	}

    .e-carousel .e-carousel-items .e-carousel-item .img-container {
        height: 100%;
    }

	.container img {
		width: 100%;
		height: auto;
	}

	.container .btn {
		transform: translate(-0%, -110%);
		-ms-transform: translate(-0%, -110%);
	}

	.DialogGrid {
		display: grid;
		grid-template-columns: auto auto;
		padding: 10px;
		width: 50%;
	}

	.ImagesGrid {
		display: grid;
		grid-template-columns: auto auto auto;
		padding: 10px;
		width: 50%;
	}

    .e-carousel .e-carousel-items .e-carousel-item .img-caption {
        bottom: 4em;
        color: #fff;
        font-size: 12pt;
        height: 2em;
        position: relative;
        padding: 0.3em 1em;
        text-align: center;
        width: 100%;
    }

</style>";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // When value is false, only the style block renders; the carousel and all three
            // dialogs leave the render tree, so their component instances are disposed and created
            // anew when value becomes true again.
            if (value)
            {
                BuildCarousel(builder);
                BuildImagesDialog(builder);
                BuildUploadDialog(builder);
                BuildDeleteDialog(builder);
            }
            // Sequence 133 is above every number used in the helpers, which keeps sequence numbers
            // ascending in source order, as Blazor's diffing expects, whether or not the branch
            // above rendered.
            builder.AddMarkupContent(133, StyleMarkup);
        }

        private void BuildCarousel(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // With no images, a static placeholder figure takes the carousel's place; clicking it
            // calls OnBtnClick, the same handler the carousel images use.
            if (ImagesList.Count == 0)
            {
                builder.OpenElement(1, "figure");
                builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnBtnClick));
                builder.AddAttribute(3, "class", "Img-Height-Width");
                builder.AddMarkupContent(4, "<img src=\"NoImage.jpg\" class=\"Img-Height-Width\">");
                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<SfCarousel>(5);
                builder.AddComponentParameter(6, "ShowIndicators", false);
                // Each image becomes one CarouselItem. The lambda captures the foreach variable,
                // which C# creates anew per iteration, so each item uses its own ImageBase64
                // directly as the img src.
                builder.AddAttribute(7, "ChildContent", (RenderFragment)(items =>
                {
                    foreach (var image in ImagesList)
                    {
                        items.OpenComponent<CarouselItem>(8);
                        items.AddAttribute(9, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenElement(10, "img");
                            item.AddAttribute(11, "src", image.ImageBase64);
                            item.AddAttribute(12, "class", "Img-Height-Width");
                            item.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnBtnClick));
                            item.CloseElement();
                        }));
                        items.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        private void BuildImagesDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(14);
            // This dialog and the upload dialog are both positioned within the element matched by
            // the #target selector; the delete dialog sets no Target.
            builder.AddComponentParameter(15, "Target", "#target");
            builder.AddComponentParameter(16, "Width", "400px");
            builder.AddComponentParameter(17, "Height", "400px");
            builder.AddComponentParameter(18, "EnableResize", true);
            builder.AddComponentParameter(19, "AllowDragging", true);
            builder.AddComponentParameter(20, "ShowCloseIcon", true);
            builder.AddComponentParameter(21, "AllowPrerender", true);
            builder.AddComponentParameter(22, "IsModal", true);
            // Visible and VisibleChanged form a two-way binding. When the user closes the dialog,
            // Visibility is set back to false, so setting it to true later is a real parameter
            // change that reopens the dialog.
            builder.AddComponentParameter(23, "Visible", Visibility);
            builder.AddComponentParameter(24, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool visible) => Visibility = visible));
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(26);
                dialog.AddAttribute(27, "Header", (RenderFragment)(header => header.AddContent(28, TranslateTxt("Product Images"))));
                // BuildImagesContent is passed as a method group, so it runs each time the dialog
                // content renders and reads the current ImagesList and SelectedImage.
                dialog.AddAttribute(29, "Content", (RenderFragment)BuildImagesContent);
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildImagesContent(RenderTreeBuilder content)
        {
            // Empty gallery: the placeholder serves as both the large image and a single
            // thumbnail, with no click handlers. The delete and upload buttons still appear when
            // EnableEdit is set, and the early return skips the filled layout.
            if (ImagesList.Count == 0)
            {
                content.OpenElement(30, "div");
                content.AddAttribute(31, "class", "DialogGrid");
                content.OpenElement(32, "div");
                content.OpenElement(33, "figure");
                content.OpenElement(34, "div");
                content.AddAttribute(35, "class", "container");
                content.AddMarkupContent(36, "<img src=\"NoImage.jpg\" style=\"" + LargeImageStyle + "\">");
                if (EnableEdit)
                {
                    AddDeleteButton(content);
                }
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.OpenElement(43, "div");
                content.AddMarkupContent(44, "<div class=\"ImagesGrid\" style=\" gap: 10px;\"><div style=\"" + ThumbnailFrameStyle + "\"><figure class=\"img-container\"><img src=\"NoImage.jpg\" style=\"" + ThumbnailStyle + "\"></figure></div></div>");
                if (EnableEdit)
                {
                    AddUploadButton(content);
                }
                content.CloseElement();
                content.CloseElement();
                return;
            }

            // Filled gallery: the same two-column layout, with the large image bound to
            // SelectedImage and one thumbnail per image in ImagesList.
            content.OpenElement(51, "div");
            content.AddAttribute(52, "class", "DialogGrid");
            content.OpenElement(53, "div");
            content.OpenElement(54, "figure");
            content.OpenElement(55, "div");
            content.AddAttribute(56, "class", "container");
            content.OpenElement(57, "img");
            // SelectedImage comes from the base class rather than from ImagesList, so the large
            // image shows whatever DisplayImage or other base code last stored there, not the
            // carousel's current slide.
            content.AddAttribute(58, "src", SelectedImage);
            content.AddAttribute(59, "style", LargeImageStyle);
            content.CloseElement();
            if (EnableEdit)
            {
                AddDeleteButton(content);
            }
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
            content.OpenElement(66, "div");
            content.OpenElement(67, "div");
            content.AddAttribute(68, "class", "ImagesGrid");
            content.AddAttribute(69, "style", " gap: 10px;");
            foreach (var image in ImagesList)
            {
                content.OpenElement(70, "div");
                content.AddAttribute(71, "style", ThumbnailFrameStyle);
                content.OpenElement(72, "figure");
                content.AddAttribute(73, "class", "img-container");
                content.OpenElement(74, "img");
                content.AddAttribute(75, "src", image.ImageBase64);
                content.AddAttribute(76, "style", ThumbnailStyle);
                // Each thumbnail's click passes that image's data and Id to DisplayImage. Because
                // the closure captures the per-iteration foreach variable, the third thumbnail,
                // for example, passes the third image and not the last one.
                content.AddAttribute(77, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DisplayImage(image.ImageBase64, image.Id)));
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }
            // Closes the ImagesGrid div, so the upload button is placed below the thumbnail grid
            // inside the second DialogGrid column.
            content.CloseElement();
            if (EnableEdit)
            {
                AddUploadButton(content);
            }
            content.CloseElement();
            content.CloseElement();
        }

        /// <summary>
        /// Called from both gallery branches, and only one branch renders at a time, so the shared
        /// sequence numbers 37 to 41 never appear twice in one tree. The click goes to
        /// DeleteConfirmation with no image argument, so base-class state decides which image is
        /// meant.
        /// </summary>
        private void AddDeleteButton(RenderTreeBuilder content)
        {
            content.OpenComponent<SfButton>(37);
            content.AddComponentParameter(38, "class", "btn");
            content.AddComponentParameter(39, "CssClass", "e-flat e-danger");
            content.AddComponentParameter(40, "IconCss", "e-icons e-trash");
            content.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteConfirmation));
            content.CloseComponent();
        }

        /// <summary>
        /// Also shared by both branches, with fixed sequence numbers 45 to 50. The non-breaking
        /// spaces indent the primary plus-icon button, whose click calls OpenUploader.
        /// </summary>
        private void AddUploadButton(RenderTreeBuilder content)
        {
            content.OpenElement(45, "div");
            content.AddMarkupContent(46, "&nbsp;&nbsp;&nbsp;");
            content.OpenComponent<SfButton>(47);
            content.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenUploader));
            content.AddComponentParameter(49, "IsPrimary", true);
            content.AddComponentParameter(50, "IconCss", "e-icons e-plus");
            content.CloseComponent();
            content.CloseElement();
        }

        private void BuildUploadDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(84);
            builder.AddComponentParameter(85, "Target", "#target");
            builder.AddComponentParameter(86, "Width", "400px");
            builder.AddComponentParameter(87, "ShowCloseIcon", true);
            builder.AddComponentParameter(88, "AllowPrerender", true);
            builder.AddComponentParameter(89, "IsModal", true);
            // Bound two-way to AddImageVisibility, the same way the gallery dialog is bound to
            // Visibility.
            builder.AddComponentParameter(90, "Visible", AddImageVisibility);
            builder.AddComponentParameter(91, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool visible) => AddImageVisibility = visible));
            builder.AddAttribute(92, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(93);
                dialog.AddAttribute(94, "Header", (RenderFragment)(header => header.AddContent(95, TranslateTxt("Add New Images"))));
                dialog.AddAttribute(96, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<SfUploader>(97);
                    content.AddComponentParameter(98, "ID", "images");
                    // With AutoUpload off, chosen files stay in the uploader until the user starts
                    // the upload. BeforeUploadHandler runs before the upload request and
                    // OnActionCompleteHandler runs after the uploader finishes processing the
                    // selected files.
                    content.AddComponentParameter(99, "AutoUpload", false);
                    content.AddComponentParameter(100, "AllowedExtensions", AllowedImageExtensions);
                    content.AddAttribute(101, "ChildContent", (RenderFragment)(uploader =>
                    {
                        uploader.OpenComponent<UploaderEvents>(102);
                        uploader.AddComponentParameter(103, "BeforeUpload", EventCallback.Factory.Create<BeforeUploadEventArgs>(this, BeforeUploadHandler));
                        uploader.AddComponentParameter(104, "OnActionComplete", EventCallback.Factory.Create<ActionCompleteEventArgs>(this, OnActionCompleteHandler));
                        uploader.CloseComponent();
                        uploader.OpenComponent<UploaderAsyncSettings>(106);
                        // The save URL is rebuilt on each render from the active company id, the
                        // product id and the current subdomain. ApiAddress is joined with no
                        // separator, so it must end with a slash; company 3 and product 42 give
                        // ApiAddress followed by api/Product/UploadProductImages/3/42?subdomain=
                        // and the subdomain. ActiveCompany and ProductDetails must be non-null
                        // when this renders.
                        uploader.AddComponentParameter(107, "SaveUrl", $"{ApiAddress}api/Product/UploadProductImages/{SharedAuthService.ActiveCompany.Id}/{this.ProductDetails.Id}?subdomain={navigationManagerExtensions.GetSubdomain(navManager)}");
                        uploader.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildDeleteDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(108);
            builder.AddComponentParameter(109, "Width", "250px");
            builder.AddComponentParameter(110, "Height", "300px");
            builder.AddComponentParameter(111, "AllowDragging", true);
            // Visible is fixed at false with no VisibleChanged binding, so parameters never open
            // this dialog; the reference captured below is the handle for showing and hiding it.
            builder.AddComponentParameter(112, "Visible", false);
            builder.AddComponentParameter(113, "ShowCloseIcon", true);
            builder.AddComponentParameter(114, "IsModal", true);
            builder.AddAttribute(115, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(116);
                dialog.AddAttribute(117, "Header", (RenderFragment)(header => header.AddContent(118, TranslateTxt("Delete Image"))));
                dialog.AddAttribute(119, "Content", (RenderFragment)(content => content.AddContent(120, TranslateTxt("Are you sure you want to delete the image ?"))));
                dialog.CloseComponent();
                dialog.OpenComponent<DialogButtons>(122);
                dialog.AddAttribute(123, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(124);
                    // OK routes to OkClick and Cancel to CancelClick, both handled in the base
                    // class.
                    buttons.AddComponentParameter(125, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OkClick));
                    buttons.AddComponentParameter(126, "Content", TranslateTxt("OK"));
                    buttons.AddComponentParameter(127, "IsPrimary", true);
                    buttons.CloseComponent();
                    buttons.OpenComponent<DialogButton>(129);
                    buttons.AddComponentParameter(130, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelClick));
                    buttons.AddComponentParameter(131, "Content", TranslateTxt("Cancel"));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            // DeleteDialog is assigned when this SfDialog instance is attached after rendering, so
            // the field stays unset until the first render with value true has completed.
            builder.AddComponentReferenceCapture(132, reference => DeleteDialog = (SfDialog)reference);
            builder.CloseComponent();
        }
    }
}
