/*
 * Converts the line's Qty into the base unit through InventoryUtilities, using the line's unit
 * type and ratio; a null result counts as 0.
 */
using System.Collections.Generic;
using SoldaRa.Shared.Helpers;

namespace GaldaTra.Common.ViewModels.Documents
{
    public static class GrnDetailExtension
    {
        public static double GetDetailQtyInBase(this GrnDetail stockDetail)
        {
            return InventoryUtilities.ConvertQtyFromChoosenUnitToBaseUnit(stockDetail.Qty, stockDetail.PackageUnitTypeId, stockDetail.PackageUnitRatio).GetValueOrDefault();
        }
    }
}
