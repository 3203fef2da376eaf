/*
 * A Xamarin.Forms view that takes a barcode either from a hardware scanner service or as typed
 * text, checks it against a list of allowed ElectronicId types, shows the value with an error
 * hint, and reports the result through ScancodeInputDone. Scanner events are subscribed in
 * ActivateScanner and removed in DeactivateScanner. While a read is running (_isStarted), those
 * two calls are recorded as pending and replayed once the read ends. A Mode value switches the
 * text box, buttons and icon between scanner and manual entry, and SetValidTypes resets the view
 * and decides whether it is shown at all.
 */
using lanbeVia.Controls;
using lanbeVia.Services;
using lanbeVia.Properties;
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.Stockyard.Common.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.ScanInput
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ScanInputView : ContentView
	{
        /// <summary>
        /// Each view instance creates its own service; its events reach this view only between
        /// ActivateScanner and DeactivateScanner.
        /// </summary>
        private IBarcodeScannerService BarcodeScannerService { get; } = new BarcodeScannerService();
        /// <summary>
        /// Stays null until SetValidTypes is called; null and empty are both treated as "no allowed
        /// type", which disables scanning and manual entry.
        /// </summary>
        private IEnumerable<ElectronicId.Type> _validTypes = null;

		public ScanInputView ()
		{
			InitializeComponent ();

            // One recognizer is shared by both labels, so tapping either the shown value or the
            // error hint switches to manual entry.
            var tapGestureRecognizerLabels = new TapGestureRecognizer
            {
                Command = new Command(SetManualInputMode)
            };
            _lblScanValue.GestureRecognizers.Add(tapGestureRecognizerLabels);
            _lblScanErrorInfo.GestureRecognizers.Add(tapGestureRecognizerLabels);

            // Mode is still None at this point, so the scan button stays disabled until Reset or
            // SetValidTypes puts the view into scanner mode.
            UpdateButtonScanEnabled();
        }

        public void SetInitBarcode(string scancode)
        {
            if (string.IsNullOrWhiteSpace(scancode))
            {
                return;
            }
            _lblScanValue.Text = scancode;
            _lblScanValue.IsVisible = true;
        }

        private bool ExistValidType
        {
            get
            {
                return _validTypes?.Any() == true;
            }
        }

        public void SetValidTypes(IEnumerable<ElectronicId.Type> validTypes, bool showIfNotExistValidType = false)
        {
            // ToArray takes a snapshot, so later changes to the caller's sequence do not affect
            // validation.
            _validTypes = validTypes?.ToArray();
            Reset();
            // Reset only refreshes the button when the mode actually changes, so this call is
            // needed when the view was already in scanner mode and only the allowed types changed.
            UpdateButtonScanEnabled();

            // Passing true for showIfNotExistValidType keeps the view visible with no allowed
            // types, and the label then shows the scanner-deactivated text.
            IsScanEnabled = ExistValidType || showIfNotExistValidType;
            IsVisible = IsScanEnabled;
        }

        public bool IsScanEnabled { get; private set; }



        private void BarcodeScannerService_ReadStarted(object sender, EventArgs e)
        {
            // This is set on the event's own thread before marshalling, so a concurrent Activate
            // or Deactivate call already sees the read as running.
            _isStarted = true;

            Device.BeginInvokeOnMainThread(() =>
            {
                _lblScanValue.Text = "...";
                OnScanStarted(EventArgs.Empty);
            });
        }

        private void BarcodeScannerService_ReadCanceled(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ResetScanInfoText();
                HandleReadFinisched();
            });
        }

        private void BarcodeScannerService_BarcodeReaded(object sender, BarcodeReadedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Clearing first means a blank read leaves the value label empty and hidden,
                // because HandleScanInputValue returns early on blank input.
                Clear();
                HandleScanInputValue(e.Text.Trim());
                HandleReadFinisched();
            });
        }

        /// <summary>
        /// True from ReadStarted until the read finishes or a value is handled; while it is set,
        /// activation requests are deferred.
        /// </summary>
        private bool _isStarted = false;

        private void HandleReadFinisched()
        {
            _isStarted = false;

            // Deactivation is replayed before activation, so if both were requested during a read,
            // the scanner ends up subscribed and active.
            if (_pendingDeactivateScanner)
            {
                DeactivateScanner();
            }
            if (_pendingActivateScanner)
            {
                ActivateScanner();
            }
        }

        private bool _eventsRegistered = false;
        private bool _pendingActivateScanner = false;
        private bool _pendingDeactivateScanner = false;

        public void ActivateScanner()
        {
            // During a read the request is deferred. If events are already registered with no read
            // running, the call does nothing and clears any stale pending flag.
            if (_isStarted || _eventsRegistered)
            {
                _pendingActivateScanner = _isStarted;
                return;
            }

            BarcodeScannerService.BarcodeReaded += BarcodeScannerService_BarcodeReaded;
            BarcodeScannerService.ReadStarted += BarcodeScannerService_ReadStarted;
            BarcodeScannerService.ReadCanceled += BarcodeScannerService_ReadCanceled;
            _eventsRegistered = true;

            BarcodeScannerService.ActivateScanner();
            _pendingActivateScanner = false;
        }

        public void DeactivateScanner()
        {
            // StopScanner runs on every call, even when the unsubscribe itself is deferred or not
            // needed.
            BarcodeScannerService.StopScanner();

            if (_isStarted || !_eventsRegistered)
            {
                _pendingDeactivateScanner = _isStarted;
                return;
            }

            BarcodeScannerService.BarcodeReaded -= BarcodeScannerService_BarcodeReaded;
            BarcodeScannerService.ReadStarted -= BarcodeScannerService_ReadStarted;
            BarcodeScannerService.ReadCanceled -= BarcodeScannerService_ReadCanceled;
            _eventsRegistered = false;

            BarcodeScannerService.DeactivateScanner();
            _pendingDeactivateScanner = false;
        }

        private void HandleScanInputValue(string scancode)
        {

            if (string.IsNullOrWhiteSpace(scancode))
            {
                return;
            }

            // Switching to scanner mode hides the text box, so a manual entry ends the same way as
            // a scanned one.
            SetScannerMode();

            var isValidFormat = ElectronicId.TryParse(scancode, out var type);
            // The type is whatever TryParse produced, so it is checked against the allowed list
            // even when parsing failed.
            var isValidType = (_validTypes?.Contains(type)).GetValueOrDefault();

            // Only a valid format empties the text box. An invalid manual entry keeps its text for
            // the next manual attempt.
            if (isValidFormat)
            {                
                Clear();
            }

            _lblScanValue.Text = scancode;
            _lblScanValue.IsVisible = true;
            SetScanInfoText(isValidType, isValidFormat, type);
           
            _isStarted = false;
            // IsValid is true only when both the format and the type pass. The event is raised for
            // invalid input as well, carrying the raw scancode.
            OnScancodeInputDone(new ScancodeInputDoneEventArgs(isValidType && isValidFormat, type, scancode));
        }

        private void SetScanInfoText(bool isValidType, bool isValidFormat, ElectronicId.Type type)
        {
            // The type is checked before the format, so when both fail the "type not allowed"
            // message is the one shown.
            if (!isValidType)
            {
                _lblScanErrorInfo.Text = Properties.Resources.ScaninfoBarcodeTypeNotAllowed;
                _lblScanErrorInfo.IsVisible = true;
                return;
            }
            if (!isValidFormat)
            {
                _lblScanErrorInfo.Text = Properties.Resources.ScaninfoBarcodeFormatWrong;
                _lblScanErrorInfo.IsVisible = true;
                return;
            }

            _lblScanErrorInfo.Text = string.Empty;
            _lblScanErrorInfo.IsVisible = false;
        }

        private void ResetScanInfoText()
        {
            _lblScanErrorInfo.IsVisible = false;

            // With no allowed types, the label tells the user the scanner is deactivated instead
            // of prompting for a scan or a tap.
            if (ExistValidType)
            {
                _lblScanValue.Text = Properties.Resources.ScaninfoScanOrClick;
            }
            else
            {
                _lblScanValue.Text = Properties.Resources.ScaninfoScanerDeactivated;
            }

            _lblScanValue.IsVisible = true;
        }

        #region Mode

        private InputMode Mode { get; set; }

        private void SetScannerMode()
        {
            // An early return when the mode is already Scanner means callers that need the prompt
            // text refreshed must call ResetScanInfoText themselves, as Reset does.
            if (Mode == InputMode.Scanner)
            {
                return;
            }

            _txtScanValue.IsVisible = false;
            _butReset.IsVisible = false;
            _butScan.Source = SvgImageSourceExtension.FromResource("lanbeVia.Resources.IkActionScan.svg");
            ResetScanInfoText();
            Mode = InputMode.Scanner;
            UpdateButtonScanEnabled();
        }

        private void SetManualInputMode()
        {
            // Manual entry is refused when no type is allowed, so tapping the labels then has no
            // effect.
            if (!ExistValidType || Mode == InputMode.Manual)
            {
                return;
            }
            _txtScanValue.IsVisible = true;
            _butReset.IsVisible = true;
            _butScan.Source = SvgImageSourceExtension.FromResource("lanbeVia.Resources.IkActionDone.svg");
            _lblScanValue.Text = string.Empty;
            _lblScanValue.IsVisible = false;
            _txtScanValue.Focus();
            _lblScanErrorInfo.IsVisible = false;
            Mode = InputMode.Manual;
            UpdateButtonScanEnabled();
            // Entering manual mode raises ScanStarted just as a hardware read does, so listeners
            // can treat both kinds of input alike.
            OnScanStarted(EventArgs.Empty);
        }

        private enum InputMode
        {
            /// <summary>
            /// None is only the initial value; once Reset or SetScannerMode has run, the mode moves
            /// between Scanner and Manual only.
            /// </summary>
            None = 0,
            Scanner = 1,
            Manual = 2
        }

        #endregion Mode

        public void Reset()
        {
            Clear();
            SetScannerMode();
            // Called explicitly because SetScannerMode skips the text refresh when the view is
            // already in scanner mode.
            ResetScanInfoText();
        }

        private void Clear()
        {
            _lblScanValue.Text = string.Empty;
            _lblScanValue.IsVisible = false;
            _txtScanValue.Text = string.Empty;
        }

        private void ButtonReset_Click(object sender, EventArgs e)
        {
            Reset();
        }

        private void UpdateButtonScanEnabled()
        {
            switch (Mode)
            {
                case InputMode.Scanner:
                    // In scanner mode the button needs both an enabled scanner and at least one
                    // allowed type; in manual mode it needs non-blank text.
                    _butScan.IsEnabled = BarcodeScannerService.IsScannerEnabled && ExistValidType;
                    break;
                case InputMode.Manual:
                    _butScan.IsEnabled = !string.IsNullOrWhiteSpace(_txtScanValue.Text);
                    break;
                default:
                    _butScan.IsEnabled = false;
                    break;
            }
        }

        private void ButtonScan_Click(object sender, EventArgs e)
        {
            switch (Mode)
            {
                case InputMode.Scanner:
                    Clear();
                    // The "..." placeholder appears only when the service later raises
                    // ReadStarted, not when the button is pressed.
                    BarcodeScannerService.StartScanner();
                    break;
                case InputMode.Manual:
                    HandleScanInputValue(_txtScanValue.Text);
                    break;
            }
        }

        private void _txtScanValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Mode != InputMode.Manual)
            {
                return;
            }
            UpdateButtonScanEnabled();
        }

        /// <summary>
        /// Pressing the keyboard's done key submits the text just like the button, but it skips the
        /// blank-text check that disables the button, so blank input is dropped by
        /// HandleScanInputValue instead.
        /// </summary>
        private void _txtScanValue_Completed(object sender, EventArgs e)
        {
            if (Mode != InputMode.Manual)
            {
                return;
            }
            HandleScanInputValue(_txtScanValue.Text);
        }

        public class ScancodeInputDoneEventArgs : EventArgs
        {
			public ScancodeInputDoneEventArgs(bool isValid, ElectronicId.Type type, string scancode)
			{
				IsValid = isValid;
				Type = type;
				Scancode = scancode;
			}

			public bool IsValid { get; }
			public ElectronicId.Type Type { get; }
			public string Scancode { get; }
		}

		public event EventHandler<ScancodeInputDoneEventArgs> ScancodeInputDone;

		protected virtual void OnScancodeInputDone(ScancodeInputDoneEventArgs e)
		{
			ScancodeInputDone?.Invoke(this, e);
		}

        public event EventHandler ScanStarted;

        protected virtual void OnScanStarted(EventArgs e)
        {
            ScanStarted?.Invoke(this, e);
        }
    }
}
