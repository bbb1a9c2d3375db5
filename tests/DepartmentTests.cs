/*
 * Drives the department pages over HTTP through WebTest's Get and Post, checking the results in
 * the page text or directly through CategoryController. The tests expect seeded departments Giyim
 * (id 1) with its child Kadın (id 2). New departments they save stay in the database.
 */
using System.Text.RegularExpressions;
using E_CommerceLib.Controller;
using Xunit;

namespace E_Commerce_Backoffice.Tests
{
    public class DepartmentTests : WebTest
    {
        // the id of the department that the detail page shows after saving
        int Save(int id, string name, bool main)
        {
            // Field names and values alternate in the argument list.
            string page = Post("/Department/AddOrUpdateDepartment", "DepartmentId", id.ToString(), "DepartmentName", name, "IsValid", "true", "isMainDepartment", main ? "true" : "false");
            // Reads the id back from the hidden DepartmentId input; if the page has none,
            // int.Parse("") throws and the test fails there.
            return int.Parse(Regex.Match(page, "name=\"DepartmentId\" type=\"hidden\" value=\"(\\d+)\"").Groups[1].Value);
        }

        [Fact]
        public void TreeShowsMainDepartmentsThenTheirChildren()
        {
            Assert.Contains("id=\"tree\"", Get("/Department/Index"));
            string main = Get("/Department/GetDepartmentData");
            // Top-level data lists only main departments, with hasChildren telling the tree
            // whether to load more.
            Assert.Contains("{\"id\":1,\"Name\":\"Giyim\",\"hasChildren\":true}", main);
            Assert.DoesNotContain("Kadın", main);
            // Passing a parent id returns that department's children.
            Assert.Contains("{\"id\":2,\"Name\":\"Kadın\",\"hasChildren\":false}", Get("/Department/GetDepartmentData/1"));
        }

        [Fact]
        public void NewDepartmentIsAMainOneAndIsRenamed()
        {
            // The page is expected to save a new department as a main one even when
            // isMainDepartment is false.
            int id = Save(0, "Ayakkabı", false);
            Assert.Contains("{\"id\":" + id + ",\"Name\":\"Ayakkabı\"", Get("/Department/GetDepartmentData"));
            Assert.Equal(id, Save(id, "Bot", true));
            Assert.Equal("Bot", CategoryController.GetDepartmentById(id).Name);
        }

        [Fact]
        public void MovedDepartmentKeepsItsParentUntilMadeAMainOne()
        {
            int id = Save(0, "Çanta", true);
            // Moves the new department under Kadın (id 2).
            Get("/Department/changeDepartment?mainId=" + id + "&parentId=2");
            Assert.Contains("{\"id\":" + id + ",", Get("/Department/GetDepartmentData/2"));
            // Saving with isMainDepartment false must keep the parent set by the move.
            Save(id, "Sırt Çantası", false);
            Assert.Equal(2, CategoryController.GetDepartmentById(id).ParentDepartmentId);
            // Traced: the department's parent is 2 (Kadın), whose parent is 1 (Giyim).
            Assert.Equal("Giyim > Kadın > Sırt Çantası", CategoryController.GetDepartmentNameHierarchy(id, "Sırt Çantası"));
            // Saving with isMainDepartment true is expected to clear the parent to null.
            Save(id, "Sırt Çantası", true);
            Assert.Null(CategoryController.GetDepartmentById(id).ParentDepartmentId);
        }

        [Fact]
        public void SavingADepartmentThatIsNotThereShowsTheError()
        {
            // No department has id 99999, so the update saves nothing and the page must show its
            // error text.
            Assert.Contains("hata meydana geldi", Post("/Department/AddOrUpdateDepartment", "DepartmentId", "99999", "DepartmentName", "Yok", "isMainDepartment", "true"));
        }
    }
}
