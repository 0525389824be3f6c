// Stand-in for an Elasticsearch server, for local runs and tests (Elasticsearch itself can't be had here).
// It serves the documents of index.json ({ "<index>": [ document, ... ] }) and evaluates the part of the
// query DSL that the search service sends: bool (must/filter/should/must_not), match_all, match, multi_match, term,
// terms, exists, constant_score, function_score (weight, field_value_factor), min_score, from/size, sort,
// track_scores and terms aggregations. Anything else is answered with a 400 error, never with a canned answer.
// Usage: ElasticsearchStandIn [listen-url (default http://127.0.0.1:9200/)] [index-file (default index.json of this folder)]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace ElasticsearchStandIn
{
    sealed class QueryException : Exception
    {
        public readonly string Type; public readonly int Status;
        public QueryException(string reason, string type = "parsing_exception", int status = 400) : base(reason) { Type = type; Status = status; }
    }

    sealed class Index
    {
        public string Name; public List<JsonObject> Docs;
        readonly Dictionary<string, FieldStats> _stats = new Dictionary<string, FieldStats>();
        public FieldStats Stats(string field)
        {
            if (_stats.TryGetValue(field, out var stats)) return stats;
            stats = new FieldStats { Tf = new Dictionary<string, int>[Docs.Count], Length = new int[Docs.Count] };
            for (int d = 0; d < Docs.Count; d++)
            {
                var tokens = Program.Leaves(Docs[d], field).SelectMany(x => Program.Analyze(Program.Text(x))).ToList();
                stats.Length[d] = tokens.Count;
                stats.Tf[d] = tokens.GroupBy(t => t).ToDictionary(g => g.Key, g => g.Count());
                if (tokens.Count > 0) stats.DocCount++;
                foreach (var t in stats.Tf[d].Keys) stats.Df[t] = stats.Df.GetValueOrDefault(t) + 1;
            }
            stats.AverageLength = stats.DocCount == 0 ? 1 : stats.Length.Sum() / (double)stats.DocCount;
            return _stats[field] = stats;
        }
    }

    sealed class FieldStats
    {
        public Dictionary<string, int>[] Tf; public int[] Length; public int DocCount; public double AverageLength;
        public readonly Dictionary<string, int> Df = new Dictionary<string, int>();
    }

    static class Program
    {
        static readonly object Gate = new object();
        static Dictionary<string, Index> _indices;

        static int Main(string[] args)
        {
            string url = args.Length > 0 ? args[0] : "http://127.0.0.1:9200/";
            if (!url.EndsWith("/")) url += "/";
            string file = args.Length > 1 ? args[1] : FindIndexFile();
            if (file == null || !File.Exists(file)) { Console.Error.WriteLine("index file not found: " + (file ?? "index.json")); return 1; }
            var root = JsonNode.Parse(File.ReadAllText(file)) as JsonObject ?? throw new InvalidDataException("index file must hold a JSON object");
            _indices = root.ToDictionary(p => p.Key, p => new Index { Name = p.Key, Docs = ((JsonArray)p.Value).Select(x => (JsonObject)x).ToList() });
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Console.WriteLine($"Elasticsearch stand-in listening on {url} ({_indices.Count} indices, {_indices.Values.Sum(x => x.Docs.Count)} documents from {file})");
            while (true)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        static string FindIndexFile()
        {
            // The folder holding ElasticsearchStandIn.csproj (walking up from bin/...), else the program's folder.
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "ElasticsearchStandIn.csproj"))) return Path.Combine(dir.FullName, "index.json");
            return Path.Combine(AppContext.BaseDirectory, "index.json");
        }

        static void Handle(HttpListenerContext context)
        {
            int status = 200; JsonNode answer;
            try
            {
                var request = context.Request;
                var parts = request.Url.AbsolutePath.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);
                // Only the root and /{index}/_search are served, so Elasticsearch endpoints such
                // as _count, _doc or HEAD on an index get a 404 here; the root answer holds just a
                // fixed name, cluster name, version number and tagline, where a real node also
                // reports its cluster uuid and build details.
                if (parts.Length == 0 && (request.HttpMethod == "GET" || request.HttpMethod == "HEAD"))
                    answer = new JsonObject { ["name"] = "stand-in", ["cluster_name"] = "elasticsearch-stand-in", ["version"] = new JsonObject { ["number"] = "7.17.0" }, ["tagline"] = "You Know, for Search" };
                else if (parts.Length == 2 && parts[1] == "_search" && (request.HttpMethod == "POST" || request.HttpMethod == "GET"))
                {
                    string body; using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                    string index = Uri.UnescapeDataString(parts[0]);
                    bool totalAsInt = string.Equals(request.QueryString["rest_total_hits_as_int"], "true", StringComparison.OrdinalIgnoreCase);
                    lock (Gate)
                    {
                        // Only an exact index name is found; Elasticsearch also resolves
                        // comma-separated lists, wildcards and aliases.
                        if (!_indices.TryGetValue(index, out var target)) throw new QueryException($"no such index [{index}]", "index_not_found_exception", 404);
                        JsonObject search;
                        try { search = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body) as JsonObject ?? throw new QueryException("request body must be a JSON object"); }
                        catch (JsonException e) { throw new QueryException("invalid JSON: " + e.Message); }
                        answer = Search(target, search, totalAsInt);
                    }
                }
                else throw new QueryException($"no handler found for uri [{request.Url.AbsolutePath}] and method [{request.HttpMethod}]", "invalid_request", 404);
            }
            catch (QueryException e) { status = e.Status; answer = Error(e.Type, e.Message, status); }
            catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is KeyNotFoundException || e is NullReferenceException)
            { status = 400; answer = Error("parsing_exception", "malformed query: " + e.Message, status); }
            catch (Exception e) { status = 500; answer = Error("exception", e.Message, status); }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=UTF-8";
                context.Response.ContentLength64 = bytes.Length;
                if (context.Request.HttpMethod != "HEAD") context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e) { Console.Error.WriteLine("could not answer: " + e.Message); }
        }

        static JsonObject Error(string type, string reason, int status) => new JsonObject
        {
            ["error"] = new JsonObject { ["root_cause"] = new JsonArray(new JsonObject { ["type"] = type, ["reason"] = reason }), ["type"] = type, ["reason"] = reason },
            ["status"] = status
        };

        // ---- search ----

        static readonly string[] SearchKeys = { "query", "from", "size", "min_score", "sort", "track_scores", "aggs", "aggregations" };

        static JsonObject Search(Index index, JsonObject search, bool totalAsInt)
        {
            // Body keys that Elasticsearch also accepts, such as _source, track_total_hits,
            // highlight or post_filter, give a 400 here.
            foreach (var key in search.Select(p => p.Key)) if (!SearchKeys.Contains(key)) throw new QueryException($"unknown key [{key}] in the search body");
            var query = Compile(search["query"] ?? new JsonObject { ["match_all"] = new JsonObject() }, index);
            int from = search["from"] != null ? Int(search["from"]) : 0, size = search["size"] != null ? Int(search["size"]) : 10;
            double? minScore = search["min_score"] != null ? Num(search["min_score"]) : null;
            var matches = new List<(int Doc, double Score)>();
            for (int d = 0; d < index.Docs.Count; d++)
            {
                double? score = query(d);
                if (score.HasValue && (!minScore.HasValue || score.Value >= minScore.Value)) matches.Add((d, score.Value));
            }

            var sorts = ParseSort(search["sort"]);
            bool scored = sorts == null || sorts.Any(s => s.Field == "_score") || (search["track_scores"]?.GetValue<bool>() ?? false);
            var keys = matches.ToDictionary(m => m.Doc, m => sorts?.Select(s => SortValue(index, m, s)).ToArray());
            var ordered = sorts == null
                ? matches.OrderByDescending(m => m.Score).ThenBy(m => m.Doc).ToList()
                : matches.OrderBy(m => m.Doc, Comparer<int>.Create((a, b) =>
                    {
                        for (int i = 0; i < sorts.Count; i++) { int c = CompareSortKeys(keys[a][i], keys[b][i], sorts[i]); if (c != 0) return c; }
                        return a.CompareTo(b);
                    })).ToList();

            var hits = new JsonArray();
            // A negative from or size counts as 0 here, and from + size has no ceiling;
            // Elasticsearch rejects a negative from and, by default, any page past 10,000 hits.
            foreach (var m in ordered.Skip(Math.Max(0, from)).Take(Math.Max(0, size)))
            {
                var doc = index.Docs[m.Doc];
                var hit = new JsonObject { ["_index"] = index.Name, ["_id"] = doc["contentId"]?.ToJsonString().Trim('"') ?? m.Doc.ToString(CultureInfo.InvariantCulture), ["_score"] = scored ? JsonValue.Create(m.Score) : null, ["_source"] = doc.DeepClone() };
                if (sorts != null) hit["sort"] = new JsonArray(keys[m.Doc].Select(k => k is double x ? JsonValue.Create(x) : k is string str ? (JsonNode)JsonValue.Create(str) : null).ToArray());
                hits.Add(hit);
            }

            // The total is always exact with relation eq; Elasticsearch 7 counts exactly only up
            // to 10,000 hits by default and then reports gte.
            var result = new JsonObject
            {
                ["took"] = 0, ["timed_out"] = false,
                ["_shards"] = new JsonObject { ["total"] = 1, ["successful"] = 1, ["skipped"] = 0, ["failed"] = 0 },
                ["hits"] = new JsonObject
                {
                    ["total"] = totalAsInt ? JsonValue.Create(matches.Count) : (JsonNode)new JsonObject { ["value"] = matches.Count, ["relation"] = "eq" },
                    ["max_score"] = scored && size > 0 && matches.Count > 0 ? JsonValue.Create(matches.Max(m => m.Score)) : null,
                    ["hits"] = hits
                }
            };
            var aggs = search["aggs"] ?? search["aggregations"];
            if (aggs != null) result["aggregations"] = Aggregate(index, aggs.AsObject(), matches.Select(m => m.Doc).ToList());
            return result;
        }

        sealed class SortSpec { public string Field; public bool Desc; public string Mode; public bool MissingFirst; }

        static List<SortSpec> ParseSort(JsonNode node)
        {
            if (node == null) return null;
            var specs = new List<SortSpec>();
            foreach (var item in node is JsonArray array ? array.ToList() : new List<JsonNode> { node })
            {
                if (item is JsonValue v) { string f = v.GetValue<string>(); specs.Add(new SortSpec { Field = f, Desc = f == "_score" }); continue; }
                var p = item.AsObject().Single();
                var spec = new SortSpec { Field = p.Key, Desc = p.Key == "_score" };
                if (p.Value is JsonValue order) spec.Desc = Order(order.GetValue<string>());
                else foreach (var o in p.Value.AsObject())
                    {
                        // A missing value other than _first, even a custom value that
                        // Elasticsearch would sort by, counts as _last here, and a non-string one
                        // is refused with a 400.
                        if (o.Key == "order") spec.Desc = Order(o.Value.GetValue<string>());
                        else if (o.Key == "mode") spec.Mode = o.Value.GetValue<string>();
                        else if (o.Key == "missing") spec.MissingFirst = o.Value.GetValue<string>() == "_first";
                        else throw new QueryException($"unsupported sort option [{o.Key}]");
                    }
                specs.Add(spec);
            }
            return specs;
        }

        static bool Order(string order) => order == "desc" ? true : order == "asc" ? false : throw new QueryException($"unknown sort order [{order}]");

        static object SortValue(Index index, (int Doc, double Score) match, SortSpec spec)
        {
            if (spec.Field == "_score") return match.Score;
            var values = Leaves(index.Docs[match.Doc], spec.Field).Where(x => x is JsonValue).Select(x => x.GetValueKind() == JsonValueKind.Number ? (object)x.GetValue<double>() : Text(x)).ToList();
            if (values.Count == 0) return null;
            var sorted = values.OrderBy(x => x, Comparer<object>.Create(CompareValues)).ToList();
            string mode = spec.Mode ?? (spec.Desc ? "max" : "min");
            // Only min and max are handled; Elasticsearch also offers sum, avg and median for
            // numeric fields.
            return mode == "min" ? sorted.First() : mode == "max" ? sorted.Last() : throw new QueryException($"unsupported sort mode [{mode}]");
        }

        static int CompareSortKeys(object a, object b, SortSpec spec)
        {
            if (a == null || b == null) return a == null && b == null ? 0 : (a == null) == spec.MissingFirst ? -1 : 1;
            int c = CompareValues(a, b);
            return spec.Desc ? -c : c;
        }

        static int CompareValues(object a, object b) => a is double x && b is double y ? x.CompareTo(y) : string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));

        static JsonObject Aggregate(Index index, JsonObject aggs, List<int> docs)
        {
            var result = new JsonObject();
            foreach (var agg in aggs)
            {
                var body = agg.Value.AsObject();
                // Sub-aggregations add a second key and are refused here, while Elasticsearch
                // nests them under each bucket.
                if (body.Count != 1 || body["terms"] == null) throw new QueryException($"aggregation [{agg.Key}]: only a single terms aggregation is supported");
                var terms = body["terms"].AsObject();
                string field = null; int size = 10; var order = new List<(string Key, bool Desc)>();
                foreach (var p in terms)
                {
                    if (p.Key == "field") field = p.Value.GetValue<string>();
                    else if (p.Key == "size") size = Int(p.Value);
                    else if (p.Key == "order")
                        foreach (var o in p.Value is JsonArray a ? a.Select(x => x.AsObject().Single()) : p.Value.AsObject())
                        {
                            if (o.Key != "_count" && o.Key != "_key") throw new QueryException($"unsupported terms order [{o.Key}]");
                            order.Add((o.Key, Order(o.Value.GetValue<string>())));
                        }
                    else throw new QueryException($"unsupported terms option [{p.Key}]");
                }
                if (field == null) throw new QueryException($"aggregation [{agg.Key}] needs a field");
                if (size <= 0) throw new QueryException("[size] must be greater than 0.");
                if (order.Count == 0) order.Add(("_count", true));
                order.Add(("_key", false));
                var buckets = new Dictionary<string, (object Key, JsonNode Node, int Count)>();
                foreach (int d in docs)
                    foreach (var leaf in Leaves(index.Docs[d], field).Where(x => x is JsonValue).GroupBy(x => x.ToJsonString()).Select(g => g.First()))
                    {
                        string id = leaf.ToJsonString();
                        var key = leaf.GetValueKind() == JsonValueKind.Number ? (object)leaf.GetValue<double>() : Text(leaf);
                        buckets[id] = (key, leaf, buckets.TryGetValue(id, out var b) ? b.Count + 1 : 1);
                    }
                var sorted = buckets.Values.ToList();
                sorted.Sort((x, y) =>
                {
                    foreach (var (key, desc) in order)
                    {
                        int c = key == "_count" ? x.Count.CompareTo(y.Count) : CompareValues(x.Key, y.Key);
                        if (c != 0) return desc ? -c : c;
                    }
                    return 0;
                });
                var shown = sorted.Take(size).ToList();
                result[agg.Key] = new JsonObject
                {
                    ["doc_count_error_upper_bound"] = 0,
                    ["sum_other_doc_count"] = sorted.Skip(size).Sum(x => x.Count),
                    ["buckets"] = new JsonArray(shown.Select(x => (JsonNode)new JsonObject { ["key"] = x.Node.DeepClone(), ["doc_count"] = x.Count }).ToArray())
                };
            }
            return result;
        }

        // ---- queries: each compiles to a function from document position to score (null = no match) ----

        static Func<int, double?> Compile(JsonNode node, Index index)
        {
            var obj = node as JsonObject;
            if (obj == null || obj.Count != 1) throw new QueryException("a query must be an object with exactly one query type");
            var (type, value) = (obj.First().Key, obj.First().Value);
            var body = value as JsonObject ?? throw new QueryException($"[{type}] query must be an object");
            double boost = body["boost"] != null ? Num(body["boost"]) : 1;
            switch (type)
            {
                case "match_all": return d => boost;
                case "match_none": return d => null;
                case "bool": return Bool(body, index, boost);
                case "constant_score": { var filter = Compile(body["filter"], index); return d => filter(d).HasValue ? boost : null; }
                case "exists": { string field = body["field"].GetValue<string>(); return d => Leaves(index.Docs[d], field).Any(x => x != null) ? boost : null; }
                case "function_score": return FunctionScore(body, index, boost);
                case "term":
                case "terms":
                    {
                        var p = body.Single(x => x.Key != "boost");
                        // In the object form only value is read, so a boost or case_insensitive
                        // beside it is ignored, unlike in Elasticsearch.
                        var wanted = type == "terms" ? (p.Value as JsonArray ?? throw new QueryException("[terms] needs an array of values")).ToList()
                            : new List<JsonNode> { p.Value is JsonObject tv ? tv["value"] : p.Value };
                        // The whole raw value is compared, case included, on any field, and a
                        // match scores just the boost; Elasticsearch compares a term with the
                        // analyzed tokens of a text field and scores a term query by BM25.
                        return d => Leaves(index.Docs[d], p.Key).Any(leaf => wanted.Any(w => SameValue(leaf, w))) ? boost : null;
                    }
                case "match":
                    {
                        var p = body.Single(x => x.Key != "boost");
                        var options = p.Value as JsonObject ?? new JsonObject { ["query"] = p.Value.DeepClone() };
                        // Only query, operator, type and tie_breaker are read from the options, so
                        // a boost inside the field object and options such as fuzziness,
                        // minimum_should_match or analyzer are ignored, where Elasticsearch
                        // applies them; on a .keyword field the raw value is still split into
                        // tokens here, where Elasticsearch matches the value whole.
                        return TextMatch(index, Analyze(Text(options["query"])), new[] { (p.Key, 1.0) }, options, boost);
                    }
                case "multi_match":
                    {
                        // Field names are taken literally; Elasticsearch expands wildcards such as
                        // title* to the matching fields.
                        var fields = (body["fields"] as JsonArray ?? throw new QueryException("[multi_match] needs fields")).Select(f => f.GetValue<string>().Split('^'))
                            .Select(f => (f[0], f.Length > 1 ? double.Parse(f[1], CultureInfo.InvariantCulture) : 1.0)).ToArray();
                        return TextMatch(index, Analyze(Text(body["query"])), fields, body, boost);
                    }
                default: throw new QueryException($"unknown query [{type}]");
            }
        }

        static Func<int, double?> Bool(JsonObject body, Index index, double boost)
        {
            List<Func<int, double?>> Clauses(string name) => body[name] == null ? new List<Func<int, double?>>()
                : (body[name] is JsonArray a ? a.ToList() : new List<JsonNode> { body[name] }).Select(q => Compile(q, index)).ToList();
            foreach (var key in body.Select(p => p.Key))
                if (!new[] { "must", "filter", "should", "must_not", "minimum_should_match", "boost" }.Contains(key)) throw new QueryException($"unknown key [{key}] in [bool]");
            var must = Clauses("must"); var filter = Clauses("filter"); var should = Clauses("should"); var mustNot = Clauses("must_not");
            // A percentage such as 75% fails to parse and gives a 400, and a negative count acts
            // as 0; Elasticsearch reads both, as a share of the should clauses or as how many may
            // be missed.
            int minimumShould = body["minimum_should_match"] != null ? Int(body["minimum_should_match"]) : must.Count + filter.Count == 0 && should.Count > 0 ? 1 : 0;
            return d =>
            {
                double score = 0;
                foreach (var q in must) { var s = q(d); if (!s.HasValue) return null; score += s.Value; }
                foreach (var q in filter) if (!q(d).HasValue) return null;
                foreach (var q in mustNot) if (q(d).HasValue) return null;
                int matched = 0;
                foreach (var q in should) { var s = q(d); if (s.HasValue) { matched++; score += s.Value; } }
                return matched < minimumShould ? null : score * boost;
            };
        }

        // BM25 (k1 1.2, b 0.75) per field; "best_fields" takes the best field (+ tie_breaker * the others), "most_fields" sums them.
        static Func<int, double?> TextMatch(Index index, List<string> tokens, (string Field, double Boost)[] fields, JsonObject options, double boost)
        {
            string type = options["type"]?.GetValue<string>() ?? "best_fields";
            bool all = (options["operator"]?.GetValue<string>() ?? "or").Equals("and", StringComparison.OrdinalIgnoreCase);
            double tieBreaker = options["tie_breaker"] != null ? Num(options["tie_breaker"]) : 0;
            if (type != "best_fields" && type != "most_fields") throw new QueryException($"unsupported multi_match type [{type}]");
            var stats = fields.Select(f => (Stats: index.Stats(f.Field), f.Boost)).ToArray();
            var distinct = tokens.Distinct().ToList();
            return d =>
            {
                if (distinct.Count == 0) return null;
                var scores = new List<double>();
                foreach (var (field, fieldBoost) in stats)
                {
                    var tf = field.Tf[d]; int found = distinct.Count(tf.ContainsKey);
                    if (found == 0 || (all && found < distinct.Count)) continue;
                    double score = 0, norm = 1.2 * (1 - 0.75 + 0.75 * field.Length[d] / field.AverageLength);
                    foreach (var t in tokens)
                        if (tf.TryGetValue(t, out int n))
                        {
                            int df = field.Df[t];
                            // The 2.2 (k1 + 1) factor makes each term score 2.2 times what
                            // Elasticsearch 7 reports for the same statistics, as its Lucene
                            // scorer leaves that factor out; Lucene also stores document lengths
                            // in one lossy byte, while the exact length is used here.
                            score += Math.Log(1 + (field.DocCount - df + 0.5) / (df + 0.5)) * n * 2.2 / (n + norm);
                        }
                    scores.Add(score * fieldBoost);
                }
                if (scores.Count == 0) return null;
                double best = scores.Max();
                return boost * (type == "most_fields" ? scores.Sum() : best + tieBreaker * (scores.Sum() - best));
            };
        }

        static Func<int, double?> FunctionScore(JsonObject body, Index index, double boost)
        {
            foreach (var key in body.Select(p => p.Key))
                if (!new[] { "query", "functions", "score_mode", "boost_mode", "boost", "max_boost", "min_score", "field_value_factor", "weight" }.Contains(key)) throw new QueryException($"unknown key [{key}] in [function_score]");
            var query = Compile(body["query"] ?? new JsonObject { ["match_all"] = new JsonObject() }, index);
            var specs = body["functions"] is JsonArray list ? list.Select(f => f.AsObject()).ToList()
                : body["field_value_factor"] != null || body["weight"] != null ? new List<JsonObject> { new JsonObject { ["field_value_factor"] = body["field_value_factor"]?.DeepClone(), ["weight"] = body["weight"]?.DeepClone() } } : new List<JsonObject>();
            var functions = new List<(Func<int, double?> Filter, double Weight, Func<int, double> Value)>();
            foreach (var spec in specs)
            {
                Func<int, double?> filter = null; double weight = 1; Func<int, double> value = d => 1;
                foreach (var p in spec.Where(x => x.Value != null))
                {
                    if (p.Key == "filter") filter = Compile(p.Value, index);
                    else if (p.Key == "weight") weight = Num(p.Value);
                    else if (p.Key == "field_value_factor") value = FieldValueFactor(p.Value.AsObject(), index);
                    else throw new QueryException($"unsupported score function [{p.Key}]");
                }
                functions.Add((filter, weight, value));
            }
            string scoreMode = body["score_mode"]?.GetValue<string>() ?? "multiply", boostMode = body["boost_mode"]?.GetValue<string>() ?? "multiply";
            double maxBoost = body["max_boost"] != null ? Num(body["max_boost"]) : double.MaxValue;
            double? minScore = body["min_score"] != null ? Num(body["min_score"]) : null;
            return d =>
            {
                double? queryScore = query(d);
                if (!queryScore.HasValue) return null;
                var applied = functions.Where(f => f.Filter == null || f.Filter(d).HasValue).Select(f => (f.Weight, Value: f.Weight * f.Value(d))).ToList();
                double factor = applied.Count == 0 ? 1 : scoreMode switch
                {
                    "sum" => applied.Sum(x => x.Value),
                    "multiply" => applied.Aggregate(1.0, (a, x) => a * x.Value),
                    "avg" => applied.Sum(x => x.Value) / applied.Sum(x => x.Weight),
                    "first" => applied[0].Value,
                    "max" => applied.Max(x => x.Value),
                    "min" => applied.Min(x => x.Value),
                    _ => throw new QueryException($"unknown score_mode [{scoreMode}]")
                };
                factor = Math.Min(factor, maxBoost);
                double q = queryScore.Value, score = boostMode switch
                {
                    "multiply" => q * factor, "replace" => factor, "sum" => q + factor, "avg" => (q + factor) / 2, "max" => Math.Max(q, factor), "min" => Math.Min(q, factor),
                    _ => throw new QueryException($"unknown boost_mode [{boostMode}]")
                };
                score *= boost;
                return minScore.HasValue && score < minScore.Value ? null : score;
            };
        }

        static Func<int, double> FieldValueFactor(JsonObject options, Index index)
        {
            string field = options["field"]?.GetValue<string>() ?? throw new QueryException("[field_value_factor] needs a field");
            double factor = options["factor"] != null ? Num(options["factor"]) : 1;
            double? missing = options["missing"] != null ? Num(options["missing"]) : null;
            string modifier = options["modifier"]?.GetValue<string>() ?? "none";
            Func<double, double> modify = modifier switch
            {
                "none" => x => x, "log" => Math.Log10, "log1p" => x => Math.Log10(x + 1), "log2p" => x => Math.Log10(x + 2),
                "ln" => Math.Log, "ln1p" => x => Math.Log(x + 1), "ln2p" => x => Math.Log(x + 2),
                "square" => x => x * x, "sqrt" => Math.Sqrt, "reciprocal" => x => 1 / x,
                _ => throw new QueryException($"unknown modifier [{modifier}]")
            };
            return d =>
            {
                var values = Leaves(index.Docs[d], field).Where(x => x is JsonValue && x.GetValueKind() == JsonValueKind.Number).Select(x => x.GetValue<double>()).ToList();
                double value = values.Count > 0 ? values.Min() : missing ?? throw new QueryException($"Missing value for field [{field}]", "illegal_argument_exception");
                return modify(factor * value);
            };
        }

        // ---- documents ----

        /// <summary>The values at a dotted path; arrays on the way are flattened. A trailing ".keyword" names the raw value.</summary>
        public static List<JsonNode> Leaves(JsonNode node, string path)
        {
            // The suffix is just dropped, so every string counts as its own keyword; under
            // Elasticsearch's default dynamic mapping the keyword sub-field skips strings over 256
            // characters.
            if (path.EndsWith(".keyword", StringComparison.Ordinal)) path = path.Substring(0, path.Length - ".keyword".Length);
            var result = new List<JsonNode>();
            Collect(node, path.Split('.'), 0, result);
            return result;
        }

        static void Collect(JsonNode node, string[] path, int i, List<JsonNode> result)
        {
            if (node is JsonArray array) { foreach (var item in array) Collect(item, path, i, result); }
            else if (i == path.Length) { if (node != null) result.Add(node); }
            else if (node is JsonObject obj && obj.TryGetPropertyValue(path[i], out var child)) Collect(child, path, i + 1, result);
        }

        static bool SameValue(JsonNode leaf, JsonNode wanted)
        {
            if (leaf is not JsonValue || wanted is not JsonValue) return false;
            JsonValueKind a = leaf.GetValueKind(), b = wanted.GetValueKind();
            if (a == JsonValueKind.Number || b == JsonValueKind.Number)
                return double.TryParse(Text(leaf), NumberStyles.Float, CultureInfo.InvariantCulture, out var x) && double.TryParse(Text(wanted), NumberStyles.Float, CultureInfo.InvariantCulture, out var y) && x == y;
            return Text(leaf) == Text(wanted);
        }

        public static string Text(JsonNode node) => node == null ? "" : node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();

        /// <summary>Lower-cased runs of letters and digits.</summary>
        public static List<string> Analyze(string text)
        {
            // Elasticsearch's standard analyzer follows Unicode word rules instead, so it keeps
            // foo_bar and don't as single tokens, which split in two here.
            var tokens = new List<string>(); var current = new StringBuilder();
            foreach (char c in text + " ")
                if (char.IsLetterOrDigit(c)) current.Append(char.ToLowerInvariant(c));
                else if (current.Length > 0) { tokens.Add(current.ToString()); current.Clear(); }
            return tokens;
        }

        static double Num(JsonNode node) => node.GetValueKind() == JsonValueKind.Number ? node.GetValue<double>() : double.Parse(node.GetValue<string>(), CultureInfo.InvariantCulture);
        static int Int(JsonNode node) => (int)Num(node);
    }
}
