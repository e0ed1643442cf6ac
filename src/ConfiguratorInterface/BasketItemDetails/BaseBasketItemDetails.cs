/*
 * Builds basket item detail DTOs by reflecting over the public properties of the concrete subclass
 * whose type is BasketItemDataProperty. Each such property becomes one detail whose Id, Key,
 * Value, Content and Price come from that struct's members, which are read by name. Properties
 * with a blank BasketValue are dropped. Subclasses can add extra details through
 * GenerateAdditionalBasketItemDetails, and those are merged in and sorted by Id. The phase set
 * through SetBasketPhase only affects GetPriceBasedOnPhase, which picks between purchase and sales
 * price.
 */
namespace MiveNo.Basket.ConfiguratorInterface.BasketItemDetails
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using global::Basket.Types;
    using Data;
    using MiveNo.Basket.ConfiguratorInterface.Common;

    public abstract class BaseBasketItemDetails
    {
        protected BasketPhase Phase { get; set; }

        public virtual Dictionary<string, string> Labels { get; set; }

        public abstract void SetDataProperties();

        /// <summary>
        /// The property-based sequence is lazy, so the subclass properties are read when the caller
        /// enumerates the result, not when this method is called. Sorting by Id happens only when
        /// the additional sequence is non-null; the default empty sequence counts as non-null.
        /// </summary>
        public virtual IEnumerable<T> GenerateBasketItemDetails<T>()
            where T : BasketItemDetailResponseDto, new()
        {
            var details = this.GenerateBasketItemDetailsFromProperties<T>();

            var additionalDetails = this.GenerateAdditionalBasketItemDetails<T>();

            if (additionalDetails != null)
            {
                details = details.Concat(additionalDetails).OrderBy(x => x.Id);
            }

            return details;
        }

        public void SetBasketPhase(BasketPhase phase)
        {
            this.Phase = phase;
        }

        /// <summary>
        /// A null price gives zero. The Ordering phase uses PurchasePrice, and every other phase,
        /// including the default enum value, uses SalesPrice.
        /// </summary>
        protected virtual decimal GetPriceBasedOnPhase(IBasePrice price)
        {
            if (price == null)
            {
                return decimal.Zero;
            }

            if (this.Phase == BasketPhase.Ordering)
            {
                return Convert.ToDecimal(price.PurchasePrice);
            }

            return Convert.ToDecimal(price.SalesPrice);
        }

        /// <summary>
        /// Returns null when the collection is null or when valueId equals a non-blank valueToSkip.
        /// Otherwise it returns the DisplayName of the first item whose Id matches, or null if no
        /// item matches.
        /// </summary>
        protected static string GetDisplayNameByIdOrDefault<T>(IEnumerable<T> collection, string valueId, string valueToSkip = null)
            where T : class, IIdentifiable
        {
            if (collection == null || (!string.IsNullOrWhiteSpace(valueToSkip) && valueId == valueToSkip))
            {
                return null;
            }

            return collection?.FirstOrDefault(x => x.Id == valueId)?.DisplayName;
        }

        protected virtual IEnumerable<T> GenerateAdditionalBasketItemDetails<T>()
            where T : BasketItemDetailResponseDto, new()
        {
            return Enumerable.Empty<T>();
        }

        private IEnumerable<T> GenerateBasketItemDetailsFromProperties<T>()
            where T : BasketItemDetailResponseDto, new()
        {
            var propertyInfos = this.GetType().GetProperties().Where(prop => prop.PropertyType == typeof(BasketItemDataProperty));
            foreach (var propertyInfo in propertyInfos)
            {
                var detail = this.GetBasketItemDetail<T>(propertyInfo);

                if (detail != null)
                {
                    yield return detail;
                }
            }
        }

        /// <summary>
        /// Quantity is always -1 here. Id comes from parsing Order's string form, which cannot fail
        /// because Order is an int. For example, Order=3, Key="Color", BasketValue="Red" and a null
        /// Price give Id 3, Value "Red" and Price 0.
        /// </summary>
        private T GetBasketItemDetail<T>(PropertyInfo propertyInfo)
            where T : BasketItemDetailResponseDto, new()
        {
            var quantity = -1;
            var order = this.GetValueForCustomProperty(propertyInfo, "Order");
            var key = this.GetValueForCustomProperty(propertyInfo, "Key");
            var value = this.GetValueForCustomProperty(propertyInfo, "BasketValue");
            var content = this.GetContentValue(propertyInfo, value);
            var price = this.GetPrice(propertyInfo);

            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            var instance = new T
            {
                Id = int.Parse(order),
                Key = key,
                Value = value,
                Content = content,
                Quantity = quantity,
                Price = price,
            };

            return instance;
        }

        /// <summary>
        /// The price is taken only when UseCustomPriceValueProperty is true. A null Price then
        /// gives zero. The basket phase plays no part in this method.
        /// </summary>
        private decimal GetPrice(PropertyInfo propertyInfo)
        {
            var priceProp = typeof(BasketItemDataProperty).GetProperty("Price");
            var customPriceProp = typeof(BasketItemDataProperty).GetProperty("UseCustomPriceValueProperty");
            var val = this.GetType().GetProperty(propertyInfo.Name).GetValue(this);

            if ((bool)customPriceProp.GetValue(val) && priceProp != null)
            {
                return (decimal?)priceProp.GetValue(val) ?? decimal.Zero;
            }

            return decimal.Zero;
        }

        /// <summary>
        /// An explicit Content wins. Otherwise the content is the label for Key followed by the
        /// value. For example, with Labels {"Color":"Colour"} and value "Red", the result is
        /// "Colour: Red". A missing label or null Labels gives ": Red".
        /// </summary>
        private string GetContentValue(PropertyInfo propertyInfo, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return string.Empty;
            }

            var key = this.GetValueForCustomProperty(propertyInfo, "Key");
            var content = this.GetValueForCustomProperty(propertyInfo, "Content");

            return content ?? (this.Labels?.GetValueOrDefault(key) + ": " + value);
        }

        /// <summary>
        /// The struct is boxed when it is read, so the member is taken from a copy. A null member
        /// gives null, and an unknown member name gives an empty string.
        /// </summary>
        private string GetValueForCustomProperty(PropertyInfo propertyInfo, string propertyName)
        {
            var customProperty = typeof(BasketItemDataProperty).GetProperty(propertyName);
            var propertyOfPassedObject = this.GetType().GetProperty(propertyInfo.Name);

            if (propertyOfPassedObject != null && customProperty != null)
            {
                var val = propertyOfPassedObject.GetValue(this);

                return customProperty.GetValue(val)?.ToString();
            }

            return string.Empty;
        }
    }
}
