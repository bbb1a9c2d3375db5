/*
 * Serves the content section's index page by returning its default view without a model.
 */
using E_CommerceLib.Controller;
using E_CommerceLib.Helper;
using System;
using System.Web;
using System.Web.Mvc;

namespace E_Commerce_Backoffice.Controllers
{
    public class ContentController : Controller
    {
        // GET: /Content/
        public ActionResult Index()
        {
            return View();
        }
    }
}
