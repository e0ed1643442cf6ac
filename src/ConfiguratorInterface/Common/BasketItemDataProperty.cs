/*
 * Describes one basket detail line. BaseBasketItemDetails reads its members by name through
 * reflection. Renaming Order therefore makes int.Parse fail, and renaming
 * UseCustomPriceValueProperty causes a null dereference.
 */
namespace MiveNo.Basket.ConfiguratorInterface.Common
{
    public struct BasketItemDataProperty
    {
        public string Key { get; set; }
        public int Order { get; set; }
        public string Value { get; set; }
        public string BasketValue { get; set; }
        public string Content { get; set; }
        public bool UseCustomPriceValueProperty { get; set; }
        public decimal? Price { get; set; }
        public string ArticleNumber { get; set; }

        /// <summary>
        /// Only Key and Order are set. BasketValue stays null, so the detail is skipped until
        /// BasketValue is assigned.
        /// </summary>
        public BasketItemDataProperty(string nameKey, int orderingKey)
        {
            this.Key = nameKey;
            this.Order = orderingKey;
            this.Value = null;
            this.BasketValue = null;
            this.Content = null;
            this.UseCustomPriceValueProperty = false;
            this.Price = null;
            this.ArticleNumber = null;
        }
    }
}
