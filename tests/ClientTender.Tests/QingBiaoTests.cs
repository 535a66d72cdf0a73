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
        private readonly string dir = Path.Combine(Path.GetTempPath(), "qb" + Guid.NewGuid().ToString("N"));

        public QingBiaoTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            TBContext.IsMockQD = false;
            Directory.Delete(dir, true);
        }

        /// <summary>The host's settings map: keys are the facade's own setting names (by string-table id).</summary>
        private int Init(string xmType = "", string zbEconType = "", string xsdArea = "", string biaoDuanType = "")
        {
            var ids = new Dictionary<int, string> { { 0, "Area" }, { 36, "" }, { 56, xmType }, { 82, biaoDuanType }, { 140, xsdArea }, { 168, Path.Combine(dir, "tpl") }, { 260, zbEconType }, { 312, "G1" } };
            return AlvoRioQD.Init(ids.ToDictionary(p => StringTable.k9XH1AqvL6(p.Key), p => p.Value));
        }

        /// <summary>Builds the region class for an [AreaIdent] the way AlvoRioQD.GetInstance does (the first match wins).</summary>
        private static QDBase Region(string xsdCode, string areaName = "", string useZBTempCode = "")
        {
            Type type = typeof(AlvoRioQD).Assembly.GetTypes().First(t => typeof(QDBase).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(AreaIdentAttribute), true)
                .Cast<AreaIdentAttribute>().Any(a => a.XSDCode == xsdCode && a.AreaName == areaName && a.UseZBTempCode == useZBTempCode));
            return (QDBase)Activator.CreateInstance(type);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text, Encoding.UTF8);
            return path;
        }

        private string Zip(string name, string entry, string text)
        {
            string path = Path.Combine(dir, name);
            using (var zip = new ZipOutputStream(File.Create(path)))
            {
                zip.PutNextEntry(new ZipEntry(entry));
                byte[] data = Encoding.UTF8.GetBytes(text);
                zip.Write(data, 0, data.Length);
            }
            return path;
        }

        private const string Bill = "<?xml version=\"1.0\" encoding=\"utf-8\"?><BidDocument><BodyData FormFileFID=\"BV6.3.A\" ProjectFID=\"V2\"/><EncryptedData/></BidDocument>";

        [Fact]
        public void Init_WithoutRegionResources_UsesDefaultProviderWithTheSettings()
        {
            Assert.Equal(1, Init("Mdb(常见)", "Zip", "270", "2"));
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
            Assert.Equal("dat|*.dat", AlvoRioQD.GetEconTBFileFilter("xml|*.xml"));
            Assert.Equal("xml|*.xml", AlvoRioQD.GetEconTBFileFilter("xml|*.xml", "other", ""));
            AlvoRioQD.context.IsCtrChooseFile = true;
            Assert.Equal("xml|*.xml", AlvoRioQD.GetEconTBFileFilter("xml|*.xml"));
            Assert.Equal(new[] { "Section1", "f_dkdm" }, AlvoRioQD.GetQDHashTable("Bookmark(常见)", "Dbf(常见)")["FBFX"]);
            Assert.Empty(AlvoRioQD.GetQDHashTable("Dbf(常见)", "1"));
        }

        [Fact]
        public void GetQDVersion_DetectsZlibAndZipBillsAndUnwrapsThem()
        {
            Init();
            string xml = Write("bill.xml", Bill);
            DotZLib.Compress(xml, Path.Combine(dir, "bill.zlib"));
            AlvoRioQD.GetQDVersion(Path.Combine(dir, "bill.zlib"), out string plain);
            Assert.Equal(Bill, File.ReadAllText(plain));
            Assert.Equal(plain, AlvoRioQD.context.ZBDecryptQDPath);

            Init(zbEconType: "Zip");
            AlvoRioQD.GetQDVersion(Zip("bill.zip", "qd.xml", Bill), out string unzipped);
            Assert.Equal("qd.xml", Path.GetFileName(unzipped));
            Assert.Equal(Bill, File.ReadAllText(unzipped));
        }

        [Fact]
        public void GetEconZBFile_DecodesBase64ZipSection()
        {
            Init(zbEconType: "Jsslzb");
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
            AlvoRioQD.context.QDType = ((int)TBContext.EconType.DotZLib_Only).ToString();
            Assert.Equal("", AlvoRioQD.QDImportCheck(zlib));
            Assert.StartsWith("文件格式不正确", AlvoRioQD.QDImportCheck(xml));

            AlvoRioQD.context.QDType = ((int)TBContext.EconType.Xml).ToString();
            AlvoRioQD.context.TBQDVersion = "V2";
            QDBase template = Region("183", "", "TXXXXMZBFB");
            Assert.Equal("", template.QDImportCheck(xml));
            AlvoRioQD.context.TBQDVersion = "V3";
            Assert.StartsWith("当前清单格式版本为：V3", template.QDImportCheck(xml));
            Assert.Contains("省级资质清单", template.QDImportCheck(Write("b.xml", Bill.Replace("BV6.3.A", "BV6.3.B"))));

            Assert.Equal("", Region("196", "DQLiShui").QDImportCheck(xml));
            Assert.Equal("当前清单不是合法化的电子清单", Region("196", "DQLiShui").QDImportCheck(Write("n.xml", "<BidDocument/>")));

            QDBase attribute = Region("459");
            Assert.Equal("", attribute.QDImportCheck(Write("f.xml", "<r><file template=\"00310005\"/></r>")));
            Assert.Equal("非最新模板生成的标段文件", attribute.QDImportCheck(Write("g.xml", "<r><file template=\"1\"/></r>")));

            AlvoRioQD.context.TBQDVersion = "9.1";
            QDBase version = Region("343");
            Assert.Equal("", version.QDImportCheck(Write("v.xml", "<r><基本信息 企业版本号=\"9.1\"/></r>")));
            Assert.StartsWith("清单版本不正确", version.QDImportCheck(Write("w.xml", "<r><基本信息 企业版本号=\"9.0\"/></r>")));
        }

        [Fact]
        public void CheckQDXML_ValidatesAgainstTheAreaSchemaAndRewritesMessagesThroughTheCustomerDll()
        {
            string area = "t" + Guid.NewGuid().ToString("N");
            string xsdDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XSD", area, "1", "2");
            Directory.CreateDirectory(xsdDir);
            File.WriteAllText(Path.Combine(xsdDir, "Project.xsd"), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"Project\">" +
                "<xs:complexType><xs:attribute name=\"Code\" type=\"xs:int\" use=\"required\"/></xs:complexType></xs:element></xs:schema>");
            Directory.CreateDirectory(Path.Combine(dir, "customerdll"));
            File.Copy(typeof(QingBiaoTests).Assembly.Location, Path.Combine(dir, "customerdll", "Rewriter.dll"));
            TBContext.IsMockQD = true;
            TBContext.BinPathQD = dir;
            try
            {
                Init("1", "", area, "2");
                Assert.Equal("", AlvoRioQD.CheckQDXML("Rewriter", Write("ok.xml", "<Project Code=\"12\"/>")));
                string errors = AlvoRioQD.CheckQDXML("Rewriter", Write("bad.xml", "<Project Code=\"x\"/>"));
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
            Assert.Equal(new[] { "XSDExceptionCode", "viewer", "a.xml", "b.pdf", "zb", "1", "2", "" }, converter.Args);
        }

        [Fact]
        public void GenDQTable_CallsTheReportPluginWithTypeThenPath()
        {
            Init();
            Assert.Equal("XM1>" + Path.Combine(dir, "q.xml"), AlvoRioQD.GenDQTable(typeof(QingBiaoTests).Assembly.Location, Path.Combine(dir, "q.xml"), "XM1"));
        }

        [Fact]
        public void DoQingBiaoExt_WritesChapterValuesIntoTheBookmarkTable()
        {
            Init();
            QDBase export = Region("387", "DQTianTai");
            string db = AlvoRioQD.context.TemplateTmpPath + "Database.db";
            Sql(db, "create table AlvoRioQB_BM(BM,Bh,MarkecAutoID,uedit1); create table AlvorioQB_CommonInfo(a); create table epointqb_bm(a);" +
                "insert into AlvoRioQB_BM values('B1','1','M1',''),('B2','2','M2','old'); insert into AlvorioQB_CommonInfo values(1); insert into epointqb_bm values(1);");
            Directory.CreateDirectory(Path.Combine(dir, "tpl", "TemplateData", "Out"));
            Write(Path.Combine("tpl", "TemplateData", "Out", "G1qb.xml"), "<NewDataSet><T><BM>B1</BM><Bh>1</Bh><MarkecAutoID>M1</MarkecAutoID><chapter_value>3</chapter_value><ChapterName>Earthworks</ChapterName></T></NewDataSet>");
            export.DoQingBiaoExt();
            Assert.Equal("3|old|0|0", Sql(db, "select (select group_concat(uedit1,'|') from (select uedit1 from AlvoRioQB_BM order by BM)) || '|' || (select count(*) from AlvorioQB_CommonInfo) || '|' || (select count(*) from epointqb_bm)"));
        }

        [Fact]
        public void GetSpecialKeyValue_MatchesLockAndMachineRecordsToTheCompanyByTheirTimes()
        {
            Init();
            string xml = Write("k.xml", "<r><ProjectInfo InfoType=\"CompanyInfo\" WJGHSJ=\"t1,t2\" QDGHSJ=\"q3\"/>" +
                "<JMSGH WJGHSJ=\"t2\" QDGHSJ=\"q\" JMSXLH=\"L1\" JMSSYR=\"Ann\"/><JMSGH WJGHSJ=\"t9\" QDGHSJ=\"q3\" JMSXLH=\"L2\"/><JMSGH WJGHSJ=\"t8\" JMSXLH=\"L3\" JMSSYR=\"Bob\"/>" +
                "<SCDWYJ WJGHSJ=\"t1\" WKDZ=\"mac\" CPU=\"cpu\" YPXLH=\"disk\"/><SCDWYJ WJGHSJ=\"t7\" QDGHSJ=\"q7\" WKDZ=\"m2\"/></r>");
            Dictionary<string, string> keys = Region("411").GetSpecialKeyValue(xml);
            Assert.Equal("L1;L2", keys[""]);
            Assert.Equal("Ann", keys["<#JMSSYR#>"]);
            Assert.Equal("mac、cpu、disk", keys["<#NJXUHAO#>"]);
        }

        private static string Sql(string file, string sql)
        {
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
        public string[] Args;

        public void ConvertXML2PDF(string code, string viewer, string xml, string pdf, string zb, string xmType, string biaoDuanType, string area)
        {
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
            return "[" + code + "]" + message;
        }
    }
}
