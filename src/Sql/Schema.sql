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
