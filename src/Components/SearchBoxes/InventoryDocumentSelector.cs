/*
 * Renders a filterable multi-select of inventory document types and picks a fixed sales or
 * purchase list from FilterType. The chosen ids are kept in three forms: DocumentIds, which is
 * bound to the dropdown; the SelectedDocumentTypes list parameter; and the comma-joined
 * SelectedDocumentTypesString. On first initialisation every document in the active list is
 * selected, and each later parameter set trims the selection to ids that exist in that list.
 * Select and remove events change both lists in place, rebuild the string and raise its change
 * callback, so a parent bound to either the list or the string sees the change.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.ViewModels.Reports;

namespace GaldaTra.Common.Components.SearchBoxes
{
    public class InventoryDocumentSelector : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The dropdown's value is bound to DocumentIds, not to the parameter, so a
            // ValueChanged from the dropdown replaces DocumentIds, and the select and remove
            // handlers below copy each change into SelectedDocumentTypes.
            builder.OpenComponent<SfMultiSelect<List<byte>, DocumentTypes>>(0);
            builder.AddAttribute(1, "AllowFiltering", true);
            builder.AddAttribute(2, "ShowDropDownIcon", true);
            builder.AddAttribute(3, "DataSource", GetFilteredDocuments());
            builder.AddAttribute(4, "Placeholder", _DictionaryService.GetDictionaryValue("Please Select Type From The List."));
            builder.AddAttribute(5, "Value", DocumentIds);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<List<byte>>(this, value => DocumentIds = value));
            builder.AddAttribute(7, "ValueExpression", (Expression<Func<List<byte>>>)(() => DocumentIds));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<MultiSelectEvents<List<byte>, DocumentTypes>>(9);
                childBuilder.AddAttribute(10, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<DocumentTypes>>(this, OnValueSelecthandler));
                childBuilder.AddAttribute(11, "OnValueRemove", EventCallback.Factory.Create<RemoveEventArgs<DocumentTypes>>(this, OnValueRemovehandler));
                childBuilder.CloseComponent();
                childBuilder.OpenComponent<MultiSelectFieldSettings>(13);
                // The display text switches to the foreign name when the language helper reports
                // right-to-left, and the value field is the byte Id in both cases.
                childBuilder.AddAttribute(14, "Text", _LanguageHelper.IsRTL ? "ForeignDocumentName" : "DocumentName");
                childBuilder.AddAttribute(15, "Value", "Id");
                childBuilder.CloseComponent();
            }));
            // This keeps a reference to the rendered dropdown so the select handler can call
            // FocusOutAsync on it, and the reference is null until the first render has run.
            builder.AddComponentReferenceCapture(16, component => MultiSelectDocumentTypes = (SfMultiSelect<List<byte>, DocumentTypes>)component);
            builder.CloseComponent();
        }

        private List<byte> _SelectedDocumentTypes = new List<byte>();
        [Parameter]
        public List<byte> SelectedDocumentTypes
        {
            get => _SelectedDocumentTypes;
            set
            {
                // The setter compares references, so only assigning a different list object
                // reaches the string rebuild and the callback, while in-place Add or Remove on the
                // same list does not; the handlers therefore rebuild the string themselves.
                if (_SelectedDocumentTypes == value)
                    return;
                _SelectedDocumentTypes = value;
                this.SelectedDocumentTypesString = string.Join(",", _SelectedDocumentTypes);
                SelectedDocumentTypesChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<List<byte>> SelectedDocumentTypesChanged { get; set; }

        private string? _SelectedDocumentTypesString;
        [Parameter]
        public string? SelectedDocumentTypesString
        {
            get => _SelectedDocumentTypesString;
            set
            {
                // Equal strings return here, so the callback fires only when the text really
                // changes; for example, assigning "27,44" over "27,44" raises nothing.
                if (_SelectedDocumentTypesString == value)
                    return;

                _SelectedDocumentTypesString = value;
                SelectedDocumentTypesStringChanged.InvokeAsync(value);
            }
        }
        [Parameter]
        public EventCallback<string> SelectedDocumentTypesStringChanged { get; set; }

        [Parameter]
        public Documents FilterType { get; set; }



        [Inject]
        public LanguageHelper _LanguageHelper { get; set; }

        [Inject] public DictionaryService _DictionaryService { get; set; } = default!;


        private SfMultiSelect<List<byte>, DocumentTypes> MultiSelectDocumentTypes { get; set; }

        /// <summary>
        /// These are the fixed sales choices, and their Id values are what gets stored in the
        /// selection lists and in the joined string.
        /// </summary>
        public List<DocumentTypes> SalesDocument = new List<DocumentTypes>()
            {
                new DocumentTypes(){Id = 27, DocumentCode = "DOR", DocumentName = "Delivery Order", ForeignDocumentName = "ترتيب التسليم"},
                new DocumentTypes(){Id = 44, DocumentCode = "POS", DocumentName = "Pos Invoice", ForeignDocumentName = "فاتورة نقاط البيع"},
            };

        public List<DocumentTypes> PurchaseDocument = new List<DocumentTypes>()
            {
                new DocumentTypes(){Id = 3, DocumentCode = "GRN", DocumentName = "Goods Received Note", ForeignDocumentName = "السلع الواردة ملاحظة"},
            };
        /// <summary>
        /// This is the subset of the active list's ids that also appear in SelectedDocumentTypes,
        /// and it is what the dropdown displays as selected.
        /// </summary>
        public List<byte> DocumentIds = new List<byte>();

        protected override async Task OnInitializedAsync()
        {
            var documents = GetFilteredDocuments().ToList();
            // Every document in the active list starts selected: sales gives [27, 44] and the
            // string "27,44". The chained assignment makes DocumentIds and SelectedDocumentTypes
            // the same list object.
            DocumentIds = SelectedDocumentTypes = documents.Select(v => v.Id).ToList();
            SelectedDocumentTypesString = string.Join(",", SelectedDocumentTypes);
        }

        protected override async Task OnParametersSetAsync()
        {
            var documents = GetFilteredDocuments().ToList();

            // Example: with FilterType Purchase and SelectedDocumentTypes [27, 3], DocumentIds
            // becomes a new list [3], RemoveAll drops 27 from the parameter list in place, and the
            // string becomes "3".
            DocumentIds = documents.Where(v => this.SelectedDocumentTypes.Contains(v.Id)).Select(v => v.Id).ToList();
            this.SelectedDocumentTypes.RemoveAll(id => !DocumentIds.Contains(id));
            SelectedDocumentTypesString = string.Join(",", DocumentIds);
        }

        private IEnumerable<DocumentTypes> GetFilteredDocuments()
        {
            // Any FilterType other than Sales gets the purchase list.
            return FilterType == Documents.Sales ? SalesDocument : PurchaseDocument;
        }

        private async void OnValueSelecthandler(SelectEventArgs<InventoryDocumentSelector.DocumentTypes> args)
        {
            // An id that is already present is ignored, so repeated select events add no
            // duplicates, and focus leaves the dropdown whether or not anything changed.
            if (SelectedDocumentTypes.Contains(args.ItemData.Id) == false)
            {
                SelectedDocumentTypes.Add(args.ItemData.Id);
                DocumentIds.Add(args.ItemData.Id);
                this.SelectedDocumentTypesString = string.Join(",", SelectedDocumentTypes);
                await this.SelectedDocumentTypesStringChanged.InvokeAsync(SelectedDocumentTypesString);
            }

            await MultiSelectDocumentTypes.FocusOutAsync();
        }

        private async void OnValueRemovehandler(RemoveEventArgs<InventoryDocumentSelector.DocumentTypes> args)
        {
            // The id is removed from both lists only when the parameter list holds it, and the
            // re-render is then requested through InvokeAsync so it runs on the renderer's
            // context.
            if (SelectedDocumentTypes.Contains(args.ItemData.Id) == true)
            {
                SelectedDocumentTypes.Remove(args.ItemData.Id);
                DocumentIds.Remove(args.ItemData.Id);
                this.SelectedDocumentTypesString = string.Join(",", SelectedDocumentTypes);
                await this.SelectedDocumentTypesStringChanged.InvokeAsync(SelectedDocumentTypesString);
            }

            await this.InvokeAsync(StateHasChanged);
        }


        /// <summary>
        /// This is the row shape for the dropdown, and because Id is a byte, ids must stay between
        /// 0 and 255.
        /// </summary>
        public class DocumentTypes
        {
            public byte Id { get; set; }
            public string DocumentCode { get; set; } = string.Empty;
            public string DocumentName { get; set; } = string.Empty;
            public string ForeignDocumentName { get; set; } = string.Empty;
        }
    }
}
