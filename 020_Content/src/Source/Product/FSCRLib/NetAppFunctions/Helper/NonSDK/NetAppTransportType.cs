namespace FSCRLib.NetAppFunctions.Helper.NonSDK
{
    public enum NetAppTransportType { Http, Https }

    public enum AutosaveExtension { Time, Timestamp, Counter }
}
