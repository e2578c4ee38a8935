CREATE TABLE "Categories" (
  "categoryID" integer PRIMARY KEY,
  "name" text NOT NULL,
  "taxcode" text NOT NULL
);

CREATE TABLE "Products" (
  "productID" integer PRIMARY KEY,
  "name" text,
  "description" text,
  "price" numeric(10,2),
  "categoryID" integer CONSTRAINT "FK_Products_Categories" REFERENCES "Categories" ("categoryID")
);
