using System;
using Microsoft.SharePoint;
using System.Net.Sockets;

[Serializable]
sealed class FormattedException : Exception
{
    private FormattedException(String message)
        : base(message)
        { }

    public static FormattedException Create(string message)
    {
        // BoolLabels.FailedCheckRoot is the format string; message fills placeholder {0}.
        String Mesg = BoolLabels.FailedCheckRoot;
        return new FormattedException(String.Format(Mesg, message));
    }
}
