/// <summary>The trace messages of the console synchronization of the VMware change reporter.</summary>
internal static class Strings
{
    public static readonly string res_619_0 = "Creating the managed object of the VMware server ";
    public static readonly string res_619_1 = "More than one scheduled task was found for ";
    public static readonly string res_619_2 = "The account of the console's report delivery task was set.";
    public static readonly string res_619_3 = "The managed object was added to the console configuration.";
    public static readonly string res_619_4 = "The settings of the VMware Change Reporter were copied into the console configuration.";
    public static readonly string res_619_38 = "The managed object {0} was removed from the console configuration.";
    public static readonly string res_619_39 = "The VMware Change Reporter was removed from the console configuration.";
    public static readonly string res_619_41 = "The VMware provider was added to the managed object.";
}
