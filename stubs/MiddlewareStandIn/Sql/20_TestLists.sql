-- Middleware stand-in: the released test lists a PROCESS_QUERY looks up (the columns read by
-- LANLENOR CustomProtocol_.QueryFindTestList and the adaptor's TProdTestListInfo; TestListData
-- holds the gzip-compressed test-list file), and the table SetCustomPacket's records go to.
CREATE TABLE IF NOT EXISTS PROD_Group (
  No INT NOT NULL PRIMARY KEY,
  GroupName VARCHAR(64) NOT NULL,
  ModelName VARCHAR(64) NOT NULL
);
CREATE TABLE IF NOT EXISTS PROD_TestList (
  No INT NOT NULL PRIMARY KEY,
  GroupNo INT NOT NULL,
  ProdNo_P VARCHAR(32) NOT NULL,
  TestType VARCHAR(8) NOT NULL,
  Version VARCHAR(4) NOT NULL,
  ProdCode VARCHAR(4) NOT NULL,
  FileName VARCHAR(128) NOT NULL,
  Description VARCHAR(255) NOT NULL,
  UpdateDT DATETIME NOT NULL,
  TestListData LONGBLOB NOT NULL,
  UseTLPosition INT NOT NULL
);
CREATE TABLE IF NOT EXISTS STAT_TestCode (
  No INT NOT NULL PRIMARY KEY,
  TestCode VARCHAR(16) NOT NULL,
  Gate1 VARCHAR(32) NOT NULL,
  Gate2 VARCHAR(32) NOT NULL
);
CREATE TABLE IF NOT EXISTS PROD_Release (
  No INT NOT NULL PRIMARY KEY,
  TestListNo INT NOT NULL,
  ProdNo_C VARCHAR(16) NOT NULL,
  TestCodeNo INT NOT NULL,
  RegUserComment VARCHAR(255) NOT NULL,
  Config VARCHAR(255) NOT NULL
);
CREATE TABLE IF NOT EXISTS HIST_CustomRecord (
  No INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  StationName VARCHAR(64) NOT NULL,
  ProdNo_C VARCHAR(16) NOT NULL,
  ProductID VARCHAR(64) NOT NULL,
  TestCode VARCHAR(16) NOT NULL,
  Result VARCHAR(16) NOT NULL,
  Value VARCHAR(64) NOT NULL,
  RecordDT TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP
);
INSERT IGNORE INTO PROD_Group (No, GroupName, ModelName) VALUES (1, 'SENSOR', 'O2-S100');
INSERT IGNORE INTO STAT_TestCode (No, TestCode, Gate1, Gate2) VALUES (1, 'T01', 'G1', 'G2');
INSERT IGNORE INTO PROD_TestList (No, GroupNo, ProdNo_P, TestType, Version, ProdCode, FileName, Description, UpdateDT, TestListData, UseTLPosition) VALUES
  (1, 1, 'P-100', 'EOL', '1', 'A', 'O2S100_EOL', 'End of line test', '2024-01-15 08:00:00', 0x1f8b08000000000002030b2e492dd0f14bcc4dd509cdcb2cd1f1c92fd7f1c84ccfe0e532d4092e2d28c8a95428cbcf29494c4fd509d331d1b334d031d53334e0e532d2f14cc94955482e2d2a4acd2bd1c975d431044a0125001e8d386550000000, 1),
  (2, 1, 'P-100', 'FCT', '2', 'A', 'O2S100_FCT', 'Function test', '2024-02-01 08:00:00', 0x1f8b08000000000002030b2e492dd0f14bcc4dd509cdcb2cd1f1c92fd7f1c84ccfe0e532d4f1484d2c492d52284a2dce2c2e49cc4b4ed5f1cfc8d531d233d031d133e0e50200cc449df63a000000, 1);
INSERT IGNORE INTO PROD_Release (No, TestListNo, ProdNo_C, TestCodeNo, RegUserComment, Config) VALUES
  (1, 1, 'C-100', 1, 'released', 'default'),
  (2, 2, 'C-100', 1, 'released', 'default');
