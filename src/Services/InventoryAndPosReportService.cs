namespace GaldaTra.Common.Services;

/// <summary>
/// Inventory and POS performance report client for the report screens, which add the calls they
/// make.
/// </summary>
public class InventoryAndPosReportService
{
}
