namespace MelraDex.Elastic.Core
{
    // placeholder: written by the search-index helper
    public class ElasticsearchClient
    {
    }
}
