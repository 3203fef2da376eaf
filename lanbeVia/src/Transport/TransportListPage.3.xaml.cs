/*
 * Shows alert dialogs when a transport list view model reports a loading error or a non-empty
 * result after marking a transport done; both titles come from the localized Strings lookup.
 */
using lanbeVia.Common;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.Transport
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TransportListPage : BaseContentPage, ITransportListPage, ISessionViewModelPage
	{
		public TransportListPage()
		{
			// Subscribes with this page as the subscriber, so these handlers fire for messages
			// from any ITransportListPageViewModel sender.
			MessagingCenter.Subscribe<ITransportListPageViewModel, string>(this, Events.TransportList.ErrorInLoading, OnErrorInLoadingReceived);
			MessagingCenter.Subscribe<ITransportListPageViewModel, string>(this, Events.TransportList.SetTransportDoneResult, OnSetTransportDoneResultReceived);

			InitializeComponent();
		}

		/// <summary>
		/// Reaction for the reveived message that an error occured while loading.
		/// </summary>
		protected async void OnErrorInLoadingReceived(ITransportListPageViewModel viewModel, string obj)
		{
			await DisplayAlert(Strings[Resources.Ids.Common.Error], obj, Strings[Resources.Ids.Common.Ok]);
		}

		protected async void OnSetTransportDoneResultReceived(ITransportListPageViewModel viewModel, string result)
		{
			// A null or empty result counts as success and shows nothing.
			if (!string.IsNullOrEmpty(result))
			{
				await DisplayAlert(Strings[Resources.Ids.Common.Error], result, Strings[Resources.Ids.Common.Ok]);
			}
		}
	}
}
