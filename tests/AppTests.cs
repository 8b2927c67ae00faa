/*
 * Drives the phone app's calls on LockAPI against a real database. Each test opens its own
 * Household with a fresh Unique() suffix, so phones and cards never collide between tests. The
 * API's successes are checked as Code 1, not ReturnStatus.Sucess, and each failure is expected as
 * a plain Exception carrying the procedure's message. Side effects are checked through the
 * services or by querying tables such as System_SendMobile directly.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using ObteLix.Home.Common;
using ObteLix.Home.Lock.Dao;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Lock.Service;
using Xunit;

namespace ObteLix.Home.Lock.Tests
{
    /// <summary>What the phone app asks of LockAPI for its account, family and locks.</summary>
    public class AppTests : DatabaseTest
    {
        /// <summary>
        /// xUnit makes a new test class instance for each test, so each test gets its own LockAPI.
        /// </summary>
        private readonly LockAPI api = new LockAPI();

        [Fact]
        public void AppAccountRegistersLogsInAndChangesPassword()
        {
            Household h = Household.Open(Unique());
            // Registering the master's phone is expected to return that member's row, not a new
            // member, and to set IsOpenApp to 1.
            DataRow registered = api.HomeAppRegister(h.Master.MobilePhone, "pw1").Rows[0];
            Assert.Equal(h.Master.MemberID, registered["MemberID"]);
            Assert.Equal(1, new FamilyMemberService().Get(h.Master.MemberID).IsOpenApp);

            Assert.Equal(1, api.HomeAppModifyPassword(h.Master.MobilePhone, "pw1", "pw2").Code);
            // After the change, login with the new password must return exactly one row carrying
            // the master's name and family.
            DataRow login = Assert.Single(api.HomeAppLogin(h.Master.MobilePhone, "pw2").Rows.Cast<DataRow>());
            Assert.Equal((h.Master.MemberName, h.Family.FamilyID), (login["MemberName"], login["FamilyID"]));
        }

        [Fact]
        public void VerificationCodeIsSentAndResetsThePassword()
        {
            Household h = Household.Open(Unique());
            api.HomeAppRegister(h.Master.MobilePhone, "old");

            // The code goes out through SystemSendMobile, which queues it as a System_SendMobile
            // row; the test reads it back from there.
            Household.Ok(api.GetVerifyCode(h.Master.MobilePhone));
            string sms = (string)Assert.Single(Query("SELECT Content FROM System_SendMobile WHERE MobilePhone = '" + h.Master.MobilePhone + "'").Rows.Cast<DataRow>())[0];
            // Both the whole message and its six-digit code are fixed by this pattern; group 1 is
            // the code used below.
            Match code = Regex.Match(sms, @"^您的验证码是(\d{6})，10分钟内有效。$");
            Assert.True(code.Success, sms);

            Assert.Equal(1, api.HomeResetPassword(h.Master.MobilePhone, code.Groups[1].Value, "new").Code);
            Assert.Single(api.HomeAppLogin(h.Master.MobilePhone, "new").Rows);
            // A code that has already reset the password must not work a second time.
            Assert.Throws<Exception>(() => api.HomeResetPassword(h.Master.MobilePhone, code.Groups[1].Value, "again"));
        }

        [Fact]
        public void AccountErrorsThrowTheProcedureMessage()
        {
            Household h = Household.Open(Unique());
            api.HomeAppRegister(h.Master.MobilePhone, "pw");

            // Each failed call must throw an Exception whose Message is exactly the procedure's
            // text.
            Assert.Equal("手机号或密码错误！", Assert.Throws<Exception>(() => api.HomeAppLogin(h.Master.MobilePhone, "wrong")).Message);
            Assert.Equal("该手机号已注册！", Assert.Throws<Exception>(() => api.HomeAppRegister(h.Master.MobilePhone, "pw")).Message);
            Assert.Equal("原密码错误！", Assert.Throws<Exception>(() => api.HomeAppModifyPassword(h.Master.MobilePhone, "wrong", "x")).Message);
            string stranger = "135" + Unique();
            Assert.Equal("该手机号未注册！", Assert.Throws<Exception>(() => api.GetVerifyCode(stranger)).Message);
            // An unregistered phone gets an error and must not get a queued message either.
            Assert.Empty(Query("SELECT 1 FROM System_SendMobile WHERE MobilePhone = '" + stranger + "'").Rows);
            api.GetVerifyCode(h.Master.MobilePhone);
            Assert.Equal("验证码错误或已过期！", Assert.Throws<Exception>(() => api.HomeResetPassword(h.Master.MobilePhone, "x", "new")).Message);
            // The failed reset must leave the original password in force.
            Assert.Single(api.HomeAppLogin(h.Master.MobilePhone, "pw").Rows);
        }

        [Fact]
        public void MemberReadsAndChangesOwnDataAndCertificate()
        {
            Household h = Household.Open(Unique());
            api.HomeAppRegister(h.Master.MobilePhone, "pw");
            DataRow info = api.HomeQueryUserInfo(h.Master.MobilePhone).Rows[0];
            Assert.Equal((h.Family.FamilyAddress, h.Family.FamilyPhone), (info["FamilyAddress"], info["FamilyPhone"]));

            // Arguments are phone, name, a "1", ID number, gender and relation; the updated row is
            // returned, while ID number and gender are checked through the service.
            DataRow changed = api.HomeModifyUserInfo(h.Master.MobilePhone, "李四", "1", "110101", 2, "户主").Rows[0];
            Assert.Equal(("李四", "户主"), (changed["MemberName"], changed["Relation"]));
            Assert.Equal(("110101", 2), (new FamilyMemberService().Get(h.Master.MemberID).IDNumber, new FamilyMemberService().Get(h.Master.MemberID).Gender));

            // The certificate and key stored here are expected back on the next login row.
            Assert.Equal(1, api.HomeAddCertInfo(h.Master.MobilePhone, "CERT", "KEY").Code);
            DataRow login = api.HomeAppLogin(h.Master.MobilePhone, "pw").Rows[0];
            Assert.Equal(("CERT", "KEY"), (login["AppCertificate"], login["AppPublicKey"]));
        }

        [Fact]
        public void MasterAddsListsAndDeletesFamilyMembers()
        {
            Household h = Household.Open(Unique());
            // The kid registers in the app before being added; the guest never registers, which
            // shows in IsOpenApp.
            string kid = "134" + Unique(), guest = "133" + Unique();
            api.HomeAppRegister(kid, "pw");
            // The eighth argument comes back as IsBind in HomeQueryFamily: 1 for the kid, 0 for
            // the guest.
            Assert.Equal(1, api.HomeAddFamily(h.Master.MobilePhone, kid, "Kid", "1", "ID", 1, "儿子", 1, 1).Code);
            Assert.Equal(1, api.HomeAddFamily(h.Master.MobilePhone, guest, "Guest", "1", "ID", 0, "客人", 0, 1).Code);

            DataRow[] members = api.HomeQueryFamily(h.Master.MobilePhone, h.LockCard.TFCardID, 0).Rows.Cast<DataRow>().ToArray();
            // Rows are expected in the order master, kid, guest.
            Assert.Equal(new[] { (h.Master.MobilePhone, 1), (kid, 1), (guest, 0) }, members.Select(m => ((string)m["MobilePhone"], (int)m["IsBind"])));
            long kidID = (long)members[1]["MemberID"];
            // IsOpenApp comes back as a short and MemberID as a long, so these casts depend on the
            // schema's column types.
            Assert.Equal((1, kidID), ((short)members[1]["IsOpenApp"], (long)api.HomeAppLogin(kid, "pw").Rows[0]["MemberID"]));
            Assert.Equal("Kid", api.GetMemberName(kidID));
            // With 1 instead of 0 as the last argument, the same family is expected to yield two
            // rows, not three.
            Assert.Equal(2, api.HomeQueryFamily(h.Master.MobilePhone, h.LockCard.TFCardID, 1).Rows.Count);

            Assert.Equal(1, api.HomeDeleteFamily(h.Master.MobilePhone, kid).Code);
            // With a final argument of 2 and null details, the guest stops being listed, leaving
            // only the master after the kid's deletion.
            Assert.Equal(1, api.HomeAddFamily(h.Master.MobilePhone, guest, null, null, null, 0, null, 0, 2).Code);
            Assert.Single(api.HomeQueryFamily(h.Master.MobilePhone, h.LockCard.TFCardID, 0).Rows);
            // A deleted member's app account still logs in, but its row now carries MemberID 0 and
            // its name lookup returns "".
            Assert.Equal(0L, api.HomeAppLogin(kid, "pw").Rows[0]["MemberID"]);
            Assert.Equal("", api.GetMemberName(kidID));
        }

        [Fact]
        public void MemberSeesRenamesAndQueriesItsLocks()
        {
            Household h = Household.Open(Unique());
            // The account's lock is the only one, named 锁1, on Zigbee network 1, and it reports
            // its controller's card.
            DataRow info = Assert.Single(api.HomeQueryLockInfo(h.Master.MobilePhone).Rows.Cast<DataRow>());
            Assert.Equal((h.LockCard.TFCardID, "锁1", 1, h.ControllerCard.TFCardID), (info["TFCardID"], info["LockName"], info["ZigbeeNetID"], info["ControllerTFCardID"]));

            Assert.Equal(1, api.HomeModifyLockInfo(h.Master.MobilePhone, h.LockCard.TFCardID, "大门").Code);
            Assert.Equal("大门", new LockService().Get(h.LockID).LockName);
            // The rename is seen both in the lock row and in the current-status query for the same
            // card.
            Assert.Equal("大门", api.HomeQueryLockCurStatus(h.Master.MobilePhone, h.LockCard.TFCardID).Rows[0]["LockName"]);
        }

        [Fact]
        public void FamilyAndLockErrorsThrowTheProcedureMessage()
        {
            Household h = Household.Open(Unique());
            Household other = Household.Open(Unique());
            // A phone that already belongs to another household's master cannot be added as a
            // member.
            Assert.Equal("该手机号码已被注册！", Assert.Throws<Exception>(() => api.HomeAddFamily(h.Master.MobilePhone, other.Master.MobilePhone, "X", "1", "ID", 0, "", 1, 1)).Message);
            Assert.Equal("户主不存在！", Assert.Throws<Exception>(() => api.HomeAddFamily("132" + Unique(), "131" + Unique(), "X", "1", "ID", 0, "", 1, 1)).Message);
            // The master's own phone is rejected as a member to delete.
            Assert.Equal("该成员不是您的家庭成员！", Assert.Throws<Exception>(() => api.HomeDeleteFamily(h.Master.MobilePhone, h.Master.MobilePhone)).Message);
            // A member may not query a lock card that belongs to another household.
            Assert.Equal("您没有该门锁的权限！", Assert.Throws<Exception>(() => api.HomeQueryLockCurStatus(h.Master.MobilePhone, other.LockCard.TFCardID)).Message);
            Assert.Equal("该用户不存在！", Assert.Throws<Exception>(() => api.HomeQueryLockInfo("130" + Unique())).Message);
        }

        [Fact]
        public void LockFaultReportReachesTheBackOffice()
        {
            Household h = Household.Open(Unique());
            // The report has to reach the back office, where ErrorReportService lists it as
            // pending under the master's name.
            Assert.Equal(1, api.HomeAddLockErrorReport(h.Master.MobilePhone, "指纹识别失败").Code);

            // The date range is wide enough to cover any creation time, and Begin and End page
            // rows 1 to 10.
            var query = new QueryEntity { MobilePhone = h.Master.MobilePhone, BeginDate = new DateTime(1900, 1, 1), EndDate = new DateTime(9999, 1, 1), Begin = 1, End = 10 };
            ErrorReportEntity report = Assert.Single(new ErrorReportService().GetList(query));
            Assert.Equal(("指纹识别失败", "待处理", h.Master.MemberName), (report.LockErrorContent, report.BStatusName, report.MemberName));
        }
    }
}
