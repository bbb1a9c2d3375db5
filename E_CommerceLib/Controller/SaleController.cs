/*
 * Lists orders, loads one order with its lines and totals, and moves or cancels them in the Sale
 * and SaleDetail tables. Orders advance only along the NextStatus map, one step per call.
 * GetOrderInformation leaves its result in the OrderInformation property rather than returning it,
 * so it must be called before that property is read.
 */
using System.Collections.Generic;
using System.Linq;
using E_Commerce.Data;
using E_CommerceLib.Model;

namespace E_CommerceLib.Controller
{
    public class SaleController
    {
        // the status an order moves on to: stock, invoice, cargo, completed; the same steps for returns
        static readonly Dictionary<int, int> NextStatus = new Dictionary<int, int> { { 1, 2 }, { 2, 3 }, { 3, 4 }, { 5, 6 }, { 6, 7 }, { 7, 8 } };

        /// <summary>
        /// Null until GetOrderInformation finds a sale; a later call with an unknown id leaves the
        /// previous value in place.
        /// </summary>
        public MainSaleModel OrderInformation { get; set; }

        static List<Sale> GetSales(string where, object value)
        {
            // where is a column name placed straight into the SQL text, while value is bound as
            // @p0; the callers here pass only "Status" and "Id".
            return Db.Query("SELECT Id, CustomerName, SaleDate, Status, PaidAmount FROM Sale WHERE " + where + " = @p0 ORDER BY Id", r => new Sale
            {
                Id = r.GetInt32(0),
                CustomerName = r.GetString(1),
                SaleDate = r.GetDateTime(2),
                Status = r.GetInt32(3),
                PaidAmount = r.GetDecimal(4)
            }, value);
        }

        public static List<Sale> GetOrderList(int status)
        {
            return GetSales("Status", status);
        }

        public void GetOrderInformation(int saleId)
        {
            Sale sale = GetSales("Id", saleId).FirstOrDefault();
            if (sale == null)
                return;
            List<SaleDetail> details = Db.Query(@"SELECT d.Id, d.SaleId, p.Name, d.Quantity, d.Price, d.IsCancelled FROM SaleDetail d
                JOIN ProductDefinition p ON p.Id = d.ProductDefinitionId WHERE d.SaleId = @p0 ORDER BY d.Id", r => new SaleDetail
            {
                Id = r.GetInt32(0),
                SaleId = r.GetInt32(1),
                ProductName = r.GetString(2),
                Quantity = r.GetInt32(3),
                Price = r.GetDecimal(4),
                IsCancelled = r.GetBoolean(5)
            }, saleId);
            // Cancelled lines add nothing. Example: a 199.90 × 1 line plus a cancelled line gives
            // 199.90, and with 548.90 paid the remaining amount is -349.00, meaning money is owed
            // back.
            decimal total = details.Where(d => !d.IsCancelled).Sum(d => d.Price * d.Quantity);
            OrderInformation = new MainSaleModel { Sale = sale, SaleDetails = details, TotalAmount = total, RemainingAmount = total - sale.PaidAmount };
        }

        // saleIds: the ticked orders, comma-separated, each moved on from orderStatus
        public void UpdateSaleStatus(string saleIds, int orderStatus)
        {
            int next;
            // An empty list, or a status with no next step, returns without touching the database.
            if (string.IsNullOrEmpty(saleIds) || !NextStatus.TryGetValue(orderStatus, out next))
                return;
            // Each id must parse as an int, or int.Parse throws partway through and earlier ids
            // stay moved. The Status = @p2 check skips an order that is no longer in orderStatus:
            // order 3 in status 3, called with 2, stays in 3.
            foreach (string id in saleIds.Split(','))
                Db.Execute("UPDATE Sale SET Status = @p0 WHERE Id = @p1 AND Status = @p2", next, int.Parse(id), orderStatus);
        }

        public void CancelProductItem(int saleDetailId, int saleId)
        {
            // Matches the line only within the given sale. Status and PaidAmount are left as they
            // are, so totals shift only when the order is next read.
            Db.Execute("UPDATE SaleDetail SET IsCancelled = 1 WHERE Id = @p0 AND SaleId = @p1", saleDetailId, saleId);
        }
    }
}
