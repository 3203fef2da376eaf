using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.DeliveryUnit
{
    /// <summary>
    /// Row of the delivery unit check list; its BindingContext is the delivery unit item.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryUnitItemView : ContentView
    {
        public DeliveryUnitItemView()
        {
            InitializeComponent();
        }
    }
}
