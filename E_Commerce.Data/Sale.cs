/*
 * An order row from the Sale table. Status holds one of the step numbers that SaleController moves
 * orders through.
 */
using System;

namespace E_Commerce.Data
{
    public class Sale
    {
        public int Id { get; set; }
        public string CustomerName { get; set; }
        public DateTime SaleDate { get; set; }
        public int Status { get; set; }
        public decimal PaidAmount { get; set; }
    }
}
