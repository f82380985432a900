// Stand-in for the back-office server's report printing and Excel export; not the real server.
// A route asked with IsPrint=true answers its items as a PDF that the report renderer stand-in
// (stubs/Stimulsoft.Reports.Blazor) makes from the reportTemplates item the client chose
// (TemplateId); with IsExcel=true as a workbook whose columns are the client's ColumnsName.
using System.Text;
using System.Text.Json.Nodes;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using Stimulsoft.Report;

public static class ReportDocuments
{
	public static byte[] Pdf(JsonObject template, string route, List<JsonObject> items)
	{
		var report = new StiReport();
		report.Load(Encoding.UTF8.GetBytes((template?["Template"] ?? new JsonObject { ["ReportName"] = route }).ToJsonString()));
		report.RegData("Data", JArray.Parse(new JsonArray(items.Select(i => (JsonNode)i).ToArray()).ToJsonString()));
		report.Dictionary.Synchronize();
		report.Render();
		using var stream = new MemoryStream();
		report.ExportDocument(StiExportFormat.Pdf, stream);
		return stream.ToArray();
	}

	/// <summary>ColumnsName reads "Field=Header,Field=Header"; without it, every property of the items.</summary>
	public static byte[] Xlsx(string columns, List<JsonObject> items)
	{
		var fields = string.IsNullOrEmpty(columns)
			? items.SelectMany(i => i.Select(p => p.Key)).Distinct().Select(k => new[] { k, k }).ToList()
			: columns.Split(',').Select(c => c.Split('=')).Select(c => new[] { c[0], c[^1] }).ToList();
		var book = new XSSFWorkbook();
		var sheet = book.CreateSheet("Report");
		for (var row = 0; row <= items.Count; row++)
		{
			var cells = sheet.CreateRow(row);
			for (var column = 0; column < fields.Count; column++)
				cells.CreateCell(column).SetCellValue(row == 0 ? fields[column][1] : Store.Text(items[row - 1], fields[column][0]));
		}
		using var stream = new MemoryStream();
		book.Write(stream);
		return stream.ToArray();
	}
}
