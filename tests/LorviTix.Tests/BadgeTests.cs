/*
 * Drives the app through AppHarness and checks badge display, badge scanning, lead capture and
 * organizer check-in. Camera reads come from Driver.Scans, so each test queues its codes before
 * running the command that opens the scanner; the stub scanner dequeues one per scan and treats an
 * empty queue as a cancel. Results are checked three ways: in lines the Driver prints (WaitShown),
 * in view model state polled with Phone.WaitUntil, and in the event server's store, which is
 * always read or changed under app.Store.Lock. Failure paths are reached by pointing the event
 * model's ServerUrl at an address the tests treat as unreachable.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Headless;
using LorviTix.ViewModel;
using Xamarin.Forms;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.Net.Mobile.Forms;
using ZXing.QrCode;

namespace LorviTix.Tests
{
    /// <summary>
    /// My badge, scanning badges into contacts, LinkedIn and leads, and the organizer's
    /// check-in by scan, confirmation number and name.
    /// </summary>
    public class BadgeTests
    {
        /// <summary>Grace Hopper's badge as her phone shows it: she has no LinkedIn address.</summary>
        const string GraceBadge = "DEF67890,Grace Hopper,Rear Admiral,Navy,grace@demo.example,+15550112,";

        /// <summary>Reads the QR code of a bitmap file as a camera would.</summary>
        static string Decode(byte[] bitmap)
        {
            // Width and height are read at offsets 18 and 22 of the 54-byte header that ToBitmap
            // writes: 'B','M', file size, reserved and data offset take 2+4+4+4 = 14 bytes, the
            // 40-byte info header starts there with its own 4-byte size, then width at 18 and
            // height at 22.
            int width = System.BitConverter.ToInt32(bitmap, 18), height = System.BitConverter.ToInt32(bitmap, 22);
            // Four bytes per pixel, matching the 32-bit BGRA rows the writer emits.
            var pixels = new byte[width * height * 4];
            // The rows of the file run bottom-up.
            for (var row = 0; row < height; row++)
                System.Array.Copy(bitmap, 54 + (height - 1 - row) * width * 4, pixels, row * width * 4, width * 4);
            // BGRA32 matches the byte order of the copied rows; HybridBinarizer turns luminance
            // into black and white before the QR reader looks for a code.
            var source = new RGBLuminanceSource(pixels, width, height, RGBLuminanceSource.BitmapFormat.BGRA32);
            return new QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(source))).Text;
        }

        [Fact]
        public void MyBadgeIsAQrCodeOfMyContactCardAndMyLinkedInOpens()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var badge = app.Open<ScanViewModel>("My Badge");
            var view = app.Find<ZXingBarcodeImageView>("barcode");
            // Polled because the image is only drawn once BarcodeValue is set after the badge data
            // loads; the prefix check waits for the code of the logged-in badge, ABC12345.
            Assert.True(Phone.WaitUntil(() => view.Bitmap != null && Decode(view.Bitmap).StartsWith("ABC12345,")));
            Assert.Equal("ABC12345,Ada Lovelace,Engineer,Analytical Engines,ada@demo.example,+15550111,www.linkedin.com/in/ada-lovelace", Decode(view.Bitmap));
            app.Run(() => badge.NavigateToLinkedIn.Execute(null));
            app.WaitShown("[launcher] https://www.linkedin.com/in/ada-lovelace");
        }

        [Fact]
        public void AScannedBadgeIsSavedToContactsAndAnythingElseIsRefused()
        {
            using var app = new AppHarness();
            // Changed before login so the badge the app loads already has a comma in its company;
            // the last scan in this test feeds that badge back in.
            lock (app.Store.Lock)
                EventServer.Store.Profile(app.Store.Event(5), "ABC12345")["CompanyName"] = "Analytical Engines, Ltd";
            app.LogInAndConfirm();
            var badge = app.Open<ScanViewModel>("My Badge");
            // BarcodeData must be loaded here because the last step re-scans it.
            Assert.True(Phone.WaitUntil(() => badge.IsPersonToPersonScanningEnabled && badge.BarcodeData != null));
            // A URL that is not a badge is read by the camera but must open no notes dialog.
            Driver.Scans.Enqueue("https://not.a.badge/");
            app.Run(() => badge.ScanBarcodeCommand.Execute(null));
            app.WaitShown("[camera] read https://not.a.badge/");
            // Waiting for IsScanning to clear makes sure the scan was fully handled before
            // asserting the dialog stayed closed.
            Assert.True(Phone.WaitUntil(() => !badge.IsScanning));
            Assert.False(app.Run(() => badge.ShowScanNotesDialog));

            Driver.Scans.Enqueue(GraceBadge);
            app.Run(() => badge.ScanBarcodeCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => badge.ShowScanNotesDialog));
            app.Run(() =>
            {
                badge.ScanNotes = "Met at the keynote";
                badge.FinishScanCommand.Execute(null);
            });
            // The insert intent lists its extras in alphabetical order of key; Grace's empty
            // LinkedIn field adds nothing.
            app.WaitShown("[activity] android.intent.action.INSERT vnd.android.cursor.dir/raw_contact company=Navy, email=grace@demo.example, job_title=Rear Admiral, name=Grace Hopper, notes=Met at the keynote, phone=+15550112");

            // A badge whose company holds a comma keeps each field in its place.
            Driver.Scans.Enqueue(app.Run(() => badge.BarcodeData));
            // With "Analytical Engines, Ltd" as company, a naive comma split would shift Engineer
            // and the email one place over; the expected line shows each field where it belongs.
            app.Run(() => badge.ScanBarcodeCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => badge.ShowScanNotesDialog));
            app.Run(() => badge.FinishScanCommand.Execute(null));
            // No notes were typed this time, so the notes field falls back to a conference label
            // instead of staying empty.
            app.WaitShown("raw_contact company=Analytical Engines, Ltd, email=ada@demo.example, job_title=Engineer, name=Ada Lovelace, notes=Demo Conference 2026");
        }

        [Fact]
        public void AScannedBadgeOpensItsLinkedInOrSaysThereIsNone()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var badge = app.Open<ScanViewModel>("My Badge");
            Assert.True(Phone.WaitUntil(() => badge.BarcodeData != null));
            Driver.Scans.Enqueue(GraceBadge);
            app.Run(() => badge.ScanLinkedInCommand.Execute(null));
            // GraceBadge ends with an empty LinkedIn field, which gives the missing alert rather
            // than a launch.
            app.WaitShown("[alert] Linked In Missing");
            Driver.Scans.Enqueue("SPK00001,Alan Turing,Researcher,Bletchley Labs,alan@demo.example,,linkedin.com/in/alan");
            app.Run(() => badge.ScanLinkedInCommand.Execute(null));
            app.WaitShown("[launcher] https://linkedin.com/in/alan");
        }

        [Fact]
        public void AnExhibitorCapturesALeadWithNotesUnlessCancelled()
        {
            using var app = new AppHarness();
            // Logging in with an exhibitor confirmation number is what enables lead retrieval.
            app.LogInAndConfirm(credential1: "EXH00001");
            var badge = app.Open<ScanViewModel>("My Badge");
            Assert.True(app.Run(() => badge.IsLeadRetrievalEnabled));
            Driver.Scans.Enqueue(GraceBadge);
            app.Run(() => badge.ScanBarcodeCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => badge.ShowScanNotesDialog));
            // Cancelling must store nothing: the Single() below proves only the finished scan
            // became a lead.
            app.Run(() => badge.CancelScanCommand.Execute(null));

            Driver.Scans.Enqueue(GraceBadge);
            app.Run(() => badge.ScanBarcodeCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => badge.ShowScanNotesDialog));
            app.Run(() =>
            {
                badge.ScanNotes = "Wants a demo";
                badge.FinishScanCommand.Execute(null);
            });
            Assert.True(Phone.WaitUntil(() => badge.IsLeadRetrievalSuccess));
            lock (app.Store.Lock)
            {
                // The lead pairs the exhibitor's number with the scanned badge's number and the
                // typed notes.
                var lead = (JsonObject)app.Store.Event(5)["Leads"].AsArray().Single();
                Assert.Equal(("EXH00001", "DEF67890", "Wants a demo"), ((string)lead["ExhibitorConfirmationNumber"], (string)lead["ConfirmationNumber"], (string)lead["Comments"]));
            }

            // A lead the server cannot be reached for shows as failed.
            app.Run(() => ((LorviTix.Model.EventModel)EventViewModel.Current.GetModel()).ApiSettings.ServerUrl = "http://127.0.0.1:1/general/");
            Driver.Scans.Enqueue(GraceBadge);
            app.Run(() => badge.ScanBarcodeCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => badge.ShowScanNotesDialog));
            app.Run(() => badge.FinishScanCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => badge.IsLeadRetrievalFailure));
        }

        static CheckInViewModel OpenCheckIn(AppHarness app)
        {
            app.LogInAsOrganizer();
            var checkIn = app.Open<CheckInViewModel>("Check-In");
            // Waiting for all six registrants to load keeps the totals used below from being read
            // too early.
            Assert.True(Phone.WaitUntil(() => checkIn.TotalRegistered == 6));
            return checkIn;
        }

        [Fact]
        public void TheOrganizerChecksInBadgesOneByOneOrContinuouslyAndTheTotalsFollow()
        {
            using var app = new AppHarness();
            var checkIn = OpenCheckIn(app);
            // Kept as a baseline because some registrants may already be checked in, so later
            // totals are checked relative to it.
            var checkedIn = app.Run(() => checkIn.TotalCheckedIn);
            // An unknown confirmation number fails with a message, and ConfirmFailureCommand
            // dismisses it before the next scan.
            Driver.Scans.Enqueue("ZZZ99999,Nobody");
            app.Run(() => checkIn.ScanBarcodesCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => checkIn.IsCheckInFailure));
            Assert.Equal("Invalid confirmation number.", app.Run(() => checkIn.CheckInResultMessage));
            app.Run(() => checkIn.ConfirmFailureCommand.Execute(null));

            Driver.Scans.Enqueue(GraceBadge);
            app.Run(() => checkIn.ScanBarcodesCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => checkIn.IsCheckInSuccess));
            Assert.Equal("Grace Hopper", app.Run(() => checkIn.RegistrantName));
            app.Run(() => checkIn.ConfirmSuccessCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => checkIn.TotalCheckedIn == checkedIn + 1));

            // In continuous mode the scanner reopens after each read until the queue runs dry and
            // the stub reports a cancel, which ends the loop.
            app.Run(() => checkIn.IsContinuousScanningEnabled = true);
            Driver.Scans.Enqueue("SPK00001,Alan Turing");
            Driver.Scans.Enqueue("SPN00001,Sam Sponsor");
            app.Run(() => checkIn.ScanBarcodesCommand.Execute(null));
            app.WaitShown("[camera] cancelled", 30);
            // Grace plus the two continuous scans make three; with checkedIn at 1, for example,
            // TotalCheckedIn becomes 4 and TotalRemaining 6 - 1 - 3 = 2.
            Assert.True(Phone.WaitUntil(() => checkIn.TotalCheckedIn == checkedIn + 3 && checkIn.TotalRemaining == 6 - checkedIn - 3));
        }

        [Fact]
        public void TheOrganizerChecksInByConfirmationNumberWhichIsNeeded()
        {
            using var app = new AppHarness();
            var checkIn = OpenCheckIn(app);
            app.Run(() => checkIn.ShowManualCheckInCommand.Execute(null));
            // Submitting with no confirmation number gives an alert instead of a request.
            app.Run(() => checkIn.ManualCheckInCommand.Execute(null));
            app.WaitShown("[alert] Confirmation Number Missing");
            app.Run(() =>
            {
                // Entered in lower case, yet the store shows DEF67890 checked in, so the number
                // matches regardless of case.
                checkIn.ConfirmationNumber = "def67890";
                checkIn.ManualCheckInCommand.Execute(null);
            });
            // A successful manual check-in also closes the manual entry panel.
            Assert.True(Phone.WaitUntil(() => checkIn.IsCheckInSuccess && !checkIn.IsShowManualCheckIn));
            lock (app.Store.Lock)
                Assert.True((bool)app.Store.ProfileAnyEvent("DEF67890", out _)["CheckedIn"]);
        }

        [Fact]
        public void ACheckInTheServerCannotBeReachedForShowsAsFailed()
        {
            using var app = new AppHarness();
            var checkIn = OpenCheckIn(app);
            app.Run(() => ((LorviTix.Model.EventModel)EventViewModel.Current.GetModel()).ApiSettings.ServerUrl = "http://127.0.0.1:1/general/");
            Driver.Scans.Enqueue(GraceBadge);
            app.Run(() => checkIn.ScanBarcodesCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => checkIn.IsCheckInFailure && !checkIn.IsScanning));
            // A connection failure shows its own message, distinct from an invalid number.
            Assert.Equal("Network no connection.", app.Run(() => checkIn.CheckInResultMessage));
            app.Run(() => checkIn.ConfirmFailureCommand.Execute(null));

            app.Run(() =>
            {
                checkIn.ShowManualCheckInCommand.Execute(null);
                checkIn.ConfirmationNumber = "DEF67890";
                checkIn.ManualCheckInCommand.Execute(null);
            });
            // The manual panel closes even when the check-in fails.
            Assert.True(Phone.WaitUntil(() => checkIn.IsCheckInFailure && !checkIn.IsShowManualCheckIn));
        }

        [Fact]
        public void ARegistrantFoundByNameIsCheckedInAndOutAndReachedByPhone()
        {
            using var app = new AppHarness();
            var checkIn = OpenCheckIn(app);
            app.Run(() => checkIn.ShowRegistrantLookupCommand.Execute(null));
            // Searching with no last name gives an alert instead of a search.
            app.Run(() => checkIn.RegistrantSearchCommand.Execute(null));
            app.WaitShown("[alert] Registrant Name Missing");
            app.Run(() =>
            {
                checkIn.LastName = "Hopper";
                checkIn.RegistrantSearchCommand.Execute(null);
            });
            var registrants = app.WaitFor<RegistrantsViewModel>();
            // Single() also asserts that the search for Hopper found exactly one registrant.
            app.Tap(app.Run(() => app.Find<StackLayout>("registrantList").Children.Single()));
            var grace = app.WaitFor<RegistrantDetailViewModel>();
            Assert.False(app.Run(() => grace.IsCheckedIn));
            // UpdateRegistrationCommand toggles the state: the first call checks Grace in and
            // colours her card green, the second checks her out again, which the store confirms.
            app.Run(() => grace.UpdateRegistrationCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => grace.IsCheckedIn));
            Assert.Equal(Color.Green, app.Run(() => grace.ListCardColor));
            app.Run(() => grace.UpdateRegistrationCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => !grace.IsCheckedIn));
            lock (app.Store.Lock)
                Assert.False((bool)app.Store.ProfileAnyEvent("DEF67890", out _)["CheckedIn"]);

            app.Run(() => grace.CallPhoneNumberCommand.Execute(null));
            // The dialer gets the number from Grace's card as is, and texting goes through the
            // launcher with an sms: scheme.
            app.WaitShown("[dialer] +15550112");
            app.Run(() => grace.SendTextMessageCommand.Execute(null));
            app.WaitShown("[launcher] sms:+15550112");
        }
    }
}
