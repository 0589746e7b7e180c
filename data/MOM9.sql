-- Meter-reading sheets added to ledgers converted from before MOM9 (the code runs each "INSERT INTO monused" statement).
INSERT INTO monused (sheetname, itemname, cday, quantity, unit, dsprow) VALUES ('Œõ”M”ï', '“d‹C', 0, 0, 'kWh', 1);
INSERT INTO monused (sheetname, itemname, cday, quantity, unit, dsprow) VALUES ('Œõ”M”ï', 'ƒKƒX', 0, 0, 'm3', 2);
INSERT INTO monused (sheetname, itemname, cday, quantity, unit, dsprow) VALUES ('Œõ”M”ï', '…“¹', 0, 0, 'm3', 3);
