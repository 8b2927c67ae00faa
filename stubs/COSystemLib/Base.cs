// Stand-in for the maker's framework COSystemLib, which cannot be had: the base types that the
// library's entities, DAOs and services call, with only the members that they call.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace COSystemLib.Base
{
    /// <summary>Result of a call; a new one is not a success (Code 0).</summary>
    public class ReturnCode
    {
        public int Code { get; set; }
        public string Summary { get; set; }
    }

    public static class ReturnStatus
    {
        public const int Sucess = 100;
    }

    public abstract class NSEntityBase
    {
    }

    /// <summary>Entities filled from a DataTable, each property from the column of its name, any case.</summary>
    public class NSList<T> : List<T> where T : new()
    {
        public NSList(DataTable dt)
        {
            var properties = typeof(T).GetProperties().Where(p => p.CanWrite && dt.Columns.Contains(p.Name)).ToList();
            foreach (DataRow row in dt.Rows)
            {
                T item = new T();
                foreach (var property in properties)
                {
                    object value = row[property.Name];
                    if (value != DBNull.Value)
                    {
                        property.SetValue(item, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
                    }
                }
                Add(item);
            }
        }

        public int RecodeCount { get; set; }
    }

    public abstract class NSDAOBase
    {
        protected string TableName { get; set; }

        public NSList<T> QueryByCondition<T>(string condition) where T : new()
        {
            DataTable dt = new DataTable();
            DataSource.Query("SELECT * FROM " + TableName + " WHERE 1 = 1 " + condition, new ParameterList(), dt);
            return new NSList<T>(dt);
        }
    }

    public class ParameterList
    {
        internal readonly List<(string Name, SqlDbType Type, int Size, object Value)> Items = new List<(string, SqlDbType, int, object)>();

        public void addParameter(string name, SqlDbType type, int size, object value)
        {
            Items.Add((name, type, size, value));
        }

        /// <summary>The value as the provider sends it: a string longer than a positive size is cut to that size.</summary>
        internal static object Sent((string Name, SqlDbType Type, int Size, object Value) item)
        {
            return item.Value is string text && item.Size > 0 && text.Length > item.Size ? text.Substring(0, item.Size) : item.Value;
        }
    }

    public static class PublicFuction
    {
        public static int CNullToInt(object value) => value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
        public static long CNullToInt64(object value) => value == null || value == DBNull.Value ? 0 : Convert.ToInt64(value);
        public static DateTime CNullToDate(object value) => value == null || value == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(value);
        public static string CNullToStr(object value) => value == null || value == DBNull.Value ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static class DateTimeExtensions
    {
        public static string ToDateString(this DateTime date) => date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        public static string ToDateTimeString(this DateTime date) => date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }
}
