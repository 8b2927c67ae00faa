// Example: on the fresh database that setup-db.sh makes, applies the framework's tables and the
// library's schema, signs in as user 1, registers a controller card, opens a household account
// with its master member and a lock card, and prints what the database then holds.
using System;
using System.IO;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Home.Common;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Lock.Service;

// Builds one complete household against the database and prints it back, halting on the first call
// whose ReturnCode is not ReturnStatus.Sucess. The order of calls matters: AddController fills
// controllerCard.Controller, whose ControllerID AddLock needs. AddLock fills lockCard.Lock, and
// NewAccount then joins the family and its master to that controller and lock. The read-back goes
// family to members, family to controller to card, and lock to card.
foreach (string script in new[] { "System.sql", Path.Combine("Sql", "Schema.sql") })
{
    // The scripts are read from beside the built program, so both must be copied to the output
    // directory; they run in array order.
    Check(DataSource.Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, script)), new ParameterList()));
}
// Set before the first service call, so that everything created below is made as the user that
// System.sql seeds.
SystemUsers.UserID = 1;

const string street = "130602001";
var controllerCard = new TFCardEntity { TFCardType = (int)TFCardType.Controller, TFCardNumber = "CTRL-0001" };
Check(new ControllerService().AddController(controllerCard, street));
var lockCard = new TFCardEntity { TFCardType = (int)TFCardType.Lock, TFCardNumber = "LOCK-0001" };
// This call can only follow AddController, since it reads the ControllerID that AddController left
// on the card entity.
Check(new LockService().AddLock(lockCard, street, controllerCard.Controller.ControllerID));
var family = new FamilyEntity { FamilyStreet = street, FamilyAddress = "幸福小区 3-2-101", FamilyPhone = "0312-5550101" };
var master = new FamilyMemberEntity { MemberType = (int)MemberType.Master, MemberName = "张三", MobilePhone = "13900000001" };
Check(new AccountService().NewAccount(family, master, controllerCard.Controller.ControllerID, lockCard.Lock.LockID));

// Passing true with MemberType.None loads members of every type, not only the master.
FamilyEntity stored = new FamilyService().Get(family.FamilyID, true, MemberType.None);
Console.WriteLine($"Family {stored.FamilyID}: {stored.FamilyAddress}, phone {stored.FamilyPhone}, opened {stored.OpenDate:yyyy-MM-dd}");
foreach (FamilyMemberEntity member in stored.Members)
{
    Console.WriteLine($"  Member {member.MemberID}: {member.MemberName}, {member.MobilePhone}, {(MemberType)member.MemberType}");
}
ControllerEntity controller = new ControllerService().GetByFamilyID(stored.FamilyID);
LockEntity storedLock = new LockService().Get(lockCard.Lock.LockID);
// A lock row holds only its card's ID, so the Zigbee numbers are read from the card in a second
// lookup.
TFCardEntity storedCard = new TFCardService().Get(storedLock.TFCardID);
Console.WriteLine($"  Controller {controller.ControllerID}: card {new TFCardService().Get(controller.TFCardID).TFCardNumber}");
Console.WriteLine($"  Lock {storedLock.LockID}: {storedLock.LockName}, card {storedCard.TFCardNumber}, Zigbee network {storedCard.ZigbeeNetID} ID {storedCard.ZigbeeID}");

// A new ReturnCode has Code 0, so any result that was never set to Sucess (100) counts as a
// failure here.
static void Check(ReturnCode rc)
{
    if (rc.Code != ReturnStatus.Sucess)
    {
        throw new InvalidOperationException(rc.Summary);
    }
}
