/*
 * Serves the app's user-facing text from one model of resource items, each holding a default label
 * and per-language values. The model is loaded from local storage at construction, merged with
 * items fetched from the mobile API, and saved back under the same storage key. Each public string
 * property passes its own name to GetAppText, which finds the matching item ignoring case and
 * surrounding whitespace, then resolves its label for CurrentCulture through GetLocalizedString.
 * ValidateAppLanguages reads those same properties through reflection for one or all three app
 * languages, temporarily switching CurrentCulture and requiring exact language matches, and
 * reports missing, mismapped and unused resources as text. Init must run before Instance is used,
 * and every path shares the one model, culture and flags on that instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorviTix.Api.Dto;
using LorviTix.Data;

namespace LorviTix
{
    /// <summary>
    /// Keeps one resource model and one culture per instance, and every text property reads through
    /// them on each access. Nothing is cached per property, so a change made by UpdateAppLanguages
    /// or ClearLanguages shows on the next read.
    /// </summary>
    public class Localizer
    {
        #region Singleton
        /// <summary>
        /// Null until Init has run, so anything reading it earlier gets null.
        /// </summary>
        public static Localizer Instance { get; private set; }
        /// <summary>
        /// Each call builds a new instance and replaces any previous Instance, reloading the model
        /// from storage, so in-memory changes that were never saved are lost. ILocalStorage must
        /// already be registered in the FreshIOC container, because the constructor resolves it.
        /// </summary>
        public static void Init()
        {
            Instance = new Localizer();
        }
        #endregion Singleton

        #region Class Members

        /// <summary>
        /// Resolved once in the constructor; loading and saving both use the key
        /// "LanguageLocalization".
        /// </summary>
        private Data.ILocalStorage         _localStorage;
        /// <summary>
        /// Never null after construction, because the constructor and ClearLanguages both
        /// substitute an empty model. Text lookups, validation and merges all work on this one
        /// object.
        /// </summary>
        private LocalizerModel              _localizerModel;
        /// <summary>
        /// Parallel to _localizerModel.Items: entry i becomes true once a property matches item i
        /// during the first language's pass. It is sized anew by each ValidateAppLanguages call and
        /// only means something during that call.
        /// </summary>
        private bool[]                      _languageUsed = null;

        /// <summary>
        /// Order matters. Index 0 is the language whose text is each item's DefaultValue, the only
        /// language checked for mismapping, and the one that builds the used list; the other two
        /// are checked only for missing text.
        /// </summary>
        private string[]                    _appLanguages = new string[] { "en-US", "fr-FR", "fr-CA" };
        /// <summary>
        /// A single space, not an empty string. string.IsNullOrWhiteSpace still treats it as blank,
        /// which is how ValidateProperties detects a value with no text.
        /// </summary>
        private const string                BLANK_STRING = " ";

        /// <summary>
        /// Set from the platform ILocalize service only on iOS and Android; on other platforms it
        /// stays null until ValidateProperties assigns it. Every lookup in GetLocalizedString
        /// compares against its Name.
        /// </summary>
        public System.Globalization.CultureInfo   CurrentCulture { get; private set; }
        /// <summary>
        /// False when nothing was stored or after ClearLanguages. True when a model was loaded from
        /// storage or after a successful merge in UpdateAppLanguages.
        /// </summary>
        public bool                         IsAppLanguagesLoaded { get; set; }
        /// <summary>
        /// Read only by GetAppText. When it is true, a key with no item returns a single space
        /// instead of the key in angle brackets, so validation lists that property as missing
        /// instead of treating the bracketed name as real text.
        /// </summary>
        public bool                         PerformingValidation { get; set; }

        /// <summary>
        /// When true, GetLocalizedString skips both the two-letter prefix fallback and the final
        /// DefaultValue fallback, and returns a single space instead. ValidateAppLanguages switches
        /// it on and sets it back to false in its finally block.
        /// </summary>
        private bool                        RequireExactLanguageMatch { get; set; } = false;

        #endregion Class Members

        #region Constructor
        /// <summary>
        /// Private, so Init is the only way an instance is created.
        /// </summary>
        private Localizer()
        {
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS || Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
            {
                // On any other platform this assignment is skipped, and CurrentCulture keeps its
                // default of null.
                this.CurrentCulture = Xamarin.Forms.DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            }

            _localStorage = FreshMvvm.FreshIOC.Container.Resolve<ILocalStorage>();
            // A null result is treated as "no stored text" and handled below.
            _localizerModel = _localStorage.LoadObject<LocalizerModel>("LanguageLocalization");
            
            // The empty model spares later code any null checks on _localizerModel, and the false
            // flag records that no text is available yet.
            if (_localizerModel == null)
            {
                _localizerModel = new LocalizerModel();
                this.IsAppLanguagesLoaded = false;
            }
            else
            {
                this.IsAppLanguagesLoaded = true;
            }
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Replaces only the in-memory model; the copy in local storage is not touched, so a later
        /// Init reloads it. Until new text is merged, every text property returns its key in angle
        /// brackets, or a single space while PerformingValidation is true.
        /// </summary>
        public void ClearLanguages()
        {
            _localizerModel = new LocalizerModel();
            this.IsAppLanguagesLoaded = false;
        }

        /// <summary>
        /// Returns true only when the combined report is blank. The report lists mismapped names
        /// first, then unused resource IDs, then missing names grouped by language, one per
        /// CRLF-terminated line. With testAllLanguages false only "en-US" is checked. This method
        /// does not change PerformingValidation; while that flag is false, a property whose key has
        /// no item reads as "&lt;Name&gt;", which is not blank, so it is not listed as missing.
        /// </summary>
        public bool ValidateAppLanguages(bool testAllLanguages, out string errorString)
        {
            // Kept so the finally block can restore the culture that ValidateProperties overwrites
            // for each language.
            var currentCulture = CurrentCulture;
            // Exact matching makes a language without its own value read as a single space, so it
            // is reported as missing instead of quietly showing a sibling language or the default
            // text.
            RequireExactLanguageMatch = true;              // for validation turn this on.

            // check that we have mapped everything available in the db
            _languageUsed = new bool[_localizerModel.Items.Count];
            // The finally block runs even if a getter throws, so the instance is never left in
            // exact-match mode or on a validation culture.
            try
            {
                errorString = string.Empty;
                string unmappedProperties = string.Empty;
                string mismappedProperties = string.Empty;
                string unusedResources = string.Empty;
                // Runs in _appLanguages order. The first language therefore goes first, and its
                // pass fills _languageUsed before CheckForUnusedResources reads it.
                foreach (string lang in _appLanguages)
                {
                    // compares field name to DB value
                    ValidateProperties(lang, ref unmappedProperties, ref mismappedProperties);

                    // first language makes the used list, all other languages are redundant
                    if (lang == _appLanguages[0])
                    {
                        // Must follow the first language's ValidateProperties call; if it ran
                        // earlier, no entry would be marked yet and every item would be listed as
                        // unused.
                        CheckForUnusedResources(out unusedResources);
                    }

                    // Stopping after the first pass still gives a complete unused list, because
                    // that list is built from the first language alone.
                    if (testAllLanguages == false)
                    {
                        break;
                    }
                }

                // Each section is added only when its text is not blank, so a clean run leaves
                // errorString empty.
                if (string.IsNullOrWhiteSpace(mismappedProperties) == false)
                {
                    errorString += "MISMAPPED VALUES:\r\n-------------------------------------\r\n";
                    errorString += mismappedProperties;
                    errorString += "\r\n";
                }

                if (string.IsNullOrWhiteSpace(unusedResources) == false)
                {
                    errorString += "UNUSED VALUES:\r\n-------------------------------------\r\n";
                    errorString += unusedResources;
                    errorString += "\r\n";
                }

                // Example with testAllLanguages false and one blank first-language property named
                // X: the missing text is "----------------en-US----------------\r\nX\r\n\r\n", and
                // this block wraps it as "MISSING VALUES:\r\n" + that + "\r\n".
                if (string.IsNullOrWhiteSpace(unmappedProperties) == false)
                {
                    errorString += "MISSING VALUES:\r\n";
                    errorString += unmappedProperties;
                    errorString += "\r\n";
                }

                // A report made only of whitespace also counts as success, in line with how each
                // section was tested.
                return string.IsNullOrWhiteSpace(errorString);
            }
            finally
            {
                CurrentCulture = currentCulture;
                RequireExactLanguageMatch = false;      // turn off for live usage
            }
        }

        /// <summary>
        /// Walks _languageUsed by index and appends, on its own line, the ResourceID of each item
        /// that is not marked and not null. The local success flag is true when something was
        /// found, the reverse of the returned value, which is true only when nothing was appended.
        /// The out string is replaced rather than extended.
        /// </summary>
        private bool CheckForUnusedResources(out string errorString)
        {
            bool success = false;
            errorString = string.Empty;
            for (int i = 0; i < _languageUsed.Length; i++)
            {
                if (_languageUsed[i] == false)
                {
                    // Index i refers to the same item only while Items keeps the order and length
                    // it had when _languageUsed was sized.
                    var item = _localizerModel.Items[i];
                    if (item != null)
                    {
                        errorString += string.Concat(item.ResourceID, "\r\n");
                        success = true;
                    }
                }
            }

            return success == false;
        }

        /// <summary>
        /// Switches CurrentCulture to the given language, then reads every public string property
        /// of this instance through reflection, which runs each getter and so GetAppText. Blank
        /// results are listed as missing under a header for the language. For the first language,
        /// values that differ from a lookup by the property's own name are listed as mismapped, and
        /// matching model items are marked used. Returns true when this language added no missing
        /// or mismapped entry. The ref strings grow across calls for all languages.
        /// </summary>
        private bool ValidateProperties(string language, ref string errorMissingString, ref string errorMismappedString)     // verifies all properties are mapped and results are returned
        {
            // CultureInfo throws for a name it does not recognise, so every entry in _appLanguages
            // must be a valid culture name.
            CurrentCulture = new System.Globalization.CultureInfo(language);

            bool success = false;
            // GetProperties returns only public properties, so the private
            // RequireExactLanguageMatch is never read. Of the public ones, only the text
            // properties are strings; Instance, CurrentCulture and the bool flags are skipped by
            // the type check below.
            var properties = this.GetType().GetProperties();

            for (int i = 0; i < properties.Length; i++)
            {
                var property = properties[i];
                if (property.PropertyType != typeof(string))
                    continue;

                // Runs the getter, so the value comes from whatever key that getter passes to
                // GetAppText, which is not necessarily the property's own name.
                var value = property.GetValue(this) as string;
                if (string.IsNullOrWhiteSpace(value))
                {
                    // The language header is written only before this language's first missing
                    // name, since success becomes true after it; a language with no missing names
                    // gets no header.
                    if (success == false)
                    {
                        errorMissingString += "----------------" + language + "----------------\r\n";
                    }
                    errorMissingString += string.Concat(property.Name, "\r\n");
                    success = true;
                }
                else
                {
                    // Calling GetAppText with the property's own name gives the getter's result
                    // whenever the getter passes nameof itself. If ButtonLabelCancel's getter
                    // passed nameof(ButtonLabelOk), value would be the Ok text while
                    // GetAppText("ButtonLabelCancel") gives the Cancel text; the two differ, so
                    // ButtonLabelCancel is listed as mismapped.
                    if (language == _appLanguages[0]) // only check the first language
                    {
                        if (GetAppText(property.Name) != value)
                        {
                            errorMismappedString += string.Concat(property.Name, "\r\n");
                            success = true;
                        }
                    }
                }

                // Uses the same lower-case, trimmed comparison as GetAppText, so an item counts as
                // used exactly when some property's own name would find it. When several items
                // match, only the first is marked and the rest are reported unused.
                if (language == _appLanguages[0])
                {
                    var model = _localizerModel.Items.Where(p => p.ResourceID.ToLowerInvariant().Trim() == property.Name.ToLowerInvariant().Trim()).FirstOrDefault();
                    if (model != null)
                    {
                        int itemIndex = _localizerModel.Items.IndexOf(model);
                        // Guards against indexes beyond the array, such as items appended to the
                        // list after _languageUsed was created.
                        if (itemIndex >= 0 && itemIndex < _languageUsed.Length)
                        {
                            _languageUsed[itemIndex] = true;
                        }
                    }
                }
            }

            // Adds a blank line whenever the accumulated text is non-empty, even if this call
            // added nothing. Later languages can therefore add extra blank lines after an earlier
            // language's block.
            if (string.IsNullOrWhiteSpace(errorMissingString) == false)
            {
                errorMissingString += "\r\n";
            }

            return success == false;
        }

        /// <summary>
        /// Fetches resources from the API, passing the stored LastDataUpdate, and merges them into
        /// the in-memory model. An item with the same ResourceID gets a new Label; any other
        /// resource is appended. After the merge it stamps LastDataUpdate, saves the model and sets
        /// IsAppLanguagesLoaded. Returns false without saving when the response or its Items is
        /// null, and also on any exception, which goes to App.ReportError and is not rethrown.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> UpdateAppLanguages(Api.IMobileApi mobileApi, string serverUrl)
        {
            try
            {
                Api.Dto.AppResources list = await mobileApi.GetAppResources(serverUrl, _localizerModel?.LastDataUpdate);
                // A non-null but empty Items still takes the success path: nothing is merged, but
                // the timestamp is refreshed and the model is saved.
                if (list?.Items != null)
                {
                    foreach (var newItem in list.Items)
                    {
                        // This match is exact and case-sensitive, while GetAppText and validation
                        // ignore case and surrounding whitespace. An incoming ID that differs from
                        // a stored one only in case or spaces is therefore appended as a new item,
                        // and lookups keep returning the older item, because FirstOrDefault takes
                        // the first match.
                        LocalizerModelItem existingModel = _localizerModel.Items.Where(p => p.ResourceID == newItem.ResourceID).FirstOrDefault();
                        if (existingModel != null)
                        {
                            // The whole label is replaced, so any language missing from the new
                            // response is dropped for this item rather than kept.
                            existingModel.Label = CreateLocalizedString(newItem.Label, newItem.LocalizedLabel);
                        }
                        else
                        {
                            _localizerModel.Items.Add(new LocalizerModelItem() { ResourceID = newItem.ResourceID, Label = CreateLocalizedString(newItem.Label, newItem.LocalizedLabel) });
                        }
                    }
                    // Taken from the device clock after the merge, not from the response.
                    _localizerModel.LastDataUpdate = DateTime.UtcNow;
                    // The only save, after the whole loop. If an exception stops the loop, items
                    // already merged stay in memory but are not saved.
                    _localStorage.SaveObject<LocalizerModel>("LanguageLocalization", _localizerModel);
                    this.IsAppLanguagesLoaded = true;
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, "Localizer.UpdateAppLanguages()");
                return false;
            }
        }

        /// <summary>
        /// Static and uses no instance state. Copies each API value's Code into Language and keeps
        /// the input order, which decides the winner when GetLocalizedString finds more than one
        /// match. A null array leaves only the default value.
        /// </summary>
        public static LocalizedString CreateLocalizedString(string defaultValue, Api.Dto.LocalizedValue[] localizedValues)
        {
            LocalizedString localValue = new LocalizedString()
            {
                DefaultValue = defaultValue
            };

            if (localizedValues != null)
            {
                foreach (Api.Dto.LocalizedValue value in localizedValues)
                {
                    localValue.LocalizedValues.Add(new LocalizedStringValue { Language = value.Code, Value = value.Value });
                }
            }

            return localValue;
        }

        /// <summary>
        /// Uses the current event's language list as the allowed set. When that list is null or
        /// empty, it returns DefaultValue at once without looking at CurrentCulture. Otherwise only
        /// values whose Language appears in EventLanguages can be returned.
        /// </summary>
        public string GetLocalizedString(LocalizedString localizedString)
        {
            if (ViewModel.EventViewModel.Current.EventLanguages == null || ViewModel.EventViewModel.Current.EventLanguages.Count == 0)
            {
                return localizedString.DefaultValue;
            }

            return this.GetLocalizedString(localizedString, ViewModel.EventViewModel.Current.EventLanguages);       // event is loaded
        }

        /// <summary>
        /// Resolution order: a null string gives a single space; the first app language gets
        /// DefaultValue; next comes the first value whose Language equals the culture name exactly;
        /// then, unless exact matching is required, the first value sharing the first two
        /// characters; finally DefaultValue, or a single space under exact matching. A null
        /// allowedLanguages allows everything, while a list filters both passes by each value's own
        /// Language.
        /// </summary>
        private string GetLocalizedString(LocalizedString localizedString, List<string> allowedLanguages)
        {
            if (localizedString == null)
            {
                return BLANK_STRING;
            }

            // The comparison is exact, so only the culture named "en-US" gets this shortcut. A
            // culture such as "en-GB" goes through the localized values and reaches DefaultValue
            // only as the last fallback.
            if (CurrentCulture.Name == _appLanguages[0])
            {
                return localizedString.DefaultValue;
            }
            else if (localizedString?.LocalizedValues != null && localizedString.LocalizedValues.Count > 0)
            {
                // The first exact match in list order wins, as long as its language is allowed.
                foreach (var localizedValue in localizedString.LocalizedValues)
                {
                    if (CurrentCulture.Name == localizedValue.Language)
                    {
                        if (allowedLanguages == null || allowedLanguages.Contains(localizedValue.Language) == true)
                        {
                            return localizedValue.Value;
                        }
                    }
                }

                if (RequireExactLanguageMatch == false)
                {
                    foreach (var localizedValue in localizedString.LocalizedValues)
                    {
                        // Example: culture "fr-CA", values [fr-CA, fr-FR], allowed [fr-FR]. The
                        // exact pass finds fr-CA but it is not allowed; this pass skips fr-CA for
                        // the same reason and returns the fr-FR value. Substring(0, 2) needs both
                        // names to be at least two characters long.
                        if (CurrentCulture.Name.Substring(0, 2) == localizedValue.Language.Substring(0, 2))
                        {
                            if (allowedLanguages == null || allowedLanguages.Contains(localizedValue.Language) == true)
                            {
                                return localizedValue.Value;
                            }
                        }
                    }
                }
            }

            // Outside validation, unresolved text falls back to DefaultValue, the first-language
            // text. Under validation the single space makes the gap show up as missing.
            if (RequireExactLanguageMatch == false)
            {
                return localizedString.DefaultValue;
            }
            return BLANK_STRING;
        }

        /// <summary>
        /// Maps a resource key to display text. A null key or a null item list gives a single
        /// space. The key and each ResourceID are lower-cased and trimmed before comparing, so "
        /// buttonlabelok" finds "ButtonLabelOk". A key with no item gives a single space while
        /// PerformingValidation is true, and otherwise the key in angle brackets, such as
        /// "&lt;ButtonLabelOk&gt;".
        /// </summary>
        private string GetAppText(string text)
        {
            if (text == null || _localizerModel?.Items == null)
            {
                return BLANK_STRING;
            }

            var model = _localizerModel.Items.Where(p => p.ResourceID.ToLowerInvariant().Trim() == text.ToLowerInvariant().Trim()).FirstOrDefault();
            if (model != null)
            {
                // Passing null as the allowed list means the event's language list never restricts
                // app text; only CurrentCulture chooses the value.
                return GetLocalizedString(model.Label,null); // app is loaded
            }

            if (PerformingValidation == true)
            {
                // property is not yet configured on the server. It will be displayed as a 'blank' until configured
                return BLANK_STRING;
            }

            // during development, this value will be displayed in place of the message so that a developer will be able to identify when properties were missing from the web .API
            return string.Concat('<', text, '>');
        }
        #endregion Methods

        #region App Language Methods
        /// <summary>
        /// Each text property passes nameof itself, so the property name is its resource key.
        /// Renaming a property changes the key it looks up and the name validation reports. Every
        /// public string property is found by ValidateProperties through reflection, so a new one
        /// is validated with no further registration. Configuration URLs are resolved like labels,
        /// so they also follow CurrentCulture and the first-language default.
        /// </summary>
        public string ConfigChatServerUrl => GetAppText(nameof(this.ConfigChatServerUrl));

        public string ConfigSocialFeedServerUrl => GetAppText(nameof(this.ConfigSocialFeedServerUrl));

        /// <summary>
        /// An item whose ResourceID differs only in case or surrounding whitespace, such as
        /// "buttonlabelok", still serves this property.
        /// </summary>
        public string ButtonLabelOk => GetAppText(nameof(this.ButtonLabelOk));
        public string ButtonLabelCancel => GetAppText(nameof(this.ButtonLabelCancel));
        public string ButtonLabelConfirm => GetAppText(nameof(this.ButtonLabelConfirm));
        public string ButtonLabelDeny => GetAppText(nameof(this.ButtonLabelDeny));

        /// <summary>
        /// With an empty model, such as after ClearLanguages or before any text was stored or
        /// fetched, these read as their names in angle brackets, for example
        /// "&lt;ButtonLabelEventSelect&gt;".
        /// </summary>
        public string ButtonLabelEventSelect => GetAppText(nameof(this.ButtonLabelEventSelect));
        public string ButtonLabelEventLogin => GetAppText(nameof(this.ButtonLabelEventLogin));
        public string ButtonLabelForgotLogin => GetAppText(nameof(this.ButtonLabelForgotLogin));
        public string ButtonLabelAdminLogin => GetAppText(nameof(this.ButtonLabelAdminLogin));
        public string ButtonLabelForgotLoginRequestCredentials => GetAppText(nameof(this.ButtonLabelForgotLoginRequestCredentials));

        public string ButtonLabelMyProfileUpdate => GetAppText(nameof(this.ButtonLabelMyProfileUpdate));
        public string ButtonLabelMyProfileConfirm => GetAppText(nameof(this.ButtonLabelMyProfileConfirm)); 

        public string ButtonLabelAddToCalendar => GetAppText(nameof(this.ButtonLabelAddToCalendar));

        public string ButtonLabelScanBarcodes => GetAppText(nameof(this.ButtonLabelScanBarcodes));
        public string ButtonLabelContinuousScanning => GetAppText(nameof(this.ButtonLabelContinuousScanning));
        public string ButtonLabelManualCheckIn => GetAppText(nameof(this.ButtonLabelManualCheckIn));
        public string ButtonLabelCheckIn => GetAppText(nameof(this.ButtonLabelCheckIn));
        public string ButtonLabelRegistrantLookup => GetAppText(nameof(this.ButtonLabelRegistrantLookup));

        public string ButtonLabelStartChat => GetAppText(nameof(this.ButtonLabelStartChat));
        public string ButtonLabelSendEmail => GetAppText(nameof(this.ButtonLabelSendEmail));
        public string ButtonLabelSendTextMessage => GetAppText(nameof(this.ButtonLabelSendTextMessage));
        public string ButtonLabelCallPhoneNumber => GetAppText(nameof(this.ButtonLabelCallPhoneNumber));

        public string ButtonLabelRatingSubmit => GetAppText(nameof(this.ButtonLabelRatingSubmit));
        public string ButtonLabelRatingUpdate => GetAppText(nameof(this.ButtonLabelRatingUpdate));

        public string ButtonLabelNavigateToWebsite => GetAppText(nameof(this.ButtonLabelNavigateToWebsite));
        public string ButtonLabelLinkedIn => GetAppText(nameof(this.ButtonLabelLinkedIn));
        public string ButtonLabelFacebook => GetAppText(nameof(this.ButtonLabelFacebook));
        public string ButtonLabelTwitter => GetAppText(nameof(this.ButtonLabelTwitter));
        public string ButtonLabelInstagram => GetAppText(nameof(this.ButtonLabelInstagram));
        public string ButtonLabelHttpReload => GetAppText(nameof(this.ButtonLabelHttpReload));

        public string ButtonLabelSessionRegister => GetAppText(nameof(this.ButtonLabelSessionRegister));
        public string ButtonLabelSessionUnregister => GetAppText(nameof(this.ButtonLabelSessionUnregister));
        public string ButtonLabelSessionAddToWaitlist => GetAppText(nameof(this.ButtonLabelSessionAddToWaitlist));
        public string ButtonLabelSessionRemoveFromWaitlist => GetAppText(nameof(this.ButtonLabelSessionRemoveFromWaitlist));

        public string ButtonLabelMarkAsSafe => GetAppText(nameof(this.ButtonLabelMarkAsSafe));
        public string ButtonLabelMyProfileShowInAttendees => GetAppText(nameof(this.ButtonLabelMyProfileShowInAttendees));
        public string ButtonLabelMyProfileShowInChat => GetAppText(nameof(this.ButtonLabelMyProfileShowInChat));

        public string ButtonLabelPhotoAdd => GetAppText(nameof(this.ButtonLabelPhotoAdd));
        public string ButtonLabelChatAdd => GetAppText(nameof(this.ButtonLabelChatAdd));

        public string ButtonLabelEmergencyCallNumber => GetAppText(nameof(this.ButtonLabelEmergencyCallNumber));
        public string ButtonLabelEmergencySendTextMessage => GetAppText(nameof(this.ButtonLabelEmergencySendTextMessage));
        public string ButtonLabelEmergencySendEmail => GetAppText(nameof(this.ButtonLabelEmergencySendEmail));

        public string ButtonLabelTapToCheckOut => GetAppText(nameof(this.ButtonLabelTapToCheckOut));
        public string ButtonLabelTapToCheckIn => GetAppText(nameof(this.ButtonLabelTapToCheckIn));
        public string ButtonLabelPhotoChooseExisting => GetAppText(nameof(this.ButtonLabelPhotoChooseExisting));
        public string ButtonLabelPhotoTakeNew => GetAppText(nameof(this.ButtonLabelPhotoTakeNew));

        public string ButtonLabelPhotoLike => GetAppText(nameof(this.ButtonLabelPhotoLike));
        public string ButtonLabelPhotoSave => GetAppText(nameof(this.ButtonLabelPhotoSave));
        public string ButtonLabelPhotoUnlike => GetAppText(nameof(this.ButtonLabelPhotoUnlike));
        public string ButtonLabelPhotoBack => GetAppText(nameof(this.ButtonLabelPhotoBack));
        public string ButtonLabelPhotoDelete => GetAppText(nameof(this.ButtonLabelPhotoDelete));

        public string ButtonLabelLoadMore => GetAppText(nameof(this.ButtonLabelLoadMore));

        public string ButtonLabelScanLeadRetrieval => GetAppText(nameof(this.ButtonLabelScanLeadRetrieval));
        public string ButtonLabelScanToContacts => GetAppText(nameof(this.ButtonLabelScanToContacts));
        public string ButtonLabelScanLinkedIn => GetAppText(nameof(this.ButtonLabelScanLinkedIn));


        public string PageNameEventLogin => GetAppText(nameof(this.PageNameEventLogin));
        public string PageNameForgotLogin => GetAppText(nameof(this.PageNameForgotLogin));
        public string PageNameConfirmProfile => GetAppText(nameof(this.PageNameConfirmProfile));

        public string PageNameAgendaDetails => GetAppText(nameof(this.PageNameAgendaDetails));
        public string PageNameActivityDetails => GetAppText(nameof(this.PageNameActivityDetails));
        public string PageNameSessionDetails => GetAppText(nameof(this.PageNameSessionDetails));

        public string PageNameHousingDetails => GetAppText(nameof(this.PageNameHousingDetails));
        public string PageNameTravelDetails => GetAppText(nameof(this.PageNameTravelDetails));

        public string PageNameAttendeeDetails => GetAppText(nameof(this.PageNameAttendeeDetails));
        public string PageNameExhibitorDetails => GetAppText(nameof(this.PageNameExhibitorDetails));
        public string PageNameSpeakerDetails => GetAppText(nameof(this.PageNameSpeakerDetails));
        public string PageNameSponsorDetails => GetAppText(nameof(this.PageNameSponsorDetails));

        public string PageNameRegistrantList => GetAppText(nameof(this.PageNameRegistrantList));
        public string PageNameRegistrantDetails => GetAppText(nameof(this.PageNameRegistrantDetails));

        public string PageNameLocation => GetAppText(nameof(this.PageNameLocation));

        public string PageNameChatDetails => GetAppText(nameof(this.PageNameChatDetails));

        
        /// <summary>
        /// During validation of a non-first language, any of these without its own value for that
        /// exact language reads as a single space and is reported missing for that language, even
        /// when default text exists.
        /// </summary>
        public string PopupSelectOption => GetAppText(nameof(this.PopupSelectOption));

        public string PopupNoEventCodeTitle => GetAppText(nameof(this.PopupNoEventCodeTitle));
        public string PopupNoEventCodeMessage => GetAppText(nameof(this.PopupNoEventCodeMessage));

        public string PopupEventNotYetOpenTitle => GetAppText(nameof(this.PopupEventNotYetOpenTitle));
        public string PopupEventNotYetOpenMessage => GetAppText(nameof(this.PopupEventNotYetOpenMessage));

        public string PopupEventSelectClosedTitle => GetAppText(nameof(this.PopupEventSelectClosedTitle));
        public string PopupEventSelectClosedMessage => GetAppText(nameof(this.PopupEventSelectClosedMessage));

        public string PopupEventSelectFindFailTitle => GetAppText(nameof(this.PopupEventSelectFindFailTitle));
        public string PopupEventSelectFindFailMessage => GetAppText(nameof(this.PopupEventSelectFindFailMessage));

        public string PopupNetworkTimeoutTitle => GetAppText(nameof(this.PopupNetworkTimeoutTitle));
        public string PopupNetworkTimeoutMessage => GetAppText(nameof(this.PopupNetworkTimeoutMessage));

        public string PopupNetworkNoConnectionTitle => GetAppText(nameof(this.PopupNetworkNoConnectionTitle));
        public string PopupNetworkNoConnectionMessage => GetAppText(nameof(this.PopupNetworkNoConnectionMessage));

        public string PopupNetworkNoSocialFeedConnectionTitle => GetAppText(nameof(this.PopupNetworkNoSocialFeedConnectionTitle));
        public string PopupNetworkNoChatConnectionTitle => GetAppText(nameof(this.PopupNetworkNoChatConnectionTitle));

        public string PopupCalendarNoPermissionTitle => GetAppText(nameof(this.PopupCalendarNoPermissionTitle));
        public string PopupCalendarNoPermissionMessage => GetAppText(nameof(this.PopupCalendarNoPermissionMessage));

        public string PopupCalendarAddItemSuccessTitle => GetAppText(nameof(this.PopupCalendarAddItemSuccessTitle));
        public string PopupCalendarAddItemSuccessMessage => GetAppText(nameof(this.PopupCalendarAddItemSuccessMessage));

        public string PopupNoCalendarTitle => GetAppText(nameof(this.PopupNoCalendarTitle));
        public string PopupNoCalendarMessage => GetAppText(nameof(this.PopupNoCalendarMessage));

        public string PopupCalendarAddItemFailTitle => GetAppText(nameof(this.PopupCalendarAddItemFailTitle));
        public string PopupCalendarAddItemFailMessage => GetAppText(nameof(this.PopupCalendarAddItemFailMessage));

        public string PopupNoRatingTitle => GetAppText(nameof(this.PopupNoRatingTitle));
        public string PopupNoRatingMessage => GetAppText(nameof(this.PopupNoRatingMessage));

        public string PopupRatingSuccessTitle => GetAppText(nameof(this.PopupRatingSuccessTitle));
        public string PopupRatingSuccessMessage => GetAppText(nameof(this.PopupRatingSuccessMessage));
        public string PopupRatingSuccessUpdateMessage => GetAppText(nameof(this.PopupRatingSuccessUpdateMessage));

        public string PopupRatingFailTitle => GetAppText(nameof(this.PopupRatingFailTitle));
        public string PopupRatingFailMessage => GetAppText(nameof(this.PopupRatingFailMessage));

        public string PopupLaunchChatFailTitle => GetAppText(nameof(this.PopupLaunchChatFailTitle));
        public string PopupLaunchChatFailMessage => GetAppText(nameof(this.PopupLaunchChatFailMessage));

        public string PopupLaunchEmailFailTitle => GetAppText(nameof(this.PopupLaunchEmailFailTitle));
        public string PopupLaunchEmailFailMessage => GetAppText(nameof(this.PopupLaunchEmailFailMessage));

        public string PopupLaunchPhoneCallFailTitle => GetAppText(nameof(this.PopupLaunchPhoneCallFailTitle));
        public string PopupLaunchPhoneCallFailMessage => GetAppText(nameof(this.PopupLaunchPhoneCallFailMessage));

        public string PopupLaunchTextMessageFailTitle => GetAppText(nameof(this.PopupLaunchTextMessageFailTitle));
        public string PopupLaunchTextMessageFailMessage => GetAppText(nameof(this.PopupLaunchTextMessageFailMessage));

        public string PopupLaunchMapFailTitle => GetAppText(nameof(this.PopupLaunchMapFailTitle));
        public string PopupLaunchMapFailMessage => GetAppText(nameof(this.PopupLaunchMapFailMessage));

        public string PopupLaunchUrlFailTitle => GetAppText(nameof(this.PopupLaunchUrlFailTitle));
        public string PopupLaunchUrlFailMessage => GetAppText(nameof(this.PopupLaunchUrlFailMessage));

        public string PopupEventLoginNoCredentialsTitle => GetAppText(nameof(this.PopupEventLoginNoCredentialsTitle));
        public string PopupEventLoginNoCredentialsMessage => GetAppText(nameof(this.PopupEventLoginNoCredentialsMessage));

        public string PopupEventLoginFailTitle => GetAppText(nameof(this.PopupEventLoginFailTitle));
        public string PopupEventLoginFailMessage => GetAppText(nameof(this.PopupEventLoginFailMessage));

        public string PopupNoUrlTitle => GetAppText(nameof(this.PopupNoUrlTitle));
        public string PopupNoUrlMessage => GetAppText(nameof(this.PopupNoUrlMessage));
        public string PopupUrlNavigationFailTitle => GetAppText(nameof(this.PopupUrlNavigationFailTitle));
        public string PopupUrlNavigationFailMessage => GetAppText(nameof(this.PopupUrlNavigationFailMessage));

        public string PopupRecoverLoginNoEmailTitle => GetAppText(nameof(this.PopupRecoverLoginNoEmailTitle));
        public string PopupRecoverLoginNoEmailMessage => GetAppText(nameof(this.PopupRecoverLoginNoEmailMessage));
        public string PopupRecoverLoginSuccessTitle => GetAppText(nameof(this.PopupRecoverLoginSuccessTitle));
        public string PopupRecoverLoginSuccessMessage => GetAppText(nameof(this.PopupRecoverLoginSuccessMessage));
        public string PopupRecoverLoginFailTitle => GetAppText(nameof(this.PopupRecoverLoginFailTitle));
        public string PopupRecoverLoginFailMessage => GetAppText(nameof(this.PopupRecoverLoginFailMessage));

        public string PopupMyProfileConfirmUpdateSuccessTitle => GetAppText(nameof(this.PopupMyProfileConfirmUpdateSuccessTitle));
        public string PopupMyProfileConfirmSuccessMessage => GetAppText(nameof(this.PopupMyProfileConfirmSuccessMessage));
        public string PopupMyProfileUpdateSuccessMessage => GetAppText(nameof(this.PopupMyProfileUpdateSuccessMessage));

        public string PopupMyProfileConfirmUpdateFailTitle => GetAppText(nameof(this.PopupMyProfileConfirmUpdateFailTitle));
        public string PopupMyProfileConfirmFailMessage => GetAppText(nameof(this.PopupMyProfileConfirmFailMessage));
        public string PopupMyProfileUpdateFailMessage => GetAppText(nameof(this.PopupMyProfileUpdateFailMessage));

        public string PopupMyProfileConfirmUpdateFailWithPhotoTitle => GetAppText(nameof(this.PopupMyProfileConfirmUpdateFailWithPhotoTitle));
        public string PopupMyProfileConfirmFailWithPhotoMessage => GetAppText(nameof(this.PopupMyProfileConfirmFailWithPhotoMessage));
        public string PopupMyProfileUpdateFailWithPhotoMessage => GetAppText(nameof(this.PopupMyProfileUpdateFailWithPhotoMessage));

        public string PopupMyProfileConfirmUpdateSuccessNoPhotoTitle => GetAppText(nameof(this.PopupMyProfileConfirmUpdateSuccessNoPhotoTitle));
        public string PopupMyProfileConfirmSuccessNoPhotoMessage => GetAppText(nameof(this.PopupMyProfileConfirmSuccessNoPhotoMessage));
        public string PopupMyProfileUpdateSuccessNoPhotoMessage => GetAppText(nameof(this.PopupMyProfileUpdateSuccessNoPhotoMessage));

        public string PopupStorageNoPermissionTitle => GetAppText(nameof(this.PopupStorageNoPermissionTitle));
        public string PopupStorageNoPermissionMessage => GetAppText(nameof(this.PopupStorageNoPermissionMessage));
        public string PopupStorageUnavailableTitle => GetAppText(nameof(this.PopupStorageUnavailableTitle));
        public string PopupStorageUnavailableMessage => GetAppText(nameof(this.PopupStorageUnavailableMessage));

        public string PopupPhotoSelectFailTitle => GetAppText(nameof(this.PopupPhotoSelectFailTitle));
        public string PopupPhotoSelectFailMessage => GetAppText(nameof(this.PopupPhotoSelectFailMessage));

        public string PopupCameraNoPermissionTitle => GetAppText(nameof(this.PopupCameraNoPermissionTitle));
        public string PopupCameraNoPermissionMessage => GetAppText(nameof(this.PopupCameraNoPermissionMessage));
        public string PopupCameraUnavailableTitle => GetAppText(nameof(this.PopupCameraUnavailableTitle));
        public string PopupCameraUnavailableMessage => GetAppText(nameof(this.PopupCameraUnavailableMessage));

        public string PopupCameraFailTitle => GetAppText(nameof(this.PopupCameraFailTitle));
        public string PopupCameraFailMessage => GetAppText(nameof(this.PopupCameraFailMessage));

        public string PopupPhotoSaveSuccessTitle => GetAppText(nameof(this.PopupPhotoSaveSuccessTitle));
        public string PopupPhotoSaveSuccessMessage => GetAppText(nameof(this.PopupPhotoSaveSuccessMessage));

        public string PopupPhotoSaveFailTitle => GetAppText(nameof(this.PopupPhotoSaveFailTitle));
        public string PopupPhotoSaveFailMessage => GetAppText(nameof(this.PopupPhotoSaveFailMessage));
        public string PopupPhotoUploadFailTitle => GetAppText(nameof(this.PopupPhotoUploadFailTitle));
        public string PopupPhotoUploadFailMessage => GetAppText(nameof(this.PopupPhotoUploadFailMessage));
        public string PopupPhotoDeleteFailTitle => GetAppText(nameof(this.PopupPhotoDeleteFailTitle));
        public string PopupPhotoDeleteFailMessage => GetAppText(nameof(this.PopupPhotoDeleteFailMessage));

        public string PopupSessionRegistrationDisabledTitle => GetAppText(nameof(this.PopupSessionRegistrationDisabledTitle));
        public string PopupSessionRegistrationDisabledMessage => GetAppText(nameof(this.PopupSessionRegistrationDisabledMessage));

        public string PopupSessionRegistrationExpiredTitle => GetAppText(nameof(this.PopupSessionRegistrationExpiredTitle));
        public string PopupSessionRegistrationExpiredMessage => GetAppText(nameof(this.PopupSessionRegistrationExpiredMessage));

        public string PopupSessionRegistrationSuccessTitle => GetAppText(nameof(this.PopupSessionRegistrationSuccessTitle));
        public string PopupSessionRegistrationSuccessRegisterMessage => GetAppText(nameof(this.PopupSessionRegistrationSuccessRegisterMessage));
        /// <summary>
        /// Each fragment is a separate key, so each is looked up, validated and reported missing on
        /// its own.
        /// </summary>
        public string PopupSessionRegistrationSuccessWaitlistPositionPrefix => GetAppText(nameof(this.PopupSessionRegistrationSuccessWaitlistPositionPrefix));
        public string PopupSessionRegistrationSuccessWaitlistPositionConjunction => GetAppText(nameof(this.PopupSessionRegistrationSuccessWaitlistPositionConjunction));
        public string PopupSessionRegistrationSuccessWaitlistFallbackMessage => GetAppText(nameof(this.PopupSessionRegistrationSuccessWaitlistFallbackMessage));
        public string PopupSessionRegistrationSuccessUnregisterMessage => GetAppText(nameof(this.PopupSessionRegistrationSuccessUnregisterMessage));
        public string PopupSessionRegistrationSuccessUnwaitlistMessage => GetAppText(nameof(this.PopupSessionRegistrationSuccessUnwaitlistMessage));

        public string PopupSessionRegistrationFailTitle => GetAppText(nameof(this.PopupSessionRegistrationFailTitle));
        public string PopupSessionRegistrationFailRegisterMessage => GetAppText(nameof(this.PopupSessionRegistrationFailRegisterMessage));
        public string PopupSessionRegistrationFailWaitlistMessage => GetAppText(nameof(this.PopupSessionRegistrationFailWaitlistMessage));
        public string PopupSessionRegistrationFailUnregisterMessage => GetAppText(nameof(this.PopupSessionRegistrationFailUnregisterMessage));
        public string PopupSessionRegistrationFailUnwaitlistMessage => GetAppText(nameof(this.PopupSessionRegistrationFailUnwaitlistMessage));

        public string PopupSafeStatusUpdateFailTitle => GetAppText(nameof(this.PopupSafeStatusUpdateFailTitle));
        public string PopupSafeStatusUpdateFailMessage => GetAppText(nameof(this.PopupSafeStatusUpdateFailMessage));

        public string PopupConfirmationNumberMissingTitle => GetAppText(nameof(this.PopupConfirmationNumberMissingTitle));
        public string PopupConfirmationNumberMissingMessage => GetAppText(nameof(this.PopupConfirmationNumberMissingMessage));

        public string PopupRegistrantNameMissingTitle => GetAppText(nameof(this.PopupRegistrantNameMissingTitle));
        public string PopupRegistrantNameMissingMessage => GetAppText(nameof(this.PopupRegistrantNameMissingMessage));

        public string PopupRegistrantNotFoundTitle => GetAppText(nameof(this.PopupRegistrantNotFoundTitle));
        public string PopupRegistrantNotFoundMessage => GetAppText(nameof(this.PopupRegistrantNotFoundMessage));

        public string PopupSocialFeedImageSizeTitle => GetAppText(nameof(this.PopupSocialFeedImageSizeTitle));
        public string PopupSocialFeedImageSizeMessage => GetAppText(nameof(this.PopupSocialFeedImageSizeMessage));

        public string PopupSocialFeedFlagTitle => GetAppText(nameof(this.PopupSocialFeedFlagTitle));
        public string PopupSocialFeedAddFlagMessage => GetAppText(nameof(this.PopupSocialFeedAddFlagMessage));
        public string PopupSocialFeedRemoveFlagMessage => GetAppText(nameof(this.PopupSocialFeedRemoveFlagMessage));

        public string PopupSocialFeedDeletePostTitle => GetAppText(nameof(this.PopupSocialFeedDeletePostTitle));
        public string PopupSocialFeedDeletePostMessage => GetAppText(nameof(this.PopupSocialFeedDeletePostMessage));

        public string PopupSocialFeedPostCommented => GetAppText(nameof(this.PopupSocialFeedPostCommented));
        public string PopupSocialFeedPostLiked => GetAppText(nameof(this.PopupSocialFeedPostLiked));

        public string PopupChatDeleteConversationTitle => GetAppText(nameof(this.PopupChatDeleteConversationTitle));
        public string PopupChatDeleteConversationMessage => GetAppText(nameof(this.PopupChatDeleteConversationMessage));

        public string PopupChatDeleteMessageTitle => GetAppText(nameof(this.PopupChatDeleteMessageTitle));
        public string PopupChatDeleteMessageMessage => GetAppText(nameof(this.PopupChatDeleteMessageMessage));

        public string PopupChatNewMessages => GetAppText(nameof(this.PopupChatNewMessages));

        public string PopupLinkedInMissingTitle => GetAppText(nameof(this.PopupLinkedInMissingTitle)); 
        public string PopupLinkedInMissingMessage => GetAppText(nameof(this.PopupLinkedInMissingMessage));

        /// <summary>
        /// Read on every access with no caching, so text merged by UpdateAppLanguages appears on
        /// the next read of these properties.
        /// </summary>
        public string ScreenUpdateEventSelect => GetAppText(nameof(this.ScreenUpdateEventSelect));
        public string ScreenUpdateEventLogin => GetAppText(nameof(this.ScreenUpdateEventLogin));
        public string ScreenUpdateEventDataUpdate => GetAppText(nameof(this.ScreenUpdateEventDataUpdate));
        public string ScreenUpdateRecoveringLogin => GetAppText(nameof(this.ScreenUpdateRecoveringLogin));
        public string ScreenUpdateMyProfileUpdate => GetAppText(nameof(this.ScreenUpdateMyProfileUpdate));
        public string ScreenUpdateMyProfileConfirm => GetAppText(nameof(this.ScreenUpdateMyProfileConfirm));
        public string ScreenUpdatePageRefreshPrefix => GetAppText(nameof(this.ScreenUpdatePageRefreshPrefix));
        public string ScreenUpdatePageRefreshGenericContent => GetAppText(nameof(this.ScreenUpdatePageRefreshGenericContent));
        public string ScreenUpdatePageRefreshWebSuffix => GetAppText(nameof(this.ScreenUpdatePageRefreshWebSuffix));

        public string ScreenUpdateSessionOpen => GetAppText(nameof(this.ScreenUpdateSessionOpen));
        public string ScreenUpdateSessionWaitlistOpen => GetAppText(nameof(this.ScreenUpdateSessionWaitlistOpen));
        public string ScreenUpdateSessionConfirmed => GetAppText(nameof(this.ScreenUpdateSessionConfirmed));
        public string ScreenUpdateSessionWaitlisted => GetAppText(nameof(this.ScreenUpdateSessionWaitlisted));

        public string ScreenUpdateSearching => GetAppText(nameof(this.ScreenUpdateSearching));
        public string ScreenUpdateCheckingIn => GetAppText(nameof(this.ScreenUpdateCheckingIn));
        public string ScreenUpdateCheckingOut => GetAppText(nameof(this.ScreenUpdateCheckingOut));

        public string ScreenMessageEventSelect => GetAppText(nameof(this.ScreenMessageEventSelect));
        public string ScreenMessageEventLogin => GetAppText(nameof(this.ScreenMessageEventLogin));
        public string ScreenMessageForgotLogin => GetAppText(nameof(this.ScreenMessageForgotLogin));
        public string ScreenMessageAdminLogin => GetAppText(nameof(this.ScreenMessageAdminLogin));

        public string ScreenMessageMapsNoMaps => GetAppText(nameof(this.ScreenMessageMapsNoMaps));

        public string ScreenMessageNoPhotos => GetAppText(nameof(this.ScreenMessageNoPhotos));
        public string ScreenMessageNoDetails => GetAppText(nameof(this.ScreenMessageNoDetails));

        public string ScreenMessageHttpErrorTitle => GetAppText(nameof(this.ScreenMessageHttpErrorTitle));
        public string ScreenMessageHttpErrorMessagePrefix => GetAppText(nameof(this.ScreenMessageHttpErrorMessagePrefix));
        public string ScreenMessageHttpUrlMissingOrInvalid => GetAppText(nameof(this.ScreenMessageHttpUrlMissingOrInvalid));
        public string ScreenMessageHttpTimeoutTitle => GetAppText(nameof(this.ScreenMessageHttpTimeoutTitle));
        public string ScreenMessageHttpTimeoutMessagePrefix => GetAppText(nameof(this.ScreenMessageHttpTimeoutMessagePrefix));

        public string ScreenMessageSessionStatusOpen => GetAppText(nameof(this.ScreenMessageSessionStatusOpen));
        public string ScreenMessageSessionStatusConfirmed => GetAppText(nameof(this.ScreenMessageSessionStatusConfirmed));
        public string ScreenMessageSessionStatusFull => GetAppText(nameof(this.ScreenMessageSessionStatusFull));
        public string ScreenMessageSessionStatusWaitlistOpen => GetAppText(nameof(this.ScreenMessageSessionStatusWaitlistOpen));
        public string ScreenMessageSessionStatusWaitlistPositionPrefix => GetAppText(nameof(this.ScreenMessageSessionStatusWaitlistPositionPrefix));
        /// <summary>
        /// The resource key is this property name exactly as written, so the stored ResourceID must
        /// match that spelling, ignoring only case and surrounding whitespace.
        /// </summary>
        public string ScreenMessageSessionStatusWaitlistPositionConjuction => GetAppText(nameof(this.ScreenMessageSessionStatusWaitlistPositionConjuction));
        public string ScreenMessageSessionStatusWaitlistFallback => GetAppText(nameof(this.ScreenMessageSessionStatusWaitlistFallback));

        public string ScreenMessageEmergencyText => GetAppText(nameof(this.ScreenMessageEmergencyText));
        public string ScreenMessageEmergencyNumbers => GetAppText(nameof(this.ScreenMessageEmergencyNumbers));
        public string ScreenMessageMarkAsSafe => GetAppText(nameof(this.ScreenMessageMarkAsSafe));
        public string ScreenMessageEmergencyMessagePrefix => GetAppText(nameof(this.ScreenMessageEmergencyMessagePrefix));
        public string ScreenMessageEmergencyMessageSuffix => GetAppText(nameof(this.ScreenMessageEmergencyMessageSuffix));

        public string ScreenMessageScanBadge => GetAppText(nameof(this.ScreenMessageScanBadge));
        public string ScreenMessageInvalidConfirmationNumber => GetAppText(nameof(this.ScreenMessageInvalidConfirmationNumber));
        public string ScreenMessageUnknownName => GetAppText(nameof(this.ScreenMessageUnknownName));
        public string ScreenMessageCheckInSuccess => GetAppText(nameof(this.ScreenMessageCheckInSuccess));
        public string ScreenMessageRegistrantListInstructions => GetAppText(nameof(this.ScreenMessageRegistrantListInstructions));
        public string ScreenMessageCheckedIn => GetAppText(nameof(this.ScreenMessageCheckedIn));
        public string ScreenMessageNotCheckedIn => GetAppText(nameof(this.ScreenMessageNotCheckedIn));
        
        public string ScreenLabelDocuments => GetAppText(nameof(this.ScreenLabelDocuments));
        public string ScreenLabelSponsors => GetAppText(nameof(this.ScreenLabelSponsors));

        public string ScreenMessageLeadRetrievalSuccess => GetAppText(nameof(this.ScreenMessageLeadRetrievalSuccess));
        public string ScreenMessageLeadRetrievalFailure => GetAppText(nameof(this.ScreenMessageLeadRetrievalFailure));

        public string ScreenLabelVersionNumber => GetAppText(nameof(this.ScreenLabelVersionNumber));

        public string ScreenLabelSearch => GetAppText(nameof(this.ScreenLabelSearch));

        public string ScreenLabelLoginConfirmationNumber => GetAppText(nameof(this.ScreenLabelLoginConfirmationNumber));
        public string ScreenLabelLoginEmailAddress => GetAppText(nameof(this.ScreenLabelLoginEmailAddress));
        public string ScreenLabelLoginEmployeeId => GetAppText(nameof(this.ScreenLabelLoginEmployeeId));
        public string ScreenLabelLoginLastName => GetAppText(nameof(this.ScreenLabelLoginLastName));
        public string ScreenLabelLoginUsername => GetAppText(nameof(this.ScreenLabelLoginUsername));
        public string ScreenLabelLoginPassword => GetAppText(nameof(this.ScreenLabelLoginPassword));

        public string ScreenLabelMyProfilePreferredFirstName => GetAppText(nameof(this.ScreenLabelMyProfilePreferredFirstName));
        public string ScreenLabelMyProfileLinkedInUrl => GetAppText(nameof(this.ScreenLabelMyProfileLinkedInUrl));

        public string ScreenLabelMyScheduleArrivingFlight => GetAppText(nameof(this.ScreenLabelMyScheduleArrivingFlight));
        public string ScreenLabelMyScheduleArrivingFlights => GetAppText(nameof(this.ScreenLabelMyScheduleArrivingFlights));
        public string ScreenLabelMyScheduleDepartingFlight => GetAppText(nameof(this.ScreenLabelMyScheduleDepartingFlight));
        public string ScreenLabelMyScheduleDepartingFlights => GetAppText(nameof(this.ScreenLabelMyScheduleDepartingFlights));
        public string ScreenLabelMyScheduleHotelCheckIn => GetAppText(nameof(this.ScreenLabelMyScheduleHotelCheckIn));
        public string ScreenLabelMyScheduleHotelCheckOut => GetAppText(nameof(this.ScreenLabelMyScheduleHotelCheckOut));

        public string ScreenLabelCheckInTotalRegistrants => GetAppText(nameof(this.ScreenLabelCheckInTotalRegistrants));
        public string ScreenLabelCheckInTotalCheckedIn => GetAppText(nameof(this.ScreenLabelCheckInTotalCheckedIn));
        public string ScreenLabelCheckInTotalRemaining => GetAppText(nameof(this.ScreenLabelCheckInTotalRemaining));

        public string ScreenLabelEnterConfirmationNumber => GetAppText(nameof(this.ScreenLabelEnterConfirmationNumber));

        public string ScreenLabelNoPictureAvailable => GetAppText(nameof(this.ScreenLabelNoPictureAvailable));

        public string ScreenLabelEnterRegistrantSearchCriteria => GetAppText(nameof(this.ScreenLabelEnterRegistrantSearchCriteria));
        public string ScreenLabelRegistrantName => GetAppText(nameof(this.ScreenLabelRegistrantName));
        public string ScreenLabelFirstName => GetAppText(nameof(this.ScreenLabelFirstName));
        public string ScreenLabelLastName => GetAppText(nameof(this.ScreenLabelLastName));
        public string ScreenLabelTravelDeparture => GetAppText(nameof(this.ScreenLabelTravelDeparture));
        public string ScreenLabelTravelItinerary => GetAppText(nameof(this.ScreenLabelTravelItinerary));
        public string ScreenLabelTravelFlight => GetAppText(nameof(this.ScreenLabelTravelFlight));
        public string ScreenLabelTravelRoute => GetAppText(nameof(this.ScreenLabelTravelRoute));
        public string ScreenLabelTravelDepart => GetAppText(nameof(this.ScreenLabelTravelDepart));
        public string ScreenLabelTravelArrive => GetAppText(nameof(this.ScreenLabelTravelArrive));

        public string ScreenLabelNewMessagePlaceholder => GetAppText(nameof(this.ScreenLabelNewMessagePlaceholder));
        public string ScreenLabelNewPostPlaceholder => GetAppText(nameof(this.ScreenLabelNewPostPlaceholder));
        public string ScreenLabelNewCommentPlaceholder => GetAppText(nameof(this.ScreenLabelNewCommentPlaceholder));

        public string ScreenLabelScanNotes => GetAppText(nameof(this.ScreenLabelScanNotes));

        /// <summary>
        /// Validation reads properties in the order reflection returns them, which is not
        /// guaranteed to follow declaration order, so names in the report may not appear in the
        /// order they are declared here.
        /// </summary>
        public string MenuLabelEventAbout => GetAppText(nameof(this.MenuLabelEventAbout));
        public string MenuLabelEventRefreshData => GetAppText(nameof(this.MenuLabelEventRefreshData));
        public string MenuLabelEventLogOut => GetAppText(nameof(this.MenuLabelEventLogOut));
        #endregion App Language Methods        
    }
}
