/*
 * Each style is a single bit, so styles combine with bitwise OR; NONE means plain.
 */
using System;

namespace Tallenor.Framework.Entities
{
    [Flags]
    public enum FontFlag
    {
        NONE = 0x00,
        BOLD = 0x01,
        ITALIC = 0x02,
        UNDERLINE = 0x04,
    }
}
