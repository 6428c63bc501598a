// Stand-in for the event server's API: the routes the app's MobileApi calls, each answering from
// the data in memory and applying the writes to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace EventServer
{
    static class Routes
    {
        public static void Map(RouteGroupBuilder api, Store store)
        {
            // Reads of one event's list, with the records changed after modifiedDate where the app sends it.
            void List(string path, string name, bool changedSince = false) =>
                api.MapGet(path, (int eventId, string modifiedDate) => Read(store, eventId, ev =>
                    Store.PublicList(changedSince ? Store.ChangedSince(Store.Records(ev, name), modifiedDate) : Store.Records(ev, name))));
            List("/AppFeed", "Feed", true);
            List("/AppExhibitor", "Exhibitors");
            List("/AppSponsor", "Sponsors");
            List("/AppSpeaker", "Speakers");
            List("/Agenda", "Agenda", true);
            List("/Session", "Sessions", true);
            List("/AppMap", "Maps");
            List("/AppFaq", "Faq");
            List("/ScheduleLocation", "Locations", true);
            List("/AppLeadRetrieval", "Leads");

            api.MapGet("/AppResource", () => Locked(store, () => Answer.Json(store.Resources.DeepClone())));

            api.MapGet("/AppUser", (string eventCode, int? eventId, string username, string password) => Locked(store, () =>
            {
                if (eventCode != null)
                {
                    var ev = store.EventByCode(eventCode);
                    return ev == null ? Results.NotFound() : Answer.Json(new JsonObject { ["EventID"] = (int)ev["EventID"], ["UserName"] = (string)ev["UserName"], ["Password"] = (string)ev["Password"] });
                }
                var user = store.Event(eventId ?? 0) is JsonObject e ? Store.Records(e, "Dashboard").FirstOrDefault(d => (string)d["Username"] == username && (string)d["Password"] == password) : null;
                return user == null ? Results.NotFound() : Answer.Json(new JsonObject
                {
                    ["EventID"] = eventId,
                    ["FirstName"] = (string)user["FirstName"],
                    ["LastName"] = (string)user["LastName"],
                    ["CompanyName"] = (string)user["CompanyName"]
                });
            }));

            api.MapGet("/AppProfile", (HttpRequest request, int eventId, string value1, string value2, string confirmationNumber, string email, string firstName, string lastName, string modifiedDate) =>
                Read(store, eventId, ev =>
                {
                    var query = request.Query;
                    if (query.ContainsKey("Value1"))
                        return Store.Login(ev, value1, value2) is JsonObject login ? Store.Public(login) : null;
                    if (query.ContainsKey("ConfirmationNumber"))
                        return Store.Profile(ev, confirmationNumber) is JsonObject profile ? Store.Public(profile) : null;
                    // Login recovery: the server e-mails the login to a known address; only the status tells.
                    if (query.ContainsKey("Email"))
                        return Store.Records(ev, "Profiles").Any(p => Store.Same(p["Email"], email)) ? new JsonObject() : null;
                    if (query.ContainsKey("FirstName") || query.ContainsKey("LastName"))
                        return Store.PublicList(Store.Records(ev, "Profiles").Where(p =>
                            ((string)p["FirstName"] ?? "").StartsWith(firstName?.Trim() ?? "", StringComparison.OrdinalIgnoreCase) &&
                            ((string)p["LastName"] ?? "").StartsWith(lastName?.Trim() ?? "", StringComparison.OrdinalIgnoreCase)));
                    return Store.PublicList(Store.ChangedSince(Store.Records(ev, "Profiles"), modifiedDate));
                }));

            // Only the fields the app sends for a profile change are taken.
            api.MapPut("/AppProfile", async (HttpRequest request, int eventId, string confirmationNumber) =>
            {
                var body = await Answer.Body(request);
                return Write(store, eventId, ev =>
                {
                    var profile = Store.Profile(ev, confirmationNumber);
                    if (profile == null)
                        return Results.NotFound();
                    foreach (var field in new[] { "PreferredFirstName", "LinkedInURL", "ShowInAttendeeList", "MarkAsSafe" })
                        profile[field] = body[field]?.DeepClone();
                    Store.Touch(profile);
                    return Results.Ok();
                });
            });

            api.MapGet("/AppRegType", (int eventId, string category) => Read(store, eventId, ev =>
                Store.PublicList(Store.Records(ev, "RegTypes").Where(r => Store.Same(r["Category"], category)))));

            api.MapGet("/AppEventSetting", (int? eventId, string eventCode) => Locked(store, () =>
                Answer.Json((eventCode != null ? store.EventByCode(eventCode) : store.Event(eventId ?? 0))?["Settings"]?.DeepClone())));

            api.MapGet("/AppTimeZone", (int eventId) => Read(store, eventId, ev => ev["TimeZone"]?.DeepClone()));

            api.MapGet("/AppMenuItem", (int eventId) => Read(store, eventId, ev => Store.PublicList(Store.Records(ev, "MenuItems"))));

            // The details, images and registration categories of a menu item, which it keeps with it;
            // the item's ID comes under the query name the app sends for each.
            void MenuItemList(string path, string name, string idName = "menuItemId") =>
                api.MapGet(path, (HttpRequest request) => Locked(store, () =>
                {
                    if (!int.TryParse(request.Query[idName], out var menuItemId))
                        return Results.BadRequest();
                    var item = store.Events.SelectMany(e => Store.Records(e, "MenuItems")).FirstOrDefault(m => (int)m["ID"] == menuItemId);
                    return item == null ? Results.NotFound() : Answer.Json(item[name]?.DeepClone() ?? new JsonArray());
                }));
            MenuItemList("/AppMenuItemDetail", "Details");
            MenuItemList("/AppImageMenu", "Images", "appMenuItemID");
            MenuItemList("/AppRegCategory", "Categories");

            api.MapGet("/AppImageReg", (string confirmationNumber) => Locked(store, () =>
            {
                var profile = store.ProfileAnyEvent(confirmationNumber, out var ev);
                return string.IsNullOrEmpty((string)profile?["Image"]) ? Results.NotFound() : Answer.Json(new JsonObject
                {
                    ["EventID"] = (int)ev["EventID"],
                    ["ConfirmationNumber"] = (string)profile["ConfirmationNumber"],
                    ["FileName"] = (string)profile["ConfirmationNumber"] + ".jpg",
                    ["Base64String"] = (string)profile["Image"]
                });
            }));

            api.MapPost("/AppImageReg", async (HttpRequest request) =>
            {
                var body = await Answer.Body(request);
                return Write(store, (int)body["EventID"], ev =>
                {
                    var profile = Store.Profile(ev, (string)body["ConfirmationNumber"]);
                    if (profile == null)
                        return Results.NotFound();
                    profile["Image"] = (string)body["Base64String"];
                    Store.Touch(profile);
                    return Results.Ok();
                });
            });

            // Photos are listed with the address each is served at.
            api.MapGet("/AppImageGallery", (HttpRequest request, int eventId) => Read(store, eventId, ev =>
                new JsonArray(Store.Records(ev, "Gallery").Select(p =>
                {
                    var photo = Store.Public(p);
                    photo["ImageUrl"] = $"{request.Scheme}://{request.Host}/general/Photo/{(int)p["ID"]}";
                    return (JsonNode)photo;
                }).ToArray())));

            api.MapPost("/AppImageGallery", async (HttpRequest request) =>
            {
                var body = await Answer.Body(request);
                return Write(store, (int)body["EventID"], ev =>
                {
                    var gallery = Store.List(ev, "Gallery");
                    var id = gallery.OfType<JsonObject>().Select(p => (int)p["ID"]).DefaultIfEmpty(0).Max() + 1;
                    gallery.Add(new JsonObject
                    {
                        ["ID"] = id,
                        ["EventID"] = (int)ev["EventID"],
                        ["FileName"] = (string)body["FileName"],
                        ["OwnerConfID"] = (string)body["OwnerConfID"],
                        ["SortOrder"] = id,
                        ["CreationDate"] = DateTime.UtcNow.ToString("s"),
                        ["Image"] = (string)body["Base64String"],
                        ["Modified"] = DateTime.UtcNow
                    });
                    return Results.Ok();
                });
            });

            api.MapDelete("/AppImageGallery", (int id) => Locked(store, () =>
            {
                foreach (var ev in store.Events)
                {
                    var photo = Store.Records(ev, "Gallery").FirstOrDefault(p => (int)p["ID"] == id);
                    if (photo != null)
                    {
                        Store.List(ev, "Gallery").Remove(photo);
                        return Results.Ok();
                    }
                }
                return Results.NotFound();
            }));

            // Likes and ratings are kept one per user and item: a new one replaces the old.
            void Upsert(string path, string name, string[] key) =>
                api.MapPost(path, async (HttpRequest request) =>
                {
                    var body = await Answer.Body(request);
                    return Locked(store, () =>
                    {
                        var list = store.Shared(name);
                        foreach (var old in list.OfType<JsonObject>().Where(r => key.All(k => r[k]?.ToJsonString() == body[k]?.ToJsonString())).ToList())
                            list.Remove(old);
                        body["Modified"] = DateTime.UtcNow;
                        list.Add(body);
                        return Results.Ok();
                    });
                });
            Upsert("/AppImageAction", "ImageActions", new[] { "ImageID", "ConfirmationNumber" });
            Upsert("/AppItemRating", "Ratings", new[] { "ItemType", "ItemID", "ConfirmationNumber" });
            Upsert("/AppItemLog", "ItemLogs", new string[0]);

            api.MapGet("/AppImageAction", (HttpRequest request, string confirmationNumber, int? imageId) => Locked(store, () =>
            {
                var actions = store.Shared("ImageActions").OfType<JsonObject>().Where(a => Store.Same(a["ConfirmationNumber"], confirmationNumber));
                return imageId == null ? Answer.Json(Store.PublicList(actions)) : Answer.Json(actions.Where(a => (int)a["ImageID"] == imageId).Select(Store.Public).FirstOrDefault());
            }));

            api.MapGet("/AppItemRating", (string itemType, string itemId, string confirmationNumber) => Locked(store, () =>
            {
                var ratings = store.Shared("Ratings").OfType<JsonObject>().Where(r => Store.Same(r["ConfirmationNumber"], confirmationNumber));
                return itemType != null ? Answer.Json(Store.PublicList(ratings.Where(r => Store.Same(r["ItemType"], itemType))))
                    : Answer.Json(ratings.Where(r => Store.Same(r["ItemID"], itemId)).Select(Store.Public).FirstOrDefault());
            }));

            api.MapGet("/Schedule", (int eventId, string regType, string modifiedDate) => Read(store, eventId, ev =>
                new JsonArray(Store.ChangedSince(Store.Records(ev, "Schedules"), modifiedDate)
                    .Where(s => Store.IsForRegistrationType(s, regType)).Select(s => (JsonNode)Store.PublicSchedule(ev, s)).ToArray())));

            api.MapGet("/AttendeeSessionScheduleDetail", (int eventId, string confirmationNumber) => Read(store, eventId, ev =>
                new JsonArray(Store.Records(ev, "Registrations").Where(r => Store.Same(r["ConfirmationNumber"], confirmationNumber)).Select(r =>
                {
                    var id = (int)r["ScheduleID"];
                    var detail = Store.Public(Store.Schedule(ev, id));
                    var waitlist = Store.Registrations(ev, id, "Waitlisted");
                    detail["Status"] = (string)r["Status"];
                    detail["WaitlistPosition"] = waitlist.IndexOf(r) + 1;
                    detail["TotalWaitlisted"] = waitlist.Count;
                    return (JsonNode)detail;
                }).ToArray())));

            // The attendee's whole set of sessions: the new ones are taken while they have room,
            // else on their waitlist; one with neither refuses the change.
            api.MapPut("/AttendeeSessionSchedule", async (HttpContext context) =>
            {
                var body = await Answer.Body(context.Request);
                var conf = (string)body["ConfirmationNumber"];
                var wanted = body["Schedules"]?.AsArray().OfType<JsonObject>().Select(s => (int)s["ID"]).ToList() ?? new List<int>();
                return Write(store, (int)body["EventID"], ev =>
                {
                    var registrations = Store.List(ev, "Registrations");
                    var mine = Store.Records(ev, "Registrations").Where(r => Store.Same(r["ConfirmationNumber"], conf)).ToList();
                    var added = wanted.Except(mine.Select(r => (int)r["ScheduleID"])).ToList();
                    foreach (var id in added)
                    {
                        var schedule = Store.Schedule(ev, id);
                        if (schedule == null)
                            return Results.NotFound();
                        if ((string)Store.PublicSchedule(ev, schedule)["Status"] == "Full")
                            return Answer.Refuse(context, 409, $"Registration failed (Session: {(string)schedule["SessionName"]} is full)");
                    }
                    foreach (var registration in mine.Where(r => !wanted.Contains((int)r["ScheduleID"])))
                    {
                        registrations.Remove(registration);
                        var id = (int)registration["ScheduleID"];
                        // A place that frees up goes to the first on the waitlist.
                        if ((string)registration["Status"] == "Confirmed" && Store.Registrations(ev, id, "Waitlisted").FirstOrDefault() is JsonObject next)
                            next["Status"] = "Confirmed";
                        Store.Touch(Store.Schedule(ev, id));
                    }
                    foreach (var id in added)
                    {
                        var schedule = Store.Schedule(ev, id);
                        var status = (string)Store.PublicSchedule(ev, schedule)["Status"] == "Open" ? "Confirmed" : "Waitlisted";
                        registrations.Add(new JsonObject { ["ConfirmationNumber"] = conf, ["ScheduleID"] = id, ["Status"] = status, ["Modified"] = DateTime.UtcNow });
                        Store.Touch(schedule);
                    }
                    return Results.Ok();
                });
            });

            // The attendee's flights, hotel stay and activities, one record each.
            void Attendee(string path, string name) =>
                api.MapGet(path, (int eventId, string confirmationNumber) => Read(store, eventId, ev =>
                    Store.Records(ev, name).FirstOrDefault(r => Store.Same(r["ConfirmationNumber"], confirmationNumber)) is JsonObject record ? Store.Public(record) : null));
            Attendee("/Itinerary", "Itineraries");
            Attendee("/HotelInfo", "Hotels");
            Attendee("/AttendeeActivityandPayment", "Activities");

            api.MapGet("/AttendeeOutline", (int eventId) => Read(store, eventId, ev =>
                new JsonArray(Store.Records(ev, "Profiles").Select(p => (JsonNode)new JsonObject
                {
                    ["FirstName"] = (string)p["FirstName"],
                    ["LastName"] = (string)p["LastName"],
                    ["ConfirmationNumber"] = (string)p["ConfirmationNumber"],
                    ["CompanyName"] = (string)p["CompanyName"],
                    ["Title"] = (string)p["Title"],
                    ["RegistrationType"] = (string)p["RegistrationType"]
                }).ToArray())));

            // Check-in totals per registration type, or an organizer checking an attendee in or out.
            api.MapGet("/AppBadgeScan", (int? eventId, string username, string confirmationNumber, bool? checkIn) => Locked(store, () =>
            {
                if (eventId != null)
                {
                    var ev = store.Event(eventId.Value);
                    return ev == null ? Results.NotFound() : Answer.Json(new JsonArray(Store.Records(ev, "Profiles")
                        .GroupBy(p => (string)p["RegistrationType"]).Select(g => (JsonNode)new JsonObject
                        {
                            ["ActiveRegistrations"] = g.Count(),
                            ["BadgePrinted"] = 0,
                            ["CheckedIn"] = g.Count(p => (bool?)p["CheckedIn"] == true),
                            ["EventID"] = eventId,
                            ["RegTypeCategory"] = (string)Store.Records(ev, "RegTypes").FirstOrDefault(r => (string)r["Description"] == g.Key)?["Category"],
                            ["RegTypeDescription"] = g.Key
                        }).ToArray()));
                }
                var profile = store.ProfileAnyEvent(confirmationNumber, out var profileEvent);
                if (profile == null || !Store.Records(profileEvent, "Dashboard").Any(d => (string)d["Username"] == username))
                    return Results.NotFound();
                profile["CheckedIn"] = checkIn == true;
                Store.Touch(profile);
                return Answer.Json(new JsonObject
                {
                    ["Result"] = "Success",
                    ["Message"] = checkIn == true ? "Checked in" : "Checked out",
                    ["Name"] = $"{(string)profile["FirstName"]} {(string)profile["LastName"]}"
                });
            }));

            // A lead is kept only for an attendee of the event.
            api.MapPut("/AppLeadRetrieval", async (HttpContext context) =>
            {
                var body = await Answer.Body(context.Request);
                return Locked(store, () =>
                {
                    var profile = store.ProfileAnyEvent((string)body["ConfirmationNumber"], out var ev);
                    if (profile == null)
                        return Answer.Refuse(context, 404, "Attendee not found");
                    body["Modified"] = DateTime.UtcNow;
                    Store.List(ev, "Leads").Add(body);
                    return Results.Ok();
                });
            });
        }

        static IResult Locked(Store store, Func<IResult> answer)
        {
            lock (store.Lock)
                return answer();
        }

        static IResult Read(Store store, int eventId, Func<JsonObject, JsonNode> read)
        {
            lock (store.Lock)
            {
                var ev = store.Event(eventId);
                return ev == null ? Results.NotFound() : Answer.Json(read(ev));
            }
        }

        static IResult Write(Store store, int eventId, Func<JsonObject, IResult> write)
        {
            lock (store.Lock)
            {
                var ev = store.Event(eventId);
                return ev == null ? Results.NotFound() : write(ev);
            }
        }
    }
}
