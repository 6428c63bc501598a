/*
 * Read-only contract exposing a DateTime and an int Duration.
 */
using System;

namespace LorviTix
{
    public interface IDateTimeSpanViewModel
    {
        DateTime DateTime { get; }
        int Duration { get; }
    }
}
