/*
 * Reads a category and its parameter rows by category id through the BaseDao helpers, mapping
 * columns by name with the Get and GetEnum extensions.
 */
using MelraDex.Core.Data.Collections.ParameterCollections;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Data.Entities.Parameters;
using MelraDex.Core.Extensions;

namespace MelraDex.Core.Data.Dao.Implementations
{
    public class CategoryDao : BaseDao
    {
        /// <summary>Null when there is no such category.</summary>
        public Category GetById(int categoryId)
        {
            // QueryFirst keeps only the first mapped row, so a missing id yields null instead of
            // throwing.
            return QueryFirst("SELECT id, name, is_search_category FROM category WHERE id = @id",
                r => new Category { Id = r.Get<int>("id"), Name = r.Get<string>("name"), IsSearchCategory = r.Get<bool>("is_search_category") },
                "@id", categoryId);
        }

        public CategoryParameterCollection GetCategoryParameters(int categoryId)
        {
            // Rows come sorted by parameter type; a category without parameters gives an empty
            // collection, never null.
            return Fill(new CategoryParameterCollection(), "SELECT category_id, parameter_type, parameter_value FROM category_parameter WHERE category_id = @categoryId ORDER BY parameter_type",
                r => new CategoryParameter { CategoryId = r.Get<int>("category_id"), ParameterType = r.GetEnum<ParameterType>("parameter_type"), ParameterValue = r.Get<string>("parameter_value") },
                "@categoryId", categoryId);
        }
    }
}
