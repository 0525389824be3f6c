-- Small data set for running and testing the API; load after schema.sql.
-- Dates used by specifications: 2024-01-01, 2025-06-01 and 2026-01-01 (see /api/specs).

INSERT INTO site (id, code, name, api_alias) VALUES
    (1, '1', 'MelraDex', 'localhost:8080');

INSERT INTO country (id, iso_code, name, flag1, flag2, flag3, flag4) VALUES
    (1, 'US', 'United States', 1, 0, 0, 0),
    (2, 'DE', 'Germany', 2, 0, 0, 0);

INSERT INTO category (id, site_id, name, is_search_category) VALUES
    (10, 1, 'Antibodies', true),
    (20, 1, 'Lab Equipment', false);

INSERT INTO vendor (id, site_id, name, parent_vendor_id, key_words, enabled) VALUES
    (1, 1, 'Abcore Biosciences', NULL, 'abcore, immunology reagents', true),
    (2, 1, 'Rabbitek', NULL, 'rabbitek, recombinant reagents', true),
    (3, 1, 'NovaGen Labs', NULL, 'novagen, labeled reagents', true),
    (4, 1, 'LabTools Inc', NULL, 'labtools, instruments', true);

-- Ranks 3 and 4 are featured. Product 109 is disabled.
INSERT INTO product (id, site_id, category_id, name, catalog_number, rank, search_rank, has_image, enabled) VALUES
    (101, 1, 10, 'Anti-CD3 antibody [OKT3]', 'AB-1001', 4, 90, true, true),
    (102, 1, 10, 'Anti-CD3 epsilon antibody [SP7]', 'RT-2001', 3, 80, true, true),
    (103, 1, 10, 'Anti-CD3 antibody, FITC conjugate', 'NG-3001', 1, 40, false, true),
    (104, 1, 10, 'Anti-CD4 antibody [RPA-T4]', 'AB-1002', 2, 60, false, true),
    (105, 1, 10, 'Anti-GFP antibody', 'RT-2002', 1, 50, false, true),
    (106, 1, 10, 'Anti-GFP antibody [9F9.F9]', 'NG-3002', 3, 70, true, true),
    (107, 1, 10, 'Anti-Beta Actin antibody [AC-15]', 'AB-1003', 1, 30, false, true),
    (108, 1, 10, 'Anti-CD8 antibody [SP16]', 'RT-2003', 2, 55, false, true),
    (109, 1, 10, 'Anti-CD3 antibody (discontinued)', 'AB-1004', 1, 10, false, false),
    (110, 1, 10, 'Anti-Histone H3 antibody', 'NG-3003', 0, 20, false, true),
    (201, 1, 20, 'Microcentrifuge, 24-place', 'LT-5001', 1, 10, false, true);

-- One manufacturer per product.
INSERT INTO product_vendor (product_id, vendor_id, is_manufacturer, is_seller, lead_enabled, show_get_quote, enabled) VALUES
    (101, 1, true, false, true, true, true),
    (102, 2, true, false, true, false, true),
    (103, 3, true, false, false, false, true),
    (104, 1, true, false, true, true, true),
    (105, 2, true, false, true, false, true),
    (106, 3, true, false, false, false, true),
    (107, 1, true, false, true, true, true),
    (108, 2, true, false, true, false, true),
    (109, 1, true, false, true, true, true),
    (110, 3, true, false, false, false, true),
    (201, 4, true, false, false, false, true);

-- Every price is shown in the US (bit 1) and Germany (bit 2).
INSERT INTO product_price (id, product_id, vendor_id, price, flag1, flag2, flag3, flag4) VALUES
    (1, 101, 1, 395.00, 3, 0, 0, 0),
    (2, 102, 2, 420.00, 3, 0, 0, 0),
    (3, 103, 3, 289.50, 3, 0, 0, 0),
    (4, 104, 1, 350.00, 3, 0, 0, 0),
    (5, 105, 2, 199.99, 3, 0, 0, 0),
    (6, 106, 3, 310.00, 3, 0, 0, 0),
    (7, 107, 1, 149.00, 3, 0, 0, 0),
    (8, 108, 2, 415.00, 3, 0, 0, 0),
    (9, 109, 1, 250.00, 3, 0, 0, 0),
    (10, 110, 3, 275.00, 3, 0, 0, 0),
    (11, 201, 4, 1250.00, 3, 0, 0, 0);

-- Id 9 is SpecDef.SearchText.
INSERT INTO specification_type (id, spec_type, is_visible, enabled, search_enabled) VALUES
    (1, 'Host', true, true, true),
    (2, 'Clonality', true, true, true),
    (3, 'Applications', true, true, false),
    (4, 'Reactivity', true, true, true),
    (5, 'Conjugate', true, true, false),
    (6, 'Storage Buffer', false, true, false),
    (9, 'Search Text', false, true, true);

INSERT INTO category_specification_type (category_id, specification_type_id, show_in_matrix, spec_display_length) VALUES
    (10, 1, true, 20),
    (10, 2, true, 20),
    (10, 3, true, 40),
    (10, 4, true, 30),
    (10, 5, true, 20),
    (10, 6, false, 0),
    (10, 9, false, 0);

-- Specification id = product id * 10 + type id. display_options bit 4 shows the value on the
-- product details (5 shown, 3 not; Host, type 1, is a forced spec in Web.config and shows always).
INSERT INTO specification (id, content_type, content_id, specification_type_id, specification_value, enabled, display_options, modified_date) VALUES
    (1011, 3, 101, 1, 'Mouse', true, 5, '2024-01-01'),
    (1012, 3, 101, 2, 'Monoclonal', true, 5, '2024-01-01'),
    (1013, 3, 101, 3, 'Flow Cytometry, IHC', true, 5, '2024-01-01'),
    (1014, 3, 101, 4, 'Human', true, 3, '2025-06-01'),
    (1019, 3, 101, 9, 'CD3', true, 1, '2024-01-01'),
    (1021, 3, 102, 1, 'Rabbit', true, 5, '2024-01-01'),
    (1022, 3, 102, 2, 'Monoclonal', true, 5, '2024-01-01'),
    (1023, 3, 102, 3, 'IHC-P, Western Blot', true, 3, '2025-06-01'),
    (1024, 3, 102, 4, 'Human, Mouse', true, 5, '2025-06-01'),
    (1029, 3, 102, 9, 'CD3 epsilon', true, 1, '2025-06-01'),
    (1031, 3, 103, 1, 'Rabbit', true, 5, '2024-01-01'),
    (1032, 3, 103, 2, 'Polyclonal', true, 5, '2024-01-01'),
    (1033, 3, 103, 3, 'Flow Cytometry', true, 5, '2024-01-01'),
    (1034, 3, 103, 4, 'Human', true, 5, '2024-01-01'),
    (1035, 3, 103, 5, 'FITC', true, 5, '2024-01-01'),
    (1041, 3, 104, 1, 'Mouse', true, 5, '2025-06-01'),
    (1042, 3, 104, 2, 'Monoclonal', true, 5, '2025-06-01'),
    (1043, 3, 104, 3, 'Flow Cytometry, Functional Assay', true, 5, '2025-06-01'),
    (1044, 3, 104, 4, 'Human', true, 5, '2025-06-01'),
    (1045, 3, 104, 5, 'Unconjugated', false, 5, '2025-06-01'),
    (1051, 3, 105, 1, 'Rabbit', true, 5, '2024-01-01'),
    (1052, 3, 105, 2, 'Polyclonal', true, 3, '2024-01-01'),
    (1053, 3, 105, 3, 'Western Blot, Immunoprecipitation', true, 5, '2026-01-01'),
    (1054, 3, 105, 4, 'GFP tag', true, 5, '2024-01-01'),
    (1059, 3, 105, 9, 'GFP', true, 1, '2026-01-01'),
    (1061, 3, 106, 1, 'Mouse', true, 5, '2026-01-01'),
    (1062, 3, 106, 2, 'Monoclonal', true, 5, '2026-01-01'),
    (1063, 3, 106, 3, 'Western Blot, ICC', true, 5, '2026-01-01'),
    (1064, 3, 106, 4, 'GFP tag', true, 5, '2026-01-01'),
    (1066, 3, 106, 6, 'PBS, 0.09% sodium azide', true, 5, '2026-01-01'),
    (1071, 3, 107, 1, 'Mouse', true, 5, '2024-01-01'),
    (1072, 3, 107, 2, 'Monoclonal', true, 5, '2024-01-01'),
    (1073, 3, 107, 3, 'Western Blot', true, 5, '2024-01-01'),
    (1074, 3, 107, 4, 'Human, Mouse, Rat', true, 5, '2024-01-01'),
    (1081, 3, 108, 1, 'Rabbit', true, 5, '2025-06-01'),
    (1082, 3, 108, 2, 'Monoclonal', true, 5, '2025-06-01'),
    (1083, 3, 108, 3, 'IHC-P', true, 5, '2026-01-01'),
    (1084, 3, 108, 4, 'Human', true, 3, '2026-01-01'),
    (1091, 3, 109, 1, 'Rabbit', true, 5, '2026-01-01'),
    (1092, 3, 109, 2, 'Polyclonal', true, 5, '2026-01-01'),
    (1101, 3, 110, 1, 'Rabbit', true, 1, '2024-01-01'),
    (1102, 3, 110, 2, 'Polyclonal', true, 5, '2024-01-01'),
    (1103, 3, 110, 3, 'ChIP, Western Blot', true, 5, '2025-06-01');

INSERT INTO search_group (id, name) VALUES
    (1, 'Host'),
    (2, 'Clonality');

INSERT INTO search_option (id, search_group_id, name, sort_order, enabled) VALUES
    (1, 1, 'Mouse', 1, true),
    (2, 1, 'Rabbit', 2, true),
    (3, 2, 'Monoclonal', 1, true),
    (4, 2, 'Polyclonal', 2, true);

INSERT INTO category_search_group (id, category_id, search_group_id, enabled, searchable, search_sort_order) VALUES
    (1, 10, 1, true, true, 1),
    (2, 10, 2, true, true, 2);

-- Product 110 has no search options.
INSERT INTO product_search_option (product_id, search_option_id) VALUES
    (101, 1), (101, 3),
    (102, 2), (102, 3),
    (103, 2), (103, 4),
    (104, 1), (104, 3),
    (105, 2), (105, 4),
    (106, 1), (106, 3),
    (107, 1), (107, 3),
    (108, 2), (108, 3),
    (109, 2), (109, 4);

INSERT INTO category_search_aspect (id, category_id, aspect_name) VALUES
    (1, 10, 'Monoclonal antibodies');

INSERT INTO category_search_aspect_content (id, category_search_aspect_id, search_option_id, search_group_id) VALUES
    (1, 1, 3, 2);

-- Parameter types and display statuses as numbers (Enums.cs): ShowPrice (4) = Display (4) on the
-- site, Hide (5) on product 105; FeaturedSearchItemsCount (6) = 2 and
-- FeaturedSearchRelevancePercentage (5) = 50 on the antibody category; product 110 has
-- AllProductsActionsDisabled (1) = Enable (2).
INSERT INTO site_parameter (site_id, parameter_type, parameter_value) VALUES
    (1, 4, '4');

INSERT INTO category_parameter (category_id, parameter_type, parameter_value) VALUES
    (10, 6, '2'),
    (10, 5, '50');

INSERT INTO product_parameter (product_id, parameter_type, parameter_value) VALUES
    (105, 4, '5'),
    (110, 1, '2');

-- Supplier pages (ActionType Page = 1, name SupplierPage): the product's own page wins over the
-- vendor's, which wins over the category's.
INSERT INTO action (id, action_type, name, url, content_type, content_id) VALUES
    (1, 1, 'SupplierPage', 'https://www.abcore.example/supplier', 4, 1),
    (2, 1, 'SupplierPage', 'https://www.rabbitek.example/supplier', 4, 2),
    (3, 1, 'SupplierPage', 'https://www.abcore.example/products/AB-1001', 3, 101),
    (4, 1, 'SupplierPage', 'https://www.novagen.example/products/NG-3002', 3, 106),
    (5, 1, 'SupplierPage', 'https://www.melradex.example/antibodies/suppliers', 2, 10),
    (6, 1, 'RequestQuote', 'https://www.rabbitek.example/quote/RT-2001', 3, 102),
    (7, 2, 'Website', 'https://www.abcore.example/products/AB-1001/datasheet', 3, 101);

INSERT INTO contact (id, entity_type, entity_id, name) VALUES
    (1, 1, 1, 'Abcore Biosciences'),
    (2, 1, 2, 'Rabbitek');

INSERT INTO website (id, contact_id, url) VALUES
    (1, 1, 'https://www.abcore.example'),
    (2, 2, 'https://www.rabbitek.example');

INSERT INTO media (id, site_id, content_type, content_id, thumb_size, url) VALUES
    (1, 1, 4, 1, 2, 'https://img.melradex.example/vendors/1/medium.png'),
    (2, 1, 4, 1, 1, 'https://img.melradex.example/vendors/1/small.png'),
    (3, 1, 4, 2, 1, 'https://img.melradex.example/vendors/2/small.png');

INSERT INTO article_type (id, name) VALUES
    (1, 'Publications'),
    (2, 'Protocols');

INSERT INTO product_article (product_id, article_type_id, article_count) VALUES
    (101, 1, 12),
    (101, 2, 3),
    (102, 1, 5),
    (106, 1, 2),
    (107, 2, 1);

INSERT INTO review (id, product_id, author, rating, title, text, created_date) VALUES
    (1, 101, 'J. Meyer', 5, 'Clean staining', 'Bright, specific CD3 staining of human PBMCs.', '2025-02-10 09:30:00'),
    (2, 101, 'A. Rossi', 4, 'Works for IHC', 'Good signal on frozen tonsil sections after titration.', '2025-04-22 14:05:00'),
    (3, 101, 'L. Chen', 5, 'Reliable clone', 'Consistent results across three lots.', '2025-09-03 11:15:00'),
    (4, 101, 'P. Novak', 3, 'Needs blocking', 'Some background without Fc block.', '2026-01-15 16:40:00'),
    (5, 105, 'S. Okafor', 4, 'Good for westerns', 'Detects GFP fusions at about 1:2000.', '2024-11-05 10:00:00'),
    (6, 105, 'M. Dubois', 5, 'Great IP antibody', 'Pulled down our GFP-tagged protein cleanly.', '2025-03-18 08:20:00'),
    (7, 105, 'K. Tanaka', 2, 'Weak in ICC', 'Not much signal in fixed cells.', '2025-12-01 13:55:00');

-- Keep the sequences past the explicit ids so later inserts (citations, ...) get new ids.
SELECT setval(pg_get_serial_sequence('site', 'id'), (SELECT max(id) FROM site));
SELECT setval(pg_get_serial_sequence('country', 'id'), (SELECT max(id) FROM country));
SELECT setval(pg_get_serial_sequence('category', 'id'), (SELECT max(id) FROM category));
SELECT setval(pg_get_serial_sequence('vendor', 'id'), (SELECT max(id) FROM vendor));
SELECT setval(pg_get_serial_sequence('product', 'id'), (SELECT max(id) FROM product));
SELECT setval(pg_get_serial_sequence('product_price', 'id'), (SELECT max(id) FROM product_price));
SELECT setval(pg_get_serial_sequence('specification_type', 'id'), (SELECT max(id) FROM specification_type));
SELECT setval(pg_get_serial_sequence('specification', 'id'), (SELECT max(id) FROM specification));
SELECT setval(pg_get_serial_sequence('search_group', 'id'), (SELECT max(id) FROM search_group));
SELECT setval(pg_get_serial_sequence('search_option', 'id'), (SELECT max(id) FROM search_option));
SELECT setval(pg_get_serial_sequence('category_search_group', 'id'), (SELECT max(id) FROM category_search_group));
SELECT setval(pg_get_serial_sequence('category_search_aspect', 'id'), (SELECT max(id) FROM category_search_aspect));
SELECT setval(pg_get_serial_sequence('category_search_aspect_content', 'id'), (SELECT max(id) FROM category_search_aspect_content));
SELECT setval(pg_get_serial_sequence('action', 'id'), (SELECT max(id) FROM action));
SELECT setval(pg_get_serial_sequence('contact', 'id'), (SELECT max(id) FROM contact));
SELECT setval(pg_get_serial_sequence('website', 'id'), (SELECT max(id) FROM website));
SELECT setval(pg_get_serial_sequence('media', 'id'), (SELECT max(id) FROM media));
SELECT setval(pg_get_serial_sequence('article_type', 'id'), (SELECT max(id) FROM article_type));
SELECT setval(pg_get_serial_sequence('review', 'id'), (SELECT max(id) FROM review));
