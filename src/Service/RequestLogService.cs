/*
 * Passes request-log searches to RequestLogDao, filtering by request type, user, keyword and time
 * range; begin and end bound the page and total is set by the dao.
 */
using System;
using System.Collections.Generic;
using COSystemLib.DB.ExecCommand;
using ObteLix.Home.Lock.Entity;
using COSystemLib.Base;
using COSystemLib.Ado;
using ObteLix.Home.Lock.Dao;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Service
{
	public class RequestLogService
	{
		private RequestLogDao dao = new RequestLogDao();

		public List<RequestLogEntity> GetList(RequestType type, long userid, string keyword, DateTime beginTime, DateTime endTime, int begin, int end, out int total)
		{
			return dao.GetList(type, userid, keyword, beginTime, endTime, begin, end, out total);
		}
	}
}
