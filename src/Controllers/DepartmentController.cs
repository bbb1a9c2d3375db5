/*
 * Back-office MVC actions for departments, with all storage work delegated to CategoryController.
 * They cover a detail page built from a DepartmentModel, a save action that adds or updates a
 * department and then redirects back to that detail page, a JSON list of one level of the
 * department hierarchy, and a hierarchy move.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using E_Commerce_Backoffice.Models;
using E_Commerce.Data;
using E_CommerceLib.Controller;

namespace E_Commerce_Backoffice.Controllers
{
    public class DepartmentController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
        public ActionResult DepartmentDetail(int Id)
        {
            DepartmentModel model = new DepartmentModel();
            // An Id of -1 opens an empty form marked as a main department. Any other Id is looked
            // up, and if nothing is found the model stays empty with isMainDepartment false.
            if (Id != -1)
            {
                Department department = CategoryController.GetDepartmentById(Id);
                if (department != null)
                {
                    model.DepartmentId = department.Id;
                    model.DepartmentName = department.Name;
                    model.IsValid = department.IsValid;
                    // A department counts as main only when it has no parent id.
                    model.isMainDepartment = department.ParentDepartmentId == null ? true : false;
                }
            }
            else
                model.isMainDepartment = true;
            return View(model);
        }

        public ActionResult AddOrUpdateDepartment(DepartmentModel model)
        {
            int result = 0;
            // The 0/1 parent value follows the flag, but the add branch below overwrites it with
            // 0, so the flag only reaches UpdateDepartment.
            if (model.isMainDepartment)
                model.ParentDepartmentId = 0;
            else
                model.ParentDepartmentId = 1;
            // A missing name is replaced by a single space before saving.
            if (model.DepartmentName == null)
            {
                model.DepartmentName = " ";
            }
            // A positive DepartmentId means an existing record to update; zero or a negative value
            // means a new one.
            if (model.DepartmentId > 0)
                result = CategoryController.UpdateDepartment(model);
            else
            {
                model.ParentDepartmentId = 0;
                result = CategoryController.AddDepartment(model);
            }
            // TempData keeps the message across the redirect below: a positive result stores a
            // success message, and anything else stores an error message.
            if (result > 0)
                TempData["Success_Message"] = "İşleminiz başarılı bir şekilde gerçekeşti";
            else
                TempData["Error_Message"] = "işlem sırasında bir hata meydana geldi";
            // The returned value becomes the Id route value, so the detail page loads the
            // department with that id.
            return RedirectToAction("DepartmentDetail", new { Id = result });
        }

        /// <summary>
        /// A null id returns root departments, which have no parent; otherwise it returns the
        /// direct children of id, e.g. id 3 yields only departments whose ParentDepartmentId is 3.
        /// hasChildren tells whether each entry's Department1 collection is non-empty.
        /// </summary>
        public JsonResult GetDepartmentData(int? id)
        {
            var result = from d in CategoryController.GetDepartments()
                         where id == null ? d.ParentDepartmentId == null : d.ParentDepartmentId == id
                         select new
                         {
                             id = d.Id,
                             Name = d.Name,
                             hasChildren = d.Department1.Any()
                         };
            // AllowGet is needed because MVC rejects JSON responses to GET requests by default.
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        public ActionResult changeDepartment(int mainId, int parentId)
        {
            // Always returns an empty body, so the caller gets no success or failure indication.
            CategoryController.changeDepartmentHierarchy(mainId, parentId);
            return Content("");
        }
    }
}
