-- The settings database ZJOpenGC.db3 (TorveRex.Bizlogic.global.BasicDB), made at build by: sqlite3 ZJOpenGC.db3 < ZJOpenGC.sql
-- Each ConfigValue is 3DES-encrypted with its ConfigName as key (AlvorioWinLib.Common.Trip3DES); the plain value is in the comment.
CREATE TABLE Frame_Config (ConfigName TEXT PRIMARY KEY, ConfigValue TEXT);
CREATE TABLE DQBasicInfo (SoftWareName TEXT, FileSuffix TEXT);
CREATE TABLE AllowFBList (FBCode TEXT);
INSERT INTO Frame_Config VALUES ('FileFilter', '0+QmF1WqzCU='); -- .XJ
INSERT INTO Frame_Config VALUES ('Bid_CA类型', 'kGYSLvHsZ2c='); -- 1
INSERT INTO Frame_Config VALUES ('PDF打开方式', 'RLvvSXnAWs4='); -- 1
INSERT INTO Frame_Config VALUES ('SoftWareArea', 'wC0idzHNGG4='); -- 新疆
INSERT INTO Frame_Config VALUES ('AreaAliasName', '12NQO5gPsUw='); -- 新疆
INSERT INTO Frame_Config VALUES ('EconZBFileFilter', 'n+wo3JvEMy0='); -- xml
INSERT INTO Frame_Config VALUES ('EconTBFileFilter', 'MQGiwWwizac='); -- xml
