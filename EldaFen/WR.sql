-- WR.sdf: the schema of the template database and its seed rows. The build turns this file into
-- bin/WR.sdf with sqlite3. Names are those of DBStaticMbr.cs and of DBInterface's SQL. Types are
-- SQL Server Compact's, so the stand-in maps them by declared type (INT is Int32). Text compares
-- without case, as in SQL Server Compact. IsDeleted is 0 or 1 and is never read as bool.

CREATE TABLE Icons (
	IconID INTEGER PRIMARY KEY AUTOINCREMENT,
	IconName NVARCHAR(255) COLLATE NOCASE NOT NULL
);

CREATE TABLE Categories (
	CategoryID INTEGER PRIMARY KEY AUTOINCREMENT,
	CategoryName NVARCHAR(255) COLLATE NOCASE,
	IconID INT,
	CategoryIndex INT,
	IsDeleted INT NOT NULL DEFAULT 0,
	DateChanged DATETIME
);

CREATE TABLE Logins (
	LoginID INTEGER PRIMARY KEY AUTOINCREMENT,
	IconID INT,
	LoginName NVARCHAR(255) COLLATE NOCASE,
	UserName1 NVARCHAR(4000) COLLATE NOCASE,
	UserName2 NVARCHAR(4000) COLLATE NOCASE,
	Password1 NVARCHAR(4000) COLLATE NOCASE,
	Password2 NVARCHAR(4000) COLLATE NOCASE,
	Note NTEXT COLLATE NOCASE,
	DateCreated DATETIME,
	DateUpdated DATETIME,
	ExpirationDate DATETIME,
	Protection INT,
	IsDeleted INT NOT NULL DEFAULT 0
);

CREATE TABLE LoginSites (
	LoginSiteID INTEGER PRIMARY KEY AUTOINCREMENT,
	LoginID INT NOT NULL,
	DefaultTaskID INT,
	LoginType INT NOT NULL,
	Thumbnail IMAGE,
	Site NVARCHAR(1024) COLLATE NOCASE,
	SiteFullName NVARCHAR(4000) COLLATE NOCASE,
	UserDesc1 NTEXT COLLATE NOCASE,
	UserDesc2 NTEXT COLLATE NOCASE,
	PasswordDesc1 NTEXT COLLATE NOCASE,
	PasswordDesc2 NTEXT COLLATE NOCASE,
	HTTPHeader NTEXT COLLATE NOCASE,
	Flags INT,
	IsDeleted INT NOT NULL DEFAULT 0,
	DateChanged DATETIME
);

CREATE TABLE LoginField (
	LoginFieldID INTEGER PRIMARY KEY AUTOINCREMENT,
	LoginSiteID INT NOT NULL,
	Field NTEXT COLLATE NOCASE,
	FieldDesc NTEXT COLLATE NOCASE
);

CREATE TABLE LoginPasswordHistory (
	LoginID INT NOT NULL,
	Password1 NVARCHAR(4000) COLLATE NOCASE,
	Password2 NVARCHAR(4000) COLLATE NOCASE,
	DateChanged DATETIME
);

CREATE TABLE Tasks (
	TaskID INTEGER PRIMARY KEY AUTOINCREMENT,
	TaskName NVARCHAR(255) COLLATE NOCASE,
	Note NTEXT COLLATE NOCASE,
	Script NTEXT COLLATE NOCASE,
	IconID INT,
	TaskType INT NOT NULL DEFAULT 0,
	UIIndex INT,
	Flags INT NOT NULL DEFAULT 0,
	Created DATETIME,
	LastRun DATETIME,
	NoOfRuns INT,
	Protection INT,
	Thumbnail IMAGE,
	IsDeleted INT NOT NULL DEFAULT 0,
	DateChanged DATETIME
);

CREATE TABLE TaskLogin (LoginID INT NOT NULL, TaskID INT NOT NULL);
CREATE TABLE CategoryLogin (LoginID INT NOT NULL, CategoryID INT NOT NULL);
CREATE TABLE CategoryTask (TaskID INT NOT NULL, CategoryID INT NOT NULL);
CREATE TABLE CategorySafeNote (SafeNoteID INT NOT NULL, CategoryID INT NOT NULL);

CREATE TABLE SafeNotes (
	SafeNoteID INTEGER PRIMARY KEY AUTOINCREMENT,
	SafeName NVARCHAR(255) COLLATE NOCASE,
	SafeNote NTEXT COLLATE NOCASE,
	DateCreated DATETIME,
	DateChanged DATETIME,
	IsDeleted INT NOT NULL DEFAULT 0
);

CREATE TABLE Exclusions (
	ExclusionID INTEGER PRIMARY KEY AUTOINCREMENT,
	Site NVARCHAR(1024) COLLATE NOCASE,
	Flags INT,
	IsDeleted INT NOT NULL DEFAULT 0,
	DateChanged DATETIME
);

CREATE TABLE TrustedSites (
	TrustedSiteID INTEGER PRIMARY KEY AUTOINCREMENT,
	TrustedSite NVARCHAR(1024) COLLATE NOCASE,
	Flags INT,
	IsDeleted INT NOT NULL DEFAULT 0,
	DateChanged DATETIME
);

-- DeleteCategory moves the sites of a deleted tag to tag 1; no other column is used.
CREATE TABLE Sites (CategoryID INT, DateChanged DATETIME);

CREATE TABLE Profiles (
	ProfileID INTEGER PRIMARY KEY AUTOINCREMENT,
	Name NVARCHAR(255) COLLATE NOCASE,
	Note NTEXT COLLATE NOCASE,
	IconID INT,
	CountryID INT,
	IsDefault INT NOT NULL DEFAULT 0,
	IsDeleted INT NOT NULL DEFAULT 0,
	DateChanged DATETIME
);

CREATE TABLE Countries (
	CountryID INT NOT NULL PRIMARY KEY,
	Name NVARCHAR(100) COLLATE NOCASE
);

-- A profile gets one instance of each section of its country, and a second one when
-- DefaultInstName2 is set; AllowNewInstance=1 lets the user add more. SectionDefID names the
-- section's icon resource ("_" + SectionDefID).
CREATE TABLE SectionsDef (
	SectionDefID INT NOT NULL PRIMARY KEY,
	CountryID INT NOT NULL,
	Name NVARCHAR(255) COLLATE NOCASE NOT NULL,
	AllowNewInstance INT NOT NULL DEFAULT 0,
	DefaultInstName1 NVARCHAR(255) COLLATE NOCASE NOT NULL,
	DefaultInstName2 NVARCHAR(255) COLLATE NOCASE,
	UIIndex INT
);

CREATE TABLE FieldsDef (
	FieldDefID INT NOT NULL PRIMARY KEY,
	SectionDefID INT NOT NULL,
	Name NVARCHAR(255) COLLATE NOCASE,
	UIIndex INT
);

-- Type 0 is a text box, Type 1 a list of the DefaultValues separated by ';'. Length is the box
-- width in characters, MaxChar the longest value; Validate is a regular expression the value
-- must match.
CREATE TABLE TokensDef (
	TokenDefID INT NOT NULL PRIMARY KEY,
	FieldDefID INT NOT NULL,
	Name NVARCHAR(255) COLLATE NOCASE,
	Type INT NOT NULL DEFAULT 0,
	Length INT,
	MaxChar INT,
	DefaultValues NTEXT COLLATE NOCASE,
	Validate NTEXT COLLATE NOCASE,
	UIIndex INT
);

CREATE TABLE SectionInst (
	SectionInstID INTEGER PRIMARY KEY AUTOINCREMENT,
	ProfileID INT NOT NULL,
	SectionDefID INT NOT NULL,
	Name NVARCHAR(255) COLLATE NOCASE
);

CREATE TABLE TokenInst (
	TokenInstID INTEGER PRIMARY KEY AUTOINCREMENT,
	SectionInstID INT NOT NULL,
	TokenDefID INT NOT NULL,
	Value NVARCHAR(4000) COLLATE NOCASE
);

-- Rows are added on demand (SetDbSetting, GetiPhonePass); a missing row reads as "".
CREATE TABLE Settings (
	SettingsID INTEGER PRIMARY KEY AUTOINCREMENT,
	SettingName NVARCHAR(255) COLLATE NOCASE NOT NULL,
	SettingValue NVARCHAR(4000) COLLATE NOCASE
);

-- Seed rows. Each icon is bin/Icons/<IconName>.ico; the first one is the default for new items.
INSERT INTO Icons(IconID, IconName) VALUES(1, 'Default');

-- Tag 1 can't be deleted and takes the sites of deleted tags.
INSERT INTO Categories(CategoryID, CategoryName, IconID, CategoryIndex) VALUES(1, 'General', 1, 0);

-- Form-filler profiles: ids are country*10+n for sections, section*10+n for fields and
-- field*10+n for tokens.
INSERT INTO Countries(CountryID, Name) VALUES(1, 'United States'), (2, 'United Kingdom'), (3, 'Germany');

INSERT INTO SectionsDef(SectionDefID, CountryID, Name, AllowNewInstance, DefaultInstName1, DefaultInstName2, UIIndex) VALUES
	(11, 1, 'Personal', 0, 'Personal', NULL, 1),
	(12, 1, 'Address', 1, 'Home address', 'Work address', 2),
	(13, 1, 'Phone', 1, 'Home phone', 'Mobile phone', 3),
	(14, 1, 'Credit card', 1, 'Credit card', NULL, 4),
	(21, 2, 'Personal', 0, 'Personal', NULL, 1),
	(22, 2, 'Address', 1, 'Home address', 'Work address', 2),
	(23, 2, 'Phone', 1, 'Home phone', 'Mobile phone', 3),
	(24, 2, 'Credit card', 1, 'Credit card', NULL, 4),
	(31, 3, 'Persönlich', 0, 'Persönlich', NULL, 1),
	(32, 3, 'Adresse', 1, 'Privatadresse', 'Firmenadresse', 2),
	(33, 3, 'Telefon', 1, 'Festnetz', 'Mobil', 3),
	(34, 3, 'Kreditkarte', 1, 'Kreditkarte', NULL, 4);

INSERT INTO FieldsDef(FieldDefID, SectionDefID, Name, UIIndex) VALUES
	(111, 11, 'Name', 1), (112, 11, 'E-mail', 2), (113, 11, 'Birth date', 3),
	(121, 12, 'Street', 1), (122, 12, 'City', 2), (123, 12, 'State', 3), (124, 12, 'ZIP code', 4),
	(131, 13, 'Phone number', 1),
	(141, 14, 'Card type', 1), (142, 14, 'Card number', 2), (143, 14, 'Expiration date', 3), (144, 14, 'Name on card', 4),
	(211, 21, 'Name', 1), (212, 21, 'E-mail', 2), (213, 21, 'Birth date', 3),
	(221, 22, 'Street', 1), (222, 22, 'Town', 2), (223, 22, 'County', 3), (224, 22, 'Postcode', 4),
	(231, 23, 'Phone number', 1),
	(241, 24, 'Card type', 1), (242, 24, 'Card number', 2), (243, 24, 'Expiry date', 3), (244, 24, 'Name on card', 4),
	(311, 31, 'Name', 1), (312, 31, 'E-Mail', 2), (313, 31, 'Geburtsdatum', 3),
	(321, 32, 'Straße', 1), (322, 32, 'PLZ', 2), (323, 32, 'Ort', 3),
	(331, 33, 'Telefonnummer', 1),
	(341, 34, 'Kartentyp', 1), (342, 34, 'Kartennummer', 2), (343, 34, 'Gültig bis', 3), (344, 34, 'Karteninhaber', 4);

INSERT INTO TokensDef(TokenDefID, FieldDefID, Name, Type, Length, MaxChar, DefaultValues, Validate, UIIndex) VALUES
	(1111, 111, 'First name', 0, 15, 50, NULL, NULL, 1),
	(1112, 111, 'Last name', 0, 20, 50, NULL, NULL, 2),
	(1121, 112, 'E-mail', 0, 30, 100, NULL, '^[^@ ]+@[^@ ]+$', 1),
	(1131, 113, 'Month', 1, 4, 2, '01;02;03;04;05;06;07;08;09;10;11;12', NULL, 1),
	(1132, 113, 'Day', 0, 3, 2, NULL, '^[0-9]{1,2}$', 2),
	(1133, 113, 'Year', 0, 5, 4, NULL, '^[0-9]{4}$', 3),
	(1211, 121, 'Street', 0, 30, 100, NULL, NULL, 1),
	(1221, 122, 'City', 0, 20, 50, NULL, NULL, 1),
	(1231, 123, 'State', 0, 3, 2, NULL, '^[A-Za-z]{2}$', 1),
	(1241, 124, 'ZIP code', 0, 10, 10, NULL, '^[0-9]{5}(-[0-9]{4})?$', 1),
	(1311, 131, 'Area code', 0, 4, 3, NULL, '^[0-9]{3}$', 1),
	(1312, 131, 'Number', 0, 9, 8, NULL, '^[0-9 -]+$', 2),
	(1411, 141, 'Card type', 1, 15, 20, 'Visa;MasterCard;American Express;Discover', NULL, 1),
	(1421, 142, 'Card number', 0, 20, 19, NULL, '^[0-9 ]+$', 1),
	(1431, 143, 'Month', 1, 4, 2, '01;02;03;04;05;06;07;08;09;10;11;12', NULL, 1),
	(1432, 143, 'Year', 0, 5, 4, NULL, '^[0-9]{4}$', 2),
	(1441, 144, 'Name on card', 0, 30, 50, NULL, NULL, 1),
	(2111, 211, 'First name', 0, 15, 50, NULL, NULL, 1),
	(2112, 211, 'Surname', 0, 20, 50, NULL, NULL, 2),
	(2121, 212, 'E-mail', 0, 30, 100, NULL, '^[^@ ]+@[^@ ]+$', 1),
	(2131, 213, 'Day', 0, 3, 2, NULL, '^[0-9]{1,2}$', 1),
	(2132, 213, 'Month', 1, 4, 2, '01;02;03;04;05;06;07;08;09;10;11;12', NULL, 2),
	(2133, 213, 'Year', 0, 5, 4, NULL, '^[0-9]{4}$', 3),
	(2211, 221, 'Street', 0, 30, 100, NULL, NULL, 1),
	(2221, 222, 'Town', 0, 20, 50, NULL, NULL, 1),
	(2231, 223, 'County', 0, 20, 50, NULL, NULL, 1),
	(2241, 224, 'Postcode', 0, 9, 8, NULL, '^[A-Za-z0-9 ]+$', 1),
	(2311, 231, 'Number', 0, 15, 15, NULL, '^[0-9 +]+$', 1),
	(2411, 241, 'Card type', 1, 15, 20, 'Visa;MasterCard;American Express;Maestro', NULL, 1),
	(2421, 242, 'Card number', 0, 20, 19, NULL, '^[0-9 ]+$', 1),
	(2431, 243, 'Month', 1, 4, 2, '01;02;03;04;05;06;07;08;09;10;11;12', NULL, 1),
	(2432, 243, 'Year', 0, 5, 4, NULL, '^[0-9]{4}$', 2),
	(2441, 244, 'Name on card', 0, 30, 50, NULL, NULL, 1),
	(3111, 311, 'Vorname', 0, 15, 50, NULL, NULL, 1),
	(3112, 311, 'Nachname', 0, 20, 50, NULL, NULL, 2),
	(3121, 312, 'E-Mail', 0, 30, 100, NULL, '^[^@ ]+@[^@ ]+$', 1),
	(3131, 313, 'Tag', 0, 3, 2, NULL, '^[0-9]{1,2}$', 1),
	(3132, 313, 'Monat', 1, 4, 2, '01;02;03;04;05;06;07;08;09;10;11;12', NULL, 2),
	(3133, 313, 'Jahr', 0, 5, 4, NULL, '^[0-9]{4}$', 3),
	(3211, 321, 'Straße', 0, 25, 100, NULL, NULL, 1),
	(3212, 321, 'Hausnummer', 0, 5, 10, NULL, NULL, 2),
	(3221, 322, 'PLZ', 0, 6, 5, NULL, '^[0-9]{5}$', 1),
	(3231, 323, 'Ort', 0, 20, 50, NULL, NULL, 1),
	(3311, 331, 'Vorwahl', 0, 6, 6, NULL, '^[0-9]+$', 1),
	(3312, 331, 'Rufnummer', 0, 10, 10, NULL, '^[0-9 -]+$', 2),
	(3411, 341, 'Kartentyp', 1, 15, 20, 'Visa;MasterCard;American Express', NULL, 1),
	(3421, 342, 'Kartennummer', 0, 20, 19, NULL, '^[0-9 ]+$', 1),
	(3431, 343, 'Monat', 1, 4, 2, '01;02;03;04;05;06;07;08;09;10;11;12', NULL, 1),
	(3432, 343, 'Jahr', 0, 5, 4, NULL, '^[0-9]{4}$', 2),
	(3441, 344, 'Karteninhaber', 0, 30, 50, NULL, NULL, 1);
