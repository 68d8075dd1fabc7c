// Stand-in for the data types of the point-of-sale front's plug-in API: only the members that
// the plug-in and the stand-in front read.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;

namespace Resto.Front.Api.Data.Assortment
{
    public interface IProduct
    {
        string Name { get; }
        bool HasMenuImage { get; }
    }

    public interface IProductGroup
    {
        string Name { get; }
        bool HasMenuImage { get; }
    }

    public interface IService
    {
        string Name { get; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public interface IOrder
    {
        Guid Id { get; }
        IReadOnlyList<IOrderRootItem> Items { get; }
    }

    public interface IOrderRootItem
    {
        Guid Id { get; }
    }

    public interface IOrderProductItem : IOrderRootItem
    {
        IProduct Product { get; }
        decimal Amount { get; }
        decimal ResultSum { get; }
    }

    public interface IOrderCompoundItem : IOrderRootItem
    {
        decimal Amount { get; }
        IOrderCompoundItemComponent PrimaryComponent { get; }
        IOrderCompoundItemComponent SecondaryComponent { get; }
    }

    public interface IOrderCompoundItemComponent
    {
        IProduct Product { get; }
        decimal ResultSum { get; }
    }

    public interface IOrderServiceItem : IOrderRootItem
    {
        IService Service { get; }
        decimal ResultSum { get; }
    }

    public interface IDiscountType
    {
        string Name { get; }
        bool Deleted { get; }
        bool IsActive { get; }
        bool CanApplySelectively { get; }
        bool DiscountByFlexibleSum { get; }
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public interface IPointOfSale { }
}

namespace Resto.Front.Api.Data.Screens
{
    public interface IScreen { }

    public interface IOrderEditScreen : IScreen { }
}

namespace Resto.Front.Api.Data.Security
{
    public interface ICredentials { }

    public interface IUser { }
}

namespace Resto.Front.Api.Data.Payments
{
    public enum FiscalPaymentTypeGroup
    {
        Default
    }

    public interface IPaymentItem { }

    public interface IPaymentDataContext { }
}

namespace Resto.Front.Api.Devices
{
    public interface ICashRegisterInfo { }
}

namespace Resto.Front.Api.Data.Device
{
    /// <summary>Text the cash register prints after the cheque.</summary>
    public sealed class CashRegisterChequeExtensions
    {
        public string AfterCheque { get; set; }
    }
}

namespace Resto.Front.Api.Data.Device.Tasks
{
    public sealed class ChequeTask
    {
        public decimal Sum { get; set; }
    }
}

namespace Resto.Front.Api.Data.Device.Results
{
    public sealed class PostResult { }

    /// <summary>Extensions set here replace the cheque's; left null, the cheque goes on unchanged.</summary>
    public sealed class BeforeDoCheckActionResult
    {
        public Data.Device.CashRegisterChequeExtensions ChequeExtensions { get; set; }
    }
}
