/*
 * Typed lists of parameter rows of sites, categories, products and vendors, filled by the DAOs
 * with one row per parameter type.
 */
using MelraDex.Core.Collections;
using MelraDex.Core.Data.Entities.Parameters;

namespace MelraDex.Core.Data.Collections.ParameterCollections
{
    public class SiteParameterCollection : Collection<SiteParameter> { }
    public class CategoryParameterCollection : Collection<CategoryParameter> { }
    public class ProductParameterCollection : Collection<ProductParameter> { }
    public class VendorParameterCollection : Collection<VendorParameter> { }
}
