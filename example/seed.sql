-- Rows of the example's database, pointing at the stand-ins of stubs/ThirdPartyServers on this machine.
INSERT INTO ParkBusiness (PMSID) VALUES ('PMS0001');
INSERT INTO PushServerInfo (ServerID, IPAddress, Port, Url, AddMessage1) VALUES
  ('SR1', '127.0.0.1', '9101', '', ''),
  ('SR2', '127.0.0.1', '9102', '', ''),
  ('SR3', '127.0.0.1', '9103', '', ''),
  ('BC_Http', '127.0.0.1', '', '9104/bluecard/push', ''),
  ('SR4', 'http://127.0.0.1:9105/blackcat/', '', '', 'mch1001'),
  ('SR5', '127.0.0.1', '9106', '', ''),
  ('Local', '127.0.0.1', '9107', '', '');
INSERT INTO PushParkInfo (PMSID, ServerID, ParkinglotId, DecryptionKey) VALUES ('PMS0001', 'SR4', 'BC-PARK-01', 'bc-key-1001');
