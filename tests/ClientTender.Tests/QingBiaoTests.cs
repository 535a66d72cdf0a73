/*
 * Drives the AlvoRioQD facade and single region classes against files written into a temporary
 * folder for each test: bills as XML, zlib or zip, XSD schemas, template packages and small SQLite
 * databases. Each test first calls Init, which hands the facade a settings map and fills the
 * static AlvoRioQD.context that later calls read. The test then adjusts context fields and calls
 * either the facade or a region class found through [AreaIdent]. Schemas placed under the
 * application or base folder are removed in finally blocks. The types at the end are what the
 * facade calls as PDF converter, report plug-in and message rewriter.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using DelSole.DotZLibCompressor;
using ICSharpCode.SharpZipLib.Zip;
using StringLookup;
using Xunit;

namespace ClientTender.Tests
{
    /// <summary>
    /// 012: the facade AlvoRioQD as the host calls it, and the region classes it would pick. One class, so the
    /// shared static AlvoRioQD.context is never used by two tests at once.
    /// </summary>
    public class QingBiaoTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder; Dispose
        /// deletes it with everything inside.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "qb" + Guid.NewGuid().ToString("N"));

        public QingBiaoTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // IsMockQD is static and the customer-DLL test sets it, so it is cleared here even
            // when that test fails.
            TBContext.IsMockQD = false;
            Directory.Delete(dir, true);
        }

        /// <summary>The host's settings map: keys are the facade's own setting names (by string-table id).</summary>
        private int Init(string xmType = "", string zbEconType = "", string xsdArea = "", string biaoDuanType = "")
        {
            // Each parameter goes under its own id, and omitted arguments stay empty strings. Id
            // 168 points the template path at dir/tpl, which later tests fill. Id 312 supplies the
            // G1 that comes back as UseZBFileGuid and names G1qb.xml.
            var ids = new Dictionary<int, string> { { 0, "Area" }, { 36, "" }, { 56, xmType }, { 82, biaoDuanType }, { 140, xsdArea }, { 168, Path.Combine(dir, "tpl") }, { 260, zbEconType }, { 312, "G1" } };
            // The ids become key strings through StringTable.k9XH1AqvL6 before the map reaches
            // Init. Init returns 1 in the settings test.
            return AlvoRioQD.Init(ids.ToDictionary(p => StringTable.k9XH1AqvL6(p.Key), p => p.Value));
        }

        /// <summary>Builds the region class for an [AreaIdent] the way AlvoRioQD.GetInstance does (the first match wins).</summary>
        private static QDBase Region(string xsdCode, string areaName = "", string useZBTempCode = "")
        {
            // A type qualifies when it derives from QDBase and carries an attribute whose XSDCode,
            // AreaName and UseZBTempCode all equal the arguments exactly. First throws when
            // nothing matches.
            Type type = typeof(AlvoRioQD).Assembly.GetTypes().First(t => typeof(QDBase).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(AreaIdentAttribute), true)
                .Cast<AreaIdentAttribute>().Any(a => a.XSDCode == xsdCode && a.AreaName == areaName && a.UseZBTempCode == useZBTempCode));
            // The chosen type must have a public parameterless constructor.
            return (QDBase)Activator.CreateInstance(type);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            // Written as UTF-8, so the Chinese element names and text are kept; the full path is
            // returned for the caller to pass on.
            File.WriteAllText(path, text, Encoding.UTF8);
            return path;
        }

        /// <summary>Writes a zip of entry name and text pairs.</summary>
        private string Zip(string name, params string[] entriesAndTexts)
        {
            string path = Path.Combine(dir, name);
            using (var zip = new ZipOutputStream(File.Create(path)))
            {
                // Arguments come as name and text pairs, so an odd count fails on the missing
                // text. Disposing the stream completes the archive before the path is returned.
                for (int i = 0; i < entriesAndTexts.Length; i += 2)
                {
                    zip.PutNextEntry(new ZipEntry(entriesAndTexts[i]));
                    byte[] data = Encoding.UTF8.GetBytes(entriesAndTexts[i + 1]);
                    zip.Write(data, 0, data.Length);
                }
            }
            return path;
        }

        /// <summary>
        /// Minimal bill read by the version checks. ProjectFID V2 passes when TBQDVersion is V2,
        /// and replacing FormFileFID BV6.3.A with BV6.3.B brings up the 省级资质清单 message.
        /// </summary>
        private const string Bill = "<?xml version=\"1.0\" encoding=\"utf-8\"?><BidDocument><BodyData FormFileFID=\"BV6.3.A\" ProjectFID=\"V2\"/><EncryptedData/></BidDocument>";

        [Fact]
        public void Init_WithoutRegionResources_UsesDefaultProviderWithTheSettings()
        {
            Assert.Equal(1, Init("Mdb(常见)", "Zip", "270", "2"));
            // With no region resources for these settings, the default provider is chosen, and the
            // settings come back unchanged through context and GetProjectInfor.
            Assert.Equal("QDVersionProvider", AlvoRioQD.qdBase.GetType().Name);
            Assert.Equal("270", AlvoRioQD.context.XSDCheckArea);
            Assert.Equal("Mdb(常见)", AlvoRioQD.context.XMType);
            Assert.Equal("2", AlvoRioQD.GetProjectInfor().BiaoDuanType);
            Assert.Equal("G1", AlvoRioQD.GetProjectInfor().UseZBFileGuid);
        }

        [Fact]
        public void SettingsOnlyJobs_FiltersAndHashTableFollowTheProjectType()
        {
            Init("Bookmark(常见)");
            // For Bookmark(常见), the dat filter replaces the given default. Passing the extra
            // arguments, or setting IsCtrChooseFile, keeps the xml filter.
            Assert.Equal("dat|*.dat", AlvoRioQD.GetEconTBFileFilter("xml|*.xml"));
            Assert.Equal("xml|*.xml", AlvoRioQD.GetEconTBFileFilter("xml|*.xml", "other", ""));
            AlvoRioQD.context.IsCtrChooseFile = true;
            Assert.Equal("xml|*.xml", AlvoRioQD.GetEconTBFileFilter("xml|*.xml"));
            // The Bookmark and Dbf pair has an FBFX entry made of two names, while Dbf with 1
            // gives an empty table.
            Assert.Equal(new[] { "Section1", "f_dkdm" }, AlvoRioQD.GetQDHashTable("Bookmark(常见)", "Dbf(常见)")["FBFX"]);
            Assert.Empty(AlvoRioQD.GetQDHashTable("Dbf(常见)", "1"));
        }

        [Fact]
        public void GetQDVersion_DetectsZlibAndZipBillsAndUnwrapsThem()
        {
            Init();
            string xml = Write("bill.xml", Bill);
            // DotZLib writes a zlib copy of the bill. GetQDVersion detects it, writes the plain
            // text out and records that path in ZBDecryptQDPath.
            DotZLib.Compress(xml, Path.Combine(dir, "bill.zlib"));
            AlvoRioQD.GetQDVersion(Path.Combine(dir, "bill.zlib"), out string plain);
            Assert.Equal(Bill, File.ReadAllText(plain));
            Assert.Equal(plain, AlvoRioQD.context.ZBDecryptQDPath);

            // Init runs again with Zip as the econ type, and the archive entry is extracted under
            // its own name, qd.xml.
            Init(zbEconType: "Zip");
            AlvoRioQD.GetQDVersion(Zip("bill.zip", "qd.xml", Bill), out string unzipped);
            Assert.Equal("qd.xml", Path.GetFileName(unzipped));
            Assert.Equal(Bill, File.ReadAllText(unzipped));
        }

        [Fact]
        public void GetEconZBFile_DecodesBase64ZipSection()
        {
            Init(zbEconType: "Jsslzb");
            // The bill is zipped, then base64-encoded into Section1's Binary attribute, and
            // GetEconZBFile must undo both steps. A Section1 without Binary gives an empty path.
            string b64 = Convert.ToBase64String(File.ReadAllBytes(Zip("inner.zip", "qd.xml", Bill)));
            string path = AlvoRioQD.qdBase.GetEconZBFile(Write("econ.xml", "<Root><Section1 Binary=\"" + b64 + "\"/></Root>"));
            Assert.Equal(Bill, File.ReadAllText(path));
            Assert.Equal("", AlvoRioQD.qdBase.GetEconZBFile(Write("empty.xml", "<Root><Section1/></Root>")));
        }

        [Fact]
        public void QDImportCheck_AppliesTheFileKindAndRegionRules()
        {
            Init();
            string xml = Write("bill.xml", Bill);
            string zlib = Path.Combine(dir, "bill.zlib");
            DotZLib.Compress(xml, zlib);
            // QDType holds the enum value as a number string. With DotZLib_Only, a zlib file
            // passes and plain XML is refused.
            AlvoRioQD.context.QDType = ((int)TBContext.EconType.DotZLib_Only).ToString();
            Assert.Equal("", AlvoRioQD.QDImportCheck(zlib));
            Assert.StartsWith("文件格式不正确", AlvoRioQD.QDImportCheck(xml));

            AlvoRioQD.context.QDType = ((int)TBContext.EconType.Xml).ToString();
            AlvoRioQD.context.TBQDVersion = "V2";
            // The region is chosen by its template code, and its result depends on whether
            // ProjectFID equals TBQDVersion.
            QDBase template = Region("183", "", "TXXXXMZBFB");
            Assert.Equal("", template.QDImportCheck(xml));
            AlvoRioQD.context.TBQDVersion = "V3";
            Assert.StartsWith("当前清单格式版本为：V3", template.QDImportCheck(xml));
            Assert.Contains("省级资质清单", template.QDImportCheck(Write("b.xml", Bill.Replace("BV6.3.A", "BV6.3.B"))));

            // The DQLiShui region accepts the bill but refuses a BidDocument that has no BodyData.
            Assert.Equal("", Region("196", "DQLiShui").QDImportCheck(xml));
            Assert.Equal("当前清单不是合法化的电子清单", Region("196", "DQLiShui").QDImportCheck(Write("n.xml", "<BidDocument/>")));

            QDBase attribute = Region("459");
            // Region 459 reads the template attribute of the file element; the first value is
            // accepted and 1 is refused.
            Assert.Equal("", attribute.QDImportCheck(Write("f.xml", "<r><file template=\"00310005\"/></r>")));
            Assert.Equal("非最新模板生成的标段文件", attribute.QDImportCheck(Write("g.xml", "<r><file template=\"1\"/></r>")));

            AlvoRioQD.context.TBQDVersion = "9.1";
            QDBase version = Region("343");
            // Region 343 compares 企业版本号 with TBQDVersion 9.1.
            Assert.Equal("", version.QDImportCheck(Write("v.xml", "<r><基本信息 企业版本号=\"9.1\"/></r>")));
            Assert.StartsWith("清单版本不正确", version.QDImportCheck(Write("w.xml", "<r><基本信息 企业版本号=\"9.0\"/></r>")));
        }

        [Fact]
        public void QDImportCheck_SignInFile_TakesQDVersionWhenTheBidderHasNoVersion()
        {
            Init();
            AlvoRioQD.context.QDType = ((int)TBContext.EconType.Xml).ToString();
            AlvoRioQD.context.TBQDVersion = "V1";
            // A sign-in file whose Bidder carries QDVersion V1, the same as TBQDVersion, with no
            // version of the bidder's own.
            string sign = Write("sign.xml", "<QDT><QD/><Bidder QDVersion=\"V1\" QDType=\"bidder\"/><Signature SignatureValue=\"sEndIDString\"/></QDT>");
            Assert.Equal("", Region("183", "DQHaiNing").QDImportCheck(sign));
            Assert.Equal("", Region("183", "DQJiaXing").QDImportCheck(sign));
            // A sign-in file whose Bidder carries V0 is refused by DQHaiNing.
            Assert.StartsWith("您导入的签到文件版本为：V1", Region("183", "DQHaiNing").QDImportCheck(Write("old.xml", "<QDT><QD/><Bidder QDVersion=\"V0\" QDType=\"bidder\"/></QDT>")));
        }

        [Fact]
        public void CheckQDXML_Ydbx_ValidatesEachListedFileAgainstTheSchemaItNames()
        {
            Init();
            string area = "t" + Guid.NewGuid().ToString("N");
            // The schemas sit under the application folder in area/1, matching the area and the
            // "1" passed to CheckQDXML.
            string schemas = Path.Combine(System.Windows.Forms.Application.StartupPath, area, "1");
            Directory.CreateDirectory(schemas);
            Directory.CreateDirectory(Path.Combine(dir, "tpl"));
            try
            {
                // BidDocument.xml describes the list format of tpl/BidDocument.xsd: one item per
                // file, giving the schema path and the data file name.
                File.WriteAllText(Path.Combine(schemas, "BidDocument.xml"), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"data\"><xs:complexType><xs:sequence>" +
                    "<xs:element name=\"item\" maxOccurs=\"unbounded\"><xs:complexType><xs:attribute name=\"path\"/><xs:attribute name=\"qdHandDataXmlName\"/></xs:complexType></xs:element>" +
                    "</xs:sequence></xs:complexType></xs:element></xs:schema>");
                File.WriteAllText(Path.Combine(schemas, "Project.xsd"), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"Project\">" +
                    "<xs:complexType><xs:attribute name=\"Code\" type=\"xs:int\" use=\"required\"/></xs:complexType></xs:element></xs:schema>");
                // The list names Project.xsd as the schema for tpl/p.xml.
                Write(Path.Combine("tpl", "BidDocument.xsd"), "<data><item path=\"Project.xsd\" qdHandDataXmlName=\"p.xml\"/></data>");
                QDBase ydbx = (QDBase)Activator.CreateInstance(typeof(AlvoRioQD).Assembly.GetType("Checking.Ydbx.YdbxFileChecker"));
                Write(Path.Combine("tpl", "p.xml"), "<Project Code=\"12\"/>");
                // Code is declared as an int, so 12 gives an empty result and x gives a message.
                Assert.Equal("", ydbx.CheckQDXML(area, "", "1", "", "", ""));
                Write(Path.Combine("tpl", "p.xml"), "<Project Code=\"x\"/>");
                Assert.NotEqual("", ydbx.CheckQDXML(area, "", "1", "", "", ""));
            }
            finally
            {
                // The schema folder lies outside the test folder, so it is removed here.
                Directory.Delete(Path.Combine(System.Windows.Forms.Application.StartupPath, area), true);
            }
        }

        [Fact]
        public void ZtbCommonProxy_ExecuteZtbTool_WritesTheTaskIntoItsOwnFolder()
        {
            string tool = Path.Combine(dir, "tool.sh");
            File.WriteAllText(tool, "#!/bin/sh\nexit 0\n");
            // The script needs the execute bit, so a chmod command must exist on the host.
            System.Diagnostics.Process.Start("chmod", "+x \"" + tool + "\"").WaitForExit();
            var proxy = new ZtbCommonProxy { ZtbToolPath = dir + Path.DirectorySeparatorChar, ZtbToolExeName = "tool.sh" };
            // A tool that exits without output makes ExecuteZtbTool return 文件转换失败. The task file
            // Interainfo.txt still ends up in exactly one folder under TaskWorkDir in ZtbToolPath.
            Assert.Equal("文件转换失败", proxy.ExecuteZtbTool(new InteraInfo { TaskName = "QDCheck", ParamData = "{}" }, 50));
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "TaskWorkDir"), "Interainfo.txt", SearchOption.AllDirectories));
        }

        [Fact]
        public void CheckQDXML_ValidatesAgainstTheAreaSchemaAndRewritesMessagesThroughTheCustomerDll()
        {
            string area = "t" + Guid.NewGuid().ToString("N");
            // XSD/area/1/2 matches the area, project type 1 and section type 2 passed to Init
            // below.
            string xsdDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XSD", area, "1", "2");
            Directory.CreateDirectory(xsdDir);
            File.WriteAllText(Path.Combine(xsdDir, "Project.xsd"), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"Project\">" +
                "<xs:complexType><xs:attribute name=\"Code\" type=\"xs:int\" use=\"required\"/></xs:complexType></xs:element></xs:schema>");
            Directory.CreateDirectory(Path.Combine(dir, "customerdll"));
            // The test assembly itself becomes customerdll/Rewriter.dll, so the facade finds
            // CodeTableChange.Convert in it and each message gains the [XSDExceptionCode] prefix.
            File.Copy(typeof(QingBiaoTests).Assembly.Location, Path.Combine(dir, "customerdll", "Rewriter.dll"));
            TBContext.IsMockQD = true;
            // With IsMockQD set, BinPathQD is dir, so the customerdll folder created above is the
            // one the facade uses.
            TBContext.BinPathQD = dir;
            try
            {
                Init("1", "", area, "2");
                Assert.Equal("", AlvoRioQD.CheckQDXML("Rewriter", Write("ok.xml", "<Project Code=\"12\"/>")));
                string errors = AlvoRioQD.CheckQDXML("Rewriter", Write("bad.xml", "<Project Code=\"x\"/>"));
                // The error text begins with the element name followed by a CR LF line break.
                Assert.StartsWith("Project\r\n", errors);
                Assert.Contains("[XSDExceptionCode]", errors);
            }
            finally
            {
                Directory.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XSD", area), true);
            }
        }

        [Fact]
        public void ConvertXML2PDF_ForwardsToTheConverterTheHostHandsIn()
        {
            Init("1", "", "270", "2");
            var converter = new PdfConverterProbe();
            AlvoRioQD.ConvertXML2PDF(converter, typeof(PdfConverterProbe), "viewer", "a.xml", "b.pdf", "zb", null);
            // Arguments arrive in order, with the code XSDExceptionCode first and the Init
            // settings 1 and 2 for project and section type. The area arrives empty, not as the
            // 270 given to Init.
            Assert.Equal(new[] { "XSDExceptionCode", "viewer", "a.xml", "b.pdf", "zb", "1", "2", "" }, converter.Args);
        }

        [Fact]
        public void GenDQTable_CallsTheReportPluginWithTypeThenPath()
        {
            Init();
            // The plug-in is loaded from the given assembly path and called with the type before
            // the path, which gives XM1>path.
            Assert.Equal("XM1>" + Path.Combine(dir, "q.xml"), AlvoRioQD.GenDQTable(typeof(QingBiaoTests).Assembly.Location, Path.Combine(dir, "q.xml"), "XM1"));
        }

        [Fact]
        public void DoQingBiaoExt_WritesChapterValuesIntoTheBookmarkTable()
        {
            Init();
            QDBase export = Region("387", "DQTianTai");
            string db = AlvoRioQD.context.TemplateTmpPath + "Database.db";
            // Three tables: bookmark rows B1 and B2, plus two one-row tables that the export is
            // expected to empty.
            Sql(db, "create table AlvoRioQB_BM(BM,Bh,MarkecAutoID,uedit1); create table AlvorioQB_CommonInfo(a); create table epointqb_bm(a);" +
                "insert into AlvoRioQB_BM values('B1','1','M1',''),('B2','2','M2','old'); insert into AlvorioQB_CommonInfo values(1); insert into epointqb_bm values(1);");
            Directory.CreateDirectory(Path.Combine(dir, "tpl", "TemplateData", "Out"));
            // The out file is named after the G1 set by Init. Its single row matches B1 on BM, Bh
            // and MarkecAutoID and carries chapter_value 3.
            Write(Path.Combine("tpl", "TemplateData", "Out", "G1qb.xml"), "<NewDataSet><T><BM>B1</BM><Bh>1</Bh><MarkecAutoID>M1</MarkecAutoID><chapter_value>3</chapter_value><ChapterName>Earthworks</ChapterName></T></NewDataSet>");
            export.DoQingBiaoExt();
            // Expected B1 = 3 and B2 still old, with both other tables emptied, all read in one
            // query.
            Assert.Equal("3|old|0|0", Sql(db, "select (select group_concat(uedit1,'|') from (select uedit1 from AlvoRioQB_BM order by BM)) || '|' || (select count(*) from AlvorioQB_CommonInfo) || '|' || (select count(*) from epointqb_bm)"));
        }

        [Fact]
        public void GetSpecialKeyValue_MatchesLockAndMachineRecordsToTheCompanyByTheirTimes()
        {
            Init();
            // Company times are files t1,t2 and list q3. L1 shares file time t2, L2 shares list
            // time q3 and L3 shares neither; the machine record with t1 matches and the one with
            // t7 and q7 does not.
            string xml = Write("k.xml", "<r><ProjectInfo InfoType=\"CompanyInfo\" WJGHSJ=\"t1,t2\" QDGHSJ=\"q3\"/>" +
                "<JMSGH WJGHSJ=\"t2\" QDGHSJ=\"q\" JMSXLH=\"L1\" JMSSYR=\"Ann\"/><JMSGH WJGHSJ=\"t9\" QDGHSJ=\"q3\" JMSXLH=\"L2\"/><JMSGH WJGHSJ=\"t8\" JMSXLH=\"L3\" JMSSYR=\"Bob\"/>" +
                "<SCDWYJ WJGHSJ=\"t1\" WKDZ=\"mac\" CPU=\"cpu\" YPXLH=\"disk\"/><SCDWYJ WJGHSJ=\"t7\" QDGHSJ=\"q7\" WKDZ=\"m2\"/></r>");
            Dictionary<string, string> keys = Region("411").GetSpecialKeyValue(xml);
            // Matching lock numbers are joined with ;. The user comes from the first matching lock
            // record, and the matching machine record's three values are joined with 、.
            Assert.Equal("L1;L2", keys[""]);
            Assert.Equal("Ann", keys["<#JMSSYR#>"]);
            Assert.Equal("mac、cpu、disk", keys["<#NJXUHAO#>"]);
        }

        [Fact]
        public void QDImportCheck_HaiNingAndJiaXingAcceptAFileWithoutTheVerifyMark()
        {
            Init();
            AlvoRioQD.context.QDType = ((int)TBContext.EconType.Xml).ToString();
            AlvoRioQD.context.ZBQDVersion = "V1";
            // ProjectInfo has no Verify attribute. DQHaiNing accepts the file, and DQJiaXing does
            // once the project area name is set to 嘉兴市.
            string xml = Write("hn.xml", "<DataTable ZBQDVersion=\"V1\"><ProjectInfo/><MonmarkInfo><MonmarkRow><MonMark MonMark=\"投标企业加密锁1\"/></MonmarkRow></MonmarkInfo></DataTable>");
            Assert.Equal("", Region("409", "DQHaiNing").QDImportCheck(xml));
            AlvoRioQD.GetProjectInfor().AreaName = "嘉兴市";
            Assert.Equal("", Region("409", "DQJiaXing").QDImportCheck(xml));
            // Verify RSA1 on ProjectInfo is refused, with a message that names RSA1.
            Assert.Equal("此文件为RSA1区划!，不能导入当前大仓！", Region("409", "DQHaiNing").QDImportCheck(Write("rsa.xml", "<DataTable ZBQDVersion=\"V1\"><ProjectInfo Verify=\"RSA1\"/></DataTable>")));
        }

        [Fact]
        public void QDImportCheck_DefaultRegionComparesEveryColumnOfACompactFile()
        {
            Init();
            AlvoRioQD.context.QDType = ((int)TBContext.EconType.Xml).ToString();
            QDBase region = Region("395");
            string head = "<export app=\"1\"><columnvalue name=\"IsImportVerify\"><row><columnname>A</columnname>";
            // In the IsImportVerify row, a column value equal to the column name A passes, while B
            // gives the region-version mismatch message.
            Assert.Equal("", region.QDImportCheck(Write("same.xml", head + "<column>A</column></row></columnvalue></export>")));
            Assert.StartsWith("清单插件和投标文件的地区版本不一致", region.QDImportCheck(Write("diff.xml", head + "<column>B</column></row></columnvalue></export>")));
        }

        [Fact]
        public void GenDQTable_JiangXiListsEverySectionPastAComment()
        {
            Init();
            string qd = Write("jx.xml", "<root><BDFormRec><!-- sections --><BD _KEY=\"S1\"/><BD _KEY=\"S2\"/></BDFormRec></root>");
            // The comment node inside BDFormRec is passed over. Each BD becomes a JSON object
            // numbered from 1 in document order, with its _KEY as remark, after the A#15# prefix.
            Assert.Equal("A#15#[{\"BiaoDuanFlag\":\"1\",\"BiaoDuanOrderNum\":\"1\",\"BiaoDuanRemark\":\"S1\"},{\"BiaoDuanFlag\":\"2\",\"BiaoDuanOrderNum\":\"2\",\"BiaoDuanRemark\":\"S2\"}]",
                Region("3", "DQJiangXi").GenDQTable("", qd));
        }

        [Fact]
        public void QDImportCheck_AcceptsAVersion21BillWithAPlaceholderFormula()
        {
            Init();
            AlvoRioQD.context.TBQDVersion = "21";
            // A version 21 bill whose supplement price item holds the formula t1*2+(s3-1); the
            // check must accept it while TBQDVersion is 21.
            string bill = Write("v21.xml", "<DataRoot qdversion=\"21\"><DataSet qdname=\"A\" qdtype=\"2\" bjsid=\"B1\"/>" +
                "<_B1_><_BillItemsZCF><c cellguid=\"1\"/><c cellguid=\"2\"/><c cellguid=\"3\"/><c cellguid=\"5\"/><c cellguid=\"7\"/><c cellguid=\"8\"/></_BillItemsZCF><_CheckFSReport/></_B1_>" +
                "<SupplementPriceTable keyid=\"K1\"/><SupplementPriceKeyRow keyid=\"K1\"><SupplementPriceKeyRowItem keyid=\"R1\"/></SupplementPriceKeyRow>" +
                "<SupplementPriceTableItem keyid=\"R1\"><c columndatavalue=\"t1*2+(s3-1)\"/></SupplementPriceTableItem></DataRoot>");
            Assert.Equal("", Region("145").QDImportCheck(bill));
        }

        [Fact]
        public void CheckQDXML_Anshan2010BillUsesItsSchemasAndReportsAMissingBillFile()
        {
            Init();
            string gclb = "t" + Guid.NewGuid().ToString("N");
            string xsdDir = Path.Combine(System.Windows.Forms.Application.StartupPath, gclb);
            Directory.CreateDirectory(xsdDir);
            // Two schemas sit directly in the gclb folder under the application folder, 21001.xsd
            // for DATAINFO and 21002.xsd for BILL.
            File.WriteAllText(Path.Combine(xsdDir, "21001.xsd"), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"DATAINFO\"/></xs:schema>");
            File.WriteAllText(Path.Combine(xsdDir, "21002.xsd"), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"BILL\"/></xs:schema>");
            // The archive lists B1.xml and B2.xml but holds only B1.xml, which is a valid BILL.
            string archive = Zip("anshan.zip",
                "QD_BASEINFO.xml", "<DATAINFO><QDVERSION QDVERSIONNAME=\"湛桥\" VERSIONNUM=\"2010年1月17日重要修改版\"/>" +
                    "<PACKAGELIST><PACKAGE PACKAGEGUID=\"P1\" QDFILE=\"B1.xml\"/><PACKAGE PACKAGEGUID=\"P2\" QDFILE=\"B2.xml\"/></PACKAGELIST></DATAINFO>",
                "B1.xml", "<BILL/>");
            try
            {
                string errors = Region("117").CheckQDXML(gclb, archive, "", "", "", "");
                // Only the missing file is reported, prefixed with its name and -->.
                Assert.StartsWith("B2.xml-->", errors);
                Assert.DoesNotContain("B1.xml", errors);
            }
            finally
            {
                Directory.Delete(xsdDir, true);
            }
        }

        [Fact]
        public void CheckQDXML_ValidatesTheSectionFilesThatTheBillLists()
        {
            Init();
            string area = "t" + Guid.NewGuid().ToString("N");
            string xsdDir = Path.Combine(System.Windows.Forms.Application.StartupPath, area);
            Directory.CreateDirectory(xsdDir);
            // The list schema, and the section schema that requires an int Code, are both stored
            // under .xml names.
            File.WriteAllText(Path.Combine(xsdDir, "清单表达式.xml"), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"清单\"/></xs:schema>");
            File.WriteAllText(Path.Combine(xsdDir, "标段表达式.xml"), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"标段\">" +
                "<xs:complexType><xs:attribute name=\"Code\" type=\"xs:int\" use=\"required\"/></xs:complexType></xs:element></xs:schema>");
            // 清单.gczl names bd1.xml, whose Code x breaks the section schema.
            string archive = Zip("bill.gczl.zip", "清单.gczl", "<清单><工程量清单 MC=\"一标段\" file_name=\"bd1.xml\"/></清单>", "bd1.xml", "<标段 Code=\"x\"/>");
            try
            {
                Assert.StartsWith("标段   错误信息", Region("262", "DQDF").CheckQDXML(area, archive, "", "", "", ""));
            }
            finally
            {
                Directory.Delete(xsdDir, true);
            }
        }

        [Fact]
        public void CheckQDXML_UndertakingBillValidatesTheSubFileItNamesAgainstTheKindSchema()
        {
            Init();
            AlvoRioQD.context.QDType = ((int)TBContext.EconType.Xml).ToString();
            string area = "t" + Guid.NewGuid().ToString("N");
            string xsdDir = Path.Combine(System.Windows.Forms.Application.StartupPath, area, "1");
            Directory.CreateDirectory(xsdDir);
            File.WriteAllText(Path.Combine(xsdDir, "undertaking.xsd"), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"QD_FILE_XPATH\">" +
                "<xs:complexType><xs:attribute name=\"nd\"/><xs:attribute name=\"QD_FILE_ATTRIBUTE\"/></xs:complexType></xs:element></xs:schema>");
            // undertaking.xsd describes the bill, and QD_FILE_XSD, a file with no extension,
            // describes the sub-file.
            File.WriteAllText(Path.Combine(xsdDir, "QD_FILE_XSD"), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"标段\">" +
                "<xs:complexType><xs:attribute name=\"Code\" type=\"xs:int\" use=\"required\"/></xs:complexType></xs:element></xs:schema>");
            QDBase builder = (QDBase)Activator.CreateInstance(typeof(AlvoRioQD).Assembly.GetType("XmlTableValidation.XmlQingBiaoTableBuilder"));
            // The bill names bd.xml through QD_FILE_ATTRIBUTE, and bd.xml is written beside it in
            // dir.
            string bill = Write("u.xml", "<QD_FILE_XPATH nd=\"1\" QD_FILE_ATTRIBUTE=\"bd.xml\"/>");
            try
            {
                Write("bd.xml", "<标段 Code=\"1\"/>");
                Assert.Equal("", builder.CheckQDXML(area, bill, "1", "", "", ""));
                Write("bd.xml", "<标段 Code=\"x\"/>");
                Assert.StartsWith("标段：", builder.CheckQDXML(area, bill, "1", "", "", ""));
            }
            finally
            {
                Directory.Delete(Path.Combine(System.Windows.Forms.Application.StartupPath, area), true);
            }
        }

        [Fact]
        public void CheckQDXML_TemplatePackageValidatesTheTemplateInfoAgainstTheInstalledSchema()
        {
            Init();
            Directory.CreateDirectory(Path.Combine(dir, "tpl", "V3"));
            // The template package is a zip saved as TemplateXSD.xsd in tpl/V3. Its
            // TemplateInfo.xml sets xsdVersion to 比选, which is not an int.
            File.Copy(Zip("v3.zip", "TemplateInfo.xml", "<root><QingDan xsdVersion=\"比选\"/></root>"), Path.Combine(dir, "tpl", "V3", "TemplateXSD.xsd"));
            string code = "t" + Guid.NewGuid().ToString("N");
            string xsdDir = Path.Combine(System.Windows.Forms.Application.StartupPath, code, "BX");
            Directory.CreateDirectory(xsdDir);
            // The installed schema under code/BX declares xsdVersion as an int, so the error text
            // names that attribute.
            File.WriteAllText(Path.Combine(xsdDir, "SetedData0678.xml"), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"root\"><xs:complexType><xs:sequence>" +
                "<xs:element name=\"QingDan\"><xs:complexType><xs:attribute name=\"xsdVersion\" type=\"xs:int\"/></xs:complexType></xs:element></xs:sequence></xs:complexType></xs:element></xs:schema>");
            try
            {
                Assert.Contains("xsdVersion", Region("CJZ").CheckQDXML(code, "", "", "", "", ""));
            }
            finally
            {
                // Deletes the code folder, the parent of BX, with everything under it.
                Directory.Delete(Path.GetDirectoryName(xsdDir), true);
            }
        }

        [Fact]
        public void GuizhouChecks_ReadTheListsBelowTheRootElement()
        {
            Init();
            string tpl = Write("mb.xml", "<Project><Info><Version Value=\"1\"/></Info></Project>");
            // Template and list share Version 1. The list holds one goods row, one soft row with a
            // sub-item, and one ItemList entry with CheckFlag 1.
            string list = "<SetLogInfo Code=\"C1\"><GoodsList><Goods Code=\"G1\" Mark=\"M\" X106=\"X\" Unit=\"U\"/></GoodsList>" +
                "<SoftList><Soft Code=\"S1\" Mark=\"M\" X106=\"X\" Unit=\"U\" Responses=\"R1\"><SoftItem Code=\"I1\" Responses=\"R2\"/></Soft></SoftList>" +
                "<Project><Info><Version Value=\"1\"/></Info></Project><ItemList><Item Type=\"电缆\" CheckFlag=\"1\"><ErrorInfo/></Item></ItemList></SetLogInfo>";
            Assert.Equal("", Region("522").QDImportCheck(Write("gz.xml", list), tpl));
            // CheckFlag 0 turns the result into the 清标信息 failure message.
            Assert.Equal("清标信息检查不通过：[清标信息,状态不符]", Region("522").QDImportCheck(Write("gz2.xml", list.Replace("CheckFlag=\"1\"", "CheckFlag=\"0\"")), tpl));
            // A second goods row with the same Mark, X106 and Unit as G1 brings up the 具有相同的品目
            // message.
            Assert.StartsWith("具有相同的品目", Region("522").QDImportCheck(Write("gz3.xml", list.Replace("</GoodsList>", "<Goods Code=\"G2\" Mark=\"M\" X106=\"X\" Unit=\"U\"/></GoodsList>")), tpl));

            // With NeedBj 是, the plan item's PeakPrice 12 is returned under MaxPrice.
            Assert.Equal("12", Region("509").GetSpecialKeyValue(Write("bj.xml", "<CheckSet NeedBj=\"是\"><PlanItemList><PlanItem PeakPrice=\"12\"/></PlanItemList></CheckSet>"))["MaxPrice"]);

            string pkg = Path.Combine(dir, "pkg.zip");
            using (var zip = new ZipOutputStream(File.Create(pkg)))
            {
                // The outer package holds Japp.xml and a nested file.zip whose own Japp.xml names
                // the same J1; region 512 accepts it.
                zip.PutNextEntry(new ZipEntry("Japp.xml"));
                byte[] outer = Encoding.UTF8.GetBytes("<App Japp=\"J1\" prize=\"\"/>");
                zip.Write(outer, 0, outer.Length);
                zip.PutNextEntry(new ZipEntry("file.zip"));
                byte[] inner = File.ReadAllBytes(Zip("inner.zip", "Japp.xml", "<App Japp=\"J1\"/>"));
                zip.Write(inner, 0, inner.Length);
            }
            Assert.Equal("", Region("512").QDImportCheck(pkg));
        }

        private static string Sql(string file, string sql)
        {
            // Opens its own connection for each call, closed on return. The value of ExecuteScalar
            // comes back as a string, with null as an empty string.
            using (var conn = new SQLiteConnection("Data Source=" + file + ";Version=3;"))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    return Convert.ToString(cmd.ExecuteScalar());
                }
            }
        }
    }

    /// <summary>The PDF converter type the host hands to ConvertXML2PDF.</summary>
    public class PdfConverterProbe
    {
        /// <summary>
        /// Set by the most recent call, in parameter order.
        /// </summary>
        public string[] Args;

        public void ConvertXML2PDF(string code, string viewer, string xml, string pdf, string zb, string xmType, string biaoDuanType, string area)
        {
            // Keeps every argument in declaration order so the test can compare the whole call at
            // once.
            Args = new[] { code, viewer, xml, pdf, zb, xmType, biaoDuanType, area };
        }
    }
}

namespace DelSole.DynamicSummary
{
    /// <summary>The report plug-in the host points GenDQTable at.</summary>
    public class ReportSummary
    {
        public string GenDQTable(string xmType, string qdPath)
        {
            // Echoes the type and the path joined by >, so the test sees both arguments and their
            // order.
            return xmType + ">" + qdPath;
        }
    }
}

namespace DelSole.RegionTableChange
{
    /// <summary>The customer DLL's message rewriter (customerdll\*.dll).</summary>
    public static class CodeTableChange
    {
        public static string Convert(string code, string message)
        {
            // Puts the code in brackets before the message, which is how the test sees that the
            // rewriter ran.
            return "[" + code + "]" + message;
        }
    }
}
