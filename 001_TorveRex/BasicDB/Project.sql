-- The empty project database Project.db3 (TorveRex.Bizlogic.global.ProjectFileInfo), made at build by:
-- sqlite3 Project.db3 < Project.sql. Each new project starts as a copy of it.
-- 工程基本信息（一行，ID=1）
CREATE TABLE ProjectInfor (ID INTEGER PRIMARY KEY AUTOINCREMENT, XiangMuMC TEXT, XiangMuBM TEXT, GCBH TEXT, GCMC TEXT, JSDW TEXT, ZBDL TEXT,
  AreaName TEXT, XMType TEXT, BiaoDuanType TEXT, UseZBTempCode TEXT, UseZBTempName TEXT, DBVersion TEXT, IsZGYS INTEGER DEFAULT 0, IsZGHS TEXT,
  BanBenHao TEXT, UseZBFileGuid TEXT, CreateDate TEXT, TechAB TEXT, TechPFLX TEXT, ZBMoBanFileName TEXT, ZBQDFileName TEXT, ZBQDPDFFileName TEXT,
  ZBDYFileName TEXT, CreateGuid TEXT, PlatFormCode TEXT, ZBFileCAType TEXT, DanWeType TEXT, FetchHuiYuanInfoDate TEXT, TBDW TEXT, WaterPath TEXT,
  EncryptKey TEXT, EncryptIV TEXT);
-- 工程附加信息
CREATE TABLE ProjectInforEx (ID INTEGER PRIMARY KEY AUTOINCREMENT, KeyName TEXT, KeyValue TEXT);
-- 工程的文件：招标文件（FileCatalog -1，按答疑次数 ZBDYTimes）与投标材料（FileType 0）
CREATE TABLE TBFiles (ID INTEGER PRIMARY KEY AUTOINCREMENT, FileName TEXT, RealName TEXT, FileType TEXT, FileLX TEXT, FileCatalog TEXT,
  FileGuid TEXT, ZBDYTimes INTEGER DEFAULT 0, SignatureType TEXT, IsQianZhang INTEGER DEFAULT 0, isPDFMarked INTEGER DEFAULT 0, BinFile BLOB, PDFFile BLOB);
-- 投标文件须有的材料（招标文件给出）
CREATE TABLE TBFileForm (ID INTEGER PRIMARY KEY AUTOINCREMENT, FileName TEXT, FileLX TEXT, FileCatalog TEXT, DisplayType TEXT,
  IsNeedQianZhang TEXT, IsGen INTEGER DEFAULT 0, xh INTEGER);
-- 招标人公钥（区域按需加 ZBRCAType 列）
CREATE TABLE ZBRPubKey (ID INTEGER PRIMARY KEY AUTOINCREMENT, ZBREncryptPubKey BLOB, ZBRPubKey BLOB, ZBRQianMingBase64 BLOB);
-- 图纸
CREATE TABLE CADFile (ID INTEGER PRIMARY KEY AUTOINCREMENT, RealName TEXT, FileName TEXT, NodeDepth TEXT, IsDaoRu TEXT, MotherXh TEXT, Realxh TEXT,
  ZBDYTimes INTEGER DEFAULT 0, IsUrl TEXT, BinFile BLOB);
-- 网上会员资料要求
CREATE TABLE NetZiLiao (ID INTEGER PRIMARY KEY AUTOINCREMENT, CLMC TEXT, CLBM TEXT, Depth TEXT, NetType TEXT, BeiZhu TEXT);
-- 技术文件：书签树、导入的文档、技术文件树
CREATE TABLE TechTreeList (ID INTEGER PRIMARY KEY AUTOINCREMENT, NodeName TEXT, NodeType TEXT, NodeDepth TEXT, BookMark TEXT, FileType TEXT,
  NodePage TEXT, IsZBHave TEXT, FileName TEXT, RealType TEXT);
CREATE TABLE TechTreeList1 (ID INTEGER PRIMARY KEY AUTOINCREMENT, TreeName TEXT, NodeType TEXT, FileName TEXT, PFDInTree TEXT);
CREATE TABLE TechPDFFile (ID INTEGER PRIMARY KEY AUTOINCREMENT, Ehash TEXT, FileName TEXT, FileType TEXT, PageCount INTEGER);
CREATE TABLE BIMTreeList (ID INTEGER PRIMARY KEY AUTOINCREMENT, NodeName TEXT, NodeType TEXT, NodeDepth TEXT, BookMark TEXT, FileType TEXT,
  NodePage TEXT, IsZBHave TEXT, FileName TEXT);
-- 开标一览表
CREATE TABLE TBYiLanBiao (ID INTEGER PRIMARY KEY AUTOINCREMENT, MC TEXT, DW TEXT, Type TEXT, AttributeBeiZhu TEXT, Value TEXT, Istblr TEXT, XFType TEXT);
-- 货物清单报价
CREATE TABLE EconHWQingDanCS (ID INTEGER PRIMARY KEY AUTOINCREMENT, MingCheng TEXT, DanJia TEXT, TBTotal TEXT, ZZShName TEXT, PinPai TEXT,
  ChanDi TEXT, TBCanShu TEXT);
-- 企业（会员）资料，由会员信息同步写入：信用（单位基本信息）、业绩、项目负责人、项目管理人员、人员、安全生产；
-- IsNode 0 记录、1 扫描件分类、2 已上传的扫描件；IsChoose 为本工程选用
CREATE TABLE QyXinYongList (ID INTEGER PRIMARY KEY AUTOINCREMENT, Guid TEXT, DanWeiGuid TEXT, DanWeiName TEXT, MC TEXT, Type TEXT, MyType TEXT, shdate TEXT, yxq TEXT, FileID TEXT, FileGuid TEXT, IsNode INTEGER DEFAULT 0, IsChoose INTEGER DEFAULT 0,
  DWName TEXT, ZhuCeAddress TEXT, LianXiRen TEXT, TelPhone TEXT, ChuanZhen TEXT, NetAddress TEXT, FaDingDBR TEXT, FaDingDBRZhiChen TEXT, JiShuFuZeRen TEXT, JiShuFuZeRenZhiCheng TEXT, ChengLiDate TEXT, ZiZhilevel TEXT, YingYeZhiZhaoHao TEXT, ShenChanHao TEXT, KaiHuBank TEXT, ZhangHao TEXT, ZhuCeZiBen TEXT, JinYingFanWei TEXT, QYZiZhi TEXT, ZuZhiJiGou TEXT, DanWeiType TEXT);
CREATE TABLE QyYeJiList (ID INTEGER PRIMARY KEY AUTOINCREMENT, Guid TEXT, DanWeiGuid TEXT, DanWeiName TEXT, MC TEXT, Type TEXT, MyType TEXT, shdate TEXT, yxq TEXT, FileID TEXT, FileGuid TEXT, IsNode INTEGER DEFAULT 0, IsChoose INTEGER DEFAULT 0,
  XMname TEXT, JianSheDW TEXT, PGuid TEXT, PName TEXT, ZhongBiaoJia TEXT, ZhongBiaoFL TEXT, ZhongBiaoDate TEXT, jiansheguimo TEXT, kaigongdate TEXT, jungongdate TEXT);
CREATE TABLE QyPMList (ID INTEGER PRIMARY KEY AUTOINCREMENT, Guid TEXT, DanWeiGuid TEXT, DanWeiName TEXT, MC TEXT, Type TEXT, MyType TEXT, shdate TEXT, yxq TEXT, FileID TEXT, FileGuid TEXT, IsNode INTEGER DEFAULT 0, IsChoose INTEGER DEFAULT 0,
  Pmname TEXT, PmAge TEXT, PmSFZH TEXT, PmZhiChen TEXT, PmZhiWu TEXT, PmJZSlevel TEXT, PmXueLi TEXT, Birthday TEXT, PmZhuanYe TEXT, PMZJNo TEXT, Duty TEXT, NowSubject TEXT);
CREATE TABLE QyXMManageList (ID INTEGER PRIMARY KEY AUTOINCREMENT, Guid TEXT, DanWeiGuid TEXT, DanWeiName TEXT, MC TEXT, Type TEXT, MyType TEXT, shdate TEXT, yxq TEXT, FileID TEXT, FileGuid TEXT, IsNode INTEGER DEFAULT 0, IsChoose INTEGER DEFAULT 0,
  Name TEXT, ZhiChen TEXT, ZhiWu TEXT, SFZH TEXT, ZhengHao TEXT, ZhengShuMingCheng TEXT, JiBie TEXT, ZhuangYe TEXT);
CREATE TABLE QyRyList (ID INTEGER PRIMARY KEY AUTOINCREMENT, Guid TEXT, DanWeiGuid TEXT, DanWeiName TEXT, MC TEXT, Type TEXT, MyType TEXT, shdate TEXT, yxq TEXT, FileID TEXT, FileGuid TEXT, IsNode INTEGER DEFAULT 0, IsChoose INTEGER DEFAULT 0,
  Name TEXT, SFZH TEXT, ZhengShuBM TEXT);
CREATE TABLE QyAQSCList (ID INTEGER PRIMARY KEY AUTOINCREMENT, Guid TEXT, DanWeiGuid TEXT, DanWeiName TEXT, MC TEXT, Type TEXT, MyType TEXT, shdate TEXT, yxq TEXT, FileID TEXT, FileGuid TEXT, IsNode INTEGER DEFAULT 0, IsChoose INTEGER DEFAULT 0,
  Name TEXT, ZhengShuBM TEXT);
