// Stand-in for Kendo UI for ASP.NET MVC, which no package registry serves: only the request
// binder and the paging result that the back office's controllers call.
using System.Collections;
using System.Linq;
using System.Web.Mvc;
using Kendo.Mvc.UI;

namespace Kendo.Mvc.UI
{
    public class DataSourceRequest
    {
        public int Page { get; set; }
        public int PageSize { get; set; }
    }

    public class DataSourceResult
    {
        public IEnumerable Data { get; set; }
        public int Total { get; set; }
        public object Errors { get; set; }
    }

    // binds page and pageSize from the request
    public class DataSourceRequestAttribute : CustomModelBinderAttribute, IModelBinder
    {
        public override IModelBinder GetBinder()
        {
            return this;
        }

        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            int page, pageSize;
            ValueProviderResult value = bindingContext.ValueProvider.GetValue("page");
            int.TryParse(value == null ? null : value.AttemptedValue, out page);
            value = bindingContext.ValueProvider.GetValue("pageSize");
            int.TryParse(value == null ? null : value.AttemptedValue, out pageSize);
            return new DataSourceRequest { Page = page, PageSize = pageSize };
        }
    }
}

namespace Kendo.Mvc.Extensions
{
    public static class QueryableExtensions
    {
        // one page of the rows (all of them without a page size), the count of all rows, and ModelState's errors
        public static DataSourceResult ToDataSourceResult(this IEnumerable enumerable, DataSourceRequest request, ModelStateDictionary modelState = null)
        {
            object[] rows = enumerable.Cast<object>().ToArray();
            return new DataSourceResult
            {
                Data = request.PageSize > 0 ? rows.Skip((System.Math.Max(request.Page, 1) - 1) * request.PageSize).Take(request.PageSize).ToArray() : rows,
                Total = rows.Length,
                Errors = modelState == null || modelState.IsValid ? null
                    : modelState.Where(m => m.Value.Errors.Any()).ToDictionary(m => m.Key, m => m.Value.Errors.Select(e => e.ErrorMessage).ToArray())
            };
        }
    }
}
