/*
 * Builds an AutoMapper configuration that copies search groups and search options into their
 * document types, matching members by name as AutoMapper does by convention.
 */
using AutoMapper;
using MelraDex.Core.Data.Entities;
using MelraDex.Web.RESTApi.AntibodySearch.Document;

namespace MelraDex.Web.RESTApi.AntibodySearch
{
    /// <summary>
    /// Auto mapper profile for search helper
    /// </summary>
    public static class SearchHelperAutoMapperProfile
    {
        #region Public Methods

        /// <summary>
        /// Each call builds a fresh configuration rather than returning a shared one.
        /// </summary>
        public static MapperConfiguration InitializeAutoMapper()
        {
            return new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<SearchGroup, SearchGroupDoc>();
                cfg.CreateMap<SearchOption, SearchOptionDoc>();
            });
        }

        #endregion Public Methods
    }
}
