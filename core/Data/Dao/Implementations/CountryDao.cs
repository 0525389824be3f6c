using System;
using MelraDex.Core.Data.Entities;

namespace MelraDex.Core.Data.Dao.Implementations
{
    public class CountryDao
    {
        public Country GetCountryByIsoCode(string isoCode) { throw new NotImplementedException(); }
    }
}
