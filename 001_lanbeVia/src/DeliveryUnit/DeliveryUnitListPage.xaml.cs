using System;

using lanbeVia.ScanInput;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.Stockyard.Common.Data;
using lanbeVia.Common;

namespace lanbeVia.DeliveryUnit
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class DeliveryUnitListPage : BaseContentPage, IDeliveryUnitListPage, ISessionViewModelPage
  {
    public DeliveryUnitListViewType Type
    {
      get;
    }

    private DeliveryUnitListViewModel DeliveryUnitListViewModel
    {
      // Null when the binding context is some other type.
      get { return BindingContext as DeliveryUnitListViewModel; }
    }

    /// <summary>
    /// Tied to one list type fixed at construction; the view model comes from the XAML binding
    /// context, so InitializeComponent must run before it is used.
    /// </summary>
    public DeliveryUnitListPage(DeliveryUnitListViewType type)
    {
      InitializeComponent();
      Type = type;
      // Type is assigned before Initialize, so the view model can read it from this page.
      DeliveryUnitListViewModel.Initialize(this);

      _scanInput.SetValidTypes(DeliveryUnitListViewModel.GetValidDeliveryUnitElectronicIdTypes(), false);
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();
      // The scanner runs only while the page is visible; OnDisappearing turns it off again.
      _scanInput.ActivateScanner();
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      _scanInput.DeactivateScanner();
    }


    private void _deliveryUnitList_ItemTapped(object sender, ItemTappedEventArgs e)
    {
      DeliveryUnitListViewModel.CommandOnItemTap(e.Item as IDeliveryUnit);
    }

    public void ResetScanInput()
    {
      _scanInput.Reset();
    }

    private void _scanInput_ScancodeInputDone(object sender, ScanInputView.ScancodeInputDoneEventArgs e)
    {
      DeliveryUnitListViewModel.ScancodeInputDone(e.IsValid, e.Type, e.Scancode);
    }
  }
}
