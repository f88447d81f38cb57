-- Middleware stand-in: the MAC address pool (issued in No order) and the issue history
-- (USER_QUERY registered queries and PROCESS_QUERY GET_ISSUANCE_MACADDRESS). Addresses are kept
-- bare, 12 hex characters. An address is issued once it has an ISSUANCE row; a REISSUANCE row
-- records each time a product's address was handed out again.
CREATE TABLE IF NOT EXISTS INFO_MacAddress (
  No INT NOT NULL PRIMARY KEY,
  MacAddress CHAR(12) NOT NULL UNIQUE
);
CREATE TABLE IF NOT EXISTS HIST_MacIssuance (
  No INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  MacAddress CHAR(12) NOT NULL,
  IssueType VARCHAR(16) NOT NULL,
  UpdateDT DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  ProductID VARCHAR(64) NOT NULL
);
INSERT IGNORE INTO INFO_MacAddress (No, MacAddress) VALUES
  (1, '00AABB000001'), (2, '00AABB000002'), (3, '00AABB000003'), (4, '00AABB000004'),
  (5, '00AABB000005'), (6, '00AABB000006'), (7, '00AABB000007'), (8, '00AABB000008');
INSERT IGNORE INTO HIST_MacIssuance (No, MacAddress, IssueType, UpdateDT, ProductID) VALUES
  (1, '00AABB000001', 'ISSUANCE', '2024-01-02 09:00:00', 'SN2401-0001'),
  (2, '00AABB000002', 'ISSUANCE', '2024-01-02 09:05:00', 'SN2401-0002');
