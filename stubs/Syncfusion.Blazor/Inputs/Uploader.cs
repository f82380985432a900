// Stand-in for Syncfusion Blazor (not the real package): the file uploader. A plain file input;
// picked files are handed to ValueChange, and with a SaveUrl each is posted there as a multipart
// form ("UploadFiles" plus the custom form data), raising the upload events around it.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;

namespace Syncfusion.Blazor.Inputs
{
    public class FileInfo
    {
        public string Name { get; set; }
        public double Size { get; set; }
        public string Type { get; set; }
        public string MimeContentType { get; set; }
        public string Status { get; set; }
    }

    public class UploadFiles
    {
        public IBrowserFile File { get; set; }
    }

    public class UploadChangeEventArgs
    {
        public List<UploadFiles> Files { get; set; }
    }

    /// <summary>
    /// Unlike the real event arguments, this class and the other argument classes here carry no
    /// Cancel flag, so a handler cannot stop a selection, an upload or a removal.
    /// </summary>
    public class SelectedEventArgs
    {
        public List<object> CustomFormData { get; set; }
    }

    public class BeforeUploadEventArgs
    {
        public List<object> CurrentRequest { get; set; }
    }

    public class SuccessEventArgs
    {
    }

    public class FailureEventArgs
    {
    }

    public class ActionCompleteEventArgs
    {
        public List<FileInfo> FileData { get; set; }
    }

    public class RemovingEventArgs
    {
    }

    public class BeforeRemoveEventArgs
    {
        public List<object> CurrentRequest { get; set; }
    }

    public class UploaderEvents : ComponentBase
    {
        [CascadingParameter] internal SfUploader Uploader { get; set; }
        [Parameter] public EventCallback<UploadChangeEventArgs> ValueChange { get; set; }
        [Parameter] public EventCallback<SelectedEventArgs> FileSelected { get; set; }
        [Parameter] public EventCallback<BeforeUploadEventArgs> BeforeUpload { get; set; }
        [Parameter] public EventCallback<SuccessEventArgs> Success { get; set; }
        [Parameter] public EventCallback<FailureEventArgs> OnFailure { get; set; }
        [Parameter] public EventCallback<ActionCompleteEventArgs> OnActionComplete { get; set; }
        [Parameter] public EventCallback<RemovingEventArgs> OnRemove { get; set; }
        [Parameter] public EventCallback<BeforeRemoveEventArgs> BeforeRemove { get; set; }
        protected override void OnInitialized() { if (Uploader != null) Uploader.Events = this; }
    }

    public class UploaderAsyncSettings : ComponentBase
    {
        [CascadingParameter] internal SfUploader Uploader { get; set; }
        [Parameter] public string SaveUrl { get; set; }
        /// <summary>
        /// RemoveUrl is never read in this stub: removing a file only drops it from the list, while
        /// the real uploader also posts the removal to this URL.
        /// </summary>
        [Parameter] public string RemoveUrl { get; set; }
        /// <summary>
        /// ChunkSize is accepted but never read, so every file goes up in one request, whereas the
        /// real uploader splits files into chunks of this size.
        /// </summary>
        [Parameter] public double ChunkSize { get; set; }
        protected override void OnParametersSet() { if (Uploader != null) Uploader.AsyncSettings = this; }
    }

    public class UploaderFiles : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    /// <summary>A file that was uploaded before; the uploader lists it.</summary>
    public class UploaderUploadedFiles : ComponentBase, IDisposable
    {
        [CascadingParameter] internal SfUploader Uploader { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public double Size { get; set; }
        [Parameter] public string Type { get; set; }

        private FileInfo _file;

        protected override void OnParametersSet()
        {
            if (_file == null) { _file = new FileInfo { Status = "File uploaded successfully" }; Uploader?.Files.Add(_file); }
            _file.Name = Name; _file.Size = Size; _file.Type = Type;
        }

        public void Dispose() => Uploader?.Files.Remove(_file);
    }

    public class SfUploader : SfBaseComponent
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public bool AutoUpload { get; set; } = true;
        [Parameter] public bool AllowMultiple { get; set; } = true;
        [Parameter] public string AllowedExtensions { get; set; }
        [Parameter] public double MaxFileSize { get; set; } = 30000000;

        internal UploaderEvents Events;
        internal UploaderAsyncSettings AsyncSettings;
        internal readonly List<FileInfo> Files = new();
        private List<IBrowserFile> _pending = new();

        private bool Allowed(IBrowserFile f)
        {
            // Files over MaxFileSize or with an extension that is not allowed are dropped without
            // a trace here, whereas the real uploader still lists them with an error status.
            if (f.Size > MaxFileSize) return false;
            if (string.IsNullOrWhiteSpace(AllowedExtensions)) return true;
            var ext = Path.GetExtension(f.Name).TrimStart('.').ToLowerInvariant();
            return AllowedExtensions.Split(',').Select(x => x.Trim().TrimStart('.').ToLowerInvariant()).Contains(ext);
        }

        private static FileInfo Info(IBrowserFile f) => new() { Name = f.Name, Size = f.Size, Type = Path.GetExtension(f.Name).TrimStart('.'), MimeContentType = f.ContentType, Status = "Ready to upload" };

        private async Task Picked(InputFileChangeEventArgs e)
        {
            var files = (AllowMultiple ? e.GetMultipleFiles(100) : new[] { e.File }).Where(Allowed).ToList();
            if (files.Count == 0) return;
            var selected = new SelectedEventArgs();
            if (Events != null) await Events.FileSelected.InvokeAsync(selected);
            if (!AllowMultiple) Files.Clear();
            Files.AddRange(files.Select(Info));
            _pending = files;
            // With a SaveUrl the files are uploaded first, so the change reports stored files.
            var uploadFirst = AutoUpload && !string.IsNullOrEmpty(AsyncSettings?.SaveUrl);
            if (uploadFirst) await UploadAsync(selected.CustomFormData);
            if (Events != null)
                await Events.ValueChange.InvokeAsync(new UploadChangeEventArgs
                {
                    Files = files.Select(f => new UploadFiles { File = f }).ToList()
                });
            _formData = selected.CustomFormData;
            if (AutoUpload && !uploadFirst) await UploadAsync(selected.CustomFormData);
        }

        private List<object> _formData;

        /// <summary>Posts the picked files to SaveUrl, one request each.</summary>
        private async Task UploadAsync(List<object> customFormData)
        {
            var url = AsyncSettings?.SaveUrl;
            if (string.IsNullOrEmpty(url) || _pending.Count == 0) return;
            var done = new List<FileInfo>();
            foreach (var file in _pending)
            {
                var info = Files.LastOrDefault(f => f.Name == file.Name) ?? Info(file);
                var before = new BeforeUploadEventArgs();
                if (Events != null) await Events.BeforeUpload.InvokeAsync(before);
                using var form = new MultipartFormDataContent();
                form.Add(new StreamContent(file.OpenReadStream(long.MaxValue)), "UploadFiles", file.Name);
                foreach (var field in customFormData ?? new())
                    foreach (var p in field.GetType().GetProperties())
                        form.Add(new StringContent(p.GetValue(field)?.ToString() ?? ""), p.Name);
                using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = form };
                foreach (var header in before.CurrentRequest ?? new())
                    foreach (var p in header.GetType().GetProperties())
                        request.Headers.TryAddWithoutValidation(p.Name, p.GetValue(header)?.ToString());
                HttpResponseMessage response = null;
                try { response = await Services.GetRequiredService<HttpClient>().SendAsync(request); }
                catch (HttpRequestException) { }
                if (response?.IsSuccessStatusCode == true)
                {
                    info.Status = "File uploaded successfully";
                    if (Events != null) await Events.Success.InvokeAsync(new SuccessEventArgs());
                }
                else
                {
                    info.Status = "File failed to upload";
                    if (Events != null) await Events.OnFailure.InvokeAsync(new FailureEventArgs());
                }
                done.Add(info);
            }
            _pending = new();
            if (Events != null) await Events.OnActionComplete.InvokeAsync(new ActionCompleteEventArgs { FileData = done });
            StateHasChanged();
        }

        private async Task Remove(FileInfo file)
        {
            if (Events != null)
            {
                await Events.BeforeRemove.InvokeAsync(new BeforeRemoveEventArgs());
                await Events.OnRemove.InvokeAsync(new RemovingEventArgs());
            }
            Files.Remove(file);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "div", "e-upload");
            b.OpenComponent<CascadingValue<SfUploader>>(10);
            b.AddAttribute(11, "Value", this);
            b.AddAttribute(12, "IsFixed", true);
            b.AddAttribute(13, "ChildContent", ChildContent);
            b.CloseComponent();
            b.OpenComponent<InputFile>(20);
            b.AddAttribute(21, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, Picked));
            b.AddAttribute(22, "multiple", AllowMultiple);
            if (!string.IsNullOrWhiteSpace(AllowedExtensions)) b.AddAttribute(23, "accept", AllowedExtensions);
            b.CloseComponent();
            b.OpenElement(30, "ul");
            b.AddAttribute(31, "class", "e-upload-files");
            foreach (var f in Files)
            {
                b.OpenElement(32, "li");
                b.SetKey(f);
                b.AddAttribute(33, "class", "e-upload-file-list");
                b.AddContent(34, $"{f.Name} ({f.Status})");
                b.OpenElement(35, "button");
                b.AddAttribute(36, "type", "button");
                b.AddAttribute(37, "class", "e-file-remove-btn");
                b.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Remove(f)));
                b.AddContent(39, "×");
                b.CloseElement();
                b.CloseElement();
            }
            b.CloseElement();
            // Without AutoUpload the picked files wait for the Upload button.
            if (!AutoUpload && _pending.Count > 0)
            {
                b.OpenElement(40, "button");
                b.AddAttribute(41, "type", "button");
                b.AddAttribute(42, "class", "e-btn e-flat e-upload-btn e-primary");
                b.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UploadAsync(_formData)));
                b.AddContent(44, "Upload");
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    /// <summary>Slider (the app only holds a reference of this type).</summary>
    public class SfSlider<TValue> : SfBaseComponent
    {
        /// <summary>
        /// Completes at once without doing anything, whereas the real slider recomputes its layout.
        /// </summary>
        public Task RepositionAsync() => Task.CompletedTask;
    }
}
