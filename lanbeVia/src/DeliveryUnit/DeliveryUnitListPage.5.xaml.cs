/*
 * Builds the item template for the delivery unit list. Each row is a ViewCell whose labels are
 * bound by property path to the item shown. A horizontal header holds the key, the state and the
 * action state. Below it sit the delivery date, address, freighter name and store resource number.
 * Nothing is read here; the bindings resolve against each row's binding context when the list
 * renders it.
 */
using lanbeVia.Common;
using BRATEDOR.Stockyard.Common.App.Framework;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.Stockyard.Common.Globalization;
using BRATEDOR.Stockyard.Common.Service.Framework;
using lanbeVia.Settings;
using BRATEDOR.Stockyard.Common.Utility;
using BRATEDOR.Stockyard.Common.Service;
using Xamarin.Essentials;
using Xamarin.Forms;
using Point = System.Drawing.Point;
using Binding = Xamarin.Forms.Binding;
using Color = System.Drawing.Color;
using Font = Xamarin.Forms.Font;
using Label = Xamarin.Forms.Label;

namespace lanbeVia.DeliveryUnit
{
    /// <summary>
    /// Defines the <see cref="DeliveryUnitListPage" />
    /// </summary>

    public partial class DeliveryUnitListPage : BaseContentPage, IDeliveryUnitListPage, ISessionViewModelPage
    {
        /// <summary>
        /// Creates the item template that shows one <see cref="IDeliveryUnit" /> of the list.
        /// </summary>
        private static DataTemplate CreateDeliveryUnitItemTemplate()
        {
            // The factory runs each time the template creates a cell, so every row gets its own
            // label instances instead of sharing views.
            return new DataTemplate(() =>
            {
                var keyLabel = new Label { FontAttributes = FontAttributes.Bold };
                keyLabel.SetBinding(Label.TextProperty, "Key");

                var stateLabel = new Label();
                // The paths here are nested strings checked only at runtime, so a misspelled path
                // leaves the label at its default value rather than throwing.
                stateLabel.SetBinding(VisualElement.BackgroundColorProperty, "State.BackColor");
                stateLabel.SetBinding(Label.TextProperty, "State.ValueText");
                stateLabel.SetBinding(Label.TextColorProperty, "State.ForeColor");

                var actionStateLabel = new Label();
                actionStateLabel.SetBinding(VisualElement.BackgroundColorProperty, "ActionState.BackColor");
                // The action state label is hidden unless ActionState.IsDefined is true, so rows
                // without one show only the key and state in the header.
                actionStateLabel.SetBinding(VisualElement.IsVisibleProperty, "ActionState.IsDefined");
                actionStateLabel.SetBinding(Label.TextProperty, "ActionState.ValueText");
                actionStateLabel.SetBinding(Label.TextColorProperty, "ActionState.ForeColor");

                var deliveryDateLabel = new Label();
                deliveryDateLabel.SetBinding(Label.TextProperty, "DeliveryDate");

                var addressLabel = new Label();
                addressLabel.SetBinding(Label.TextProperty, "Address");
                // Address, freighter name and store resource each hide when their validity flag is
                // false, and the vertical stack then closes up without leaving an empty line.
                addressLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAddressValid");

                var freighterNameLabel = new Label();
                freighterNameLabel.SetBinding(Label.TextProperty, "FreighterName");
                freighterNameLabel.SetBinding(VisualElement.IsVisibleProperty, "IsFreighterNameValid");

                var storeResourceLabel = new Label();
                storeResourceLabel.SetBinding(Label.TextProperty, "StoreResource.IdentificationNumber");
                storeResourceLabel.SetBinding(VisualElement.IsVisibleProperty, "IsStoreResourceValid");

                var headerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { keyLabel, stateLabel, actionStateLabel }
                };

                var layout = new StackLayout
                {
                    Children =
                    {
                        headerLayout,
                        deliveryDateLabel,
                        addressLabel,
                        freighterNameLabel,
                        storeResourceLabel
                    }
                };

                return new ViewCell { View = layout };
            });
        }
    }
}
