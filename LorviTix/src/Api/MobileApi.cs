/*
 * Wraps a REST server for the mobile app. Each public Get method builds a relative path and query
 * string, and GetApiData appends it to the caller's ServerUrl, sends an authenticated GET and
 * deserializes the JSON into a model type. Set and delete methods go through SetApiData and
 * DeleteApiData, which send a JSON body by POST or PUT, or send a DELETE, and return the success
 * flag with the reason phrase. All requests share one HttpClient, and UpdateAuthorization rewrites
 * its Basic authorization header whenever a call's settings carry different credentials. Static
 * helpers at the end read ids, flags, numbers, comma lists and font sizes out of downloaded menu
 * item details.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;
using Newtonsoft.Json;
using LorviTix.Api.Dto;
using LorviTix.Model;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;

namespace LorviTix.Api
{
    /// <summary>
    /// Implements IMobileApi with one long-lived HttpClient per instance. DataOdometer and the
    /// cached username and password are per-instance state that calls read or update.
    /// </summary>
    public class MobileApi : IMobileApi
    {
        /// <summary>
        /// Shared by every request, so its default headers, including the authorization set by
        /// UpdateAuthorization, apply to all calls that follow.
        /// </summary>
        HttpClient _client;

        /// <summary>
        /// Holds the credentials last written into the authorization header. Each call compares
        /// against them, so the header is rebuilt only when they change.
        /// </summary>
        string _username;
        string _password;

        /// <summary>
        /// Fixed credentials that GetAppResources and GetAppUser use in place of caller-supplied
        /// settings, since those two calls take only a server URL.
        /// </summary>
        public const string APP_USER_API_USERNAME = "MobileAppQA";
        public const string APP_USER_API_PASSWORD = "<API_PASSWORD>";


        /// <summary>
        /// Running total of characters read from successful GET bodies in GetApiData. It counts
        /// string length, not bytes, and nothing here resets it.
        /// </summary>
        public int DataOdometer { get; set; }
        public MobileApi()
        {
            _client = new HttpClient();
            // Caps buffered response content at 5,000,000 bytes for every request sent through
            // this client.
            _client.MaxResponseContentBufferSize = 5000000;
        }

        #region Private Methods
        /// <summary>
        /// Compares only against the cached pair. A first call whose Username and Password are both
        /// null therefore matches the initial null fields and sets no header.
        /// </summary>
        void UpdateAuthorization(ApiSettingsModel apiSettings)
        {
            if (_username != apiSettings.Username || _password != apiSettings.Password)
            {
                _username = apiSettings.Username;
                _password = apiSettings.Password;
                // Uses the Basic scheme: "user:pass" is UTF-8 encoded and then Base64 encoded, so
                // user "a" with password "b" gives "YTpi".
                var credentials = String.Format("{0}:{1}", _username, _password);
                var credEncoded = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credEncoded);
            }
        }

        /// <summary>
        /// Percent-encodes one query value and turns null into an empty string. For example, "a
        /// b&amp;c" becomes "a%20b%26c", and a null value still yields a well-formed "&amp;Name="
        /// pair.
        /// </summary>
        static string EscapeQueryValue(string value)
        {
            return value == null ? string.Empty : Uri.EscapeDataString(value);
        }

        #endregion

        #region Get Api Data

        /// <summary>
        /// Literal JSON fragments, matched exactly, with no space after the colon. GetApiData swaps
        /// the Barcode forms for the Scan forms in menu item responses.
        /// </summary>
        private const string BARCODE_DESCRIPTION = "\"Description\":\"Barcode\"";
        private const string SCAN_DESCRIPTION = "\"Description\":\"Scan\"";

        private const string BARCODE_CLASS = "\"ClassName\":\"Barcode\"";
        private const string SCAN_CLASS = "\"ClassName\":\"Scan\"";


        /// <summary>
        /// Core GET path: builds the URL, refreshes the auth header, fetches with a 15-second
        /// timeout and deserializes. arrayName names a property that wraps a bare JSON array so it
        /// can bind to a wrapper type, and lastUpdateTime adds a modifiedDate filter. Returns
        /// default(T) for a non-success status, an empty or whitespace body, or any error other
        /// than cancellation and HttpRequestException, which both propagate to the caller.
        /// </summary>
        async Task<T> GetApiData<T>(ApiSettingsModel apiSettings, string apiCall, string arrayName = null, DateTime? lastUpdateTime = null)
        {
            // ServerUrl is joined by plain concatenation, so it must end with a slash for paths
            // such as "Events/7" to form a valid URL.
            var fullApiString = apiSettings.ServerUrl + apiCall;

            if (lastUpdateTime != null)
            {
                // The timestamp goes out as date, an encoded space, then time, for example
                // 2024-03-07 14:05:09 gives "03/07/2024%2014:05:09", whatever the device culture.
                var modifiedDate = lastUpdateTime.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "%20" + lastUpdateTime.Value.ToString("HH:mm:ss", CultureInfo.InvariantCulture);

                // The call path may already hold a query string. For example, "Session?EventId=5"
                // gets "&modifiedDate=...", while "AppResource" gets "?modifiedDate=...".
                if (fullApiString.Contains("?"))
                    fullApiString = fullApiString + "&modifiedDate=" + modifiedDate;
                else
                    fullApiString = fullApiString + "?modifiedDate=" + modifiedDate;
            }

            try
            {
                UpdateAuthorization(apiSettings);

                // The timeout covers only this GET. When it expires, the call ends with an
                // OperationCanceledException, which the catch below rethrows.
                var cts = new CancellationTokenSource();
                cts.CancelAfter(15000);
                var response = await _client.GetAsync(fullApiString, cts.Token);
                string apiResult = String.Empty;
                // A non-success status leaves apiResult empty, so the method reaches the
                // default(T) return below instead of throwing.
                if (response.IsSuccessStatusCode)
                {
                    apiResult = await response.Content.ReadAsStringAsync();
                    DataOdometer += apiResult.Length;
                }

                if (string.IsNullOrWhiteSpace(apiResult))
                {
                    return default(T);
                }

                // Wraps the body so a top-level array binds to a named property. For example, with
                // arrayName "Profiles" the body "[{...}]" becomes "{"Profiles":[{...}]}".
                if (!string.IsNullOrWhiteSpace(arrayName))
                {
                    apiResult = "{\"" + arrayName + "\":" + apiResult + "}";
                }

                // Only menu item responses are rewritten. Any item whose Description or ClassName
                // is exactly Barcode arrives as Scan, so lookups such as GetAppMenuItemID must ask
                // for "Scan".
                if (arrayName == "MenuItems")
                {
                    apiResult = apiResult.Replace(BARCODE_DESCRIPTION, SCAN_DESCRIPTION);
                    apiResult = apiResult.Replace(BARCODE_CLASS, SCAN_CLASS);
                }

                return JsonConvert.DeserializeObject<T>(apiResult);
            }
            catch (OperationCanceledException)
            {
                // Timeouts and cancellations reach the caller unchanged, instead of being reported
                // and turned into a null result.
                throw;
            }
            catch (HttpRequestException)
            {
                // Network-level failures also propagate, so callers see an exception rather than
                // an empty answer.
                throw;
            }
            catch (Exception ex)
            {
                // Masks the values of the Password, Value1 and Value2 query parameters, in any
                // letter case, before the URL is reported. For example, "...&Password=abc&x=1"
                // becomes "...&Password=***&x=1".
                var loggedApiString = Regex.Replace(fullApiString, @"(Password|Value1|Value2)=[^&]*", "$1=***", RegexOptions.IgnoreCase);
                // Reported errors, such as malformed JSON, end at the default(T) return after the
                // try block.
                App.ReportError(ex, false, "MobileApi.GetApiData()", loggedApiString);
            }

            return default(T);
        }

        #endregion

        #region Set Api Data
        /// <summary>
        /// Serializes apiDataObject to a UTF-8 JSON body and sends it by POST when post is true,
        /// otherwise by PUT. Returns the status success flag with the server's reason phrase.
        /// Unlike GetApiData, it passes no timeout token, and any error other than cancellation or
        /// HttpRequestException gives (false, empty).
        /// </summary>
        async Task<Tuple<bool, string>> SetApiData<T>(ApiSettingsModel apiSettings, bool post, string apiCall, T apiDataObject)
        {
            var fullApiString = apiSettings.ServerUrl + apiCall;

            try
            {
                UpdateAuthorization(apiSettings);

                var dataJson = new StringContent(JsonConvert.SerializeObject(apiDataObject), Encoding.UTF8, "application/json");

                HttpResponseMessage response = null;

                if (post)
                    response = await _client.PostAsync(fullApiString, dataJson);
                else
                    response = await _client.PutAsync(fullApiString, dataJson);

                if (response != null)
                {
                    return new Tuple<bool, string>(response.IsSuccessStatusCode, response.ReasonPhrase);
                }

                return new Tuple<bool, string>(false, string.Empty);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (HttpRequestException)
            {
                throw;
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, "MobileApi.SetApiData()", fullApiString);
            }

            return new Tuple<bool, string>(false, string.Empty);
        }


        /// <summary>
        /// Sends a DELETE with no body and reports the outcome in the same (success, reason) shape
        /// as SetApiData.
        /// </summary>
        async Task<Tuple<bool, string>> DeleteApiData(ApiSettingsModel apiSettings, string apiCall)
        {
            var fullApiString = apiSettings.ServerUrl + apiCall;

            try
            {
                UpdateAuthorization(apiSettings);

                var response = await _client.DeleteAsync(fullApiString);

                if (response != null)
                {
                    return new Tuple<bool, string>(response.IsSuccessStatusCode, response.ReasonPhrase);
                }

                return new Tuple<bool, string>(false, string.Empty);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (HttpRequestException)
            {
                throw;
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, "MobileApi.SetApiData()", fullApiString);
            }

            return new Tuple<bool, string>(false, string.Empty);
        }

        #endregion
        #region Api Get Item Methods

        /// <summary>
        /// Uses the fixed app-user credentials, which replace the shared authorization header until
        /// a later call passes different settings.
        /// </summary>
        public async Task<AppResources> GetAppResources(string serverUrl, DateTime? lastUpdateTime)
        {
            var apiSettings = new ApiSettingsModel()
            {
                Username = MobileApi.APP_USER_API_USERNAME,
                Password = MobileApi.APP_USER_API_PASSWORD,
                ServerUrl = serverUrl
            };

            return await GetApiData<AppResources>(apiSettings, "AppResource", "Items", lastUpdateTime);
        }

        /// <summary>
        /// Looks up the app user for an event code with the fixed credentials. The code is escaped,
        /// so a null code sends an empty EventCode.
        /// </summary>
        public async Task<AppUser> GetAppUser(string serverUrl, string eventCode)
        {
            var apiSettings = new ApiSettingsModel()
            {
                Username = MobileApi.APP_USER_API_USERNAME,
                Password = MobileApi.APP_USER_API_PASSWORD,
                ServerUrl = serverUrl
            };

            return await GetApiData<AppUser>(apiSettings, "AppUser?EventCode=" + EscapeQueryValue(eventCode));
        }

        /// <summary>
        /// Sends the username and password as query values. GetApiData masks the Password value if
        /// this call's URL is reported.
        /// </summary>
        public async Task<AppUser> GetDashboardUser(ApiSettingsModel apiSettings, int eventId, string username, string password)
        {

            return await GetApiData<AppUser>(apiSettings, "AppUser?EventId=" + eventId.ToString() + "&Username=" + EscapeQueryValue(username) + "&Password=" + EscapeQueryValue(password));
        }

        public async Task<EventInformation> GetEventInfo(ApiSettingsModel apiSettings, int eventId)
        {
            return await GetApiData<EventInformation>(apiSettings, "Events/" + eventId.ToString());
        }

        /// <summary>
        /// Logs a profile in with two credential values. Both Value1 and Value2 are masked in
        /// reported URLs.
        /// </summary>
        public async Task<AppProfile> GetAppProfileLogin(ApiSettingsModel apiSettings, int eventId, string credential1, string credential2)
        {
            return await GetApiData<AppProfile>(apiSettings, "AppProfile?EventId=" + eventId.ToString() + "&Value1=" + EscapeQueryValue(credential1) + "&Value2=" + EscapeQueryValue(credential2));
        }

        public async Task<AppProfile> GetAppProfile(ApiSettingsModel apiSettings, int eventId, string confirmationNumber)
        {
            return await GetApiData<AppProfile>(apiSettings, "AppProfile?EventId=" + eventId.ToString() + "&ConfirmationNumber=" + EscapeQueryValue(confirmationNumber));
        }

        /// <summary>
        /// When lastUpdateTime is set, only profiles modified since then are requested through the
        /// modifiedDate parameter. The array body is wrapped under Profiles.
        /// </summary>
        public async Task<AppProfiles> GetAppProfiles(ApiSettingsModel apiSettings, int eventId, DateTime? lastUpdateTime)
        {
            return await GetApiData<AppProfiles>(apiSettings, "AppProfile?EventId=" + eventId.ToString(), "Profiles", lastUpdateTime);
        }

        public async Task<AppProfiles> GetAppProfiles(ApiSettingsModel apiSettings, int eventId, string firstName, string lastName)
        {
            return await GetApiData<AppProfiles>(apiSettings, "AppProfile?EventId=" + eventId.ToString() + "&FirstName=" + EscapeQueryValue(firstName) + "&LastName=" + EscapeQueryValue(lastName), "Profiles");
        }

        /// <summary>
        /// Bypasses GetApiData: the body is never read or deserialized and DataOdometer is not
        /// updated, so the result is only whether the server answered with a success status. It
        /// uses the same 15-second timeout and the same rethrow rules.
        /// </summary>
        public async Task<bool> GetAppProfileRecoverLogin(ApiSettingsModel apiSettings, int eventId, string emailAddress)
        {
            try
            {
                string apiResult = string.Empty;
                UpdateAuthorization(apiSettings);

                var cts = new CancellationTokenSource();
                cts.CancelAfter(15000);
                var response = await _client.GetAsync(apiSettings.ServerUrl + "AppProfile?EventId=" + eventId.ToString() + "&Email=" + EscapeQueryValue(emailAddress), cts.Token);
                return response.IsSuccessStatusCode;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (HttpRequestException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // On any other error, the event id and address go into the report and the method
                // returns false.
                App.ReportError(ex, false, "MobileApi.GetAppProfileRecoverLogin()", "EventID: " + eventId.ToString() + ",Email: " + emailAddress);
            }
            return false;
        }

        public async Task<AppRegTypes> GetAppRegType(ApiSettingsModel apiSettings, int eventId, string regType)
        {
            return await GetApiData<AppRegTypes>(apiSettings, "AppRegType?EventId=" + eventId.ToString() + "&Category=" + EscapeQueryValue(regType), "RegTypes");
        }

        public async Task<AppEventSetting> GetAppEventSettings(ApiSettingsModel apiSettings, int eventId)
        {
            return await GetApiData<AppEventSetting>(apiSettings, "AppEventSetting?EventId=" + eventId.ToString());
        }

        public async Task<AppTimeZone> GetAppTimeZone(ApiSettingsModel apiSettings, int eventId)
        {
            return await GetApiData<AppTimeZone>(apiSettings, "AppTimeZone?EventId=" + eventId.ToString());
        }

        public async Task<AppEventSetting> GetAppEventSettings(ApiSettingsModel apiSettings, string eventCode)
        {
            return await GetApiData<AppEventSetting>(apiSettings, "AppEventSetting?eventCode=" + EscapeQueryValue(eventCode));
        }

        /// <summary>
        /// The "MenuItems" array name also triggers the Barcode-to-Scan rewrite in GetApiData.
        /// </summary>
        public async Task<AppMenuItems> GetAppMenuItems(ApiSettingsModel apiSettings, int eventId)
        {
            return await GetApiData<AppMenuItems>(apiSettings, "AppMenuItem?EventId=" + eventId.ToString(), "MenuItems");
        }
        public async Task<AppMenuItemDetails> GetAppMenuItemDetails(ApiSettingsModel apiSettings, int menuItemId)
        {
            return await GetApiData<AppMenuItemDetails>(apiSettings, "AppMenuItemDetail?menuItemId=" + menuItemId.ToString(), "MenuItemDetails");
        }

        public async Task<AppRegCategories> GetAppRegCategory(ApiSettingsModel apiSettings, int menuItemId)
        {
            return await GetApiData<AppRegCategories>(apiSettings, "AppRegCategory?menuItemId=" + menuItemId.ToString(), "Categories");
        }

        public async Task<AppImagesMenu> GetAppImageMenu(ApiSettingsModel apiSettings, int menuItemId)
        {
            return await GetApiData<AppImagesMenu>(apiSettings, "AppImageMenu?appMenuItemID=" + menuItemId.ToString(), "Images");
        }

        public async Task<AppImageReg> GetAppImageReg(ApiSettingsModel apiSettings, string confirmationNumber)
        {
            return await GetApiData<AppImageReg>(apiSettings, "AppImageReg?ConfirmationNumber=" + EscapeQueryValue(confirmationNumber));
        }
        /// <summary>
        /// Url=true is sent as a fixed flag with every gallery request.
        /// </summary>
        public async Task<AppImageGallery> GetAppImageGallery(ApiSettingsModel apiSettings, int eventId)
        {
            return await GetApiData<AppImageGallery>(apiSettings, "AppImageGallery?EventId=" + eventId.ToString() + "&Url=true", "ImageGallery");
        }

        public async Task<AppImageActions> GetAppImageActions(ApiSettingsModel apiSettings, string confirmationNumber)
        {
            return await GetApiData<AppImageActions>(apiSettings, "AppImageAction?ConfirmationNumber=" + EscapeQueryValue(confirmationNumber), "Items");
        }
        public async Task<AppImageAction> GetAppImageAction(ApiSettingsModel apiSettings, int imageId, string confirmationNumber)
        {
            return await GetApiData<AppImageAction>(apiSettings, "AppImageAction?imageid=" + imageId.ToString() + "&ConfirmationNumber=" + EscapeQueryValue(confirmationNumber), "Items");
        }

        /// <summary>
        /// itemType is sent by its enum name through ToString(), not by its numeric value.
        /// </summary>
        public async Task<AppItemRatings> GetAppItemRatings(ApiSettingsModel apiSettings, AppItemType itemType, string confirmationNumber)
        {
            return await GetApiData<AppItemRatings>(apiSettings, "AppItemRating?ItemType=" + itemType.ToString() + "&ConfirmationNumber=" + EscapeQueryValue(confirmationNumber), "Items");
        }
        public async Task<AppItemRating> GetAppItemRating(ApiSettingsModel apiSettings, string itemId, string confirmationNumber)
        {
            return await GetApiData<AppItemRating>(apiSettings, "AppItemRating?Itemid=" + EscapeQueryValue(itemId) + "&ConfirmationNumber=" + EscapeQueryValue(confirmationNumber));
        }

        public async Task<AppFeedList> GetAppFeed(ApiSettingsModel apiSettings, int eventId, DateTime? lastUpdateTime)
        {
            return await GetApiData<AppFeedList>(apiSettings, "AppFeed?EventId=" + eventId.ToString(), "Items", lastUpdateTime);
        }

        public async Task<AppExhibitors> GetAppExhibitors(ApiSettingsModel apiSettings, int eventId)
        {
            return await GetApiData<AppExhibitors>(apiSettings, "AppExhibitor?EventId=" + eventId.ToString(), "Exhibitors");
        }
        public async Task<AppSponsors> GetAppSponsors(ApiSettingsModel apiSettings, int eventId)
        {
            return await GetApiData<AppSponsors>(apiSettings, "AppSponsor?EventId=" + eventId.ToString(), "Sponsors");
        }
        public async Task<AppSpeakers> GetAppSpeakers(ApiSettingsModel apiSettings, int eventId)
        {
            return await GetApiData<AppSpeakers>(apiSettings, "AppSpeaker?EventId=" + eventId.ToString(), "Speakers");
        }

        public async Task<Agenda> GetAgenda(ApiSettingsModel apiSettings, int eventId, DateTime? lastUpdateTime)
        {
            return await GetApiData<Agenda>(apiSettings, "Agenda?EventId=" + eventId.ToString(), "AgendaItems", lastUpdateTime);
        }

        public async Task<Session> GetSessions(ApiSettingsModel apiSettings, int eventId, DateTime? lastUpdateTime)
        {
            return await GetApiData<Session>(apiSettings, "Session?EventId=" + eventId.ToString(), "Sessions", lastUpdateTime);
        }

        /// <summary>
        /// A null, empty or whitespace regType drops the RegType filter entirely instead of sending
        /// an empty value.
        /// </summary>
        public async Task<Schedule> GetSchedule(ApiSettingsModel apiSettings, int eventId, string regType, DateTime? lastUpdateTime)
        {
            if (string.IsNullOrWhiteSpace(regType))
            {
                return await GetApiData<Schedule>(apiSettings, "Schedule?EventId=" + eventId.ToString(), "Schedules", lastUpdateTime);
            }
            return await GetApiData<Schedule>(apiSettings, "Schedule?EventId=" + eventId.ToString() + "&RegType=" + EscapeQueryValue(regType), "Schedules", lastUpdateTime);
        }

        public async Task<AttendeeSessionScheduleDetail> GetAttendeeSessionScheduleDetail(ApiSettingsModel apiSettings, int eventId, string confirmationNumber, DateTime? lastUpdateTime)
        {
            return await GetApiData<AttendeeSessionScheduleDetail>(apiSettings, "AttendeeSessionScheduleDetail?EventId=" + eventId.ToString() + "&ConfirmationNumber=" + EscapeQueryValue(confirmationNumber), "MySchedules", lastUpdateTime);
        }

        public async Task<Itinerary> GetItinerary(ApiSettingsModel apiSettings, int eventId, string confirmationNumber)
        {
            return await GetApiData<Itinerary>(apiSettings, "Itinerary?EventId=" + eventId.ToString() + "&ConfirmationNumber=" + EscapeQueryValue(confirmationNumber));
        }

        public async Task<HotelInfo> GetHousing(ApiSettingsModel apiSettings, int eventId, string confirmationNumber)
        {
            return await GetApiData<HotelInfo>(apiSettings, "HotelInfo?EventId=" + eventId.ToString() + "&ConfirmationNumber=" + EscapeQueryValue(confirmationNumber));
        }


        public async Task<AttendeeActivityAndPayment> GetActivitiesAndPayments(ApiSettingsModel apiSettings, int eventId, string confirmationNumber)
        {
            return await GetApiData<AttendeeActivityAndPayment>(apiSettings, "AttendeeActivityandPayment?EventId=" + eventId.ToString() + "&ConfirmationNumber=" + EscapeQueryValue(confirmationNumber));
        }

        public async Task<AppMaps> GetMaps(ApiSettingsModel apiSettings, int eventId)
        {
            return await GetApiData<AppMaps>(apiSettings, "AppMap?EventId=" + eventId.ToString(), "Maps");
        }

        public async Task<AppFaq> GetAppFaq(ApiSettingsModel apiSettings, int eventId)
        {
            return await GetApiData<AppFaq>(apiSettings, "AppFaq?EventId=" + eventId.ToString(), "FaqItems");
        }

        public async Task<ScheduleLocations> GetLocations(ApiSettingsModel apiSettings, int eventId, DateTime? lastUpdateTime)
        {
            return await GetApiData<ScheduleLocations>(apiSettings, "ScheduleLocation?EventId=" + eventId.ToString(), "Locations", lastUpdateTime);
        }

        public async Task<AppBadgeScans> GetAppBadgeScans(ApiSettingsModel apiSettings, int eventId)
        {
            return await GetApiData<AppBadgeScans>(apiSettings, "AppBadgeScan?EventId=" + eventId.ToString(), "BadgeScans");
        }

        /// <summary>
        /// CheckIn is sent as lowercase true or false, and BadgePrinted is always false for this
        /// call.
        /// </summary>
        public async Task<AppBadgeScanResult> GetAppBadgeScan(ApiSettingsModel apiSettings, string username, bool checkIn, string confirmationNumber)
        {
            return await GetApiData<AppBadgeScanResult>(apiSettings, "AppBadgeScan?Username=" + EscapeQueryValue(username) + "&ConfirmationNumber=" + EscapeQueryValue(confirmationNumber) + "&CheckIn=" + (checkIn ? "true" : "false") + "&BadgePrinted=false");
        }
        public async Task<ActiveRegistrants> GetActiveRegistrants(ApiSettingsModel apiSettings, int eventId)
        {
            return await GetApiData<ActiveRegistrants>(apiSettings, "AttendeeOutline?EventId=" + eventId.ToString(), "Registrants");
        }

        public async Task<AppLeadRetrievals> GetAppLeadRetrievals(ApiSettingsModel apiSettings, int eventId)
        {
            return await GetApiData<AppLeadRetrievals>(apiSettings, "AppLeadRetrieval?EventId=" + eventId.ToString(), "Leads");
        }


        #endregion

        #region Api Set/Update Methods
        /// <summary>
        /// Sent with PUT, as are SetAppProfile and SetAppLeadRetrieval; the other setters use POST.
        /// </summary>
        public async Task<Tuple<bool, string>> SetAttendeeSessionSchedule(ApiSettingsModel apiSettings, AttendeeSessionSchedule sessionSchedule)
        {
            return await SetApiData<AttendeeSessionSchedule>(apiSettings, false, "AttendeeSessionSchedule", sessionSchedule);
        }

        /// <summary>
        /// The profile's own EventID and ConfirmationNumber select the record in the query string,
        /// while the whole profile goes in the PUT body.
        /// </summary>
        public async Task<Tuple<bool, string>> SetAppProfile(ApiSettingsModel apiSettings, AppProfile appProfile)
        {
            return await SetApiData<AppProfile>(apiSettings, false, "AppProfile?EventId=" + appProfile.EventID.ToString() + "&ConfirmationNumber=" + EscapeQueryValue(appProfile.ConfirmationNumber), appProfile);
        }

        public async Task<Tuple<bool, string>> SetAppImageGallery(ApiSettingsModel apiSettings, GalleryImageInfo appImage)
        {
            return await SetApiData<GalleryImageInfo>(apiSettings, true, "AppImageGallery", appImage);
        }

        public async Task<Tuple<bool, string>> SetAppImageAction(ApiSettingsModel apiSettings, AppImageAction appImageAction)
        {
            return await SetApiData<AppImageAction>(apiSettings, true, "AppImageAction", appImageAction);
        }

        public async Task<Tuple<bool, string>> SetAppImageReg(ApiSettingsModel apiSettings, AppImageReg appImage)
        {
            return await SetApiData<AppImageReg>(apiSettings, true, "AppImageReg", appImage);
        }

        public async Task<Tuple<bool, string>> SetAppImageMenu(ApiSettingsModel apiSettings, AppImageMenu appImage)
        {
            return await SetApiData<AppImageMenu>(apiSettings, true, "AppImageMenu", appImage);
        }

        public async Task<Tuple<bool, string>> SetAppRegType(ApiSettingsModel apiSettings, AppRegType appRegType)
        {
            return await SetApiData<AppRegType>(apiSettings, true, "AppRegType", appRegType);
        }

        public async Task<Tuple<bool, string>> SetAppItemRating(ApiSettingsModel apiSettings, AppItemRating appItemRating)
        {
            return await SetApiData<AppItemRating>(apiSettings, true, "AppItemRating", appItemRating);
        }
        /// <summary>
        /// Refuses to send a log whose EventID is 0, whose MenuItemId is 0 or whose confirmation
        /// number is blank. In those cases it returns (false, empty) without making any request.
        /// </summary>
        public async Task<Tuple<bool, string>> SetAppItemLog(ApiSettingsModel apiSettings, AppItemLog appItemLog)
        {
            if (appItemLog.EventID == 0 || appItemLog.MenuItemId == 0 || string.IsNullOrWhiteSpace(appItemLog.ConfirmationNumber))
            {
                return new Tuple<bool, string>(false, string.Empty);
            }
            return await SetApiData<AppItemLog>(apiSettings, true, "AppItemLog", appItemLog);
        }

        public async Task<Tuple<bool, string>> SetAppLeadRetrieval(ApiSettingsModel apiSettings, AppLeadRetrievalData leadRetrievalData)
        {
            return await SetApiData<AppLeadRetrievalData>(apiSettings, false, "AppLeadRetrieval", leadRetrievalData);
        }

        #endregion

        #region Api Delete Methods
        /// <summary>
        /// The image id goes in the query as ID, and the result takes DeleteApiData's (success,
        /// reason) shape.
        /// </summary>
        public async Task<Tuple<bool, string>> DeleteAppImageGallery(ApiSettingsModel apiSettings, int appImageId)
        {
            return await DeleteApiData(apiSettings, "AppImageGallery?ID=" + appImageId.ToString());
        }

        #endregion

        #region Api Helper Methods

        /// <summary>
        /// Returns the ID of the first menu item whose ClassName matches exactly. Returns 0 when
        /// nothing matches or when either the container or its list is null.
        /// </summary>
        public static int GetAppMenuItemID(AppMenuItems appMenuItem, string className)
        {
            var item = appMenuItem?.MenuItems?.Where(p => p.ClassName == className).FirstOrDefault();
            if (item != null)
            {
                return item.ID;
            }
            return 0;
        }

        /// <summary>
        /// Returns the first detail whose Description matches exactly, or null when nothing matches
        /// or the input is null.
        /// </summary>
        public static AppMenuItemDetail GetAppMenuItemDetail(AppMenuItemDetails appMenuItemDetails, string description)
        {
            var item = appMenuItemDetails?.MenuItemDetails?.Where(p => p.Description == description).FirstOrDefault();
            if (item != null)
            {
                return item;
            }
            return null;
        }

        /// <summary>
        /// A missing detail, or null input, reads as inactive.
        /// </summary>
        public static bool GetAppMenuItemDetailIsActive(AppMenuItemDetails appMenuItemDetails, string description)
        {
            var item = appMenuItemDetails?.MenuItemDetails?.Where(p => p.Description == description).FirstOrDefault();
            if (item != null)
            {
                return item.IsActive;
            }
            return false;
        }

        /// <summary>
        /// Returns the matching detail's Value even when that Value is null; defaultValue is used
        /// only when no detail matches.
        /// </summary>
        public static string GetAppMenuItemDetailValue(AppMenuItemDetails appMenuItemDetails, string description, string defaultValue = null)
        {
            var item = appMenuItemDetails?.MenuItemDetails?.Where(p => p.Description == description).FirstOrDefault();
            if (item != null)
            {
                return item.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Takes the first run of digits after any leading non-digits, so "Show 25 items" gives 25
        /// and "12px" gives 12. A value with no digits, or with digits too large for an int such as
        /// "99999999999", keeps defaultValue. A minus sign counts as a non-digit and is skipped, so
        /// "-5" gives 5.
        /// </summary>
        public static int GetAppMenuItemDetailInt(AppMenuItemDetails appMenuItemDetails, string description, int defaultValue = 0)
        {
            var value = GetAppMenuItemDetailValue(appMenuItemDetails, description, defaultValue.ToString());
            var returnVal = defaultValue;
            Match m = Regex.Match(value, @"(?:[^0-9]*)([0-9]*)");
            if (m != null && m.Groups.Count > 1 && !string.IsNullOrWhiteSpace(m.Groups[1].ToString()))
            {
                try
                {
                    returnVal = Convert.ToInt32(m.Groups[1].ToString());
                }
                catch { }
            }
            return returnVal;
        }

        /// <summary>
        /// Splits the detail's Value on commas and trims each entry, so "Attendee, Staff ,VIP"
        /// gives Attendee, Staff and VIP. Empty entries are kept, so "a,,b" gives three items. A
        /// missing or blank value gives an empty array.
        /// </summary>
        public static string[] GetAppMenuItemDetailList(AppMenuItemDetails appMenuItemDetails, string description)
        {
            var value = GetAppMenuItemDetailValue(appMenuItemDetails, description);
            try
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    return value.Split(',').Select(p => p.Trim()).ToArray();
                }
            }
            catch { }
            return new string[] { };
        }

        /// <summary>
        /// Returns true when regType is not an exact, case-sensitive entry of the AccessedBy list.
        /// With no AccessedBy detail the list is empty, so every reg type is prevented.
        /// </summary>
        public static bool GetAppMenuItemPageAccessPrevented(AppMenuItemDetails appMenuItemDetails, string regType)
        {
            var allowedRegTypes = GetAppMenuItemDetailList(appMenuItemDetails, "AccessedBy");

            return allowedRegTypes.Contains(regType) == false;
        }

        /// <summary>
        /// Maps Small, Medium and Large to 12, 14 and 16. Any other value, a missing detail or null
        /// input gives 14.
        /// </summary>
        public static int GetAppMenuItemDetailFontSize(AppMenuItemDetails appMenuItemDetails, string description)
        {
            var item = appMenuItemDetails?.MenuItemDetails?.Where(p => p.Description == description).FirstOrDefault();
            if (item != null)
            {
                try
                {
                    switch (item.Value)
                    {
                        case "Small":
                            return 12;
                        case "Medium":
                            return 14;
                        case "Large":
                            return 16;
                    }
                }
                catch { }
            }
            return 14;
        }


        #endregion
    }
}
