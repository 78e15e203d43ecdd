-- Sample network database for the DataAccess stand-in (SQLite): the tables and columns that the
-- florist-coordinates console reads and writes. DataAccess makes Network.db from this script when
-- the file is missing. The florists' addresses are in the address service's sample data
-- (stubs/WebServices/App_Data/SampleData.xml, table Address), except 10003's, which it does not know.

CREATE TABLE STATE (
    ID INTEGER PRIMARY KEY,
    INITIALS TEXT NOT NULL
);

CREATE TABLE CITY (
    ID INTEGER PRIMARY KEY,
    NAME TEXT NOT NULL,
    STATE_ID INTEGER REFERENCES STATE (ID)
);

CREATE TABLE STORE (
    MEMBER_NUMBER TEXT NOT NULL,
    MEMBER_SUFFIX TEXT NOT NULL,
    RECORD_TYPE TEXT NOT NULL,
    ADDRESS TEXT,
    CITY_ID INTEGER REFERENCES CITY (ID),
    ZIP TEXT,
    LATITUDE REAL,
    LONGITUDE REAL,
    PRIMARY KEY (MEMBER_NUMBER, MEMBER_SUFFIX)
);

CREATE TABLE STORE_ORDER_ROUTING (
    MEMBER_NUMBER TEXT NOT NULL,
    MEMBER_SUFFIX TEXT NOT NULL,
    WIRE_SERVICE_ID INTEGER NOT NULL
);

INSERT INTO STATE (ID, INITIALS) VALUES (1, 'NY');
INSERT INTO STATE (ID, INITIALS) VALUES (2, 'IL');
INSERT INTO STATE (ID, INITIALS) VALUES (3, 'CA');
INSERT INTO STATE (ID, INITIALS) VALUES (4, 'WY');

INSERT INTO CITY (ID, NAME, STATE_ID) VALUES (1, 'New York', 1);
INSERT INTO CITY (ID, NAME, STATE_ID) VALUES (2, 'Chicago', 2);
INSERT INTO CITY (ID, NAME, STATE_ID) VALUES (3, 'San Francisco', 3);
INSERT INTO CITY (ID, NAME, STATE_ID) VALUES (4, 'Lost Springs', 4);

-- Without coordinates: 10001, 10002 and 10006 are known to the address service; 10003 is not
-- (neither its street nor its town, and it has no ZIP), so it stays without coordinates.
-- 10004 has valid coordinates; 10005 has invalid ones (0, 0), which ClearInvalidFloristLatLong clears.
-- 10006 has a Z suffix, so only the shop-only list (wire service 1) takes it; 10007 is not a 'R' record.
INSERT INTO STORE VALUES ('10001', '00', 'R', '350 Fifth Ave', 1, '10118', NULL, NULL);
INSERT INTO STORE VALUES ('10002', '00', 'R', '233 S Wacker Dr', 2, '60606', NULL, NULL);
INSERT INTO STORE VALUES ('10003', '00', 'R', '999 Nowhere Ln', 4, NULL, NULL, NULL);
INSERT INTO STORE VALUES ('10004', '00', 'R', '600 Montgomery St', 3, '94111', 37.7952, -122.4028);
INSERT INTO STORE VALUES ('10005', '00', 'R', '1 Ferry Building', 3, '94111', 0, 0);
INSERT INTO STORE VALUES ('10006', 'Z1', 'R', '30 Rockefeller Plz', 1, '10112', NULL, NULL);
INSERT INTO STORE VALUES ('10007', '00', 'D', '875 N Michigan Ave', 2, '60611', NULL, NULL);

INSERT INTO STORE_ORDER_ROUTING VALUES ('10001', '00', 2);
INSERT INTO STORE_ORDER_ROUTING VALUES ('10002', '00', 1);
INSERT INTO STORE_ORDER_ROUTING VALUES ('10006', 'Z1', 1);
