/*
 * Typed collection of ProductModel items that adds no members of its own.
 */
using MelraDex.Core.Collections;

namespace MelraDex.Web.RESTApi.AntibodySearch.SearchResult
{
	public class ProductModelCollection : Collection<ProductModel>
	{
	}
}
