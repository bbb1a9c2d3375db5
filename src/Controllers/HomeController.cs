/*
 * Serves the back-office home page view without passing a model.
 */
using System.Web;
using System.Web.Mvc;

namespace E_Commerce_Backoffice.Controllers
{

    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
