using System.Collections.Generic;
using E_Commerce.Data;

namespace E_CommerceLib.Model
{
    /// <summary>
    /// One order as GetOrderInformation assembles it: the sale, every line including cancelled
    /// ones, and two derived amounts.
    /// </summary>
    public class MainSaleModel
    {
        public Sale Sale { get; set; }
        public List<SaleDetail> SaleDetails { get; set; }
        // the lines not cancelled
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// TotalAmount minus the sale's PaidAmount. It goes below zero when more was paid than the
        /// lines now cost.
        /// </summary>
        public decimal RemainingAmount { get; set; }
    }
}
