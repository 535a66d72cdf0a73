// 001/005/006 TorveRex.Bizlogic under the client: the project file beneath every screen (new project from a tender
// file, open, clarification import, files in and out, save) for both regions, the bid file and its opening check,
// and PDF merging.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.global;
using Xunit;

namespace ClientTender.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection do not run in parallel, which these need because they
    /// share the TBContext singleton and overwrite the databases under the startup folder.
    /// </summary>
    [Collection("ClientBizlogic")]
    public class ClientBizlogicTests
    {
        /// <summary>
        /// One instance shared by every test, so a project opened by one test stays open until
        /// Start closes it.
        /// </summary>
        private static TBContext Context { get { return TBContext.Instance; } }

        /// <summary>The settings database of the client, its software area set to area (福建省 or 新疆), read.</summary>
        internal static void Start(string area)
        {
            // Each call overwrites both databases under the startup folder with the copies shipped
            // next to the test assembly, so every test starts from the same settings whatever an
            // earlier test changed.
            string dir = Path.Combine(Application.StartupPath, "BasicDB");
            Directory.CreateDirectory(dir);
            foreach (string db in new[] { "ZJOpenGC.db3", "Project.db3" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BasicDB", db), Path.Combine(dir, db), true);
            using (var conn = new SQLiteConnection("Data Source=" + Path.Combine(dir, "ZJOpenGC.db3")))
            {
                conn.Open();
                var cmd = new SQLiteCommand("update Frame_Config set ConfigValue=@v where ConfigName='SoftWareArea'", conn);
                cmd.Parameters.AddWithValue("@v", new AlvorioWinLib.Common.Trip3DES().EncryptString(area, "SoftWareArea"));
                cmd.ExecuteNonQuery();
            }
            // InitDB runs after the update above, so the settings it reads already hold the area
            // just written.
            BasicDB.Instance.InitDB();
            LorroLin.Context.UIContext.LoadRegion(area);
            // Closes a project an earlier test left open on the shared context before this test
            // creates or opens one.
            if (Context.ProjectFileInfo.CurrentProject != null)
                Context.ProjectFileInfo.CloseProject();
        }

        internal static string TempDir()
        {
            // Each call makes a new, uniquely named folder that nothing removes, so each test's
            // tender, project and output files stay apart from those of other tests.
            string dir = Path.Combine(Path.GetTempPath(), "clientbiz-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>The tenderer's encryption certificate in a tender file: the CA stand-in key's own, a real one.</summary>
        internal static readonly string TendererCert = AlvorioCaDotNet.AlvoRioCA.GetCAInstance(0).GetCertConext();

        /// <summary>
        /// UTF-8 and then Base64, the form in which the letter text goes into the FileBase64
        /// attribute.
        /// </summary>
        private static string B64(string text) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)); }

        /// <summary>PBZB.xml of a tender (or clarification, with another guid and letter text).</summary>
        internal static string Pbzb(string areaBM, string guid, string letter)
        {
            // The asserts trace these values into the project: BiaoDuanBM BD01 and BiaoDuanMC 一标段
            // come back as GCBH and GCMC, and TPL01 as UseZBTempCode. The letter text travels in
            // Base64 in the 投标函 entry at catalog 1.01 and is read back through GetFile. The two
            // TBFileMx entries give two TBFileForm rows, PSYS 施工方案 becomes the depth-2
            // TechTreeList node, and the KBInfo and ZBExInfo items reappear in TBYiLanBiao and
            // GetProjectInforEx.
            return "<XiangMuInfo XiangMuBM=\"P01\" XiangMuMC=\"测试项目\" BiaoDuanBM=\"BD01\" BiaoDuanMC=\"一标段\" BiaoDuanType=\"2\" JianSheDW=\"建设单位\""
                + " ZhaoBiaoDL=\"代理公司\" ProjectType=\"1\" UseZBTempCode=\"TPL01\" UseZBTempName=\"施工招标\" AreaName=\"" + areaBM + "\" ZBGuid=\"" + guid + "\" Version=\"1.0\">"
                + "<ZBRPublicKey CAType=\"1\">AQID</ZBRPublicKey><ZBREncryptPublicKey>" + TendererCert + "</ZBREncryptPublicKey>"
                + "<BiaoShu><PFMethod><PBBFSet PBBFCode=\"ZHPF\" TechAB=\"0\" IsAllowZGYS=\"0\" TechPFLX=\"1\" /></PFMethod>"
                + "<ZBFileTender><ZBFile FileName=\"招标文件.pdf\" RealName=\"招标文件\" FileType=\"1\" FileLX=\"1\" TenderLx=\"1\" TenderName=\"招标文件\" SignatureType=\"\" /></ZBFileTender>"
                + "<TBFileTender><TBFileMx FileName=\"投标函\" FileLx=\"5\" FileCatalog=\"1.01\" DisplayType=\"5\" IsNeedQianZhang=\"1\" FileBase64=\"" + B64(letter) + "\" />"
                + "<TBFileMx FileName=\"施工组织设计\" FileLx=\"2\" FileCatalog=\"1.02\" DisplayType=\"1\" IsNeedQianZhang=\"0\" /></TBFileTender></BiaoShu>"
                + "<TechPS><PS XH=\"1\" PSYS=\"施工方案\" MapUrl=\"1.02\" PFDMapDesp=\"0\" /></TechPS>"
                + "<KBInfo><Item MC=\"投标报价\" DW=\"元\" Type=\"0\" AttributeBeiZhu=\"\" /></KBInfo>"
                + "<ZBExInfo><Item KeyName=\"开标时间完整\" Value=\"2030-01-01 09:00\" /></ZBExInfo><JingJiBiao /></XiangMuInfo>";
        }

        /// <summary>
        /// A tender file as the region reads it: 新疆 the zip package itself, 福建省 the XML form (header elements, the
        /// package in FileData).
        /// </summary>
        internal static string TenderFile(string dir, string area, string root, string guid, string letter)
        {
            // The package is built in memory with two entries, PBZB.xml and a fake tender PDF
            // whose text ends with guid, so later asserts can tell the G0 tender's file from the
            // G1 clarification's.
            var ms = new MemoryStream();
            using (var zip = new ZipOutputStream(ms))
            {
                // AreaName is XJ for 新疆 and FJ for any other area.
                foreach (var e in new[] { Tuple.Create("PBZB.xml", Pbzb(area == "新疆" ? "XJ" : "FJ", guid, letter)), Tuple.Create("招标文件.pdf", "%PDF-1.4 tender " + guid) })
                {
                    // IsUnicodeText marks the entry name as UTF-8, so Chinese names such as
                    // 招标文件.pdf keep their characters in the archive.
                    zip.PutNextEntry(new ZipEntry(e.Item1) { IsUnicodeText = true });
                    byte[] bytes = Encoding.UTF8.GetBytes(e.Item2);
                    zip.Write(bytes, 0, bytes.Length);
                }
            }
            // The name is built from root and guid, for example ZBFileG0.zb. In the 福建省 form, root
            // is also the XML root element: ZBFile for a tender and DYFile for a clarification.
            string file = Path.Combine(dir, root + guid + ".zb");
            // For 新疆 the file holds the zip bytes as they are; the other branch wraps the same
            // package in Base64 inside FileData, after header elements repeating the section,
            // guid, version and keys.
            if (area == "新疆")
                File.WriteAllBytes(file, ms.ToArray());
            else
                File.WriteAllText(file, "<" + root + "><BiaoDuanName>一标段</BiaoDuanName><BiaoDuanNo>BD01</BiaoDuanNo><ZBGuid>" + guid + "</ZBGuid>"
                    + "<Version>1.0</Version><ZBRPublicKey CAType=\"1\">AQID</ZBRPublicKey><ZBREncryptPublicKey>" + TendererCert + "</ZBREncryptPublicKey>"
                    + "<FileData>" + Convert.ToBase64String(ms.ToArray()) + "</FileData></" + root + ">");
            return file;
        }

        /// <summary>New project from a tender file, as the new-project screen makes it; the project is then closed.</summary>
        internal static string NewProject(string area, string dir)
        {
            // The project file is named after the section, with the extension the settings
            // database gives.
            string project = Path.Combine(dir, "一标段" + BasicDB.Instance.ExtendFileName);
            // Context.Area comes from the region Start loaded, so Start must run first.
            ZBFileInfo zb = ZBFileInfo.CreateInstance(Context.Area, "");
            // The tender is read, its files are split out, and the project is built from it, in
            // that order. Its letter text, 投标函模板, is what later asserts read back.
            zb.InitFormFile(TenderFile(dir, area, "ZBFile", "G0", "投标函模板"));
            zb.SeparateZBFile();
            Context.ProjectFileInfo.CreateProject(project, zb);
            // Closed so that each test opens the project itself through OpenProject.
            Context.ProjectFileInfo.CloseProject();
            return project;
        }

        /// <summary>
        /// An empty path, which GetPDFFile returns once a PDF is deleted, maps to null instead of
        /// making ReadAllText throw.
        /// </summary>
        private static string Text(string file) { return file == "" ? null : File.ReadAllText(file); }

        [Theory]
        [InlineData("新疆", "TorveRex.Bizlogic.新疆.ProjectFileInfo")]
        [InlineData("福建省", "TorveRex.Bizlogic.福建省.ProjectFileInfo")]
        public void NewProjectFromTenderFileOpensWithItsFiles(string area, string regionClass)
        {
            Start(area);
            string dir = TempDir();
            string project = NewProject(area, dir);
            // The shared context holds a region-specific ProjectFileInfo subclass, chosen by the
            // area Start set.
            Assert.Equal(regionClass, Context.ProjectFileInfo.GetType().FullName);
            // The project is a zip opened with the class's password, and it must hold a .db3
            // entry.
            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(project) { Password = ProjectFileInfo.ZipPassword })
                Assert.Contains(zip.Cast<ZipEntry>(), e => e.Name.EndsWith(".db3"));

            Assert.True(Context.ProjectFileInfo.OpenProject(project));
            ProjectFileInfo pfi = Context.ProjectFileInfo;
            Assert.Equal("BD01", pfi.CurrentProject.GCBH);
            Assert.Equal("一标段", pfi.CurrentProject.GCMC);
            Assert.Equal("TPL01", pfi.CurrentProject.UseZBTempCode);
            Assert.True(Context.IsOpened && Context.CanExpQD);
            // GetFile returns a path to the extracted file; reading it proves that the G0 tender
            // PDF came through.
            Assert.Equal("%PDF-1.4 tender G0", Text(pfi.GetFile("招标文件", "-1", "1")));
            Assert.Equal("投标函模板", Text(pfi.GetFile("投标函", "1.01")));
            // Two rows, one for each TBFileMx in PBZB.xml.
            Assert.Equal(2, pfi.ExecuteToInt("select count(*) from TBFileForm"));
            Assert.Equal("施工方案", pfi.ExecuteToString("select NodeName from TechTreeList where NodeDepth=2"));
            Assert.Equal("投标报价", pfi.ExecuteToString("select MC from TBYiLanBiao"));
            Assert.Equal("2030-01-01 09:00", pfi.GetProjectInforEx("开标时间完整"));
            Assert.Contains("XiangMuBM=\"P01\"", File.ReadAllText(pfi.PbzbPath));
            if (area == "福建省")
            {
                // An empty header element before BiaoDuanName does not hide the name.
                string tender = TenderFile(dir, area, "ZBFile", "G2", "");
                File.WriteAllText(tender, File.ReadAllText(tender).Replace("<BiaoDuanName>", "<Version/><BiaoDuanName>"));
                ZBFileInfo zb = ZBFileInfo.CreateInstance(area, "");
                zb.InitFormFile(tender);
                Assert.Equal("一标段", zb.BiaoDuanMC);
            }
        }

        [Theory]
        [InlineData("新疆")]
        [InlineData("福建省")]
        public void ClarificationFileReplacesTheChangedMaterial(string area)
        {
            Start(area);
            string dir = TempDir();
            Assert.True(Context.ProjectFileInfo.OpenProject(NewProject(area, dir)));
            // A second tender file, with root DYFile, guid G1 and a new letter text, prepared the
            // same way as a tender.
            ZBFileInfo dy = ZBFileInfo.CreateInstance(Context.Area, "");
            dy.InitFormFile(TenderFile(dir, area, "DYFile", "G1", "答疑后的投标函"));
            dy.SeparateZBFile();
            // Rows name a material by RealName and FileCatalog; the 投标函 row at 1.01 is the one
            // whose new text is asserted.
            DataTable changes = new DataTable();
            changes.Columns.Add("NeedChange", typeof(bool));
            foreach (string column in new[] { "RealName", "FileCatalog", "DisplayType", "ChangeDesc" })
                changes.Columns.Add(column);
            // A changed file listed first that the clarification does not hold leaves the later ones to be replaced.
            changes.Rows.Add(true, "其他材料", "1.05", "5", "新增");
            changes.Rows.Add(true, "投标函", "1.01", "5", "修改");
            // The 1 here matches the index under which GetFile later finds the clarification's
            // tender PDF (G1), while index 0 still gives the original tender's (G0).
            Context.ProjectFileInfo.ImportDYFile(dy, 1, changes);

            ProjectFileInfo pfi = Context.ProjectFileInfo;
            Assert.Equal("答疑后的投标函", Text(pfi.GetFile("投标函", "1.01")));
            Assert.Equal("%PDF-1.4 tender G1", Text(pfi.GetFile("招标文件", "-1", "1", true, 1)));
            Assert.Equal("%PDF-1.4 tender G0", Text(pfi.GetFile("招标文件", "-1", "1", true, 0)));
            // PbzbPath moves to the clarification's PBZB.xml, whose path carries G1.
            Assert.Contains("G1", pfi.PbzbPath);
        }

        [Fact]
        public void SavedProjectKeepsItsMaterialsAndTheirPdf()
        {
            Start("新疆");
            string dir = TempDir();
            string project = NewProject("新疆", dir);
            ProjectFileInfo pfi = Context.ProjectFileInfo;
            Assert.True(pfi.OpenProject(project));
            string doc = Path.Combine(dir, "业绩.txt");
            File.WriteAllText(doc, "业绩证明");
            // The same text file is stored as material 业绩证明 at 1.03 and over the letter at 1.01,
            // and a separate PDF is attached to 1.03. All of this must survive SaveProject,
            // CloseProject and a fresh OpenProject.
            pfi.SaveFile("业绩证明", "1.03", doc, "0");
            File.WriteAllText(doc + ".pdf", "%PDF-1.4 业绩");
            pfi.SavePDF("业绩证明", "1.03", doc + ".pdf");
            pfi.SaveFile("投标函", "1.01", doc, "0");
            pfi.SaveProject(project);
            pfi.CloseProject();

            Assert.True(pfi.OpenProject(project));
            Assert.Equal("业绩证明", Text(pfi.GetFile("业绩证明", "1.03")));
            Assert.Equal("%PDF-1.4 业绩", Text(pfi.GetPDFFile("业绩证明", "1.03")));
            // The letter now holds 业绩证明 instead of the template text 投标函模板 it came with.
            Assert.Equal("业绩证明", Text(pfi.GetFile("投标函", "1.01")));
            Assert.True(pfi.ContainsFile("业绩证明", "1.03", "0"));
            // DeleteFiles removes the material and its PDF together; GetPDFFile then gives an
            // empty string rather than a path.
            pfi.DeleteFiles("业绩证明", "1.03");
            Assert.False(pfi.ContainsFile("业绩证明", "1.03", "0"));
            Assert.Equal("", pfi.GetPDFFile("业绩证明", "1.03"));
        }

        [Fact]
        public void DamagedFilesAreRefused()
        {
            Start("新疆");
            string dir = TempDir();
            string bad = Path.Combine(dir, "bad.zb");
            File.WriteAllText(bad, "no package");
            // Assert.Throws needs exactly System.Exception, not a subtype. The tender reader
            // rejects text that is no package with a message containing 不是招标文件, and OpenProject on
            // the same file reports 文件已经损坏!
            Exception ex = Assert.Throws<Exception>(() => ZBFileInfo.CreateInstance(Context.Area, "").InitFormFile(bad));
            Assert.Contains("不是招标文件", ex.Message);
            ex = Assert.Throws<Exception>(() => Context.ProjectFileInfo.OpenProject(bad));
            Assert.Equal("文件已经损坏!", ex.Message);
        }

        [Fact]
        public void BidFileSplitsAndImportsForTheOpeningCheck()
        {
            Start("新疆");
            string dir = TempDir();
            ProjectFileInfo pfi = Context.ProjectFileInfo;
            Assert.True(pfi.OpenProject(NewProject("新疆", dir)));
            string pdf = Path.Combine(dir, "letter.pdf");
            File.WriteAllText(pdf, "%PDF-1.4 letter");
            // Gives the letter a PDF, which the BinFile assert below reads back out of the check
            // database.
            pfi.SavePDF("投标函", "1.01", pdf);
            // Opening-table values go in as key/value rows; 投标报价 with 100 is expected back in
            // KBYLB of the check database.
            DataTable kb = new DataTable();
            kb.Columns.Add("key");
            kb.Columns.Add("value");
            kb.Rows.Add("投标报价", "100");
            // The tenderer unit name becomes the whole content of the sign file that SeparateBS
            // writes.
            Context.TBDW = "投标单位";

            string tb = Path.Combine(dir, "TB.xml");
            // DZLB generation writes the materials into TB.xml. SeparateBS then splits it into
            // four files and returns their paths through the out parameters.
            Context.BiaoShuManage.genType = BiaoShuManage.GenType.DZLB;
            Context.BiaoShuManage.CreatXMLFiles(tb, kb);
            KaiBiaoManage kbm = new KaiBiaoManage(Context);
            string manifest, bs, noSign, sign;
            kbm.SeparateBS(tb, Path.Combine(dir, "kb"), out manifest, out bs, out noSign, out sign);
            Assert.Equal("投标单位", File.ReadAllText(sign));
            string check = Path.Combine(dir, "123.db3");
            // Imports the bid part and the unsigned part into a new database at check, which is
            // then read through Alvorio.Data.DB.
            kbm.ImportBiaoShu(bs, noSign, check);
            var db = new Alvorio.Data.DB(check, "", Alvorio.Data.ProviderType.Sqlite);
            // Ordering by FileCatalog puts 1.01 before 1.02, so the rows come as 投标函 then 施工组织设计.
            // BinFile is stored compressed, and Inflate restores the letter's PDF bytes.
            DataView files = db.ExecuteDataView("select RealName, BinFile from TBFileTender order by FileCatalog");
            Assert.Equal(new[] { "投标函", "施工组织设计" }, files.Cast<DataRowView>().Select(r => r[0].ToString()));
            Assert.Equal("%PDF-1.4 letter", Encoding.UTF8.GetString(BiaoShuManage.Inflate((byte[])files[0][1])));
            Assert.Equal("100", db.ExecuteToString("select value from KBYLB"));
            db.CloseConn();

            // JJ generation on the same inputs writes a TBFileTender table with no rows; reading
            // with ReadSchema gives the table from its schema, so its row count can be checked
            // even when empty.
            Context.BiaoShuManage.genType = BiaoShuManage.GenType.JJ;
            Context.BiaoShuManage.CreatXMLFiles(tb, kb);
            DataSet jj = new DataSet();
            jj.ReadXml(tb, XmlReadMode.ReadSchema);
            Assert.Equal(0, jj.Tables["TBFileTender"].Rows.Count);
            // A plain PDF is not a bid file, so SeparateBS must throw on it.
            Assert.ThrowsAny<Exception>(() => kbm.SeparateBS(pdf, Path.Combine(dir, "kb2"), out manifest, out bs, out noSign, out sign));
        }

        [Fact]
        public void MaterialsBecomePdfAndMergeIntoTheBidPreview()
        {
            string dir = TempDir();
            // ConvertFile2PDF returns an empty string on success and an error text otherwise. The
            // .txt materials convert, while the .docx is expected to fail with a text mentioning
            // Office.
            ZtbFileExternalProxy proxy = new ZtbFileExternalProxy();
            string[] pdfs = new string[2];
            for (int i = 0; i < 2; i++)
            {
                File.WriteAllText(Path.Combine(dir, i + ".txt"), "材料" + i);
                pdfs[i] = Path.Combine(dir, i + ".pdf");
                Assert.Equal("", proxy.ConvertFile2PDF(Path.Combine(dir, i + ".txt"), pdfs[i], true));
            }
            File.WriteAllText(Path.Combine(dir, "a.docx"), "word");
            Assert.Contains("Office", proxy.ConvertFile2PDF(Path.Combine(dir, "a.docx"), Path.Combine(dir, "a.pdf"), true));

            string merged = Path.Combine(dir, "bid.pdf");
            // Each file element carries an id, a bname and the PDF path as its text.
            string list = "<file id='0' bname='投标函'>" + pdfs[0] + "</file><file id='1' bname='业绩'>" + pdfs[1] + "</file>";
            Assert.Equal("", MergePdfFiles.MergePDF(merged, list, false, true, "", ""));
            string pdf = Encoding.GetEncoding("iso-8859-1").GetString(File.ReadAllBytes(merged));
            // The [^s] after Page skips the /Pages tree node, so 2 counts one page per merged
            // file, and /Outlines shows that the merged file got an outline.
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(pdf, @"/Type\s*/Page[^s]").Count);
            Assert.Contains("/Outlines", pdf);
            // A list naming a missing file returns a text starting with 文件不存在 rather than
            // throwing; this list is wrapped in a files element, unlike the one above.
            Assert.StartsWith("文件不存在", MergePdfFiles.MergePDF(merged, "<files><file id='0' bname='缺'>" + dir + "/none.pdf</file></files>", false, false, "", ""));
        }
    }
}
