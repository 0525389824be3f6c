/*
 * Parameter rows: a ParameterType number with its value kept as text, and in each subclass the id
 * of the site, category, product or vendor the parameter belongs to.
 */
namespace MelraDex.Core.Data.Entities.Parameters
{
    public class BaseParameter
    {
        public ParameterType ParameterType { get; set; }
        public string ParameterValue { get; set; }
    }

    public class SiteParameter : BaseParameter
    {
        public int SiteId { get; set; }
    }

    public class CategoryParameter : BaseParameter
    {
        public int CategoryId { get; set; }
    }

    public class ProductParameter : BaseParameter
    {
        public int ProductId { get; set; }
    }

    public class VendorParameter : BaseParameter
    {
        public int VendorId { get; set; }
    }
}
