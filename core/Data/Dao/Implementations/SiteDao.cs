/*
 * Finds a site by its API alias and reads a site's parameter rows, mapping columns by name through
 * the BaseDao helpers.
 */
using MelraDex.Core.Data.Collections.ParameterCollections;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Data.Entities.Parameters;
using MelraDex.Core.Extensions;

namespace MelraDex.Core.Data.Dao.Implementations
{
    public class SiteDao : BaseDao
    {
        /// <summary>Null when no site has that API alias.</summary>
        public Site GetSiteByApiAlias(string apiAlias)
        {
            // Both sides are lower-cased, so "MyAlias" matches "myalias". When several sites share
            // an alias in any case the lowest id wins, and a null alias is sent as empty.
            return QueryFirst("SELECT id, code, name, api_alias FROM site WHERE lower(api_alias) = lower(@alias) ORDER BY id LIMIT 1",
                r => new Site { Id = r.Get<int>("id"), Code = r.Get<string>("code"), Name = r.Get<string>("name"), ApiAlias = r.Get<string>("api_alias") },
                "@alias", apiAlias ?? string.Empty);
        }

        public SiteParameterCollection GetSiteParameters(int siteId)
        {
            // Rows come sorted by parameter type; a site without parameters gives an empty
            // collection.
            return Fill(new SiteParameterCollection(), "SELECT site_id, parameter_type, parameter_value FROM site_parameter WHERE site_id = @siteId ORDER BY parameter_type",
                r => new SiteParameter { SiteId = r.Get<int>("site_id"), ParameterType = r.GetEnum<ParameterType>("parameter_type"), ParameterValue = r.Get<string>("parameter_value") },
                "@siteId", siteId);
        }
    }
}
