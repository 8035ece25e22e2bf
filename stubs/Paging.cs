// Stand-in for the maker's paging helpers (DALTATO.ExtensionMethods.Paging): one page of rows, the page
// values a DTO carries, and the slicing of a whole list to that page.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALTATO.ExtensionMethods.Paging
{
    public class PagingResult<T>
    {
        public List<T> DataItems { get; set; } = new List<T>();
    }

    public class PagingParams
    {
        public int PageNumber { get; set; } = 1;
        public int PageSize { get; set; } = 20;
    }

    public static class PagingExtensions
    {
        /// <summary>Page 1 is the first PageSize items of the list.</summary>
        public static async Task<PagingResult<T>> ToPagingResultAsync<T>(this Task<List<T>> list, PagingParams page)
        {
            var items = await list;
            return new PagingResult<T> { DataItems = items.Skip((page.PageNumber - 1) * page.PageSize).Take(page.PageSize).ToList() };
        }
    }
}
