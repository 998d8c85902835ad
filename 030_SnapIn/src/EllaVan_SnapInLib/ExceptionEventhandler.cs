/*
 * Handler signature for exception events: the sender plus an ExceptionEventArgs holding the
 * exception.
 */
using System;
namespace EllaVan.SnapInLib
{
    public delegate void ExceptionEventhandler(Object sender, ExceptionEventArgs e);
}
