using System;
using System.Data;

namespace MelraDex.Core.Extensions
{
    /// <summary>
    /// Reads columns of a row by name.
    /// </summary>
    public static class DataRecordExtensions
    {
        public static T Get<T>(this IDataRecord record, string column)
        {
            var value = record[column];
            return value == DBNull.Value ? default(T) : (T)value;
        }
    }
}
