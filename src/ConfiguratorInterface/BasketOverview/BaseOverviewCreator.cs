/*
 * Produces a BasketItemDescription from item details of type T. Each Create call replaces the
 * shared processing context and lets the subclass fill the base data. It then flattens nested
 * groups so that every container's Elements also holds all elements of its groups at any depth.
 * The context's group and element counters start at 1 on each call and are visible to subclasses
 * through _context.
 */
namespace MiveNo.Basket.ConfiguratorInterface.BasketOverview
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::Basket.Overview;

    public abstract class BaseOverviewCreator<T> : IOverviewCreator<T>
    {
        protected DescriptionProcessingContext _context;

        public virtual BasketItemDescription Create(T itemDetails)
        {
            var result = new BasketItemDescription();
            _context = new DescriptionProcessingContext();

            this.PopulateBaseData(result, itemDetails);
            this.FillElements(result);

            return result;
        }

        protected abstract void PopulateBaseData(BasketItemDescription result, T itemDetails);

        private void FillElements(BasketItemDescription basketItemDescription)
        {
            byte deepGuard = 0;
            this.FillSingleElementsListWithNestedElements(basketItemDescription, deepGuard);
        }

        /// <summary>
        /// Groups are processed first, so each child already contains its descendants' elements
        /// before they are appended here. For example, root [r] with group A [a1], which holds
        /// group B [b1], ends with A=[a1,b1] and root=[r,a1,b1]. A container with null Groups is
        /// left unchanged.
        /// </summary>
        private void FillSingleElementsListWithNestedElements(IBasketItemDescriptionGroupsContainer basketItem, byte deepGuard)
        {
            // The limit of 100 stops runaway or cyclic nesting before the byte counter could
            // overflow.
            if (deepGuard >= 100) throw new ApplicationException("Nested element limit of deep guard reached in basket overview creation");

            if (basketItem.Groups == null)
            {
                return;
            }

            foreach (var group in basketItem.Groups)
            {
                this.FillSingleElementsListWithNestedElements(group, (byte)(deepGuard + 1));
            }

            var generatedItems = basketItem
                    .Groups
                    .Where(x => x.Elements?.Any() == true)
                    .SelectMany(x => x.Elements)
                    .ToList();

            if (basketItem.Elements != null)
            {
                basketItem.Elements = basketItem.Elements.Concat(generatedItems).ToList();
            }
            else
            {
                basketItem.Elements = generatedItems;
            }
        }
    }

    public class DescriptionProcessingContext
    {
        public int GroupId { get; set; } = 1;

        public int ElementId { get; set; } = 1;
    }
}
