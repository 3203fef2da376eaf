using lanbeVia.Common;
using lanbeVia.Converter;
using BRATEDOR.Common.Globalization.Date;
using System;
using Xamarin.Forms;

namespace lanbeVia.DeliveryUnit
{
    /// <inheritdoc cref="IDeliveryUnitListPage" />
    /// <summary>
    /// A page containing an overview over all <see cref="BRATEDOR.Common.Shared.DataModel.DeliveryUnit">Delivery Unit.</see>
    /// </summary>
    public partial class DeliveryUnitListPage : BaseContentPage, IDeliveryUnitListPage, ISessionViewModelPage
    {
        /// <summary>
        /// Explicit interface implementation that forwards ISessionViewModelPage.Navigation to the
        /// page's inherited Navigation property, so callers holding the interface navigate on this
        /// page's own stack without the page declaring a second public member.
        /// </summary>
        INavigation ISessionViewModelPage.Navigation => Navigation;

        /// <summary>
        /// The converter to convert the DateTime to a string
        /// </summary>
        public static IValueConverter DateTimeToStringConverter { get; } =
            new GenericConverter<DateTime, string>(
                dt => DateTimeUITool.FormatTimeWithDayName(dt, false, true),
                () => DateTimeUITool.GetNullText(DateTimeFormat.TimeWithDayName),
                null);
    }
}
