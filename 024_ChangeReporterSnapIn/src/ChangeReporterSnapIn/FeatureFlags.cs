/// <summary>
/// Two mutable static switches: diagnostics off, validation on by default.
/// </summary>
struct FeatureFlags
{
    public static bool DiagnosticsEnabled = false;
    public static bool ValidationEnabled = true;
}
