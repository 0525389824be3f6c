/*
 * Reads content tied to entities and products: an entity's contacts with their websites, a
 * content's image URL for one thumbnail size, and per-product article counts by type. Contacts
 * take two queries, first the contacts and then all their websites at once by the collected ids,
 * and the websites are attached to their contacts in memory.
 */
using System.Linq;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.CompositeEntities;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Extensions;

namespace MelraDex.Core.Data.Dao.Implementations
{
    /// <summary>
    /// Contacts with their websites, media and article counts.
    /// </summary>
    public class ContentDao : BaseDao
    {
        public ContactInformationCollection GetContactInformation(ContactEntityType entityType, int entityId)
        {
            var contacts = Fill(new ContactInformationCollection(), "SELECT id, name FROM contact WHERE entity_type = @entityType AND entity_id = @entityId ORDER BY id",
                r => new ContactInformation { Id = r.Get<int>("id"), Name = r.Get<string>("name") },
                "@entityType", (int)entityType, "@entityId", entityId);
            // One query fetches the websites of every contact rather than one query per contact;
            // with no contacts the id array is empty, ANY matches nothing, and no rows come back.
            var websites = Query("SELECT id, contact_id, url FROM website WHERE contact_id = ANY(@ids) ORDER BY id",
                r => new { ContactId = r.Get<int>("contact_id"), Website = new Website { Id = r.Get<int>("id"), Url = new Url { UrlText = r.Get<string>("url") } } },
                "@ids", contacts.Select(c => c.Id).ToArray());
            foreach (var contact in contacts)
            {
                // Each contact takes the websites whose ContactId equals its id, in the query's
                // website id order: contacts 4 and 7 with websites (1,4), (2,7), (3,4) give
                // contact 4 websites 1 and 3, and contact 7 website 2.
                contact.Websites.AddRange(websites.Where(w => w.ContactId == contact.Id).Select(w => w.Website));
            }
            return contacts;
        }

        /// <summary>URL of the site's image of the content in that size; null when none.</summary>
        public string GetImageUrl(int siteId, ContentType contentType, int contentId, ThumbImagesSize size)
        {
            // When several media rows match, the lowest id wins; no row gives null through
            // QueryFirst.
            return QueryFirst("SELECT url FROM media WHERE site_id = @siteId AND content_type = @contentType AND content_id = @contentId AND thumb_size = @size ORDER BY id LIMIT 1",
                r => r.Get<string>("url"), "@siteId", siteId, "@contentType", (int)contentType, "@contentId", contentId, "@size", (int)size);
        }

        /// <summary>Article counts of the products, only of the given article types when typeIds is not empty.</summary>
        public ProductArticleInformationCollection GetProductArticleCounts(int[] productIds, int[] typeIds)
        {
            // cardinality(@typeIds) = 0 switches the type filter off for an empty array, so
            // typeIds {} returns every type while {2} keeps only type 2; the JOIN drops counts
            // whose article type has no row.
            return Fill(new ProductArticleInformationCollection(), "SELECT pa.product_id, pa.article_type_id, t.name, pa.article_count FROM product_article pa JOIN article_type t ON t.id = pa.article_type_id" +
                " WHERE pa.product_id = ANY(@ids) AND (cardinality(@typeIds) = 0 OR pa.article_type_id = ANY(@typeIds)) ORDER BY pa.product_id, pa.article_type_id",
                r => new ProductArticleInformation
                {
                    ProductId = r.Get<int>("product_id"),
                    ArticleTypeId = r.Get<int>("article_type_id"),
                    ArticleTypeName = r.Get<string>("name"),
                    ArticleCount = r.Get<int>("article_count")
                },
                "@ids", productIds, "@typeIds", typeIds);
        }
    }
}
