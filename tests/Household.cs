/*
 * Opens a complete household through the same three calls the back office uses: a controller card,
 * a lock card, then an account. One unique suffix builds distinct street, card numbers, address,
 * family phone, master name and master mobile ("139" + suffix). The entities are kept after the
 * services fill in their IDs, so tests can reach the controller, lock, family and master
 * afterwards.
 */
using COSystemLib.Base;
using ObteLix.Home.Common;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Lock.Service;
using Xunit;

namespace ObteLix.Home.Lock.Tests
{
    /// <summary>A household opened as the back office opens one: controller card, lock card, account.</summary>
    public class Household
    {
        public string Street;
        public TFCardEntity ControllerCard;
        public TFCardEntity LockCard;
        public FamilyEntity Family;
        public FamilyMemberEntity Master;

        /// <summary>
        /// Read through the Controller that AddController leaves on the card, so this is usable
        /// only after Open has run.
        /// </summary>
        public long ControllerID => ControllerCard.Controller.ControllerID;
        public long LockID => LockCard.Lock.LockID;

        public static Household Open(string unique)
        {
            var household = new Household { Street = "S" + unique };
            household.ControllerCard = new TFCardEntity { TFCardType = (int)TFCardType.Controller, TFCardNumber = "C" + unique };
            Ok(new ControllerService().AddController(household.ControllerCard, household.Street));
            household.LockCard = new TFCardEntity { TFCardType = (int)TFCardType.Lock, TFCardNumber = "L" + unique };
            // Must follow AddController, because it takes the ControllerID the card received
            // there.
            Ok(new LockService().AddLock(household.LockCard, household.Street, household.ControllerID));
            household.Family = new FamilyEntity { FamilyStreet = household.Street, FamilyAddress = "Road " + unique, FamilyPhone = "010" + unique };
            household.Master = new FamilyMemberEntity { MemberType = (int)MemberType.Master, MemberName = "Master" + unique, MobilePhone = "139" + unique };
            // NewAccount fills Family.FamilyID and Master.MemberID, which the tests read
            // afterwards.
            Ok(new AccountService().NewAccount(household.Family, household.Master, household.ControllerID, household.LockID));
            return household;
        }

        public static void Ok(ReturnCode rc)
        {
            // A failing call fails the test with the call's Summary as the message.
            Assert.True(rc.Code == ReturnStatus.Sucess, rc.Summary);
        }
    }
}
