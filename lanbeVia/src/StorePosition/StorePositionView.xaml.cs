/*
 * Code-behind for a compiled XAML content view whose constructor just loads its markup layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.StorePosition
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StorePositionView : ContentView
    {
       public StorePositionView() {
            // Builds the controls declared in the paired XAML; without it the view renders empty.
            InitializeComponent();
        }
    }
}
