/*
 * Exercises the back-office services and DAOs for cards, controllers, locks, families and members,
 * mostly on top of a Household opened with a fresh Unique() suffix. Services fill the IDs they
 * assign back into the entities passed to them, and the tests read these IDs to look up stored
 * rows. Results are checked through the services' getters or by direct SQL on tables such as
 * Home_FamilyMember_Re_Lock. Several tests trace how Zigbee network and device numbers are given
 * out per street and per network.
 */
using System;
using System.Data;
using System.Linq;
using ObteLix.Home.Common;
using ObteLix.Home.Lock.Dao;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Lock.Service;
using Xunit;

namespace ObteLix.Home.Lock.Tests
{
    /// <summary>Cards, controllers, locks, families and members.</summary>
    public class BackOfficeTests : DatabaseTest
    {
        [Fact]
        public void AddControllerStoresCardWithNewZigbeeNumbersAndController()
        {
            // A street seen for the first time gets network 1, and its controller takes device ID
            // 1 on it.
            var card = new TFCardEntity { TFCardType = (int)TFCardType.Controller, TFCardNumber = "C" + Unique() };
            Household.Ok(new ControllerService().AddController(card, "S" + Unique()));

            TFCardEntity stored = new TFCardService().Get(card.TFCardID);
            Assert.Equal((1, 1), (stored.ZigbeeNetID, stored.ZigbeeID));
            // AddController fills both card.TFCardID and card.Controller, and the controller row
            // points back at the card.
            Assert.Equal(card.TFCardID, new ControllerService().Get(card.Controller.ControllerID).TFCardID);
        }

        [Fact]
        public void NewAccountOpensFamilyWithMasterControllerAndLock()
        {
            Household h = Household.Open(Unique());

            // Filtering by MemberType.Master keeps only the master, who must be the single member.
            FamilyEntity family = new FamilyService().Get(h.Family.FamilyID, true, MemberType.Master);
            Assert.Equal(h.Master.MemberID, Assert.Single(family.Members).MemberID);
            // NewAccount is expected to stamp an open date, since none is set on the entity.
            Assert.NotEqual(default, family.OpenDate);
            Assert.Equal(h.Family.FamilyID, new ControllerService().GetByFamilyID(h.Family.FamilyID).FamilyID);
            // NewAccount also links the master to the account's lock.
            Assert.Single(Query("SELECT 1 FROM Home_FamilyMember_Re_Lock WHERE MemberID = " + h.Master.MemberID + " AND LockID = " + h.LockID).Rows);
        }

        [Fact]
        public void AddLockToFamilyNamesItTakesTheNetworkAndLinksEveryMember()
        {
            Household h = Household.Open(Unique());
            var member = new FamilyMemberEntity { FamilyID = h.Family.FamilyID, MemberName = "Son", MobilePhone = "138" + Unique() };
            Household.Ok(new FamilyMemberService().Save(member));

            var card = new TFCardEntity { TFCardType = (int)TFCardType.Lock, TFCardNumber = "L2" };
            // This overload finds the controller from the family alone, so no street or controller
            // ID is passed.
            Household.Ok(new LockService().AddLock(card, h.Family.FamilyID));

            Assert.Equal("锁1", new LockService().Get(h.LockID).LockName);
            LockEntity added = new LockService().Get(card.Lock.LockID);
            // Locks are named by count: the family's first lock keeps 锁1 and this one gets 锁2
            // under the same controller.
            Assert.Equal(("锁2", h.ControllerID), (added.LockName, added.ControllerID));
            TFCardEntity stored = new TFCardService().Get(card.TFCardID);
            // Network 1 already holds the controller (ID 1) and the first lock (ID 2), so this
            // lock gets ID 3.
            Assert.Equal((1, 3), (stored.ZigbeeNetID, stored.ZigbeeID));
            // Adding a lock to a family links it to every member, here the master and the son.
            Assert.Equal(2, Query("SELECT MemberID FROM Home_FamilyMember_Re_Lock WHERE LockID = " + added.LockID).Rows.Count);
        }

        [Fact]
        public void AddLockNeedsTheFamilyAndItsController()
        {
            int cards = Query("SELECT 1 FROM Home_TFCard").Rows.Count;
            var service = new LockService();
            // A family ID of -1 has no row, so the call returns Code 0 with the message.
            var rc = service.AddLock(new TFCardEntity { TFCardType = (int)TFCardType.Lock }, -1);
            Assert.Equal((0, "该家庭不存在！"), (rc.Code, rc.Summary));

            // Saved directly rather than through NewAccount, this family has no controller.
            var family = new FamilyEntity { FamilyStreet = "S" + Unique(), OpenDate = DateTime.Now };
            Household.Ok(new FamilyService().Save(family));
            rc = service.AddLock(new TFCardEntity { TFCardType = (int)TFCardType.Lock }, family.FamilyID);
            Assert.Equal((0, "该家庭不存在控制器！"), (rc.Code, rc.Summary));
            // Neither failure may leave a card row behind.
            Assert.Equal(cards, Query("SELECT 1 FROM Home_TFCard").Rows.Count);
        }

        [Fact]
        public void ZigbeeNetworksCountUpPerStreetAndIdsPerNetwork()
        {
            Household h = Household.Open(Unique());
            var second = new TFCardEntity { TFCardType = (int)TFCardType.Controller };
            // A second controller on the same street opens network 2 and takes ID 1 on it.
            Household.Ok(new ControllerService().AddController(second, h.Street));
            var card = new TFCardEntity { TFCardType = (int)TFCardType.Lock };
            Household.Ok(new LockService().AddLock(card, h.Street, second.Controller.ControllerID));

            Assert.Equal((2, 1), (second.ZigbeeNetID, second.ZigbeeID));
            // The lock under that controller joins network 2 as ID 2.
            Assert.Equal((2, 2), (card.ZigbeeNetID, card.ZigbeeID));
            // Lock naming starts again at 锁1 under the second controller.
            Assert.Equal("锁1", new LockService().Get(card.Lock.LockID).LockName);

            var first = new ZigbeeNetIDEntity { FamilyStreet = "S" + Unique() };
            var next = new ZigbeeNetIDEntity { FamilyStreet = first.FamilyStreet };
            Household.Ok(new ZigbeeNetIDDao().Add(first));
            Household.Ok(new ZigbeeNetIDDao().Add(next));
            // Adding network records for a new street hands out 1 and then 2.
            Assert.Equal((1, 2), (first.ZigbeeNetID, next.ZigbeeNetID));
        }

        [Fact]
        public void FamilyIsAddedUpdatedAndReadWithItsMembers()
        {
            Household h = Household.Open(Unique());
            var member = new FamilyMemberEntity { FamilyID = h.Family.FamilyID, MemberName = "Wife", MobilePhone = "137" + Unique() };
            Household.Ok(new FamilyMemberService().Save(member));

            h.Family.FamilyAddress = "New Road";
            Household.Ok(new FamilyService().Save(h.Family));

            var service = new FamilyService();
            Assert.Equal("New Road", service.Get(h.Family.FamilyID).FamilyAddress);
            // Without the members flag, Members stays empty.
            Assert.Empty(service.Get(h.Family.FamilyID).Members);
            // With MemberType.None both the master and the wife are loaded.
            Assert.Equal(2, service.Get(h.Family.FamilyID, true, MemberType.None).Members.Count);
            Assert.Equal("Wife", Assert.Single(service.Get(h.Family.FamilyID, true, MemberType.Member).Members).MemberName);
            // An unknown family ID returns null rather than an empty entity.
            Assert.Null(service.Get(-1, true, MemberType.None));
        }

        [Fact]
        public void FamilyListFiltersPagesAndJoinsAddressAndLockCount()
        {
            string u = Unique();
            // The area rows let the list join province and city names in front of the family
            // address.
            Query("INSERT INTO System_Area(AreaCode,AreaName) VALUES ('P" + u + "','Hebei'),('C" + u + "','Baoding')");
            Household older = Household.Open(u);
            older.Family.FamilyProvince = "P" + u;
            older.Family.FamilyCity = "C" + u;
            Household.Ok(new FamilyService().Save(older.Family));
            Household newer = Household.Open(Unique());
            newer.Master.MemberName = "Master" + u + "b";
            Household.Ok(new FamilyMemberService().Save(newer.Master));

            // The name filter "Master"+u matches both "Master"+u and "Master"+u+"b", so two
            // families qualify, and Begin = End = 2 selects only the second.
            var query = new QueryEntity { MemberName = "Master" + u, BeginDate = new DateTime(1900, 1, 1), EndDate = new DateTime(9999, 1, 1), Begin = 2, End = 2 };
            FamilyEntity family = Assert.Single(new FamilyService().GetList(query, out int total));
            Assert.Equal(2, total);
            // The joined address is "Hebei" + "Baoding" + "Road " + u, and the family counts its
            // one lock.
            Assert.Equal((older.Family.FamilyID, "HebeiBaodingRoad " + u, 1), (family.FamilyID, family.FamilyAddress, family.LockCount));
            // A listed family carries its master as its member.
            Assert.Equal(older.Master.MobilePhone, Assert.Single(family.Members).MobilePhone);

            query.Begin = query.End = 1;
            // Page 1 holds the newer family, so the list runs newest first.
            Assert.Equal(newer.Family.FamilyID, Assert.Single(new FamilyService().GetList(query, out total)).FamilyID);
            query.MobilePhone = older.Master.MobilePhone;
            query.End = 10;
            // An end date of today still includes families opened today.
            query.EndDate = DateTime.Today;
            Assert.Equal(older.Family.FamilyID, Assert.Single(new FamilyService().GetList(query, out total)).FamilyID);
            query.BeginDate = DateTime.Today.AddDays(1);
            // A begin date after every open date leaves no rows, and the total drops to 0.
            Assert.Empty(new FamilyService().GetList(query, out total));
            Assert.Equal(0, total);
        }

        [Fact]
        public void MemberIsSavedReadAndFoundByPhone()
        {
            Household h = Household.Open(Unique());
            var service = new FamilyMemberService();
            FamilyMemberEntity master = service.Get(h.Master.MemberID);
            Assert.Equal((h.Master.MemberName, 1, h.Family.FamilyID), (master.MemberName, master.MemberType, master.FamilyID));

            master.MemberName = "Renamed";
            master.IDNumber = "ID1";
            Household.Ok(service.Save(master));
            Assert.Equal(("Renamed", "ID1"), (service.Get(master.MemberID).MemberName, service.Get(master.MemberID).IDNumber));
            // GetMemberID finds a member by phone number.
            Assert.Equal(master.MemberID, new FamilyMemberDao().GetMemberID(master.MobilePhone));
            // An unknown phone, even one holding a quote mark, returns 0.
            Assert.Equal(0, new FamilyMemberDao().GetMemberID("O'" + Unique()));
        }

        [Fact]
        public void APhoneNumberBelongsToOneMember()
        {
            Household h = Household.Open(Unique());
            var service = new FamilyMemberService();
            // The check passes for the member who owns the phone and fails for ID 0, which stands
            // for a member not yet saved.
            Assert.True(service.CheckMobilePhone(h.Master.MemberID, h.Master.MobilePhone));
            Assert.False(service.CheckMobilePhone(0, h.Master.MobilePhone));

            var other = new FamilyMemberEntity { FamilyID = h.Family.FamilyID, MemberName = "Other", MobilePhone = h.Master.MobilePhone };
            var rc = service.Save(other);
            // The duplicate is refused with Code 0, and no MemberID is assigned.
            Assert.Equal((0, "该手机号码已被注册！", 0L), (rc.Code, rc.Summary, other.MemberID));
            Assert.Single(Query("SELECT 1 FROM Home_FamilyMember WHERE MobilePhone = '" + h.Master.MobilePhone + "'").Rows);
        }

        [Fact]
        public void ControllerIsReadSavedAndMovedWithItsAddress()
        {
            Household h = Household.Open(Unique());
            var service = new ControllerService();
            ControllerEntity controller = service.Get(h.ControllerID);
            controller.Remark = "hall";
            Household.Ok(service.Save(controller));
            Assert.Equal("hall", service.GetByFamilyID(h.Family.FamilyID).Remark);

            var dao = new ControllerDao();
            // The address is set through the controller's card ID and read back through the same
            // card.
            Household.Ok(dao.UpdateIp(h.ControllerCard.TFCardID, "127.0.0.1", 8080));
            ControllerEntity info = Assert.Single(dao.GetControllerInfo(h.ControllerCard.TFCardID));
            Assert.Equal(("127.0.0.1", 8080), (info.IPAddress, info.Port));

            // Setting the family to 0 unlinks the controller, so the family lookup returns null.
            Household.Ok(service.UpdateFamilyID(h.ControllerID, 0));
            Assert.Null(service.GetByFamilyID(h.Family.FamilyID));
        }

        [Fact]
        public void LockIsReadSavedLinkedAndAddressed()
        {
            Household h = Household.Open(Unique());
            var service = new LockService();
            LockEntity entity = service.Get(h.LockID);
            entity.Remark = "front door";
            Household.Ok(service.Save(entity));
            // GetLockInfo finds the lock through its card and shows the saved remark.
            Assert.Equal("front door", Assert.Single(new LockDao().GetLockInfo(h.LockCard.TFCardID)).Remark);

            var member = new FamilyMemberEntity { FamilyID = h.Family.FamilyID, MemberName = "Son", MobilePhone = "136" + Unique() };
            Household.Ok(new FamilyMemberService().Save(member));
            var card = new TFCardEntity { TFCardType = (int)TFCardType.Lock };
            // Added by street and controller, the new lock is not given to any member yet.
            Household.Ok(service.AddLock(card, h.Street, h.ControllerID));
            Household.Ok(service.AddLockToMember(member.MemberID, h.LockID));
            Household.Ok(service.AddLockToFamily(h.Family.FamilyID, card.Lock.LockID));
            // Four link rows are expected across the family's members after these calls.
            Assert.Equal(4, Query("SELECT 1 FROM Home_FamilyMember_Re_Lock r JOIN Home_FamilyMember m ON m.MemberID = r.MemberID WHERE m.FamilyID = " + h.Family.FamilyID).Rows.Count);

            var dao = new LockDao();
            // Before any IP address is stored, the lock's controller URL is "".
            Assert.Equal("", dao.GetURLbyLockTFCardID(h.LockCard.TFCardID));
            Household.Ok(new ControllerDao().UpdateIp(h.ControllerCard.TFCardID, "127.0.0.1", 8080));
            Assert.Equal("http://127.0.0.1:8080", dao.GetURLbyLockTFCardID(h.LockCard.TFCardID));
            Assert.Equal("http://127.0.0.1:8080", dao.GetURLbyControllerTFCardID(h.ControllerCard.TFCardID));
        }

        [Fact]
        public void CardsAreReadAndListedByKindWithTheirMaster()
        {
            string u = Unique();
            Household h = Household.Open(u);
            var service = new TFCardService();
            // The lock card keeps its number, "L" + u.
            Assert.Equal("L" + u, service.Get(h.LockCard.TFCardID).TFCardNumber);
            Assert.Equal(h.ControllerCard.TFCardID, service.GetByControllerID(h.ControllerID).TFCardID);
            // A second member is added, yet the listings below must still show each card once,
            // under the master's name.
            Household.Ok(new FamilyMemberService().Save(new FamilyMemberEntity { FamilyID = h.Family.FamilyID, MemberName = "Son", MobilePhone = "138" + u }));

            // Filters are the master's name and phone with today as both begin and end date, so
            // cards created today qualify.
            var query = new QueryEntity { MemberName = h.Master.MemberName, MobilePhone = h.Master.MobilePhone, BeginDate = DateTime.Today, EndDate = DateTime.Today, Begin = 1, End = 10 };
            DataRow controller = Assert.Single(service.GeTFCardList(query, TFCardType.Controller, out int total).Rows.Cast<DataRow>());
            // The controller row reports the master's phone and the creating user's name, and
            // total counts one card.
            Assert.Equal((h.ControllerCard.TFCardID, h.Master.MobilePhone, "admin", 1), ((long)controller["TFCardID"], controller["MobilePhone"], controller["CreateUserName"], total));
            DataRow lockCard = Assert.Single(service.GeTFCardList(query, TFCardType.Lock, out total).Rows.Cast<DataRow>());
            Assert.Equal((h.LockCard.TFCardID, h.Master.MemberName), ((long)lockCard["TFCardID"], lockCard["MemberName"]));
            // An end date of yesterday excludes cards created today.
            query.EndDate = DateTime.Today.AddDays(-1);
            Assert.Empty(service.GeTFCardList(query, TFCardType.Lock, out total).Rows);
        }
    }
}
