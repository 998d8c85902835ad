-- The structure of a profile's reporting database: the changes and errors of the imported sessions.
IF OBJECT_ID('SCCRChanges') IS NULL
CREATE TABLE SCCRChanges (
    Id INT IDENTITY PRIMARY KEY,
    Profile NVARCHAR(256) NOT NULL,
    Server NVARCHAR(256) NOT NULL,
    SessionStart DATETIME NOT NULL,
    ChangeTime DATETIME NOT NULL,
    UserName NVARCHAR(256) NULL,
    Action NVARCHAR(16) NOT NULL,
    ObjectClass NVARCHAR(128) NOT NULL,
    ObjectName NVARCHAR(512) NOT NULL,
    Property NVARCHAR(256) NULL,
    OldValue NVARCHAR(MAX) NULL,
    NewValue NVARCHAR(MAX) NULL)
GO
IF OBJECT_ID('SCCRErrors') IS NULL
CREATE TABLE SCCRErrors (
    Id INT IDENTITY PRIMARY KEY,
    Profile NVARCHAR(256) NOT NULL,
    Server NVARCHAR(256) NOT NULL,
    SessionStart DATETIME NOT NULL,
    ErrorTime DATETIME NOT NULL,
    Message NVARCHAR(MAX) NOT NULL)
GO
