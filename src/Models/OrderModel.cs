/*
 * Order view model that extends the library sale model with display strings and a
 * payment-direction helper.
 */
using System.Web;
using E_Commerce.Data;
using E_CommerceLib.Model;

namespace E_Commerce_Backoffice.Models
{
    public class OrderModel : MainSaleModel
    {
        public string strOrderStatus { get; set; }

        public string btnOkText { get; set; }
        public int orderStatus { get; set; }
        public string paymentAction { get; set; }
        public string payerName { get; set; }
        public string paymentType { get; set; }
        public MainSaleModel orderInformation { get; set; }

        /// <summary>
        /// Maps the sign of the remaining amount to a code: positive gives "1", negative gives "2"
        /// and zero gives "0". For example, 15.50 yields "1" and -3 yields "2".
        /// </summary>
        public string getPaymentAction(decimal remainingAmount) 
        {
            if (remainingAmount > 0)
	        {
                return "1";
	        }
            else if(remainingAmount < 0)
	        {
		          return "2";
	        }
            else
	        {
		return     "0";
	        }
        }
    }
}
