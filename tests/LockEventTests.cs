/*
 * Exercises LockAPI end to end against the database: lock status reports, analog history, alarm
 * and opening history, push settings, local users, command timing, lock and controller types, and
 * binding locks to a controller. Each test opens a Household from a Unique() value. It drives the
 * calls a lock or controller makes, such as UpdateLockStatus, AddLockOpenUser and
 * InsertLockStatusPush, then reads the results back through the app-side Home* queries or through
 * raw SQL via Query. Paged queries are checked with page size 1 so that the row order can be seen
 * one row at a time. Errors from stored procedures surface as a plain Exception, and several tests
 * compare its Message exactly.
 */
using System;
using System.Data;
using System.Linq;
using ObteLix.Home.Lock.Dao;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Lock.Service;
using Xunit;

namespace ObteLix.Home.Lock.Tests
{
    /// <summary>What the controller server and the app ask of LockAPI for lock events.</summary>
    public class LockEventTests : DatabaseTest
    {
        /// <summary>
        /// xUnit creates a fresh instance of the class for each [Fact], so each test gets its own
        /// LockAPI.
        /// </summary>
        private readonly LockAPI api = new LockAPI();

        /// <summary>
        /// Reads one column from every row as long, so int, bigint and tinyint columns can all be
        /// compared against a long[] literal. An empty table gives an empty array.
        /// </summary>
        private static long[] Column(DataTable table, string name)
        {
            return table.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r[name])).ToArray();
        }

        [Fact]
        public void StatusReportsUpdateTheLockAndAreListedByPage()
        {
            Household h = Household.Open(Unique());
            long card = h.LockCard.TFCardID;
            // The first two reports pass 1 in the fourth argument and the third passes 2. The
            // lock's DoorLockStatus still follows the last report, as the read below shows.
            Assert.Equal(1, api.UpdateLockStatus(card, "10000000", "11000000", 1, 1).Code);
            Assert.Equal(1, api.UpdateLockStatus(card, "00000000", "11000000", 1, 1).Code);
            Assert.Equal(1, api.UpdateLockStatus(card, "01000000", "11000000", 2, 1).Code);
            Assert.Equal("01000000", new LockService().Get(h.LockID).DoorLockStatus);

            // The long overload carries three status and valid-status pairs and two analog
            // readings. The current-status query returns them as DoorLockStatus, DoorLockStatus1,
            // DoorLockStatus2, AnalogValue1 and AnalogValue2, with the analog columns as decimal,
            // hence 21.5m and 3.6m.
            Assert.Equal(1, api.UpdateLockStatus(card, "10000000", "10000000", "20000000", "20000000", "30000000", "30000000", 1, 21.5, 1, 3.6, 0, 0, 0, 0, 1).Code);
            DataRow current = api.HomeQueryLockCurStatus(h.Master.MobilePhone, card).Rows[0];
            Assert.Equal(("10000000", "20000000", "30000000", 21.5m, 3.6m), (current["DoorLockStatus"], current["DoorLockStatus1"], current["DoorLockStatus2"], current["AnalogValue1"], current["AnalogValue2"]));

            // With filter 1 and page size 1, page 1 holds the newer filter-1 report "00000000" and
            // page 2 holds the older "10000000". Page 3 is empty, so neither the report sent with
            // 2 nor the later long-overload report is listed under 1.
            DataTable page1 = api.HomeQueryLockStatusInfo(h.Master.MobilePhone, card, 1, 1, 1);
            DataTable page2 = api.HomeQueryLockStatusInfo(h.Master.MobilePhone, card, 1, 2, 1);
            Assert.Equal(("00000000", "10000000"), (Assert.Single(page1.Rows.Cast<DataRow>())["DoorLockStatus"], Assert.Single(page2.Rows.Cast<DataRow>())["DoorLockStatus"]));
            // Filter 0 is not a wildcard here: with room for ten rows it returns exactly one.
            Assert.Single(api.HomeQueryLockStatusInfo(h.Master.MobilePhone, card, 0, 1, 10).Rows);
            Assert.Empty(api.HomeQueryLockStatusInfo(h.Master.MobilePhone, card, 1, 3, 1).Rows);

            // The analog history column is decimal, so the 21.5 passed in unboxes as 21.5m when
            // read back.
            Assert.Equal(1, api.HomeAddAnalogHistory(card, 1, 1, 21.5, 1).Code);
            Assert.Equal(21.5m, Query("SELECT AnalogValue FROM Home_AnalogHistory WHERE TFCardID = " + card).Rows[0][0]);
        }

        [Fact]
        public void ReportsForAnUnknownCardThrowTheProcedureMessage()
        {
            // Assert.Throws matches the exact type, so each call must throw System.Exception
            // itself and not a subclass. Card -1 has no lock, and every lock-keyed call reports
            // the same procedure message.
            Assert.Equal("门锁不存在！", Assert.Throws<Exception>(() => api.UpdateLockStatus(-1, "1", "1", 1, 1)).Message);
            Assert.Equal("门锁不存在！", Assert.Throws<Exception>(() => api.UpdateLockStatus(-1, "1", "1", "1", "1", "1", "1", 0, 0, 0, 0, 0, 0, 0, 0, 1)).Message);
            Assert.Equal("门锁不存在！", Assert.Throws<Exception>(() => api.HomeAddAnalogHistory(-1, 1, 1, 1, 1)).Message);
            Assert.Equal("门锁不存在！", Assert.Throws<Exception>(() => api.AddLocalUser(-1, 1, 1, 1, 1, "", 0, "", 1)).Message);
            Assert.Equal("门锁不存在！", Assert.Throws<Exception>(() => api.AddLockOpenUser(-1, 0, 1, 1, "2026-12-01 08:00:00", "1", "0", "1", "1", 0, 1)).Message);
            Assert.Equal("门锁不存在！", Assert.Throws<Exception>(() => api.InsertLockStatusPush(-1, 1, 1, "x", 1)).Message);
            Assert.Equal("门锁不存在！", Assert.Throws<Exception>(() => api.HomeQueryLockInfoForBind(-1)).Message);
        }

        [Fact]
        public void AlarmHistoryIsListedByPageWithTypeAndStatusNames()
        {
            Household h = Household.Open(Unique());
            var dao = new AlarmInfoDao();
            // Two alarms with different dates are added. TFCardID is cast to int to match the
            // entity's property.
            Household.Ok(dao.AddAlarmHistory(new AlarmHistoryEntity { TFCardID = (int)h.LockCard.TFCardID, InfoType = 2, InfoStatus = 0, CreateDate = "2026-12-01 08:00:00" }));
            Household.Ok(dao.AddAlarmHistory(new AlarmHistoryEntity { TFCardID = (int)h.LockCard.TFCardID, InfoType = 3, InfoStatus = 1, CreateDate = "2026-12-02 08:00:00" }));

            // With page size 1, page 1 is the later-dated alarm (type 3, status 1) and page 2 is
            // the earlier one (type 2, status 0). The list therefore runs newest first, and the
            // type and status codes come back as names.
            DataRow newest = Assert.Single(api.HomeQueryLockAlarmHistory(h.Master.MobilePhone, h.LockCard.TFCardID, 1, 1).Rows.Cast<DataRow>());
            DataRow older = Assert.Single(api.HomeQueryLockAlarmHistory(h.Master.MobilePhone, h.LockCard.TFCardID, 2, 1).Rows.Cast<DataRow>());
            Assert.Equal(("防撬", "被撬"), (newest["InfoTypeName"], newest["InfoStatusName"]));
            Assert.Equal(("电池电量", "电量正常"), (older["InfoTypeName"], older["InfoStatusName"]));
        }

        [Fact]
        public void PushesGoToLinkedMembersWhoHaveNotSwitchedThemOff()
        {
            Household h = Household.Open(Unique());
            string son = "129" + Unique();
            // HomeAddFamily links the son to the master's family, which makes him a recipient of
            // pushes for the household lock.
            Assert.Equal(1, api.HomeAddFamily(h.Master.MobilePhone, son, "Son", "1", "ID", 1, "儿子", 1, 1).Code);
            long card = h.LockCard.TFCardID;

            // Item 3 is switched off, item 2 is switched off and then back on, and item 1 is never
            // touched. The listing still shows three rows with IsPush 1, 1, 0. An untouched item
            // therefore reads as on, and a repeated setting replaces the earlier row instead of
            // adding one.
            Assert.Equal(1, api.HomeSetIsPush(son, card, 1, 3, 0, 1).Code);
            Assert.Equal(1, api.HomeSetIsPush(son, card, 1, 2, 0, 1).Code);
            Assert.Equal(1, api.HomeSetIsPush(son, card, 1, 2, 1, 1).Code);
            DataTable settings = api.HomeQueryIsPushList(son, card, 1).Tables[0];
            Assert.Equal(new long[] { 1, 2, 3 }, Column(settings, "PushInfoNo"));
            Assert.Equal(new long[] { 1, 1, 0 }, Column(settings, "IsPush"));

            // Raising items 3 and 2 writes one Home_LockStatusPush row for each member who has
            // that item on. The master gets both items and the son gets only item 2. Because the
            // query orders by MemberType DESC, the master comes before the son for item 2.
            Assert.Equal(1, api.InsertLockStatusPush(card, 1, 3, "门被撬", 1).Code);
            Assert.Equal(1, api.InsertLockStatusPush(card, 1, 2, "电量低", 1).Code);
            DataTable pushes = Query("SELECT m.MobilePhone, p.PushInfoNo FROM Home_LockStatusPush p JOIN Home_FamilyMember m ON m.MemberID = p.MemberID WHERE p.TFCardID = " + card + " ORDER BY p.PushInfoNo, m.MemberType DESC");
            // PushInfoNo is read as int, which the (string, int) tuple needs for the comparison to
            // match.
            Assert.Equal(new[] { (h.Master.MobilePhone, 2), (son, 2), (h.Master.MobilePhone, 3) }, pushes.Rows.Cast<DataRow>().Select(r => ((string)r[0], (int)r[1])));
        }

        [Fact]
        public void LocalUsersAreAddedBoundListedAndDeleted()
        {
            Household h = Household.Open(Unique());
            long card = h.LockCard.TFCardID;
            // The second number becomes LockLocalUserID in the listing. User 8 with open type 3 is
            // added twice, and the later call replaces the earlier one: the listing has one row
            // for user 8, carrying the later validity date.
            Assert.Equal(1, api.AddLocalUser(card, 7, 1, 1, 1, "2030-01-01", 0, "", 1).Code);
            Assert.Equal(1, api.AddLocalUser(card, 8, 3, 1, 1, "2030-01-01", 8, "A1B2C3D4", 1).Code);
            Assert.Equal(1, api.AddLocalUser(card, 8, 3, 0, 1, "2031-01-01", 8, "A1B2C3D4", 1).Code);
            // Binding local user 7 to the master also sets the master's IsLockLocalUser flag to 1.
            Assert.Equal(1, api.HomeBindLockLocalUser(h.Master.MobilePhone, h.Master.MobilePhone, card, 7, 1, 1).Code);
            Assert.Equal(1, new FamilyMemberService().Get(h.Master.MemberID).IsLockLocalUser);

            // Filter 0 lists every local user of the lock, ordered by LockLocalUserID. Filter 1
            // lists only bound users, with the bound member's name and the open-type name filled
            // in.
            DataTable all = api.HomeQueryLockLocalUser(h.Master.MobilePhone, card, 0).Tables[0];
            Assert.Equal(new long[] { 7, 8 }, Column(all, "LockLocalUserID"));
            Assert.Equal(("2031-01-01", "门卡"), (all.Rows[1]["ValidityDate"], all.Rows[1]["LockOpenTypeName"]));
            DataRow bound = Assert.Single(api.HomeQueryLockLocalUser(h.Master.MobilePhone, card, 1).Tables[0].Rows.Cast<DataRow>());
            Assert.Equal(("指纹", h.Master.MemberName), (bound["LockOpenTypeName"], bound["MemberName"]));

            // Repeating the bind with 2 in the fifth position leaves no bound user. Deleting user
            // 8 by its number and open type 3 then leaves only user 7.
            Assert.Equal(1, api.HomeBindLockLocalUser(h.Master.MobilePhone, h.Master.MobilePhone, card, 7, 2, 1).Code);
            Assert.Empty(api.HomeQueryLockLocalUser(h.Master.MobilePhone, card, 1).Tables[0].Rows);
            Assert.Equal(1, api.DeleteLocalUser(card, 8, 3, 1).Code);
            Assert.Single(api.HomeQueryLockLocalUser(h.Master.MobilePhone, card, 0).Tables[0].Rows);
        }

        [Fact]
        public void LocalUserErrorsThrowTheProcedureMessage()
        {
            Household h = Household.Open(Unique());
            Household other = Household.Open(Unique());
            long card = h.LockCard.TFCardID;
            // Local user 7 is created with open type 1, so a delete under open type 2 finds
            // nothing.
            api.AddLocalUser(card, 7, 1, 1, 1, "", 0, "", 1);

            Assert.Equal("本地用户不存在！", Assert.Throws<Exception>(() => api.DeleteLocalUser(card, 7, 2, 1)).Message);
            // The bind target's phone must belong to the caller's family, so a member of another
            // household is refused.
            Assert.Equal("该成员不是您的家庭成员！", Assert.Throws<Exception>(() => api.HomeBindLockLocalUser(h.Master.MobilePhone, other.Master.MobilePhone, card, 7, 1, 1)).Message);
            Assert.Equal("本地用户不存在！", Assert.Throws<Exception>(() => api.HomeBindLockLocalUser(h.Master.MobilePhone, h.Master.MobilePhone, card, 9, 1, 1)).Message);
            // A phone that belongs to no household master is rejected.
            Assert.Equal("户主不存在！", Assert.Throws<Exception>(() => api.HomeQueryLockLocalUser("128" + Unique(), card, 0)).Message);
            // None of the failed binds changed the row, so MemberID is still 0. It is compared as
            // 0L because the boxed value must be a long for Assert.Equal to match.
            Assert.Equal(0L, Query("SELECT MemberID FROM Home_LockLocalUser WHERE TFCardID = " + card).Rows[0][0]);
        }

        [Fact]
        public void OpeningsAreRecordedAndListedWithMemberTypeAndAction()
        {
            Household h = Household.Open(Unique());
            long card = h.LockCard.TFCardID;
            api.AddLocalUser(card, 7, 1, 1, 1, "", 0, "", 1);
            api.HomeBindLockLocalUser(h.Master.MobilePhone, h.Master.MobilePhone, card, 7, 1, 1);

            // The first opening is by local user 7 with open type 1. The second, an hour later, is
            // by local user 9, who was never added, with open type 2.
            Assert.Equal(1, api.AddLockOpenUser(card, 0, 7, 1, "2026-12-01 08:00:00", "11000000", "00000000", "10000000", "10000000", 0, 1).Code);
            Assert.Equal(1, api.AddLockOpenUser(card, 0, 9, 2, "2026-12-01 09:00:00", "11000000", "10000000", "10000000", "00000000", 1, 1).Code);
            // UpdateLastOpenTime stamps the lock's LastOpenTime, which the current-status query
            // then returns as non-null.
            Assert.True(api.UpdateLastOpenTime(card));

            // Results run newest first. User 9's opening shows MemberID 0, while user 7's opening
            // is credited to the master it is bound to, with the member name and type name
            // resolved. The action text comes from the open type and the status strings, as
            // GetHomeDoorLockActionContent shows for type 3.
            DataRow newest = Assert.Single(api.HomeQueryLockOpenHistory(h.Master.MobilePhone, card, 1, 1).Rows.Cast<DataRow>());
            DataRow older = Assert.Single(api.HomeQueryLockOpenHistory(h.Master.MobilePhone, card, 2, 1).Rows.Cast<DataRow>());
            Assert.Equal((0L, "密码", "密码关门"), (newest["MemberID"], newest["LockOpenTypeName"], newest["DoorLockActionContent"]));
            Assert.Equal((h.Master.MemberID, h.Master.MemberName, "指纹", "指纹开门"), (older["MemberID"], older["MemberName"], older["LockOpenTypeName"], older["DoorLockActionContent"]));
            Assert.Equal("指纹", api.GetLockOpenTypeName("1"));
            Assert.Equal("门卡开门", api.GetHomeDoorLockActionContent(3, "00000000", "10000000", "10000000"));
            Assert.NotEqual(DBNull.Value, api.HomeQueryLockCurStatus(h.Master.MobilePhone, card).Rows[0]["LastOpenTime"]);
        }

        [Fact]
        public void CommandsAndQueriesWaitFiveSeconds()
        {
            Household h = Household.Open(Unique());
            long card = h.LockCard.TFCardID;
            // The command check is true before any opening, false straight after
            // UpdateLastOpenTime, and true again once LastOpenTime is moved back.
            Assert.True(api.JudgeCommandIsInTime(card, 1));
            Assert.True(api.UpdateLastOpenTime(card));
            Assert.False(api.JudgeCommandIsInTime(card, 1));
            // SQL Server treats a number subtracted from a datetime as days, so 6 / 86400.0 of a
            // day is 6 seconds, which the next check accepts.
            Query("UPDATE Home_Lock SET LastOpenTime = GETDATE() - 6 / 86400.0 WHERE TFCardID = " + card);
            Assert.True(api.JudgeCommandIsInTime(card, 1));

            // JudgeQueryIsInTime keeps a stamp of its own. The first call succeeds and records it,
            // so an immediate second call is refused.
            Assert.True(api.JudgeQueryIsInTime(card, 1));
            Assert.False(api.JudgeQueryIsInTime(card, 1));
        }

        [Fact]
        public void LockAndControllerTypesAreSet()
        {
            Household h = Household.Open(Unique());
            // Both types are set by TFCardID rather than by LockID or ControllerID, and
            // Household.Ok checks each result.
            Household.Ok(api.UpdateLockType(h.LockCard.TFCardID, "指纹锁"));
            Household.Ok(api.UpdateControllerType(h.ControllerCard.TFCardID, "网关"));

            Assert.Equal("指纹锁", api.HomeQueryLockInfo(h.Master.MobilePhone).Rows[0]["LockType"]);
            Assert.Equal("网关", Query("SELECT ControllerType FROM Home_Controller WHERE ControllerID = " + h.ControllerID).Rows[0][0]);
        }

        [Fact]
        public void LocksAreBoundToTheirControllerByNumber()
        {
            Household h = Household.Open(Unique());
            var second = new TFCardEntity { TFCardType = 2, TFCardNumber = "L2", TFCardPublicKey = "PK" };
            // AddLock fills second.TFCardID, which the calls below use. The new lock shares the
            // household's controller, as ControllerTFCardID shows.
            Household.Ok(new LockService().AddLock(second, h.Family.FamilyID));
            long controller = h.ControllerCard.TFCardID;

            DataRow info = api.HomeQueryLockInfoForBind(second.TFCardID).Rows[0];
            // IsBind goes through Convert.ToInt32 so the tuple compares int with int whatever the
            // column type.
            Assert.Equal(("L2", "PK", 3, 0, controller), (info["TFCardNumber"], info["TFCardPublicKey"], info["ZigbeeID"], Convert.ToInt32(info["IsBind"]), info["ControllerTFCardID"]));
            // Filter 0 counts both unbound locks under the controller.
            Assert.Equal(2, api.GetNeedBindLockCount(controller, 0));

            Household.Ok(api.UpdateLockBindInfo(h.LockCard.TFCardID, 1));
            Household.Ok(api.UpdateLockBindInfo(second.TFCardID, 1));
            // BindNo is set from LockID offsets: the household lock gets 1, and the second lock
            // gets 2 when the two IDs are one apart. After that, filter 1 selects only the second
            // lock and filter 2 selects none.
            Query("UPDATE Home_Lock SET BindNo = LockID - " + h.LockID + " + 1 WHERE ControllerID = " + h.ControllerID);
            Assert.Equal(1, api.GetNeedBindLockCount(controller, 1));
            Assert.Equal(new[] { second.TFCardID }, Column(api.GetNeedBindLockList(controller, 1), "TFCardID"));
            Assert.Equal(0, api.GetNeedBindLockCount(controller, 2));

            // After every lock of the controller is unbound, both locks appear again under filter
            // 2.
            Household.Ok(api.UnBindControllerAllLock(controller));
            Assert.Equal(2, api.GetNeedBindLockList(controller, 2).Rows.Count);
        }
    }
}
