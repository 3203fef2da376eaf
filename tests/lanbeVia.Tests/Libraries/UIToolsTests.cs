/*
 * Checks helpers from the shared UI tools library: async and typed relay commands,
 * ErrorHandlingService wrapping and logging an error, BRATEDORException deriving its code and
 * severity from an inner HResult, the contrast colour rule, and culture-to-language lookup. Only
 * the error test touches the disk, in a temporary directory that is always deleted.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using Xunit;

namespace lanbeVia.Tests.Libraries
{
    public class UIToolsTests
    {
        [Fact]
        public async Task AsyncCommandIsDisabledWhileItRuns()
        {
            var gate = new TaskCompletionSource<bool>();
            // The command's task finishes only when the gate is set, so the test controls how long
            // it runs.
            IAsyncCommand command = new RelayAsyncCommand(_ => gate.Task);

            // The task is not awaited yet, so CanExecute is checked while the command is still
            // running.
            var running = command.ExecuteAsync();
            Assert.False(command.CanExecute(null));

            gate.SetResult(true);
            await running;
            Assert.True(command.CanExecute(null));
        }

        [Fact]
        public void RelayCommandPassesItsParameter()
        {
            string received = null;
            new RelayCommand<string>(s => received = s).Execute("A-03");
            Assert.Equal("A-03", received);
        }

        [Theory]
        [InlineData(5, true)]
        [InlineData(null, false)]  // null is tested as default(int), 0
        [InlineData("5", false)]   // a parameter of another type disables the command
        public void TypedCommandChecksItsParameter(object parameter, bool expected)
        {
            // The predicate accepts only positive ints. Null and a string come out false, as the
            // InlineData notes explain.
            var command = new RelayCommand<int>(_ => { }, x => x > 0);
            Assert.Equal(expected, command.CanExecute(parameter));
        }

        [Fact]
        public void ErrorHandlingServiceWrapsAndProtocolsTheError()
        {
            var directory = Path.Combine(Path.GetTempPath(), "lanbeVia-err-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                Exception registered;
                // The service is disposed before the log is read, so the file is closed when the
                // test reads it.
                using (var service = new ErrorHandlingService(Path.Combine(directory, "errors.log"), 1 << 20))
                {
                    // Register returns a BRATEDORException carrying the display text and severity.
                    // The log text, the inner IOException and the help link go to the file.
                    registered = service.Register(new IOException("disk gone"), Severity.Warning, "HELP-42", "load failed", "Could not load");
                }

                var exception = Assert.IsType<BRATEDORException>(registered);
                Assert.Equal(("Could not load", Severity.Warning), (exception.ErrorDisplayText, exception.Severity));
                var text = string.Join("\n", Directory.GetFiles(directory).Select(File.ReadAllText));
                Assert.Contains("load failed", text);
                Assert.Contains("[IOException(0x80131620)] disk gone", text);
                Assert.Contains("Help:       HELP-42", text);
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Theory]
        [InlineData(0x80070005u, 5, Severity.Error)]
        [InlineData(0xC0070020u, 32, Severity.FatalError)]
        [InlineData(0x00070005u, 5, Severity.Unknown)]
        public void CodeAndSeverityComeFromTheInnerHResult(uint hresult, int code, Severity severity)
        {
            // In the cases below, the code is the low 16 bits of the HRESULT: 0x80070005 gives 5
            // and 0xC0070020 gives 0x20 = 32. The top bits give the severity: 0x8 gives Error, 0xC
            // gives FatalError, and 0x0 gives Unknown.
            var exception = new BRATEDORException(Severity.Unknown, "log", "display", null, new COMException("inner", unchecked((int)hresult)));
            Assert.Equal((code, severity), (exception.ErrorCode, exception.Severity));
        }

        [Theory]
        [InlineData(255, 255, 255, true)]
        [InlineData(187, 187, 187, true)]
        [InlineData(186, 186, 186, false)]
        [InlineData(255, 0, 0, false)]
        public void ContrastIsBlackOnlyOnLightColours(byte r, byte g, byte b, bool black)
        {
            // For grey, the cut is between 186 and 187. Pure red gets white text even though its
            // red channel is 255.
            Assert.Equal(black, ColorTool.IsContrastBlack(r, g, b));
        }

        [Theory]
        [InlineData("de-AT", LanguageId.German, "de-DE")]
        [InlineData("zh-CHS", LanguageId.Chinese, "zh-Hans")]
        [InlineData("pt-BR", LanguageId.Portugese, "pt-PT")]
        [InlineData("xx-XX", LanguageId.English, "en-US")]
        [InlineData("", LanguageId.English, "en-US")]   // the invariant culture
        public void LanguageIsFoundByCultureCode(string code, LanguageId expected, string culture)
        {
            // An unknown code and the empty invariant culture both fall back to English. pt-BR
            // maps to Portuguese, whose culture is pt-PT, so the round trip need not return the
            // input code.
            Assert.Equal(expected, InternationalTool.GetLanguageFromCode(code));
            Assert.Equal(culture, InternationalTool.GetCultureInfoByLanguage(expected).Name);
        }
    }
}
