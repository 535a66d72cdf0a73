/*
 * Drives MinonorSaaSClient end to end against a local gateway that the constructor starts. Each
 * fact builds request objects, calls one or more client methods, and checks the header code and
 * payload fields. Ok is the common success gate: it asserts header code "200" and hands the object
 * back so calls can chain. Helpers write throwaway files (UTF-8 tender text, a hand-built PDF,
 * blank PNGs) to the temp folder and pass their paths, bytes or URIs. A fresh id per instance keys
 * the stored records, so each set-then-get pair reads back its own data. Tests that edit the first
 * client's settings restore them in finally.
 */
using Alvorio.Minonor.Api.MinonorSaas;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.ztb.api.client.config;
using Alvorio.Minonor.Api.ztb.api.client.utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>Part 008: each job of MinonorSaaSClient against the gateway stand-in (stubs/MinonorGateway).</summary>
public class MinonorSaasTests
{
    /// <summary>
    /// The sensitive-word tests assert character offsets into this exact text, so any edit shifts
    /// them. The offsets are zero-based UTF-16 indexes: "第一章 招标公告" is 8 characters, plus the
    /// newline, then 本项目, so 指定品牌 starts at 12 and 本地企业 at 28.
    /// </summary>
    private const string Tender = "第一章 招标公告\n本项目指定品牌为甲公司产品，投标人须为本地企业。\n第二章 资格要求\n注册资本不低于5000万元。投标单位：示例建设有限公司。";
    /// <summary>
    /// xUnit builds a new instance for every fact, so each test gets its own client and id.
    /// </summary>
    private readonly MinonorSaaSClient c = new MinonorSaaSClient();
    /// <summary>
    /// The "N" format gives 32 hex digits without dashes. This value serves as datarowguid,
    /// datakey, credit code and section guid, so records from different tests do not collide.
    /// </summary>
    private readonly string id = Guid.NewGuid().ToString("N");

    /// <summary>
    /// Runs before every fact because the constructor runs once per test instance.
    /// </summary>
    public MinonorSaasTests() { MinonorGateway.Gateway.Start(); }

    private static MinonorSaaSObject Ok(MinonorSaaSObject o)
    {
        // The failure message carries the gateway's code and text, so a refused call shows its
        // reason.
        Assert.True(o.getHeader().getCode() == "200", o.getHeader().getCode() + " " + o.getHeader().getText());
        return o;
    }

    private static string Temp(string name, byte[] bytes)
    {
        // The GUID prefix keeps concurrent tests from overwriting each other, e.g. "<32
        // hex>tender.txt". Files are left in the temp folder.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);
        File.WriteAllBytes(path, bytes);
        return path;
    }

    private static string TenderFile() { return Temp("tender.txt", Encoding.UTF8.GetBytes(Tender)); }

    private static string PdfFile(int pages)
    {
        // Page objects are numbered from 3, after the catalog (1) and the page tree (2). For pages
        // = 3 the Kids array is "3 0 R 4 0 R 5 0 R" and Count is 3.
        string kids = string.Join(" ", Enumerable.Range(0, pages).Select(i => (3 + i) + " 0 R"));
        return Temp(".pdf", Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n2 0 obj<</Type/Pages/Kids[" + kids + "]/Count " + pages + ">>endobj\n"
            + string.Concat(Enumerable.Range(0, pages).Select(i => (3 + i) + " 0 obj<</Type/Page/Parent 2 0 R>>endobj\n")) + "trailer<</Root 1 0 R>>\n%%EOF\n"));
    }

    private static string PngFile(int width, int height)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
        // A new Bitmap is blank, so only its width and height carry information for the OCR and
        // attachment checks.
        using (Bitmap bmp = new Bitmap(width, height)) bmp.Save(path, ImageFormat.Png);
        return path;
    }

    [Fact]
    public void SensitiveWordsAndGarbledText()
    {
        // This synchronous check runs on inline Tender text. The gateway reports each hit as
        // content plus offset.
        SensitiveRequest req = new SensitiveRequest(id, "001", "示例项目", Tender, null, true, null);
        List<SensitiveObject> words = Ok(c.checkSensitive(req)).getSensitivelst();
        Assert.Equal(new[] { "指定品牌@12", "本地企业@28" }, words.Select(w => w.getContent() + "@" + w.getPosition()));
        req.setCheckGarbled("1");
        // Comparing the count only proves that both words are still found.
        Assert.Equal(2, Ok(c.checkSensitive(req)).getSensitivelst().Count); // clean text: the garbled check passes on to the word check
        // The emoji is a surrogate pair occupying indexes 3 and 4. That puts the comma at 5, 方块 at
        // 6–7, □ at 8 and the first ? at 9, matching the expected positions.
        req.setCheckcontent("联系人😄，方块□????");
        Assert.Equal(new[] { "😄@3", "□@8", "????@9" }, Ok(c.checkSensitive(req)).getGarbledlst().Select(g => g.getValue() + "@" + g.getPosition()));
        // This asynchronous form sends a file path instead of inline text, under its own
        // datarowguid. The check returns no word list; the words arrive later through
        // getSensitiveList on the same request.
        SensitiveRequest async = new SensitiveRequest(id + "a", "001", "示例项目", null, "tender.txt", false, TenderFile());
        Assert.Null(Ok(c.checkSensitive(async)).getSensitivelst());
        Assert.Equal(2, Ok(c.getSensitiveList(async)).getSensitivelst().Count);
        // Dropping the third constructor argument alone turns the reply into code "10" instead of
        // "200".
        Assert.Equal("10", c.checkSensitive(new SensitiveRequest(id, "001", null, Tender, null, true, null)).getHeader().getCode());
    }

    [Fact]
    public void ProhibitedContent()
    {
        NegativeRequest req = new NegativeRequest();
        req.setDatarowguid(id); req.setFilename("tender.txt"); req.setFiletype("txt"); req.setIndustrytype("JSGC"); req.setFilepath(TenderFile());
        Assert.Equal("005", c.getNegativeList(req).getHeader().getCode()); // not checked yet
        // checkNegative must come before getNegativeList for the same datarowguid, otherwise the
        // reply is "005".
        Ok(c.checkNegative(req));
        // Two rule numbers come back in this order, while getNegativeInfo returns four detail
        // entries for the same file.
        Assert.Equal(new[] { "N001", "N004" }, Ok(c.getNegativeList(req)).getNegativelst().Select(n => n.getNegativeno()));
        Assert.Equal(4, Ok(c.getNegativeInfo(req)).getNegativeInfolst().Count);
        Ok(c.checkYSHJNegative(req));
        List<NegativeYSHJObject> yshj = Ok(c.getYSHJNegativeList(req)).getNegativeYSHJlst();
        // The YSHJ variant attaches each finding to its chapter heading, one finding per chapter
        // of Tender. The original text of the second one lacks the sentence's final full stop.
        Assert.Equal(new[] { "第一章 招标公告", "第二章 资格要求" }, yshj.Select(n => n.getChaptertitle()));
        Assert.Equal("注册资本不低于5000万元", yshj[1].getOriginals());
    }

    [Fact]
    public void TemplateCheck()
    {
        ModelTempRequest req = new ModelTempRequest();
        req.setDatarowguid(id); req.setFilename("tender.txt"); req.setFiletype("txt"); req.setIndustrytype("JSGC"); req.setModeltempname("ZB001"); req.setFilepath(TenderFile());
        Ok(c.CheckModelTemp(req));
        SensitiveRequest get = new SensitiveRequest();
        get.setDatarowguid(id);
        // The stored result is read back with a SensitiveRequest that carries only the
        // datarowguid. The template name appears as a path segment of the URL.
        Assert.Contains("/ZB001/", Ok(c.GetModelTempList(get)).getModeltemplst()[0].getUrl());
    }

    [Fact]
    public void Ocr()
    {
        OcrCheckRequest req = new OcrCheckRequest();
        req.setPictype("PNG"); req.setTemplatetype("A001"); req.setFilepath(PngFile(120, 80));
        // scanfileinfo is raw JSON text, so this substring match also depends on key order and the
        // absence of spaces.
        Assert.Contains("\"width\":120,\"height\":80", Ok(c.checkOcr(req)).getOcrCheckObject().getScanfileinfo());
        req.setPictype("gif");
        // Only the declared pictype changes (the file is still a PNG), yet the reply becomes code
        // "6".
        Assert.Equal("6", c.checkOcr(req).getHeader().getCode());
    }

    [Fact]
    public void PdfCheck()
    {
        string pdf = PdfFile(3);
        // The one Contain entry is filled in next. "Catalog" occurs in the hand-built PDF's text,
        // which is why "found" comes back true.
        PDFCheckRequest req = new PDFCheckRequest("001", "pdf", "P001", null, pdf, false, new List<Contain> { new Contain() }, id, null, false);
        req.getContains()[0].setName("目录"); req.getContains()[0].setContain("Catalog");
        string sync = Ok(c.checkPDF(req)).getPdfCheckObject().getScanfileinfo();
        // Unlike the OCR reply, this JSON has a space after the colon; the assertions match that
        // spacing exactly.
        Assert.Contains("\"pages\": 3", sync);
        Assert.Contains("\"found\": true", sync);
        // The async result is fetched by the request's datakey, and its scanfileinfo echoes that
        // key.
        Ok(c.checkPDFAsync(req));
        Assert.Contains(id, Ok(c.getAsyncPDFResult(req)).getPdfCheckObject().getScanfileinfo());
        // The request now carries both the 3-page file path and a base64 stream of a 2-page PDF
        // under a new datakey. The expected 2 pages show that the stream is what gets read.
        req.setFilestream(Convert.ToBase64String(File.ReadAllBytes(PdfFile(2))));
        req.setDatakey(id + "b");
        Ok(c.checkPDFBatchAsync(new List<PDFCheckRequest> { req }));
        Assert.Contains("\"pages\": 2", Ok(c.getAsyncPDFResult(req)).getPdfCheckObject().getScanfileinfo());
        PDFCheckRequest byUrl = new PDFCheckRequest("001", "pdf", "P001", null, null, false, req.getContains(), id + "u", new Uri(pdf).AbsoluteUri, false);
        Ok(c.checkPDFBatchAsync(new List<PDFCheckRequest> { req, byUrl }));
        Assert.Contains("\"pages\": 3", Ok(c.getAsyncPDFResult(byUrl)).getPdfCheckObject().getScanfileinfo());
        // The OCR template code A001 is rejected by the PDF check with code "7".
        req.setTemplatetype("A001");
        Assert.Equal("7", c.checkPDF(req).getHeader().getCode());
    }

    [Fact]
    public void Similarity()
    {
        SimilarityBatchRequest req = new SimilarityBatchRequest();
        req.setBiaoduanguid(id);
        // Two bidding units, each with one file whose base64 stream is just its own name. Only the
        // success header is checked.
        req.setDanweiinfos(new[] { "施工方案一", "施工方案二" }.Select(t =>
        {
            DanWeiInfo d = new DanWeiInfo();
            d.setDanweiname(t);
            Alvorio.Minonor.Api.MinonorSaas.domain.FileInfo f = new Alvorio.Minonor.Api.MinonorSaas.domain.FileInfo();
            f.setStream(Convert.ToBase64String(Encoding.UTF8.GetBytes(t)));
            d.setFileinfos(new List<Alvorio.Minonor.Api.MinonorSaas.domain.FileInfo> { f });
            return d;
        }).ToList());
        Ok(c.checkBatchSimilarity(req));
    }

    [Fact]
    public void SealConversionAndFaceCompare()
    {
        string pdf = PdfFile(1);
        // sealLeftUpY is left at 0, so the expected suffix reads 10,0,100,60: left-up X, left-up
        // Y, right-down X, right-down Y.
        SealRequest seal = new SealRequest { fileurl = new Uri(pdf).AbsoluteUri, needSeal = true, sealLeftUpX = 10, sealRightDownX = 100, sealRightDownY = 60 };
        SealObject found = Ok(c.getSealByPDF(seal)).getSealObject();
        Assert.EndsWith(":10,0,100,60", found.getSeal());
        // No sign options are set, and the sign field comes back as an empty string, not null.
        Assert.Equal("", found.getSign());
        MutualConversionWithPDFAndWordRequest conv = new MutualConversionWithPDFAndWordRequest();
        // Conversion type "1" on a pdf input yields a .docx download, read back under the same
        // conversionguid.
        conv.setConversionguid(id); conv.setConversiontype("1"); conv.setFiletype("pdf"); conv.setFilepath(pdf);
        Ok(c.mutualConversionWithPDFAndWord(conv));
        Assert.EndsWith(".docx", Ok(c.getConversionPDFOrWord(conv)).getConversionPDFOrWordObject().getDownloadurl());
        CompareFaceRequest face = new CompareFaceRequest();
        // Two blank images of different sizes; the expected result is "0".
        face.setImagebase64a(Convert.ToBase64String(File.ReadAllBytes(PngFile(20, 20))));
        face.setImagebase64b(Convert.ToBase64String(File.ReadAllBytes(PngFile(20, 30))));
        MinonorSaaSObject compared = Ok(c.compareFace(face));
        Assert.Equal("0", compared.getCompareFaceObject().getResult());
        // The expected validity is 31 December of the current year, so this assertion follows the
        // machine clock.
        Assert.Equal(DateTime.Today.Year + "-12-31", compared.getBaseObject().getTermofvalidity());
    }

    [Fact]
    public void BidFileCheckAndKeyInfoExcel()
    {
        TBFileCheckApplyRequest req = new TBFileCheckApplyRequest();
        req.setFileguid(id); req.setFilename("tender.txt"); req.setFiletype("txt"); req.setUploadtype("1"); req.setUrl(TenderFile());
        TBFileCheckApplyExtInfo ext = new TBFileCheckApplyExtInfo();
        // This unit name differs from the bidding unit named in Tender. The danwei check point
        // later reports it as abnormal content.
        ext.setDanweiname("另一家公司");
        req.setExtinfo(ext);
        string apply = Ok(c.tbFileCheck(req)).getTbFileCheckApplyInfoObject().getApplyguid();
        // Listing with the same request returns exactly one application, the one just created.
        Assert.Equal(apply, Ok(c.getTBFileCheckList(req)).getTbFileCheckApplyInfoObjects().Single().getApplyguid());
        TBFileCheckPointRequest points = new TBFileCheckPointRequest();
        points.setApplyguid(apply);
        // Exactly three of the returned check points have status "2".
        Assert.Equal(3, Ok(c.getTBFileCheckPointList(points)).getTbFileCheckPointListObject().getCheckPointInfoObjects().Count(p => p.getCheckstatus() == "2"));
        TBFileCheckResultRequest result = new TBFileCheckResultRequest();
        result.setApplyguid(apply); result.setCheckpointguid("danwei");
        Assert.Contains("另一家公司", Ok(c.getTBFileCheckResult(result)).getTbFileCheckResultListObject().getCheckResultInfoObjects().Single().getAbnormalcontentlist());
        BZExcelRequest excel = new BZExcelRequest();
        excel.setFileguid(id);
        // The key-info workbook is looked up by the same fileguid used in tbFileCheck, so it needs
        // that upload first. The payload is a base64 xlsx zip, and the test reads the first
        // sheet's XML to find a Tender phrase.
        byte[] xlsx = Convert.FromBase64String(Ok(c.getZbKeyInfoFile(excel)).getBZExcelObject().getFileContent());
        using (ZipArchive zip = new ZipArchive(new MemoryStream(xlsx)))
        using (StreamReader sheet = new StreamReader(zip.GetEntry("xl/worksheets/sheet1.xml").Open()))
            Assert.Contains("指定品牌", sheet.ReadToEnd());
    }

    [Fact]
    public void ScoringAssistance()
    {
        TPAssistBidCalRequest cal = new TPAssistBidCalRequest();
        cal.setDatakey(id); cal.setProjectguid(id); cal.setBidsectionguid("bd"); cal.setTenderguid("tb");
        // The two atom scores sum to 12.5 + 30 = 42.5, which is the value both the calculation and
        // the later read return.
        cal.setAssessstructuredata("[]"); cal.setAssessatomevaldata("[{\"score\":12.5},{\"score\":30}]"); cal.setAssessitemcode(new ArrayList { "GC_Item_Price" });
        Assert.Contains("\"value\": 42.5", Ok(c.calFormualData(cal)).getTpassistBidCalObject().getData());
        // The stored result is read back by datakey, so this call must follow calFormualData.
        Assert.Contains("\"value\": 42.5", Ok(c.getFormualData(cal)).getTpassistBidCalObject().getData());
        TPAssistBidPFDRequest pfd = new TPAssistBidPFDRequest();
        pfd.setProjectguid(id); pfd.setAssessitemcode(new ArrayList { "GC_Item_Price" });
        TPAssistBidPFDObject info = Ok(c.getPFDInfo(pfd)).getTpassistBidPFDObject();
        Assert.Equal("1", info.getEnable());
        // The PFD info for this project lists the datakey used by the calculation above.
        Assert.Equal(id, (string)info.getPFDInfo()[0]["datakeys"][0]);
    }

    [Fact]
    public void OnlineHelpSendsSm4SealedQuestion()
    {
        // With the configured IV the sealed question is accepted.
        Ok(c.sendGuid(new GuidRequest("user-1", "CA锁登录失败怎么办？")));
        // The first configured client's settings are changed in place, so the original IV is saved
        // and put back in finally.
        ApiClientProperties.Client client = HttpUtil4Api.getApiClientProperties().getClients()[0];
        string iv = client.getEpaasClientIv();
        try
        {
            // A different 16-character IV seals the question in a way the gateway cannot read.
            client.setEpaasClientIv("XXXXXXXXXXXXXXXX");
            Assert.Equal("0", c.sendGuid(new GuidRequest("user-1", "CA锁登录失败怎么办？")).getHeader().getCode()); // the gateway cannot open it
        }
        finally { client.setEpaasClientIv(iv); }
    }

    /// <summary>
    /// Builds a lookup by credit code with a page size and one order-by entry on sortfield with
    /// sort value 1.
    /// </summary>
    private EnterpriseRequest Query(string credit, int pageSize, string sortfield)
    {
        ConditionObject cond = new ConditionObject();
        cond.setPageSize(pageSize);
        OrderBy order = new OrderBy();
        order.setSortfield(sortfield); order.setSort(1);
        GridObject grid = new GridObject();
        grid.setOrderByList(new List<OrderBy> { order });
        return new EnterpriseRequest(credit, "1", cond, grid);
    }

    private static string Record(string name, string credit)
    {
        // Writes the name into both legal_name and danweiname, and the credit code into both
        // legal_code and unit_code, as a JSON record string.
        return "{\"legal_name\":\"" + name + "\",\"danweiname\":\"" + name + "\",\"legal_code\":\"" + credit + "\",\"unit_code\":\"" + credit + "\"}";
    }

    [Fact]
    public void CompanyProfileSetThenGet()
    {
        // Fourteen profile categories, each with its setter, its getter and a selector for the
        // EnterpriseList member that category should fill.
        var pairs = new (Func<SetEnterpriseRequest, MinonorSaaSObject> set, Func<EnterpriseRequest, MinonorSaaSObject> get, Func<EnterpriseList, object> item)[] {
            (c.setDanWeiBasicInfo, c.getDanWeiBasicInfo, e => e.getLeaglPersonBase()), (c.setZiZhiInfo, c.getZiZhiInfo, e => e.getZizhi()),
            (c.setZhiYeZiGeInfo, c.getZhiYeZiGeInfo, e => e.getQualiPerson()), (c.setCaiWuReportInfo, c.getCaiWuReportInfo, e => e.getEnterpriseFinance()),
            (c.setBianGengSQInfo, c.getBianGengSQInfo, e => e.getDisclosure()), (c.setEvaluateInfo, c.getEvaluateInfo, e => e.getEvaluation()),
            (c.setPeopleBlackInfo, c.getPeopleBlackInfo, e => e.getPunishInfoPerson()), (c.setZhengShuInfo, c.getZhengShuInfo, e => e.getCertInfo()),
            (c.setBlackList, c.getBlackList, e => e.getBlacklist()), (c.setUnitBlackInfo, c.getUnitBlackInfo, e => e.getAwardInfo()),
            (c.setYeJiInfo, c.getYeJiInfo, e => e.getUnitAchievement()), (c.setZbrExtendInfo, c.getZbrExtendInfo, e => e.getLeaglPersonBaseE11()),
            (c.setZbdlExtendInfo, c.getZbdlExtendInfo, e => e.getLeaglPersonBaseE18()), (c.setTbrExtendInfo, c.getTbrExtendInfo, e => e.getLeaglPersonBaseE13()) };
        foreach (var p in pairs)
        {
            // Every category stores the same record under id and "row". The total of "1" per
            // getter shows that categories are counted apart.
            Ok(p.set(new SetEnterpriseRequest(id, "row", Record("示例建设有限公司", id))));
            EnterpriseObject got = Ok(p.get(Query(id, 10, "legal_name"))).getEnterpriseObject();
            Assert.Equal("1", got.getTotalCount());
            Assert.NotNull(p.item(got.getEnterpriseLists().Single()));
        }
        // A second row under the same credit code makes two records. With page size 1 the total
        // page count is "2", and sorting by legal_name puts the first-stored name on page one.
        Ok(c.setDanWeiBasicInfo(new SetEnterpriseRequest(id, "row2", Record("乙公司", id))));
        EnterpriseObject page = Ok(c.getDanWeiBasicInfo(Query(id, 1, "legal_name"))).getEnterpriseObject();
        Assert.Equal("2", page.getTotalPage());
        Assert.Equal("示例建设有限公司", page.getEnterpriseLists().Single().getLeaglPersonBase().getLEGAL_NAME());
        // A null record is refused with code "10".
        Assert.Equal("10", c.setZiZhiInfo(new SetEnterpriseRequest(id, "row", null)).getHeader().getCode());
    }

    [Fact]
    public void CompanyProfileAttachments()
    {
        Ok(c.setDanWeiBasicInfo(new SetEnterpriseRequest(id, "row", Record("示例建设有限公司", id))));
        // The attachment is a 10×10 PNG filed with code YYZZ against the basic-info record stored
        // just before.
        Ok(c.addAttachInfo(new AddSpaceAttachRequest(id, "1", "100", "YYZZ", "营业执照", null, PngFile(10, 10))));
        AttachListObject attach = Ok(c.getDanWeiBasicInfo(Query(id, 10, "legal_name"))).getEnterpriseObject().getEnterpriseLists()[0].getAttachListObjects().Single();
        Assert.Equal("YYZZ", attach.getAttachInfo().getCheckResult().getAttachCode());
        Assert.Contains("营业执照", attach.getAttachInfo().getCheckResult().getCheckResult());
        // This compares lengths with a freshly encoded 10×10 blank PNG, so it relies on Bitmap
        // producing the same byte count each time.
        Assert.Equal(File.ReadAllBytes(PngFile(10, 10)).Length, Convert.FromBase64String(attach.getAttachstream()).Length);
        DelSpaceAttachRequest del = new DelSpaceAttachRequest(id, "1", "100", new List<string> { attach.getAttachInfo().getAttachGuid() });
        Ok(c.delAttachInfo(del));
        Assert.Empty(Ok(c.getDanWeiBasicInfo(Query(id, 10, "legal_name"))).getEnterpriseObject().getEnterpriseLists()[0].getAttachListObjects());
        // A second delete of the same guid gets code "0" instead of success.
        Assert.Equal("0", c.delAttachInfo(del).getHeader().getCode());
    }

    [Fact]
    public void ChainRecordsTracingAndCluster()
    {
        // Adding id to the name lets GetChainDanWei pick out this test's record among all stored
        // units.
        Ok(c.setDanWeiBasicInfo(new SetEnterpriseRequest(id, "row", Record("示例建设有限公司" + id, id))));
        Ok(c.setYeJiInfo(new SetEnterpriseRequest(id, "row", Record("示例建设有限公司", id))));
        // first 0 and pageSize 1000 request one large page; the second query below uses pageSize 1
        // and gets exactly one row.
        ChainRequest all = new ChainRequest("{\"first\":0,\"pageSize\":1000}", "{\"orderby\":[]}");
        Assert.Contains(Ok(c.GetChainDanWei(all)).getDanweibasiclst(), d => d.getLegal_name() == "示例建设有限公司" + id && d.getDatakey() == id);
        Assert.NotEmpty(Ok(c.getChainJSGCZhongBiao(all)).getJsgcdwzblst());
        Assert.NotEmpty(Ok(c.getChainJSGCContract(all)).getJsgccontractlst());
        Ok(c.getChainZFCGZhongBiao(all));
        Assert.Single(Ok(c.GetChainDanWei(new ChainRequest("{\"first\":0,\"pageSize\":1}", "{}"))).getDanweibasiclst());
        // The trace for unit_code yields one entry. One of its sources names the basic-info table
        // suffixed with this test's id.
        List<TracingSourceObject> traced = Ok(c.getTracingSource(new TracingSourceRequest("399", "unit_code"))).getTracingSourcelst();
        Assert.Contains(traced.Single().getSourceInfos(), s => s.getSourcetable() == "setspacebaseinfo:" + id && s.getSourcefield() == "unit_code");
        Assert.Equal(2, Ok(c.getClusterNumber(new ClusterRequest("TPPingBiao", "示例建设有限公司", id))).getClusterObject().getNumber());
    }

    /// <summary>
    /// Registers a section named "道路工程" + guid, then a scoring result for it. Later calls look the
    /// section up by guid or number. The content contains angle brackets, which must survive the
    /// XML round trip in getPBBFXML.
    /// </summary>
    private void AddSection(string guid, string no)
    {
        BiaoDuanInfoRequest section = new BiaoDuanInfoRequest();
        section.setBiaoduanguid(guid); section.setBiaoduanno(no); section.setBiaoduanname("道路工程" + guid);
        Ok(c.AddBiaoDuanInfo(section));
        KpbResultRequest kpb = new KpbResultRequest();
        // The evaluation runs from 09:00 on 1 March to 21:00 on 4 March, which is 84 hours, or 3.5
        // days.
        kpb.setBiaoduanguid(guid); kpb.setPbstartdate("2001-03-01 09:00:00"); kpb.setPbenddate("2001-03-04 21:00:00"); kpb.setPbcontent("推荐<中标>候选人"); kpb.setDanweiname("示例建设有限公司");
        Ok(c.AddKpbResult(kpb));
    }

    [Fact]
    public void BidSectionIndexAndEvaluationReport()
    {
        AddSection(id, "BD" + id);
        DingBiaoDateRequest ding = new DingBiaoDateRequest();
        ding.setBiaoduanguid(id); ding.setDbdate("2001-03-05");
        Ok(c.AddDingBiaoDate(ding));
        ding.setBiaoduanguid("unknown");
        // A date for an unregistered section is refused with code "005".
        Assert.Equal("005", c.AddDingBiaoDate(ding).getHeader().getCode());
        BiaoDuanIndexRequest index = new BiaoDuanIndexRequest();
        index.setBiaoduaninfo("{\"biaoduanno\":\"BD" + id + "\"}");
        // Two indicators: only the first has isproject equal to id, a year of 2001 and a score of
        // 60. GetIndex by id must therefore return that single entry, with the year parsed as the
        // integer 2001.
        index.setIndicators("[{\"item_code\":\"JG" + id + "\",\"item_text\":\"投标报价\",\"isproject\":\"" + id + "\",\"year\":\"2001\",\"score\":\"60\"},{\"item_code\":\"JS" + id + "\",\"isproject\":\"x\"}]");
        Ok(c.AddBiaoDuanIndex(index));
        IndexRequest get = new IndexRequest();
        get.setIsproject(id);
        Assert.Equal(2001, Ok(c.GetIndex(get)).getIndexInfos().Single().getYear());
        YqScoreRequest score = new YqScoreRequest();
        score.setBiaoduanno("BD" + id); score.setIndicators("JG" + id);
        // The score is found by section number plus item code and comes back as the string "60".
        Assert.Equal("60", (string)Ok(c.GetYqScore(score)).getScorelist().Single()["score"]);
        string xml = Ok(c.getPBBFXML(new PBBFXmlRequest(id))).getPBBFXmlObject().getXmlcontent();
        // Parsing the XML and reading the kpb element must restore the literal "<中标>", so the
        // gateway has to escape it.
        Assert.Equal("推荐<中标>候选人", System.Xml.Linq.XElement.Parse(xml).Element("kpb").Value);
        Assert.Equal("示例建设有限公司", (string)Ok(c.getPBBFChildXML(new PBBFChildXmlRequest(id, "danweiname", null, null))).getPBBFChildXmlObject().getList()[0]["danweiname"]);
        // Requesting XML for an unregistered section gets code "005".
        Assert.Equal("005", c.getPBBFXML(new PBBFXmlRequest("unknown")).getHeader().getCode());
    }

    [Fact]
    public void ChainAnnouncementsAndAverageTradeTime()
    {
        AddSection(id, "BD" + id);
        ChainAnnRequest ann = new ChainAnnRequest();
        ann.setPageindex(1); ann.setPagesize(1000); ann.setGonggaotitle(id); ann.setPlatformcodesearch("TPPingBiao");
        // Searching by id as the title matches only this test's section. Its announcement title is
        // the section name plus "招标公告".
        ChainAnnObject list = Ok(c.getChainTenderAnnQuaInqueryAnn(ann)).getChainAnnObject();
        Assert.Equal(1, list.getTotalcount());
        Assert.Equal("道路工程" + id + "招标公告", list.getGonggao()[0].getGonggaotitle());
        ChainAnnDetailRequest detail = new ChainAnnDetailRequest();
        detail.setGonggaoguid(id);
        // The detail is fetched with the section guid as the announcement guid. Its content
        // contains the section number after a full-width colon.
        Assert.Contains("biaoduanno：BD" + id, Ok(c.getChainTenderAnnQuaInqueryAnnDetail(detail)).getChainAnnDetailObject().getGonggaocontent());
        ann.setGonggaotitle(null); ann.setPagesize(1);
        // Without a title filter and with page size 1, at least one page of win-result
        // announcements exists.
        Assert.True(Ok(c.getChainWinResultAnn(ann)).getChainAnnObject().getTotalpage() >= 1);
        // Each section AddSection creates spans the same 84 hours, so the average for that start
        // date stays "3.5" however many tests have added sections.
        Assert.Equal("3.5", Ok(c.getAverageJiaoyiTime(new AverageJiaoyiRequest("2001-03-01", "2001-03-01", "320000"))).getAverageJiaoyiObject().getAveragetime());
    }

    [Fact]
    public void Lookups()
    {
        // May 2024 starts on a Wednesday. Wednesday, Thursday and Friday each occur five times and
        // Monday and Tuesday four times, giving 23 weekdays. The 4th is a Saturday, so it is
        // flagged as a weekend.
        List<WorkingdayObject> may = Ok(c.getWorkingDay_YearAndMonth(new WorkingdayRequest("2024", "5"))).getWorkingdayInfos();
        Assert.Equal(23, may.Count(d => d.getIsWorkingday() == 1));
        Assert.Equal(1, may.Single(d => d.getwDate() == "2024-05-04").getIsWeekend());
        // 2024 is a leap year, so the year list has 366 days.
        Assert.Equal(366, Ok(c.getWorkingDay_Year(new WorkingdayRequest("2024", null))).getWorkingdayInfos().Count);
        // An empty request covers the current month, so the expected count follows the machine
        // clock.
        Assert.Equal(DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month), Ok(c.getWorkingDay(new WorkingdayRequest())).getWorkingdayInfos().Count);
        Assert.Contains(Ok(c.getExchangeRate(new ExchangeRateRequest())).getExchangeRateInfos(), e => e.getHbbm() == "USD");
        // The number's carrier is looked up and compared with a fixed carrier name.
        Assert.Equal("中国联通", Ok(c.getPhoneArea(new IDPPhoneAreaRequest("18600000000"))).getIdpphoneAreaObject().getCompany());
        Assert.Equal("105", Ok(c.getBankHanghao(new IDPBidinfoAwardinfoRequest("中国建设银行南京分行"))).getBidinfoAwardinfoObject().getHanghao());
        Ok(c.setDanWeiBasicInfo(new SetEnterpriseRequest(id, "row", Record("企业" + id, id))));
        IDPQxbBasicinfoRequest ent = new IDPQxbBasicinfoRequest();
        ent.setUnitorgnum(id);
        // The enterprise name comes from the basic-info record stored just above under the same
        // org number.
        Assert.Equal("企业" + id, Ok(c.getEnterpriseinfo(ent)).getIdpQxbBasicinfoObject().getEnterprisename());
        IDPStatisticsRequest stat = new IDPStatisticsRequest();
        stat.setAbilitytype("getphonearea");
        // getPhoneArea was called earlier in this test, so that ability's frequency is no longer
        // "0".
        Assert.NotEqual("0", Ok(c.getStatisticalRes(stat)).getiDPStatisticsObject().getAbilityFrequency());
    }

    [Fact]
    public void DesDecryptGivesBackTheEncryptedText()
    {
        string text = "a+b=100% 投标";
        // The text mixes +, =, % and CJK characters, and the round trip must return it unchanged.
        Assert.Equal(text, Alvorio.Minonor.Api.MinonorSaas.util.DESUtil.decrypt(Alvorio.Minonor.Api.MinonorSaas.util.DESUtil.encrypt(text)));
    }

    [Fact]
    public void IpAddressReachesOnlyThisMachine()
    {
        // Both the gateway's view of the caller and the client's own lookup report the loopback
        // address.
        Assert.Equal("127.0.0.1", Ok(c.getIPAddress()).getIDPIPAddressResultObject().getIPAddress());
        Assert.Equal("127.0.0.1", c.GetActiveIp());
    }

    [Fact]
    public void WrongSettingsGiveTheClientsOwnErrors()
    {
        ApiClientProperties.Client client = HttpUtil4Api.getApiClientProperties().getClients()[0];
        string secret = client.getClientSecret();
        try
        {
            // A wrong but non-empty secret reaches the gateway, which answers with header "002"
            // and its token-check text.
            client.setClientSecret("wrong-secret");
            MinonorSaaSObject refused = c.getExchangeRate(new ExchangeRateRequest());
            Assert.Equal("002", refused.getHeader().getCode());
            Assert.Equal("Token检验未通过", refused.getHeader().getText());
            // An empty secret makes the client throw instead of returning a header, and the
            // exception message names the client-secret failure.
            client.setClientSecret("");
            Exception e = Assert.ThrowsAny<Exception>(() => c.getExchangeRate(new ExchangeRateRequest()));
            Assert.Contains("client-secret失败", e.Message);
        }
        finally { client.setClientSecret(secret); }
    }
}
