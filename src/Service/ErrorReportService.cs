/*
 * Thin wrapper over ErrorReportDao that lists reports for a query and sets a report's status by
 * ID, returning the dao's results unchanged.
 */
using ObteLix.Home.Common;
using COSystemLib.DB.ExecCommand;
using ObteLix.Home.Lock.Entity;
using COSystemLib.Base;
using COSystemLib.Ado;
using ObteLix.Home.Lock.Dao;

namespace ObteLix.Home.Lock.Service
{
	public class ErrorReportService
	{
		private ErrorReportDao dao = new ErrorReportDao();

		public NSList<ErrorReportEntity> GetList(QueryEntity query)
		{
			return dao.GetList(query);
		}

		public ReturnCode ChangeStatus(long id, int status)
		{
			return dao.ChangeStatus(id, status);
		}
	}
}
