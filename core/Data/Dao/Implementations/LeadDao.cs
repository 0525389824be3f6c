/*
 * Finds the actions of a set of contents in one query: the content type and id pairs are flattened
 * into two parallel arrays, which the SQL unnests back into pairs to match each action's content.
 */
using System.Collections.Generic;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.CompositeEntities;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Extensions;

namespace MelraDex.Core.Data.Dao.Implementations
{
    public class LeadDao : BaseDao
    {
        /// <summary>
        /// Actions of the contents (a Manufacturer entry also matches the vendor's actions), only of
        /// that type and name when they are given, the most specific content first: product,
        /// vendor, category, then site.
        /// </summary>
        public ActionInformationCollection GetActions(IDictionary<ContentType, int> contents, ActionType? actionType, string actionName)
        {
            // types and ids stay index-aligned, with entry i of each forming one pair, so every
            // append must touch both lists.
            var types = new List<int>();
            var ids = new List<int>();
            foreach (var content in contents ?? new Dictionary<ContentType, int>())
            {
                types.Add((int)content.Key);
                ids.Add(content.Value);
                // A Manufacturer id is also looked up as a Vendor with the same id: {Manufacturer:
                // 9} adds the pairs (Manufacturer, 9) and (Vendor, 9).
                if (content.Key == ContentType.Manufacturer)
                {
                    types.Add((int)ContentType.Vendor);
                    ids.Add(content.Value);
                }
            }
            // unnest over the two arrays zips them back into rows. The CASE ranks content type
            // values 3 first, then 4 and 5 together, then 2, then any other, and action id breaks
            // ties.
            var sql = "SELECT a.action_type, a.name, a.url, a.content_type, a.content_id FROM action a" +
                " WHERE EXISTS (SELECT 1 FROM unnest(@types, @ids) AS c(content_type, content_id) WHERE c.content_type = a.content_type AND c.content_id = a.content_id)" +
                (actionType.HasValue ? " AND a.action_type = @actionType" : string.Empty) +
                (actionName != null ? " AND a.name = @name" : string.Empty) +
                " ORDER BY CASE a.content_type WHEN 3 THEN 1 WHEN 4 THEN 2 WHEN 5 THEN 2 WHEN 2 THEN 3 ELSE 4 END, a.id";
            // @actionType and @name are always bound, as 0 and empty when absent, but the SQL only
            // refers to them when the matching filter was appended. A null contents gives empty
            // arrays and so no actions.
            return Fill(new ActionInformationCollection(), sql,
                r => new ActionInformation
                {
                    ActionType = r.GetEnum<ActionType>("action_type"),
                    Name = r.Get<string>("name"),
                    ContentType = r.GetEnum<ContentType>("content_type"),
                    ContentId = r.Get<int>("content_id"),
                    ActionUrl = new ActionUrl { Url = r.Get<string>("url") }
                },
                "@types", types.ToArray(), "@ids", ids.ToArray(), "@actionType", (int)actionType.GetValueOrDefault(), "@name", actionName ?? string.Empty);
        }
    }
}
