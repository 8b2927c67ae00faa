-- The library's schema, in T-SQL as SQL Server takes it: the tables that the DAOs and LockAPI's
-- procedures read and write, the rows that the code reads, then the procedures and the function
-- that LockAPI calls. Applied batch by batch (GO) after the framework's System tables.
CREATE TABLE Home_Family(
    FamilyID BIGINT IDENTITY(1,1) PRIMARY KEY,
    FamilyProvince VARCHAR(20),
    FamilyCity VARCHAR(20),
    FamilyArea VARCHAR(20),
    FamilyStreet VARCHAR(20),
    FamilyAddress VARCHAR(1000),
    FamilyPhone VARCHAR(100),
    OpenDate DATETIME,
    Remark NVARCHAR(2000),
    IsCanceled TINYINT NOT NULL DEFAULT 0,
    CreateDate DATETIME,
    CreateUserID BIGINT,
    UpdateDate DATETIME,
    UpdateUserID BIGINT
)

CREATE TABLE Home_FamilyMember(
    MemberID BIGINT IDENTITY(1,1) PRIMARY KEY,
    FamilyID BIGINT NOT NULL,
    MemberType TINYINT NOT NULL DEFAULT 0,
    MemberName NVARCHAR(200),
    IDType VARCHAR(10),
    IDNumber VARCHAR(100),
    Gender TINYINT NOT NULL DEFAULT 0,
    MobilePhone VARCHAR(100),
    IsOpenApp TINYINT NOT NULL DEFAULT 0,
    IsLockLocalUser TINYINT NOT NULL DEFAULT 0,
    Remark NVARCHAR(2000),
    Relation NVARCHAR(100),
    IsCanOpenDoorLock TINYINT NOT NULL DEFAULT 1
)

CREATE TABLE Home_FamilyMember_Re_Lock(
    MemberID BIGINT NOT NULL,
    LockID BIGINT NOT NULL,
    PRIMARY KEY (MemberID, LockID)
)

CREATE TABLE Home_TFCard(
    TFCardID BIGINT IDENTITY(1,1) PRIMARY KEY,
    TFCardType TINYINT NOT NULL,
    TFCardNumber VARCHAR(500),
    TFCardPublicKey VARCHAR(500),
    TFCardCertificate VARCHAR(MAX),
    ZigbeeNetID INT NOT NULL,
    ZigbeeID INT NOT NULL,
    Remark NVARCHAR(2000),
    IsCanceled TINYINT NOT NULL DEFAULT 0,
    CreateDate DATETIME,
    CreateUserID BIGINT,
    UpdateDate DATETIME,
    UpdateUserID BIGINT
)

CREATE TABLE Home_ZigbeeNetID(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    FamilyStreet VARCHAR(20),
    ZigbeeNetID INT NOT NULL,
    CreateDate DATETIME,
    CreateUserID BIGINT
)

CREATE TABLE Home_ZigbeeID(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    FamilyStreet VARCHAR(20),
    ZigbeeNetID INT NOT NULL,
    ZigbeeID INT NOT NULL,
    CreateDate DATETIME,
    CreateUserID BIGINT
)

CREATE TABLE Home_Controller(
    ControllerID BIGINT IDENTITY(1,1) PRIMARY KEY,
    TFCardID BIGINT NOT NULL,
    FamilyID BIGINT NOT NULL DEFAULT 0,
    IPAddress VARCHAR(20),
    Port INT,
    Remark NVARCHAR(2000),
    IsCanceled TINYINT NOT NULL DEFAULT 0,
    CreateDate DATETIME,
    CreateUserID BIGINT,
    UpdateDate DATETIME,
    UpdateUserID BIGINT,
    ControllerType VARCHAR(500)
)

CREATE TABLE Home_LockType(
    LockTypeID BIGINT IDENTITY(1,1) PRIMARY KEY,
    LockType VARCHAR(500),
    DoorLockValidStatus CHAR(8),
    ControlValidStatus CHAR(8),
    IsCanceled TINYINT NOT NULL DEFAULT 0,
    CreateDate DATETIME,
    CreateUserID BIGINT,
    UpdateDate DATETIME,
    UpdateUserID BIGINT
)

CREATE TABLE Home_Lock(
    LockID BIGINT IDENTITY(1,1) PRIMARY KEY,
    TFCardID BIGINT NOT NULL,
    ControllerID BIGINT NOT NULL,
    LockTypeID BIGINT,
    LockNumber VARCHAR(500),
    LockName VARCHAR(500),
    DoorLockStatus CHAR(8),
    ControlStatus CHAR(8),
    Remark NVARCHAR(2000),
    IsCanceled TINYINT NOT NULL DEFAULT 0,
    CreateDate DATETIME,
    CreateUserID BIGINT,
    UpdateDate DATETIME,
    UpdateUserID BIGINT,
    DoorLockValidStatus CHAR(8),
    DoorLockStatus1 CHAR(8),
    DoorLockValidStatus1 CHAR(8),
    DoorLockStatus2 CHAR(8),
    DoorLockValidStatus2 CHAR(8),
    AnalogValid1 TINYINT,
    AnalogValue1 DECIMAL(18,2),
    AnalogValid2 TINYINT,
    AnalogValue2 DECIMAL(18,2),
    AnalogValid3 TINYINT,
    AnalogValue3 DECIMAL(18,2),
    AnalogValid4 TINYINT,
    AnalogValue4 DECIMAL(18,2),
    LastOpenTime DATETIME,
    LastQueryTime DATETIME,
    IsBind TINYINT NOT NULL DEFAULT 0,
    BindNo INT NOT NULL DEFAULT 0
)

CREATE TABLE Home_LockStatusHistory(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    LockID BIGINT NOT NULL,
    TFCardID BIGINT NOT NULL,
    StatusType TINYINT NOT NULL,
    DoorLockStatus CHAR(8),
    DoorLockValidStatus CHAR(8),
    CreateDate DATETIME NOT NULL,
    CreateUserID BIGINT
)

CREATE TABLE Home_ReqNum(
    TFCardID BIGINT PRIMARY KEY,
    ReqNum INT NOT NULL,
    UpdateDate DATETIME
)

CREATE TABLE Home_AppUser(
    AppUserID BIGINT IDENTITY(1,1) PRIMARY KEY,
    Account VARCHAR(100) NOT NULL,
    Password VARCHAR(100),
    MemberID BIGINT NOT NULL DEFAULT 0,
    AppCertificate VARCHAR(MAX),
    AppPublicKey VARCHAR(1000),
    RegisterDate DATETIME
)

CREATE TABLE Home_VerifyCode(
    MobilePhone VARCHAR(20) PRIMARY KEY,
    VerificationCode VARCHAR(10) NOT NULL,
    CreateDate DATETIME NOT NULL
)

CREATE TABLE Home_LockLocalUser(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    TFCardID BIGINT NOT NULL,
    LockLocalUserID BIGINT NOT NULL,
    LockOpenType VARCHAR(10) NOT NULL,
    LocalUserStatus TINYINT,
    LocalUserRight TINYINT,
    ValidityDate VARCHAR(20),
    CardNoLength INT,
    CardNo VARCHAR(100),
    MemberID BIGINT NOT NULL DEFAULT 0,
    CreateDate DATETIME,
    CreateUserID BIGINT
)

CREATE TABLE Home_MemberPush(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    MemberID BIGINT NOT NULL,
    TFCardID BIGINT NOT NULL,
    PushType INT NOT NULL,
    PushInfoNo INT NOT NULL,
    IsPush TINYINT NOT NULL,
    UpdateDate DATETIME,
    UpdateUserID BIGINT
)

CREATE TABLE Home_LockOpenHistory(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    TFCardID BIGINT NOT NULL,
    MemberID BIGINT NOT NULL DEFAULT 0,
    LockLocalUserID BIGINT,
    LockOpenType VARCHAR(10),
    OpenTime DATETIME,
    DoorLockValidStatus VARCHAR(10),
    DoorLockStatusBefore VARCHAR(10),
    DoorLockStatusChange VARCHAR(10),
    DoorLockStatusAfter VARCHAR(10),
    IsGPRS TINYINT,
    CreateDate DATETIME,
    CreateUserID BIGINT
)

CREATE TABLE Home_LockStatusPush(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    TFCardID BIGINT NOT NULL,
    MemberID BIGINT NOT NULL,
    PushType INT NOT NULL,
    PushInfoNo INT NOT NULL,
    PushContent VARCHAR(1000),
    CreateDate DATETIME,
    CreateUserID BIGINT
)

CREATE TABLE Home_AnalogHistory(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    TFCardID BIGINT NOT NULL,
    AnalogNo INT NOT NULL,
    ValueStatus TINYINT,
    AnalogValue DECIMAL(18,2),
    CreateDate DATETIME,
    CreateUserID BIGINT
)

CREATE TABLE Home_LockErrorReport(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    MemberID BIGINT NOT NULL,
    TFCardID BIGINT NOT NULL DEFAULT 0,
    LockErrorContent NVARCHAR(4000),
    BStatus INT NOT NULL DEFAULT 0,
    OpDate DATETIME,
    OpUserID BIGINT NOT NULL DEFAULT 0
)

CREATE TABLE Home_RequestLog(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    Title VARCHAR(500),
    RequestType TINYINT NOT NULL,
    RequestContent VARCHAR(MAX),
    ResponseContent VARCHAR(MAX),
    IP VARCHAR(15),
    CreateDate DATETIME NOT NULL,
    CreateUserID BIGINT
)

CREATE TABLE Home_AlarmInfo(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    InfoType INT NOT NULL,
    InfoTypeName NVARCHAR(100),
    InfoLevel INT NOT NULL DEFAULT 0,
    InfoStatus0Name NVARCHAR(100),
    InfoStatus1Name NVARCHAR(100),
    IsAlarm INT NOT NULL DEFAULT 0
)

CREATE TABLE Home_AlarmHistory(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    TFCardID BIGINT NOT NULL,
    InfoType INT NOT NULL,
    InfoLevel INT,
    InfoStatus INT,
    IsAlarm INT,
    IsGPRS INT,
    CreateDate DATETIME,
    CreateUserID BIGINT
)
GO

INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES ('20000000','1',N'您的验证码是{0}，10分钟内有效。',N'短信验证码')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES ('6502','1','1',N'指纹')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES ('6502','2','2',N'密码')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES ('6502','3','3',N'门卡')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES ('6502','4','4',N'钥匙')

INSERT INTO Home_AlarmInfo(InfoType,InfoTypeName,InfoLevel,InfoStatus0Name,InfoStatus1Name,IsAlarm) VALUES (1,N'门未关',1,N'门已关',N'门未关',1)
INSERT INTO Home_AlarmInfo(InfoType,InfoTypeName,InfoLevel,InfoStatus0Name,InfoStatus1Name,IsAlarm) VALUES (2,N'电池电量',1,N'电量正常',N'电量低',1)
INSERT INTO Home_AlarmInfo(InfoType,InfoTypeName,InfoLevel,InfoStatus0Name,InfoStatus1Name,IsAlarm) VALUES (3,N'防撬',2,N'正常',N'被撬',1)
GO

-- The open type's name (System_ParamValue type 6502), then 开门 or 关门 by the first status after.
CREATE FUNCTION dbo.Get_HomeDoorLockActionContent(
    @LockOpenType INT,
    @DoorLockStatusBefore VARCHAR(10),
    @DoorLockStatusChange VARCHAR(10),
    @DoorLockStatusAfter VARCHAR(10))
RETURNS NVARCHAR(100)
AS
BEGIN
    RETURN ISNULL((SELECT ParamValueName FROM System_ParamValue WHERE ParamTypeID = '6502' AND ParamValue = CONVERT(VARCHAR(10), @LockOpenType)), '')
        + CASE WHEN SUBSTRING(@DoorLockStatusAfter, 1, 1) = '1' THEN N'开门' ELSE N'关门' END
END
GO

-- The procedures that LockAPI calls. On failure a procedure selects its message and returns -1;
-- on success it selects its result, if any, and returns 1.
CREATE PROCEDURE Home_Lock_Login
    @MobilePhone VARCHAR(100),
    @PassWord VARCHAR(100)
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_AppUser WHERE Account = @MobilePhone AND Password = @PassWord)
    BEGIN
        SELECT N'手机号或密码错误！'
        RETURN -1
    END
    SELECT a.AppUserID, a.Account, a.MemberID, m.MemberName, m.MemberType, m.FamilyID, a.AppCertificate, a.AppPublicKey
    FROM Home_AppUser a
        LEFT JOIN Home_FamilyMember m ON m.MemberID = a.MemberID
    WHERE a.Account = @MobilePhone AND a.Password = @PassWord
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_Register
    @MobilePhone VARCHAR(100),
    @PassWord VARCHAR(100)
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM Home_AppUser WHERE Account = @MobilePhone)
    BEGIN
        SELECT N'该手机号已注册！'
        RETURN -1
    END
    DECLARE @MemberID BIGINT = 0
    SELECT @MemberID = MemberID FROM Home_FamilyMember WHERE MobilePhone = @MobilePhone
    INSERT INTO Home_AppUser(Account,Password,MemberID,RegisterDate)
    VALUES (@MobilePhone,@PassWord,@MemberID,GETDATE())
    DECLARE @AppUserID BIGINT
    SET @AppUserID = @@IDENTITY
    UPDATE Home_FamilyMember SET IsOpenApp = 1 WHERE MemberID = @MemberID
    SELECT AppUserID, Account, MemberID FROM Home_AppUser WHERE AppUserID = @AppUserID
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_ModifyPassword
    @MobilePhone VARCHAR(100),
    @PassWord VARCHAR(100),
    @NewPassWord VARCHAR(100)
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_AppUser WHERE Account = @MobilePhone AND Password = @PassWord)
    BEGIN
        SELECT N'原密码错误！'
        RETURN -1
    END
    UPDATE Home_AppUser SET Password = @NewPassWord WHERE Account = @MobilePhone
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_GetVerifyCode
    @MobilePhone VARCHAR(20),
    @VerificationCode VARCHAR(10)
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_AppUser WHERE Account = @MobilePhone)
    BEGIN
        SELECT N'该手机号未注册！'
        RETURN -1
    END
    IF EXISTS (SELECT 1 FROM Home_VerifyCode WHERE MobilePhone = @MobilePhone)
        UPDATE Home_VerifyCode SET VerificationCode = @VerificationCode, CreateDate = GETDATE() WHERE MobilePhone = @MobilePhone
    ELSE
        INSERT INTO Home_VerifyCode(MobilePhone,VerificationCode,CreateDate) VALUES (@MobilePhone,@VerificationCode,GETDATE())
    RETURN 1
END
GO

-- A code is good for 10 minutes (10 / 1440 of a day).
CREATE PROCEDURE Home_Lock_ResetPassword
    @MobilePhone VARCHAR(20),
    @VerificationCode VARCHAR(20),
    @Password VARCHAR(100)
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_VerifyCode WHERE MobilePhone = @MobilePhone AND VerificationCode = @VerificationCode AND CreateDate > GETDATE() - 10 / 1440.0)
    BEGIN
        SELECT N'验证码错误或已过期！'
        RETURN -1
    END
    UPDATE Home_AppUser SET Password = @Password WHERE Account = @MobilePhone
    DELETE FROM Home_VerifyCode WHERE MobilePhone = @MobilePhone
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeQueryUserInfo
    @MobilePhone VARCHAR(100)
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_FamilyMember WHERE MobilePhone = @MobilePhone)
    BEGIN
        SELECT N'该用户不存在！'
        RETURN -1
    END
    SELECT m.MemberID, m.FamilyID, m.MemberType, m.MemberName, m.IDType, m.IDNumber, m.Gender, m.MobilePhone, m.Relation,
           m.IsOpenApp, m.IsLockLocalUser, m.IsCanOpenDoorLock, f.FamilyAddress, f.FamilyPhone
    FROM Home_FamilyMember m
        LEFT JOIN Home_Family f ON f.FamilyID = m.FamilyID
    WHERE m.MobilePhone = @MobilePhone
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeModifyUserInfo
    @MobilePhone VARCHAR(100),
    @MemberName VARCHAR(100),
    @IDType VARCHAR(100),
    @IDNumber VARCHAR(100),
    @Gender TINYINT,
    @Relation VARCHAR(100)
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_FamilyMember WHERE MobilePhone = @MobilePhone)
    BEGIN
        SELECT N'该用户不存在！'
        RETURN -1
    END
    UPDATE Home_FamilyMember
    SET MemberName = @MemberName, IDType = @IDType, IDNumber = @IDNumber, Gender = @Gender, Relation = @Relation
    WHERE MobilePhone = @MobilePhone
    SELECT * FROM Home_FamilyMember WHERE MobilePhone = @MobilePhone
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeAddCertInfo
    @MobilePhone VARCHAR(100),
    @AppCertificate VARCHAR(MAX),
    @AppPublicKey VARCHAR(1000)
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_AppUser WHERE Account = @MobilePhone)
    BEGIN
        SELECT N'该手机号未注册！'
        RETURN -1
    END
    UPDATE Home_AppUser SET AppCertificate = @AppCertificate, AppPublicKey = @AppPublicKey WHERE Account = @MobilePhone
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeDeleteFamily
    @MainMemberMobilePhone VARCHAR(100),
    @MobilePhone VARCHAR(100)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @MemberID BIGINT
    SELECT @MemberID = m.MemberID
    FROM Home_FamilyMember m
        JOIN Home_FamilyMember h ON h.FamilyID = m.FamilyID AND h.MemberID <> m.MemberID
    WHERE h.MobilePhone = @MainMemberMobilePhone AND h.MemberType = 1 AND m.MobilePhone = @MobilePhone
    IF @MemberID IS NULL
    BEGIN
        SELECT N'该成员不是您的家庭成员！'
        RETURN -1
    END
    DELETE FROM Home_FamilyMember_Re_Lock WHERE MemberID = @MemberID
    DELETE FROM Home_MemberPush WHERE MemberID = @MemberID
    UPDATE Home_AppUser SET MemberID = 0 WHERE MemberID = @MemberID
    UPDATE Home_LockLocalUser SET MemberID = 0 WHERE MemberID = @MemberID
    DELETE FROM Home_FamilyMember WHERE MemberID = @MemberID
    RETURN 1
END
GO

-- OperationType 1 adds a member to the master's family, as FamilyMemberDao.Add does; 2 deletes one.
CREATE PROCEDURE Home_Lock_HomeAddFamily
    @MainMemberMobilePhone VARCHAR(100),
    @MobilePhone VARCHAR(100),
    @MemberName VARCHAR(100),
    @IDType VARCHAR(100),
    @IDNumber VARCHAR(100),
    @Gender TINYINT,
    @Relation VARCHAR(100),
    @IsCanOpenDoorLock TINYINT,
    @OperationType TINYINT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @FamilyID BIGINT
    DECLARE @MasterID BIGINT
    SELECT @FamilyID = FamilyID, @MasterID = MemberID FROM Home_FamilyMember WHERE MobilePhone = @MainMemberMobilePhone AND MemberType = 1
    IF @MasterID IS NULL
    BEGIN
        SELECT N'户主不存在！'
        RETURN -1
    END
    IF @OperationType = 2
    BEGIN
        DECLARE @Result INT
        EXEC @Result = Home_Lock_HomeDeleteFamily @MainMemberMobilePhone, @MobilePhone
        RETURN @Result
    END
    IF @OperationType <> 1
    BEGIN
        SELECT N'操作类型错误！'
        RETURN -1
    END
    IF EXISTS (SELECT 1 FROM Home_FamilyMember WHERE MobilePhone = @MobilePhone)
    BEGIN
        SELECT N'该手机号码已被注册！'
        RETURN -1
    END
    DECLARE @IsOpenApp TINYINT = 0
    IF EXISTS (SELECT 1 FROM Home_AppUser WHERE Account = @MobilePhone)
        SET @IsOpenApp = 1
    INSERT INTO Home_FamilyMember(FamilyID,MemberType,MemberName,IDType,IDNumber,Gender,MobilePhone,IsOpenApp,IsLockLocalUser,Relation,IsCanOpenDoorLock)
    VALUES (@FamilyID,0,@MemberName,@IDType,@IDNumber,@Gender,@MobilePhone,@IsOpenApp,0,@Relation,@IsCanOpenDoorLock)
    DECLARE @MemberID BIGINT
    SET @MemberID = @@IDENTITY
    IF @IsOpenApp = 1
        UPDATE Home_AppUser SET MemberID = @MemberID WHERE Account = @MobilePhone
    IF @IsCanOpenDoorLock = 1
        INSERT INTO Home_FamilyMember_Re_Lock(MemberID,LockID)
        SELECT @MemberID, LockID FROM Home_FamilyMember_Re_Lock WHERE MemberID = @MasterID
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeQueryFamily
    @MainMemberMobilePhone VARCHAR(100),
    @TFCardID BIGINT,
    @IsBindMember TINYINT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @FamilyID BIGINT
    SELECT @FamilyID = FamilyID FROM Home_FamilyMember WHERE MobilePhone = @MainMemberMobilePhone AND MemberType = 1
    IF @FamilyID IS NULL
    BEGIN
        SELECT N'户主不存在！'
        RETURN -1
    END
    SELECT t.*
    FROM
    (
        SELECT m.MemberID, m.MemberName, m.MobilePhone, m.MemberType, m.IDType, m.IDNumber, m.Gender, m.Relation,
               m.IsOpenApp, m.IsLockLocalUser, m.IsCanOpenDoorLock,
               CASE WHEN EXISTS (SELECT 1 FROM Home_FamilyMember_Re_Lock r JOIN Home_Lock l ON l.LockID = r.LockID
                                 WHERE r.MemberID = m.MemberID AND l.TFCardID = @TFCardID) THEN 1 ELSE 0 END AS IsBind
        FROM Home_FamilyMember m
        WHERE m.FamilyID = @FamilyID
    ) t
    WHERE @IsBindMember <> 1 OR t.IsBind = 1
    ORDER BY t.MemberType DESC, t.MemberID
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeQueryLockInfo
    @MobilePhone VARCHAR(100)
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_FamilyMember WHERE MobilePhone = @MobilePhone)
    BEGIN
        SELECT N'该用户不存在！'
        RETURN -1
    END
    SELECT l.LockID, l.TFCardID, l.LockName, l.LockNumber, l.DoorLockStatus, l.DoorLockValidStatus, l.ControlStatus,
           l.DoorLockStatus1, l.DoorLockValidStatus1, l.DoorLockStatus2, l.DoorLockValidStatus2, t.LockType,
           c.ZigbeeNetID, c.ZigbeeID, ct.TFCardID AS ControllerTFCardID, ct.IPAddress, ct.Port
    FROM Home_FamilyMember m
        JOIN Home_FamilyMember_Re_Lock r ON r.MemberID = m.MemberID
        JOIN Home_Lock l ON l.LockID = r.LockID
        JOIN Home_TFCard c ON c.TFCardID = l.TFCardID
        JOIN Home_Controller ct ON ct.ControllerID = l.ControllerID
        LEFT JOIN Home_LockType t ON t.LockTypeID = l.LockTypeID
    WHERE m.MobilePhone = @MobilePhone
    ORDER BY l.LockID
    RETURN 1
END
GO

-- The check of the procedures that the app calls for one lock: the member exists and is linked to it.
CREATE PROCEDURE Home_Lock_CheckMemberLock
    @MobilePhone VARCHAR(100),
    @TFCardID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_FamilyMember WHERE MobilePhone = @MobilePhone)
    BEGIN
        SELECT N'该用户不存在！'
        RETURN -1
    END
    IF NOT EXISTS (SELECT 1 FROM Home_FamilyMember m
                       JOIN Home_FamilyMember_Re_Lock r ON r.MemberID = m.MemberID
                       JOIN Home_Lock l ON l.LockID = r.LockID
                   WHERE m.MobilePhone = @MobilePhone AND l.TFCardID = @TFCardID)
    BEGIN
        SELECT N'您没有该门锁的权限！'
        RETURN -1
    END
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeModifyLockInfo
    @MobilePhone VARCHAR(100),
    @TFCardID BIGINT,
    @LockName VARCHAR(500)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Allowed INT
    EXEC @Allowed = Home_Lock_CheckMemberLock @MobilePhone, @TFCardID
    IF @Allowed < 0
        RETURN -1
    UPDATE Home_Lock SET LockName = @LockName WHERE TFCardID = @TFCardID
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeQueryLockCurStatus
    @MobilePhone VARCHAR(100),
    @TFCardID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Allowed INT
    EXEC @Allowed = Home_Lock_CheckMemberLock @MobilePhone, @TFCardID
    IF @Allowed < 0
        RETURN -1
    SELECT TFCardID, LockName, DoorLockStatus, DoorLockValidStatus, DoorLockStatus1, DoorLockValidStatus1,
           DoorLockStatus2, DoorLockValidStatus2, ControlStatus, AnalogValid1, AnalogValue1, AnalogValid2, AnalogValue2,
           AnalogValid3, AnalogValue3, AnalogValid4, AnalogValue4, LastOpenTime
    FROM Home_Lock
    WHERE TFCardID = @TFCardID
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_AddLockErrorReport
    @MobilePhone VARCHAR(20),
    @LockErrorContent NVARCHAR(4000)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @MemberID BIGINT
    SELECT @MemberID = MemberID FROM Home_FamilyMember WHERE MobilePhone = @MobilePhone
    IF @MemberID IS NULL
    BEGIN
        SELECT N'该用户不存在！'
        RETURN -1
    END
    INSERT INTO Home_LockErrorReport(MemberID,TFCardID,LockErrorContent,BStatus,OpDate,OpUserID)
    VALUES (@MemberID,0,@LockErrorContent,0,GETDATE(),0)
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_UpdateLockStatus
    @TFCardID BIGINT,
    @DoorLockStatus VARCHAR(10),
    @DoorLockValidStatus VARCHAR(10),
    @StatusType TINYINT,
    @UserID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @LockID BIGINT
    SELECT @LockID = LockID FROM Home_Lock WHERE TFCardID = @TFCardID
    IF @LockID IS NULL
    BEGIN
        SELECT N'门锁不存在！'
        RETURN -1
    END
    UPDATE Home_Lock SET DoorLockStatus = @DoorLockStatus, DoorLockValidStatus = @DoorLockValidStatus WHERE LockID = @LockID
    INSERT INTO Home_LockStatusHistory(LockID,TFCardID,StatusType,DoorLockStatus,DoorLockValidStatus,CreateDate,CreateUserID)
    VALUES (@LockID,@TFCardID,@StatusType,@DoorLockStatus,@DoorLockValidStatus,GETDATE(),@UserID)
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_UpdateLockStatusAll
    @TFCardID BIGINT,
    @DoorLockStatus VARCHAR(10),
    @DoorLockValidStatus VARCHAR(10),
    @DoorLockStatus1 VARCHAR(10),
    @DoorLockValidStatus1 VARCHAR(10),
    @DoorLockStatus2 VARCHAR(10),
    @DoorLockValidStatus2 VARCHAR(10),
    @AnalogValid1 TINYINT,
    @AnalogValue1 DECIMAL(18,2),
    @AnalogValid2 TINYINT,
    @AnalogValue2 DECIMAL(18,2),
    @AnalogValid3 TINYINT,
    @AnalogValue3 DECIMAL(18,2),
    @AnalogValid4 TINYINT,
    @AnalogValue4 DECIMAL(18,2),
    @UserID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @LockID BIGINT
    SELECT @LockID = LockID FROM Home_Lock WHERE TFCardID = @TFCardID
    IF @LockID IS NULL
    BEGIN
        SELECT N'门锁不存在！'
        RETURN -1
    END
    UPDATE Home_Lock
    SET DoorLockStatus = @DoorLockStatus, DoorLockValidStatus = @DoorLockValidStatus,
        DoorLockStatus1 = @DoorLockStatus1, DoorLockValidStatus1 = @DoorLockValidStatus1,
        DoorLockStatus2 = @DoorLockStatus2, DoorLockValidStatus2 = @DoorLockValidStatus2,
        AnalogValid1 = @AnalogValid1, AnalogValue1 = @AnalogValue1, AnalogValid2 = @AnalogValid2, AnalogValue2 = @AnalogValue2,
        AnalogValid3 = @AnalogValid3, AnalogValue3 = @AnalogValue3, AnalogValid4 = @AnalogValid4, AnalogValue4 = @AnalogValue4
    WHERE LockID = @LockID
    INSERT INTO Home_LockStatusHistory(LockID,TFCardID,StatusType,DoorLockStatus,DoorLockValidStatus,CreateDate,CreateUserID)
    VALUES (@LockID,@TFCardID,0,@DoorLockStatus,@DoorLockValidStatus,GETDATE(),@UserID)
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeQueryLockStatusInfo
    @MobilePhone VARCHAR(100),
    @TFCardID BIGINT,
    @StatusType TINYINT,
    @PageIndex INT,
    @PageSize INT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Allowed INT
    EXEC @Allowed = Home_Lock_CheckMemberLock @MobilePhone, @TFCardID
    IF @Allowed < 0
        RETURN -1
    SELECT t.*
    FROM
    (
        SELECT ID, TFCardID, StatusType, DoorLockStatus, DoorLockValidStatus, CreateDate,
               ROW_NUMBER() OVER (ORDER BY CreateDate DESC, ID DESC) AS RowNo
        FROM Home_LockStatusHistory
        WHERE TFCardID = @TFCardID AND StatusType = @StatusType
    ) t
    WHERE t.RowNo BETWEEN (@PageIndex - 1) * @PageSize + 1 AND @PageIndex * @PageSize
    ORDER BY t.RowNo
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeQueryLockAlarmHistory
    @MobilePhone VARCHAR(100),
    @TFCardID BIGINT,
    @PageIndex INT,
    @PageSize INT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Allowed INT
    EXEC @Allowed = Home_Lock_CheckMemberLock @MobilePhone, @TFCardID
    IF @Allowed < 0
        RETURN -1
    SELECT t.*
    FROM
    (
        SELECT h.ID, h.TFCardID, h.InfoType, i.InfoTypeName, h.InfoLevel, h.InfoStatus,
               CASE WHEN h.InfoStatus = 1 THEN i.InfoStatus1Name ELSE i.InfoStatus0Name END AS InfoStatusName,
               h.IsAlarm, h.IsGPRS, h.CreateDate,
               ROW_NUMBER() OVER (ORDER BY h.CreateDate DESC, h.ID DESC) AS RowNo
        FROM Home_AlarmHistory h
            LEFT JOIN Home_AlarmInfo i ON i.InfoType = h.InfoType
        WHERE h.TFCardID = @TFCardID
    ) t
    WHERE t.RowNo BETWEEN (@PageIndex - 1) * @PageSize + 1 AND @PageIndex * @PageSize
    ORDER BY t.RowNo
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_InsertLockStatusPush
    @TFCardID BIGINT,
    @PushContent VARCHAR(1000),
    @PushType INT,
    @PushInfoNo INT,
    @UserID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @LockID BIGINT
    SELECT @LockID = LockID FROM Home_Lock WHERE TFCardID = @TFCardID
    IF @LockID IS NULL
    BEGIN
        SELECT N'门锁不存在！'
        RETURN -1
    END
    INSERT INTO Home_LockStatusPush(TFCardID,MemberID,PushType,PushInfoNo,PushContent,CreateDate,CreateUserID)
    SELECT @TFCardID, r.MemberID, @PushType, @PushInfoNo, @PushContent, GETDATE(), @UserID
    FROM Home_FamilyMember_Re_Lock r
    WHERE r.LockID = @LockID
      AND NOT EXISTS (SELECT 1 FROM Home_MemberPush p
                      WHERE p.MemberID = r.MemberID AND p.TFCardID = @TFCardID AND p.PushType = @PushType
                        AND p.PushInfoNo = @PushInfoNo AND p.IsPush = 0)
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeQueryIsPushList
    @MobilePhone VARCHAR(100),
    @TFCardID BIGINT,
    @PushType TINYINT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @MemberID BIGINT
    SELECT @MemberID = MemberID FROM Home_FamilyMember WHERE MobilePhone = @MobilePhone
    SELECT a.InfoType AS PushInfoNo, a.InfoTypeName,
           ISNULL((SELECT p.IsPush FROM Home_MemberPush p
                   WHERE p.MemberID = @MemberID AND p.TFCardID = @TFCardID AND p.PushType = @PushType
                     AND p.PushInfoNo = a.InfoType), 1) AS IsPush
    FROM Home_AlarmInfo a
    ORDER BY a.InfoType
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeSetIsPush
    @MobilePhone VARCHAR(100),
    @TFCardID BIGINT,
    @PushType INT,
    @PushInfoNo INT,
    @IsPush TINYINT,
    @UserID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @MemberID BIGINT
    SELECT @MemberID = MemberID FROM Home_FamilyMember WHERE MobilePhone = @MobilePhone
    IF @MemberID IS NULL
    BEGIN
        SELECT N'该用户不存在！'
        RETURN -1
    END
    IF EXISTS (SELECT 1 FROM Home_MemberPush
               WHERE MemberID = @MemberID AND TFCardID = @TFCardID AND PushType = @PushType AND PushInfoNo = @PushInfoNo)
        UPDATE Home_MemberPush SET IsPush = @IsPush, UpdateDate = GETDATE(), UpdateUserID = @UserID
        WHERE MemberID = @MemberID AND TFCardID = @TFCardID AND PushType = @PushType AND PushInfoNo = @PushInfoNo
    ELSE
        INSERT INTO Home_MemberPush(MemberID,TFCardID,PushType,PushInfoNo,IsPush,UpdateDate,UpdateUserID)
        VALUES (@MemberID,@TFCardID,@PushType,@PushInfoNo,@IsPush,GETDATE(),@UserID)
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_AddLocalUser
    @TFCardID BIGINT,
    @LockLocalUserID BIGINT,
    @LockOpenType VARCHAR(10),
    @LocalUserStatus TINYINT,
    @LocalUserRight TINYINT,
    @ValidityDate VARCHAR(20),
    @CardNoLength INT,
    @CardNo VARCHAR(100),
    @UserID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_Lock WHERE TFCardID = @TFCardID)
    BEGIN
        SELECT N'门锁不存在！'
        RETURN -1
    END
    IF EXISTS (SELECT 1 FROM Home_LockLocalUser
               WHERE TFCardID = @TFCardID AND LockLocalUserID = @LockLocalUserID AND LockOpenType = @LockOpenType)
        UPDATE Home_LockLocalUser
        SET LocalUserStatus = @LocalUserStatus, LocalUserRight = @LocalUserRight, ValidityDate = @ValidityDate,
            CardNoLength = @CardNoLength, CardNo = @CardNo
        WHERE TFCardID = @TFCardID AND LockLocalUserID = @LockLocalUserID AND LockOpenType = @LockOpenType
    ELSE
        INSERT INTO Home_LockLocalUser(TFCardID,LockLocalUserID,LockOpenType,LocalUserStatus,LocalUserRight,ValidityDate,CardNoLength,CardNo,MemberID,CreateDate,CreateUserID)
        VALUES (@TFCardID,@LockLocalUserID,@LockOpenType,@LocalUserStatus,@LocalUserRight,@ValidityDate,@CardNoLength,@CardNo,0,GETDATE(),@UserID)
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_DeleteLocalUser
    @TFCardID BIGINT,
    @LockLocalUserID BIGINT,
    @LockOpenType VARCHAR(10),
    @UserID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_LockLocalUser
                   WHERE TFCardID = @TFCardID AND LockLocalUserID = @LockLocalUserID AND LockOpenType = @LockOpenType)
    BEGIN
        SELECT N'本地用户不存在！'
        RETURN -1
    END
    DELETE FROM Home_LockLocalUser WHERE TFCardID = @TFCardID AND LockLocalUserID = @LockLocalUserID AND LockOpenType = @LockOpenType
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeBindLockLocalUser
    @MainMemberMobilePhone VARCHAR(100),
    @MobilePhone VARCHAR(100),
    @TFCardID BIGINT,
    @LockLocalUserID BIGINT,
    @OperationType TINYINT,
    @UserID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @MemberID BIGINT
    SELECT @MemberID = m.MemberID
    FROM Home_FamilyMember m
        JOIN Home_FamilyMember h ON h.FamilyID = m.FamilyID
    WHERE h.MobilePhone = @MainMemberMobilePhone AND h.MemberType = 1 AND m.MobilePhone = @MobilePhone
    IF @MemberID IS NULL
    BEGIN
        SELECT N'该成员不是您的家庭成员！'
        RETURN -1
    END
    IF NOT EXISTS (SELECT 1 FROM Home_LockLocalUser WHERE TFCardID = @TFCardID AND LockLocalUserID = @LockLocalUserID)
    BEGIN
        SELECT N'本地用户不存在！'
        RETURN -1
    END
    IF @OperationType = 1
    BEGIN
        UPDATE Home_LockLocalUser SET MemberID = @MemberID WHERE TFCardID = @TFCardID AND LockLocalUserID = @LockLocalUserID
        UPDATE Home_FamilyMember SET IsLockLocalUser = 1 WHERE MemberID = @MemberID
    END
    IF @OperationType = 2
        UPDATE Home_LockLocalUser SET MemberID = 0 WHERE TFCardID = @TFCardID AND LockLocalUserID = @LockLocalUserID
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeQueryLockLocalUser
    @MainMemberMobilePhone VARCHAR(100),
    @TFCardID BIGINT,
    @IsBindMember TINYINT
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_FamilyMember WHERE MobilePhone = @MainMemberMobilePhone AND MemberType = 1)
    BEGIN
        SELECT N'户主不存在！'
        RETURN -1
    END
    SELECT u.TFCardID, u.LockLocalUserID, u.LockOpenType,
           (SELECT p.ParamValueName FROM System_ParamValue p WHERE p.ParamTypeID = '6502' AND p.ParamValue = u.LockOpenType) AS LockOpenTypeName,
           u.LocalUserStatus, u.LocalUserRight, u.ValidityDate, u.CardNoLength, u.CardNo, u.MemberID, m.MemberName
    FROM Home_LockLocalUser u
        LEFT JOIN Home_FamilyMember m ON m.MemberID = u.MemberID
    WHERE u.TFCardID = @TFCardID AND (@IsBindMember <> 1 OR u.MemberID <> 0)
    ORDER BY u.LockLocalUserID, u.LockOpenType
    RETURN 1
END
GO

-- MemberID 0 takes the member bound to the lock's local user.
CREATE PROCEDURE Home_Lock_AddLockOpenUser
    @TFCardID BIGINT,
    @MemberID BIGINT,
    @LockLocalUserID BIGINT,
    @LockOpenType VARCHAR(10),
    @OpenTime VARCHAR(20),
    @DoorLockValidStatus VARCHAR(10),
    @DoorLockStatusBefore VARCHAR(10),
    @DoorLockStatusChange VARCHAR(10),
    @DoorLockStatusAfter VARCHAR(10),
    @IsGPRS TINYINT,
    @UserID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_Lock WHERE TFCardID = @TFCardID)
    BEGIN
        SELECT N'门锁不存在！'
        RETURN -1
    END
    IF @MemberID = 0
        SELECT @MemberID = MemberID FROM Home_LockLocalUser
        WHERE TFCardID = @TFCardID AND LockLocalUserID = @LockLocalUserID AND LockOpenType = @LockOpenType
    INSERT INTO Home_LockOpenHistory(TFCardID,MemberID,LockLocalUserID,LockOpenType,OpenTime,DoorLockValidStatus,
        DoorLockStatusBefore,DoorLockStatusChange,DoorLockStatusAfter,IsGPRS,CreateDate,CreateUserID)
    VALUES (@TFCardID,@MemberID,@LockLocalUserID,@LockOpenType,@OpenTime,@DoorLockValidStatus,
        @DoorLockStatusBefore,@DoorLockStatusChange,@DoorLockStatusAfter,@IsGPRS,GETDATE(),@UserID)
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeQueryLockOpenHistory
    @MobilePhone VARCHAR(100),
    @TFCardID BIGINT,
    @PageIndex INT,
    @PageSize INT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Allowed INT
    EXEC @Allowed = Home_Lock_CheckMemberLock @MobilePhone, @TFCardID
    IF @Allowed < 0
        RETURN -1
    SELECT t.*
    FROM
    (
        SELECT o.ID, o.TFCardID, o.MemberID, m.MemberName, o.LockLocalUserID, o.LockOpenType,
               (SELECT p.ParamValueName FROM System_ParamValue p WHERE p.ParamTypeID = '6502' AND p.ParamValue = o.LockOpenType) AS LockOpenTypeName,
               dbo.Get_HomeDoorLockActionContent(CAST(o.LockOpenType AS INT), o.DoorLockStatusBefore, o.DoorLockStatusChange, o.DoorLockStatusAfter) AS DoorLockActionContent,
               o.OpenTime, o.DoorLockValidStatus, o.IsGPRS,
               ROW_NUMBER() OVER (ORDER BY o.OpenTime DESC, o.ID DESC) AS RowNo
        FROM Home_LockOpenHistory o
            LEFT JOIN Home_FamilyMember m ON m.MemberID = o.MemberID
        WHERE o.TFCardID = @TFCardID
    ) t
    WHERE t.RowNo BETWEEN (@PageIndex - 1) * @PageSize + 1 AND @PageIndex * @PageSize
    ORDER BY t.RowNo
    RETURN 1
END
GO

-- A command within 5 seconds (5 / 86400 of a day) of the last opening is refused.
CREATE PROCEDURE Home_Lock_JudgeCommandIsInTime
    @TFCardID BIGINT,
    @UserID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM Home_Lock WHERE TFCardID = @TFCardID AND LastOpenTime > GETDATE() - 5 / 86400.0)
    BEGIN
        SELECT N'操作过于频繁，请稍后再试！'
        RETURN -1
    END
    RETURN 1
END
GO

-- A query within 5 seconds of the last one is refused; one let through is the new last query.
CREATE PROCEDURE Home_Lock_JudgeQueryIsInTime
    @TFCardID BIGINT,
    @UserID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM Home_Lock WHERE TFCardID = @TFCardID AND LastQueryTime > GETDATE() - 5 / 86400.0)
    BEGIN
        SELECT N'查询过于频繁，请稍后再试！'
        RETURN -1
    END
    UPDATE Home_Lock SET LastQueryTime = GETDATE() WHERE TFCardID = @TFCardID
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeAddAnalogHistory
    @TFCardID BIGINT,
    @AnalogNo INT,
    @ValueStatus TINYINT,
    @AnalogValue DECIMAL(18,2),
    @UserID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_Lock WHERE TFCardID = @TFCardID)
    BEGIN
        SELECT N'门锁不存在！'
        RETURN -1
    END
    INSERT INTO Home_AnalogHistory(TFCardID,AnalogNo,ValueStatus,AnalogValue,CreateDate,CreateUserID)
    VALUES (@TFCardID,@AnalogNo,@ValueStatus,@AnalogValue,GETDATE(),@UserID)
    RETURN 1
END
GO

CREATE PROCEDURE Home_Lock_HomeQueryLockInfoForBind
    @TFCardID BIGINT
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Home_Lock WHERE TFCardID = @TFCardID)
    BEGIN
        SELECT N'门锁不存在！'
        RETURN -1
    END
    SELECT c.TFCardID, c.TFCardNumber, c.TFCardPublicKey, c.ZigbeeNetID, c.ZigbeeID, l.IsBind, l.BindNo,
           ct.TFCardID AS ControllerTFCardID
    FROM Home_Lock l
        JOIN Home_TFCard c ON c.TFCardID = l.TFCardID
        LEFT JOIN Home_Controller ct ON ct.ControllerID = l.ControllerID
    WHERE l.TFCardID = @TFCardID
    RETURN 1
END
GO
