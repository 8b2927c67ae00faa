-- Stand-in for the maker's framework COSystemLib, which cannot be had: the framework's own tables
-- that the library reads, and System_Procedure, where the stand-in keeps the procedures' text.
CREATE TABLE System_Users(
    UserID BIGINT IDENTITY(1,1) PRIMARY KEY,
    UserName NVARCHAR(100) NOT NULL
)
INSERT INTO System_Users(UserName) VALUES (N'admin')

CREATE TABLE System_ParamValue(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    ParamTypeID VARCHAR(20) NOT NULL,
    ParamValueID VARCHAR(20) NOT NULL,
    ParamValue NVARCHAR(1000),
    ParamValueName NVARCHAR(200)
)

CREATE TABLE System_Area(
    AreaCode VARCHAR(20) PRIMARY KEY,
    AreaName NVARCHAR(100) NOT NULL
)

CREATE TABLE System_SendMobile(
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    MobilePhone VARCHAR(20) NOT NULL,
    Content NVARCHAR(1000) NOT NULL,
    CreateDate DATETIME NOT NULL
)

CREATE TABLE System_Procedure(
    Name VARCHAR(200) PRIMARY KEY,
    Body VARCHAR(MAX) NOT NULL
)
