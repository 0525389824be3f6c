using System.Configuration;

namespace MelraDex.Core.Configuration
{
    /// <summary>
    /// Where the database and the search index are: the connection string "MelraDex" and the app setting "elasticsearchUrl".
    /// </summary>
    public static class CoreSettings
    {
        public static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["MelraDex"].ConnectionString; }
        }

        public static string ElasticsearchUrl
        {
            get { return ConfigurationManager.AppSettings["elasticsearchUrl"]; }
        }
    }
}
