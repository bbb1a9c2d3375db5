/*
 * A row of the Department table, with its sub-departments filled in by
 * CategoryController.GetDepartments.
 */
using System.Collections.Generic;

namespace E_Commerce.Data
{
    public class Department
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsValid { get; set; }
        /// <summary>
        /// Null for a main department.
        /// </summary>
        public int? ParentDepartmentId { get; set; }
        // the sub-departments
        public ICollection<Department> Department1 { get; set; } = new List<Department>();
    }
}
