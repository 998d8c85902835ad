using System;

/// <summary>
/// The directory service calls of ntdsapi.dll that <see cref="NameTranslatorBase"/> makes: those of
/// <see cref="NtdsNameTranslator"/>, with DsCrackNames returning the result items.
/// </summary>
public abstract class DsNativeMethods : NtdsNameTranslator
{
    protected static DS_NAME_RESULT_ITEM[] DsCrackNames(IntPtr hDS, DsNameFlags flags, DsNameFormat formatOffered, DsNameFormat formatDesired, string[] names)
    {
        return CrackNames(hDS, flags, formatOffered, formatDesired, names);
    }
}
