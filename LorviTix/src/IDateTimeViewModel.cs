/*
 * Read-only contract exposing one DateTime value, nothing else.
 */
using System;

namespace LorviTix
{
    public interface IDateTimeViewModel
    {
        DateTime DateTime { get; }
    }
}
