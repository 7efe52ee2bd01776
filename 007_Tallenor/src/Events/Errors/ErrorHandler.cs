/*
 * ErrorHandler is internal, so only this assembly can use this delegate type.
 */
using System;

namespace Events.Errors
{
    internal delegate void ErrorHandler(Exception ex);
}
