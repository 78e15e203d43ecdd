-- Sample address database for the DataAccess stand-in (SQLite): the tables and columns that the
-- florist-coordinates console reads and writes. DataAccess makes Addresses.db from this script
-- when the file is missing. The 'H' addresses 1 and 2 are in the address service's sample data
-- (stubs/WebServices/App_Data/SampleData.xml, table Address); 3 is not (neither its street nor
-- its town, and it has no postal code), so it stays without coordinates. 4 is not an 'H' address.

CREATE TABLE COUNTRY (
    ID INTEGER PRIMARY KEY,
    ABBREV TEXT NOT NULL
);

CREATE TABLE STATE_PROV (
    ID INTEGER PRIMARY KEY,
    ABBREV TEXT NOT NULL
);

CREATE TABLE CITY (
    ID INTEGER PRIMARY KEY,
    CITY_NAME TEXT NOT NULL,
    STATE_PROV_ID INTEGER REFERENCES STATE_PROV (ID)
);

CREATE TABLE ADDRESS (
    ID INTEGER PRIMARY KEY,
    INDV_ORG_TYP_CD TEXT NOT NULL,
    ADDRESS TEXT,
    CITY_ID INTEGER REFERENCES CITY (ID),
    COUNTRY_ID INTEGER REFERENCES COUNTRY (ID),
    POSTAL_CODE TEXT,
    VERIFIED_IND INTEGER NOT NULL DEFAULT 0,
    LATITUDE REAL,
    LONGITUDE REAL
);

INSERT INTO COUNTRY (ID, ABBREV) VALUES (1, 'US');

INSERT INTO STATE_PROV (ID, ABBREV) VALUES (1, 'DC');
INSERT INTO STATE_PROV (ID, ABBREV) VALUES (2, 'NY');
INSERT INTO STATE_PROV (ID, ABBREV) VALUES (3, 'WY');

INSERT INTO CITY (ID, CITY_NAME, STATE_PROV_ID) VALUES (1, 'Washington', 1);
INSERT INTO CITY (ID, CITY_NAME, STATE_PROV_ID) VALUES (2, 'New York', 2);
INSERT INTO CITY (ID, CITY_NAME, STATE_PROV_ID) VALUES (3, 'Lost Springs', 3);

INSERT INTO ADDRESS VALUES (1, 'H', '1600 Pennsylvania Ave NW', 1, 1, '20500', 0, NULL, NULL);
INSERT INTO ADDRESS VALUES (2, 'H', '11 Wall St', 2, 1, '10005', 0, NULL, NULL);
INSERT INTO ADDRESS VALUES (3, 'H', '42 Nowhere Rd', 3, 1, '', 0, NULL, NULL);
INSERT INTO ADDRESS VALUES (4, 'I', '405 Lexington Ave', 2, 1, '10174', 0, NULL, NULL);
