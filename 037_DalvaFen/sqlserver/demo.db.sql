-- Demo database "demo" for DalvaFen and the SQL Server stand-in (stubs/SqlServer): the configuration tables
-- (global AMSD950, per user AMSD955, SYSD950 whose TYPE 'P' parameters are left out) and the protocols of the
-- last days (PROD000 headers, PROD010 entries), read by DRADEREXBackend.Detect.
CREATE TABLE AMSD950 (BEREICH varchar(20), CFG_PARAM varchar(60), VALUE varchar(20), LONGVALUE text);
CREATE TABLE AMSD955 (ANWENDER varchar(20), BEREICH varchar(20), CFG_PARAM varchar(60), VALUE varchar(20), LONGVALUE text);
CREATE TABLE SYSD950 (CFG_PARAM varchar(60), TYPE varchar(1));
INSERT INTO AMSD950 VALUES ('', 'MANDANT_IN_TITELLEISTE', '.t.', NULL), ('FIBU', 'KONTENRAHMEN', 'SKR04', ''),
	('', 'INTERNAL_PATH', '', 'C:\Program Files\draderex\Demo\bin\Reports\Layouts\Standard\Kundenstammblatt.rpt'),
	('', 'CHART_CONFIG', 'x', ''), ('', 'LAYOUT', 'Layout Information', ''), ('', 'DB_PASSWORT', 'geheim', '');
INSERT INTO AMSD955 VALUES ('DEMO', '', 'FORM_DEFAULT_WIDTH', '800', NULL);
INSERT INTO SYSD950 VALUES ('DB_PASSWORT', 'P'), ('FORM_DEFAULT_WIDTH', 'C');
CREATE TABLE PROD000 (PROT_NR varchar(10), AMSBEREICH varchar(20), BEZEICH varchar(60), STARTDATUM datetime, ERFOLG tinyint);
CREATE TABLE PROD010 (PROT_NR varchar(10), PROT_ART varchar(10), KURZTEXT varchar(60), LANGTEXT text, DAT_NEU datetime);
INSERT INTO PROD000 VALUES ('P0001', '', 'Tagesabschluss', datetime('now', 'localtime', '-2 days'), 1),
	('P0002', 'FIBU', 'Buchungsexport', datetime('now', 'localtime', '-1 days'), 0),
	('P0003', 'FIBU', 'Jahresabschluss 2025', datetime('now', 'localtime', '-90 days'), 1);
INSERT INTO PROD010 VALUES ('P0001', 'INFO', 'Abschluss gestartet', NULL, datetime('now', 'localtime', '-2 days')),
	('P0002', 'FEHLER', 'Export abgebrochen', 'Die Datei \\server\export\buchungen.csv ist schreibgeschuetzt und konnte nicht ueberschrieben werden.', datetime('now', 'localtime', '-1 days'));
