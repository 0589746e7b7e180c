-- Station and shop codes read by the FeliCa (IC card) reader, m5ofx.mst (SQLite), built from this file.
CREATE TABLE StationCode (AreaCode LONG, LineCode LONG, StationCode LONG, CompanyName TEXT(40) COLLATE NOCASE, StationName TEXT(40) COLLATE NOCASE);
CREATE TABLE ShopCode (TerminalCode LONG, LineCode LONG, StationCode LONG, CompanyName TEXT(40) COLLATE NOCASE, StationName TEXT(40) COLLATE NOCASE);
INSERT INTO StationCode VALUES (0, 37, 10, 'JR東日本', '東京'), (0, 37, 11, 'JR東日本', '有楽町'), (0, 37, 12, 'JR東日本', '新橋'), (0, 0, 1, 'JR東日本', '首都圏');
INSERT INTO ShopCode VALUES (199, 1, 1, '物販', '売店');
