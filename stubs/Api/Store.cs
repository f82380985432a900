// Stand-in for the back-office server's database and its plain CRUD endpoints; not the real server.
// The store keeps one list of JSON objects per collection, loaded from data/<collection>.json, in
// memory only: writes change what later reads return until the process stops.
// routes.json maps the client's calls onto generic actions over it:
//   { "method": "GET", "route": "api/User/{id}", "collection": "users", "action": "get",
//     "where": { "Id": "id" }, "select": "Prop", "dictKey": "Prop", "dictValue": "Prop", "returns": "true" }
// action: list | paged | first | last | get | add | update | delete | upload | chain (the matched item and
//   its ancestors through the "parent" property, root first).
// replace: deletes the items that match and adds the body's items (an array) in their place, with the
//   where values; answers the added ones.
// where: item property -> value source; a source is a route or query value name, "header:Name",
//   "claim:name" (from the signed-in user's token), "=literal", or "lookup:collection.Property:source"
//   (that property of the collection's item whose Id is the source's value). A property ending in
//   ">=" or "<=" keeps the items whose value (a number or a date) is at least or at most the source's,
//   one ending in "!=" the items whose value differs from it, one ending in "~" those whose text contains it,
//   one ending in "~=" those whose date is on the source's day, one ending in ">" or "<" those whose value is
//   greater or less; properties joined by "|" ("A|B~") keep the items where any of them does. A dotted property
//   ("TimeLine.TimelineStatusId") reads nested objects and, through an array, each element: an item
//   matches when any value does ("!=": when none equals). Route values are read unescaped ("%2F" as
//   "/"). An empty source value skips
//   its filter (get, update and delete then answer 404), except a claim, whose absence answers 401. get, update and delete without where
//   match Id against the route's one placeholder (update without one: against the body's Id).
// paged answers { MetaData, List } from PageNumber, PageSize, SearchString or Filter, OrderBy.
// orderBy: "Prop" or "Prop desc", the order of a list (and of a page when the query gives none).
// first answers 204 and get, update and delete answer 404 when nothing matches; a first or get with
//   "missing": "message" answers 400 with that message instead, a delete with returns "none" 204.
// select answers one property of the item (of each item of a list); dictKey/dictValue turn a list
// into a dictionary; returns "true" answers true, "none" answers 204; wrap answers { Wrap: answer };
// nest answers the item with a copy of itself under that property (a reply that carries the request back).
// A user's Password is never answered.
// A list, paged or get route asked with IsPrint=true answers its items as a base64 PDF, with
// IsExcel=true as a base64 workbook (ReportDocuments.cs); one with "pdf": true always answers the PDF.
// The base64 comes as a JSON string whose '+' is not escaped: the Excel export reads it as text.
// rows: the array property of the matched items whose elements the PDF and workbook list instead.
// Sources may also be "body:Prop" (the request body's property; an array matches any of its
// elements), "item:Prop" (the item at hand, in on), "each" (the element at hand, with each),
// "now" (the current local time), "ids:source" (the source's comma-separated values, each matched;
// "0" and empty ones left out) and "when:name=value:source" (the source, only while the value named
// gives that text, so that a filter applies to one choice of the client's).
// A where source "a|b" gives the values of both sources (an item matches either).
// A "body:" or "last:" source may be a dotted path, as in set ("last:Products.0.ProductUnits").
// A query name given more than once gives each of its values.
// set: property (or a dotted path into its objects and arrays, "Products.0.Id") -> value source,
//   written into the item an add or update (which then needs no body,
//   and whose body it replaces) or a delete answers; "{Prop}" in it stands for that property of the item, e.g.
//   "=TXD-{Id}", or for a setting written before it in the same set. A "when:" source whose value is
//   not the one named leaves the property as it is. A dotted property ("CommentRecord.Id")
//   is written into the nested object. On a list, set is written into the answered items only (the
//   stored ones stay as they are).
// each: on add, an array source ("body:" or "last:"); one item is added per element (a copy of it,
//   when it is an object); a next step's "last:" still reads the item before. The then of an entry with
//   each runs once for each added item, which its "last:" reads.
// keep: properties that an update leaves as they are stored, whatever its body says.
// unique: properties ("A+B" for a combination) that an add may not repeat (400 "<value> already
//   exists.", the value of the last one).
// join: name -> { collection, on: { their property: source }, select, one, count, sum }, the related
//   items (or their select property, the first one, their count, or the total of their sum property)
//   put on each answered item, and
//   stored with an added one. A dotted name ("TimeLine.CommentRecord.Attachments") puts them on each
//   object at that path, which its on reads as "item:"; keep adds them to what the name holds; on
//   pairs take the where operators, and a join may hold a without.
// with / without: { collection, on } keeps only items that have / lack a related item. A join may
//   hold a with of its own, whose on reads the joined item as "item:" and the answered one as "outer:".
//   A with or without on answered items is skipped when a request value its on reads is empty.
// then: further entries run after this one on the same request (until one answers an error);
//   the last one answers, and "last:Prop" reads the item that the step before wrote or read. An
//   add whose where source is empty adds nothing (204).
// update with an array body updates, for each element, the matching item with the element's Id.
// A collection may be a view (View, defined in Program.cs): worked out from the others at each read.
// upload: keeps each file of a multipart form in memory, served at api/Files/{n}/{name}, and adds a
//   record holding the where values and, in the property named by "file", the file's path (and, in
//   the one named by "dataUrl", the file as a data: URL, for pages that show it as an image source).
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
	public Dictionary<string, JoinEntry> Join { get; set; }
	public JoinEntry With { get; set; }
	public JoinEntry Without { get; set; }
	public List<string> Unique { get; set; }
	public List<string> Keep { get; set; }
	public string Each { get; set; }
	public string OrderBy { get; set; }
	public string Wrap { get; set; }
	public bool Pdf { get; set; }
	public string Parent { get; set; }
	public string Nest { get; set; }
	public List<RouteEntry> Then { get; set; }
	public string File { get; set; }
	public string Missing { get; set; }
	public string DataUrl { get; set; }
	public string Rows { get; set; }
}

/// <summary>Items of another collection that match an item on every pair of On (their property, source).</summary>
public class JoinEntry
{
	public string Collection { get; set; }
	public Dictionary<string, string> On { get; set; } = new();
	public string Select { get; set; }
	public bool One { get; set; }
	public bool Count { get; set; }
	public string Sum { get; set; }
	public JoinEntry With { get; set; }
	public JoinEntry Without { get; set; }
	public bool Keep { get; set; }
}

public class Store
{
	public static readonly JsonNodeOptions Options = new() { PropertyNameCaseInsensitive = true };
	private readonly Dictionary<string, List<JsonObject>> collections = new(StringComparer.OrdinalIgnoreCase);
	private readonly object gate = new();
	private readonly List<(string Name, byte[] Data)> files = new();
	private readonly Dictionary<string, Func<List<JsonObject>>> views = new(StringComparer.OrdinalIgnoreCase);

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
			var items = Items(collection).Where(match).ToList();
			foreach (var item in items)
				foreach (var (key, value) in changes.ToList())
					Put(item, key, value?.DeepClone());
			return (JsonObject)items.FirstOrDefault()?.DeepClone();
		}
	}

	/// <summary>Writes a property; a dotted path ("Products.0.Id") reaches into the item's objects and arrays.</summary>
	private static void Put(JsonObject item, string path, JsonNode value)
	{
		var parts = path.Split('.');
		JsonNode node = item;
		foreach (var part in parts[..^1])
			node = node is JsonArray a && int.TryParse(part, out var i) ? (i < a.Count ? a[i] : null) : node?[part];
		if (node is JsonObject target) target[parts[^1]] = value;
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

	/// <summary>An uploaded file by its number, from 1.</summary>
	public (string Name, byte[] Data)? Upload(int n)
	{
		lock (gate)
			return n >= 1 && n <= files.Count ? files[n - 1] : null;
	}

	/// <summary>The nodes at a dotted path; an array on the way stands for each of its elements.</summary>
	private static List<JsonNode> At(JsonNode node, string path)
	{
		var nodes = new List<JsonNode> { node };
		foreach (var part in path.Split('.'))
			nodes = nodes.SelectMany(n => n is JsonArray a ? a.AsEnumerable() : [n]).OfType<JsonObject>().Select(o => o[part]).Where(n => n is not null).ToList();
		return nodes.SelectMany(n => n is JsonArray a ? a.Where(e => e is not null) : [n]).ToList();
	}

	/// <summary>The objects that hold the last property of a dotted path.</summary>
	private static IEnumerable<JsonObject> Owners(JsonObject item, string path) =>
		path.Contains('.') ? At(item, path[..path.LastIndexOf('.')]).OfType<JsonObject>() : [item];

	/// <summary>A collection that is worked out from what the others hold whenever it is read; it keeps nothing written to it.</summary>
	public void View(string name, Func<List<JsonObject>> items) => views[name] = items;

	private List<JsonObject> Items(string collection)
	{
		if (views.TryGetValue(collection, out var view)) return view();
		if (!collections.TryGetValue(collection, out var items))
			collections[collection] = items = new();
		return items;
	}

	/// <summary>Serves one routes.json entry: its action, then the steps in then; the last one answers.</summary>
	public async Task<IResult> Handle(RouteEntry r, HttpContext ctx, Func<HttpContext, string, string> claim)
	{
		if (ctx.Request.HasFormContentType) await ctx.Request.ReadFormAsync();
		var text = ctx.Request.HasFormContentType ? "" : await new StreamReader(ctx.Request.Body).ReadToEndAsync();
		JsonNode body = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, Options) switch
		{
			JsonObject o => Pascal(o),
			JsonArray a => new JsonArray(a.Select(n => n is JsonObject o ? Pascal(o) : n?.DeepClone()).ToArray()),
			var n => n,
		};
		var (answer, last) = Run(r, ctx, claim, body, null);
		foreach (var step in r.Each is null ? r.Then ?? [] : [])
		{
			if (answer is IStatusCodeHttpResult { StatusCode: >= 400 }) break;
			(answer, last) = Run(step, ctx, claim, body, last);
		}
		return answer;
	}

	/// <summary>What a source gives: a route, query, header, claim or literal value as text, or the body's or an item's own JSON.</summary>
	private JsonNode Node(string source, HttpContext ctx, Func<HttpContext, string, string> claim, JsonNode body, JsonObject item = null, JsonNode each = null, JsonObject last = null, JsonObject outer = null) => source switch
	{
		_ when source.StartsWith("lookup:") => JsonValue.Create(Lookup(source[7..], ctx, claim, body, item, each, last, outer)),
		_ when source.StartsWith("last:") => Reach(last, source[5..]),
		_ when source.StartsWith("ids:") => new JsonArray(Plain(Node(source[4..], ctx, claim, body, item, each, last, outer)).Split(',')
			.Select(v => v.Trim()).Where(v => v is not ("" or "0")).Select(v => (JsonNode)v).ToArray()),
		_ when source.StartsWith("when:") && Regex.Match(source, "^when:([^=]+)=([^:]*):(.+)$") is { Success: true } w
			=> Plain(Node(w.Groups[1].Value, ctx, claim, body, item, each, last, outer)) == w.Groups[2].Value ? Node(w.Groups[3].Value, ctx, claim, body, item, each, last, outer) : null,
		_ when source.StartsWith("outer:") => outer?[source[6..]],
		_ when source.StartsWith('=') => JsonValue.Create(source[1..]),
		_ when source.StartsWith("header:") => JsonValue.Create(ctx.Request.Headers[source[7..]].FirstOrDefault()),
		_ when source.StartsWith("claim:") => JsonValue.Create(claim(ctx, source[6..]) ?? throw new UnauthorizedAccessException()),
		_ when source.StartsWith("body:") => body is JsonObject b ? Reach(b, char.ToUpperInvariant(source[5]) + source[6..]) : null,
		_ when source.StartsWith("item:") => item?[source[5..]],
		"each" => each,
		"now" => JsonValue.Create(DateTime.Now.ToString("s", CultureInfo.InvariantCulture)),
		_ when !ctx.Request.RouteValues.ContainsKey(source) && ctx.Request.Query[source].Count > 1 => new JsonArray(ctx.Request.Query[source].Select(q => (JsonNode)JsonValue.Create(q)).ToArray()),
		_ => JsonValue.Create(ctx.Request.RouteValues.TryGetValue(source, out var v) ? Uri.UnescapeDataString(v?.ToString() ?? "") : ctx.Request.Query[source].FirstOrDefault()),
	};

	/// <summary>The node at a property or a dotted path ("Products.0.ProductUnits"), through objects and, by index, arrays.</summary>
	private static JsonNode Reach(JsonObject item, string path) => path.Split('.').Aggregate((JsonNode)item,
		(node, part) => node is JsonArray a && int.TryParse(part, out var i) ? (i < a.Count ? a[i] : null) : (node as JsonObject)?[part]);

	/// <summary>The values a source gives as text: each element of an array, none when it is missing or empty.</summary>
	private List<string> Values(string source, HttpContext ctx, Func<HttpContext, string, string> claim, JsonNode body, JsonObject item = null, JsonNode each = null, JsonObject last = null, JsonObject outer = null)
	{
		var node = Node(source, ctx, claim, body, item, each, last, outer);
		return (node is JsonArray many ? many.Select(Plain) : [Plain(node)]).Where(v => !string.IsNullOrEmpty(v)).ToList();
	}

	/// <summary>"collection.Property:source": that property of the collection's item whose Id is the source's value.</summary>
	private string Lookup(string spec, HttpContext ctx, Func<HttpContext, string, string> claim, JsonNode body, JsonObject item, JsonNode each, JsonObject last, JsonObject outer)
	{
		var (path, key) = (spec[..spec.IndexOf(':')], Values(spec[(spec.IndexOf(':') + 1)..], ctx, claim, body, item, each, last, outer).FirstOrDefault());
		return Query(path[..path.IndexOf('.')], i => Text(i, "Id") == key).Select(i => Text(i, path[(path.IndexOf('.') + 1)..])).FirstOrDefault();
	}

	private static string Plain(JsonNode node) => node is JsonValue v && v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : node?.ToJsonString() ?? "";

	private static JsonNode Typed(string value) => int.TryParse(value, out var n) ? n : bool.TryParse(value, out var b) ? b : value;

	/// <summary>Whether another collection holds an item that matches this one on every pair of on.</summary>
	private List<JsonObject> Related(JoinEntry j, JsonObject item, HttpContext ctx, Func<HttpContext, string, string> claim, JsonNode body, JsonObject outer = null)
	{
		var on = j.On.Select(p => (p.Key, Values: Values(p.Value, ctx, claim, body, item, outer: outer))).ToList();
		return Query(j.Collection, other => on.All(p => p.Values.Any(v => Meets(other, p.Key, v)))
			&& (j.With is null || Related(j.With, other, ctx, claim, body, item).Count > 0)
			&& (j.Without is null || Related(j.Without, other, ctx, claim, body, item).Count == 0));
	}

	/// <summary>Runs one entry; answers its result and the item it wrote or read, for a next step's "last:" sources.</summary>
	private (IResult, JsonObject) Run(RouteEntry r, HttpContext ctx, Func<HttpContext, string, string> claim, JsonNode body, JsonObject last)
	{
		var where = r.Where ?? new();
		var routeKeys = ctx.Request.RouteValues.Keys.ToList();
		if (r.Where is null && r.Action is "get" or "update" or "delete")
		{
			if (routeKeys.Count == 1) where = new() { ["Id"] = routeKeys[0] };
			else if (r.Action == "update" && body is JsonObject b) where = new() { ["Id"] = "=" + Text(b, "Id") };
		}
		var filters = new List<(string Property, List<string> Values)>();
		foreach (var (property, source) in where)
		{
			var values = source.Split('|').SelectMany(s => Values(s, ctx, claim, body, last: last)).ToList();
			if (values.Count > 0) filters.Add((property, values));
			else if (r.Action is "get" or "update" or "delete" or "replace") return (Results.NotFound(), null);
			else if (r.Action == "add") return (Results.NoContent(), null);
		}
		// A with or without whose on reads an empty request value is skipped, as an empty where value is.
		JoinEntry Asked(JoinEntry j) => j?.On.Values.All(s => Regex.IsMatch(s, "^(item|outer|lookup):") || Values(s, ctx, claim, body, last: last).Count > 0) == true ? j : null;
		var (having, lacking) = (Asked(r.With), Asked(r.Without));
		bool Match(JsonObject item) => filters.All(f => f.Values.Any(v => Meets(item, f.Property, v)))
			&& (having is null || Related(having, item, ctx, claim, body).Count > 0)
			&& (lacking is null || Related(lacking, item, ctx, claim, body).Count == 0);
		JsonObject Shape(JsonObject item)
		{
			foreach (var (path, j) in r.Join ?? [])
				foreach (var owner in Owners(item, path))
				{
					var (name, related) = (path[(path.LastIndexOf('.') + 1)..], Related(j, owner, ctx, claim, body));
					var held = j.Keep && owner[name] is JsonArray a ? a.Select(n => n?.DeepClone()) : [];
					owner[name] = j.Count ? related.Count
						: j.Sum is not null ? related.Sum(o => double.TryParse(Text(o, j.Sum), CultureInfo.InvariantCulture, out var n) ? n : 0)
						: j.One ? (j.Select is null ? related.FirstOrDefault() : related.FirstOrDefault()?[j.Select]?.DeepClone())
						: new JsonArray(held.Concat(related.Select(o => j.Select is null ? o : o[j.Select]?.DeepClone())).ToArray());
				}
			return item;
		}
		JsonObject Settings(JsonObject item, JsonNode each = null)
		{
			var settings = new JsonObject();
			foreach (var (property, source) in r.Set ?? [])
				if (Node(Regex.Replace(source, @"\{(\w+)\}", m => settings[m.Groups[1].Value] is { } done ? Plain(done) : Text(item, m.Groups[1].Value)), ctx, claim, body, item, each, last) is var node
					&& (node is not null || !source.StartsWith("when:")))
					settings[property] = node switch
					{
						// Text from the route, query, headers or a literal is typed; JSON keeps its own type.
						JsonValue v when v.GetValueKind() == JsonValueKind.String && !Regex.IsMatch(source, "^(body|item|last|outer):|^each$") => Typed(v.GetValue<string>()),
						var n => n?.DeepClone(),
					};
			return settings;
		}
		JsonObject Stamp(JsonObject item)
		{
			foreach (var (property, value) in Settings(item).ToList())
				Put(item, property, value?.DeepClone());
			return item;
		}
		JsonObject Fill(JsonObject item, JsonNode each = null)
		{
			foreach (var (property, values) in filters)
				item[property] = Typed(values[0]);
			foreach (var (property, value) in Settings(item, each).ToList())
				Put(item, property, value?.DeepClone());
			return item;
		}
		IResult Added(JsonObject item)
		{
			var taken = r.Unique?.Select(u => u.Split('+')).FirstOrDefault(ps => Query(r.Collection, o => ps.All(p => string.Equals(Text(o, p), Text(item, p), StringComparison.OrdinalIgnoreCase))).Count > 0);
			return taken is null ? null : Results.Text($"{Text(item, taken[^1])} already exists.", "text/plain", statusCode: 400);
		}
		var query = ctx.Request.Query;
		List<JsonObject> Report() => r.Rows is null ? Query(r.Collection, Match) : Query(r.Collection, Match).SelectMany(i => i[r.Rows] as JsonArray ?? []).OfType<JsonObject>().Select(o => (JsonObject)o.DeepClone()).ToList();
		if (r.Action is "list" or "paged" or "get" && (r.Pdf || query["IsPrint"] == "true" || query["IsExcel"] == "true"))
			return (Results.Text($"\"{Convert.ToBase64String(r.Pdf || query["IsPrint"] == "true"
				? ReportDocuments.Pdf(Query("reportTemplates", t => Text(t, "Id") == query["TemplateId"]).FirstOrDefault(), r.Route, Report())
				: ReportDocuments.Xlsx(query["ColumnsName"], Report()))}\"", "application/json"), null);

		switch (r.Action)
		{
			case "list":
				return (Answer(r, Sorted(Query(r.Collection, Match), r.OrderBy).Select(i => Shape(Stamp(i))).ToList()), null);
			case "paged":
				return (Paged(r, ctx.Request.Query, Query(r.Collection, Match), Shape), null);
			case "first":
			case "last":
			case "get":
				var matches = Query(r.Collection, Match);
				var found = r.Action == "last" ? matches.LastOrDefault() : matches.FirstOrDefault();
				if (found is null) return (r.Missing is not null ? Results.Text(r.Missing, "text/plain", statusCode: 400) : r.Action == "get" ? Results.NotFound() : Results.NoContent(), null);
				return (Answer(r, Shape(found)), found);
			case "add":
				if (r.Each is not null)
				{
					var items = (Node(r.Each, ctx, claim, body, last: last) as JsonArray ?? []).Select(e => Shape(Fill(e is JsonObject o ? (JsonObject)o.DeepClone() : new JsonObject(), e))).ToList();
					if (items.Select(Added).FirstOrDefault(a => a is not null) is { } refusedOne) return (refusedOne, null);
					var each = items.Select(i => Shape(Add(r.Collection, i))).ToList();
					foreach (var made in r.Then is null ? [] : each)
						foreach (var step in r.Then) Run(step, ctx, claim, body, made);
					return (Answer(r, each), last);
				}
				if (body is JsonArray many)
					return (Answer(r, many.Select(n => Shape(Add(r.Collection, Shape(Fill((JsonObject)n!.DeepClone()))))).ToList()), null);
				if (body is not (JsonObject or null) && r.Set is null) return (Results.Text("A JSON object is expected.", "text/plain", statusCode: 400), null);
				var one = Shape(Fill(body is JsonObject o ? (JsonObject)o.DeepClone() : new JsonObject()));
				if (Added(one) is { } refused) return (refused, null);
				var added = Add(r.Collection, one);
				// A setting that names the new item's Id ("{Id}") is worked out again once it has one.
				if (r.Set?.Values.Any(v => v.Contains('{')) == true)
					added = Update(r.Collection, i => Text(i, "Id") == Text(added, "Id"), Settings(added));
				return (Answer(r, Shape(added)), added);
			case "upload":
				var stored = new List<JsonObject>();
				foreach (var file in ctx.Request.Form.Files)
				{
					using var data = new MemoryStream();
					file.CopyTo(data);
					int n;
					lock (gate) { files.Add((file.FileName, data.ToArray())); n = files.Count; }
					var record = Fill(new JsonObject(Options));
					record[r.File] = $"api/Files/{n}/{Uri.EscapeDataString(file.FileName)}";
					if (r.DataUrl != null) record[r.DataUrl] = $"data:{file.ContentType};base64,{Convert.ToBase64String(data.ToArray())}";
					stored.Add(Add(r.Collection, record));
				}
				return (Answer(r, stored), stored.LastOrDefault());
			case "update":
				if (body is JsonArray rows && r.Set is null)
					return (Answer(r, rows.OfType<JsonObject>().Select(o => Update(r.Collection, i => Match(i) && Text(i, "Id") == Text(o, "Id"), o)).OfType<JsonObject>().Select(Shape).ToList()), null);
				var changes = r.Set is null ? body as JsonObject : Settings(body as JsonObject ?? new JsonObject());
				if (changes is null) return (Results.Text("A JSON object is expected.", "text/plain", statusCode: 400), null);
				foreach (var kept in r.Keep ?? []) changes.Remove(kept);
				var updated = Update(r.Collection, Match, changes);
				return updated is null ? (Results.NotFound(), null) : (Answer(r, Shape(updated)), updated);
			case "replace":
				Delete(r.Collection, Match);
				return (Answer(r, (body as JsonArray ?? []).Select(n => Shape(Add(r.Collection, Shape(Fill((JsonObject)n!.DeepClone()))))).ToList()), null);
			case "chain":
				var chain = Query(r.Collection, Match).Take(1).ToList();
				while (chain.Count is > 0 and < 100 && Text(chain[0], r.Parent) is { Length: > 0 } parent
					&& Query(r.Collection, i => Text(i, "Id") == parent).FirstOrDefault() is { } up)
					chain.Insert(0, up);
				return (Answer(r, chain), null);
			case "delete":
				var deleted = Delete(r.Collection, Match);
				if (deleted.Count == 0) return (r.Returns == "none" ? Results.NoContent() : Results.NotFound(), null);
				foreach (var item in deleted) foreach (var (key, value) in Settings(item)) item[key] = value?.DeepClone();
				return (deleted.Count == 1 ? Answer(r, deleted[0]) : Answer(r, deleted), deleted[0]);
		}
		return (Results.Problem($"Unknown action {r.Action} in routes.json."), null);
	}

	/// <summary>Equal (ignoring case), or for a property ending in ">=", "<=" or "~=", at least, at most or on the day of the value.</summary>
	private static bool Meets(JsonObject item, string property, string value)
	{
		if (property.Contains('|'))
		{
			var op = Regex.Match(property, "(~=|>=|<=|!=|~)$").Value;
			return property[..^op.Length].Split('|').Any(p => Meets(item, p + op, value));
		}
		if (property.EndsWith('~'))
			return Text(item, property[..^1]).Contains(value, StringComparison.OrdinalIgnoreCase);
		if (property.EndsWith("!="))
			return !Meets(item, property[..^2], value);
		if (property.EndsWith('>') || property.EndsWith('<'))
			return Meets(item, property + "=", value) && !Meets(item, property[..^1], value);
		if (!property.EndsWith(">=") && !property.EndsWith("<=") && !property.EndsWith("~="))
			return At(item, property).Any(n => string.Equals(Plain(n), value, StringComparison.OrdinalIgnoreCase));
		return At(item, property[..^2]).Select(Plain).Any(have =>
		{
			if (property.EndsWith("~="))
				return DateTime.TryParse(have, CultureInfo.InvariantCulture, out var day) && DateTime.TryParse(value, CultureInfo.InvariantCulture, out var on) && day.Date == on.Date;
			int? order = double.TryParse(have, CultureInfo.InvariantCulture, out var x) && double.TryParse(value, CultureInfo.InvariantCulture, out var y) ? x.CompareTo(y)
				: DateTime.TryParse(have, CultureInfo.InvariantCulture, out var a) && DateTime.TryParse(value, CultureInfo.InvariantCulture, out var b) ? a.CompareTo(b) : null;
			return order is { } o && (property.EndsWith(">=") ? o >= 0 : o <= 0);
		});
	}

	/// <summary>The client posts camelCase names; the store keeps the seed files' PascalCase.</summary>
	internal static JsonObject Pascal(JsonObject item) =>
		new(item.Select(p => KeyValuePair.Create(char.ToUpperInvariant(p.Key[0]) + p.Key[1..], p.Value?.DeepClone())), Options);

	private static IResult Paged(RouteEntry r, IQueryCollection query, List<JsonObject> items, Func<JsonObject, JsonObject> shape)
	{
		// The items are searched and sorted with what their joins put on them, as the page shows them.
		items = items.Select(shape).ToList();
		var search = query["SearchString"].FirstOrDefault() ?? query["Filter"].FirstOrDefault();
		if (!string.IsNullOrWhiteSpace(search))
			items = items.Where(i => i.Any(p => p.Value is JsonValue v && v.GetValueKind() == JsonValueKind.String
				&& v.GetValue<string>().Contains(search, StringComparison.OrdinalIgnoreCase))).ToList();
		items = Sorted(items, query["OrderBy"].FirstOrDefault() ?? r.OrderBy);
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

	/// <summary>Items in the order "Prop" or "Prop desc" gives: numbers by value, then text.</summary>
	private static List<JsonObject> Sorted(List<JsonObject> items, string orderBy)
	{
		var order = (orderBy ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (order.Length == 0) return items;
		var sorted = items.OrderBy(i => double.TryParse(Text(i, order[0]), out var n) ? n : double.MaxValue)
			.ThenBy(i => Text(i, order[0]), StringComparer.OrdinalIgnoreCase);
		return (order.Length > 1 && order[1].StartsWith("desc", StringComparison.OrdinalIgnoreCase) ? sorted.Reverse() : sorted).ToList();
	}

	private static IResult Answer(RouteEntry r, JsonObject item)
	{
		if (r.Returns == "true") return Json(true);
		if (r.Returns == "none") return Results.NoContent();
		if (r.Nest is not null) item[r.Nest] = item.DeepClone();
		JsonNode answer = r.Select is null ? Hide(r, item) : item[r.Select]?.DeepClone();
		return Json(r.Wrap is null ? answer : new JsonObject { [r.Wrap] = answer });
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
		var list = new JsonArray(items.Select(i => r.Select is null ? Hide(r, i) : i[r.Select]?.DeepClone()).ToArray());
		return Json(r.Wrap is null ? list : new JsonObject { [r.Wrap] = list });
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
