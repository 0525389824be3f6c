using System.Collections.Generic;
using MelraDex.Web.RESTApi.Document;

namespace MelraDex.Web.RESTApi.ProductReview.ProductReviewResult
{
    /// <summary>
    /// A page of a product's reviews; the header's "total" counts all of them.
    /// </summary>
    public class ProductReviewResponse
    {
        public Dictionary<string, string> Header { get; } = new Dictionary<string, string>();

        public IList<ProductReviewDoc> Body { get; } = new List<ProductReviewDoc>();
    }
}
