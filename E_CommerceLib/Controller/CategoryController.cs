/*
 * Reads and saves departments in the Department table through Db. Every read method starts from
 * GetDepartments, which loads the whole table and links parents to children in memory. Lookups,
 * the valid list and the name path are all filtered from that fresh list, so each call costs one
 * full query.
 */
using System.Collections.Generic;
using System.Linq;
using E_Commerce.Data;
using E_CommerceLib.Model;

namespace E_CommerceLib.Controller
{
    public static class CategoryController
    {
        // every department, each with its sub-departments in Department1
        public static List<Department> GetDepartments()
        {
            // Ordered by name, so each parent's Department1 list comes out in name order too.
            List<Department> departments = Db.Query("SELECT Id, Name, IsValid, ParentDepartmentId FROM Department ORDER BY Name", r => new Department
            {
                Id = r.GetInt32(0),
                Name = r.GetString(1),
                IsValid = r.GetBoolean(2),
                ParentDepartmentId = r.IsDBNull(3) ? (int?)null : r.GetInt32(3)
            });
            // Each list holds the same objects as departments, so a child's own Department1 is
            // filled as well and the tree can be walked from any node. Every department is
            // compared with every other one.
            foreach (Department department in departments)
                department.Department1 = departments.Where(d => d.ParentDepartmentId == department.Id).ToList();
            return departments;
        }

        /// <summary>
        /// Null when no department has this id.
        /// </summary>
        public static Department GetDepartmentById(int id)
        {
            return GetDepartments().FirstOrDefault(d => d.Id == id);
        }

        /// <summary>
        /// Filters only the top-level entries; a valid department's Department1 can still hold
        /// invalid children.
        /// </summary>
        public static IQueryable<Department> GetValidDepartment()
        {
            return GetDepartments().Where(d => d.IsValid).AsQueryable();
        }

        // the name with its parents' names before it: "Giyim > Kadın > Elbise"
        public static string GetDepartmentNameHierarchy(int id, string name)
        {
            List<Department> departments = GetDepartments();
            Department department = departments.FirstOrDefault(d => d.Id == id);
            // Walks up one parent at a time and stops at a main department or at a parent id with
            // no row. The name passed in is used as given and is not looked up. Example: for id 2
            // (Kadın, parent 1 Giyim) and name "Sırt Çantası", one step gives "Giyim > Kadın >
            // Sırt Çantası".
            while (department != null && department.ParentDepartmentId != null)
            {
                department = departments.FirstOrDefault(d => d.Id == department.ParentDepartmentId);
                if (department != null)
                    name = department.Name + " > " + name;
            }
            return name;
        }

        // a new main department; its id, or 0 when nothing was saved
        public static int AddDepartment(MainDepartmentModel model)
        {
            // Both statements run as one command on one connection, so LAST_INSERT_ID returns this
            // insert's id. ParentDepartmentId is not written, so the new row starts as a main
            // department.
            return System.Convert.ToInt32(Db.Scalar("INSERT INTO Department (Name, IsValid) VALUES (@p0, @p1); SELECT LAST_INSERT_ID();",
                model.DepartmentName, model.IsValid));
        }

        // ParentDepartmentId is a flag here: 0 makes the department a main one, else its parent stays
        public static int UpdateDepartment(MainDepartmentModel model)
        {
            // Example: @p2 = 0 sets the parent to NULL, while @p2 = 5 leaves the parent unchanged
            // rather than setting it to 5.
            int saved = Db.Execute("UPDATE Department SET Name = @p0, IsValid = @p1, ParentDepartmentId = IF(@p2 = 0, NULL, ParentDepartmentId) WHERE Id = @p3",
                model.DepartmentName, model.IsValid, model.ParentDepartmentId, model.DepartmentId);
            // An id with no row, such as 99999, updates nothing and so gives 0.
            return saved > 0 ? model.DepartmentId : 0;
        }

        /// <summary>
        /// Sets the parent directly; nothing here checks that parentId exists.
        /// </summary>
        public static void changeDepartmentHierarchy(int mainId, int parentId)
        {
            Db.Execute("UPDATE Department SET ParentDepartmentId = @p0 WHERE Id = @p1", parentId, mainId);
        }
    }
}
