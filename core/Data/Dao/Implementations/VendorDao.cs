/*
 * Reads vendors, their links to products, product prices and vendor parameters with PostgreSQL
 * queries run through the inherited QueryFirst, Fill and Query helpers.
 * GetProductVendorInformation is where two queries are combined. It loads the enabled vendor links
 * of the products, then the prices of those products, and attaches each price to the link with the
 * same product and vendor id. Id lists are bound as arrays, and array_position returns results in
 * the order the caller gave the ids.
 */
using System.Collections.Generic;
using System.Data;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.Collections.ParameterCollections;
using MelraDex.Core.Data.CompositeEntities;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Data.Entities.Parameters;
using MelraDex.Core.Extensions;

namespace MelraDex.Core.Data.Dao.Implementations
{
    public class VendorDao : BaseDao
    {
        private const string Columns = "v.id, v.site_id, v.name, v.parent_vendor_id, v.key_words, v.enabled";

        /// <summary>
        /// Internal, so other code in the assembly can map rows that carry the vendor Columns;
        /// parent_vendor_id is read as int? because the column can hold null.
        /// </summary>
        internal static Vendor Map(IDataRecord r)
        {
            return new Vendor
            {
                Id = r.Get<int>("id"),
                SiteId = r.Get<int>("site_id"),
                Name = r.Get<string>("name"),
                ParentVendorId = r.Get<int?>("parent_vendor_id"),
                KeyWords = r.Get<string>("key_words"),
                Enabled = r.Get<bool>("enabled")
            };
        }

        /// <summary>Null when there is no such vendor.</summary>
        public Vendor GetVendor(int vendorId)
        {
            return QueryFirst("SELECT " + Columns + " FROM vendor v WHERE v.id = @id", Map, "@id", vendorId);
        }

        /// <summary>The vendors of those ids that exist, in the order of the ids.</summary>
        public VendorCollection GetVendors(int[] vendorIds)
        {
            // Ids with no vendor row are skipped, and a repeated id still yields one vendor, since
            // ANY tests each row once.
            return Fill(new VendorCollection(), "SELECT " + Columns + " FROM vendor v WHERE v.id = ANY(@ids) ORDER BY array_position(@ids, v.id)", Map, "@ids", vendorIds);
        }

        /// <summary>The product's manufacturer; null when it has none.</summary>
        public Vendor GetManufacturer(int productId)
        {
            // Neither the link nor the vendor has to be enabled. Enabled links sort first, then
            // the lowest vendor id, and LIMIT 1 keeps that one.
            return QueryFirst("SELECT " + Columns + " FROM vendor v JOIN product_vendor pv ON pv.vendor_id = v.id WHERE pv.product_id = @productId AND pv.is_manufacturer ORDER BY pv.enabled DESC, v.id LIMIT 1",
                Map, "@productId", productId);
        }

        /// <summary>
        /// The enabled vendors of the products (manufacturer first), each with the prices whose masks
        /// match the location (all prices when it is null).
        /// </summary>
        public List<ProductVendorInformation> GetProductVendorInformation(int[] productIds, GeoLocation location)
        {
            // Both enabled flags of every row are true, because the WHERE clause keeps only
            // enabled links of enabled vendors. Within each product the manufacturer link comes
            // first, then the others by vendor id.
            var informations = Query("SELECT pv.product_id, pv.vendor_id, pv.is_manufacturer, pv.is_seller, pv.lead_enabled, pv.show_get_quote, pv.enabled, " + Columns +
                " FROM product_vendor pv JOIN vendor v ON v.id = pv.vendor_id WHERE pv.product_id = ANY(@ids) AND pv.enabled AND v.enabled" +
                " ORDER BY array_position(@ids, pv.product_id), pv.is_manufacturer DESC, v.id",
                r => new ProductVendorInformation
                {
                    ProductVendor = new ProductVendor
                    {
                        ProductId = r.Get<int>("product_id"),
                        VendorId = r.Get<int>("vendor_id"),
                        IsManufacturer = r.Get<bool>("is_manufacturer"),
                        IsSeller = r.Get<bool>("is_seller"),
                        LeadEnabled = r.Get<bool>("lead_enabled"),
                        ShowGetQuote = r.Get<bool>("show_get_quote"),
                        Enabled = r.Get<bool>("enabled")
                    },
                    Vendor = Map(r)
                },
                "@ids", productIds);
            // With a null location no location condition is added, so every price of the products
            // is loaded. ORDER BY pp.id fixes the order in which prices get attached.
            var prices = Query("SELECT pp.product_id, pp.vendor_id, pp.price FROM product_price pp WHERE pp.product_id = ANY(@ids)" + (location == null ? string.Empty : " AND " + Location("pp")) + " ORDER BY pp.id",
                r => new ProductPrice { ProductId = r.Get<int>("product_id"), VendorId = r.Get<int>("vendor_id"), Price = r.Get<decimal>("price") },
                Parameters(LocationParameters(location), "@ids", productIds));
            // Each link gets every price with its product and vendor id, in pp.id order: prices 10
            // and 12 for product 5 and vendor 2 become two entries on that link. Prices whose
            // vendor link was filtered out are dropped. The nested loop makes links times prices
            // comparisons.
            foreach (var information in informations)
            {
                foreach (var price in prices)
                {
                    if (price.ProductId == information.ProductVendor.ProductId && price.VendorId == information.ProductVendor.VendorId)
                    {
                        information.PriceInformations.Add(new PriceInformation { Price = price });
                    }
                }
            }
            return informations;
        }

        public VendorParameterCollection GetVendorParameters(int[] vendorIds)
        {
            // Rows come grouped by vendor, then by parameter type number.
            return Fill(new VendorParameterCollection(), "SELECT vendor_id, parameter_type, parameter_value FROM vendor_parameter WHERE vendor_id = ANY(@ids) ORDER BY vendor_id, parameter_type",
                r => new VendorParameter { VendorId = r.Get<int>("vendor_id"), ParameterType = r.GetEnum<ParameterType>("parameter_type"), ParameterValue = r.Get<string>("parameter_value") },
                "@ids", vendorIds);
        }
    }
}
