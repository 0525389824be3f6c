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

        /// <summary>
        /// Reads an integer column as the enum stored as its number.
        /// </summary>
        public static TEnum GetEnum<TEnum>(this IDataRecord record, string column) where TEnum : struct
        {
            return (TEnum)Enum.ToObject(typeof(TEnum), record.Get<int>(column));
        }
    }
}
