/*
 * Chooses a Xamarin.Forms template for each bound item, using TransportTemplate when its transport
 * is valid and StoreCommissTemplate otherwise.
 */
using Xamarin.Forms;

using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.Stockyard.Common.Data;

using lanbeVia.Common;

namespace lanbeVia.Transport
{
	public class CommissTransportTemplateSelector : DataTemplateSelector
	{
		public DataTemplate StoreCommissTemplate { get; set; }

		public DataTemplate TransportTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			// An item that implements neither interface throws InvalidCastException, and a null
			// item throws NullReferenceException.
			return (((IStoreCommissTransport)(IStoreCommissTransportDetail)item).IsTransportValid) ? TransportTemplate : StoreCommissTemplate;
		}
	}
}
