-- CS database: the table that the default CS select of the configuration window reads (stand-in schema).
CREATE TABLE edinterchange (
    edeicsenderid NVARCHAR(35),
    edeicempfaengerid NVARCHAR(35),
    edeicreferenz NVARCHAR(35),
    edeictransmit_to DATETIME,
    edeicdurchleitung NVARCHAR(1),
    edekrcid NVARCHAR(1),
    edeictest NVARCHAR(1),
    edeisstatus INT
);
