/*
 * Serves two product tasks through ProductService: listing a site's products whose specifications
 * changed since a time, and storing citations, which SaveCitations hands straight to the service.
 * GetSpecList makes at most two calls, one for a page of products with the total count and one for
 * the changed specifications of every product on that page. It then matches each specification to
 * its product by ContentId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Helpers;
using MelraDex.Core.Services;
using MelraDex.Web.RESTApi.Document;

namespace MelraDex.Web.RESTApi.Specification.SpecResult
{
    public class SpecsDataManager
    {
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// The site's products whose specifications changed since then, each with those specifications; limit 0 gives all from offset.
        /// </summary>
        public SpecListResponse GetSpecList(DateTime since, int siteId, int limit, int offset)
        {
            var products = _productService.GetProductsWithChangedSpecifications(siteId, since, limit, offset);
            var response = new SpecListResponse();
            // A null total is sent as "0".
            response.Header["total"] = products.TotalCount.GetValueOrDefault().ToString(CultureInfo.InvariantCulture);
            // An empty page returns here with the total already set, skipping the specification
            // call.
            if (products.Count == 0)
            {
                return response;
            }

            var specifications = _productService.GetChangedSpecificationInformation(products.GetCommaSeparatedString(x => x.Id), since);
            foreach (var product in products)
            {
                var doc = new ProductSpecsDoc { ProductId = product.Id, Name = product.Name, CatalogNumber = product.CatalogNumber };
                // The whole specification list is scanned once per product; a product with no
                // matching specification still gets a doc with an empty list, in the order the
                // service returned the products.
                foreach (var specInfo in specifications.Where(s => s.Specification.ContentId == product.Id))
                {
                    doc.Specifications.Add(new SpecDoc
                    {
                        Id = specInfo.Specification.Id,
                        Name = specInfo.SpecificationType.SpecType,
                        Value = specInfo.Specification.SpecificationValue,
                        ModifiedDate = specInfo.Specification.ModifiedDate
                    });
                }
                response.Body.Add(doc);
            }

            return response;
        }

        /// <summary>
        /// Stores the citations of each product, all or none.
        /// </summary>
        public void SaveCitations(Dictionary<int, CitationCollection> citations)
        {
            _productService.SaveCitations(citations);
        }
    }
}
