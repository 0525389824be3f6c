/*
 * Reads specifications, each a text value of one specification type for one piece of content, and
 * reads specification types from the specification, specification_type and
 * category_specification_type tables. Each method builds one SQL statement from the shared column
 * lists and hands it, with name-value parameter pairs, to the inherited QueryFirst or Fill. Every
 * row goes through Map, MapType or both. The joined queries put both column lists in one row, so
 * the type columns carry aliases that keep them apart from the specification's own id and enabled.
 * Id lists are bound as PostgreSQL arrays and tested with ANY.
 */
using System;
using System.Data;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.CompositeEntities;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Extensions;

namespace MelraDex.Core.Data.Dao.Implementations
{
    public class SpecificationDao : BaseDao
    {
        private const string Columns = "s.id, s.content_type, s.content_id, s.specification_type_id, s.specification_value, s.enabled, s.display_options, s.modified_date";
        /// <summary>
        /// type_id and type_enabled are aliased because s.id and s.enabled come out in the same row
        /// of the joined queries; MapType reads the aliases, so renaming one here needs the same
        /// change there.
        /// </summary>
        private const string TypeColumns = "st.id AS type_id, st.spec_type, st.is_visible, st.enabled AS type_enabled, st.search_enabled";

        /// <summary>
        /// Builds a Specification from one row that carries the Columns names; content_type is read
        /// as its stored number and turned into ContentType.
        /// </summary>
        private static Specification Map(IDataRecord r)
        {
            return new Specification
            {
                Id = r.Get<int>("id"),
                ContentType = r.GetEnum<ContentType>("content_type"),
                ContentId = r.Get<int>("content_id"),
                SpecificationTypeId = r.Get<int>("specification_type_id"),
                SpecificationValue = r.Get<string>("specification_value"),
                Enabled = r.Get<bool>("enabled"),
                DisplayOptions = r.Get<int>("display_options"),
                ModifiedDate = r.Get<DateTime>("modified_date")
            };
        }

        private static SpecificationType MapType(IDataRecord r)
        {
            return new SpecificationType
            {
                Id = r.Get<int>("type_id"),
                SpecType = r.Get<string>("spec_type"),
                IsVisible = r.Get<bool>("is_visible"),
                Enabled = r.Get<bool>("type_enabled"),
                SearchEnabled = r.Get<bool>("search_enabled")
            };
        }

        /// <summary>Null when the content has no specification of that type.</summary>
        public Specification GetSpecification(ContentType contentType, int contentId, int specificationTypeId)
        {
            // When several rows share the content and the type, ORDER BY s.id LIMIT 1 returns the
            // one with the lowest id.
            return QueryFirst("SELECT " + Columns + " FROM specification s WHERE s.content_type = @contentType AND s.content_id = @contentId AND s.specification_type_id = @typeId ORDER BY s.id LIMIT 1",
                Map, "@contentType", (int)contentType, "@contentId", contentId, "@typeId", specificationTypeId);
        }

        /// <summary>Specifications of the products, only of the given types when typeIds is not empty.</summary>
        public SpecificationCollection GetProductSpecifications(int[] productIds, int[] typeIds)
        {
            // An empty typeIds makes cardinality(@typeIds) = 0 true, so every type passes; {4, 9}
            // keeps only types 4 and 9. Rows come grouped by product, then by type.
            return Fill(new SpecificationCollection(), "SELECT " + Columns + " FROM specification s WHERE s.content_type = @contentType AND s.content_id = ANY(@ids)" +
                " AND (cardinality(@typeIds) = 0 OR s.specification_type_id = ANY(@typeIds)) ORDER BY s.content_id, s.specification_type_id, s.id",
                Map, "@contentType", (int)ContentType.Product, "@ids", productIds, "@typeIds", typeIds);
        }

        /// <summary>Null when there is no such type.</summary>
        public SpecificationType GetSpecificationType(int specificationTypeId)
        {
            // Uses TypeColumns alone, so the aliased names that MapType reads are present without
            // a join.
            return QueryFirst("SELECT " + TypeColumns + " FROM specification_type st WHERE st.id = @id", MapType, "@id", specificationTypeId);
        }

        public SpecificationTypeCollection GetSpecificationTypesByCategoryId(int categoryId)
        {
            // Only types linked to the category through category_specification_type are returned,
            // lowest type id first.
            return Fill(new SpecificationTypeCollection(), "SELECT " + TypeColumns + " FROM specification_type st JOIN category_specification_type cst ON cst.specification_type_id = st.id" +
                " WHERE cst.category_id = @categoryId ORDER BY st.id", MapType, "@categoryId", categoryId);
        }

        /// <summary>Each specification of the content with its type; CategorySpecificationType null.</summary>
        public SpecificationInformationCollection GetSpecificationInformation(ContentType contentType, int contentId)
        {
            // Both mappers read the same row, and ordering by st.id, s.id keeps the specifications
            // of one type together.
            return Fill(new SpecificationInformationCollection(), "SELECT " + Columns + ", " + TypeColumns + " FROM specification s JOIN specification_type st ON st.id = s.specification_type_id" +
                " WHERE s.content_type = @contentType AND s.content_id = @contentId ORDER BY st.id, s.id",
                r => new SpecificationInformation { Specification = Map(r), SpecificationType = MapType(r) },
                "@contentType", (int)contentType, "@contentId", contentId);
        }

        /// <summary>The categories' specification types with their category settings; Specification null.</summary>
        public SpecificationInformationCollection GetCategorySpecificationInformation(int[] categoryIds)
        {
            // No specification columns are selected, so only the type and the category settings
            // get filled, and type_id feeds both the type's Id and SpecificationTypeId. A null
            // categoryIds becomes an empty array, for which ANY matches nothing, so the result is
            // empty. array_position keeps the caller's order: ids {8, 2} give category 8's types
            // before category 2's.
            return Fill(new SpecificationInformationCollection(), "SELECT cst.category_id, cst.show_in_matrix, cst.spec_display_length, " + TypeColumns +
                " FROM category_specification_type cst JOIN specification_type st ON st.id = cst.specification_type_id WHERE cst.category_id = ANY(@ids) ORDER BY array_position(@ids, cst.category_id), st.id",
                r => new SpecificationInformation
                {
                    SpecificationType = MapType(r),
                    CategorySpecificationType = new CategorySpecificationType
                    {
                        CategoryId = r.Get<int>("category_id"),
                        SpecificationTypeId = r.Get<int>("type_id"),
                        ShowInMatrix = r.Get<bool>("show_in_matrix"),
                        SpecDisplayLength = r.Get<int>("spec_display_length")
                    }
                },
                "@ids", categoryIds ?? new int[0]);
        }

        /// <summary>Specifications of the products modified at or after since, with their types.</summary>
        public SpecificationInformationCollection GetChangedProductSpecificationInformation(int[] productIds, DateTime since)
        {
            // The comparison is inclusive, so a row modified exactly at since is returned; results
            // are grouped by product, then by type.
            return Fill(new SpecificationInformationCollection(), "SELECT " + Columns + ", " + TypeColumns + " FROM specification s JOIN specification_type st ON st.id = s.specification_type_id" +
                " WHERE s.content_type = @contentType AND s.content_id = ANY(@ids) AND s.modified_date >= @since ORDER BY s.content_id, st.id, s.id",
                r => new SpecificationInformation { Specification = Map(r), SpecificationType = MapType(r) },
                "@contentType", (int)ContentType.Product, "@ids", productIds, "@since", since);
        }
    }
}
