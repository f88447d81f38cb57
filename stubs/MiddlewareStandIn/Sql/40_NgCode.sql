-- Middleware stand-in: the NG-code tables the adaptor's NGCodeMgr reads through SYSTEM_QUERY
-- (columns as in 003 PC/O2Sensor/NgCode/DBSchemaMap.cs). Product O2S-0001 on pallet PLT01 passed
-- loading (180 PL) and failed the leak test (200 LK, flow above its maximum) and the function test
-- (240 FT, step 5 below its minimum); it was unloaded with that NG code, reworked, and passed on
-- pallet PLT02, the last pallet it was loaded on (STAT_ProdLoad). O2S-0002 on pallet PLT03 failed the
-- same tests with a field left empty: the leak test's maximum and step 5's measured value.
CREATE TABLE IF NOT EXISTS INFO_NGCode (
  NGCode VARCHAR(32) NOT NULL PRIMARY KEY,
  Description VARCHAR(128) NOT NULL,
  ProcNo VARCHAR(16) NOT NULL,
  TestID VARCHAR(16) NOT NULL,
  StepNo VARCHAR(16) NOT NULL,
  Type VARCHAR(16) NOT NULL,
  ReworkType VARCHAR(16) NOT NULL,
  CustomCode VARCHAR(16) NOT NULL,
  Status VARCHAR(16) NOT NULL,
  UpdateDT DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS HIST_TestNgResult (
  No INT NOT NULL PRIMARY KEY,
  LogAccessKey VARCHAR(64) NOT NULL,
  ProcNo VARCHAR(16) NOT NULL,
  PalletNumber INT NOT NULL,
  PalletID VARCHAR(32) NOT NULL,
  PIndex INT NOT NULL,
  ProdNo VARCHAR(32) NOT NULL,
  ProdID VARCHAR(64) NOT NULL,
  TestID VARCHAR(16) NOT NULL,
  Result INT NOT NULL,
  Status VARCHAR(16) NOT NULL,
  UpdateDT DATETIME NOT NULL
);
CREATE TABLE IF NOT EXISTS HIST_TestResultDatail_200 (
  No INT NOT NULL PRIMARY KEY,
  LogAccessKey VARCHAR(64) NOT NULL,
  STEP INT NOT NULL,
  POSITION VARCHAR(16) NOT NULL,
  MO VARCHAR(16) NOT NULL,
  FNC_NAME VARCHAR(64) NOT NULL,
  MIN_VALUE VARCHAR(32) NOT NULL,
  MEASURE_VALUE VARCHAR(32) NOT NULL,
  MAX_VALUE VARCHAR(32) NOT NULL,
  DIM VARCHAR(16) NOT NULL,
  CHECK_RETURN VARCHAR(16) NOT NULL,
  SPENT_TIME VARCHAR(16) NOT NULL,
  INFO VARCHAR(128) NOT NULL,
  UpdateDT DATETIME NOT NULL
);
CREATE TABLE IF NOT EXISTS HIST_TestResultDatail_240 LIKE HIST_TestResultDatail_200;
CREATE TABLE IF NOT EXISTS HIST_Leak (
  No INT NOT NULL PRIMARY KEY,
  LogAccessKey VARCHAR(64) NOT NULL,
  ProcNo VARCHAR(16) NOT NULL,
  PalletNumber INT NOT NULL,
  PalletID VARCHAR(32) NOT NULL,
  PIndex INT NOT NULL,
  ProdNo VARCHAR(32) NOT NULL,
  ProdID VARCHAR(64) NOT NULL,
  SensorType VARCHAR(16) NOT NULL,
  Status VARCHAR(16) NOT NULL,
  TestID VARCHAR(16) NOT NULL,
  Result INT NOT NULL,
  UpdateDT DATETIME NOT NULL,
  Val_Min VARCHAR(32) NOT NULL,
  Val_Max VARCHAR(32) NOT NULL,
  Val_Meas VARCHAR(32) NOT NULL
);
CREATE TABLE IF NOT EXISTS HIST_ProdUnload (
  No INT NOT NULL PRIMARY KEY,
  PalletID VARCHAR(32) NOT NULL,
  `Index` INT NOT NULL,
  ProdNo VARCHAR(32) NOT NULL,
  ProdID VARCHAR(64) NOT NULL,
  Status VARCHAR(16) NOT NULL,
  NGCode VARCHAR(32) NOT NULL,
  Result INT NOT NULL,
  UpdateDT DATETIME NOT NULL
);
CREATE TABLE IF NOT EXISTS STAT_ProdLoad (
  No INT NOT NULL PRIMARY KEY,
  PalletID VARCHAR(32) NOT NULL,
  `Index` INT NOT NULL,
  ProdNo VARCHAR(32) NOT NULL,
  ProdID VARCHAR(64) NOT NULL,
  SensorType VARCHAR(16) NOT NULL,
  Status VARCHAR(16) NOT NULL
);
INSERT IGNORE INTO INFO_NGCode (NGCode, Description, ProcNo, TestID, StepNo, Type, ReworkType, CustomCode, Status) VALUES
  ('LK01', 'Leak flow below minimum', '200', 'LK', '', 'MIN', 'Retest', 'LEAK', 'NG'),
  ('LK02', 'Leak flow above maximum', '200', 'LK', '', 'MAX', 'Scrap', 'LEAK', 'NG'),
  ('LK99', 'Leak test to check', '200', 'LK', '', 'CHECK', 'Rework', 'LEAK', 'NG'),
  ('FT05L', 'Function step 5 below minimum', '240', 'FT', '5', 'MIN', 'M_Rework', 'CP', 'NG'),
  ('FT99', 'Function test to check', '240', 'FT', '', 'CHECK', 'Rework', 'CP', 'NG'),
  ('PL99', 'Load to check', '180', 'PL', '', 'CHECK', '?', '', 'NG');
INSERT IGNORE INTO HIST_TestNgResult VALUES
  (1, 'KEY-PL-0001', '180', 1, 'PLT01', 1, 'O2S', 'O2S-0001', 'PL', 1, 'OK', '2024-01-02 08:00:00'),
  (2, 'KEY-LK-0001', '200', 1, 'PLT01', 1, 'O2S', 'O2S-0001', 'LK', 0, 'NG', '2024-01-02 08:10:00'),
  (3, 'KEY-FT-0001', '240', 1, 'PLT01', 1, 'O2S', 'O2S-0001', 'FT', 0, 'NG', '2024-01-02 08:20:00'),
  (4, 'KEY-LK-0002', '200', 1, 'PLT03', 2, 'O2S', 'O2S-0002', 'LK', 0, 'NG', '2024-01-04 08:10:00'),
  (5, 'KEY-FT-0002', '240', 1, 'PLT03', 2, 'O2S', 'O2S-0002', 'FT', 0, 'NG', '2024-01-04 08:20:00');
INSERT IGNORE INTO HIST_Leak VALUES
  (1, 'KEY-LK-0001', '200', 1, 'PLT01', 1, 'O2S', 'O2S-0001', 'A', 'NG', 'LK', 0, '2024-01-02 08:10:00', '0.0', '2.0', '3.5'),
  (2, 'KEY-LK-0002', '200', 1, 'PLT03', 2, 'O2S', 'O2S-0002', 'A', 'NG', 'LK', 0, '2024-01-04 08:10:00', '0.0', '', '3.5');
INSERT IGNORE INTO HIST_TestResultDatail_200 VALUES
  (1, 'KEY-LK-0001', 1, '1', 'M1', 'LeakFlow', '0.0', '3.5', '2.0', 'ccm', 'NG', '1.5', '', '2024-01-02 08:10:00');
INSERT IGNORE INTO HIST_TestResultDatail_240 VALUES
  (1, 'KEY-FT-0001', 3, '1', 'M1', 'HeaterCurrent', '0.5', '0.8', '1.2', 'A', 'OK', '0.2', '', '2024-01-02 08:20:00'),
  (2, 'KEY-FT-0001', 5, '1', 'M1', 'SensorVoltage', '0.4', '0.1', '0.9', 'V', 'NG', '0.3', '', '2024-01-02 08:20:01'),
  (3, 'KEY-FT-0002', 5, '1', 'M1', 'SensorVoltage', '0.4', '', '0.9', 'V', 'NG', '0.3', '', '2024-01-04 08:20:01');
INSERT IGNORE INTO HIST_ProdUnload VALUES
  (1, 'PLT01', 1, 'O2S', 'O2S-0001', 'NG', 'LK02', 0, '2024-01-02 08:30:00'),
  (2, 'PLT02', 1, 'O2S', 'O2S-0001', 'OK', 'PASS', 1, '2024-01-03 10:00:00');
INSERT IGNORE INTO STAT_ProdLoad VALUES
  (1, 'PLT02', 1, 'O2S', 'O2S-0001', 'A', 'OK');
