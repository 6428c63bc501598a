/*
 * Sends OneSignal tags carrying the event ID and, when present, the registration type and
 * confirmation number, and later deletes those same three tags. Both methods catch every exception
 * and pass it to App.ReportError, so callers never see a failure.
 */
using System;
using System.Collections.Generic;
using Com.OneSignal;
using LorviTix.Api;

namespace LorviTix.Data
{
    public class NotificationSegmentation : INotificationSegmentation
    {
        public void SetSegmentation(int eventId, string regType, string confId)
        {
            try
            {
                // add tags to OneSignal to help send targeted push notifications in the future
                Dictionary<string, string> tags = new Dictionary<string, string>
                {
                    { "EventID", eventId.ToString() }
                };
                // Blank or whitespace values are not sent; for example, SetSegmentation(42, "VIP",
                // " ") sends only EventID "42" and RegistrationType "VIP".
                if (!string.IsNullOrWhiteSpace(regType))
                {
                    tags.Add("RegistrationType", regType);
                }
                if (!string.IsNullOrWhiteSpace(confId))
                {
                    tags.Add("ConfirmationNumber", confId);
                }
                OneSignal.Current.SendTags(tags);
            }
            catch (Exception ex)
            {
                // The context string carries the confirmation number as well as the event ID and
                // registration type.
                App.ReportError(ex, false, "NotificationSegmentation.SetSegmentation()", $"Event ID: {eventId.ToString()}, Reg Type: {regType}, ConfId: {confId}");
            }
        }

        public void ClearSegmentation()
        {
            try
            {
                // Deletes all three keys that SetSegmentation can add, including any that a given
                // call skipped because its value was blank.
                OneSignal.Current.DeleteTags(new List<string> { "EventID", "RegistrationType", "ConfirmationNumber" });
            }
            catch(Exception ex)
            {
                App.ReportError(ex, false, "NotificationSegmentation.ClearSegmentation()", "");
            }
        }
    }
}
