/*
 * Page for rebooking several selected articles by scan, passing scan results to its view model.
 * The constructor sets up the view model before limiting scans to store position id types, and the
 * scanner runs only while the page is shown.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.Stockyard.Common.Data;
using lanbeVia.Common;

namespace lanbeVia.Rebook
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RebookMultiArticlePage : BaseContentPage, IRebookMultiArticlePage, ISessionViewModelPage
	{
		#region ctor

		public RebookMultiArticlePage (IEnumerable<IArticleInfo> selectedArticles, ArticleListViewType parentViewType)
		{
			InitializeComponent ();
			RebookMultiArticleViewModel.Initialize(this,selectedArticles, parentViewType);
			_scanInput.SetValidTypes(RebookMultiArticleViewModel.GetValidStorePositionElectronicIdTypes(), false);
		}
		#endregion

		#region properties

		/// <summary>
		/// Read from BindingContext on each access; the as cast yields null for any other context
		/// type.
		/// </summary>
		private RebookMultiArticleViewModel RebookMultiArticleViewModel { get { return BindingContext as RebookMultiArticleViewModel; } }

		#endregion

		#region EventHandler

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			_scanInput.ActivateScanner ();
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();
			// Paired with OnAppearing so the scanner does not stay active under another page.
			_scanInput.DeactivateScanner ();
		}

		void _scanInput_ScancodeInputDone (object sender, ScanInput.ScanInputView.ScancodeInputDoneEventArgs e)
		{
			RebookMultiArticleViewModel.ScancodeInputDone(e.IsValid, e.Type, e.Scancode);
		}
		#endregion
	}
}
