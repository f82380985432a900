/*
 * Declares report rendering from named data sources, language code, optional variables and
 * orientation, returning a string or bytes.
 */
namespace GaldaTra.Common.Interfaces;

public interface IReportService
{
    Task<string> GetReportData(Dictionary<string, object> dataSource, string reportName, string langCode, Dictionary<string, object>? variables = null, bool isLandscape = false);
    Task<byte[]> GetReportDataAsBytes(Dictionary<string, object> dataSource, string reportName, string langCode, Dictionary<string, object>? variables = null, bool isLandscape = false);
}
