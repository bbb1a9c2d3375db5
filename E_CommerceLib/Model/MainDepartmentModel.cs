/*
 * Form values for saving a department. A ParentDepartmentId of 0 makes UpdateDepartment turn it
 * into a main department.
 */
namespace E_CommerceLib.Model
{
    public class MainDepartmentModel
    {
        public int DepartmentId { get; set; }
        public string DepartmentName { get; set; }
        public bool IsValid { get; set; }
        public int ParentDepartmentId { get; set; }
    }
}
