/*
 * Back-office order screens: a list filtered by order status, an order detail page, bulk status
 * changes and cancelling single items of an order. All data work goes through SaleController,
 * either its static GetOrderList or an instance whose GetOrderInformation call must run before its
 * OrderInformation property is read. CancelSaleDetail and ReloadOrderSummary share the
 * "OrderInformation" session entry, so a cancel followed by a summary refresh for the same sale
 * reuses the freshly loaded order once.
 */
using E_Commerce_Backoffice.Models;
using E_CommerceLib.Controller;
using E_CommerceLib.Model;
using Kendo.Mvc.UI;
using System;
using System.Web;
using System.Web.Mvc;
using Kendo.Mvc.Extensions;

namespace E_Commerce_Backoffice.Controllers
{
    public class OrderController : Controller
    {
        /// <summary>
        /// Id is the order status number. Values 1 to 10 each get a heading, but only 1, 2, 3, 5, 6
        /// and 7 also get button text. Any other value leaves both unset, while orderStatus still
        /// keeps the number.
        /// </summary>
        public ActionResult Index(int Id)
        {
            OrderModel orderIndexModel = new OrderModel();
            orderIndexModel.orderStatus = Id;
            if (Id == 1)
            {
                orderIndexModel.strOrderStatus = "Stok Bekleyen Siparişler";
                orderIndexModel.btnOkText = "Stok Ekle";
            }
            else if (Id == 2)
            {
                orderIndexModel.strOrderStatus = "Fatura Bekleyen Siparişler";
                orderIndexModel.btnOkText = "Fatura Kes";
            }
            else if (Id == 3)
            {
                orderIndexModel.strOrderStatus = "Kargo Bekleyen Siparişler";
                orderIndexModel.btnOkText = "Kargo Ekle";
            }
            else if (Id == 4)
            {
                orderIndexModel.strOrderStatus = "Tamamlanış Siparişler";
            }
            else if (Id == 5)
            {
                orderIndexModel.strOrderStatus = "Stok İadesi Bekleyen Siparişler";
                orderIndexModel.btnOkText = "Stok İade";
            }
            else if (Id == 6)
            {
                orderIndexModel.strOrderStatus = "Fatura İadesi Bekleyen Siparişler";
                orderIndexModel.btnOkText = "İade Faturası Kes";
            }
            else if (Id == 7)
            {
                orderIndexModel.strOrderStatus = "Kargo İadesi Bekleyen Siparişler";
                orderIndexModel.btnOkText = "Ürün İade";
            }
            else if (Id == 8)
                orderIndexModel.strOrderStatus = "Tamamlanmış İadeler";
            else if (Id == 9)
                orderIndexModel.strOrderStatus = "Ödeme Bekleyen Siparişler";
            else if(Id == 10)
                orderIndexModel.strOrderStatus = "Geri Ödeme Bekleyen Siparişler";
            return View(orderIndexModel);
        }

        public ActionResult Order_Read([DataSourceRequest] DataSourceRequest request, int Id)
        {
            // Kendo applies the grid's paging, sorting and filtering from request to the list for
            // this status. AllowGet lets the grid fetch it with a GET request, which MVC otherwise
            // refuses for JSON results.
            return Json(SaleController.GetOrderList(Id).ToDataSourceResult(request),JsonRequestBehavior.AllowGet);
        }

        public ActionResult OrderDetail(int Id)
        {
            OrderModel orderModel = new OrderModel();
            SaleController saleController = new SaleController();
            // Fills the instance; OrderInformation is only populated after this call.
            saleController.GetOrderInformation(Id);
            orderModel.orderInformation = saleController.OrderInformation;
            // The payment action depends on the remaining amount alone.
            orderModel.paymentAction = orderModel.getPaymentAction(orderModel.orderInformation.RemainingAmount);
            return View(orderModel);
        }

        public ActionResult ChangeOrderStatus(string saleIds, int orderStatus)
        {
            SaleController sc = new SaleController();
            sc.UpdateSaleStatus(saleIds, orderStatus);
            // Shows the list for the new status, so the user lands where the orders were moved to;
            // orderStatus 3 opens Index with Id 3.
            return RedirectToAction("Index", new { Id = orderStatus });
        }

        public ActionResult CancelSaleDetail(int saleDetailId, int saleId)
        {
            OrderModel orderModel = new OrderModel();
            SaleController sc = new SaleController();
            // Cancel runs before the reload, so the rendered list and totals already reflect the
            // cancelled item.
            sc.CancelProductItem(saleDetailId, saleId);
            sc.GetOrderInformation(saleId);
            orderModel.orderInformation = sc.OrderInformation;
            orderModel.paymentAction = orderModel.getPaymentAction(orderModel.orderInformation.RemainingAmount);
            // Caches the just-loaded order for the next ReloadOrderSummary call for this sale.
            Session["OrderInformation"] = orderModel.orderInformation;
            return PartialView("POrderProductList", orderModel);
        }

        public ActionResult ReloadOrderSummary(int saleId)
        {
            OrderModel orderModel = new OrderModel();
            // The cached order is used only when it belongs to the same sale. Otherwise, or when
            // nothing is cached, the order is loaded fresh.
            if (Session["OrderInformation"] != null && (Session["OrderInformation"] as MainSaleModel).Sale.Id == saleId)
            {
                orderModel.orderInformation = Session["OrderInformation"] as MainSaleModel;
                // Removed on first use, so only one summary refresh per cancel comes from the
                // cache.
                Session.Remove("OrderInformation");
            }
            else
            {
                SaleController sc = new SaleController();
                sc.GetOrderInformation(saleId);
                orderModel.orderInformation = sc.OrderInformation;
            }

            orderModel.paymentAction = orderModel.getPaymentAction(orderModel.orderInformation.RemainingAmount);
            return PartialView("POrderSummary", orderModel);
        }
    }
}
