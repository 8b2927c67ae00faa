/*
 * Passes a paged account search straight to AppUserDao; begin and end bound the page and total is
 * set by the dao.
 */
using System.Collections.Generic;
using COSystemLib.DB.ExecCommand;
using ObteLix.Home.Lock.Entity;
using COSystemLib.Base;
using COSystemLib.Ado;
using ObteLix.Home.Lock.Dao;

namespace ObteLix.Home.Lock.Service
{
	public class AppUserService
	{
		private AppUserDao dao = new AppUserDao();

		public List<AppUserEntity> GetList(string account, int begin, int end, out int total)
		{
			return dao.GetList(account, begin, end, out total);
		}
	}
}
