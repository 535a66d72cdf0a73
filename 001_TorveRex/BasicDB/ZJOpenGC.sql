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
-- 开标一览表的项目，按区域/地区/标段类型或范本/项目类型（空为不限）
CREATE TABLE KaiBiaoInfo (ID INTEGER PRIMARY KEY AUTOINCREMENT, Area TEXT DEFAULT '', DQ TEXT DEFAULT '', TypeKey TEXT, XMType TEXT DEFAULT '', KeyName TEXT, Attribute TEXT, AtrrPath TEXT DEFAULT '', KeyExt TEXT);
-- 最近打开的工程
CREATE TABLE OpenProjectInfo (GCBH TEXT, FilePath TEXT, OpenTime TEXT);
-- 会员信息服务（本机的替身服务 stubs/MemberService）；会员登录：IsShowRecord 1 为要登录，IsNeedCADogNum 0 为按登录名
INSERT INTO Frame_Config VALUES ('WebServiceIP', 'HLJyogYmoAECysJ60dBh39W97KigWsV8B/5eVOOXR3P63EpX8ujTqw=='); -- http://127.0.0.1:18090/WebService.asmx
INSERT INTO Frame_Config VALUES ('IsShowRecord', 'hShm50/IoN0='); -- 1
INSERT INTO Frame_Config VALUES ('IsNeedCADogNum', 'F2Iqt5vV1FU='); -- 0
-- 投标文件上传（本机的替身服务 stubs/UploadServer）与会员资料镜像页
INSERT INTO Frame_Config VALUES ('TBFileUploadIP', 'F+tNoMcGJNisjhKmQDFiFQ=='); -- 127.0.0.1:18095
INSERT INTO Frame_Config VALUES ('ShowZhiLiaoIP', 'r6x+thE37FTZ7ReTOjTvLuT1Yv68Rx1UQNWMFrT5ZDnSYeAdy73ElKcjENJgVZID'); -- http://127.0.0.1:18090/MirrorZiLiao.aspx
