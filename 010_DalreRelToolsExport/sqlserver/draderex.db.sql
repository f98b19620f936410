-- Demo definition database "draderex" for the SQL Server stand-in (stubs/SqlServer): one GDPdU export
-- definition with two tables and their data tables. The stand-in makes draderex.db from this script.
CREATE TABLE DTXD000 (RECORDID uniqueidentifier PRIMARY KEY, DTX_Target char(10), ExportName char(20), Version char(10),
	Firma varchar(60), Standort varchar(60), Kommentar varchar(200), FilePath varchar(260), Feld_Trenn char(5), Zeil_Trenn char(5), Header bit);
CREATE TABLE DTXD010 (EXPORTNAME char(20), Struktur char(20), Bezeich varchar(60), Filename varchar(60));
CREATE TABLE DTXD020 (EXPORTNAME char(20), STRUKTUR char(20), FIELDNAME char(30), BEZEICH varchar(60), SORTHELPER int);
CREATE TABLE DTXD030 (EXPORTNAME char(20), STR_PRIMAR char(20), STR_FOREIG char(20), KEY_PRIMAR varchar(100), KEY_FOREIG varchar(100));
CREATE TABLE KUNDEN (KDNR int, NAME varchar(40), UMSATZ decimal(12,2), ANGELEGT datetime);
CREATE TABLE RECHNUNG (RENR int, KDNR int, BETRAG decimal(10,2), DATUM datetime);

INSERT INTO DTXD000 VALUES ('6f9619ff-8b86-d011-b42d-00c04fc964ff', 'GDPDU', 'FIBU2024', '1.0', 'Demo GmbH', 'Bonn',
	'Demo export', 'gdpdu_out', ';', char(13), 1);
INSERT INTO DTXD010 VALUES ('FIBU2024', 'Kunden', 'Kundenstamm', 'KUNDEN'), ('FIBU2024', 'Rechnungen', 'Rechnungen', 'RECHNUNG');
INSERT INTO DTXD020 VALUES ('FIBU2024', 'Kunden', 'KDNR', 'Kundennummer', 1), ('FIBU2024', 'Kunden', 'NAME', 'Name', 2),
	('FIBU2024', 'Kunden', 'UMSATZ', 'Umsatz', 3), ('FIBU2024', 'Kunden', 'ANGELEGT', 'Angelegt am', 4),
	('FIBU2024', 'Rechnungen', 'RENR', 'Rechnungsnummer', 1), ('FIBU2024', 'Rechnungen', 'KDNR', 'Kundennummer', 2),
	('FIBU2024', 'Rechnungen', 'BETRAG', 'Betrag', 3), ('FIBU2024', 'Rechnungen', 'DATUM', 'Datum', 4);
INSERT INTO DTXD030 VALUES ('FIBU2024', 'Kunden', '', 'KDNR', ''), ('FIBU2024', 'Rechnungen', '', 'RENR', ''),
	('FIBU2024', 'Kunden', 'Rechnungen', '', 'KDNR');
