using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using MelraDex.Core.Data.Entities;

namespace MelraDex.Core.Data.Dao
{
    /// <summary>
    /// Base of the data access objects: parameterised queries over <see cref="Database"/>.
    /// Parameters are given as name, value pairs ("@id", 1, ...).
    /// </summary>
    public abstract class BaseDao
    {
        /// <summary>
        /// Matches rows whose four location masks (flag1..flag4 of the alias) share a bit with the
        /// parameters @flag1..@flag4 (see <see cref="LocationParameters"/>).
        /// </summary>
        protected const string LocationFilter = "((({0}.flag1 & @flag1) <> 0) OR (({0}.flag2 & @flag2) <> 0) OR (({0}.flag3 & @flag3) <> 0) OR (({0}.flag4 & @flag4) <> 0))";

        protected static List<T> Query<T>(string sql, Func<IDataRecord, T> map, params object[] parameters)
        {
            return Database.Query(sql, map, parameters);
        }

        /// <summary>
        /// Adds the mapped rows to the collection and returns it.
        /// </summary>
        protected static TCollection Fill<TCollection, T>(TCollection collection, string sql, Func<IDataRecord, T> map, params object[] parameters) where TCollection : List<T>
        {
            collection.AddRange(Database.Query(sql, map, parameters));
            return collection;
        }

        /// <summary>
        /// The first mapped row; null when there is none.
        /// </summary>
        protected static T QueryFirst<T>(string sql, Func<IDataRecord, T> map, params object[] parameters) where T : class
        {
            return Database.Query(sql, map, parameters).FirstOrDefault();
        }

        protected static int QueryInt(string sql, params object[] parameters)
        {
            return Convert.ToInt32(Database.ExecuteScalar(sql, parameters) ?? 0, CultureInfo.InvariantCulture);
        }

        protected static string Location(string alias)
        {
            return string.Format(CultureInfo.InvariantCulture, LocationFilter, alias);
        }

        /// <summary>
        /// The @flag1..@flag4 parameters of a location; null stands for the whole world.
        /// </summary>
        protected static object[] LocationParameters(GeoLocation location)
        {
            location = location ?? GeoLocation.World;
            return new object[] { "@flag1", location.Flag1, "@flag2", location.Flag2, "@flag3", location.Flag3, "@flag4", location.Flag4 };
        }

        protected static object[] Parameters(object[] first, params object[] more)
        {
            return first.Concat(more).ToArray();
        }
    }
}
