-- The ELM reporting database: the archived event-log records imported by DatabaseImporter.
IF OBJECT_ID(N'[dbo].[Events]', N'U') IS NULL
CREATE TABLE [dbo].[Events] (
    [Id] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Computer] NVARCHAR(256) NOT NULL,
    [EventLog] NVARCHAR(256) NOT NULL,
    [RecordNumber] BIGINT NOT NULL,
    [TimeGenerated] DATETIME NOT NULL,
    [EventID] INT NOT NULL,
    [EventType] INT NOT NULL,
    [Category] INT NOT NULL,
    [Source] NVARCHAR(256) NULL,
    [UserName] NVARCHAR(256) NULL,
    [Description] NVARCHAR(MAX) NULL
);
IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name = N'IX_Events_TimeGenerated')
CREATE INDEX [IX_Events_TimeGenerated] ON [dbo].[Events] ([TimeGenerated]);
