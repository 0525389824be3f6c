/*
 * Looks up one country and its four flag masks by ISO code.
 */
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Extensions;

namespace MelraDex.Core.Data.Dao.Implementations
{
    public class CountryDao : BaseDao
    {
        /// <summary>Null when no country has that ISO code (compared case-insensitively).</summary>
        public Country GetCountryByIsoCode(string isoCode)
        {
            // The code is trimmed and upper-cased before the query, so " de " is sent as "DE"; a
            // null code is sent as an empty string.
            return QueryFirst("SELECT id, iso_code, name, flag1, flag2, flag3, flag4 FROM country WHERE iso_code = @isoCode",
                r => new Country
                {
                    Id = r.Get<int>("id"),
                    IsoCode = r.Get<string>("iso_code"),
                    Name = r.Get<string>("name"),
                    Flag1 = r.Get<int>("flag1"),
                    Flag2 = r.Get<int>("flag2"),
                    Flag3 = r.Get<int>("flag3"),
                    Flag4 = r.Get<int>("flag4")
                },
                "@isoCode", (isoCode ?? string.Empty).Trim().ToUpperInvariant());
        }
    }
}
