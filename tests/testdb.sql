CREATE TABLE categories (id integer PRIMARY KEY, name text NOT NULL);
CREATE TABLE products (id integer PRIMARY KEY, category_id integer NOT NULL REFERENCES categories (id), name text NOT NULL, price numeric(8, 2) NOT NULL);
INSERT INTO categories VALUES (1, 'Beverages'), (2, 'Condiments');
INSERT INTO products VALUES (1, 1, 'Tea', 4.50), (2, 1, 'Coffee', 6.00), (3, 2, 'Mustard', 2.25);
CREATE FUNCTION products_by_category(category integer) RETURNS SETOF products
    AS 'SELECT * FROM products WHERE category_id = category' LANGUAGE sql;
