/*
 * Declares the product and vendor lookups that callers can depend on in place of ProductService,
 * which implements them.
 */
using MelraDex.Core.Data.Collections;

namespace MelraDex.Core.Services
{
    public interface IProductService
    {
        bool IsAllActionsDisableProduct(int productId);
        bool IsAllActionsDisable(int vendorId);
        ProductVendorInformationCollection GetProductVendorInformationByProductId(int productId);
    }
}
