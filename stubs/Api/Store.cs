// Stand-in for the back-office server's database and its plain CRUD endpoints; not the real server.
// The store keeps one list of JSON objects per collection, loaded from data/<collection>.json, in
// memory only: writes change what later reads return until the process stops.
// routes.json maps the client's calls onto generic actions over it:
//   { "method": "GET", "route": "api/User/{id}", "collection": "users", "action": "get",
//     "where": { "Id": "id" }, "select": "Prop", "dictKey": "Prop", "dictValue": "Prop", "returns": "true" }
// action: list | paged | first | last | get | add | update | delete.
// where: item property -> value source; a source is a route or query value name, "header:Name",
//   "claim:name" (from the signed-in user's token), "=literal", or "lookup:collection.Property:source"
//   (that property of the collection's item whose Id is the source's value). A property ending in
//   ">=" or "<=" keeps the items whose value (a number or a date) is at least or at most the source's. An empty source value skips
//   its filter (get, update and delete then answer 404), except a claim, whose absence answers 401. get, update and delete without where
//   match Id against the route's one placeholder (update without one: against the body's Id).
// paged answers { MetaData, List } from PageNumber, PageSize, SearchString or Filter, OrderBy.
// first answers 204 and get, update and delete answer 404 when nothing matches.
// set: property -> value source, written into the item an add or update (which then needs no body)
//   or a delete answers; "{Prop}" in it stands for that property of the item, e.g. "=TXD-{Id}".
// A list, paged or get route asked with IsPrint=true answers its items as a base64 PDF, with
// IsExcel=true as a base64 workbook (ReportDocuments.cs).
// select answers one property of the item; dictKey/dictValue turn a list into a dictionary;
// returns "true" answers true, "none" answers 204. A user's Password is never answered.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

public class RouteEntry
{
	public string Method { get; set; } = "GET";
	public string Route { get; set; } = "";
	public string Collection { get; set; } = "";
	public string Action { get; set; } = "list";
	public Dictionary<string, string> Where { get; set; }
	public Dictionary<string, string> Set { get; set; }
	public string Select { get; set; }
	public string DictKey { get; set; }
	public string DictValue { get; set; }
	public string Returns { get; set; }
}

public class Store
{
	public static readonly JsonNodeOptions Options = new() { PropertyNameCaseInsensitive = true };
	private readonly Dictionary<string, List<JsonObject>> collections = new(StringComparer.OrdinalIgnoreCase);
	private readonly object gate = new();

	public Store(string dataDir)
	{
		foreach (var file in Directory.GetFiles(dataDir, "*.json"))
			collections[Path.GetFileNameWithoutExtension(file)] = JsonNode.Parse(File.ReadAllText(file), Options)!.AsArray()
				.Select(n => (JsonObject)n!.DeepClone()).ToList();
	}

	/// <summary>The string form of a property, "" for null or missing.</summary>
	public static string Text(JsonObject item, string property) => item[property] switch
	{
		null => "",
		JsonValue v when v.GetValueKind() == JsonValueKind.String => v.GetValue<string>(),
		var n => n.ToJsonString(),
	};

	public List<JsonObject> Query(string collection, Func<JsonObject, bool> match)
	{
		lock (gate)
			return Items(collection).Where(match).Select(i => (JsonObject)i.DeepClone()).ToList();
	}

	public JsonObject Add(string collection, JsonObject item)
	{
		lock (gate)
		{
			var items = Items(collection);
			if (!int.TryParse(Text(item, "Id"), out var id) || id == 0)
				item["Id"] = items.Select(i => int.TryParse(Text(i, "Id"), out var n) ? n : 0).DefaultIfEmpty().Max() + 1;
			items.Add(item);
			return (JsonObject)item.DeepClone();
		}
	}

	public JsonObject Update(string collection, Func<JsonObject, bool> match, JsonObject changes)
	{
		lock (gate)
		{
			var item = Items(collection).FirstOrDefault(match);
			if (item is null) return null;
			foreach (var (key, value) in changes.ToList())
				item[key] = value?.DeepClone();
			return (JsonObject)item.DeepClone();
		}
	}

	public List<JsonObject> Delete(string collection, Func<JsonObject, bool> match)
	{
		lock (gate)
		{
			var items = Items(collection);
			var gone = items.Where(match).ToList();
			items.RemoveAll(gone.Contains);
			return gone;
		}
	}

	private List<JsonObject> Items(string collection)
	{
		if (!collections.TryGetValue(collection, out var items))
			collections[collection] = items = new();
		return items;
	}

	/// <summary>Serves one routes.json entry.</summary>
	public async Task<IResult> Handle(RouteEntry r, HttpContext ctx, Func<HttpContext, string, string> claim)
	{
		var where = r.Where ?? new();
		var routeKeys = ctx.Request.RouteValues.Keys.ToList();
		var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
		JsonNode body = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, Options) switch
		{
			JsonObject o => Pascal(o),
			JsonArray a => new JsonArray(a.Select(n => n is JsonObject o ? Pascal(o) : n?.DeepClone()).ToArray()),
			var n => n,
		};
		if (r.Where is null && r.Action is "get" or "update" or "delete")
		{
			if (routeKeys.Count == 1) where = new() { ["Id"] = routeKeys[0] };
			else if (r.Action == "update" && body is JsonObject b) where = new() { ["Id"] = "=" + Text(b, "Id") };
		}
		string Source(string source) => source switch
		{
			_ when source.StartsWith('=') => source[1..],
			_ when source.StartsWith("header:") => ctx.Request.Headers[source[7..]].FirstOrDefault(),
			_ when source.StartsWith("claim:") => claim(ctx, source[6..]) ?? throw new UnauthorizedAccessException(),
			_ when source.StartsWith("lookup:") => Lookup(source[7..]),
			_ => ctx.Request.RouteValues.TryGetValue(source, out var v) ? v?.ToString() : ctx.Request.Query[source].FirstOrDefault(),
		};
		string Lookup(string spec)
		{
			var (path, key) = (spec[..spec.IndexOf(':')], Source(spec[(spec.IndexOf(':') + 1)..]));
			return Query(path[..path.IndexOf('.')], i => Text(i, "Id") == key).Select(i => Text(i, path[(path.IndexOf('.') + 1)..])).FirstOrDefault();
		}
		JsonObject Settings(JsonObject item) => WithFilters(new JsonObject(), (r.Set ?? new()).Select(p =>
			(p.Key, Source(Regex.Replace(p.Value, @"\{(\w+)\}", m => Text(item, m.Groups[1].Value))))).ToList());
		var filters = new List<(string Property, string Value)>();
		foreach (var (property, source) in where)
		{
			var value = Source(source);
			if (!string.IsNullOrEmpty(value)) filters.Add((property, value));
			else if (r.Action is "get" or "update" or "delete") return Results.NotFound();
		}
		bool Match(JsonObject item) => filters.All(f => Meets(item, f.Property, f.Value));
		var query = ctx.Request.Query;
		if (r.Action is "list" or "paged" or "get" && (query["IsPrint"] == "true" || query["IsExcel"] == "true"))
			return Json(Convert.ToBase64String(query["IsPrint"] == "true"
				? ReportDocuments.Pdf(Query("reportTemplates", t => Text(t, "Id") == query["TemplateId"]).FirstOrDefault(), r.Route, Query(r.Collection, Match))
				: ReportDocuments.Xlsx(query["ColumnsName"], Query(r.Collection, Match))));

		switch (r.Action)
		{
			case "list":
				return Answer(r, Query(r.Collection, Match));
			case "paged":
				return Paged(r, ctx.Request.Query, Query(r.Collection, Match));
			case "first":
			case "last":
			case "get":
				var matches = Query(r.Collection, Match);
				var found = r.Action == "last" ? matches.LastOrDefault() : matches.FirstOrDefault();
				if (found is null) return r.Action == "get" ? Results.NotFound() : Results.NoContent();
				return Answer(r, found);
			case "add":
				if (body is JsonArray many)
					return Answer(r, many.Select(n => Add(r.Collection, WithFilters((JsonObject)n!.DeepClone(), filters))).ToList());
				if (body is not JsonObject one) return Results.Text("A JSON object is expected.", "text/plain", statusCode: 400);
				var added = Add(r.Collection, WithFilters(one, filters));
				return Answer(r, r.Set is null ? added : Update(r.Collection, i => Text(i, "Id") == Text(added, "Id"), Settings(added)));
			case "update":
				var changes = body as JsonObject ?? (r.Set is null ? null : new JsonObject());
				if (changes is null) return Results.Text("A JSON object is expected.", "text/plain", statusCode: 400);
				foreach (var (key, value) in Settings(changes)) changes[key] = value?.DeepClone();
				var updated = Update(r.Collection, Match, changes);
				return updated is null ? Results.NotFound() : Answer(r, updated);
			case "delete":
				var deleted = Delete(r.Collection, Match);
				if (deleted.Count == 0) return Results.NotFound();
				foreach (var item in deleted) foreach (var (key, value) in Settings(item)) item[key] = value?.DeepClone();
				return deleted.Count == 1 ? Answer(r, deleted[0]) : Answer(r, deleted);
		}
		return Results.Problem($"Unknown action {r.Action} in routes.json.");
	}

	/// <summary>Equal (ignoring case), or for a property ending in ">=" or "<=", at least or at most the value.</summary>
	private static bool Meets(JsonObject item, string property, string value)
	{
		if (!property.EndsWith(">=") && !property.EndsWith("<="))
			return string.Equals(Text(item, property), value, StringComparison.OrdinalIgnoreCase);
		var have = Text(item, property[..^2]);
		int? order = double.TryParse(have, CultureInfo.InvariantCulture, out var x) && double.TryParse(value, CultureInfo.InvariantCulture, out var y) ? x.CompareTo(y)
			: DateTime.TryParse(have, CultureInfo.InvariantCulture, out var a) && DateTime.TryParse(value, CultureInfo.InvariantCulture, out var b) ? a.CompareTo(b) : null;
		return order is { } o && (property.EndsWith(">=") ? o >= 0 : o <= 0);
	}

	/// <summary>The client posts camelCase names; the store keeps the seed files' PascalCase.</summary>
	private static JsonObject Pascal(JsonObject item) =>
		new(item.Select(p => KeyValuePair.Create(char.ToUpperInvariant(p.Key[0]) + p.Key[1..], p.Value?.DeepClone())), Options);

	private static JsonObject WithFilters(JsonObject item, List<(string Property, string Value)> filters)
	{
		foreach (var (property, value) in filters)
			item[property] = int.TryParse(value, out var n) ? n : bool.TryParse(value, out var b) ? b : value;
		return item;
	}

	private static IResult Paged(RouteEntry r, IQueryCollection query, List<JsonObject> items)
	{
		var search = query["SearchString"].FirstOrDefault() ?? query["Filter"].FirstOrDefault();
		if (!string.IsNullOrWhiteSpace(search))
			items = items.Where(i => i.Any(p => p.Value is JsonValue v && v.GetValueKind() == JsonValueKind.String
				&& v.GetValue<string>().Contains(search, StringComparison.OrdinalIgnoreCase))).ToList();
		var order = (query["OrderBy"].FirstOrDefault() ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (order.Length > 0)
		{
			var sorted = items.OrderBy(i => double.TryParse(Text(i, order[0]), out var n) ? n : double.MaxValue)
				.ThenBy(i => Text(i, order[0]), StringComparer.OrdinalIgnoreCase);
			items = (order.Length > 1 && order[1].StartsWith("desc", StringComparison.OrdinalIgnoreCase) ? sorted.Reverse() : sorted).ToList();
		}
		int.TryParse(query["PageSize"].FirstOrDefault(), out var size);
		int.TryParse(query["PageNumber"].FirstOrDefault(), out var page);
		if (size <= 0) size = Math.Max(items.Count, 1);
		page = Math.Max(page, 1);
		var list = new JsonArray(items.Skip((page - 1) * size).Take(size).Select(i => (JsonNode)Hide(r, i)).ToArray());
		return Json(new JsonObject
		{
			["MetaData"] = new JsonObject { ["PageSize"] = size, ["TotalCount"] = items.Count, ["CurrentPage"] = page, ["TotalPages"] = (items.Count + size - 1) / size },
			["List"] = list,
		});
	}

	private static IResult Answer(RouteEntry r, JsonObject item)
	{
		if (r.Returns == "true") return Json(true);
		if (r.Returns == "none") return Results.NoContent();
		return Json(r.Select is null ? Hide(r, item) : item[r.Select]?.DeepClone());
	}

	private static IResult Answer(RouteEntry r, List<JsonObject> items)
	{
		if (r.Returns == "true") return Json(true);
		if (r.Returns == "none") return Results.NoContent();
		if (r.DictKey is not null)
		{
			var dict = new JsonObject();
			foreach (var i in items)
				dict[Text(i, r.DictKey)] = r.DictValue is null ? Hide(r, i) : i[r.DictValue]?.DeepClone();
			return Json(dict);
		}
		return Json(new JsonArray(items.Select(i => (JsonNode)Hide(r, i)).ToArray()));
	}

	/// <summary>The users collection holds the stand-in's passwords; they never leave it.</summary>
	private static JsonObject Hide(RouteEntry r, JsonObject item)
	{
		if (string.Equals(r.Collection, "users", StringComparison.OrdinalIgnoreCase)) item.Remove("Password");
		return item;
	}

	public static IResult Json(object value) => Results.Text(
		value is JsonNode n ? n.ToJsonString() : JsonSerializer.Serialize(value), "application/json");
}
