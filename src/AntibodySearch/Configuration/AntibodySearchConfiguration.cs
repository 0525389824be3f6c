/*
 * Reads the antibody search settings from the application configuration section registered at
 * melraDex/api/antibodySearch. The section exposes read-only typed values, and the configuration
 * system checks required attributes when it loads the section. Child elements of the
 * specifications collection are parsed into keyed string elements, and their keys are offered as a
 * plain list.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace MelraDex.Web.RESTApi.AntibodySearch.Configuration
{
    public class AntibodySearchConfiguration : ConfigurationSection
    {
        private const string PageSizeKey = "pageSize";
        private const string AntibodySearchCategoryIdKey = "antibodySearchCategoryId";
        private const string SpecificationsKey = "specifications";
        private const string SupplierPageActionKey = "supplierPageAction";
        private const string VendorCompressedSizeKey = "vendorCompressedSize";
        private const string ForcedSpecsKey = "forcedSpecs";
        /// <summary>
        /// Because of the as cast, this returns null instead of throwing when the section is
        /// missing or declared with another type, so callers must check the result.
        /// </summary>
        public static AntibodySearchConfiguration Settings
        {
            get { return ConfigurationManager.GetSection("melraDex/api/antibodySearch") as AntibodySearchConfiguration; }
        }

        /// <summary>
        /// This attribute is optional, and the indexer returns 20 when it is omitted.
        /// </summary>
        [ConfigurationProperty(PageSizeKey, IsRequired = false, DefaultValue = 20)]
        public int PageSize
        {
            get { return (int) this[PageSizeKey]; }
        }

        [ConfigurationProperty(AntibodySearchCategoryIdKey, IsRequired = true)]
        public int AntibodySearchCategoryId
        {
            get { return (int) this[AntibodySearchCategoryIdKey]; }
        }

        /// <summary>
        /// As the default collection, its entries are written directly inside the section element
        /// and not under a named child.
        /// </summary>
        [ConfigurationProperty(SpecificationsKey, IsDefaultCollection = true, IsRequired = false)]
        public StringElementCollection Specifications
        {
            get { return (StringElementCollection) this[SpecificationsKey]; }
        }

        [ConfigurationProperty(SupplierPageActionKey, IsRequired = true)]
        public string SupplierPageAction
        {
            get { return (string) this[SupplierPageActionKey]; }
        }

        [ConfigurationProperty(ForcedSpecsKey, IsRequired = false)]
        public string ForcedSpecs
        {
            get { return (string)this[ForcedSpecsKey]; }
        }

        [ConfigurationProperty(VendorCompressedSizeKey, IsRequired = true)]
        public int VendorCompressedSize
        {
            get { return (int)this[VendorCompressedSizeKey]; }
        }
    }

    public class StringElement : ConfigurationElement
    {
        private const string StringElementKey = "key";

        [ConfigurationProperty(StringElementKey, IsRequired = true)]
        public string Key
        {
            get { return (string) this[StringElementKey]; }
            set { this[StringElementKey] = value; }
        }
    }

    public class StringElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new StringElement();
        }

        /// <summary>
        /// The collection identifies each entry by its Key, which is the value that Keys later
        /// returns.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((StringElement) element).Key;
        }

        public IList<string> Keys
        {
            // Builds a new list on each call, converting each stored key to a string in collection
            // order.
            get { return BaseGetAllKeys().Select(i => i.ToString()).ToList(); }
        }
    }
}
