-- Stored procedure ClearInvalidFloristLatLong of the Network database, for the DataAccess stand-in
-- (SQLite), written from its name and its caller: clears the coordinates of every florist whose
-- pair is not a valid position (one half missing, empty or not a number, zero, or out of range),
-- so that the next run lists the florist again.
UPDATE STORE
SET LATITUDE = NULL, LONGITUDE = NULL
WHERE (LATITUDE IS NOT NULL OR LONGITUDE IS NOT NULL)
  AND (LATITUDE IS NULL OR LONGITUDE IS NULL
       OR TRIM(LATITUDE) = '' OR TRIM(LONGITUDE) = ''
       OR CAST(LATITUDE AS REAL) = 0 OR CAST(LONGITUDE AS REAL) = 0
       OR ABS(CAST(LATITUDE AS REAL)) > 90 OR ABS(CAST(LONGITUDE AS REAL)) > 180);
