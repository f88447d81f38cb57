-- Middleware stand-in: the registered hosts a login (HOST_INFO_CHECK) is checked against.
CREATE TABLE IF NOT EXISTS INFO_Host (
  HostID VARCHAR(64) NOT NULL,
  Section VARCHAR(64) NOT NULL,
  PRIMARY KEY (HostID, Section)
);
INSERT IGNORE INTO INFO_Host (HostID, Section) VALUES ('STATION01', 'LINE1');
