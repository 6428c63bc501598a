// Stand-in for the event server's data: the events of a JSON file, read at start and kept in
// memory; every write changes them and later reads see the change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace EventServer
{
    public class Store
    {
        /// <summary>Fields the server keeps for itself and never sends.</summary>
        static readonly string[] ServerOnly = { "Modified", "Password", "Username", "EmployeeId", "Image", "Details", "Images", "Categories" };

        readonly JsonObject _root;

        public Store(string dataFile)
        {
            _root = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
            // The file's data is older than anything changed while the server runs.
            var start = DateTime.UtcNow.AddMinutes(-1);
            foreach (var ev in Events)
                foreach (var list in ev.AsObject().Where(p => p.Value is JsonArray).ToList())
                    foreach (var record in list.Value.AsArray().OfType<JsonObject>())
                        record["Modified"] = start;
        }

        /// <summary>Every read and write holds this lock.</summary>
        public object Lock { get; } = new object();

        public JsonObject AppAccount => _root["AppAccount"].AsObject();

        public JsonArray Resources => _root["Resources"].AsArray();

        /// <summary>Records kept across events: likes, ratings and the item log.</summary>
        public JsonArray Shared(string name) => List(_root, name);

        public IEnumerable<JsonObject> Events => _root["Events"].AsArray().OfType<JsonObject>();

        public JsonObject Event(int eventId) => Events.FirstOrDefault(e => (int)e["EventID"] == eventId);

        public JsonObject EventByCode(string code) => Events.FirstOrDefault(e => string.Equals((string)e["EventCode"], code?.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>Accounts the server accepts: the app's own and each event's.</summary>
        public bool IsAccount(string username, string password)
        {
            return ((string)AppAccount["UserName"] == username && (string)AppAccount["Password"] == password) ||
                Events.Any(e => (string)e["UserName"] == username && (string)e["Password"] == password);
        }

        public static JsonArray List(JsonObject ev, string name)
        {
            if (!(ev[name] is JsonArray list))
                ev[name] = list = new JsonArray();
            return list;
        }

        public static IEnumerable<JsonObject> Records(JsonObject ev, string name) => List(ev, name).OfType<JsonObject>();

        /// <summary>A copy without the server's own fields.</summary>
        public static JsonObject Public(JsonObject record)
        {
            var copy = record.DeepClone().AsObject();
            foreach (var field in ServerOnly)
                copy.Remove(field);
            return copy;
        }

        public static JsonArray PublicList(IEnumerable<JsonObject> records) => new JsonArray(records.Select(r => (JsonNode)Public(r)).ToArray());

        public static void Touch(JsonObject record) => record["Modified"] = DateTime.UtcNow;

        /// <summary>
        /// Records changed after the time the app sends as "MM/dd/yyyy HH:mm:ss", in UTC; none sent,
        /// one in another form, or the year 1, means all.
        /// </summary>
        public static IEnumerable<JsonObject> ChangedSince(IEnumerable<JsonObject> records, string modifiedDate)
        {
            var match = Regex.Match(modifiedDate ?? "", @"^(\d{2})/(\d{2})/(\d{4}) (\d{2}):(\d{2}):(\d{2})$");
            if (!match.Success)
                return records;
            int Part(int i) => int.Parse(match.Groups[i].Value, CultureInfo.InvariantCulture);
            var since = new DateTime(Part(3), Part(1), Part(2), Part(4), Part(5), Part(6), DateTimeKind.Utc);
            return records.Where(r => (DateTime)r["Modified"] > since);
        }

        /// <summary>
        /// Items for a registration type: listed for it or for "All"; a blank list means all.
        /// </summary>
        public static bool IsForRegistrationType(JsonObject record, string regType)
        {
            var types = ((string)record["RegistrationTypes"] ?? "").Split(',').Select(t => t.Trim()).Where(t => t.Length > 0).ToList();
            return string.IsNullOrWhiteSpace(regType) || types.Count == 0 || types.Contains("All") || types.Contains(regType);
        }

        public static bool Same(JsonNode value, string text) => string.Equals((string)value, text?.Trim(), StringComparison.OrdinalIgnoreCase);

        public static JsonObject Profile(JsonObject ev, string confirmationNumber) => Records(ev, "Profiles").FirstOrDefault(p => Same(p["ConfirmationNumber"], confirmationNumber));

        public JsonObject ProfileAnyEvent(string confirmationNumber, out JsonObject ev)
        {
            foreach (var candidate in Events)
            {
                var profile = Profile(candidate, confirmationNumber);
                if (profile != null)
                {
                    ev = candidate;
                    return profile;
                }
            }
            ev = null;
            return null;
        }

        /// <summary>
        /// The login method the event's login screen enables first, as the app reads it.
        /// </summary>
        public static string LoginMethod(JsonObject ev)
        {
            var login = Records(ev, "MenuItems").FirstOrDefault(m => (string)m["ClassName"] == "LoginScreen");
            var active = login?["Details"]?.AsArray().OfType<JsonObject>().Where(d => (bool?)d["IsActive"] == true).Select(d => (string)d["Description"]).ToList() ?? new List<string>();
            return new[] { "UsernamePassword", "EmployeeIDwithLastName", "ConfirmationNumberwithLastName", "ConfirmationNumberwithEmail" }.FirstOrDefault(active.Contains) ?? "ConfirmationNumber";
        }

        /// <summary>
        /// The attendee whose login values these are for the event's login method.
        /// </summary>
        public static JsonObject Login(JsonObject ev, string value1, string value2)
        {
            var method = LoginMethod(ev);
            return Records(ev, "Profiles").FirstOrDefault(p => method switch
            {
                "UsernamePassword" => (string)p["Username"] == value1 && (string)p["Password"] == value2 && !string.IsNullOrEmpty(value1),
                "EmployeeIDwithLastName" => Same(p["EmployeeId"], value1) && Same(p["LastName"], value2),
                "ConfirmationNumberwithLastName" => Same(p["ConfirmationNumber"], value1) && Same(p["LastName"], value2),
                "ConfirmationNumberwithEmail" => Same(p["ConfirmationNumber"], value1) && Same(p["Email"], value2),
                _ => Same(p["ConfirmationNumber"], value1)
            });
        }

        public static JsonObject Schedule(JsonObject ev, int scheduleId) => Records(ev, "Schedules").FirstOrDefault(s => (int)s["ID"] == scheduleId);

        public static List<JsonObject> Registrations(JsonObject ev, int scheduleId, string status) =>
            Records(ev, "Registrations").Where(r => (int)r["ScheduleID"] == scheduleId && (string)r["Status"] == status).ToList();

        /// <summary>
        /// A schedule as the app reads it, with its status from its registrations: open, waitlist
        /// (only the waitlist has room) or full.
        /// </summary>
        public static JsonObject PublicSchedule(JsonObject ev, JsonObject schedule)
        {
            var copy = Public(schedule);
            var id = (int)schedule["ID"];
            var confirmed = Registrations(ev, id, "Confirmed").Count;
            var waitlisted = Registrations(ev, id, "Waitlisted").Count;
            copy["Status"] = confirmed < (int)schedule["MaximumAttendees"] ? "Open"
                : waitlisted < (int)schedule["MaximumWaitList"] ? "Waitlist" : "Full";
            return copy;
        }
    }
}
