-- E3 database for MariaDB: tables, lookup rows and the stored procedures that
-- BridaFen.Enterprise.Downloader.Server (E3TransServer, TransServer) calls.
-- MariaDB stands in for SQL Server on this machine (see README). Procedures take their
-- parameters in the order the code passes them (it binds by position after parameter
-- discovery); result columns come in the order the callers read them.
-- Loading is idempotent: db/start-db.sh runs this file every time.
SET SESSION sql_mode = 'MSSQL,STRICT_TRANS_TABLES,ERROR_FOR_DIVISION_BY_ZERO,NO_ENGINE_SUBSTITUTION';
CREATE DATABASE IF NOT EXISTS ITIED CHARACTER SET utf8mb4;
CREATE DATABASE IF NOT EXISTS E3 CHARACTER SET utf8mb4;

-- ITIED: account extensions and their mapping fields
CREATE TABLE IF NOT EXISTS ITIED.tblMappingField (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  MappingField VARCHAR(100) NOT NULL,
  Description VARCHAR(255) NULL
);
CREATE TABLE IF NOT EXISTS ITIED.tblAccountExtension (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  Extension VARCHAR(50) NOT NULL,
  MappingValue VARCHAR(50) NULL,
  MappingFieldID INT NULL,
  Description VARCHAR(255) NULL
);

USE E3;

-- Lookups
CREATE TABLE IF NOT EXISTS tblPanelTypes (PKID INT PRIMARY KEY, Name VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS tblPanelStatus (PKID INT PRIMARY KEY, Name VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS tblJobStatus (PKID INT PRIMARY KEY, Name VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS tblJobTypes (PKID INT PRIMARY KEY, Name VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS tblHowToCall (PKID INT PRIMARY KEY, Name VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS tblUserRights (PKID INT PRIMARY KEY, Name VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS tblSearchTypes (PKID INT PRIMARY KEY, Name VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS tblSearchFields (PKID INT PRIMARY KEY, Name VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS tblSearchTypeFields (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  SearchTypeID INT NOT NULL,
  SearchFieldID INT NOT NULL,
  UNIQUE KEY (SearchTypeID, SearchFieldID)
);
CREATE TABLE IF NOT EXISTS tblDBOptions ([Key] VARCHAR(100) NOT NULL PRIMARY KEY, Value TEXT NULL);
CREATE TABLE IF NOT EXISTS tblPreferences (
  DBVersion VARCHAR(20) NOT NULL,
  HistorySpan INT NOT NULL DEFAULT 30,
  LateToTest TINYINT(1) NOT NULL DEFAULT 0,
  CheckFireSensor TINYINT(1) NOT NULL DEFAULT 0,
  PhoneTestFrequency INT NOT NULL DEFAULT 0
);

-- Operators, groups, rights, logins
CREATE TABLE IF NOT EXISTS tblUserGroups (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  Name VARCHAR(100) NOT NULL,
  Description VARCHAR(255) NULL
);
CREATE TABLE IF NOT EXISTS tblGroupRights (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  UserGroupID INT NOT NULL,
  UserRightID INT NOT NULL
);
CREATE TABLE IF NOT EXISTS tblOperators (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  OperatorName VARCHAR(100) NOT NULL,
  UserName VARCHAR(100) NOT NULL UNIQUE,
  Password VARCHAR(100) NULL,
  Active TINYINT(1) NOT NULL DEFAULT 1,
  ChangePassword TINYINT(1) NOT NULL DEFAULT 0,
  Description VARCHAR(255) NULL
);
CREATE TABLE IF NOT EXISTS tblOperatorGroups (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  OperatorID INT NOT NULL,
  UserGroupID INT NOT NULL
);
CREATE TABLE IF NOT EXISTS tblLoginHistory (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  LoginTime DATETIME NULL,
  LogoutTime DATETIME NULL,
  UserName VARCHAR(100) NULL,
  ComputerName VARCHAR(100) NULL,
  Description VARCHAR(255) NULL
);

-- Folders, customers
CREATE TABLE IF NOT EXISTS tblFolders (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  Name VARCHAR(100) NOT NULL,
  Description VARCHAR(255) NULL
);
CREATE TABLE IF NOT EXISTS tblCustomers (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  LastName VARCHAR(100) NULL, FirstName VARCHAR(100) NULL, MiddleInitial VARCHAR(10) NULL,
  Street VARCHAR(255) NULL, City VARCHAR(100) NULL, State VARCHAR(50) NULL, ZipCode VARCHAR(20) NULL,
  Country VARCHAR(100) NULL, Phone VARCHAR(50) NULL, Fax VARCHAR(50) NULL,
  CustomerAccount VARCHAR(50) NULL, CustomerClass VARCHAR(50) NULL, UserDefined VARCHAR(255) NULL,
  ContactPhone2 VARCHAR(50) NULL, ContactPhone3 VARCHAR(50) NULL, ContactPhone4 VARCHAR(50) NULL,
  ContactPhone5 VARCHAR(50) NULL, Password VARCHAR(100) NULL, BranchOffice VARCHAR(100) NULL
);

-- Panels (accounts) and panel templates
CREATE TABLE IF NOT EXISTS tblPanelAccountInfo (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  CustomerID INT NULL,
  FolderID INT NULL,
  PanelStatusID INT NULL,
  PanelTemplateID INT NULL,
  InstallationDate DATETIME NULL,
  AccountCreatedBy VARCHAR(100) NULL,
  AccountCreatedDate DATETIME NULL,
  LastModifiedBy VARCHAR(100) NULL,
  LastModifiedDate DATETIME NULL,
  PanelPhone VARCHAR(50) NULL,
  Comment TEXT NULL,
  OEMResult INT NULL,
  DownloaderCode VARCHAR(50) NULL,
  DealerCode VARCHAR(50) NULL,
  LastPanelContact DATETIME NULL,
  LastFullUpload DATETIME NULL,
  Offline INT NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS tblPanels (
  PanelID INT AUTO_INCREMENT PRIMARY KEY,
  AccountInfoID INT NULL,
  PanelTypeID INT NOT NULL,
  Account VARCHAR(50) NULL,
  AccountExtID INT NULL,
  CultureCode VARCHAR(20) NULL,
  Revision VARCHAR(20) NULL,
  SerialNumber VARCHAR(50) NULL,
  EncryptionKey VARCHAR(255) NULL,
  IsTemplate TINYINT(1) NOT NULL DEFAULT 0,
  PanelDetails LONGBLOB NULL
);
CREATE TABLE IF NOT EXISTS tblPanelTemplates (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  Name VARCHAR(100) NOT NULL,
  PanelTypeID INT NOT NULL,
  IsDefault TINYINT(1) NOT NULL DEFAULT 0,
  IsCustom TINYINT(1) NOT NULL DEFAULT 0,
  PanelID INT NULL,
  Description VARCHAR(255) NULL
);
CREATE TABLE IF NOT EXISTS tblPropertyAliasesLU (
  PanelTypeID INT NOT NULL,
  Alias VARCHAR(100) NOT NULL,
  PropID VARCHAR(255) NOT NULL,
  PRIMARY KEY (PanelTypeID, Alias)
);
CREATE TABLE IF NOT EXISTS tblPropHierarchyLU (
  ObjectID VARCHAR(255) NOT NULL,
  DescendentID VARCHAR(255) NOT NULL
);
CREATE TABLE IF NOT EXISTS tblSubModules (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  PanelID INT NOT NULL,
  ModuleType INT NOT NULL,
  FullObjectID VARCHAR(255) NOT NULL,
  ParentID INT NULL,
  ModRev VARCHAR(20) NULL,
  ModCC VARCHAR(20) NULL,
  ModIndex INT NOT NULL DEFAULT 0,
  IsDefault TINYINT(1) NOT NULL DEFAULT 0,
  DefaultSubModID INT NULL
);
CREATE TABLE IF NOT EXISTS tblArchivePanels (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  AccountNumber VARCHAR(50) NULL, AccountExtension VARCHAR(50) NULL, PanelTypeID INT NULL,
  Revision VARCHAR(20) NULL, CultureCode VARCHAR(20) NULL, Comment TEXT NULL,
  ArchivedBy VARCHAR(100) NULL, ArchivedDate DATETIME NULL, InstallationDate DATETIME NULL,
  CreatedBy VARCHAR(100) NULL, CreatedDate DATETIME NULL, LastModifiedBy VARCHAR(100) NULL,
  LastModifiedDate DATETIME NULL, PanelPhone VARCHAR(50) NULL, LastFullUploadDate DATETIME NULL,
  LastPanelContact DATETIME NULL, FolderName VARCHAR(100) NULL, CustomerLastName VARCHAR(100) NULL,
  CustomerFirstName VARCHAR(100) NULL, PanelData LONGBLOB NULL
);

CREATE TABLE IF NOT EXISTS tblPanelPropBoolean (
  PanelID INT NOT NULL, PropStringID VARCHAR(255) NOT NULL,
  SavedValue TINYINT(1) NULL, UploadedValue TINYINT(1) NULL,
  PRIMARY KEY (PanelID, PropStringID)
);
CREATE TABLE IF NOT EXISTS tblModPropBoolean (
  SubModID INT NOT NULL, FullObjectID VARCHAR(255) NOT NULL,
  SavedValue TINYINT(1) NULL, UploadedValue TINYINT(1) NULL,
  PRIMARY KEY (SubModID, FullObjectID)
);
CREATE TABLE IF NOT EXISTS tblPanelPropDateTime (
  PanelID INT NOT NULL, PropStringID VARCHAR(255) NOT NULL,
  SavedValue DATETIME NULL, UploadedValue DATETIME NULL,
  PRIMARY KEY (PanelID, PropStringID)
);
CREATE TABLE IF NOT EXISTS tblModPropDateTime (
  SubModID INT NOT NULL, FullObjectID VARCHAR(255) NOT NULL,
  SavedValue DATETIME NULL, UploadedValue DATETIME NULL,
  PRIMARY KEY (SubModID, FullObjectID)
);
CREATE TABLE IF NOT EXISTS tblPanelPropFloat (
  PanelID INT NOT NULL, PropStringID VARCHAR(255) NOT NULL,
  SavedValue DOUBLE NULL, UploadedValue DOUBLE NULL,
  PRIMARY KEY (PanelID, PropStringID)
);
CREATE TABLE IF NOT EXISTS tblModPropFloat (
  SubModID INT NOT NULL, FullObjectID VARCHAR(255) NOT NULL,
  SavedValue DOUBLE NULL, UploadedValue DOUBLE NULL,
  PRIMARY KEY (SubModID, FullObjectID)
);
CREATE TABLE IF NOT EXISTS tblPanelPropInt (
  PanelID INT NOT NULL, PropStringID VARCHAR(255) NOT NULL,
  SavedValue INT NULL, UploadedValue INT NULL,
  PRIMARY KEY (PanelID, PropStringID)
);
CREATE TABLE IF NOT EXISTS tblModPropInt (
  SubModID INT NOT NULL, FullObjectID VARCHAR(255) NOT NULL,
  SavedValue INT NULL, UploadedValue INT NULL,
  PRIMARY KEY (SubModID, FullObjectID)
);
CREATE TABLE IF NOT EXISTS tblPanelPropString (
  PanelID INT NOT NULL, PropStringID VARCHAR(255) NOT NULL,
  SavedValue TEXT NULL, UploadedValue TEXT NULL,
  PRIMARY KEY (PanelID, PropStringID)
);
CREATE TABLE IF NOT EXISTS tblModPropString (
  SubModID INT NOT NULL, FullObjectID VARCHAR(255) NOT NULL,
  SavedValue TEXT NULL, UploadedValue TEXT NULL,
  PRIMARY KEY (SubModID, FullObjectID)
);
CREATE TABLE IF NOT EXISTS tblPanelPropUByte (
  PanelID INT NOT NULL, PropStringID VARCHAR(255) NOT NULL,
  SavedValue TINYINT UNSIGNED NULL, UploadedValue TINYINT UNSIGNED NULL,
  PRIMARY KEY (PanelID, PropStringID)
);
CREATE TABLE IF NOT EXISTS tblModPropUByte (
  SubModID INT NOT NULL, FullObjectID VARCHAR(255) NOT NULL,
  SavedValue TINYINT UNSIGNED NULL, UploadedValue TINYINT UNSIGNED NULL,
  PRIMARY KEY (SubModID, FullObjectID)
);

-- Jobs, job templates, job servers
CREATE TABLE IF NOT EXISTS tblJob (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  PanelID INT NULL,
  HowToCallID INT NULL,
  JobTypeID INT NULL,
  AllowEarlyCallin TINYINT(1) NOT NULL DEFAULT 0,
  StayOnLine TINYINT(1) NOT NULL DEFAULT 0,
  DoHangupRedial TINYINT(1) NOT NULL DEFAULT 0,
  LastPanelContact DATETIME NULL,
  JobServerName VARCHAR(100) NULL,
  JobCommName VARCHAR(100) NULL,
  JobStartTime DATETIME NULL,
  JobStopTime DATETIME NULL,
  JobCalloutPhone VARCHAR(50) NULL,
  JobStatusID INT NOT NULL DEFAULT 1,
  NewAccountNumber VARCHAR(50) NULL,
  NewAccountExt VARCHAR(50) NULL,
  JobOwner VARCHAR(100) NULL,
  DownloaderCode VARCHAR(50) NULL,
  DealerCode VARCHAR(50) NULL,
  AnyJobServer TINYINT(1) NOT NULL DEFAULT 0,
  SetCurrentTime TINYINT(1) NOT NULL DEFAULT 0,
  OEMOption INT NULL,
  TimeOffset INT NULL,
  EnableDiffTracking TINYINT(1) NOT NULL DEFAULT 0,
  DownloaderPassword VARCHAR(50) NULL,
  JobDetails LONGBLOB NULL,
  Progress INT NOT NULL DEFAULT 0,
  IsTemplate TINYINT(1) NOT NULL DEFAULT 0,
  JobCommDateTime DATETIME NULL
);
CREATE TABLE IF NOT EXISTS tblJobDetail (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  JobID INT NOT NULL,
  PropertyStringID VARCHAR(255) NOT NULL,
  JobTypeID INT NULL,
  IsSubModule TINYINT(1) NOT NULL DEFAULT 0,
  SubModDescendentID VARCHAR(255) NULL
);
CREATE TABLE IF NOT EXISTS tblJobTemplates (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  PanelTypeID INT NOT NULL,
  Name VARCHAR(100) NOT NULL,
  JobID INT NOT NULL,
  Description VARCHAR(255) NULL,
  OEMState INT NOT NULL DEFAULT 0,
  EnableDiffTracking TINYINT(1) NOT NULL DEFAULT 0,
  SetPanelTime TINYINT(1) NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS tblJobSecurityPropValues (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  PropStringID VARCHAR(255) NOT NULL,
  PanelID INT NULL,
  JobID INT NULL,
  StringValue VARCHAR(255) NULL,
  DataType INT NULL,
  IntValue INT NULL
);
CREATE TABLE IF NOT EXISTS tblJobServers (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  Name VARCHAR(100) NOT NULL UNIQUE,
  IPAddress VARCHAR(100) NULL,
  Description VARCHAR(255) NULL
);
CREATE TABLE IF NOT EXISTS tblCommServers (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  JobServerName VARCHAR(100) NOT NULL,
  CommSvrName VARCHAR(100) NOT NULL,
  CommSvrTypeID INT NULL,
  CommSvrUsers TEXT NULL,
  UNIQUE KEY (JobServerName, CommSvrName)
);

-- Licence: written only by the product's registration (E3_AddLicense); none is shipped.
CREATE TABLE IF NOT EXISTS tblLicense (
  DomainName VARCHAR(255) NOT NULL PRIMARY KEY,
  License LONGBLOB NULL
);

-- Lookup rows the program needs to start
INSERT IGNORE INTO tblPreferences (DBVersion, HistorySpan) SELECT '5.0', 30 FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM tblPreferences);
INSERT IGNORE INTO tblPanelTypes (PKID, Name) VALUES
  (1, 'Panel type 1'), (2, 'Panel type 2'), (5, 'Panel type 5'), (6, 'Panel type 6'),
  (50, 'Panel type 50'), (51, 'Panel type 51'), (65, 'Panel type 65'), (70, 'Panel type 70'),
  (80, 'Panel type 80'), (83, 'Panel type 83'), (90, 'Panel type 90'), (91, 'Panel type 91');
INSERT IGNORE INTO tblPanelStatus (PKID, Name) VALUES (0, 'Active'), (1, 'Inactive');
INSERT IGNORE INTO tblJobStatus (PKID, Name) VALUES
  (1, 'Pending'), (2, 'Queuing'), (3, 'Processing'), (4, 'Completed'), (5, 'Failed'),
  (6, 'Partially failed'), (7, 'Paused'), (8, 'Cancelled'), (9, 'Expired'), (10, 'Notifying'),
  (11, 'Completed (limited)'), (12, 'Callback'), (13, 'Stay online'),
  (31, 'Change account number'), (32, 'Change account extension'), (33, 'Change account number and extension');
-- A failed job's status as the comm server reports it: JobSettings.SetJobStatus packs the result
-- (COMMRESULT) with it, (5 << 8) | result; EDUI takes 1281 to 1480 as failed and looks these up.
INSERT IGNORE INTO tblJobStatus (PKID, Name) VALUES
  (1281, 'Failed: unexpected termination'), (1282, 'Failed: not online'), (1283, 'Failed: invalid data exchange action'),
  (1284, 'Failed: no session information'), (1285, 'Failed: session start timeout'), (1286, 'Failed: unsupported panel type'),
  (1287, 'Failed: unknown job processor'), (1289, 'Failed: unregistered call-in panel type'),
  (1291, 'Failed: no panel information yet'), (1292, 'Failed: no type holder'), (1295, 'Failed: unexpected message'),
  (1296, 'Failed: message of another protocol'), (1297, 'Failed: panel did not answer in time'), (1299, 'Failed: session not started'),
  (1300, 'Failed: no phone number'), (1301, 'Failed: no downloader code'), (1302, 'Failed: no downloader sessions allowed'),
  (1303, 'Failed: wrong downloader code'), (1304, 'Failed: panel will call back'), (1305, 'Failed: unexpected session error'),
  (1306, 'Failed: wait on line timeout'), (1307, 'Failed: no more start attempts'), (1308, 'Failed: session ended unexpectedly'),
  (1309, 'Failed: hung up'), (1310, 'Failed: incompatible panel type'), (1311, 'Failed: serial number does not match'),
  (1312, 'Failed: invalid encryption key'), (1313, 'Failed: account does not match'), (1314, 'Failed: value does not match'),
  (1315, 'Failed: aborted'), (1316, 'Failed: dealer code does not match'), (1317, 'Failed: account extension does not match'),
  (1318, 'Failed: limited job completed'), (1319, 'Failed: panel cancelled the session'), (1320, 'Failed: no carrier'),
  (1321, 'Failed: no dial tone'), (1322, 'Failed: modem does not respond'), (1323, 'Failed: modem command not allowed'),
  (1324, 'Failed: protocol not installed'), (1325, 'Failed: serial port control not installed'), (1326, 'Failed: busy'),
  (1327, 'Failed: modem error'), (1328, 'Failed: no answer'), (1330, 'Failed: bad message'), (1331, 'Failed: bad message size'),
  (1332, 'Failed: bad message ID'), (1333, 'Failed: unsupported command'), (1334, 'Failed: unsupported token'),
  (1335, 'Failed: protocol error'), (1336, 'Failed: unsupported parameter'), (1337, 'Failed: bad checksum'),
  (1338, 'Failed: flash programming error'), (1339, 'Failed: block mode error'), (1340, 'Failed: value out of range'),
  (1341, 'Failed: value invalid for the panel version'), (1342, 'Failed: armed not ready (forced)'),
  (1343, 'Failed: armed not ready (forced, PIN)'), (1344, 'Failed: disarmed not ready'), (1345, 'Failed: disarmed not ready (PIN)'),
  (1346, 'Failed: panel in service programming'), (1347, 'Failed: zero partition length'), (1348, 'Failed: device is not primary'),
  (1349, 'Failed: unsupported OEM code'), (1350, 'Failed: restoring optimized memory failed'),
  (1351, 'Failed: transfers completed, reboot failed'), (1352, 'Failed: I/O expander configuration mismatch'),
  (1380, 'Failed: parser aborted'), (1381, 'Failed: parser error'), (1430, 'Failed: modem not found'),
  (1431, 'Failed: package aborted'), (1440, 'Failed: unresolved type'), (1441, 'Failed: no package'),
  (1480, 'Failed: private termination');
INSERT IGNORE INTO tblJobTypes (PKID, Name) VALUES (1, 'Full upload'), (2, 'Full download'), (10, 'Selected download');
INSERT IGNORE INTO tblHowToCall (PKID, Name) VALUES (1, 'Call out'), (2, 'Call in');
INSERT IGNORE INTO tblUserRights (PKID, Name) VALUES
  (1, 'System access'), (4, 'Account access'), (5, 'Job access'), (6, 'Template access'),
  (7, 'Arm/disarm'), (11, 'Limited system access'), (41, 'View accounts'), (51, 'View jobs'),
  (61, 'View templates'), (71, 'Hide panel codes'), (72, 'Account creator');
INSERT IGNORE INTO tblSearchTypes (PKID, Name) VALUES
  (1, 'Account'), (2, 'Customer'), (3, 'Job'), (4, 'Active job'), (5, 'Archived account'), (6, 'Account extension');
INSERT INTO tblSearchFields (PKID, Name) VALUES
  (1, 'All'), (2, 'Account extension'), (3, 'Account number'), (5, 'Panel status'), (6, 'Panel type'),
  (7, 'Folder'), (8, 'Customer last name'), (11, 'Created by'), (12, 'Created date'), (13, 'Last modified by'),
  (14, 'Last modified date'), (39, 'Serial number')
  ON DUPLICATE KEY UPDATE Name = VALUES(Name);
INSERT IGNORE INTO tblSearchTypeFields (SearchTypeID, SearchFieldID) VALUES
  (2, 8), (3, 1), (3, 2), (3, 3), (3, 6), (3, 8), (3, 39),
  (4, 1), (4, 2), (4, 3), (4, 6), (4, 8), (4, 39), (5, 1), (5, 2), (5, 3), (5, 6), (5, 8), (6, 2);
-- The search window lists a type's fields in this order (by PKID) and selects the 9th account field,
-- Account number, by default: account fields keep their ID order with Account number moved to 9th.
DELETE FROM tblSearchTypeFields WHERE SearchTypeID = 1 AND PKID < 101;
INSERT IGNORE INTO tblSearchTypeFields (PKID, SearchTypeID, SearchFieldID) VALUES
  (101, 1, 1), (102, 1, 2), (103, 1, 5), (104, 1, 6), (105, 1, 7), (106, 1, 8), (107, 1, 11), (108, 1, 12),
  (109, 1, 3), (110, 1, 13), (111, 1, 14), (112, 1, 39);
INSERT IGNORE INTO tblUserGroups (PKID, Name, Description) VALUES (1, 'Administrators', 'All rights');
-- Right 71 hides and locks the panels' codes (the validation's LimitPropertyAccess) and right 11 is the
-- installer's (the Advanced dialog then only sets the panel time): the administrators go without both.
UPDATE tblUserRights SET Name = 'Hide panel codes' WHERE PKID = 71;
DELETE FROM tblGroupRights WHERE UserGroupID = 1 AND UserRightID IN (11, 71);
INSERT IGNORE INTO tblGroupRights (PKID, UserGroupID, UserRightID)
  SELECT PKID, 1, PKID FROM tblUserRights WHERE PKID NOT IN (11, 71);
INSERT IGNORE INTO tblOperators (PKID, OperatorName, UserName, Password, Active, ChangePassword, Description)
  VALUES (1, 'Administrator', 'admin', 'admin', 1, 0, 'Administrator');
INSERT IGNORE INTO tblOperatorGroups (PKID, OperatorID, UserGroupID) VALUES (1, 1, 1);
INSERT IGNORE INTO ITIED.tblMappingField (PKID, MappingField, Description) VALUES (1, 'Account', 'Account number');

DELIMITER //

-- The value given for search field pFieldID: SearchIDs and LookFor are comma separated lists in
-- the same order; NULL when the field is not searched or its text is empty.
CREATE OR REPLACE FUNCTION E3_SearchValue(pSearchIDs TEXT, pLookFor TEXT, pFieldID INT) RETURNS VARCHAR(255)
DETERMINISTIC
BEGIN
  DECLARE n INT DEFAULT FIND_IN_SET(CAST(pFieldID AS CHAR), REPLACE(IFNULL(pSearchIDs, ''), ' ', ''));
  DECLARE v VARCHAR(255);
  IF n = 0 THEN RETURN NULL; END IF;
  SET v = TRIM(SUBSTRING_INDEX(SUBSTRING_INDEX(CONCAT(IFNULL(pLookFor, ''), ','), ',', n), ',', -1));
  RETURN NULLIF(v, '');
END //

-- One end (1 from, 2 to) of a date range search value "from*to" (the client's short dates, month/day/year).
CREATE OR REPLACE FUNCTION E3_SearchDate(pRange VARCHAR(255), pPart INT) RETURNS DATE
DETERMINISTIC
BEGIN
  DECLARE v VARCHAR(255) DEFAULT TRIM(IF(pPart = 1, SUBSTRING_INDEX(pRange, '*', 1), SUBSTRING_INDEX(pRange, '*', -1)));
  RETURN IFNULL(STR_TO_DATE(v, '%m/%d/%Y'), STR_TO_DATE(v, '%Y-%m-%d'));
END //
-- ===== Lookups (TransServer.GetParameters) =====
CREATE OR REPLACE PROCEDURE E3_GetPanelTypes()
BEGIN
  SELECT PKID, Name FROM tblPanelTypes ORDER BY PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetPanelStatuses()
BEGIN
  SELECT PKID, Name FROM tblPanelStatus ORDER BY PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetJobTypes()
BEGIN
  SELECT PKID, Name FROM tblJobTypes ORDER BY PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetHowToCallTypes()
BEGIN
  SELECT PKID, Name FROM tblHowToCall ORDER BY PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetJobStatuses()
BEGIN
  SELECT PKID, Name FROM tblJobStatus ORDER BY PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetMappingFields()
BEGIN
  SELECT PKID, MappingField, Description FROM ITIED.tblMappingField ORDER BY PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetUserRights()
BEGIN
  SELECT PKID, Name FROM tblUserRights ORDER BY PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetUserGroups()
BEGIN
  SELECT PKID, Name, Description FROM tblUserGroups ORDER BY PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetAccountExtensions()
BEGIN
  SELECT PKID, Extension, MappingValue AS PanelExtensionValue, Description, MappingFieldID
  FROM ITIED.tblAccountExtension ORDER BY Extension;
END //

CREATE OR REPLACE PROCEDURE E3_GetFolders()
BEGIN
  SELECT PKID, Name, Description FROM tblFolders ORDER BY Name;
END //

CREATE OR REPLACE PROCEDURE E3_GetOperators()
BEGIN
  SELECT PKID, OperatorName, UserName, Password, Active, ChangePassword, Description
  FROM tblOperators ORDER BY UserName;
END //

CREATE OR REPLACE PROCEDURE E3_GetSearchTypes()
BEGIN
  SELECT PKID, Name FROM tblSearchTypes ORDER BY PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetSearchFields()
BEGIN
  SELECT PKID, Name FROM tblSearchFields ORDER BY PKID;
END //

-- Which search fields (E3_SearchAccounts ...) each search type takes: ID, search type, search field.
CREATE OR REPLACE PROCEDURE E3_GetSearchTypeFields()
BEGIN
  SELECT PKID, SearchTypeID, SearchFieldID FROM tblSearchTypeFields ORDER BY SearchTypeID, PKID;
END //

-- One template, or all of them for 0: ID, name, panel type, is-default, is-custom, panel ID, description.
CREATE OR REPLACE PROCEDURE E3_GetPanelTemplate(pPKID INT)
BEGIN
  SELECT PKID, Name, PanelTypeID, IsDefault, IsCustom, PanelID, Description FROM tblPanelTemplates
  WHERE IFNULL(pPKID, 0) = 0 OR PKID = pPKID ORDER BY PanelTypeID, Name;
END //

-- ===== Setup (TransServer.SetupGet/Add/Change/Delete) =====
CREATE OR REPLACE PROCEDURE E3_GetGroupRights(pUserGroupID INT)
BEGIN
  SELECT PKID, UserGroupID, UserRightID FROM tblGroupRights WHERE UserGroupID = pUserGroupID;
END //

CREATE OR REPLACE PROCEDURE E3_GetOperatorGroups(pOperatorID INT)
BEGIN
  SELECT PKID, OperatorID, UserGroupID FROM tblOperatorGroups WHERE OperatorID = pOperatorID;
END //

CREATE OR REPLACE PROCEDURE E3_GetPropertyAliases()
BEGIN
  SELECT PanelTypeID, Alias, PropID FROM tblPropertyAliasesLU ORDER BY PanelTypeID, Alias;
END //

CREATE OR REPLACE PROCEDURE E3_GetCommServers()
BEGIN
  SELECT PKID, JobServerName, CommSvrName, CommSvrTypeID, CommSvrUsers FROM tblCommServers;
END //

-- Returns -1 when the extension is taken.
CREATE OR REPLACE PROCEDURE E3_AddAccountExtension(pExtension VARCHAR(255), pPanelExtensionValue VARCHAR(255), pMappingFieldID INT, pDescription VARCHAR(255))
BEGIN
  DECLARE vID INT DEFAULT -1;
  IF NOT EXISTS (SELECT 1 FROM ITIED.tblAccountExtension WHERE Extension = pExtension) THEN
    INSERT INTO ITIED.tblAccountExtension (Extension, MappingValue, MappingFieldID, Description)
      VALUES (pExtension, pPanelExtensionValue, pMappingFieldID, pDescription);
    SET vID = LAST_INSERT_ID();
  END IF;
  SELECT vID AS PKID;
END //

-- Returns -1 when the name is taken.
CREATE OR REPLACE PROCEDURE E3_AddFolder(pName VARCHAR(255), pDescription VARCHAR(255))
BEGIN
  DECLARE vID INT DEFAULT -1;
  IF NOT EXISTS (SELECT 1 FROM tblFolders WHERE Name = pName) THEN
    INSERT INTO tblFolders (Name, Description) VALUES (pName, pDescription);
    SET vID = LAST_INSERT_ID();
  END IF;
  SELECT vID AS PKID;
END //

CREATE OR REPLACE PROCEDURE E3_AddGroupRight(pUserRightID INT, pUserGroupID INT)
BEGIN
  DECLARE vID INT;
  INSERT INTO tblGroupRights (UserGroupID, UserRightID) VALUES (pUserGroupID, pUserRightID);
  SET vID = LAST_INSERT_ID();
  SELECT vID AS PKID;
END //

CREATE OR REPLACE PROCEDURE E3_AddJobServer(pName VARCHAR(255), pIPAddress VARCHAR(255), pDescription VARCHAR(255))
BEGIN
  DECLARE vID INT;
  INSERT INTO tblJobServers (Name, IPAddress, Description) VALUES (pName, pIPAddress, pDescription)
    ON DUPLICATE KEY UPDATE IPAddress = pIPAddress, Description = pDescription;
  SELECT PKID INTO vID FROM tblJobServers WHERE Name = pName;
  SELECT vID AS PKID;
END //

CREATE OR REPLACE PROCEDURE E3_AddOperator(pOperatorName VARCHAR(255), pUserName VARCHAR(255), pPassword VARCHAR(255), pActive TINYINT(1), pChangePassword TINYINT(1), pDescription VARCHAR(255))
BEGIN
  DECLARE vID INT;
  INSERT INTO tblOperators (OperatorName, UserName, Password, Active, ChangePassword, Description)
    VALUES (pOperatorName, pUserName, pPassword, IFNULL(pActive, 1), IFNULL(pChangePassword, 0), pDescription);
  SET vID = LAST_INSERT_ID();
  SELECT vID AS PKID;
END //

CREATE OR REPLACE PROCEDURE E3_AddOperatorGroup(pUserGroupID INT, pOperatorID INT)
BEGIN
  DECLARE vID INT;
  INSERT INTO tblOperatorGroups (OperatorID, UserGroupID) VALUES (pOperatorID, pUserGroupID);
  SET vID = LAST_INSERT_ID();
  SELECT vID AS PKID;
END //

-- Returns -1 when a customer with the same name, address, phone and fax exists.
CREATE OR REPLACE PROCEDURE E3_AddNewCustomer(pLastName VARCHAR(255), pFirstName VARCHAR(255), pMiddleInitial VARCHAR(255), pStreet VARCHAR(255), pCity VARCHAR(255), pState VARCHAR(255), pZipCode VARCHAR(255), pCountry VARCHAR(255), pPhone VARCHAR(255), pFax VARCHAR(255), pCustomerAccount VARCHAR(255), pCustomerClass VARCHAR(255), pUserDefined VARCHAR(255), pContactPhone2 VARCHAR(255), pContactPhone3 VARCHAR(255), pContactPhone4 VARCHAR(255), pContactPhone5 VARCHAR(255), pPassword VARCHAR(255), pBranchOffice VARCHAR(255))
BEGIN
  DECLARE vID INT DEFAULT -1;
  IF NOT EXISTS (SELECT 1 FROM tblCustomers WHERE IFNULL(LastName, '') = IFNULL(pLastName, '') AND IFNULL(FirstName, '') = IFNULL(pFirstName, '')
      AND IFNULL(MiddleInitial, '') = IFNULL(pMiddleInitial, '') AND IFNULL(Street, '') = IFNULL(pStreet, '') AND IFNULL(City, '') = IFNULL(pCity, '')
      AND IFNULL(State, '') = IFNULL(pState, '') AND IFNULL(ZipCode, '') = IFNULL(pZipCode, '') AND IFNULL(Country, '') = IFNULL(pCountry, '')
      AND IFNULL(Phone, '') = IFNULL(pPhone, '') AND IFNULL(Fax, '') = IFNULL(pFax, '')) THEN
    INSERT INTO tblCustomers (LastName, FirstName, MiddleInitial, Street, City, State, ZipCode, Country, Phone, Fax, CustomerAccount, CustomerClass, UserDefined, ContactPhone2, ContactPhone3, ContactPhone4, ContactPhone5, Password, BranchOffice)
      VALUES (pLastName, pFirstName, pMiddleInitial, pStreet, pCity, pState, pZipCode, pCountry, pPhone, pFax, pCustomerAccount, pCustomerClass, pUserDefined, pContactPhone2, pContactPhone3, pContactPhone4, pContactPhone5, pPassword, pBranchOffice);
    SET vID = LAST_INSERT_ID();
  END IF;
  SELECT vID AS PKID;
END //

CREATE OR REPLACE PROCEDURE E3_AddUserGroup(pName VARCHAR(255), pDescription VARCHAR(255))
BEGIN
  DECLARE vID INT;
  INSERT INTO tblUserGroups (Name, Description) VALUES (pName, pDescription);
  SET vID = LAST_INSERT_ID();
  SELECT vID AS PKID;
END //

CREATE OR REPLACE PROCEDURE E3_AddCommServer(pJobServerName VARCHAR(255), pCommSvrName VARCHAR(255), pCommSvrTypeID INT, pCommSvrUsers TEXT)
BEGIN
  DECLARE vID INT;
  INSERT INTO tblCommServers (JobServerName, CommSvrName, CommSvrTypeID, CommSvrUsers)
    VALUES (pJobServerName, pCommSvrName, pCommSvrTypeID, pCommSvrUsers)
    ON DUPLICATE KEY UPDATE CommSvrTypeID = pCommSvrTypeID, CommSvrUsers = pCommSvrUsers;
  SELECT PKID INTO vID FROM tblCommServers WHERE JobServerName = pJobServerName AND CommSvrName = pCommSvrName;
  SELECT vID AS PKID;
END //

CREATE OR REPLACE PROCEDURE E3_ChangeAccountExtension(pPKID INT, pExtension VARCHAR(255), pPanelExtensionValue VARCHAR(255), pMappingFieldID INT, pDescription VARCHAR(255))
BEGIN
  UPDATE ITIED.tblAccountExtension SET Extension = pExtension, MappingValue = pPanelExtensionValue,
    MappingFieldID = pMappingFieldID, Description = pDescription WHERE PKID = pPKID;
END //

CREATE OR REPLACE PROCEDURE E3_ChangeFolder(pPKID INT, pName VARCHAR(255), pDescription VARCHAR(255))
BEGIN
  UPDATE tblFolders SET Name = pName, Description = pDescription WHERE PKID = pPKID;
END //

CREATE OR REPLACE PROCEDURE E3_ChangeOperator(pPKID INT, pOperatorName VARCHAR(255), pUserName VARCHAR(255), pPassword VARCHAR(255), pActive TINYINT(1), pChangePassword TINYINT(1), pDescription VARCHAR(255))
BEGIN
  UPDATE tblOperators SET OperatorName = pOperatorName, UserName = pUserName, Password = pPassword,
    Active = IFNULL(pActive, Active), ChangePassword = IFNULL(pChangePassword, ChangePassword), Description = pDescription
  WHERE PKID = pPKID;
END //

-- PKID 0 adds the link.
CREATE OR REPLACE PROCEDURE E3_ChangeOperatorGroup(pPKID INT, pOperatorID INT, pUserGroupID INT)
BEGIN
  IF IFNULL(pPKID, 0) = 0 THEN
    INSERT INTO tblOperatorGroups (OperatorID, UserGroupID) VALUES (pOperatorID, pUserGroupID);
  ELSE
    UPDATE tblOperatorGroups SET OperatorID = pOperatorID, UserGroupID = pUserGroupID WHERE PKID = pPKID;
  END IF;
END //

CREATE OR REPLACE PROCEDURE E3_ChangeCustomer(pPKID INT, pLastName VARCHAR(255), pFirstName VARCHAR(255), pMiddleInitial VARCHAR(255), pStreet VARCHAR(255), pCity VARCHAR(255), pState VARCHAR(255), pZipCode VARCHAR(255), pCountry VARCHAR(255), pPhone VARCHAR(255), pFax VARCHAR(255), pCustomerAccount VARCHAR(255), pCustomerClass VARCHAR(255), pUserDefined VARCHAR(255), pContactPhone2 VARCHAR(255), pContactPhone3 VARCHAR(255), pContactPhone4 VARCHAR(255), pContactPhone5 VARCHAR(255), pPassword VARCHAR(255), pBranchOffice VARCHAR(255))
BEGIN
  UPDATE tblCustomers SET LastName = pLastName, FirstName = pFirstName, MiddleInitial = pMiddleInitial, Street = pStreet, City = pCity, State = pState, ZipCode = pZipCode, Country = pCountry, Phone = pPhone, Fax = pFax, CustomerAccount = pCustomerAccount, CustomerClass = pCustomerClass, UserDefined = pUserDefined, ContactPhone2 = pContactPhone2, ContactPhone3 = pContactPhone3, ContactPhone4 = pContactPhone4, ContactPhone5 = pContactPhone5, Password = pPassword, BranchOffice = pBranchOffice
  WHERE PKID = pPKID;
END //

CREATE OR REPLACE PROCEDURE E3_ChangeUserGroup(pPKID INT, pName VARCHAR(255), pDescription VARCHAR(255))
BEGIN
  UPDATE tblUserGroups SET Name = pName, Description = pDescription WHERE PKID = pPKID;
END //

-- An extension or folder that an account still uses is not deleted (no row: the caller says it could not).
CREATE OR REPLACE PROCEDURE E3_DeleteAccountExtension(pPKID INT)
BEGIN
  DELETE FROM ITIED.tblAccountExtension WHERE PKID = pPKID
    AND NOT EXISTS (SELECT 1 FROM tblPanels WHERE AccountExtID = pPKID AND IsTemplate = 0);
END //

CREATE OR REPLACE PROCEDURE E3_DeleteFolder(pPKID INT)
BEGIN
  DELETE FROM tblFolders WHERE PKID = pPKID AND NOT EXISTS (SELECT 1 FROM tblPanelAccountInfo WHERE FolderID = pPKID);
END //

CREATE OR REPLACE PROCEDURE E3_DeleteGroupRight(pPKID INT)
BEGIN
  DELETE FROM tblGroupRights WHERE PKID = pPKID;
END //

CREATE OR REPLACE PROCEDURE E3_DeleteJobServer(pName VARCHAR(255), pType INT)
BEGIN
  DELETE FROM tblCommServers WHERE JobServerName = pName;
  DELETE FROM tblJobServers WHERE Name = pName;
END //

CREATE OR REPLACE PROCEDURE E3_DeleteOperator(pPKID INT)
BEGIN
  DELETE FROM tblOperatorGroups WHERE OperatorID = pPKID;
  DELETE FROM tblOperators WHERE PKID = pPKID;
END //

CREATE OR REPLACE PROCEDURE E3_DeleteOperatorGroup(pPKID INT)
BEGIN
  DELETE FROM tblOperatorGroups WHERE PKID = pPKID;
END //

CREATE OR REPLACE PROCEDURE E3_DeleteCustomer(pPKID INT)
BEGIN
  UPDATE tblPanelAccountInfo SET CustomerID = 0 WHERE CustomerID = pPKID;
  DELETE FROM tblCustomers WHERE PKID = pPKID;
END //

CREATE OR REPLACE PROCEDURE E3_DeleteUserGroup(pPKID INT)
BEGIN
  DELETE FROM tblGroupRights WHERE UserGroupID = pPKID;
  DELETE FROM tblOperatorGroups WHERE UserGroupID = pPKID;
  DELETE FROM tblUserGroups WHERE PKID = pPKID;
END //

CREATE OR REPLACE PROCEDURE E3_DeleteCommServer(pJobServerName VARCHAR(255), pCommSvrName VARCHAR(255))
BEGIN
  DELETE FROM tblCommServers WHERE JobServerName = pJobServerName AND CommSvrName = pCommSvrName;
END //

-- ===== Searches (TransServer.SearchSummary) =====
-- Search field IDs: 1 all (account number starts with, empty from the window), 2 account extension,
-- 3 account number (contains), 5 panel status ID, 6 panel type (ID or name), 7 folder name,
-- 8 customer last name (starts with), 11 created by, 12 created date (from*to), 13 last modified by,
-- 14 last modified date (from*to), 39 serial number;
-- for account extensions also 37 mapping value (contains).
-- Columns as SearchAccounts reads them; the job columns are the panel's latest job.
CREATE OR REPLACE PROCEDURE E3_SearchAccounts(pSearchIDs TEXT, pLookFor TEXT, pMaxRecords INT)
BEGIN
  DECLARE v1, v2, v3, v5, v6, v7, v8, v11, v12, v13, v14, v39 VARCHAR(255);
  DECLARE vMax INT DEFAULT IF(IFNULL(pMaxRecords, 0) > 0, pMaxRecords, 2147483647);
  SET v1 = E3_SearchValue(pSearchIDs, pLookFor, 1), v2 = E3_SearchValue(pSearchIDs, pLookFor, 2),
      v3 = E3_SearchValue(pSearchIDs, pLookFor, 3), v6 = E3_SearchValue(pSearchIDs, pLookFor, 6),
      v8 = E3_SearchValue(pSearchIDs, pLookFor, 8), v39 = E3_SearchValue(pSearchIDs, pLookFor, 39),
      v5 = E3_SearchValue(pSearchIDs, pLookFor, 5), v7 = E3_SearchValue(pSearchIDs, pLookFor, 7),
      v11 = E3_SearchValue(pSearchIDs, pLookFor, 11), v12 = E3_SearchValue(pSearchIDs, pLookFor, 12),
      v13 = E3_SearchValue(pSearchIDs, pLookFor, 13), v14 = E3_SearchValue(pSearchIDs, pLookFor, 14);
  SELECT P.PanelID AS PKID, P.PanelID, P.PanelTypeID, P.Revision, P.CultureCode, P.Account AS AccountNumber,
    P.AccountExtID AS ExtID, A.CustomerID AS CustID, C.FirstName AS CustFirstName, C.MiddleInitial AS CustMI,
    C.LastName AS CustLastName, C.Street AS CustStreet, C.City AS CustCity, C.State AS CustState,
    C.ZipCode AS CustZipCode, C.Country AS CustCountry, C.Phone AS CustPhone, C.Fax AS CustFax,
    C.CustomerAccount AS CustAccount, C.CustomerClass AS CustClass, C.UserDefined AS User_Def, A.FolderID,
    J.PKID AS JobID, A.AccountCreatedDate AS CreationDate, A.AccountCreatedBy AS CreatedBy, A.InstallationDate,
    A.LastModifiedDate, A.LastModifiedBy, A.PanelPhone, A.Comment, A.PanelStatusID,
    A.LastFullUpload AS LastFullUploadDate, J.JobStatusID, A.LastPanelContact, A.OEMResult,
    NULL AS ReturnedValue, P.SerialNumber, P.EncryptionKey
  FROM tblPanels P
    JOIN tblPanelAccountInfo A ON A.PKID = P.AccountInfoID
    LEFT JOIN tblCustomers C ON C.PKID = A.CustomerID
    LEFT JOIN ITIED.tblAccountExtension E ON E.PKID = P.AccountExtID
    LEFT JOIN tblPanelTypes T ON T.PKID = P.PanelTypeID
    LEFT JOIN tblJob J ON J.PKID = (SELECT MAX(PKID) FROM tblJob WHERE PanelID = P.PanelID AND IsTemplate = 0)
    LEFT JOIN tblFolders F ON F.PKID = A.FolderID
  WHERE P.IsTemplate = 0 AND (v1 IS NULL OR P.Account LIKE CONCAT(v1, '%')) AND (v2 IS NULL OR E.Extension = v2)
    AND (v3 IS NULL OR P.Account LIKE CONCAT('%', v3, '%')) AND (v6 IS NULL OR CAST(P.PanelTypeID AS CHAR) = v6 OR T.Name = v6)
    AND (v8 IS NULL OR C.LastName LIKE CONCAT(v8, '%')) AND (v39 IS NULL OR P.SerialNumber = v39)
    AND (v5 IS NULL OR CAST(A.PanelStatusID AS CHAR) = v5) AND (v7 IS NULL OR F.Name = v7)
    AND (v11 IS NULL OR A.AccountCreatedBy = v11) AND (v13 IS NULL OR A.LastModifiedBy = v13)
    AND (v12 IS NULL OR DATE(A.AccountCreatedDate) BETWEEN E3_SearchDate(v12, 1) AND E3_SearchDate(v12, 2))
    AND (v14 IS NULL OR DATE(A.LastModifiedDate) BETWEEN E3_SearchDate(v14, 1) AND E3_SearchDate(v14, 2))
  ORDER BY P.Account LIMIT vMax;
END //

CREATE OR REPLACE PROCEDURE E3_SearchCustomers(pSearchIDs TEXT, pLookFor TEXT, pMaxRecords INT)
BEGIN
  DECLARE v1, v2, v3, v6, v8, v39 VARCHAR(255);
  DECLARE vMax INT DEFAULT IF(IFNULL(pMaxRecords, 0) > 0, pMaxRecords, 2147483647);
  SET v1 = E3_SearchValue(pSearchIDs, pLookFor, 1), v2 = E3_SearchValue(pSearchIDs, pLookFor, 2),
      v3 = E3_SearchValue(pSearchIDs, pLookFor, 3), v6 = E3_SearchValue(pSearchIDs, pLookFor, 6),
      v8 = E3_SearchValue(pSearchIDs, pLookFor, 8), v39 = E3_SearchValue(pSearchIDs, pLookFor, 39);
  SELECT PKID, CustomerAccount, CustomerClass, LastName, MiddleInitial, FirstName, Street, City, State, ZipCode,
    Country, Phone, Fax, UserDefined, ContactPhone2, ContactPhone3, ContactPhone4, ContactPhone5, Password, BranchOffice
  FROM tblCustomers C
  WHERE (v8 IS NULL OR C.LastName LIKE CONCAT(v8, '%'))
  ORDER BY LastName, FirstName LIMIT vMax;
END //

-- Columns in the order SearchJobs reads them.
CREATE OR REPLACE PROCEDURE E3_SearchJobs(pSearchIDs TEXT, pLookFor TEXT, pMaxRecords INT)
BEGIN
  DECLARE v1, v2, v3, v6, v8, v39 VARCHAR(255);
  DECLARE vMax INT DEFAULT IF(IFNULL(pMaxRecords, 0) > 0, pMaxRecords, 2147483647);
  SET v1 = E3_SearchValue(pSearchIDs, pLookFor, 1), v2 = E3_SearchValue(pSearchIDs, pLookFor, 2),
      v3 = E3_SearchValue(pSearchIDs, pLookFor, 3), v6 = E3_SearchValue(pSearchIDs, pLookFor, 6),
      v8 = E3_SearchValue(pSearchIDs, pLookFor, 8), v39 = E3_SearchValue(pSearchIDs, pLookFor, 39);
  SELECT J.PKID, J.JobTypeID, J.JobStatusID, J.JobStartTime, J.JobStopTime, J.LastPanelContact, J.JobServerName,
    J.JobCommName, J.JobOwner, A.FolderID, P.PanelID, P.PanelTypeID, P.Revision, P.CultureCode, P.Account,
    P.AccountExtID, J.Progress
  FROM tblJob J JOIN tblPanels P ON P.PanelID = J.PanelID
    JOIN tblPanelAccountInfo A ON A.PKID = P.AccountInfoID
    LEFT JOIN tblCustomers C ON C.PKID = A.CustomerID
    LEFT JOIN ITIED.tblAccountExtension E ON E.PKID = P.AccountExtID
    LEFT JOIN tblPanelTypes T ON T.PKID = P.PanelTypeID
  WHERE J.IsTemplate = 0 AND (v1 IS NULL OR P.Account LIKE CONCAT(v1, '%')) AND (v2 IS NULL OR E.Extension = v2)
    AND (v3 IS NULL OR P.Account LIKE CONCAT('%', v3, '%')) AND (v6 IS NULL OR CAST(P.PanelTypeID AS CHAR) = v6 OR T.Name = v6)
    AND (v8 IS NULL OR C.LastName LIKE CONCAT(v8, '%')) AND (v39 IS NULL OR P.SerialNumber = v39)
  ORDER BY J.JobStartTime DESC LIMIT vMax;
END //

-- Jobs not finished: pending, queuing, processing, paused, notifying, callback, stay online.
CREATE OR REPLACE PROCEDURE E3_SearchActiveJobs(pSearchIDs TEXT, pLookFor TEXT, pMaxRecords INT)
BEGIN
  DECLARE v1, v2, v3, v6, v8, v39 VARCHAR(255);
  DECLARE vMax INT DEFAULT IF(IFNULL(pMaxRecords, 0) > 0, pMaxRecords, 2147483647);
  SET v1 = E3_SearchValue(pSearchIDs, pLookFor, 1), v2 = E3_SearchValue(pSearchIDs, pLookFor, 2),
      v3 = E3_SearchValue(pSearchIDs, pLookFor, 3), v6 = E3_SearchValue(pSearchIDs, pLookFor, 6),
      v8 = E3_SearchValue(pSearchIDs, pLookFor, 8), v39 = E3_SearchValue(pSearchIDs, pLookFor, 39);
  SELECT J.PKID, J.JobTypeID, J.JobStatusID, J.JobStartTime, J.JobStopTime, J.LastPanelContact, J.JobServerName,
    J.JobCommName, J.JobOwner, A.FolderID, P.PanelID, P.PanelTypeID, P.Revision, P.CultureCode, P.Account,
    P.AccountExtID, J.Progress
  FROM tblJob J JOIN tblPanels P ON P.PanelID = J.PanelID
    JOIN tblPanelAccountInfo A ON A.PKID = P.AccountInfoID
    LEFT JOIN tblCustomers C ON C.PKID = A.CustomerID
    LEFT JOIN ITIED.tblAccountExtension E ON E.PKID = P.AccountExtID
    LEFT JOIN tblPanelTypes T ON T.PKID = P.PanelTypeID
  WHERE J.IsTemplate = 0 AND J.JobStatusID IN (1, 2, 3, 7, 10, 12, 13) AND (v1 IS NULL OR P.Account LIKE CONCAT(v1, '%')) AND (v2 IS NULL OR E.Extension = v2)
    AND (v3 IS NULL OR P.Account LIKE CONCAT('%', v3, '%')) AND (v6 IS NULL OR CAST(P.PanelTypeID AS CHAR) = v6 OR T.Name = v6)
    AND (v8 IS NULL OR C.LastName LIKE CONCAT(v8, '%')) AND (v39 IS NULL OR P.SerialNumber = v39)
  ORDER BY J.JobStartTime LIMIT vMax;
END //

CREATE OR REPLACE PROCEDURE E3_SearchArchivedAccounts(pSearchIDs TEXT, pLookFor TEXT, pMaxRecords INT)
BEGIN
  DECLARE v1, v2, v3, v6, v8, v39 VARCHAR(255);
  DECLARE vMax INT DEFAULT IF(IFNULL(pMaxRecords, 0) > 0, pMaxRecords, 2147483647);
  SET v1 = E3_SearchValue(pSearchIDs, pLookFor, 1), v2 = E3_SearchValue(pSearchIDs, pLookFor, 2),
      v3 = E3_SearchValue(pSearchIDs, pLookFor, 3), v6 = E3_SearchValue(pSearchIDs, pLookFor, 6),
      v8 = E3_SearchValue(pSearchIDs, pLookFor, 8), v39 = E3_SearchValue(pSearchIDs, pLookFor, 39);
  SELECT PKID, PanelTypeID, Revision, CultureCode, AccountNumber, AccountExtension, CustomerFirstName,
    CustomerLastName, FolderName, CreatedDate, CreatedBy, InstallationDate, LastModifiedDate, LastModifiedBy,
    PanelPhone, Comment, LastFullUploadDate, LastPanelContact, ArchivedBy, ArchivedDate, PanelData AS PanelDetails
  FROM tblArchivePanels
  WHERE (v1 IS NULL OR AccountNumber LIKE CONCAT(v1, '%')) AND (v2 IS NULL OR AccountExtension = v2)
    AND (v3 IS NULL OR AccountNumber LIKE CONCAT('%', v3, '%')) AND (v6 IS NULL OR CAST(PanelTypeID AS CHAR) = v6)
    AND (v8 IS NULL OR CustomerLastName LIKE CONCAT(v8, '%'))
  ORDER BY AccountNumber LIMIT vMax;
END //

CREATE OR REPLACE PROCEDURE E3_SearchAccountExtensions(pSearchIDs TEXT, pLookFor TEXT, pMaxRecords INT)
BEGIN
  DECLARE v1, v2, v3, v6, v8, v37, v39 VARCHAR(255);
  DECLARE vMax INT DEFAULT IF(IFNULL(pMaxRecords, 0) > 0, pMaxRecords, 2147483647);
  SET v1 = E3_SearchValue(pSearchIDs, pLookFor, 1), v2 = E3_SearchValue(pSearchIDs, pLookFor, 2),
      v3 = E3_SearchValue(pSearchIDs, pLookFor, 3), v6 = E3_SearchValue(pSearchIDs, pLookFor, 6),
      v8 = E3_SearchValue(pSearchIDs, pLookFor, 8), v39 = E3_SearchValue(pSearchIDs, pLookFor, 39),
      v37 = E3_SearchValue(pSearchIDs, pLookFor, 37);
  SELECT PKID, Extension, MappingValue, Description FROM ITIED.tblAccountExtension
  WHERE (v2 IS NULL OR Extension LIKE CONCAT(v2, '%')) AND (v37 IS NULL OR MappingValue LIKE CONCAT('%', v37, '%'))
  ORDER BY Extension LIMIT vMax;
END //
-- ===== Operators' logins, customers of panels, scheduled jobs (TransServer) =====
-- The active operator with this user name and password, its groups and its rights (empty when they do not match).
CREATE OR REPLACE PROCEDURE E3_GetLoginOperator(pUserName VARCHAR(255), pPassword VARCHAR(255))
BEGIN
  DECLARE vID INT;
  SELECT PKID INTO vID FROM tblOperators
    WHERE UserName = pUserName AND IFNULL(Password, '') = IFNULL(pPassword, '') AND Active = 1;
  SELECT PKID, OperatorName, UserName, Password, Active, ChangePassword, Description FROM tblOperators WHERE PKID = vID;
  SELECT PKID, UserGroupID FROM tblOperatorGroups WHERE OperatorID = vID;
  SELECT DISTINCT R.UserRightID FROM tblOperatorGroups G JOIN tblGroupRights R ON R.UserGroupID = G.UserGroupID
    WHERE G.OperatorID = vID;
END //

CREATE OR REPLACE PROCEDURE E3_SetLoginTime(pLoginTime DATETIME, pUserName VARCHAR(255), pComputerName VARCHAR(255), pDescription VARCHAR(255))
BEGIN
  DECLARE vID INT;
  INSERT INTO tblLoginHistory (LoginTime, UserName, ComputerName, Description)
    VALUES (pLoginTime, pUserName, pComputerName, pDescription);
  SET vID = LAST_INSERT_ID();
  SELECT vID AS PKID;
END //

CREATE OR REPLACE PROCEDURE E3_SetLogoutTime(pPKID INT, pLogoutTime DATETIME)
BEGIN
  UPDATE tblLoginHistory SET LogoutTime = pLogoutTime WHERE PKID = pPKID;
END //

CREATE OR REPLACE PROCEDURE E3_AttachCustomer(pPanelID INT, pCustomerID INT)
BEGIN
  UPDATE tblPanelAccountInfo A JOIN tblPanels P ON P.AccountInfoID = A.PKID
  SET A.CustomerID = pCustomerID WHERE P.PanelID = pPanelID;
END //

CREATE OR REPLACE PROCEDURE E3_DetachCustomer(pPanelID INT)
BEGIN
  UPDATE tblPanelAccountInfo A JOIN tblPanels P ON P.AccountInfoID = A.PKID
  SET A.CustomerID = 0 WHERE P.PanelID = pPanelID;
END //

-- Pending jobs due now for this job server, job owner and comm type (a call method ending in 2 names its comm type in the tens digit).
CREATE OR REPLACE PROCEDURE E3_GetScheduledJobs(pJobServerName VARCHAR(255), pJobOwner VARCHAR(255), pCommTypeID INT)
BEGIN
  SELECT P.PanelTypeID, P.PanelID, J.PKID AS JobID, J.JobStatusID, J.JobTypeID, J.HowToCallID,
    J.JobStartTime, J.JobStopTime, J.JobCalloutPhone, J.JobOwner, P.Account, E.Extension, J.JobCommName, J.AnyJobServer
  FROM tblJob J
    JOIN tblPanels P ON P.PanelID = J.PanelID
    LEFT JOIN ITIED.tblAccountExtension E ON E.PKID = P.AccountExtID
  WHERE J.IsTemplate = 0 AND J.JobStatusID = 1
    AND (J.JobStartTime IS NULL OR J.JobStartTime <= NOW()) AND (J.JobStopTime IS NULL OR J.JobStopTime >= NOW())
    AND (J.AnyJobServer = 1 OR J.JobOwner = pJobOwner)
    AND (J.AnyJobServer = 1 OR IFNULL(J.JobServerName, '') = '' OR J.JobServerName = pJobServerName)
    AND (MOD(IFNULL(J.HowToCallID, 0), 10) <> 2 OR J.HowToCallID DIV 10 = pCommTypeID)
  ORDER BY J.JobStartTime, J.PKID;
END //

-- ===== Panels (E3TransServer) =====
-- Adds an account and gives its panel ID in pPanelID; -1 when the panel type, account number and extension, or the serial number (not blank), are taken.
-- (E3_AddNewAccount below returns it; E3_HandleCallinJob makes a called-in panel's account with it.)
CREATE OR REPLACE PROCEDURE E3_AddNewAccountID(pPanelTypeID INT, pAccount VARCHAR(255), pAccountExtID INT, pCultureCode VARCHAR(255), pRevision VARCHAR(255), pPanelTemplateID INT,
  pCustomerID INT, pFolderID INT, pPanelStatusID INT, pCreatedBy VARCHAR(255), pCreationDate DATETIME, pPanelPhone VARCHAR(255),
  pComment TEXT, pDownloaderCode VARCHAR(255), pDealerCode VARCHAR(255), pSerialNumber VARCHAR(255), pEncryptionKey VARCHAR(255), pOffline INT, OUT pPanelID INT)
BEGIN
  DECLARE vInfoID, vPanelID, vTemplatePanelID INT;
  IF EXISTS (SELECT 1 FROM tblPanels WHERE IsTemplate = 0 AND PanelTypeID = pPanelTypeID AND (Account = pAccount
             AND IFNULL(AccountExtID, 0) = IFNULL(pAccountExtID, 0) OR SerialNumber = NULLIF(TRIM(pSerialNumber), ''))) THEN
    SET pPanelID = -1;
  ELSE
    INSERT INTO tblPanelAccountInfo (CustomerID, FolderID, PanelStatusID, PanelTemplateID, InstallationDate,
      AccountCreatedBy, AccountCreatedDate, LastModifiedBy, LastModifiedDate, PanelPhone, Comment,
      DownloaderCode, DealerCode, Offline)
    VALUES (pCustomerID, pFolderID, pPanelStatusID, pPanelTemplateID, IFNULL(pCreationDate, NOW()),
      pCreatedBy, IFNULL(pCreationDate, NOW()), pCreatedBy, IFNULL(pCreationDate, NOW()), pPanelPhone, pComment,
      pDownloaderCode, pDealerCode, IFNULL(pOffline, 0));
    SET vInfoID = LAST_INSERT_ID();
    INSERT INTO tblPanels (AccountInfoID, PanelTypeID, Account, AccountExtID, CultureCode, Revision, SerialNumber,
      EncryptionKey, PanelDetails)
    VALUES (vInfoID, pPanelTypeID, pAccount, pAccountExtID, pCultureCode, pRevision, pSerialNumber, pEncryptionKey, NULL);
    SET vPanelID = LAST_INSERT_ID();
    -- The account starts with the saved values of its template's panel.
    SELECT PanelID INTO vTemplatePanelID FROM tblPanelTemplates WHERE PKID = pPanelTemplateID;
    INSERT INTO tblPanelPropBoolean (PanelID, PropStringID, SavedValue)
      SELECT vPanelID, PropStringID, SavedValue FROM tblPanelPropBoolean WHERE PanelID = vTemplatePanelID AND SavedValue IS NOT NULL;
    INSERT INTO tblPanelPropDateTime (PanelID, PropStringID, SavedValue)
      SELECT vPanelID, PropStringID, SavedValue FROM tblPanelPropDateTime WHERE PanelID = vTemplatePanelID AND SavedValue IS NOT NULL;
    INSERT INTO tblPanelPropFloat (PanelID, PropStringID, SavedValue)
      SELECT vPanelID, PropStringID, SavedValue FROM tblPanelPropFloat WHERE PanelID = vTemplatePanelID AND SavedValue IS NOT NULL;
    INSERT INTO tblPanelPropInt (PanelID, PropStringID, SavedValue)
      SELECT vPanelID, PropStringID, SavedValue FROM tblPanelPropInt WHERE PanelID = vTemplatePanelID AND SavedValue IS NOT NULL;
    INSERT INTO tblPanelPropString (PanelID, PropStringID, SavedValue)
      SELECT vPanelID, PropStringID, SavedValue FROM tblPanelPropString WHERE PanelID = vTemplatePanelID AND SavedValue IS NOT NULL;
    INSERT INTO tblPanelPropUByte (PanelID, PropStringID, SavedValue)
      SELECT vPanelID, PropStringID, SavedValue FROM tblPanelPropUByte WHERE PanelID = vTemplatePanelID AND SavedValue IS NOT NULL;
    -- A downloader code given (not blank) is also the saved value of the type's DownloaderCode alias, over the template's:
    -- the account window (Codes tab) and its connection read it there.
    IF TRIM(pDownloaderCode) <> '' THEN
      INSERT INTO tblPanelPropString (PanelID, PropStringID, SavedValue)
        SELECT vPanelID, PropID, pDownloaderCode FROM tblPropertyAliasesLU WHERE PanelTypeID = pPanelTypeID AND Alias = 'DownloaderCode'
        ON DUPLICATE KEY UPDATE SavedValue = pDownloaderCode;
    END IF;
    SET pPanelID = vPanelID;
  END IF;
END //

-- Adds an account and returns its panel ID; -1 when the panel type, account number and extension, or the serial number (not blank), are taken.
CREATE OR REPLACE PROCEDURE E3_AddNewAccount(pPanelTypeID INT, pAccount VARCHAR(255), pAccountExtID INT, pCultureCode VARCHAR(255), pRevision VARCHAR(255), pPanelTemplateID INT,
  pCustomerID INT, pFolderID INT, pPanelStatusID INT, pCreatedBy VARCHAR(255), pCreationDate DATETIME, pPanelPhone VARCHAR(255),
  pComment TEXT, pDownloaderCode VARCHAR(255), pDealerCode VARCHAR(255), pSerialNumber VARCHAR(255), pEncryptionKey VARCHAR(255), pOffline INT)
BEGIN
  DECLARE vPanelID INT;
  CALL E3_AddNewAccountID(pPanelTypeID, pAccount, pAccountExtID, pCultureCode, pRevision, pPanelTemplateID, pCustomerID, pFolderID,
    pPanelStatusID, pCreatedBy, pCreationDate, pPanelPhone, pComment, pDownloaderCode, pDealerCode, pSerialNumber, pEncryptionKey, pOffline, vPanelID);
  SELECT vPanelID AS PanelID;
END //

-- E3_AddNewAccount for the new panel model: the stored panel data come before the last flag.
CREATE OR REPLACE PROCEDURE E3_AddNewAccount2(pPanelTypeID INT, pAccount VARCHAR(255), pAccountExtID INT, pCultureCode VARCHAR(255), pRevision VARCHAR(255), pPanelTemplateID INT,
  pCustomerID INT, pFolderID INT, pPanelStatusID INT, pCreatedBy VARCHAR(255), pCreationDate DATETIME, pPanelPhone VARCHAR(255),
  pComment TEXT, pDownloaderCode VARCHAR(255), pDealerCode VARCHAR(255), pSerialNumber VARCHAR(255), pEncryptionKey VARCHAR(255), pPanelDetails LONGBLOB, pOffline INT)
BEGIN
  DECLARE vInfoID, vPanelID INT;
  IF EXISTS (SELECT 1 FROM tblPanels WHERE IsTemplate = 0 AND PanelTypeID = pPanelTypeID AND (Account = pAccount
             AND IFNULL(AccountExtID, 0) = IFNULL(pAccountExtID, 0) OR SerialNumber = NULLIF(TRIM(pSerialNumber), ''))) THEN
    SELECT -1 AS PanelID;
  ELSE
    INSERT INTO tblPanelAccountInfo (CustomerID, FolderID, PanelStatusID, PanelTemplateID, InstallationDate,
      AccountCreatedBy, AccountCreatedDate, LastModifiedBy, LastModifiedDate, PanelPhone, Comment,
      DownloaderCode, DealerCode, Offline)
    VALUES (pCustomerID, pFolderID, pPanelStatusID, pPanelTemplateID, IFNULL(pCreationDate, NOW()),
      pCreatedBy, IFNULL(pCreationDate, NOW()), pCreatedBy, IFNULL(pCreationDate, NOW()), pPanelPhone, pComment,
      pDownloaderCode, pDealerCode, IFNULL(pOffline, 0));
    SET vInfoID = LAST_INSERT_ID();
    INSERT INTO tblPanels (AccountInfoID, PanelTypeID, Account, AccountExtID, CultureCode, Revision, SerialNumber,
      EncryptionKey, PanelDetails)
    VALUES (vInfoID, pPanelTypeID, pAccount, pAccountExtID, pCultureCode, pRevision, pSerialNumber, pEncryptionKey, pPanelDetails);
    SET vPanelID = LAST_INSERT_ID();
    SELECT vPanelID AS PanelID;
  END IF;
END //

-- Changes an account's details; a value not given (NULL) keeps the stored one.
CREATE OR REPLACE PROCEDURE E3_ChangeAccount(pPanelID INT, pAccount VARCHAR(255), pAccountExtID INT, pRevision VARCHAR(255), pCultureCode VARCHAR(255), pCustomerID INT, pFolderID INT,
  pPanelStatusID INT, pInstallationDate DATETIME, pCreatedBy VARCHAR(255), pCreationDate DATETIME, pLastModifiedBy VARCHAR(255),
  pLastModifiedDate DATETIME, pPanelPhone VARCHAR(255), pComment TEXT, pOEMResult INT, pSerialNumber VARCHAR(255), pEncryptionKey VARCHAR(255))
BEGIN
  UPDATE tblPanels P JOIN tblPanelAccountInfo A ON A.PKID = P.AccountInfoID
  SET P.Account = IFNULL(pAccount, P.Account), P.AccountExtID = IFNULL(pAccountExtID, P.AccountExtID),
    P.Revision = IFNULL(pRevision, P.Revision), P.CultureCode = IFNULL(pCultureCode, P.CultureCode),
    P.SerialNumber = IFNULL(pSerialNumber, P.SerialNumber), P.EncryptionKey = IFNULL(pEncryptionKey, P.EncryptionKey),
    A.CustomerID = IFNULL(pCustomerID, A.CustomerID), A.FolderID = IFNULL(pFolderID, A.FolderID),
    A.PanelStatusID = IFNULL(pPanelStatusID, A.PanelStatusID), A.InstallationDate = IFNULL(pInstallationDate, A.InstallationDate),
    A.AccountCreatedBy = IFNULL(pCreatedBy, A.AccountCreatedBy), A.AccountCreatedDate = IFNULL(pCreationDate, A.AccountCreatedDate),
    A.LastModifiedBy = IFNULL(pLastModifiedBy, A.LastModifiedBy), A.LastModifiedDate = IFNULL(pLastModifiedDate, NOW()),
    A.PanelPhone = IFNULL(pPanelPhone, A.PanelPhone), A.Comment = IFNULL(pComment, A.Comment),
    A.OEMResult = IFNULL(pOEMResult, A.OEMResult)
  WHERE P.PanelID = pPanelID;
END //

CREATE OR REPLACE PROCEDURE E3_ChangeAccount2(pPanelID INT, pAccount VARCHAR(255), pAccountExtID INT, pRevision VARCHAR(255), pCultureCode VARCHAR(255), pCustomerID INT, pFolderID INT,
  pPanelStatusID INT, pInstallationDate DATETIME, pCreatedBy VARCHAR(255), pCreationDate DATETIME, pLastModifiedBy VARCHAR(255),
  pLastModifiedDate DATETIME, pPanelPhone VARCHAR(255), pComment TEXT, pOEMResult INT, pSerialNumber VARCHAR(255), pEncryptionKey VARCHAR(255), pPanelDetails LONGBLOB)
BEGIN
  UPDATE tblPanels P JOIN tblPanelAccountInfo A ON A.PKID = P.AccountInfoID
  SET P.Account = IFNULL(pAccount, P.Account), P.AccountExtID = IFNULL(pAccountExtID, P.AccountExtID),
    P.Revision = IFNULL(pRevision, P.Revision), P.CultureCode = IFNULL(pCultureCode, P.CultureCode),
    P.SerialNumber = IFNULL(pSerialNumber, P.SerialNumber), P.EncryptionKey = IFNULL(pEncryptionKey, P.EncryptionKey),
    P.PanelDetails = IFNULL(pPanelDetails, P.PanelDetails),
    A.CustomerID = IFNULL(pCustomerID, A.CustomerID), A.FolderID = IFNULL(pFolderID, A.FolderID),
    A.PanelStatusID = IFNULL(pPanelStatusID, A.PanelStatusID), A.InstallationDate = IFNULL(pInstallationDate, A.InstallationDate),
    A.AccountCreatedBy = IFNULL(pCreatedBy, A.AccountCreatedBy), A.AccountCreatedDate = IFNULL(pCreationDate, A.AccountCreatedDate),
    A.LastModifiedBy = IFNULL(pLastModifiedBy, A.LastModifiedBy), A.LastModifiedDate = IFNULL(pLastModifiedDate, NOW()),
    A.PanelPhone = IFNULL(pPanelPhone, A.PanelPhone), A.Comment = IFNULL(pComment, A.Comment),
    A.OEMResult = IFNULL(pOEMResult, A.OEMResult)
  WHERE P.PanelID = pPanelID;
END //

-- Deletes an account with its values, sub-modules and jobs.
CREATE OR REPLACE PROCEDURE E3_DeletePanel(pPanelID INT)
BEGIN
  DELETE J FROM tblJobDetail J JOIN tblJob B ON B.PKID = J.JobID WHERE B.PanelID = pPanelID AND B.IsTemplate = 0;
  DELETE FROM tblJob WHERE PanelID = pPanelID AND IsTemplate = 0;
  DELETE FROM tblJobSecurityPropValues WHERE PanelID = pPanelID;
  DELETE FROM tblPanelPropBoolean WHERE PanelID = pPanelID;
  DELETE FROM tblPanelPropDateTime WHERE PanelID = pPanelID;
  DELETE FROM tblPanelPropFloat WHERE PanelID = pPanelID;
  DELETE FROM tblPanelPropInt WHERE PanelID = pPanelID;
  DELETE FROM tblPanelPropString WHERE PanelID = pPanelID;
  DELETE FROM tblPanelPropUByte WHERE PanelID = pPanelID;
  DELETE M FROM tblModPropBoolean M JOIN tblSubModules S ON S.PKID = M.SubModID WHERE S.PanelID = pPanelID;
  DELETE M FROM tblModPropDateTime M JOIN tblSubModules S ON S.PKID = M.SubModID WHERE S.PanelID = pPanelID;
  DELETE M FROM tblModPropFloat M JOIN tblSubModules S ON S.PKID = M.SubModID WHERE S.PanelID = pPanelID;
  DELETE M FROM tblModPropInt M JOIN tblSubModules S ON S.PKID = M.SubModID WHERE S.PanelID = pPanelID;
  DELETE M FROM tblModPropString M JOIN tblSubModules S ON S.PKID = M.SubModID WHERE S.PanelID = pPanelID;
  DELETE M FROM tblModPropUByte M JOIN tblSubModules S ON S.PKID = M.SubModID WHERE S.PanelID = pPanelID;
  DELETE FROM tblSubModules WHERE PanelID = pPanelID;
  DELETE A FROM tblPanelAccountInfo A JOIN tblPanels P ON P.AccountInfoID = A.PKID WHERE P.PanelID = pPanelID;
  DELETE FROM tblPanels WHERE PanelID = pPanelID;
END //

-- Deletes a panel template with its template panel.
CREATE OR REPLACE PROCEDURE E3_DeleteDataTemplate(pPanelID INT)
BEGIN
  DELETE FROM tblPanelTemplates WHERE PanelID = pPanelID;
  DELETE FROM tblPanelPropBoolean WHERE PanelID = pPanelID;
  DELETE FROM tblPanelPropDateTime WHERE PanelID = pPanelID;
  DELETE FROM tblPanelPropFloat WHERE PanelID = pPanelID;
  DELETE FROM tblPanelPropInt WHERE PanelID = pPanelID;
  DELETE FROM tblPanelPropString WHERE PanelID = pPanelID;
  DELETE FROM tblPanelPropUByte WHERE PanelID = pPanelID;
  DELETE M FROM tblModPropBoolean M JOIN tblSubModules S ON S.PKID = M.SubModID WHERE S.PanelID = pPanelID;
  DELETE M FROM tblModPropDateTime M JOIN tblSubModules S ON S.PKID = M.SubModID WHERE S.PanelID = pPanelID;
  DELETE M FROM tblModPropFloat M JOIN tblSubModules S ON S.PKID = M.SubModID WHERE S.PanelID = pPanelID;
  DELETE M FROM tblModPropInt M JOIN tblSubModules S ON S.PKID = M.SubModID WHERE S.PanelID = pPanelID;
  DELETE M FROM tblModPropString M JOIN tblSubModules S ON S.PKID = M.SubModID WHERE S.PanelID = pPanelID;
  DELETE M FROM tblModPropUByte M JOIN tblSubModules S ON S.PKID = M.SubModID WHERE S.PanelID = pPanelID;
  DELETE FROM tblSubModules WHERE PanelID = pPanelID;
  DELETE A FROM tblPanelAccountInfo A JOIN tblPanels P ON P.AccountInfoID = A.PKID WHERE P.PanelID = pPanelID AND P.IsTemplate = 1;
  DELETE FROM tblPanels WHERE PanelID = pPanelID AND IsTemplate = 1;
END //

-- A new template gets its own copy of the given panel and its values; returns the template ID.
-- AddNewPanel puts the ID of the panel added before it (0 here) in front of the values.
-- Without a panel (a template made in the template editor) it copies the type's default template.
CREATE OR REPLACE PROCEDURE E3_AddNewPanelTemplate(pAddedPanelID INT, pDescription VARCHAR(255), pPanelTypeID INT, pPanelID INT, pIsCustom TINYINT(1), pName VARCHAR(255))
BEGIN
  DECLARE vPanelID, vID INT;
  IF NOT EXISTS (SELECT 1 FROM tblPanels WHERE PanelID = pPanelID) THEN
    SELECT PanelID INTO pPanelID FROM tblPanelTemplates WHERE PanelTypeID = pPanelTypeID AND IsDefault = 1 LIMIT 1;
  END IF;
  IF EXISTS (SELECT 1 FROM tblPanels WHERE PanelID = pPanelID) THEN
    INSERT INTO tblPanels (PanelTypeID, Account, AccountExtID, CultureCode, Revision, IsTemplate, PanelDetails)
      SELECT PanelTypeID, pName, AccountExtID, CultureCode, Revision, 1, PanelDetails FROM tblPanels WHERE PanelID = pPanelID;
    SET vPanelID = LAST_INSERT_ID();
    INSERT INTO tblPanelPropBoolean (PanelID, PropStringID, SavedValue, UploadedValue)
      SELECT vPanelID, PropStringID, SavedValue, UploadedValue FROM tblPanelPropBoolean WHERE PanelID = pPanelID;
    INSERT INTO tblPanelPropDateTime (PanelID, PropStringID, SavedValue, UploadedValue)
      SELECT vPanelID, PropStringID, SavedValue, UploadedValue FROM tblPanelPropDateTime WHERE PanelID = pPanelID;
    INSERT INTO tblPanelPropFloat (PanelID, PropStringID, SavedValue, UploadedValue)
      SELECT vPanelID, PropStringID, SavedValue, UploadedValue FROM tblPanelPropFloat WHERE PanelID = pPanelID;
    INSERT INTO tblPanelPropInt (PanelID, PropStringID, SavedValue, UploadedValue)
      SELECT vPanelID, PropStringID, SavedValue, UploadedValue FROM tblPanelPropInt WHERE PanelID = pPanelID;
    INSERT INTO tblPanelPropString (PanelID, PropStringID, SavedValue, UploadedValue)
      SELECT vPanelID, PropStringID, SavedValue, UploadedValue FROM tblPanelPropString WHERE PanelID = pPanelID;
    INSERT INTO tblPanelPropUByte (PanelID, PropStringID, SavedValue, UploadedValue)
      SELECT vPanelID, PropStringID, SavedValue, UploadedValue FROM tblPanelPropUByte WHERE PanelID = pPanelID;
  ELSE
    INSERT INTO tblPanels (PanelTypeID, Account, IsTemplate) VALUES (pPanelTypeID, pName, 1);
    SET vPanelID = LAST_INSERT_ID();
  END IF;
  -- The template panel has an account row: the workflow reads and saves a new-model template as an account.
  INSERT INTO tblPanelAccountInfo (AccountCreatedDate) VALUES (NOW());
  UPDATE tblPanels SET AccountInfoID = LAST_INSERT_ID() WHERE PanelID = vPanelID;
  INSERT INTO tblPanelTemplates (Name, PanelTypeID, IsDefault, IsCustom, PanelID, Description)
    VALUES (pName, pPanelTypeID, 0, IFNULL(pIsCustom, 1), vPanelID, pDescription);
  SET vID = LAST_INSERT_ID();
  SELECT vID AS PKID;
END //

CREATE OR REPLACE PROCEDURE E3_ChangePanelTemplate(pPKID INT, pName VARCHAR(255), pDescription VARCHAR(255), pIsCustom TINYINT(1))
BEGIN
  UPDATE tblPanelTemplates SET Name = pName, Description = pDescription, IsCustom = IFNULL(pIsCustom, IsCustom) WHERE PKID = pPKID;
END //

-- Panel ID, type, account number, extension, revision, culture code, then the account's details.
-- The workflow (GetAccount) reads columns 0-5, 19 (last full upload), 22 (downloader code) and
-- 23 (dealer code) by position, the others by name; PKID is the panel's ID, as in the searches.
CREATE OR REPLACE PROCEDURE E3_GetPanelGeneral(pPanelID INT)
BEGIN
  SELECT P.PanelID, P.PanelTypeID, P.Account, P.AccountExtID, P.Revision, P.CultureCode, P.SerialNumber,
    P.EncryptionKey, P.PanelID AS PKID, A.CustomerID, A.FolderID, A.PanelStatusID, A.InstallationDate, A.AccountCreatedBy,
    A.AccountCreatedDate, A.LastModifiedBy, A.LastModifiedDate, A.PanelPhone, A.Comment, A.LastFullUpload,
    A.OEMResult, A.LastPanelContact, A.DownloaderCode, A.DealerCode, A.PanelTemplateID
  FROM tblPanels P LEFT JOIN tblPanelAccountInfo A ON A.PKID = P.AccountInfoID
  WHERE P.PanelID = pPanelID;
END //

-- Values of one table (0 Boolean, 1 DateTime, 2 Float, 3 Int, 4 String, 5 UByte): panel ID, property, the value of the side
-- asked for (PanelDataType: 1 uploaded, else saved; 3 only where the sides differ), uploaded, saved
-- (the differences are read as saved = column 2, uploaded = column 3).
CREATE OR REPLACE PROCEDURE E3_GetPanelPropData(pPanelID INT, pTable INT, pDataType INT)
BEGIN
  -- A CASE over the flags would come back as a number, not a flag, so each side is its own select.
  IF pTable = 0 AND pDataType = 1 THEN
    SELECT V.PanelID, V.PropStringID, V.UploadedValue AS Value, V.UploadedValue, V.SavedValue
      FROM tblPanelPropBoolean V WHERE V.PanelID = pPanelID;
  ELSEIF pTable = 0 THEN
    SELECT V.PanelID, V.PropStringID, V.SavedValue AS Value, V.UploadedValue, V.SavedValue
      FROM tblPanelPropBoolean V WHERE V.PanelID = pPanelID AND (pDataType <> 3 OR NOT (V.SavedValue <=> V.UploadedValue));
  ELSEIF pTable = 1 THEN
    SELECT V.PanelID, V.PropStringID, CASE pDataType WHEN 1 THEN V.UploadedValue ELSE V.SavedValue END AS Value, V.UploadedValue, V.SavedValue
      FROM tblPanelPropDateTime V WHERE V.PanelID = pPanelID AND (pDataType <> 3 OR NOT (V.SavedValue <=> V.UploadedValue));
  ELSEIF pTable = 2 THEN
    SELECT V.PanelID, V.PropStringID, CASE pDataType WHEN 1 THEN V.UploadedValue ELSE V.SavedValue END AS Value, V.UploadedValue, V.SavedValue
      FROM tblPanelPropFloat V WHERE V.PanelID = pPanelID AND (pDataType <> 3 OR NOT (V.SavedValue <=> V.UploadedValue));
  ELSEIF pTable = 3 THEN
    SELECT V.PanelID, V.PropStringID, CASE pDataType WHEN 1 THEN V.UploadedValue ELSE V.SavedValue END AS Value, V.UploadedValue, V.SavedValue
      FROM tblPanelPropInt V WHERE V.PanelID = pPanelID AND (pDataType <> 3 OR NOT (V.SavedValue <=> V.UploadedValue));
  ELSEIF pTable = 4 THEN
    SELECT V.PanelID, V.PropStringID, CASE pDataType WHEN 1 THEN V.UploadedValue ELSE V.SavedValue END AS Value, V.UploadedValue, V.SavedValue
      FROM tblPanelPropString V WHERE V.PanelID = pPanelID AND (pDataType <> 3 OR NOT (V.SavedValue <=> V.UploadedValue));
  ELSEIF pTable = 5 THEN
    SELECT V.PanelID, V.PropStringID, CASE pDataType WHEN 1 THEN V.UploadedValue ELSE V.SavedValue END AS Value, V.UploadedValue, V.SavedValue
      FROM tblPanelPropUByte V WHERE V.PanelID = pPanelID AND (pDataType <> 3 OR NOT (V.SavedValue <=> V.UploadedValue));
  END IF;
END //

CREATE OR REPLACE PROCEDURE E3_GetSubModHeaders(pPanelID INT)
BEGIN
  SELECT PKID AS ID, PanelID, ModuleType, FullObjectID, ParentID, ModRev, ModCC, ModIndex, IsDefault, DefaultSubModID
  FROM tblSubModules WHERE PanelID = pPanelID ORDER BY ModIndex;
END //

-- Like E3_GetPanelPropData for the panel's sub-modules.
CREATE OR REPLACE PROCEDURE E3_GetSubModPropData(pPanelID INT, pTable INT, pDataType INT)
BEGIN
  IF pTable = 0 AND pDataType = 1 THEN
    SELECT V.SubModID, V.FullObjectID, V.UploadedValue AS Value, V.SavedValue, V.UploadedValue
      FROM tblModPropBoolean V JOIN tblSubModules S ON S.PKID = V.SubModID
      WHERE S.PanelID = pPanelID;
  ELSEIF pTable = 0 THEN
    SELECT V.SubModID, V.FullObjectID, V.SavedValue AS Value, V.SavedValue, V.UploadedValue
      FROM tblModPropBoolean V JOIN tblSubModules S ON S.PKID = V.SubModID
      WHERE S.PanelID = pPanelID AND (pDataType <> 3 OR NOT (V.SavedValue <=> V.UploadedValue));
  ELSEIF pTable = 1 THEN
    SELECT V.SubModID, V.FullObjectID, CASE pDataType WHEN 1 THEN V.UploadedValue ELSE V.SavedValue END AS Value, V.SavedValue, V.UploadedValue
      FROM tblModPropDateTime V JOIN tblSubModules S ON S.PKID = V.SubModID
      WHERE S.PanelID = pPanelID AND (pDataType <> 3 OR NOT (V.SavedValue <=> V.UploadedValue));
  ELSEIF pTable = 2 THEN
    SELECT V.SubModID, V.FullObjectID, CASE pDataType WHEN 1 THEN V.UploadedValue ELSE V.SavedValue END AS Value, V.SavedValue, V.UploadedValue
      FROM tblModPropFloat V JOIN tblSubModules S ON S.PKID = V.SubModID
      WHERE S.PanelID = pPanelID AND (pDataType <> 3 OR NOT (V.SavedValue <=> V.UploadedValue));
  ELSEIF pTable = 3 THEN
    SELECT V.SubModID, V.FullObjectID, CASE pDataType WHEN 1 THEN V.UploadedValue ELSE V.SavedValue END AS Value, V.SavedValue, V.UploadedValue
      FROM tblModPropInt V JOIN tblSubModules S ON S.PKID = V.SubModID
      WHERE S.PanelID = pPanelID AND (pDataType <> 3 OR NOT (V.SavedValue <=> V.UploadedValue));
  ELSEIF pTable = 4 THEN
    SELECT V.SubModID, V.FullObjectID, CASE pDataType WHEN 1 THEN V.UploadedValue ELSE V.SavedValue END AS Value, V.SavedValue, V.UploadedValue
      FROM tblModPropString V JOIN tblSubModules S ON S.PKID = V.SubModID
      WHERE S.PanelID = pPanelID AND (pDataType <> 3 OR NOT (V.SavedValue <=> V.UploadedValue));
  ELSEIF pTable = 5 THEN
    SELECT V.SubModID, V.FullObjectID, CASE pDataType WHEN 1 THEN V.UploadedValue ELSE V.SavedValue END AS Value, V.SavedValue, V.UploadedValue
      FROM tblModPropUByte V JOIN tblSubModules S ON S.PKID = V.SubModID
      WHERE S.PanelID = pPanelID AND (pDataType <> 3 OR NOT (V.SavedValue <=> V.UploadedValue));
  END IF;
END //

-- PanelDataType 0 writes the saved value, 1 the uploaded one, others both.
CREATE OR REPLACE PROCEDURE E3_SetPanelPropBoolean(pPanelID INT, pPropStringID VARCHAR(255), pDataType INT, pValue TINYINT(1))
BEGIN
  INSERT INTO tblPanelPropBoolean (PanelID, PropStringID, SavedValue, UploadedValue)
    VALUES (pPanelID, pPropStringID, IF(pDataType = 1, NULL, pValue), IF(pDataType = 0, NULL, pValue))
    ON DUPLICATE KEY UPDATE SavedValue = IF(pDataType = 1, SavedValue, pValue), UploadedValue = IF(pDataType = 0, UploadedValue, pValue);
END //

CREATE OR REPLACE PROCEDURE E3_SetPanelPropDateTime(pPanelID INT, pPropStringID VARCHAR(255), pDataType INT, pValue DATETIME)
BEGIN
  INSERT INTO tblPanelPropDateTime (PanelID, PropStringID, SavedValue, UploadedValue)
    VALUES (pPanelID, pPropStringID, IF(pDataType = 1, NULL, pValue), IF(pDataType = 0, NULL, pValue))
    ON DUPLICATE KEY UPDATE SavedValue = IF(pDataType = 1, SavedValue, pValue), UploadedValue = IF(pDataType = 0, UploadedValue, pValue);
END //

CREATE OR REPLACE PROCEDURE E3_SetPanelPropFloat(pPanelID INT, pPropStringID VARCHAR(255), pDataType INT, pValue DOUBLE)
BEGIN
  INSERT INTO tblPanelPropFloat (PanelID, PropStringID, SavedValue, UploadedValue)
    VALUES (pPanelID, pPropStringID, IF(pDataType = 1, NULL, pValue), IF(pDataType = 0, NULL, pValue))
    ON DUPLICATE KEY UPDATE SavedValue = IF(pDataType = 1, SavedValue, pValue), UploadedValue = IF(pDataType = 0, UploadedValue, pValue);
END //

CREATE OR REPLACE PROCEDURE E3_SetPanelPropInt(pPanelID INT, pPropStringID VARCHAR(255), pDataType INT, pValue INT)
BEGIN
  INSERT INTO tblPanelPropInt (PanelID, PropStringID, SavedValue, UploadedValue)
    VALUES (pPanelID, pPropStringID, IF(pDataType = 1, NULL, pValue), IF(pDataType = 0, NULL, pValue))
    ON DUPLICATE KEY UPDATE SavedValue = IF(pDataType = 1, SavedValue, pValue), UploadedValue = IF(pDataType = 0, UploadedValue, pValue);
END //

-- The batch jobs screen sends one empty property (no ID, no value) when it only uploads: it sets nothing.
CREATE OR REPLACE PROCEDURE E3_SetPanelPropString(pPanelID INT, pPropStringID VARCHAR(255), pDataType INT, pValue TEXT)
BEGIN
  IF pPropStringID IS NOT NULL THEN
  INSERT INTO tblPanelPropString (PanelID, PropStringID, SavedValue, UploadedValue)
    VALUES (pPanelID, pPropStringID, IF(pDataType = 1, NULL, pValue), IF(pDataType = 0, NULL, pValue))
    ON DUPLICATE KEY UPDATE SavedValue = IF(pDataType = 1, SavedValue, pValue), UploadedValue = IF(pDataType = 0, UploadedValue, pValue);
  -- A saved downloader code (the type's DownloaderCode alias) is the account's, which jobs and call-ins log in with.
  IF pDataType <> 1 THEN
    UPDATE tblPanelAccountInfo A JOIN tblPanels P ON P.AccountInfoID = A.PKID
      JOIN tblPropertyAliasesLU L ON L.PanelTypeID = P.PanelTypeID AND L.Alias = 'DownloaderCode' AND L.PropID = pPropStringID
    SET A.DownloaderCode = pValue WHERE P.PanelID = pPanelID;
  END IF;
  END IF;
END //

CREATE OR REPLACE PROCEDURE E3_SetPanelPropUByte(pPanelID INT, pPropStringID VARCHAR(255), pDataType INT, pValue TINYINT UNSIGNED)
BEGIN
  INSERT INTO tblPanelPropUByte (PanelID, PropStringID, SavedValue, UploadedValue)
    VALUES (pPanelID, pPropStringID, IF(pDataType = 1, NULL, pValue), IF(pDataType = 0, NULL, pValue))
    ON DUPLICATE KEY UPDATE SavedValue = IF(pDataType = 1, SavedValue, pValue), UploadedValue = IF(pDataType = 0, UploadedValue, pValue);
END //

-- A sub-module value goes to the panel's sub-module whose object ID begins the property's.
CREATE OR REPLACE PROCEDURE E3_SetModPropBoolean(pPanelID INT, pPropStringID VARCHAR(255), pModuleTypeID VARCHAR(255), pDataType INT, pModuleID INT, pValue TINYINT(1))
BEGIN
  DECLARE vSubModID INT;
  SELECT PKID INTO vSubModID FROM tblSubModules
    WHERE PanelID = pPanelID AND pPropStringID LIKE CONCAT(FullObjectID, '.%') ORDER BY LENGTH(FullObjectID) DESC LIMIT 1;
  IF vSubModID IS NOT NULL THEN
    INSERT INTO tblModPropBoolean (SubModID, FullObjectID, SavedValue, UploadedValue)
      VALUES (vSubModID, pPropStringID, IF(pDataType = 1, NULL, pValue), IF(pDataType = 0, NULL, pValue))
      ON DUPLICATE KEY UPDATE SavedValue = IF(pDataType = 1, SavedValue, pValue), UploadedValue = IF(pDataType = 0, UploadedValue, pValue);
  END IF;
END //

CREATE OR REPLACE PROCEDURE E3_SetModPropDateTime(pPanelID INT, pPropStringID VARCHAR(255), pModuleTypeID VARCHAR(255), pDataType INT, pModuleID INT, pValue DATETIME)
BEGIN
  DECLARE vSubModID INT;
  SELECT PKID INTO vSubModID FROM tblSubModules
    WHERE PanelID = pPanelID AND pPropStringID LIKE CONCAT(FullObjectID, '.%') ORDER BY LENGTH(FullObjectID) DESC LIMIT 1;
  IF vSubModID IS NOT NULL THEN
    INSERT INTO tblModPropDateTime (SubModID, FullObjectID, SavedValue, UploadedValue)
      VALUES (vSubModID, pPropStringID, IF(pDataType = 1, NULL, pValue), IF(pDataType = 0, NULL, pValue))
      ON DUPLICATE KEY UPDATE SavedValue = IF(pDataType = 1, SavedValue, pValue), UploadedValue = IF(pDataType = 0, UploadedValue, pValue);
  END IF;
END //

CREATE OR REPLACE PROCEDURE E3_SetModPropFloat(pPanelID INT, pPropStringID VARCHAR(255), pModuleTypeID VARCHAR(255), pDataType INT, pModuleID INT, pValue DOUBLE)
BEGIN
  DECLARE vSubModID INT;
  SELECT PKID INTO vSubModID FROM tblSubModules
    WHERE PanelID = pPanelID AND pPropStringID LIKE CONCAT(FullObjectID, '.%') ORDER BY LENGTH(FullObjectID) DESC LIMIT 1;
  IF vSubModID IS NOT NULL THEN
    INSERT INTO tblModPropFloat (SubModID, FullObjectID, SavedValue, UploadedValue)
      VALUES (vSubModID, pPropStringID, IF(pDataType = 1, NULL, pValue), IF(pDataType = 0, NULL, pValue))
      ON DUPLICATE KEY UPDATE SavedValue = IF(pDataType = 1, SavedValue, pValue), UploadedValue = IF(pDataType = 0, UploadedValue, pValue);
  END IF;
END //

CREATE OR REPLACE PROCEDURE E3_SetModPropInt(pPanelID INT, pPropStringID VARCHAR(255), pModuleTypeID VARCHAR(255), pDataType INT, pModuleID INT, pValue INT)
BEGIN
  DECLARE vSubModID INT;
  SELECT PKID INTO vSubModID FROM tblSubModules
    WHERE PanelID = pPanelID AND pPropStringID LIKE CONCAT(FullObjectID, '.%') ORDER BY LENGTH(FullObjectID) DESC LIMIT 1;
  IF vSubModID IS NOT NULL THEN
    INSERT INTO tblModPropInt (SubModID, FullObjectID, SavedValue, UploadedValue)
      VALUES (vSubModID, pPropStringID, IF(pDataType = 1, NULL, pValue), IF(pDataType = 0, NULL, pValue))
      ON DUPLICATE KEY UPDATE SavedValue = IF(pDataType = 1, SavedValue, pValue), UploadedValue = IF(pDataType = 0, UploadedValue, pValue);
  END IF;
END //

CREATE OR REPLACE PROCEDURE E3_SetModPropString(pPanelID INT, pPropStringID VARCHAR(255), pModuleTypeID VARCHAR(255), pDataType INT, pModuleID INT, pValue TEXT)
BEGIN
  DECLARE vSubModID INT;
  SELECT PKID INTO vSubModID FROM tblSubModules
    WHERE PanelID = pPanelID AND pPropStringID LIKE CONCAT(FullObjectID, '.%') ORDER BY LENGTH(FullObjectID) DESC LIMIT 1;
  IF vSubModID IS NOT NULL THEN
    INSERT INTO tblModPropString (SubModID, FullObjectID, SavedValue, UploadedValue)
      VALUES (vSubModID, pPropStringID, IF(pDataType = 1, NULL, pValue), IF(pDataType = 0, NULL, pValue))
      ON DUPLICATE KEY UPDATE SavedValue = IF(pDataType = 1, SavedValue, pValue), UploadedValue = IF(pDataType = 0, UploadedValue, pValue);
  END IF;
END //

CREATE OR REPLACE PROCEDURE E3_SetModPropUByte(pPanelID INT, pPropStringID VARCHAR(255), pModuleTypeID VARCHAR(255), pDataType INT, pModuleID INT, pValue TINYINT UNSIGNED)
BEGIN
  DECLARE vSubModID INT;
  SELECT PKID INTO vSubModID FROM tblSubModules
    WHERE PanelID = pPanelID AND pPropStringID LIKE CONCAT(FullObjectID, '.%') ORDER BY LENGTH(FullObjectID) DESC LIMIT 1;
  IF vSubModID IS NOT NULL THEN
    INSERT INTO tblModPropUByte (SubModID, FullObjectID, SavedValue, UploadedValue)
      VALUES (vSubModID, pPropStringID, IF(pDataType = 1, NULL, pValue), IF(pDataType = 0, NULL, pValue))
      ON DUPLICATE KEY UPDATE SavedValue = IF(pDataType = 1, SavedValue, pValue), UploadedValue = IF(pDataType = 0, UploadedValue, pValue);
  END IF;
END //

CREATE OR REPLACE PROCEDURE E3_SetSubModule(pPanelID INT, pModuleType INT, pFullObjectID VARCHAR(255), pModRev VARCHAR(255), pModCC VARCHAR(255), pModIndex INT, pIsDefault VARCHAR(10))
BEGIN
  IF EXISTS (SELECT 1 FROM tblSubModules WHERE PanelID = pPanelID AND FullObjectID = pFullObjectID) THEN
    UPDATE tblSubModules SET ModuleType = pModuleType, ModRev = pModRev, ModCC = pModCC, ModIndex = pModIndex,
      IsDefault = IF(pIsDefault IN ('1', 'true', 'True'), 1, 0)
    WHERE PanelID = pPanelID AND FullObjectID = pFullObjectID;
  ELSE
    INSERT INTO tblSubModules (PanelID, ModuleType, FullObjectID, ModRev, ModCC, ModIndex, IsDefault)
      VALUES (pPanelID, pModuleType, pFullObjectID, pModRev, pModCC, pModIndex, IF(pIsDefault IN ('1', 'true', 'True'), 1, 0));
  END IF;
END //

-- Gives the panel's sub-module at pModIndex the values of the default sub-module of its type.
CREATE OR REPLACE PROCEDURE E3_ReplicateSubModuleData(pPanelTemplateID INT, pPanelID INT, pModuleTypeID INT, pModIndex INT)
BEGIN
  DECLARE vDefault, vTarget INT;
  SELECT PKID INTO vDefault FROM tblSubModules WHERE ModuleType = pModuleTypeID AND IsDefault = 1 ORDER BY PKID LIMIT 1;
  SELECT PKID INTO vTarget FROM tblSubModules WHERE PanelID = pPanelID AND ModIndex = pModIndex ORDER BY PKID LIMIT 1;
  IF vDefault IS NOT NULL AND vTarget IS NOT NULL THEN
    INSERT IGNORE INTO tblModPropBoolean (SubModID, FullObjectID, SavedValue, UploadedValue)
      SELECT vTarget, FullObjectID, SavedValue, UploadedValue FROM tblModPropBoolean WHERE SubModID = vDefault;
    INSERT IGNORE INTO tblModPropDateTime (SubModID, FullObjectID, SavedValue, UploadedValue)
      SELECT vTarget, FullObjectID, SavedValue, UploadedValue FROM tblModPropDateTime WHERE SubModID = vDefault;
    INSERT IGNORE INTO tblModPropFloat (SubModID, FullObjectID, SavedValue, UploadedValue)
      SELECT vTarget, FullObjectID, SavedValue, UploadedValue FROM tblModPropFloat WHERE SubModID = vDefault;
    INSERT IGNORE INTO tblModPropInt (SubModID, FullObjectID, SavedValue, UploadedValue)
      SELECT vTarget, FullObjectID, SavedValue, UploadedValue FROM tblModPropInt WHERE SubModID = vDefault;
    INSERT IGNORE INTO tblModPropString (SubModID, FullObjectID, SavedValue, UploadedValue)
      SELECT vTarget, FullObjectID, SavedValue, UploadedValue FROM tblModPropString WHERE SubModID = vDefault;
    INSERT IGNORE INTO tblModPropUByte (SubModID, FullObjectID, SavedValue, UploadedValue)
      SELECT vTarget, FullObjectID, SavedValue, UploadedValue FROM tblModPropUByte WHERE SubModID = vDefault;
    UPDATE tblSubModules SET DefaultSubModID = vDefault WHERE PKID = vTarget;
  END IF;
END //

CREATE OR REPLACE PROCEDURE E3_UpdatePanelDetails(pPanelID INT, pPanelDetails LONGBLOB)
BEGIN
  UPDATE tblPanels SET PanelDetails = pPanelDetails WHERE PanelID = pPanelID;
END //

CREATE OR REPLACE PROCEDURE E3_UpdatePanelSerialNumber(pPanelID INT, pSerialNumber VARCHAR(255))
BEGIN
  UPDATE tblPanels SET SerialNumber = pSerialNumber WHERE PanelID = pPanelID;
END //

CREATE OR REPLACE PROCEDURE E3_SetPanelRevision(pPanelID INT, pRevision VARCHAR(255))
BEGIN
  UPDATE tblPanels SET Revision = pRevision WHERE PanelID = pPanelID;
END //

CREATE OR REPLACE PROCEDURE E3_SetPanelEncryptionKey(pPanelID INT, pEncryptionKey VARCHAR(255))
BEGIN
  UPDATE tblPanels SET EncryptionKey = pEncryptionKey WHERE PanelID = pPanelID;
END //

CREATE OR REPLACE PROCEDURE E3_DeleteFromJobSecurityVal(pPanelID INT, pPropStringID VARCHAR(255))
BEGIN
  DELETE FROM tblJobSecurityPropValues WHERE PanelID = pPanelID AND PropStringID = pPropStringID;
END //

-- The workflow reads the downloader code (column 0) and the dealer code (column 1).
CREATE OR REPLACE PROCEDURE E3_GetSecurity(pPanelID INT)
BEGIN
  SELECT A.DownloaderCode, A.DealerCode, P.PanelID, P.Account, P.EncryptionKey
  FROM tblPanels P LEFT JOIN tblPanelAccountInfo A ON A.PKID = P.AccountInfoID WHERE P.PanelID = pPanelID;
END //

-- A call-in's downloader access codes (E3Load.GetSecurityKeys adds the AdvisorOne dealer PIN after them).
CREATE OR REPLACE PROCEDURE E3_GetSecurityCodes(pPanelTypeID INT, pAccount VARCHAR(255), pSerialNumber VARCHAR(255))
BEGIN
  SELECT A.DownloaderCode FROM tblPanels P JOIN tblPanelAccountInfo A ON A.PKID = P.AccountInfoID
  WHERE P.IsTemplate = 0 AND P.PanelTypeID = pPanelTypeID
    AND (P.Account = pAccount OR (IFNULL(pSerialNumber, '') <> '' AND P.SerialNumber = pSerialNumber));
END //

CREATE OR REPLACE PROCEDURE E3_AddArchivedAccount(pAccountNumber VARCHAR(255), pAccountExtension VARCHAR(255), pPanelTypeID INT, pRevision VARCHAR(255), pCultureCode VARCHAR(255), pComment TEXT, pArchivedBy VARCHAR(255), pArchivedDate DATETIME, pInstallationDate DATETIME, pCreatedBy VARCHAR(255), pCreatedDate DATETIME, pLastModifiedBy VARCHAR(255), pLastModifiedDate DATETIME, pPanelPhone VARCHAR(255), pLastFullUploadDate DATETIME, pLastPanelContact DATETIME, pFolderName VARCHAR(255), pCustomerLastName VARCHAR(255), pCustomerFirstName VARCHAR(255), pPanelData LONGBLOB)
BEGIN
  DECLARE vID INT;
  INSERT INTO tblArchivePanels (AccountNumber, AccountExtension, PanelTypeID, Revision, CultureCode, Comment, ArchivedBy, ArchivedDate, InstallationDate, CreatedBy, CreatedDate, LastModifiedBy, LastModifiedDate, PanelPhone, LastFullUploadDate, LastPanelContact, FolderName, CustomerLastName, CustomerFirstName, PanelData)
    VALUES (pAccountNumber, pAccountExtension, pPanelTypeID, pRevision, pCultureCode, pComment, pArchivedBy, pArchivedDate, pInstallationDate, pCreatedBy, pCreatedDate, pLastModifiedBy, pLastModifiedDate, pPanelPhone, pLastFullUploadDate, pLastPanelContact, pFolderName, pCustomerLastName, pCustomerFirstName, pPanelData);
  SET vID = LAST_INSERT_ID();
  SELECT vID AS PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetPreferences()
BEGIN
  SELECT DBVersion, HistorySpan, LateToTest, CheckFireSensor, PhoneTestFrequency FROM tblPreferences LIMIT 1;
END //

-- The values come as text (True/False for the flags).
CREATE OR REPLACE PROCEDURE E3_SetPreferences(pHistorySpan VARCHAR(20), pLateToTest VARCHAR(20), pCheckFireSensor VARCHAR(20), pPhoneTestFrequency VARCHAR(20))
BEGIN
  UPDATE tblPreferences SET HistorySpan = CAST(pHistorySpan AS INT), LateToTest = IF(pLateToTest IN ('1', 'True', 'true'), 1, 0),
    CheckFireSensor = IF(pCheckFireSensor IN ('1', 'True', 'true'), 1, 0), PhoneTestFrequency = CAST(pPhoneTestFrequency AS INT);
END //

-- Read back by the workflow with SELECT Value from tblDBOptions WHERE [Key] = @key.
CREATE OR REPLACE PROCEDURE E3_SetDBOption(pKey VARCHAR(100), pValue TEXT)
BEGIN
  INSERT INTO tblDBOptions ([Key], Value) VALUES (pKey, pValue) ON DUPLICATE KEY UPDATE Value = pValue;
END //

CREATE OR REPLACE PROCEDURE E3_GetLicense()
BEGIN
  SELECT DomainName, License FROM tblLicense;
END //

CREATE OR REPLACE PROCEDURE E3_AddLicense(pDomainName VARCHAR(255), pLicense LONGBLOB)
BEGIN
  INSERT INTO tblLicense (DomainName, License) VALUES (pDomainName, pLicense)
    ON DUPLICATE KEY UPDATE License = pLicense;
END //
-- ===== Jobs (E3TransServer) =====
-- Adds a job and gives its ID in pJobID (E3_AddNewJob below returns it; E3_HandleCallinJob adds a call-in's job with it).
-- pAnyJobServer: the job may use any comm channel.
CREATE OR REPLACE PROCEDURE E3_AddNewJobID(pPanelID INT, pHowToCallID INT, pJobTypeID INT, pAllowEarlyCallin TINYINT(1), pStayOnLine TINYINT(1),
  pDoHangupRedial TINYINT(1), pLastPanelContact DATETIME, pJobServerName VARCHAR(255), pJobCommName VARCHAR(255), pJobStartTime DATETIME,
  pJobStopTime DATETIME, pJobCalloutPhone VARCHAR(255), pJobStatusID INT, pNewAccountNumber VARCHAR(255), pNewAccountExt VARCHAR(255),
  pJobOwner VARCHAR(255), pDownloaderCode VARCHAR(255), pDealerCode VARCHAR(255), pAnyJobServer TINYINT(1), pSetCurrentTime TINYINT(1),
  pOEMOption INT, pTimeOffset INT, pEnableDiffTracking TINYINT(1), OUT pJobID INT)
BEGIN
  INSERT INTO tblJob (PanelID, HowToCallID, JobTypeID, AllowEarlyCallin, StayOnLine, DoHangupRedial, LastPanelContact, JobServerName, JobCommName, JobStartTime, JobStopTime, JobCalloutPhone, JobStatusID, NewAccountNumber, NewAccountExt, JobOwner, DownloaderCode, DealerCode, AnyJobServer, SetCurrentTime, OEMOption, TimeOffset, EnableDiffTracking)
    VALUES (pPanelID, pHowToCallID, pJobTypeID, IFNULL(pAllowEarlyCallin, 0), IFNULL(pStayOnLine, 0), IFNULL(pDoHangupRedial, 0),
      pLastPanelContact, pJobServerName, pJobCommName, pJobStartTime, pJobStopTime, pJobCalloutPhone, IFNULL(pJobStatusID, 1),
      pNewAccountNumber, pNewAccountExt, pJobOwner, pDownloaderCode, pDealerCode, IFNULL(pAnyJobServer, 0),
      IFNULL(pSetCurrentTime, 0), pOEMOption, pTimeOffset, IFNULL(pEnableDiffTracking, 0));
  SET pJobID = LAST_INSERT_ID();
END //

-- Adds a job and returns its ID. pAnyJobServer: the job may use any comm channel.
CREATE OR REPLACE PROCEDURE E3_AddNewJob(pPanelID INT, pHowToCallID INT, pJobTypeID INT, pAllowEarlyCallin TINYINT(1), pStayOnLine TINYINT(1),
  pDoHangupRedial TINYINT(1), pLastPanelContact DATETIME, pJobServerName VARCHAR(255), pJobCommName VARCHAR(255), pJobStartTime DATETIME,
  pJobStopTime DATETIME, pJobCalloutPhone VARCHAR(255), pJobStatusID INT, pNewAccountNumber VARCHAR(255), pNewAccountExt VARCHAR(255),
  pJobOwner VARCHAR(255), pDownloaderCode VARCHAR(255), pDealerCode VARCHAR(255), pAnyJobServer TINYINT(1), pSetCurrentTime TINYINT(1),
  pOEMOption INT, pTimeOffset INT, pEnableDiffTracking TINYINT(1))
BEGIN
  DECLARE vID INT;
  CALL E3_AddNewJobID(pPanelID, pHowToCallID, pJobTypeID, pAllowEarlyCallin, pStayOnLine, pDoHangupRedial, pLastPanelContact, pJobServerName,
    pJobCommName, pJobStartTime, pJobStopTime, pJobCalloutPhone, pJobStatusID, pNewAccountNumber, pNewAccountExt, pJobOwner, pDownloaderCode,
    pDealerCode, pAnyJobServer, pSetCurrentTime, pOEMOption, pTimeOffset, pEnableDiffTracking, vID);
  SELECT vID AS PKID;
END //

-- E3_AddNewJob for the new panel model, with downloader password, dealer lock setting and the details' data.
CREATE OR REPLACE PROCEDURE E3_AddNewJob2(pPanelID INT, pHowToCallID INT, pJobTypeID INT, pAllowEarlyCallin TINYINT(1), pStayOnLine TINYINT(1),
  pDoHangupRedial TINYINT(1), pLastPanelContact DATETIME, pJobServerName VARCHAR(255), pJobCommName VARCHAR(255), pJobStartTime DATETIME,
  pJobStopTime DATETIME, pJobCalloutPhone VARCHAR(255), pJobStatusID INT, pNewAccountNumber VARCHAR(255), pNewAccountExt VARCHAR(255),
  pJobOwner VARCHAR(255), pDownloaderCode VARCHAR(255), pDealerCode VARCHAR(255), pAnyJobServer TINYINT(1), pSetCurrentTime TINYINT(1),
  pOEMOption INT, pTimeOffset INT, pEnableDiffTracking TINYINT(1),
  pDownloaderPassword VARCHAR(255), pDealerLockSetting INT, pJobDetails LONGBLOB)
BEGIN
  DECLARE vID INT;
  INSERT INTO tblJob (PanelID, HowToCallID, JobTypeID, AllowEarlyCallin, StayOnLine, DoHangupRedial, LastPanelContact, JobServerName, JobCommName, JobStartTime, JobStopTime, JobCalloutPhone, JobStatusID, NewAccountNumber, NewAccountExt, JobOwner, DownloaderCode, DealerCode, AnyJobServer, SetCurrentTime, OEMOption, TimeOffset, EnableDiffTracking, DownloaderPassword, JobDetails)
    VALUES (pPanelID, pHowToCallID, pJobTypeID, IFNULL(pAllowEarlyCallin, 0), IFNULL(pStayOnLine, 0), IFNULL(pDoHangupRedial, 0),
      pLastPanelContact, pJobServerName, pJobCommName, pJobStartTime, pJobStopTime, pJobCalloutPhone, IFNULL(pJobStatusID, 1),
      pNewAccountNumber, pNewAccountExt, pJobOwner, pDownloaderCode, pDealerCode, IFNULL(pAnyJobServer, 0),
      IFNULL(pSetCurrentTime, 0), pOEMOption, pTimeOffset, IFNULL(pEnableDiffTracking, 0), pDownloaderPassword, pJobDetails);
  SET vID = LAST_INSERT_ID();
  IF pDealerLockSetting IS NOT NULL THEN
    INSERT INTO tblJobSecurityPropValues (PropStringID, PanelID, JobID, DataType, IntValue)
      VALUES ('DealerLockSetting', pPanelID, vID, 3, pDealerLockSetting);
  END IF;
  SELECT vID AS PKID;
END //

-- Changes a job; its details are dropped, the caller adds them again. Returns the job ID.
CREATE OR REPLACE PROCEDURE E3_ChangeJob(pJobID INT, pLastPanelContact DATETIME, pJobServerName VARCHAR(255), pJobCommName VARCHAR(255), pHowToCallID INT, pJobTypeID INT,
  pAllowEarlyCallin TINYINT(1), pStayOnLine TINYINT(1), pDoHangupRedial TINYINT(1), pJobStartTime DATETIME,
  pJobStopTime DATETIME, pJobCalloutPhone VARCHAR(255), pJobStatusID INT, pNewAccountNumber VARCHAR(255), pNewAccountExt VARCHAR(255),
  pJobOwner VARCHAR(255), pDownloaderCode VARCHAR(255), pDealerCode VARCHAR(255), pAnyJobServer TINYINT(1), pSetCurrentTime TINYINT(1),
  pOEMOption INT, pTimeOffset INT, pEnableDiffTracking TINYINT(1))
BEGIN
  DELETE FROM tblJobDetail WHERE JobID = pJobID;
  UPDATE tblJob SET LastPanelContact = pLastPanelContact, JobServerName = pJobServerName, JobCommName = pJobCommName,
    HowToCallID = pHowToCallID, JobTypeID = pJobTypeID, AllowEarlyCallin = IFNULL(pAllowEarlyCallin, 0),
    StayOnLine = IFNULL(pStayOnLine, 0), DoHangupRedial = IFNULL(pDoHangupRedial, 0), JobStartTime = pJobStartTime,
    JobStopTime = pJobStopTime, JobCalloutPhone = pJobCalloutPhone, JobStatusID = IFNULL(pJobStatusID, JobStatusID),
    NewAccountNumber = pNewAccountNumber, NewAccountExt = pNewAccountExt, JobOwner = pJobOwner,
    DownloaderCode = pDownloaderCode, DealerCode = pDealerCode, AnyJobServer = IFNULL(pAnyJobServer, 0),
    SetCurrentTime = IFNULL(pSetCurrentTime, 0), OEMOption = pOEMOption, TimeOffset = pTimeOffset,
    EnableDiffTracking = IFNULL(pEnableDiffTracking, 0)
  WHERE PKID = pJobID;
  SELECT pJobID AS PKID;
END //

-- E3_ChangeJob for the new panel model; gives the rows changed.
CREATE OR REPLACE PROCEDURE E3_ChangeJob2(pJobID INT, pLastPanelContact DATETIME, pJobServerName VARCHAR(255), pJobCommName VARCHAR(255), pHowToCallID INT, pJobTypeID INT,
  pAllowEarlyCallin TINYINT(1), pStayOnLine TINYINT(1), pDoHangupRedial TINYINT(1), pJobStartTime DATETIME,
  pJobStopTime DATETIME, pJobCalloutPhone VARCHAR(255), pJobStatusID INT, pNewAccountNumber VARCHAR(255), pNewAccountExt VARCHAR(255),
  pJobOwner VARCHAR(255), pDownloaderCode VARCHAR(255), pDealerCode VARCHAR(255), pAnyJobServer TINYINT(1), pSetCurrentTime TINYINT(1),
  pOEMOption INT, pTimeOffset INT, pEnableDiffTracking TINYINT(1),
  pDownloaderPassword VARCHAR(255), pDealerLockSetting INT, pJobDetails LONGBLOB)
BEGIN
  DELETE FROM tblJobDetail WHERE JobID = pJobID;
  DELETE FROM tblJobSecurityPropValues WHERE JobID = pJobID AND PropStringID = 'DealerLockSetting';
  IF pDealerLockSetting IS NOT NULL THEN
    INSERT INTO tblJobSecurityPropValues (PropStringID, PanelID, JobID, DataType, IntValue)
      SELECT 'DealerLockSetting', PanelID, PKID, 3, pDealerLockSetting FROM tblJob WHERE PKID = pJobID;
  END IF;
  UPDATE tblJob SET LastPanelContact = pLastPanelContact, JobServerName = pJobServerName, JobCommName = pJobCommName,
    HowToCallID = pHowToCallID, JobTypeID = pJobTypeID, AllowEarlyCallin = IFNULL(pAllowEarlyCallin, 0),
    StayOnLine = IFNULL(pStayOnLine, 0), DoHangupRedial = IFNULL(pDoHangupRedial, 0), JobStartTime = pJobStartTime,
    JobStopTime = pJobStopTime, JobCalloutPhone = pJobCalloutPhone, JobStatusID = IFNULL(pJobStatusID, JobStatusID),
    NewAccountNumber = pNewAccountNumber, NewAccountExt = pNewAccountExt, JobOwner = pJobOwner,
    DownloaderCode = pDownloaderCode, DealerCode = pDealerCode, AnyJobServer = IFNULL(pAnyJobServer, 0),
    SetCurrentTime = IFNULL(pSetCurrentTime, 0), OEMOption = pOEMOption, TimeOffset = pTimeOffset,
    EnableDiffTracking = IFNULL(pEnableDiffTracking, 0),
    DownloaderPassword = pDownloaderPassword, JobDetails = pJobDetails
  WHERE PKID = pJobID;
END //

CREATE OR REPLACE PROCEDURE E3_AddNewJobDetail(pJobID INT, pPropertyStringID VARCHAR(255), pPropertyAction INT, pIsSubModule TINYINT(1), pSubModDescendentID VARCHAR(255))
BEGIN
  INSERT INTO tblJobDetail (JobID, PropertyStringID, JobTypeID, IsSubModule, SubModDescendentID)
    VALUES (pJobID, pPropertyStringID, pPropertyAction, IFNULL(pIsSubModule, 0), pSubModDescendentID);
END //

CREATE OR REPLACE PROCEDURE E3_ChangeJobStatus(pJobID INT, pJobStatusID INT, pProgress INT, pJobStartTime DATETIME, pJobStopTime DATETIME)
BEGIN
  IF pJobStatusID IN (4, 5, 6, 8, 9, 11) THEN
    CALL E3_SaveJobHistoryValues(pJobID);
  END IF;
  UPDATE tblJob SET JobStatusID = pJobStatusID, Progress = IFNULL(pProgress, Progress),
    JobStartTime = IFNULL(pJobStartTime, JobStartTime), JobStopTime = IFNULL(pJobStopTime, JobStopTime),
    JobCommDateTime = NOW()
  WHERE PKID = pJobID;
END //

CREATE OR REPLACE PROCEDURE E3_ChangeJobStatusToCancel(pJobID INT)
BEGIN
  UPDATE tblJob SET JobStatusID = 8 WHERE PKID = pJobID;
END //

-- A changed panel phone goes into the account's job (ChangeJobPhone reads the return value, as
-- SQL Server's RETURN gives it: a function); returns 0.
CREATE OR REPLACE FUNCTION E3_ChangePanelPhoneInJob(pJobID INT, pNewPhone VARCHAR(255)) RETURNS INT
MODIFIES SQL DATA
BEGIN
  UPDATE tblJob SET JobCalloutPhone = pNewPhone WHERE PKID = pJobID;
  RETURN 0;
END //

CREATE OR REPLACE PROCEDURE E3_DeleteJob(pJobID INT)
BEGIN
  DELETE FROM tblJobDetail WHERE JobID = pJobID;
  DELETE FROM tblJobSecurityPropValues WHERE JobID = pJobID;
  DELETE FROM tblJob WHERE PKID = pJobID;
END //

-- The job behind a new job template; returns its ID.
CREATE OR REPLACE PROCEDURE E3_SetupJobTemplate(pPanelID INT, pHowToCallID INT, pJobTypeID INT, pAllowEarlyCallin TINYINT(1), pStayOnLine TINYINT(1), pSetCurrentTime TINYINT(1), pEnableDiffTracking TINYINT(1))
BEGIN
  DECLARE vID INT;
  INSERT INTO tblJob (PanelID, HowToCallID, JobTypeID, AllowEarlyCallin, StayOnLine, SetCurrentTime, EnableDiffTracking, IsTemplate)
    VALUES (pPanelID, pHowToCallID, pJobTypeID, IFNULL(pAllowEarlyCallin, 0), IFNULL(pStayOnLine, 0),
      IFNULL(pSetCurrentTime, 0), IFNULL(pEnableDiffTracking, 0), 1);
  SET vID = LAST_INSERT_ID();
  SELECT vID AS PKID;
END //

CREATE OR REPLACE PROCEDURE E3_AddNewJobTemplate(pJobID INT, pPanelTypeID INT, pName VARCHAR(255), pDescription VARCHAR(255), pOEMState INT)
BEGIN
  DECLARE vID INT;
  INSERT INTO tblJobTemplates (PanelTypeID, Name, JobID, Description, OEMState, EnableDiffTracking, SetPanelTime)
    SELECT pPanelTypeID, pName, pJobID, pDescription, IFNULL(pOEMState, 0), EnableDiffTracking, SetCurrentTime
    FROM tblJob WHERE PKID = pJobID;
  SET vID = LAST_INSERT_ID();
  SELECT vID AS PKID;
END //

-- Changes a job template; its details are dropped, the caller adds them again. Returns the template's job ID.
CREATE OR REPLACE PROCEDURE E3_ChangeJobTemplate(pPKID INT, pName VARCHAR(255), pDescription VARCHAR(255), pOEMState INT, pEnableDiffTracking TINYINT(1), pSetPanelTime TINYINT(1))
BEGIN
  DECLARE vJobID INT;
  SELECT JobID INTO vJobID FROM tblJobTemplates WHERE PKID = pPKID;
  DELETE FROM tblJobDetail WHERE JobID = vJobID;
  UPDATE tblJobTemplates SET Name = pName, Description = pDescription, OEMState = IFNULL(pOEMState, 0),
    EnableDiffTracking = IFNULL(pEnableDiffTracking, 0), SetPanelTime = IFNULL(pSetPanelTime, 0)
  WHERE PKID = pPKID;
  UPDATE tblJob SET EnableDiffTracking = IFNULL(pEnableDiffTracking, 0), SetCurrentTime = IFNULL(pSetPanelTime, 0)
  WHERE PKID = vJobID;
  SELECT vJobID AS JobID;
END //

CREATE OR REPLACE PROCEDURE E3_ChangeJobTemplate2(pPKID INT, pName VARCHAR(255), pDescription VARCHAR(255), pOEMState INT, pEnableDiffTracking TINYINT(1), pSetPanelTime TINYINT(1), pJobDetails LONGBLOB)
BEGIN
  DECLARE vJobID INT;
  SELECT JobID INTO vJobID FROM tblJobTemplates WHERE PKID = pPKID;
  DELETE FROM tblJobDetail WHERE JobID = vJobID;
  UPDATE tblJobTemplates SET Name = pName, Description = pDescription, OEMState = IFNULL(pOEMState, 0),
    EnableDiffTracking = IFNULL(pEnableDiffTracking, 0), SetPanelTime = IFNULL(pSetPanelTime, 0)
  WHERE PKID = pPKID;
  UPDATE tblJob SET EnableDiffTracking = IFNULL(pEnableDiffTracking, 0), SetCurrentTime = IFNULL(pSetPanelTime, 0), JobDetails = pJobDetails
  WHERE PKID = vJobID;
  SELECT vJobID AS JobID;
END //

CREATE OR REPLACE PROCEDURE E3_DeleteJobTemplate(pPKID INT)
BEGIN
  DECLARE vJobID INT;
  SELECT JobID INTO vJobID FROM tblJobTemplates WHERE PKID = pPKID;
  DELETE FROM tblJobDetail WHERE JobID = vJobID;
  DELETE FROM tblJob WHERE PKID = vJobID;
  DELETE FROM tblJobTemplates WHERE PKID = pPKID;
END //

-- One job template, or all of them for 0: ID, panel type, name, job ID, description, OEM state, diff tracking, set panel time.
CREATE OR REPLACE PROCEDURE E3_GetJobTemplate(pPKID INT)
BEGIN
  SELECT PKID, PanelTypeID, Name, JobID, Description, OEMState, EnableDiffTracking, SetPanelTime
  FROM tblJobTemplates WHERE IFNULL(pPKID, 0) = 0 OR PKID = pPKID ORDER BY PanelTypeID, Name;
END //

CREATE OR REPLACE PROCEDURE E3_GetJobTemplateDetails(pJobID INT)
BEGIN
  SELECT JobID, PropertyStringID, JobTypeID AS PropertyAction, IsSubModule, SubModDescendentID
  FROM tblJobDetail WHERE JobID = pJobID ORDER BY PKID;
END //

-- The details of a new-model template as GetJobTemplate reads them: job ID, property, action.
CREATE OR REPLACE PROCEDURE E3_GetJobTemplateDetails2(pJobID INT)
BEGIN
  SELECT JobID, PropertyStringID, JobTypeID AS PropertyAction FROM tblJobDetail WHERE JobID = pJobID ORDER BY PKID;
END //

-- A job's row, the fields in the order E3_AddNewJob takes them after the ID.
CREATE OR REPLACE PROCEDURE E3_GetJob(pJobID INT)
BEGIN
  SELECT J.PKID, J.PanelID, J.HowToCallID, J.JobTypeID, J.AllowEarlyCallin, J.StayOnLine, J.DoHangupRedial,
    J.LastPanelContact, J.JobServerName, J.JobCommName, J.JobStartTime, J.JobStopTime, J.JobCalloutPhone,
    J.JobStatusID, J.NewAccountNumber, J.NewAccountExt, J.JobOwner, J.DownloaderCode, J.DealerCode,
    J.AnyJobServer, J.SetCurrentTime, J.OEMOption, J.TimeOffset, J.EnableDiffTracking, J.Progress
  FROM tblJob J WHERE J.PKID = pJobID;
END //

CREATE OR REPLACE PROCEDURE E3_GetJobDetail(pJobID INT)
BEGIN
  SELECT JobID, PropertyStringID, JobTypeID AS PropertyAction, IsSubModule, SubModDescendentID
  FROM tblJobDetail WHERE JobID = pJobID ORDER BY PKID;
END //

-- A job as the job processors take it (the layout of E3TransServer.GetJobForServer, then the downloader password
-- and whether the job tracks differences, which the new-model loader reads); the job goes to status 3 (processing).
CREATE OR REPLACE PROCEDURE E3_GetJobForServer(pJobID INT)
BEGIN
  SELECT 'ITIED', P.PanelTypeID, P.Account, A.DownloaderCode, A.DealerCode, E.MappingValue, NULL, NULL,
    J.JobCalloutPhone, 3, 20, J.JobStatusID, P.PanelID AS PanelPKID, P.PanelID AS UploadPKID, P.AccountExtID,
    A.FolderID, A.PanelStatusID, J.PKID, J.HowToCallID, J.JobTypeID, J.AllowEarlyCallin, J.StayOnLine,
    J.DoHangupRedial, J.NewAccountNumber, J.NewAccountExt, J.DownloaderCode, J.DealerCode, IFNULL(J.TimeOffset, 0), NULL, NULL,
    J.AnyJobServer, J.JobCommDateTime, J.JobOwner, E.Extension, 0, J.SetCurrentTime, IFNULL(J.OEMOption, 0), P.Revision, 0,
    J.DownloaderPassword, J.EnableDiffTracking
  FROM tblJob J
    JOIN tblPanels P ON P.PanelID = J.PanelID
    LEFT JOIN tblPanelAccountInfo A ON A.PKID = P.AccountInfoID
    LEFT JOIN ITIED.tblAccountExtension E ON E.PKID = P.AccountExtID
  WHERE J.PKID = pJobID;
  UPDATE tblJob SET JobStatusID = 3 WHERE PKID = pJobID;
END //

-- The job of a panel that called in (E3Load.GetCallinJob): the panel of this type found by account (and the value of its
-- extension, when it has one) or serial number, and its pending job that is due, or not yet due but allows an early call-in.
-- Without one it takes the job service's call-in options: a panel found gets a new job of the existing-account job type; a
-- panel not found gets a new account (its type, account number, extension and serial number, in the call-in folder, from its
-- type's default template, an AdvisorOne with template 2 (Custom) from the call-in template, panel 311; the loader fills an
-- empty AdvisorOne panel from the dummy or panel 311) and a new job of the new-account job type. No job type: no job.
-- An upload reads what the type's "Full upload" job template lists, a download writes the account's saved values
-- (AdvisorOne: the template's list, which the loader joins to the panel's values), a merge does both.
-- Gives the job ID (0: none) and the panel ID (0: none).
CREATE OR REPLACE PROCEDURE E3_HandleCallinJob(pPanelTypeID INT, pAccount VARCHAR(255), pExtFieldValue VARCHAR(255), pFolderID INT,
  pJobTypeID INT, pExistingAcctJobTypeID INT, pNewPanelTemplateID INT, pPanelVersion VARCHAR(255), pCultureCode VARCHAR(255),
  pSerialNumber VARCHAR(255))
BEGIN
  DECLARE vJobID, vPanelID, vJobTypeID, vExtID, vTemplateID INT;
  DECLARE vRevision, vCultureCode VARCHAR(255);
  DECLARE vXml LONGTEXT;
  DECLARE vZip LONGBLOB;
  SELECT J.PKID, P.PanelID INTO vJobID, vPanelID
  FROM tblPanels P
    LEFT JOIN ITIED.tblAccountExtension E ON E.PKID = P.AccountExtID
    LEFT JOIN tblJob J ON J.PanelID = P.PanelID AND J.IsTemplate = 0 AND J.JobStatusID = 1
      AND (J.JobStartTime IS NULL OR J.JobStartTime <= NOW() OR J.AllowEarlyCallin = 1)
      AND (J.JobStopTime IS NULL OR J.JobStopTime >= NOW())
  WHERE P.IsTemplate = 0 AND P.PanelTypeID = pPanelTypeID
    AND ((P.Account = pAccount AND (IFNULL(E.MappingValue, '') = '' OR IFNULL(pExtFieldValue, '') = '' OR E.MappingValue = pExtFieldValue))
      OR (IFNULL(pSerialNumber, '') <> '' AND P.SerialNumber = pSerialNumber))
  ORDER BY J.PKID IS NULL, J.JobStartTime, J.PKID
  LIMIT 1;
  IF vPanelID IS NULL AND IFNULL(pJobTypeID, 0) > 0 AND IFNULL(pAccount, '') <> '' THEN
    SELECT PKID INTO vExtID FROM ITIED.tblAccountExtension WHERE MappingValue = IFNULL(pExtFieldValue, '') ORDER BY PKID LIMIT 1;
    SELECT T.PKID, P.Revision, P.CultureCode INTO vTemplateID, vRevision, vCultureCode
    FROM tblPanelTemplates T LEFT JOIN tblPanels P ON P.PanelID = T.PanelID WHERE T.PanelTypeID = pPanelTypeID AND T.IsDefault = 1 LIMIT 1;
    IF pPanelTypeID = 310 AND pNewPanelTemplateID = 2 THEN
      SELECT T.PKID, P.Revision, P.CultureCode INTO vTemplateID, vRevision, vCultureCode
      FROM tblPanelTemplates T JOIN tblPanels P ON P.PanelID = T.PanelID WHERE T.PanelID = 311 LIMIT 1;
    END IF;
    CALL E3_AddNewAccountID(pPanelTypeID, pAccount, IFNULL(vExtID, 0), IFNULL(NULLIF(pCultureCode, ''), vCultureCode),
      IFNULL(NULLIF(pPanelVersion, ''), vRevision), vTemplateID, 0, IFNULL(pFolderID, 0), 0, 'Call-in', NOW(), '', '', NULL, NULL,
      NULLIF(pSerialNumber, ''), NULL, 0, vPanelID);
    SET vJobTypeID = pJobTypeID;
  ELSEIF vPanelID IS NOT NULL AND vJobID IS NULL THEN
    SET vJobTypeID = pExistingAcctJobTypeID;
  END IF;
  IF vPanelID > 0 AND vJobTypeID > 0 THEN
    -- A call-in job (how to call 2), due now and stopping a day later (the job dialog's and Batch Jobs' default times); the
    -- loader hands it to this call at once (no owner: no call-out takes it).
    CALL E3_AddNewJobID(vPanelID, 2, vJobTypeID, 0, 0, 0, NULL, NULL, NULL, NOW(), NOW() + INTERVAL 1 DAY, NULL, 1, NULL, NULL, NULL, NULL, NULL, 0, 0, 0, 0, 0, vJobID);
    IF vJobTypeID IN (2, 4) AND pPanelTypeID <> 310 THEN
      FOR d IN (SELECT PropStringID FROM tblPanelPropBoolean WHERE PanelID = vPanelID AND SavedValue IS NOT NULL
                UNION SELECT PropStringID FROM tblPanelPropDateTime WHERE PanelID = vPanelID AND SavedValue IS NOT NULL
                UNION SELECT PropStringID FROM tblPanelPropFloat WHERE PanelID = vPanelID AND SavedValue IS NOT NULL
                UNION SELECT PropStringID FROM tblPanelPropInt WHERE PanelID = vPanelID AND SavedValue IS NOT NULL
                UNION SELECT PropStringID FROM tblPanelPropString WHERE PanelID = vPanelID AND SavedValue IS NOT NULL
                UNION SELECT PropStringID FROM tblPanelPropUByte WHERE PanelID = vPanelID AND SavedValue IS NOT NULL
                ORDER BY PropStringID) DO
        CALL E3_AddNewJobDetail(vJobID, d.PropStringID, 2, 0, NULL);
      END FOR;
    END IF;
    FOR d IN (SELECT D.PropertyStringID FROM tblJobTemplates T JOIN tblJobDetail D ON D.JobID = T.JobID
              WHERE T.PanelTypeID = pPanelTypeID AND T.Name = 'Full upload'
                AND (vJobTypeID IN (1, 4) OR (vJobTypeID = 2 AND pPanelTypeID = 310))
                AND NOT EXISTS (SELECT 1 FROM tblJobDetail X WHERE X.JobID = vJobID AND X.PropertyStringID = D.PropertyStringID)
              ORDER BY D.PKID) DO
      CALL E3_AddNewJobDetail(vJobID, d.PropertyStringID, IF(vJobTypeID = 2, 2, 1), 0, NULL);
    END FOR;
    -- The new-model loader reads the details from the job's gzip-compressed JobDetails document: gzip's header, the deflate
    -- data of COMPRESS (after its length and zlib header, without its Adler-32 and the '.' it adds after a trailing space),
    -- then the CRC-32 and length, low byte first.
    IF pPanelTypeID = 310 THEN
      SELECT CONCAT('<?xml version="1.0" encoding="utf-8"?><JobDetails><Details>', IFNULL(GROUP_CONCAT(CONCAT('<Detail JobID="', JobID,
          '" PropertyID="', PropertyStringID, '" IsSubModule="False" PropertyAction="', JobTypeID, '" PropertyValue="" />') ORDER BY PKID SEPARATOR ''), ''),
          '</Details></JobDetails>') INTO vXml FROM tblJobDetail WHERE JobID = vJobID;
      SET vZip = COMPRESS(vXml);
      IF RIGHT(vZip, 2) = ' .' THEN
        SET vZip = LEFT(vZip, LENGTH(vZip) - 1);
      END IF;
      UPDATE tblJob SET JobDetails = CONCAT(X'1F8B08000000000000FF', SUBSTRING(vZip, 7, LENGTH(vZip) - 10),
          REVERSE(UNHEX(LPAD(HEX(CRC32(vXml)), 8, '0'))), REVERSE(UNHEX(LPAD(HEX(LENGTH(vXml)), 8, '0'))))
        WHERE PKID = vJobID;
    END IF;
  END IF;
  SELECT IFNULL(vJobID, 0) AS JobID, GREATEST(IFNULL(vPanelID, 0), 0) AS PanelID;
END //

-- A job's details whose property has a value of this type: job ID, property, action, saved value.
-- A detail that reads (action 1) is given whether or not a value is saved (E3_GetJobDetailString
-- also gives the ones that have no value row yet); one that writes only when a value is saved.
CREATE OR REPLACE PROCEDURE E3_GetJobDetailBoolean(pJobID INT)
BEGIN
  SELECT D.JobID, D.PropertyStringID, D.JobTypeID AS PropertyAction, V.SavedValue
  FROM tblJobDetail D JOIN tblJob J ON J.PKID = D.JobID
    LEFT JOIN tblPanelPropBoolean V ON V.PanelID = J.PanelID AND V.PropStringID = D.PropertyStringID
  WHERE D.JobID = pJobID AND (D.JobTypeID = 1 OR V.SavedValue IS NOT NULL) AND (V.PanelID IS NOT NULL)
  ORDER BY D.PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetJobDetailDateTime(pJobID INT)
BEGIN
  SELECT D.JobID, D.PropertyStringID, D.JobTypeID AS PropertyAction, V.SavedValue
  FROM tblJobDetail D JOIN tblJob J ON J.PKID = D.JobID
    LEFT JOIN tblPanelPropDateTime V ON V.PanelID = J.PanelID AND V.PropStringID = D.PropertyStringID
  WHERE D.JobID = pJobID AND (D.JobTypeID = 1 OR V.SavedValue IS NOT NULL) AND (V.PanelID IS NOT NULL)
  ORDER BY D.PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetJobDetailFloat(pJobID INT)
BEGIN
  SELECT D.JobID, D.PropertyStringID, D.JobTypeID AS PropertyAction, V.SavedValue
  FROM tblJobDetail D JOIN tblJob J ON J.PKID = D.JobID
    LEFT JOIN tblPanelPropFloat V ON V.PanelID = J.PanelID AND V.PropStringID = D.PropertyStringID
  WHERE D.JobID = pJobID AND (D.JobTypeID = 1 OR V.SavedValue IS NOT NULL) AND (V.PanelID IS NOT NULL)
  ORDER BY D.PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetJobDetailInt(pJobID INT)
BEGIN
  SELECT D.JobID, D.PropertyStringID, D.JobTypeID AS PropertyAction, V.SavedValue
  FROM tblJobDetail D JOIN tblJob J ON J.PKID = D.JobID
    LEFT JOIN tblPanelPropInt V ON V.PanelID = J.PanelID AND V.PropStringID = D.PropertyStringID
  WHERE D.JobID = pJobID AND (D.JobTypeID = 1 OR V.SavedValue IS NOT NULL) AND (V.PanelID IS NOT NULL)
  ORDER BY D.PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetJobDetailString(pJobID INT)
BEGIN
  SELECT D.JobID, D.PropertyStringID, D.JobTypeID AS PropertyAction, V.SavedValue
  FROM tblJobDetail D JOIN tblJob J ON J.PKID = D.JobID
    LEFT JOIN tblPanelPropString V ON V.PanelID = J.PanelID AND V.PropStringID = D.PropertyStringID
  WHERE D.JobID = pJobID AND (D.JobTypeID = 1 OR V.SavedValue IS NOT NULL) AND (V.PanelID IS NOT NULL
    OR (V.PanelID IS NULL AND NOT EXISTS (SELECT 1 FROM tblPanelPropBoolean O WHERE O.PanelID = J.PanelID AND O.PropStringID = D.PropertyStringID) AND NOT EXISTS (SELECT 1 FROM tblPanelPropDateTime O WHERE O.PanelID = J.PanelID AND O.PropStringID = D.PropertyStringID) AND NOT EXISTS (SELECT 1 FROM tblPanelPropFloat O WHERE O.PanelID = J.PanelID AND O.PropStringID = D.PropertyStringID) AND NOT EXISTS (SELECT 1 FROM tblPanelPropInt O WHERE O.PanelID = J.PanelID AND O.PropStringID = D.PropertyStringID) AND NOT EXISTS (SELECT 1 FROM tblPanelPropUByte O WHERE O.PanelID = J.PanelID AND O.PropStringID = D.PropertyStringID)))
  ORDER BY D.PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetJobDetailUByte(pJobID INT)
BEGIN
  SELECT D.JobID, D.PropertyStringID, D.JobTypeID AS PropertyAction, V.SavedValue
  FROM tblJobDetail D JOIN tblJob J ON J.PKID = D.JobID
    LEFT JOIN tblPanelPropUByte V ON V.PanelID = J.PanelID AND V.PropStringID = D.PropertyStringID
  WHERE D.JobID = pJobID AND (D.JobTypeID = 1 OR V.SavedValue IS NOT NULL) AND (V.PanelID IS NOT NULL)
  ORDER BY D.PKID;
END //

CREATE OR REPLACE PROCEDURE E3_GetJobSecurityData(pJobID INT)
BEGIN
  SELECT PKID, PropStringID, PanelID, JobID, StringValue, DataType, IntValue FROM tblJobSecurityPropValues WHERE JobID = pJobID;
END //

-- Job history: the finished jobs (completed, failed, partly failed, cancelled, expired, completed limited).
CREATE OR REPLACE PROCEDURE E3_GetJobHistories(pPanelID INT)
BEGIN
  SELECT P.PanelID, J.PKID, P.PanelTypeID, IFNULL(P.AccountExtID, 0) AS AccountExtID, P.Account, J.JobTypeID, J.JobStatusID,
    J.JobCommDateTime, J.JobOwner
  FROM tblJob J JOIN tblPanels P ON P.PanelID = J.PanelID
  WHERE J.PanelID = pPanelID AND J.IsTemplate = 0 AND J.JobStatusID IN (4, 5, 6, 8, 9, 11)
  ORDER BY J.JobCommDateTime DESC;
END //

-- A job's history values of one data type (tblJobHistoryValues): detail ID, property, name, value, action.
CREATE OR REPLACE PROCEDURE E3_GetJobHistoryData(pJobID INT, pDataType INT)
BEGIN
  -- The value column of the data type keeps the value's own type.
  PREPARE stmt FROM CONCAT('SELECT H.DetailID AS PKID, H.PropStringID, H.PropStringID AS PropName, H.',
    ELT(pDataType + 1, 'BooleanValue', 'DateTimeValue', 'FloatValue', 'IntValue', 'StringValue', 'UByteValue'),
    ' AS HistoryValue, H.JobTypeID FROM E3.tblJobHistoryValues H WHERE H.JobID = ? AND H.DataType = ? ORDER BY H.DetailID');
  EXECUTE stmt USING pJobID, pDataType;
  DEALLOCATE PREPARE stmt;
END //

-- One property's history values of one data type over the panel's jobs, newest first.
CREATE OR REPLACE PROCEDURE E3_GetJobHistoryForProperty(pPanelID INT, pPropertyName VARCHAR(255), pDataType INT)
BEGIN
  PREPARE stmt FROM CONCAT('SELECT J.PKID AS JobID, H.DetailID AS PKID, H.PropStringID, H.PropStringID AS PropName, H.',
    ELT(pDataType + 1, 'BooleanValue', 'DateTimeValue', 'FloatValue', 'IntValue', 'StringValue', 'UByteValue'),
    ' AS HistoryValue, J.JobTypeID, J.JobCommDateTime FROM E3.tblJobHistoryValues H JOIN E3.tblJob J ON J.PKID = H.JobID',
    ' WHERE J.PanelID = ? AND H.PropStringID = ? AND H.DataType = ? AND J.JobStatusID IN (4, 5, 6, 8, 9, 11) ORDER BY J.JobCommDateTime DESC');
  EXECUTE stmt USING pPanelID, pPropertyName, pDataType;
  DEALLOCATE PREPARE stmt;
END //

CREATE OR REPLACE PROCEDURE E3_DeleteJobHistory(pJobID INT)
BEGIN
  DELETE D FROM tblJobDetail D JOIN tblJob J ON J.PKID = D.JobID WHERE J.PKID = pJobID AND J.JobStatusID IN (4, 5, 6, 8, 9, 11);
  DELETE FROM tblJob WHERE PKID = pJobID AND JobStatusID IN (4, 5, 6, 8, 9, 11);
END //

-- Deletes the job history older than the preferences' history span (days). The span is read
-- with SET, not SELECT INTO, which would count as a row affected: the caller reports "none
-- deleted" from a count of 0.
CREATE OR REPLACE PROCEDURE E3_DeleteOldJobHistories()
BEGIN
  DECLARE vDays INT;
  SET vDays = (SELECT HistorySpan FROM tblPreferences LIMIT 1);
  DELETE D FROM tblJobDetail D JOIN tblJob J ON J.PKID = D.JobID
    WHERE J.IsTemplate = 0 AND J.JobStatusID IN (4, 5, 6, 8, 9, 11) AND J.JobCommDateTime < NOW() - INTERVAL IFNULL(vDays, 30) DAY;
  DELETE FROM tblJob WHERE IsTemplate = 0 AND JobStatusID IN (4, 5, 6, 8, 9, 11) AND JobCommDateTime < NOW() - INTERVAL IFNULL(vDays, 30) DAY;
END //

DELIMITER ;

-- ===== Upgrade2E3 (009) =====
-- The converter's queries name these tables in capitals; SQL Server matches table names without
-- regard to case, MariaDB here does not. It finds folders and customers that exist already by
-- the BRIVIREN 2.2 column names.
CREATE OR REPLACE VIEW E3.TBLPROPERTYALIASESLU AS SELECT PanelTypeID, Alias, PropID FROM E3.tblPropertyAliasesLU;
CREATE OR REPLACE VIEW ITIED.TBLACCOUNTEXTENSION AS SELECT PKID, Extension, MappingValue, MappingFieldID, Description FROM ITIED.tblAccountExtension;
CREATE OR REPLACE VIEW ITIED.TBLFOLDER AS SELECT PKID, Name AS FolderName, Description FROM E3.tblFolders;
CREATE OR REPLACE VIEW ITIED.TBLCUSTOMER AS SELECT PKID, LastName, FirstName, MiddleInitial AS MiddleInit, Street, City, State, ZipCode, Country, Phone, Fax FROM E3.tblCustomers;

-- ===== Workflow (001) =====
-- Ring-hang-ring choices of a job (IJob.DoHangupRedial), read through ParamType.RingHangNumber.
CREATE TABLE IF NOT EXISTS E3.tblRingHangRing (PKID INT PRIMARY KEY, Name VARCHAR(100) NOT NULL);
INSERT IGNORE INTO E3.tblRingHangRing (PKID, Name) VALUES (0, 'Off'), (1, 'Ring-hang-ring');

-- A default panel template for each shipped definition (PanelDefinitions/): new accounts and the
-- new-model panel values start from it. Its template panel holds no values yet.
INSERT INTO E3.tblPanels (PanelTypeID, Account, IsTemplate) SELECT 125, 'NX-8 default', 1 FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblPanelTemplates WHERE PanelTypeID = 125 AND IsDefault = 1);
INSERT INTO E3.tblPanelTemplates (Name, PanelTypeID, IsDefault, IsCustom, PanelID, Description)
  SELECT 'NX-8 default', 125, 1, 0, LAST_INSERT_ID(), 'Default NX-8 template' FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblPanelTemplates WHERE PanelTypeID = 125 AND IsDefault = 1);
INSERT INTO E3.tblPanels (PanelTypeID, Account, IsTemplate) SELECT 310, 'Advisor One default', 1 FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblPanelTemplates WHERE PanelTypeID = 310 AND IsDefault = 1);
INSERT INTO E3.tblPanelTemplates (Name, PanelTypeID, IsDefault, IsCustom, PanelID, Description)
  SELECT 'Advisor One default', 310, 1, 0, LAST_INSERT_ID(), 'Default Advisor One template' FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblPanelTemplates WHERE PanelTypeID = 310 AND IsDefault = 1);

-- GetPanelWithBlob reads "P.*, A.*"; the workflow takes the panel's ID, type, account number,
-- extension, revision and culture from its first six columns.
ALTER TABLE E3.tblPanels MODIFY COLUMN Revision VARCHAR(20) NULL AFTER AccountExtID,
  MODIFY COLUMN AccountInfoID INT NULL AFTER CultureCode;

-- A new-model template panel holds its values as a gzip-compressed XML document, here the
-- definition's defaults (<Device TypeID="310"><DeviceProperty PropStringID="310.1.2" ...><SimpleValue
-- dataType="int">30</SimpleValue></DeviceProperty>...), one for each property, which the job
-- service's loader joins a job's properties to (a template of the earlier seed, with no values, is replaced).
UPDATE E3.tblPanels P JOIN E3.tblPanelTemplates T ON T.PanelID = P.PanelID SET P.PanelDetails = X'1F8B0800000000000203C5D5D14AC3301480E15729B9D20BBB2571BA415B914D411015A6BBCFD6E30CB4C948D36D7D7BDB6EC294242BB2B577254DD38F9F531ADC6DD3C45B83CAB81421C27E1F79201632E66219A25C7F5E0DD15D144C60CD17E0BD172B78612984E83E5EF34CAA5701A85E7D9A8488E23EFAD9FAA6E40A942EBCEAE2EF23FEB4C834A4AF2B5DBE34F3A75CD7A7226FF76C7516AA1FDC9FEA631FEF16A65A95B0C3E52898F27495C08C25397831D3ACE28428AB77224FF024445AE5E5E9BD28E8FDD6FD47FB20B42A2690B0C2E525662FB17AB9D028A2FDA07770FB34DE2DD747B9D4CCA5ED739F9958E66CE91C866BB3F6DAAD3D0376FCC5DD633B304B0756E95CCA049838C3DC3E72956E9882D9EE5B77A96FCCEA9BF63FB689DC8844B218D458C6CED2B766F36DFBE6FBC542E642BFE4E91C948B3C3493879D911FB61AC4B1E11899D5A336D4A513B2EC232B47F8A27FE95717EE1F07A9B619FF1DFB3BDDA0DDC35CD388154DDA46E366A5B1B534EEA0346E561A5B4BE30E4A9366A589B534E9A03469569A584B930E4AD366A5A9B534EDA0346D569A5A4BD31394DE2F44DF5198B8773A0C0000'
  WHERE T.PanelTypeID = 310 AND T.IsDefault = 1 AND (P.PanelDetails IS NULL OR P.PanelDetails = X'1F8B08000000000002FFB3B1AFC8CD51284B2D2ACECCCFB35532D433505248CD4BCE4FC9CC4BB7552A2D49D3B550B2B7B3714C4ECE2FCD2BB1B30948CC4BCD8152219505A99E2E76C6860636FAC802501E5055517E416A5149666AB1823E5014660800580F89C074000000');

-- The workflow reads an account's OEM result as a number; a new account has none (0).
UPDATE E3.tblPanelAccountInfo SET OEMResult = 0 WHERE OEMResult IS NULL;
ALTER TABLE E3.tblPanelAccountInfo MODIFY COLUMN OEMResult INT NOT NULL DEFAULT 0;

-- The properties the workflow reads by alias (firmware revision, downloader code) in the shipped
-- definitions.
INSERT IGNORE INTO E3.tblPropertyAliasesLU (PanelTypeID, Alias, PropID) VALUES
  (125, 'Revision', '125.4'), (125, 'DownloaderCode', '125.5'),
  (310, 'Revision', '310.1.6'), (310, 'DownloaderCode', '310.1.7');
-- The account creator checks each new account number against the property of the
-- DefaultPassword alias (the account number); the new-model account window keeps the
-- encryption key in 310.30100.
INSERT IGNORE INTO E3.tblPropertyAliasesLU (PanelTypeID, Alias, PropID) VALUES
  (125, 'DefaultPassword', '125.1000.1020'), (70, 'DefaultPassword', '70.1000.1020'),
  (310, 'DefaultPassword', '310.1.8'), (310, 'EncryptionKey', '310.30100');

DELIMITER //

CREATE OR REPLACE PROCEDURE E3.E3_GetRingHangRingTypes()
BEGIN
  SELECT PKID, Name FROM E3.tblRingHangRing ORDER BY PKID;
END //

-- One job for the client (JobOptionType.JobDetail): the job row, then its details.
CREATE OR REPLACE PROCEDURE E3.E3_GetJobWithDetails(pOption INT, pJobID INT)
BEGIN
  SELECT J.PKID, J.JobTypeID, J.JobStartTime, J.JobStopTime, J.JobStatusID, J.JobOwner, J.PanelID, A.FolderID,
    J.AllowEarlyCallin, J.AnyJobServer, J.StayOnLine, J.SetCurrentTime, J.LastPanelContact, J.HowToCallID,
    J.JobCalloutPhone, J.DoHangupRedial, IFNULL(J.OEMOption, 0) AS OEMOption, IFNULL(J.TimeOffset, 0) AS TimeOffset,
    J.EnableDiffTracking, NULL AS ReturnedValue
  FROM E3.tblJob J LEFT JOIN E3.tblPanels P ON P.PanelID = J.PanelID
    LEFT JOIN E3.tblPanelAccountInfo A ON A.PKID = P.AccountInfoID
  WHERE J.PKID = pJobID;
  SELECT PKID, PropertyStringID, JobTypeID AS PropertyAction FROM E3.tblJobDetail WHERE JobID = pJobID ORDER BY PKID;
END //

DELIMITER ;

-- ===== administration jobs =====
-- The shipped default templates' panels get a revision and culture (the new-model validation
-- reads the revision of every panel it loads), and, like the templates E3_AddNewPanelTemplate
-- makes, an account row.
UPDATE E3.tblPanels P JOIN E3.tblPanelTemplates T ON T.PanelID = P.PanelID
  SET P.Revision = IFNULL(P.Revision, '1.0'), P.CultureCode = IFNULL(P.CultureCode, 'en-US')
  WHERE T.IsDefault = 1;
-- The operators window keeps the built-in groups 1-3 (eUserGroup: Administrators, Everyone,
-- Users) from being deleted; the two besides Administrators come with view rights (Everyone)
-- and account, job and template access (Users).
INSERT IGNORE INTO E3.tblUserGroups (PKID, Name, Description) VALUES
  (2, 'Everyone', 'View accounts, jobs and templates'), (3, 'Users', 'Account, job and template access');
INSERT INTO E3.tblGroupRights (UserGroupID, UserRightID)
  SELECT G.PKID, R.PKID FROM E3.tblUserGroups G JOIN E3.tblUserRights R
    ON (G.PKID = 2 AND R.PKID IN (41, 51, 61)) OR (G.PKID = 3 AND R.PKID IN (4, 5, 6, 41, 51, 61))
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblGroupRights X WHERE X.UserGroupID = G.PKID);
DELIMITER //
BEGIN NOT ATOMIC
  FOR t IN (SELECT PanelID FROM E3.tblPanels WHERE IsTemplate = 1 AND AccountInfoID IS NULL) DO
    INSERT INTO E3.tblPanelAccountInfo (AccountCreatedDate) VALUES (NOW());
    UPDATE E3.tblPanels SET AccountInfoID = LAST_INSERT_ID() WHERE PanelID = t.PanelID;
  END FOR;
END //
DELIMITER ;

-- job jobs
-- The NX-8's account extension value is its central station phone number (ChangeBatchJobProps
-- finds it by this alias).
INSERT IGNORE INTO E3.tblPropertyAliasesLU (PanelTypeID, Alias, PropID) VALUES (125, 'AccountExtension', '125.3.1');
-- The account number the live connection asks the panel for (the NX-8 definition and device map share it).
INSERT IGNORE INTO E3.tblPropertyAliasesLU (PanelTypeID, Alias, PropID) VALUES (125, 'AccountNumber', '125.1000.1020');

-- The job's to-do type: the job forms (frmJobEdit, BatchJobs, BatchJobs2) look the type up by a
-- name containing Upload, Download or Merge (upload and download in one job).
UPDATE E3.tblJobTypes SET Name = 'Upload' WHERE PKID = 1;
UPDATE E3.tblJobTypes SET Name = 'Download' WHERE PKID = 2;
INSERT IGNORE INTO E3.tblJobTypes (PKID, Name) VALUES (4, 'Merge');

-- Job history values: the values of a job's details as they stood when the job completed, so that
-- the history keeps them after later jobs change the panel. DataType as E3_GetPanelPropData's table
-- (0 Boolean, 1 DateTime, 2 Float, 3 Int, 4 String, 5 UByte); JobTypeID is the detail's action.
CREATE TABLE IF NOT EXISTS E3.tblJobHistoryValues (
  PKID INT AUTO_INCREMENT PRIMARY KEY,
  JobID INT NOT NULL,
  DetailID INT NOT NULL,
  PropStringID VARCHAR(255) NOT NULL,
  DataType INT NOT NULL,
  JobTypeID INT NULL,
  BooleanValue TINYINT(1) NULL, DateTimeValue DATETIME NULL, FloatValue DOUBLE NULL,
  IntValue INT NULL, StringValue TEXT NULL, UByteValue TINYINT UNSIGNED NULL,
  KEY (JobID),
  FOREIGN KEY (JobID) REFERENCES E3.tblJob (PKID) ON DELETE CASCADE
);

DELIMITER //

-- Called by E3_ChangeJobStatus when a job completes: for a get the value read from the panel,
-- for a set the saved value written to it (a set with no saved value is not written, so not listed).
CREATE OR REPLACE PROCEDURE E3.E3_SaveJobHistoryValues(pJobID INT)
BEGIN
  DELETE FROM E3.tblJobHistoryValues WHERE JobID = pJobID;
  INSERT INTO E3.tblJobHistoryValues (JobID, DetailID, PropStringID, DataType, JobTypeID, BooleanValue)
    SELECT D.JobID, D.PKID, D.PropertyStringID, 0, D.JobTypeID, IF(D.JobTypeID = 2, V.SavedValue, IFNULL(V.UploadedValue, V.SavedValue))
    FROM E3.tblJobDetail D JOIN E3.tblJob J ON J.PKID = D.JobID
      JOIN E3.tblPanelPropBoolean V ON V.PanelID = J.PanelID AND V.PropStringID = D.PropertyStringID
    WHERE D.JobID = pJobID AND IF(D.JobTypeID = 2, V.SavedValue, IFNULL(V.UploadedValue, V.SavedValue)) IS NOT NULL;
  INSERT INTO E3.tblJobHistoryValues (JobID, DetailID, PropStringID, DataType, JobTypeID, DateTimeValue)
    SELECT D.JobID, D.PKID, D.PropertyStringID, 1, D.JobTypeID, IF(D.JobTypeID = 2, V.SavedValue, IFNULL(V.UploadedValue, V.SavedValue))
    FROM E3.tblJobDetail D JOIN E3.tblJob J ON J.PKID = D.JobID
      JOIN E3.tblPanelPropDateTime V ON V.PanelID = J.PanelID AND V.PropStringID = D.PropertyStringID
    WHERE D.JobID = pJobID AND IF(D.JobTypeID = 2, V.SavedValue, IFNULL(V.UploadedValue, V.SavedValue)) IS NOT NULL;
  INSERT INTO E3.tblJobHistoryValues (JobID, DetailID, PropStringID, DataType, JobTypeID, FloatValue)
    SELECT D.JobID, D.PKID, D.PropertyStringID, 2, D.JobTypeID, IF(D.JobTypeID = 2, V.SavedValue, IFNULL(V.UploadedValue, V.SavedValue))
    FROM E3.tblJobDetail D JOIN E3.tblJob J ON J.PKID = D.JobID
      JOIN E3.tblPanelPropFloat V ON V.PanelID = J.PanelID AND V.PropStringID = D.PropertyStringID
    WHERE D.JobID = pJobID AND IF(D.JobTypeID = 2, V.SavedValue, IFNULL(V.UploadedValue, V.SavedValue)) IS NOT NULL;
  INSERT INTO E3.tblJobHistoryValues (JobID, DetailID, PropStringID, DataType, JobTypeID, IntValue)
    SELECT D.JobID, D.PKID, D.PropertyStringID, 3, D.JobTypeID, IF(D.JobTypeID = 2, V.SavedValue, IFNULL(V.UploadedValue, V.SavedValue))
    FROM E3.tblJobDetail D JOIN E3.tblJob J ON J.PKID = D.JobID
      JOIN E3.tblPanelPropInt V ON V.PanelID = J.PanelID AND V.PropStringID = D.PropertyStringID
    WHERE D.JobID = pJobID AND IF(D.JobTypeID = 2, V.SavedValue, IFNULL(V.UploadedValue, V.SavedValue)) IS NOT NULL;
  INSERT INTO E3.tblJobHistoryValues (JobID, DetailID, PropStringID, DataType, JobTypeID, StringValue)
    SELECT D.JobID, D.PKID, D.PropertyStringID, 4, D.JobTypeID, IF(D.JobTypeID = 2, V.SavedValue, IFNULL(V.UploadedValue, V.SavedValue))
    FROM E3.tblJobDetail D JOIN E3.tblJob J ON J.PKID = D.JobID
      JOIN E3.tblPanelPropString V ON V.PanelID = J.PanelID AND V.PropStringID = D.PropertyStringID
    WHERE D.JobID = pJobID AND IF(D.JobTypeID = 2, V.SavedValue, IFNULL(V.UploadedValue, V.SavedValue)) IS NOT NULL;
  INSERT INTO E3.tblJobHistoryValues (JobID, DetailID, PropStringID, DataType, JobTypeID, UByteValue)
    SELECT D.JobID, D.PKID, D.PropertyStringID, 5, D.JobTypeID, IF(D.JobTypeID = 2, V.SavedValue, IFNULL(V.UploadedValue, V.SavedValue))
    FROM E3.tblJobDetail D JOIN E3.tblJob J ON J.PKID = D.JobID
      JOIN E3.tblPanelPropUByte V ON V.PanelID = J.PanelID AND V.PropStringID = D.PropertyStringID
    WHERE D.JobID = pJobID AND IF(D.JobTypeID = 2, V.SavedValue, IFNULL(V.UploadedValue, V.SavedValue)) IS NOT NULL;
END //

DELIMITER ;

-- account jobs
-- The client uses the ID of a type's default template also as the ID of its template panel (the
-- import, archive restore and compare load that panel by it; a new account names the template by
-- it), so a default template's ID is its panel's ID.
UPDATE E3.tblPanelAccountInfo A JOIN E3.tblPanelTemplates T ON T.PKID = A.PanelTemplateID
  SET A.PanelTemplateID = T.PanelID WHERE T.IsDefault = 1 AND T.PKID <> T.PanelID;
UPDATE E3.tblPanelTemplates SET PKID = PanelID WHERE IsDefault = 1 AND PKID <> PanelID;
-- The new-model account window reads the account number and extension by alias.
INSERT IGNORE INTO E3.tblPropertyAliasesLU (PanelTypeID, Alias, PropID) VALUES
  (310, 'AccountNumber', '310.1.8'), (310, 'AccountExtension', '310.1.9');
-- Its Connect logs in with the dealer PIN, user 3's code.
INSERT IGNORE INTO E3.tblPropertyAliasesLU (PanelTypeID, Alias, PropID) VALUES (310, 'DealerCode', '310.2(2).2');
-- The shipped definitions' panel types: the search window looks accounts up by type name.
INSERT INTO E3.tblPanelTypes (PKID, Name) VALUES (125, 'NX-8'), (310, 'AdvisorOne')
  ON DUPLICATE KEY UPDATE Name = VALUES(Name);
-- "No folder" and the standard extension: rows with ID 0 (accounts without one store 0; the
-- client lists them first as the empty choice and leaves them out of the folder and extension
-- windows).
SET @saved_mode = @@SESSION.sql_mode;
SET SESSION sql_mode = CONCAT(@@SESSION.sql_mode, ',NO_AUTO_VALUE_ON_ZERO');
INSERT IGNORE INTO E3.tblFolders (PKID, Name, Description) VALUES (0, '', '');
INSERT IGNORE INTO ITIED.tblAccountExtension (PKID, Extension, MappingValue, MappingFieldID, Description) VALUES (0, '', '', 1, '');
SET SESSION sql_mode = @saved_mode;

-- ===== Concord 4 and AdvisorOne call-out jobs =====
-- The shipped Concord 4 definition (PanelDefinitions/Concord4): its type name, the properties the
-- workflow finds by alias, and a default template whose ID is its panel's ID (as above).
UPDATE E3.tblPanelTypes SET Name = 'Concord 4' WHERE PKID = 70;
INSERT IGNORE INTO E3.tblPropertyAliasesLU (PanelTypeID, Alias, PropID) VALUES
  (70, 'AccountNumber', '70.1000.1020'), (70, 'Revision', '70.4'), (70, 'DownloaderCode', '70.20200.20035');
-- Its account extension value is the first central station phone (the account window shows it; a job asks the panel for it).
INSERT IGNORE INTO E3.tblPropertyAliasesLU (PanelTypeID, Alias, PropID) VALUES (70, 'AccountExtension', '70.20048(0).20049');
INSERT INTO E3.tblPanels (PanelTypeID, Account, IsTemplate) SELECT 70, 'Concord 4 default', 1 FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblPanelTemplates WHERE PanelTypeID = 70 AND IsDefault = 1);
INSERT INTO E3.tblPanelTemplates (PKID, Name, PanelTypeID, IsDefault, IsCustom, PanelID, Description)
  SELECT LAST_INSERT_ID(), 'Concord 4 default', 70, 1, 0, LAST_INSERT_ID(), 'Default Concord 4 template' FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblPanelTemplates WHERE PanelTypeID = 70 AND IsDefault = 1);
INSERT INTO E3.tblPanelAccountInfo (AccountCreatedDate)
  SELECT NOW() FROM E3.tblPanels WHERE PanelTypeID = 70 AND IsTemplate = 1 AND AccountInfoID IS NULL;
UPDATE E3.tblPanels SET AccountInfoID = LAST_INSERT_ID() WHERE PanelTypeID = 70 AND IsTemplate = 1 AND AccountInfoID IS NULL;
-- The job service's loader (008 E3Load) reads the Advisor One defaults as panel 310, the ID its
-- default template has (accounts are numbered after it).
SET @advisorOneTemplate = (SELECT PanelID FROM E3.tblPanelTemplates WHERE PanelTypeID = 310 AND IsDefault = 1 LIMIT 1);
UPDATE E3.tblPanels SET PanelID = 310 WHERE PanelID = @advisorOneTemplate AND @advisorOneTemplate <> 310;
UPDATE E3.tblPanelAccountInfo SET PanelTemplateID = 310 WHERE PanelTemplateID = @advisorOneTemplate AND @advisorOneTemplate <> 310;
UPDATE E3.tblPanelTemplates SET PKID = 310, PanelID = 310 WHERE PanelID = @advisorOneTemplate AND @advisorOneTemplate <> 310;
ALTER TABLE E3.tblPanels AUTO_INCREMENT = 312;
-- Read Entire Panel takes its type's "Full upload" job template
-- A "Full upload" job template for each shipped definition: a template job (job type 1, full
-- upload) whose details read (action 1) each property of the definition that the type's device map
-- reads (NX-8 125, AdvisorOne 310, Concord 4 70).
CREATE TEMPORARY TABLE E3.FullUploadProps (PanelTypeID INT, PropertyStringID VARCHAR(255));
INSERT INTO E3.FullUploadProps VALUES
  (125, '125.1000.1020'), (125, '125.1.1.1'), (125, '125.1.1.2'), (125, '125.1.2'), (125, '125.2(0).1'),
  (125, '125.2(0).2'), (125, '125.2(0).3'), (125, '125.2(1).1'), (125, '125.2(1).2'), (125, '125.2(1).3'),
  (125, '125.2(2).1'), (125, '125.2(2).2'), (125, '125.2(2).3'), (125, '125.2(3).1'), (125, '125.2(3).2'),
  (125, '125.2(3).3'), (125, '125.2(4).1'), (125, '125.2(4).2'), (125, '125.2(4).3'), (125, '125.2(5).1'),
  (125, '125.2(5).2'), (125, '125.2(5).3'), (125, '125.2(6).1'), (125, '125.2(6).2'), (125, '125.2(6).3'),
  (125, '125.2(7).1'), (125, '125.2(7).2'), (125, '125.2(7).3'), (125, '125.3.1'), (125, '125.4'),
  (125, '125.5'),
  (310, '310.1.1'), (310, '310.1.2'), (310, '310.1.3'), (310, '310.1.4'), (310, '310.1.5'), (310, '310.1.6'),
  (310, '310.1.7'), (310, '310.1.8'), (310, '310.1.9'), (310, '310.2(0).1'), (310, '310.2(0).2'),
  (310, '310.2(1).1'), (310, '310.2(1).2'), (310, '310.2(2).1'), (310, '310.2(2).2'), (310, '310.2(3).1'),
  (310, '310.2(3).2'),
  (70, '70.1000.1020'), (70, '70.1100'), (70, '70.1110'), (70, '70.20048(0).20049'), (70, '70.20039(0).20044'),
  (70, '70.20124(0).20127'), (70, '70.20142(0).20149'), (70, '70.20200.20035'), (70, '70.20200.20036'),
  (70, '70.20200.20041'), (70, '70.20201.20504'), (70, '70.20202.20092'),
  (70, '70.20204.20122');
INSERT INTO E3.tblJob (JobTypeID, IsTemplate) SELECT 1, 1 FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblJobTemplates WHERE PanelTypeID = 125 AND Name = 'Full upload');
INSERT INTO E3.tblJobTemplates (PanelTypeID, Name, JobID, Description)
  SELECT 125, 'Full upload', LAST_INSERT_ID(), 'Reads every property of the panel' FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblJobTemplates WHERE PanelTypeID = 125 AND Name = 'Full upload');
INSERT INTO E3.tblJob (JobTypeID, IsTemplate) SELECT 1, 1 FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblJobTemplates WHERE PanelTypeID = 310 AND Name = 'Full upload');
INSERT INTO E3.tblJobTemplates (PanelTypeID, Name, JobID, Description)
  SELECT 310, 'Full upload', LAST_INSERT_ID(), 'Reads every property of the panel' FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblJobTemplates WHERE PanelTypeID = 310 AND Name = 'Full upload');
INSERT INTO E3.tblJob (JobTypeID, IsTemplate) SELECT 1, 1 FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblJobTemplates WHERE PanelTypeID = 70 AND Name = 'Full upload');
INSERT INTO E3.tblJobTemplates (PanelTypeID, Name, JobID, Description)
  SELECT 70, 'Full upload', LAST_INSERT_ID(), 'Reads every property of the panel' FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblJobTemplates WHERE PanelTypeID = 70 AND Name = 'Full upload');
INSERT INTO E3.tblJobDetail (JobID, PropertyStringID, JobTypeID)
  SELECT T.JobID, F.PropertyStringID, 1 FROM E3.FullUploadProps F JOIN E3.tblJobTemplates T
    ON T.PanelTypeID = F.PanelTypeID AND T.Name = 'Full upload'
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblJobDetail D WHERE D.JobID = T.JobID AND D.PropertyStringID = F.PropertyStringID);
DROP TEMPORARY TABLE E3.FullUploadProps;
-- call-in jobs
-- Panel 311, the AdvisorOne custom call-in template: the job service's loader (008 FormatJob) fills an empty new
-- AdvisorOne account from it when the call-in options' new-account template is Custom. A template panel holding an
-- account document (gzip-compressed, as EDUI saves one) with no values yet; it is listed as a custom template.
INSERT INTO E3.tblPanels (PanelID, PanelTypeID, Account, Revision, CultureCode, IsTemplate, PanelDetails)
  SELECT 311, 310, 'Advisor One call-in', 'RC_001.50', 'en-US', 1, X'1F8B0800000000000203658FDD0AC2300C855F65F45EBB2182175D876C08224E99DE4BB74629748D74AB3F6F6FA9D3095E9DE423392761D9A3D5D10D6CA7D0A42499C62402D3A054E69212D79F270B9271B66C1A74A68F062D312584B3FD665DF05992301AAACF54E9DA1A6C44395B39ADFF608177A35148B0394A0804841EBB035825F438BF1706F420C7E7154266EC337F002B450B7C296FAA43BB33C06800AC024FFC67BCCA4F719C4CE77EEFCB060B6F6DF10AB657D0857C576F513AFDEEE8703F7F012425B4802A010000'
  FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM E3.tblPanels WHERE PanelID = 311);
INSERT INTO E3.tblPanelTemplates (Name, PanelTypeID, IsDefault, IsCustom, PanelID, Description)
  SELECT 'Advisor One call-in', 310, 0, 1, 311, 'New AdvisorOne accounts made by a call-in (Custom)' FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM E3.tblPanelTemplates WHERE PanelID = 311)
    AND EXISTS (SELECT 1 FROM E3.tblPanels WHERE PanelID = 311 AND IsTemplate = 1);
INSERT INTO E3.tblPanelAccountInfo (AccountCreatedDate)
  SELECT NOW() FROM E3.tblPanels WHERE PanelID = 311 AND IsTemplate = 1 AND AccountInfoID IS NULL;
UPDATE E3.tblPanels SET AccountInfoID = LAST_INSERT_ID() WHERE PanelID = 311 AND IsTemplate = 1 AND AccountInfoID IS NULL;
