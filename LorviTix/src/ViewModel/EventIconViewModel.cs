/*
 * Supplies every icon the pages bind to as a FontIconViewModel. Only the back arrow comes from the
 * event's icon model, which is replaced by a default when null. The others are fixed glyph codes
 * in one of three font families, built through Glyph. The same code can appear in two families,
 * and some names share one glyph exactly.
 */
using LorviTix.Model;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// The icons of the app, as glyphs of its icon fonts; the back arrow is the event's own.
    /// </summary>
    public class EventIconViewModel
    {
        public EventIconViewModel(EventIconModel model)
        {
            // A null model falls back to a new EventIconModel, so NavBack is always built.
            NavBack = new FontIconViewModel((model ?? new EventIconModel()).NavBack);
        }

        public FontIconViewModel NavBack { get; }

        /// <summary>
        /// These are get-only auto-properties, so each glyph is built once when the view model is
        /// created and then shared by every binding to it.
        /// </summary>
        public FontIconViewModel Activity { get; } = Glyph(0xF133, FontIconFamily.Solid);

        public FontIconViewModel Add { get; } = Glyph(0xF067, FontIconFamily.Solid);

        public FontIconViewModel AddComment { get; } = Glyph(0xF075, FontIconFamily.Regular);

        public FontIconViewModel Admin { get; } = Glyph(0xF505, FontIconFamily.Solid);

        public FontIconViewModel Agenda { get; } = Glyph(0xF073, FontIconFamily.Solid);

        public FontIconViewModel Attendee { get; } = Glyph(0xF0C0, FontIconFamily.Solid);

        public FontIconViewModel Camera { get; } = Glyph(0xF030, FontIconFamily.Solid);

        public FontIconViewModel Cancel { get; } = Glyph(0xF00D, FontIconFamily.Solid);

        public FontIconViewModel Chat { get; } = Glyph(0xF086, FontIconFamily.Solid);

        public FontIconViewModel Collapse { get; } = Glyph(0xF077, FontIconFamily.Solid);

        public FontIconViewModel Confirm { get; } = Glyph(0xF00C, FontIconFamily.Solid);

        /// <summary>
        /// Date reuses Activity's code, in the Regular family instead of Solid.
        /// </summary>
        public FontIconViewModel Date { get; } = Glyph(0xF133, FontIconFamily.Regular);

        public FontIconViewModel Delete { get; } = Glyph(0xF2ED, FontIconFamily.Solid);

        public FontIconViewModel Email { get; } = Glyph(0xF0E0, FontIconFamily.Solid);

        /// <summary>
        /// EmptyStar and FullStar share one code; only the family differs, Regular for empty and
        /// Solid for full.
        /// </summary>
        public FontIconViewModel EmptyStar { get; } = Glyph(0xF005, FontIconFamily.Regular);

        public FontIconViewModel Exhibitor { get; } = Glyph(0xF54E, FontIconFamily.Solid);

        public FontIconViewModel Facebook { get; } = Glyph(0xF39E, FontIconFamily.Brands);

        public FontIconViewModel File { get; } = Glyph(0xF15B, FontIconFamily.Solid);

        public FontIconViewModel Flag { get; } = Glyph(0xF024, FontIconFamily.Solid);

        public FontIconViewModel ForgotLogin { get; } = Glyph(0xF084, FontIconFamily.Solid);

        public FontIconViewModel FullStar { get; } = Glyph(0xF005, FontIconFamily.Solid);

        public FontIconViewModel Housing { get; } = Glyph(0xF594, FontIconFamily.Solid);

        public FontIconViewModel Information { get; } = Glyph(0xF05A, FontIconFamily.Solid);

        public FontIconViewModel Instagram { get; } = Glyph(0xF16D, FontIconFamily.Brands);

        public FontIconViewModel Like { get; } = Glyph(0xF164, FontIconFamily.Solid);

        public FontIconViewModel LinkedIn { get; } = Glyph(0xF0E1, FontIconFamily.Brands);

        public FontIconViewModel Location { get; } = Glyph(0xF3C5, FontIconFamily.Solid);

        public FontIconViewModel MapLink { get; } = Glyph(0xF279, FontIconFamily.Solid);

        /// <summary>
        /// Maps and MapLink share a code and differ only in family.
        /// </summary>
        public FontIconViewModel Maps { get; } = Glyph(0xF279, FontIconFamily.Regular);

        public FontIconViewModel Minus { get; } = Glyph(0xF068, FontIconFamily.Solid);

        public FontIconViewModel MyProfile { get; } = Glyph(0xF007, FontIconFamily.Solid);

        /// <summary>
        /// NoComments has the same code and family as AddComment, so the two look alike.
        /// </summary>
        public FontIconViewModel NoComments { get; } = Glyph(0xF075, FontIconFamily.Regular);

        /// <summary>
        /// NoFlag and NoLike reuse the Flag and Like codes in the Regular family.
        /// </summary>
        public FontIconViewModel NoFlag { get; } = Glyph(0xF024, FontIconFamily.Regular);

        public FontIconViewModel NoLike { get; } = Glyph(0xF164, FontIconFamily.Regular);

        public FontIconViewModel PhoneCall { get; } = Glyph(0xF095, FontIconFamily.Solid);

        /// <summary>
        /// Plus repeats Add exactly.
        /// </summary>
        public FontIconViewModel Plus { get; } = Glyph(0xF067, FontIconFamily.Solid);

        public FontIconViewModel Post { get; } = Glyph(0xF1D8, FontIconFamily.Solid);

        public FontIconViewModel Question { get; } = Glyph(0xF059, FontIconFamily.Solid);

        public FontIconViewModel RegistrationConfirmed { get; } = Glyph(0xF058, FontIconFamily.Solid);

        public FontIconViewModel RegistrationFull { get; } = Glyph(0xF05E, FontIconFamily.Solid);

        public FontIconViewModel RegistrationOpen { get; } = Glyph(0xF111, FontIconFamily.Regular);

        /// <summary>
        /// Both wait-list icons and Time use one code: the confirmed icon is Solid, while the open
        /// icon and Time are Regular.
        /// </summary>
        public FontIconViewModel RegistrationWaitlistConfirmed { get; } = Glyph(0xF017, FontIconFamily.Solid);

        public FontIconViewModel RegistrationWaitlistOpen { get; } = Glyph(0xF017, FontIconFamily.Regular);

        public FontIconViewModel Safe { get; } = Glyph(0xF3ED, FontIconFamily.Solid);

        /// <summary>
        /// SeeComments is identical to Chat.
        /// </summary>
        public FontIconViewModel SeeComments { get; } = Glyph(0xF086, FontIconFamily.Solid);

        public FontIconViewModel Sessions { get; } = Glyph(0xF51C, FontIconFamily.Solid);

        public FontIconViewModel Speaker { get; } = Glyph(0xF130, FontIconFamily.Solid);

        public FontIconViewModel Sponsor { get; } = Glyph(0xF521, FontIconFamily.Solid);

        public FontIconViewModel TextMessage { get; } = Glyph(0xF4AD, FontIconFamily.Solid);

        public FontIconViewModel Time { get; } = Glyph(0xF017, FontIconFamily.Regular);

        public FontIconViewModel Travel { get; } = Glyph(0xF072, FontIconFamily.Solid);

        public FontIconViewModel Twitter { get; } = Glyph(0xF099, FontIconFamily.Brands);

        public FontIconViewModel Upload { get; } = Glyph(0xF093, FontIconFamily.Solid);

        public FontIconViewModel UrlLink { get; } = Glyph(0xF0C1, FontIconFamily.Solid);

        /// <summary>
        /// The sizes are fixed numbers and are not taken from the event.
        /// </summary>
        public double StarIconSize => 30;

        public double CardIconSize => 24;

        public double MenuIconSize => 24;

        /// <summary>
        /// Wraps a code and family in a model and then a view model; the int is the glyph's code in
        /// that font.
        /// </summary>
        static FontIconViewModel Glyph(int iconCode, FontIconFamily fontFamily)
        {
            return new FontIconViewModel(new FontIconModel { IconCode = iconCode, FontFamily = fontFamily });
        }
    }
}
