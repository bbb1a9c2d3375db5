/*
 * Department form model that adds a main-department flag to the library base model.
 */
using E_CommerceLib.Model;

namespace E_Commerce_Backoffice.Models
{
    public class DepartmentModel : MainDepartmentModel
    {
        public bool isMainDepartment { get; set; }
    }
}
