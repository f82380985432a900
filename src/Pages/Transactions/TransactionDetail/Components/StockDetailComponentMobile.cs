using GaldaTra.Common.ViewModels.Documents;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components.Mobile
{
    /// <summary>
    /// The mobile goods received note (StockDetailComponent.razor at /grn_detail_mobile): the line
    /// being entered, one field a slide.
    /// </summary>
    public partial class StockDetailComponent
    {
        /// <summary>
        /// The page itself, for the components inside it.
        /// </summary>
        public object ChildCascadeValue => this;

        /// <summary>
        /// The line the slides edit; a new page starts with an empty line.
        /// </summary>
        public GrnDetail Content => PODetailToEdit;
    }
}
