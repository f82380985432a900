/*
 * Category data shapes for listing, searching, editing and building the category tree, plus the
 * pricing method and stock movement type lookup items.
 */
namespace GaldaTra.Common.ViewModels.Categories
{
    public class CategoriesDto
    {
        public int Id { get; set; }
        public int? ParentId { get; set; }
        public string CategoryName { get; set; } = string.Empty;
        public string CategoryCode { get; set; } = string.Empty;
        public byte? CategoryLevel { get; set; }
        public string ParentName { get; set; } = string.Empty;
        public string ImageBase64 { get; set; } = string.Empty;
        public string? ImagePath { get; set; }
        public string? ForeignCategoryName { get; set; }
        public double RoyalityPtsPercentage { get; set; }
        public byte? SalesTaxId { get; set; }
        public byte? PurchaseTaxId { get; set; }
        public string? NewImage { get; set; }
        public string _Name { get; set; } = string.Empty;
        /// <summary>
        /// Each read rebuilds _Name: Id 5, code "A1" and name "Food" give "A1 - Food", while Id 0
        /// gives an empty string.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (Id != 0)
                    this._Name = $"{CategoryCode} - {CategoryName}";
                else
                {
                    this._Name = string.Empty;
                }

                return this._Name;
            }

            // Ignores the assigned value and clears _Name, which the next read overwrites, so
            // writes have no lasting effect.
            set
            {
                this._Name = string.Empty;
            }
        }
        public int? StockMovementTypeId { get; set; }
        public int? PricingMethodId { get; set; }
    }

    public class SearchCategories
    {
        public int Id { get; set; }
        public int? ParentId { get; set; }
        public string CategoryName { get; set; } = string.Empty;
        public string CategoryCode { get; set; } = string.Empty;
        public byte CategoryLevel { get; set; }
        public string _Name { get; set; } = string.Empty;
        /// <summary>
        /// Follows the same rule as CategoriesDto.DisplayName: "code - name" for a nonzero Id,
        /// otherwise empty.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (Id != 0)
                    this._Name = $"{CategoryCode} - {CategoryName}";
                else
                {
                    this._Name = string.Empty;
                }

                return this._Name;
            }

            set
            {
                this._Name = string.Empty;
            }
        }
    }

    /// <summary>
    /// A minimal node for building the tree, linked to its parent by ParentId with its depth given
    /// by CategoryLevel.
    /// </summary>
    public class CategoryHierarchy
    {
        public int Id { get; set; }
        public string CategoryName { get; set; }
        public int? ParentId { get; set; }
        public byte? CategoryLevel { get; set; }
    }

    /// <summary>
    /// Names shown when editing a category, with a bundle flag.
    /// </summary>
    public class EditCategoryDto
    {
        public string CategoryName { get; set; } = string.Empty;
        public string StockMovementTypeName { get; set; } = string.Empty;
        public string PricingMethodName { get; set; } = string.Empty;
        public string CategoryCode { get; set; } = string.Empty;
        public bool BundleCategoryChecked { get; set; }
    }

    public class PricingMethodsDto
    {
        public int Id { get; set; }
        public string TypeName { get; set; } = string.Empty;
    }

    public class StockMovementTypesDto
    {
        public int Id { get; set; }
        public string TypeName { get; set; } = string.Empty;
    }
}
