/*
 * Read-only shape of one schedule entry: its ScheduleType, a DateTime, an int Duration, and a
 * localized title and details.
 */
using System;
using LorviTix.ViewModel;

namespace LorviTix
{
    public interface IScheduleDetailModel
    {
        Api.ScheduleType ScheduleType { get; }
        DateTime DateTime { get; }

        int Duration { get; }
        LocalizedString Title { get; }
        LocalizedString Details { get; }
    }
}
