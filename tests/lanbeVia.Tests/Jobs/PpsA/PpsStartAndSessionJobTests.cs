/*
 * Drives the phone from app start against a yard server with pps-a.json. The tests cover the main
 * page and the settings tabs, scan input from two device scanners and from a camera image, refusal
 * of a code type the main page does not accept, and the PPS1 session. For the session they cover
 * login, logout, a kept session, and a session lost after the server's timeout. A lost session
 * brings back the login dialog, and after a successful login the requested page still opens.
 */
using System;
using System.IO;
using System.Threading;
using SkiaSharp;
using Xunit;
using ZXing;

namespace lanbeVia.Tests.Jobs.PpsA
{
    /// <summary>
    /// The app's start and PPS1's log in, log out, session kept and lost, through the phone and the
    /// yard server with Data/pps-a.json. One collection: the phones run one after another.
    /// </summary>
    [Collection("PpsA")]
    public class PpsStartAndSessionJobTests
    {
        [Fact]
        public void Start_ShowsTheMainPageAndTapSettingsOpensSettings()
        {
            using var yard = new Yard("pps-a.json");
            using var phone = new Phone(Phone.Pps1(yard.Port));

            Assert.StartsWith("== obreRia Stockyard Mobile", phone.Screen);
            Assert.Contains("[Button] Store overview", phone.Screen);
            Assert.Contains("[Tabs] *General", phone.Do("tap Settings"));
            // The server type picker offers BELRAVEL, PPS1 and PPS4, with PPS1 chosen by the test
            // preferences.
            Assert.Contains("[Picker ] PPS1 (BELRAVEL | PPS1 | PPS4)", phone.Screen);
        }

        /// <summary>
        /// Each device runs as its own test case, so a failure names the scanner that did not
        /// deliver its code.
        /// </summary>
        [Theory]
        [InlineData("Newland", "MT90")]
        [InlineData("Datalogic", "Memor")]
        public void Start_TheDevicesScannerReachesTheMainPagesScanInput(string manufacturer, string model)
        {
            using var yard = new Yard("pps-a.json");
            using var phone = new Phone(Phone.Pps1(yard.Port), manufacturer, model);
            phone.LogIn("Meier", "1234");

            // The scanned delivery unit code opens that unit's details page straight from the main
            // page.
            var screen = phone.Do("scan 108~500");
            Assert.StartsWith("== Delivery unit details", screen);
            Assert.Contains("TA500", screen);
        }

        [Fact]
        public void Start_TheCameraReachesTheMainPagesScanInput()
        {
            // A GUID in the file name keeps runs from overwriting each other's image.
            var image = Path.Combine(Path.GetTempPath(), "lanbeVia-" + Guid.NewGuid().ToString("N") + ".png");
            // ZXing renders the code as raw 200 x 200 pixel data.
            var code = new BarcodeWriterPixelData { Format = BarcodeFormat.QR_CODE, Options = { Width = 200, Height = 200 } }.Write("108~500");
            // The bitmap uses the Bgra8888 format, so the raw pixel bytes copied into it keep
            // their layout without any conversion.
            using (var bitmap = new SKBitmap(new SKImageInfo(code.Width, code.Height, SKColorType.Bgra8888)))
            {
                System.Runtime.InteropServices.Marshal.Copy(code.Pixels, 0, bitmap.GetPixels(), code.Pixels.Length);
                using var file = File.Create(image);
                bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
            }
            try
            {
                using var yard = new Yard("pps-a.json");
                using var phone = new Phone(Phone.Pps1(yard.Port));
                phone.LogIn("Meier", "1234");

                // Points the phone's camera at the PNG file.
                phone.Do("camera " + image);
                // Tapping the main page's scan button decodes the image, and the result goes
                // through the same scan input as a hardware scan.
                var screen = phone.Do("tap _butScan");
                Assert.StartsWith("== Delivery unit details", screen);
                Assert.Contains("TA500", screen);
            }
            finally
            {
                // The file is deleted in finally, so a failed assertion still removes it.
                File.Delete(image);
            }
        }

        [Fact]
        public void Start_AWrongIdTypeIsRefusedByTheScanInput()
        {
            using var yard = new Yard("pps-a.json");
            using var phone = new Phone(Phone.Pps1(yard.Port), "Newland", "MT90");
            phone.LogIn("Meier", "1234");

            var screen = phone.Do("scan 102~PK101");
            // A code of a type the main page does not accept leaves the phone on the main page,
            // with the code and a refusal message shown below it.
            Assert.StartsWith("== obreRia Stockyard Mobile", screen);
            Assert.Contains("102~PK101\nCode type not allowed here.", screen.Replace("\r", ""));
        }

        [Fact]
        public void LogInKeepTheSessionAndLogOut()
        {
            using var yard = new Yard("pps-a.json");
            using var phone = new Phone(Phone.Pps1(yard.Port));

            Assert.Contains("[Button] Meier - Log out", phone.LogIn("Meier", "1234"));
            // The session is kept: the page's session check (KeepSessionAliveV1) lets it open without a login.
            Assert.StartsWith("== Store overview", phone.Do("tap Store overview"));
            phone.Do("back");
            var screen = phone.Do("tap Meier - Log out");
            // After logout, the login dialog shows with Log out disabled.
            Assert.Contains("[Button] Log out (disabled)", screen);
            Assert.Contains("[Button] Log in", screen);
            // With no session, opening a page brings up the login dialog (its Cancel button)
            // instead of the page.
            Assert.Contains("[Button] Cancel", phone.Do("tap Store overview"));
        }

        [Fact]
        public void ALostSessionAsksForLoginAgainAndKeepsThePage()
        {
            // The second argument gives the yard a 10 s limit. The 12 s sleep below outlasts it,
            // so the server has dropped the session by the next request.
            using var yard = new Yard("pps-a.json", TimeSpan.FromSeconds(10));
            using var phone = new Phone(Phone.Pps1(yard.Port));
            phone.LogIn("Meier", "1234");
            Thread.Sleep(12000);

            Assert.Contains("[Button] Cancel", phone.Do("tap Store overview"));
            phone.Do("type User Meier");
            // Completing the login dialog continues to the page that was asked for, rather than
            // returning to the menu.
            Assert.StartsWith("== Store overview", phone.Do("type Password 1234"));
        }

        [Fact]
        public void LoginWantsAUserAndTheRightPassword()
        {
            using var yard = new Yard("pps-a.json");
            using var phone = new Phone(Phone.Pps1(yard.Port));
            phone.Do("tap Log in");

            // Log in stays disabled while no user has been typed, even with a password entered.
            Assert.Contains("[Button] Log in (disabled)", phone.Do("type Password 1234"));
            phone.Do("type User Meier");
            var screen = phone.Do("type Password 4321");
            Assert.Contains("Login failed", screen);
            Assert.Contains("[Button] Cancel", screen);
        }
    }
}
