-- Tabellen des Lizenzmoduls (SQLite, Datenbankdatei als Schema dbo angehängt)
CREATE TABLE IF NOT EXISTS dbo.tLizenz (
    cAuthId TEXT,
    cAuthToken TEXT,
    dDatum DATETIME,
    bSignatur BLOB,
    bLizenzen BLOB
);

CREATE TABLE IF NOT EXISTS dbo.tLizenzlog (
    dDatum DATETIME,
    cLog TEXT,
    nTyp INTEGER,
    cAufruf TEXT
);
