-- Demo database "demo" for BrineMex and the SQL Server stand-in (stubs/SqlServer): a customer table and the view
-- BrineMex_Kunden with the columns BrineMex needs (DraderexCaption ... LastName) and some Outlook contact fields.
-- Row 2 holds an invalid phone number, row 3 an RTF note.
CREATE TABLE KUNDEN (RECORDID uniqueidentifier PRIMARY KEY, FIRMA varchar(60), NAME varchar(40), VORNAME varchar(40),
	TELEFON varchar(30), FAX varchar(30), EMAIL varchar(80), ORT varchar(40), NOTIZ text);
INSERT INTO KUNDEN VALUES
	('6f9619ff-8b86-d011-b42d-00c04fc964ff', 'Demo GmbH', 'Meier', 'Anna', '0228/123-45', '0228 123-46', 'anna.meier@demo.example', 'Bonn', 'Stammkunde'),
	('1b4e28ba-2fa1-11d2-883f-0016d3cca427', 'Beispiel AG', 'Schulz', 'Jan', '0221 ABC 99', '', 'jan.schulz@beispiel.example', 'Köln', ''),
	('c56a4180-65aa-42ec-a945-5fd21dec0538', 'Muster KG', 'Weber', 'Eva', '(0)30 98765', '', 'eva.weber@muster.example', 'Berlin',
	 '{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs20 R\u252?ckruf \b dringend\b0  erbeten.\par}');
CREATE VIEW BrineMex_Kunden AS SELECT 'Demo-System' AS DraderexCaption, 'KUNDEN' AS DraderexService, 'Kunden' AS DraderexAlias,
	RECORDID AS DraderexRecordId, FIRMA AS CompanyName, NAME AS LastName, VORNAME AS FirstName,
	TELEFON AS BusinessTelephoneNumber, FAX AS BusinessFaxNumber, EMAIL AS Email1Address, ORT AS BusinessAddressCity,
	NOTIZ AS Body FROM KUNDEN;
CREATE VIEW BrineMex_Ohne_Firma AS SELECT 'Demo-System' AS DraderexCaption, 'KUNDEN' AS DraderexService, 'Kunden' AS DraderexAlias,
	RECORDID AS DraderexRecordId, NAME AS LastName FROM KUNDEN;
-- BrineMex_Telefon: one contact per phone number form, for the validation rules (valid: +49 (228) 123-45,
-- 0228/123-45, 030 1234; invalid: letters, a slash followed by letters).
CREATE TABLE TELEFON (RECORDID uniqueidentifier PRIMARY KEY, FIRMA varchar(60), NUMMER varchar(30));
INSERT INTO TELEFON VALUES
	('00000000-0000-0000-0000-000000000001', 'Klammer', '+49 (228) 123-45'),
	('00000000-0000-0000-0000-000000000002', 'Schraegstrich', '0228/123-45'),
	('00000000-0000-0000-0000-000000000003', 'Leerzeichen', '030 1234'),
	('00000000-0000-0000-0000-000000000004', 'Buchstaben', '0221 ABC 99'),
	('00000000-0000-0000-0000-000000000005', 'Schraegstrich-d', '0228/dd');
CREATE VIEW BrineMex_Telefon AS SELECT 'Demo-System' AS DraderexCaption, 'TELEFON' AS DraderexService, 'Telefon' AS DraderexAlias,
	RECORDID AS DraderexRecordId, FIRMA AS CompanyName, FIRMA AS LastName, NUMMER AS BusinessTelephoneNumber FROM TELEFON;
