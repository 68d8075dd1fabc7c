// Stand-in for the point-of-sale front's data: the open order and the catalogue it is built from.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;

namespace Front
{
    public sealed record CatalogueEntry(string Name, bool HasMenuImage) : IProduct, IProductGroup, IService;

    public sealed record DiscountType(string Name, bool Deleted, bool IsActive, bool CanApplySelectively, bool DiscountByFlexibleSum) : IDiscountType;

    public sealed record ProductItem(IProduct Product, decimal Amount, decimal ResultSum) : IOrderProductItem
    {
        public Guid Id { get; } = Guid.NewGuid();
    }

    public sealed record Component(IProduct Product, decimal ResultSum) : IOrderCompoundItemComponent;

    public sealed record CompoundItem(decimal Amount, IOrderCompoundItemComponent PrimaryComponent, IOrderCompoundItemComponent SecondaryComponent) : IOrderCompoundItem
    {
        public Guid Id { get; } = Guid.NewGuid();
    }

    public sealed record ServiceItem(IService Service, decimal ResultSum) : IOrderServiceItem
    {
        public Guid Id { get; } = Guid.NewGuid();
    }

    public sealed record User(string Pin, bool IsAdmin) : IUser;

    public sealed record Credentials(string Pin) : ICredentials;

    public sealed class Order : IOrder
    {
        public Guid Id { get; } = Guid.NewGuid();

        public List<IOrderRootItem> Items { get; } = new List<IOrderRootItem>();

        IReadOnlyList<IOrderRootItem> IOrder.Items => Items;

        /// <summary>The flexible-sum discounts on the order and, per discount type, its split over the items.</summary>
        public Dictionary<IDiscountType, decimal> Discounts { get; } = new Dictionary<IDiscountType, decimal>();

        public Dictionary<IDiscountType, IReadOnlyList<(Guid ItemId, decimal Sum)>> Splits { get; } = new Dictionary<IDiscountType, IReadOnlyList<(Guid ItemId, decimal Sum)>>();
    }
}
