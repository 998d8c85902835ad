using System.Collections.Generic;

/// <summary>The string table of the obfuscated configuration-reporting code: ConfRepQuery's statements, read through gy(id).</summary>
internal static class ae
{
    private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
    {
        { 1775304882, "SELECT SessionID FROM ConfRepSessions WHERE SessionDate = @SessionDate AND Domain = @Domain" },
        { 1775304967, "SELECT COUNT(*) FROM ConfRepSessions WHERE SessionID = 0" },
        { 1775312689, "IF OBJECT_ID('ConfRepSessions') IS NULL CREATE TABLE ConfRepSessions (SessionID INT IDENTITY(1,1) PRIMARY KEY, SessionDate DATETIME NOT NULL, Domain NVARCHAR(256) NOT NULL); " +
                      "IF OBJECT_ID('ConfRepObjects') IS NULL CREATE TABLE ConfRepObjects (ObjectID INT IDENTITY(1,1) PRIMARY KEY, ObjectGUID NVARCHAR(64) NOT NULL UNIQUE, ObjectType NVARCHAR(256) NOT NULL); " +
                      "IF OBJECT_ID('ConfRepPropertyValues') IS NULL CREATE TABLE ConfRepPropertyValues (SessionID INT NOT NULL, ObjectGUID NVARCHAR(64) NOT NULL, ObjectType NVARCHAR(256) NOT NULL, PropertyName NVARCHAR(256) NOT NULL, OriginalPropertyName NVARCHAR(256) NULL, Value NVARCHAR(MAX) NULL, BeforeValue NVARCHAR(MAX) NULL)" },
        { 1775312308, "IF OBJECT_ID('ConfRepPropertyValues') IS NOT NULL DROP TABLE ConfRepPropertyValues; IF OBJECT_ID('ConfRepObjects') IS NOT NULL DROP TABLE ConfRepObjects; IF OBJECT_ID('ConfRepSessions') IS NOT NULL DROP TABLE ConfRepSessions" },
        { 1775311690, "SELECT SessionID, SessionDate FROM ConfRepSessions WHERE Domain = @Domain ORDER BY SessionDate" },
        { 1775311616, "INSERT INTO ConfRepSessions (SessionDate, Domain) VALUES (@SessionDate, @Domain); SELECT CAST(SCOPE_IDENTITY() AS INT)" },
        { 1775311804, "DELETE FROM ConfRepPropertyValues WHERE SessionID = @SessionID; DELETE FROM ConfRepSessions WHERE SessionID = @SessionID" },
        { 1775310854, "SELECT ObjectID, ObjectType FROM ConfRepObjects WHERE ObjectGUID = @ObjectGUID" },
        { 1775311210, "SELECT PropertyName, Value, BeforeValue FROM ConfRepPropertyValues WHERE SessionID = @SessionID AND ObjectGUID = @ObjectGUID" },
        { 1775306273, "SELECT ObjectType FROM ConfRepObjects WHERE ObjectID = @ObjectID" },
        { 1775306414, "SELECT ObjectGUID FROM ConfRepObjects WHERE ObjectID = @ObjectID" },
        { 1775306496, "SELECT TOP 1 PropertyName FROM ConfRepPropertyValues WHERE OriginalPropertyName = @OriginalPropertyName" },
        { 1775306638, "DELETE FROM ConfRepPropertyValues WHERE SessionID = @SessionID AND ObjectGUID = @ObjectGUID AND PropertyName = @PropertyName" },
        { 1775305883, "UPDATE ConfRepPropertyValues SET Value = @Value, BeforeValue = @BeforeValue WHERE SessionID = @SessionID AND ObjectGUID = @ObjectGUID AND PropertyName = @PropertyName; " +
                      "IF @@ROWCOUNT = 0 INSERT INTO ConfRepPropertyValues (SessionID, ObjectGUID, ObjectType, PropertyName, Value, BeforeValue) VALUES (@SessionID, @ObjectGUID, @ObjectType, @PropertyName, @Value, @BeforeValue)" },
        { 1775305582, "DELETE FROM ConfRepPropertyValues WHERE ObjectGUID = @ObjectGUID; DELETE FROM ConfRepObjects WHERE ObjectGUID = @ObjectGUID" },
        { 1775305664, "UPDATE ConfRepObjects SET ObjectType = @ObjectType WHERE ObjectGUID = @ObjectGUID; IF @@ROWCOUNT = 0 INSERT INTO ConfRepObjects (ObjectGUID, ObjectType) VALUES (@ObjectGUID, @ObjectType)" },
    };

    public static string gy(int id)
    {
        return strings[id];
    }
}
