using System;
using System.Collections.Generic;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Extensions;

namespace MelraDex.Core.Data.Dao.Implementations
{
    /// <summary>
    /// Reviews and citations of products.
    /// </summary>
    public class ReviewDao : BaseDao
    {
        /// <summary>
        /// The product's reviews, newest first, from offset, at most limit (all when 0); TotalCount is
        /// the number of all its reviews.
        /// </summary>
        public ReviewCollection GetProductReviews(int productId, int limit, int offset)
        {
            var reviews = Fill(new ReviewCollection(), "SELECT id, product_id, author, rating, title, text, created_date FROM review WHERE product_id = @productId" +
                " ORDER BY created_date DESC, id DESC LIMIT NULLIF(GREATEST(@limit, 0), 0) OFFSET GREATEST(@offset, 0)",
                r => new Review
                {
                    Id = r.Get<int>("id"),
                    ProductId = r.Get<int>("product_id"),
                    Author = r.Get<string>("author"),
                    Rating = r.Get<int>("rating"),
                    Title = r.Get<string>("title"),
                    Text = r.Get<string>("text"),
                    CreatedDate = r.Get<DateTime>("created_date")
                },
                "@productId", productId, "@limit", limit, "@offset", offset);
            reviews.TotalCount = QueryInt("SELECT count(*) FROM review WHERE product_id = @productId", "@productId", productId);
            return reviews;
        }

        /// <summary>
        /// Inserts the citations of each product (keyed by product id) in one transaction and sets
        /// their ids; an unknown product fails the whole save.
        /// </summary>
        public void SaveCitations(Dictionary<int, CitationCollection> citations)
        {
            Database.InTransaction(connection =>
            {
                foreach (var product in citations)
                {
                    foreach (var citation in product.Value)
                    {
                        using (var command = Database.CreateCommand(connection,
                            "INSERT INTO citation (product_id, title, journal, url, publication_date) VALUES (@productId, @title, @journal, @url, @publicationDate) RETURNING id",
                            "@productId", product.Key, "@title", citation.Title, "@journal", citation.Journal, "@url", citation.Url, "@publicationDate", citation.PublicationDate))
                        {
                            citation.Id = (int)command.ExecuteScalar();
                            citation.ProductId = product.Key;
                        }
                    }
                }
            });
        }
    }
}
