using System.Collections.Generic;
using MelraDex.Web.RESTApi.Document;

namespace MelraDex.Web.RESTApi.Specification.SpecResult
{
    /// <summary>
    /// A page of products with changed specifications; the header's "total" counts all such products.
    /// </summary>
    public class SpecListResponse
    {
        public Dictionary<string, string> Header { get; } = new Dictionary<string, string>();

        public IList<ProductSpecsDoc> Body { get; } = new List<ProductSpecsDoc>();
    }
}
