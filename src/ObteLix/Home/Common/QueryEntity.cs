/*
 * Holds the filter and paging values the list queries read. Null or empty name and phone mean no
 * filter, dates in year 1900 or 9999 mean no bound, and Begin and End give an inclusive range of
 * result numbers.
 */
using System;

namespace ObteLix.Home.Common
{
    /// <summary>
    /// 查询参数
    /// </summary>
    public class QueryEntity
    {
        private string mobilePhone;
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone
        {
            get { return mobilePhone; }
            set { mobilePhone = value; }
        }
        private string memberName;
        /// <summary>
        /// 用户名
        /// </summary>
        public string MemberName
        {
            get { return memberName; }
            set { memberName = value; }
        }
        private DateTime beginDate;
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginDate
        {
            get { return beginDate; }
            set { beginDate = value; }
        }
        private DateTime endDate;
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }
        /// <summary>
        /// Begin and End are compared with ROW_NUMBER values, which start at 1, so Begin 1 and End
        /// 20 is the first twenty results.
        /// </summary>
        private int begin;
        /// <summary>
        /// 页面起始数
        /// </summary>
        public int Begin
        {
            get { return begin; }
            set { begin = value; }
        }
        private int end;
        /// <summary>
        /// 页面结束数
        /// </summary>
        public int End
        {
            get { return end; }
            set { end = value; }
        }
    }
}
