/*
 * Checks the DAO and service layer for app users, lock error reports, the request log, alarms,
 * lock types, lock status history and per-card request numbers. Each test writes through a Dao or
 * a service and reads back through a service list or a raw Query. Add calls fill the entity's
 * generated key (AppUserID, ID or LockTypeID), which the later reads use. Paged lists also return
 * a total or RecodeCount.
 */
using System;
using ObteLix.Home.Common;
using ObteLix.Home.Lock.Dao;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Lock.Service;
using Xunit;

namespace ObteLix.Home.Lock.Tests
{
    /// <summary>App users, error reports, request log, alarms, lock types and statuses, request numbers.</summary>
    public class RecordTests : DatabaseTest
    {
        [Fact]
        public void AppUsersAreAddedListedByAccountPrefixAndChangePassword()
        {
            Household h = Household.Open(Unique());
            var dao = new AppUserDao();
            // The second account is the master's phone plus "9", so both accounts match the phone
            // used as a prefix. The second has no MemberID.
            var user = new AppUserEntity { Account = h.Master.MobilePhone, Password = "old", MemberID = h.Master.MemberID };
            Household.Ok(dao.Add(user));
            Household.Ok(dao.Add(new AppUserEntity { Account = h.Master.MobilePhone + "9", Password = "x" }));
            user.Password = "new";
            // The raw read below shows that UpdatePassWord stores Password as given.
            Household.Ok(dao.UpdatePassWord(user));

            // Passing 2 and 2 returns one row, the master's account with its member joined, while
            // total still counts both matches.
            var list = new AppUserService().GetList(h.Master.MobilePhone, 2, 2, out int total);
            Assert.Equal(2, total);
            AppUserEntity listed = Assert.Single(list);
            Assert.Equal((h.Master.MobilePhone, h.Master.MemberName), (listed.Account, listed.Member.MemberName));
            Assert.Equal("new", Query("SELECT Password FROM Home_AppUser WHERE AppUserID = " + user.AppUserID).Rows[0][0]);
        }

        [Fact]
        public void ErrorReportsAreListedWithMemberAndMasterAndChangeStatus()
        {
            Household h = Household.Open(Unique());
            // The report is inserted directly with status 0 and the current time, and @@IDENTITY
            // supplies its ID.
            long id = (long)Query("INSERT INTO Home_LockErrorReport(MemberID,LockErrorContent,BStatus,OpDate) VALUES (" + h.Master.MemberID + ",N'门锁打不开',0,GETDATE()) SELECT @@IDENTITY").Rows[0][0];

            var service = new ErrorReportService();
            // Status 1 comes back as a name in BStatusName.
            Household.Ok(service.ChangeStatus(id, 1));
            // Member name, phone and date range are combined. A range from today to today includes
            // a report made today, and Begin and End select rows 1 to 10.
            var query = new QueryEntity { MemberName = h.Master.MemberName, MobilePhone = h.Master.MobilePhone, BeginDate = DateTime.Today, EndDate = DateTime.Today, Begin = 1, End = 10 };
            var list = service.GetList(query);
            ErrorReportEntity report = Assert.Single(list);
            Assert.Equal((1, id, "门锁打不开", "处理中", h.Master.MemberName), (list.RecodeCount, report.ID, report.LockErrorContent, report.BStatusName, report.MasterName));
            // Moving BeginDate two days past the report's date leaves nothing.
            query.BeginDate = DateTime.Today.AddDays(2);
            Assert.Empty(service.GetList(query));
        }

        [Fact]
        public void RequestLogIsAddedAndFoundByTypeUserKeywordAndTime()
        {
            string keyword = "K" + Unique();
            var dao = new RequestLogDao();
            // The keyword is in the App log's request and in the Web log's response, so a keyword
            // search covers both fields.
            var log = new RequestLogEntity { Title = "login", RequestType = (byte)RequestType.App, RequestContent = "{" + keyword + "}", ResponseContent = "ok", IP = "10.0.0.1", CreateUserID = 1 };
            Household.Ok(dao.Add(log));
            Household.Ok(dao.Add(new RequestLogEntity { Title = "web", RequestType = (byte)RequestType.Web, ResponseContent = keyword, CreateUserID = 1 }));

            var service = new RequestLogService();
            // App type, user 1 and a two-minute window around now match only the App log, and
            // total is 1.
            RequestLogEntity found = Assert.Single(service.GetList(RequestType.App, 1, keyword, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1), 1, 10, out int total));
            Assert.Equal((log.ID, "login", 1), (found.ID, found.Title, total));
            // RequestType.None with user 0 applies no type or user filter, so both logs come back.
            // User 2 matches neither log, and a start time one minute ahead excludes both.
            Assert.Equal(2, service.GetList(RequestType.None, 0, keyword, new DateTime(1900, 1, 1), new DateTime(9999, 1, 1), 1, 10, out total).Count);
            Assert.Empty(service.GetList(RequestType.None, 2, keyword, new DateTime(1900, 1, 1), new DateTime(9999, 1, 1), 1, 10, out total));
            Assert.Empty(service.GetList(RequestType.None, 0, keyword, DateTime.Now.AddMinutes(1), new DateTime(9999, 1, 1), 1, 10, out total));
        }

        [Fact]
        public void AlarmTypesAreReadAndAlarmsRecorded()
        {
            Household h = Household.Open(Unique());
            var dao = new AlarmInfoDao();
            // Alarm type 1 has exactly one definition row.
            AlarmInfoEntity info = Assert.Single(dao.GetAlarmInfo(1));
            Assert.Equal("门未关", info.InfoTypeName);

            var alarm = new AlarmHistoryEntity { TFCardID = (int)h.LockCard.TFCardID, InfoType = 1, InfoStatus = 1, IsAlarm = 1, CreateDate = "2026-12-01 08:30:00", CreateUserID = 1 };
            // CreateDate is passed as text and read back as a datetime, and AddAlarmHistory fills
            // alarm.ID.
            Household.Ok(dao.AddAlarmHistory(alarm));
            Assert.Equal(new DateTime(2026, 12, 1, 8, 30, 0), Query("SELECT CreateDate FROM Home_AlarmHistory WHERE ID = " + alarm.ID).Rows[0][0]);
        }

        [Fact]
        public void LockTypesAndLockStatusesAreRecorded()
        {
            Household h = Household.Open(Unique());
            // The nine-character DoorLockValidStatus is read back as its first eight characters.
            var type = new LockTypeEntity { LockType = "T1", DoorLockValidStatus = "111100001", ControlValidStatus = "10000000", CreateUserID = 1, UpdateUserID = 1 };
            Household.Ok(new LockTypeDao().Add(type));
            var status = new LockStatusHistoryEntity { LockID = h.LockID, TFCardID = h.LockCard.TFCardID, StatusType = 1, DoorLockStatus = "10000000", DoorLockValidStatus = "11000000", CreateUserID = 1 };
            Household.Ok(new LockStatusHistoryDao().Add(status));

            var stored = Query("SELECT LockType, DoorLockValidStatus FROM Home_LockType WHERE LockTypeID = " + type.LockTypeID).Rows[0];
            Assert.Equal(("T1", "11110000"), (stored[0], stored[1]));
            Assert.Equal(h.LockID, Query("SELECT LockID FROM Home_LockStatusHistory WHERE ID = " + status.ID).Rows[0][0]);
        }

        [Fact]
        public void RequestNumbersCountFromOneAndWrapAfter65536()
        {
            // Adding Unique() to 900000 gives a card number that has no request-number history.
            long card = 900000 + int.Parse(Unique());
            var dao = new ReqNumDao();
            // An unseen card reads 0. Each GetNextReqNum adds one and returns the result, while
            // GetCurrReqNum reads without changing anything. After InsertReqNum sets 65536, the
            // next number wraps to 1 and not 65537.
            Assert.Equal(0, dao.GetCurrReqNum(card));
            Assert.Equal(1, dao.GetNextReqNum(card));
            Assert.Equal(2, dao.GetNextReqNum(card));
            Assert.Equal(2, dao.GetCurrReqNum(card));
            Assert.True(dao.InsertReqNum(card, 65536));
            Assert.Equal(1, dao.GetNextReqNum(card));
            // InsertReqNum also starts the counter for a new card at the given value.
            Assert.True(dao.InsertReqNum(card + 1, 7));
            Assert.Equal(7, dao.GetCurrReqNum(card + 1));
        }
    }
}
