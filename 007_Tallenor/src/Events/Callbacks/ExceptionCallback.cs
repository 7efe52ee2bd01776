/*
 * ExceptionCallback matches ErrorHandler's signature but is a distinct delegate type.
 */
using System;

namespace Events.Callbacks
{
    internal delegate void ExceptionCallback(Exception error);
}
