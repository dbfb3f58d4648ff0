-- The dynamic database: the local user table (see DESIGN: rows 1 login type, 5 logged in, ...).
CREATE TABLE user (ID INTEGER PRIMARY KEY, Status TEXT);
INSERT INTO user (ID, Status) VALUES (1, '1');
INSERT INTO user (ID, Status) VALUES (5, '0');
