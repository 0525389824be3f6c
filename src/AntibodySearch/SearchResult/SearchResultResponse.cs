/*
 * Wraps a search response as header strings, a body of product documents and a vendor list; all
 * three start empty and have no setters, so callers fill them in place, and Body may hold
 * ProductDetailDoc entries since that type derives from ProductDoc.
 */
using System.Collections.Generic;
using MelraDex.Web.RESTApi.AntibodySearch.Document;

namespace MelraDex.Web.RESTApi.AntibodySearch.SearchResult
{
    public class SearchResultResponse
    {
        private readonly Dictionary<string, string> header = new Dictionary<string, string>();
        public Dictionary<string, string> Header
        {
            get { return header; }
        }

        private readonly IList<ProductDoc> body = new List<ProductDoc>();
        public IList<ProductDoc> Body
        {
            get { return body; }
        }
        
        private readonly List<VendorDoc> vendors = new List<VendorDoc>();

        public List<VendorDoc> Vendors
        {
            get { return vendors; }
        }
    }
}
