/*
 * Exercises two pieces of stockyard base-class logic through minimal subclasses: the amount check
 * of a delivery unit item, and SelectionParent's tracking of selection over an observable list of
 * articles.
 */
using System.Collections.ObjectModel;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using Xunit;

namespace lanbeVia.Tests.StockyardCommon
{
    public class StockyardCommonTests
    {
        /// <summary>
        /// Fixes Amount at 0.3 and returns null or fixed values elsewhere, so only the base class's
        /// amount logic is tested.
        /// </summary>
        private class Item : DeliveryUnitItemBase
        {
            public override int Id => 1;
            public override string Key => "I1";
            public override DeliveryUnitItemState State => null;
            public override IArticleInfo ArticleInfo => null;
            public override double Amount => 0.3;
            public override string AmountUnit => "m";
            public override ArticleProductState ArticleProductState => null;
            public override IStorePosition CurrentPosition => null;
            public override bool IsElectronicIdFound(string electronicId) => false;
        }

        private class Article : ArticleInfoBase
        {
            public Article(int id) { Id = id; }
            public override int Id { get; }
            public override string Key => "A" + Id;
            public override string Description => null;
            public override int PackageId => Id;
        }

        [Fact]
        public void CountedAmountIsOkOnlyWhenItMatchesTheExpectedAmountWithinRounding()
        {
            // 0.1 + 0.2 is 0.30000000000000004 as a double, so IsAmountOk has to allow for
            // rounding rather than compare exactly.
            var item = new Item { CurrentAmount = 0.1 + 0.2 };
            Assert.True(item.IsAmountOk);

            item.CurrentAmount = 0.2;
            Assert.False(item.IsAmountOk);
        }

        [Fact]
        public void SelectionParentFollowsItemSelectionAndSelectsAll()
        {
            var articles = new ObservableCollection<IArticleInfo> { new Article(1), new Article(2) };
            int changes = 0;
            // The callback counts change notifications. After Initialize, setting IsSelected on an
            // item in the list reaches the parent.
            var parent = new SelectionParent<IArticleInfo>(() => changes++);
            parent.Initialize(articles);

            articles[1].IsSelected = true;
            Assert.Equal(1, changes);
            Assert.Equal(new[] { articles[1] }, parent.SelectedItems);
            Assert.False(parent.AllSelected);

            // Only article 1 is still unselected, so the counter rises by one to 2.
            parent.SelectAll();
            Assert.Equal(2, changes);
            Assert.True(parent.AllSelected);
            Assert.Equal(2, parent.SelectedItemsCount);
        }
    }
}
