/*
 * Lets a user map data fields to ordered column positions. Each DataField in ColumnsList has a
 * nullable index, where null means unplaced and placed fields are numbered from 0. AddField takes
 * the next number, DeleteField clears one and closes the gap, and the shift methods swap a field
 * with its neighbour. SkipColumn adds a placeholder at a given position. On each parameter update
 * the field names are translated through PDictionary, and any failure goes to the cascaded Error
 * handler.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Services.Documents;
using GaldaTra.Common.Helper;
using System.Linq;
using Blazored.Toast.Services;
using System.Collections.Generic;
using GaldaTra.Common.Shared;
using System;
using System.Threading.Tasks;

namespace GaldaTra.Common.Components.Utilities
{
    public partial class SelectDataFields
    {

        [Inject]
        public LanguageHelper _languageHelper { get; set; } = null!;

        [Inject]
        public IToastService ToastService { get; set; } = null!;
        [CascadingParameter]
        public Error Error { get; set; } = new Error();


        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public bool show { get; set; }
        /// <summary>
        /// Falls back to the key itself when PDictionary has no entry, so an unmapped "Qty" stays
        /// "Qty".
        /// </summary>
        public string TranslateTxt(string Txt)
        {
            return PDictionary.GetValueOrDefault(Txt, Txt);
        }

        [Parameter]
        public EventCallback<bool> showChanged { get; set; }
        [Parameter]
        public List<DataField> ColumnsList { get; set; } = new List<DataField>();
        [Parameter]
        public EventCallback<List<DataField>> ColumnsListChanged { get; set; }

        [Parameter]
        public List<object> Uploadedlist { get; set; } = new List<object>();
        [Parameter]
        public EventCallback<List<object>> UploadedlistChanged { get; set; }

        [Parameter]
        public object DataType { get; set; } = new object();

        public bool dic { get; set; }


        [Parameter]
        public Dictionary<string, string> PDictionary { get; set; } = new();

        protected override async Task OnParametersSetAsync()
        {
            try
            {
                // Every field's FieldAR is rewritten from its Field on each parameter update, so a
                // changed dictionary is applied at once.
                ColumnsList.ForEach(p => p.FieldAR = TranslateTxt(p.Field));
                dic = true;
            }
            catch (Exception e)
            {
                await Error.ProcessError(e);
            }

        }


        public void AddField(SelectEventArgs<DataField> args)
        {
            // A field's position is the number of fields already placed, so the first pick gets 0.
            var count = ColumnsList.Where(c => c.index.HasValue).Count();
            args.ItemData.index = count;
            show = false;
            return;
        }

        public void DeleteField(DataField col)
        {
            // Placeholder columns are removed from the list outright, but their index is still
            // used below to renumber the remaining fields.
            if (col.Field == "SKIP")
            {
                ColumnsList.Remove(col);
            }
            var index = col.index;
            foreach (var hcol in ColumnsList)
            {

                // Deleting index 1 from 0,1,2,3 clears that field and turns 2,3 into 1,2. Unplaced
                // fields compare false against any index and stay null.
                if (hcol.index == index) { hcol.index = null; }
                else if (hcol.index > index) { hcol.index = hcol.index - 1; }

            }
            show = false;
            StateHasChanged();
            return;
        }

        public void ShiftDown(int? index)
        {

            var current = ColumnsList.FirstOrDefault(x => x.index == index);
            var next = ColumnsList.FirstOrDefault(x => x.index == index + 1);
            // A swap needs both neighbours, so shifting the last placed field down, or index 0 up,
            // changes nothing.
            if (current is { } && next is { })
            {
                current.index += 1;
                next.index -= 1;
            }
            show = false;
            return;
        }

        public void ShiftUp(int? index)
        {
            var current = ColumnsList.FirstOrDefault(x => x.index == index);
            var previous = ColumnsList.FirstOrDefault(x => x.index == index - 1);
            if (current is { } && previous is { })
            {
                current.index -= 1;
                previous.index += 1;
            }
            show = false;
            return;
        }

        /// <summary>
        /// The placeholder is appended with the given index as is, and other fields are not
        /// renumbered here.
        /// </summary>
        public void SkipColumn(int index)
        {
            ColumnsList.Add(new DataField { Field = "SKIP", FieldAR = "تخطي", index = index });
            return;
        }


    }
}
