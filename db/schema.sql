-- MelraDex database: tables of the core entities. Enum values (content types, parameter types,
-- display statuses, action types, image sizes) are stored as their numbers; see core/Data/Entities/Enums.cs.

CREATE TABLE site (
    id serial PRIMARY KEY,
    code varchar(20) NOT NULL UNIQUE,
    name varchar(200) NOT NULL,
    api_alias varchar(200) NOT NULL UNIQUE
);

-- flag1..flag4: the country's bits of the four 32-bit location masks.
CREATE TABLE country (
    id serial PRIMARY KEY,
    iso_code varchar(2) NOT NULL UNIQUE,
    name varchar(100) NOT NULL,
    flag1 int NOT NULL DEFAULT 0,
    flag2 int NOT NULL DEFAULT 0,
    flag3 int NOT NULL DEFAULT 0,
    flag4 int NOT NULL DEFAULT 0
);

CREATE TABLE category (
    id serial PRIMARY KEY,
    site_id int NOT NULL REFERENCES site (id),
    name varchar(200) NOT NULL,
    is_search_category boolean NOT NULL DEFAULT false
);

CREATE TABLE vendor (
    id serial PRIMARY KEY,
    site_id int NOT NULL REFERENCES site (id),
    name varchar(200) NOT NULL,
    parent_vendor_id int REFERENCES vendor (id),
    key_words text,
    enabled boolean NOT NULL DEFAULT true
);

CREATE TABLE product (
    id serial PRIMARY KEY,
    site_id int NOT NULL REFERENCES site (id),
    category_id int NOT NULL REFERENCES category (id),
    name varchar(400) NOT NULL,
    catalog_number varchar(100) NOT NULL,
    rank int NOT NULL DEFAULT 0,
    search_rank int NOT NULL DEFAULT 0,
    has_image boolean NOT NULL DEFAULT false,
    enabled boolean NOT NULL DEFAULT true
);
CREATE INDEX product_category_idx ON product (category_id);
CREATE INDEX product_catalog_number_idx ON product (catalog_number);

CREATE TABLE product_vendor (
    product_id int NOT NULL REFERENCES product (id),
    vendor_id int NOT NULL REFERENCES vendor (id),
    is_manufacturer boolean NOT NULL DEFAULT false,
    is_seller boolean NOT NULL DEFAULT false,
    lead_enabled boolean NOT NULL DEFAULT false,
    show_get_quote boolean NOT NULL DEFAULT false,
    enabled boolean NOT NULL DEFAULT true,
    PRIMARY KEY (product_id, vendor_id)
);
CREATE INDEX product_vendor_vendor_idx ON product_vendor (vendor_id);

-- A price is shown at a location when one of its masks shares a bit with the location's mask.
CREATE TABLE product_price (
    id serial PRIMARY KEY,
    product_id int NOT NULL REFERENCES product (id),
    vendor_id int NOT NULL REFERENCES vendor (id),
    price numeric(12, 2) NOT NULL,
    flag1 int NOT NULL DEFAULT 0,
    flag2 int NOT NULL DEFAULT 0,
    flag3 int NOT NULL DEFAULT 0,
    flag4 int NOT NULL DEFAULT 0
);
CREATE INDEX product_price_product_idx ON product_price (product_id);

CREATE TABLE specification_type (
    id serial PRIMARY KEY,
    spec_type varchar(200) NOT NULL,
    is_visible boolean NOT NULL DEFAULT true,
    enabled boolean NOT NULL DEFAULT true,
    search_enabled boolean NOT NULL DEFAULT false
);

CREATE TABLE category_specification_type (
    category_id int NOT NULL REFERENCES category (id),
    specification_type_id int NOT NULL REFERENCES specification_type (id),
    show_in_matrix boolean NOT NULL DEFAULT false,
    spec_display_length int NOT NULL DEFAULT 0,
    PRIMARY KEY (category_id, specification_type_id)
);

-- content_type: ContentType number (3 = Product); display_options: bit flags (4 = shown on details).
CREATE TABLE specification (
    id serial PRIMARY KEY,
    content_type int NOT NULL,
    content_id int NOT NULL,
    specification_type_id int NOT NULL REFERENCES specification_type (id),
    specification_value text NOT NULL,
    enabled boolean NOT NULL DEFAULT true,
    display_options int NOT NULL DEFAULT 0,
    modified_date timestamp NOT NULL DEFAULT now()
);
CREATE INDEX specification_content_idx ON specification (content_type, content_id);
CREATE INDEX specification_modified_idx ON specification (modified_date);

CREATE TABLE search_group (
    id serial PRIMARY KEY,
    name varchar(200) NOT NULL
);

CREATE TABLE search_option (
    id serial PRIMARY KEY,
    search_group_id int NOT NULL REFERENCES search_group (id),
    name varchar(200) NOT NULL,
    sort_order int NOT NULL DEFAULT 0,
    enabled boolean NOT NULL DEFAULT true
);

CREATE TABLE category_search_group (
    id serial PRIMARY KEY,
    category_id int NOT NULL REFERENCES category (id),
    search_group_id int NOT NULL REFERENCES search_group (id),
    enabled boolean NOT NULL DEFAULT true,
    searchable boolean NOT NULL DEFAULT true,
    search_sort_order int NOT NULL DEFAULT 0
);

CREATE TABLE product_search_option (
    product_id int NOT NULL REFERENCES product (id),
    search_option_id int NOT NULL REFERENCES search_option (id),
    PRIMARY KEY (product_id, search_option_id)
);

CREATE TABLE category_search_aspect (
    id serial PRIMARY KEY,
    category_id int NOT NULL REFERENCES category (id),
    aspect_name varchar(200) NOT NULL
);

CREATE TABLE category_search_aspect_content (
    id serial PRIMARY KEY,
    category_search_aspect_id int NOT NULL REFERENCES category_search_aspect (id),
    search_option_id int NOT NULL REFERENCES search_option (id),
    search_group_id int NOT NULL REFERENCES search_group (id)
);

-- Parameters: parameter_type is a ParameterType number, parameter_value mostly a DisplayStatus number.
CREATE TABLE site_parameter (
    site_id int NOT NULL REFERENCES site (id),
    parameter_type int NOT NULL,
    parameter_value text,
    PRIMARY KEY (site_id, parameter_type)
);

CREATE TABLE category_parameter (
    category_id int NOT NULL REFERENCES category (id),
    parameter_type int NOT NULL,
    parameter_value text,
    PRIMARY KEY (category_id, parameter_type)
);

CREATE TABLE product_parameter (
    product_id int NOT NULL REFERENCES product (id),
    parameter_type int NOT NULL,
    parameter_value text,
    PRIMARY KEY (product_id, parameter_type)
);

CREATE TABLE vendor_parameter (
    vendor_id int NOT NULL REFERENCES vendor (id),
    parameter_type int NOT NULL,
    parameter_value text,
    PRIMARY KEY (vendor_id, parameter_type)
);

-- Lead actions (supplier pages, websites) of a content: action_type is an ActionType number,
-- content_type a ContentType number.
CREATE TABLE action (
    id serial PRIMARY KEY,
    action_type int NOT NULL,
    name varchar(100) NOT NULL,
    url text NOT NULL,
    content_type int NOT NULL,
    content_id int NOT NULL
);
CREATE INDEX action_content_idx ON action (content_type, content_id);

-- entity_type: ContactEntityType number (1 = Vendor).
CREATE TABLE contact (
    id serial PRIMARY KEY,
    entity_type int NOT NULL,
    entity_id int NOT NULL,
    name varchar(200) NOT NULL
);

CREATE TABLE website (
    id serial PRIMARY KEY,
    contact_id int NOT NULL REFERENCES contact (id),
    url text NOT NULL
);

-- thumb_size: ThumbImagesSize number.
CREATE TABLE media (
    id serial PRIMARY KEY,
    site_id int NOT NULL REFERENCES site (id),
    content_type int NOT NULL,
    content_id int NOT NULL,
    thumb_size int NOT NULL,
    url text NOT NULL
);

CREATE TABLE article_type (
    id serial PRIMARY KEY,
    name varchar(200) NOT NULL
);

CREATE TABLE product_article (
    product_id int NOT NULL REFERENCES product (id),
    article_type_id int NOT NULL REFERENCES article_type (id),
    article_count int NOT NULL DEFAULT 0,
    PRIMARY KEY (product_id, article_type_id)
);

CREATE TABLE review (
    id serial PRIMARY KEY,
    product_id int NOT NULL REFERENCES product (id),
    author varchar(200) NOT NULL,
    rating int NOT NULL,
    title varchar(400),
    text text,
    created_date timestamp NOT NULL DEFAULT now()
);
CREATE INDEX review_product_idx ON review (product_id);

CREATE TABLE citation (
    id serial PRIMARY KEY,
    product_id int NOT NULL REFERENCES product (id),
    title text,
    journal text,
    url text,
    publication_date timestamp
);
CREATE INDEX citation_product_idx ON citation (product_id);
