using lanbeVia.InputValidator;
using lanbeVia.Resources;
using lanbeVia.Resources.StorePositionMatrix;
using lanbeVia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BRATEDOR.Stockyard.Common.Dtos.StorePositionMatrix;
using lanbeVia.Model;

namespace lanbeVia.StorePosition
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StorePositionView : ContentView
    {
       public StorePositionView() {
            // Sets no BindingContext, so every binding in the XAML resolves against the context
            // inherited from the parent.
            InitializeComponent();
        }
    }
}
