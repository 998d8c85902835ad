namespace FSCRLib
{
    public enum DetailsType { File, Directory }

    public enum DetailsFileSystem { NTFS5 }

    public enum EmailReportDisposition { CSVAttachment }

    public enum ReportCompareType { Changes, FailtureChanges, AccessFailed, Access, Failed }

    public enum ServerType { Windows }
}
