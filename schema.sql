-- The tables that both programs read and write. Columns stand in the order in which the
-- parse methods read them by position.
CREATE TABLE IF NOT EXISTS "Roles" (
    "ID" integer PRIMARY KEY,
    "Name" text NOT NULL,
    "Description" text
);

CREATE TABLE IF NOT EXISTS "Users" (
    "ID" integer PRIMARY KEY,
    "Username" text NOT NULL,
    "Password" text NOT NULL,
    "Email" text NOT NULL,
    "Name" text NOT NULL,
    "Telephone" numeric NOT NULL
);

CREATE TABLE IF NOT EXISTS "Warehouses" (
    "ID" integer PRIMARY KEY,
    "Name" text NOT NULL,
    "Lat" numeric,
    "Lng" numeric,
    "Role_ID" integer NOT NULL,
    "Address_ID" integer
);

CREATE TABLE IF NOT EXISTS "Actions" (
    "ID" integer PRIMARY KEY,
    "Name" text NOT NULL,
    "Source_ID" integer NOT NULL,
    "Destination_ID" integer NOT NULL
);

CREATE TABLE IF NOT EXISTS "Manufactures" (
    "ID" integer PRIMARY KEY,
    "PSN" text NOT NULL,
    "Name" text NOT NULL
);

CREATE TABLE IF NOT EXISTS "Explosives" (
    "ID" integer PRIMARY KEY,
    "Name" text NOT NULL,
    "Description" text NOT NULL,
    "Demountable" boolean NOT NULL,
    "Note" text,
    "Manufacture_ID" integer NOT NULL
);

CREATE TABLE IF NOT EXISTS "Items" (
    "Code" text PRIMARY KEY,
    "Expiration_date" date,
    "Status" text,
    "Quantity" numeric,
    "Exlosive_ID" integer NOT NULL,
    "Parent_Code" text,
    "Warehouse_ID" integer,
    "Inserted" date
);

CREATE TABLE IF NOT EXISTS "Moves" (
    "ID" serial PRIMARY KEY,
    "Date" timestamp,
    "Item_Code" text,
    "Action_ID" integer,
    "User_ID" integer
);
