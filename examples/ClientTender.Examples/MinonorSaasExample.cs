/*
 * Command-line example that runs the client's jobs one after another against the local gateway. It
 * first writes a small text tender, a one-page PDF and a blank PNG into a temp folder, then builds
 * requests around them. Each call goes through Show, which prints the response code and a short
 * detail, or the header text when the code is not "200". Some jobs depend on earlier ones: reads
 * use the same guids as the writes before them, the apply guid from tbFileCheck feeds the
 * check-point and result queries, and the attachment guid read back is the one deleted.
 */
using Alvorio.Minonor.Api.MinonorSaas;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

/// <summary>
/// Verb "minonor": runs each job of the SaaS client (008) against the gateway stand-in
/// (stubs/MinonorGateway, started here unless one already listens on 127.0.0.1:18008) and prints what came back.
/// </summary>
static class MinonorSaasExample
{
    /// <summary>
    /// Returns 0 after the last job. A failure that Show does not catch ends the run with an
    /// exception.
    /// </summary>
    public static int Run(string[] args)
    {
        // Starting fails with one of these two exception types when the port is already taken. The
        // run then talks to the listener that is already there. Any other exception propagates.
        try { MinonorGateway.Gateway.Start(); }
        catch (Exception e) when (e is HttpListenerException || e is System.Net.Sockets.SocketException) { Console.WriteLine("using the gateway stand-in already running"); }
        // The folder is reused across runs. CreateDirectory does nothing if it exists, and the
        // sample files are overwritten.
        string dir = Path.Combine(Path.GetTempPath(), "minonor-example");
        Directory.CreateDirectory(dir);
        // UTF-8 sample tender text. Its path is sent as the file location in several requests
        // below.
        string tender = Write(dir, "tender.txt", Encoding.UTF8.GetBytes("第一章 招标公告\n本项目指定品牌为甲公司产品，投标人须为本地企业。\n第二章 资格要求\n注册资本不低于5000万元。投标单位：示例建设有限公司。"));
        // Smallest PDF structure the checks can read: a catalog, a pages node and one
        // 595×842-point page.
        string pdf = Write(dir, "bid.pdf", Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj\n3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 842]>>endobj\ntrailer<</Root 1 0 R>>\n%%EOF\n"));
        string png = Path.Combine(dir, "licence.png");
        // Blank 120×80 image used for the OCR check, the face comparison and the company
        // attachment. The bitmap is disposed once saved.
        using (Bitmap bmp = new Bitmap(120, 80)) bmp.Save(png, ImageFormat.Png);
        MinonorSaaSClient c = new MinonorSaaSClient();
        // The single company code shared by the tender-check ext info, the company profile set/get
        // calls, the cluster query and the enterprise lookup.
        string credit = "91110000000000001X";

        // Synchronous check with the text passed inline and no file path. The asynchronous request
        // below passes a file name and path instead.
        SensitiveRequest sensitive = new SensitiveRequest("row-1", "001", "示例项目", File.ReadAllText(tender), null, true, null);
        Show("checkSensitive", c.checkSensitive(sensitive), o => string.Join(", ", o.getSensitivelst().Select(s => s.getContent() + "@" + s.getPosition())));
        // The same request is reused with emoji, box and question-mark characters and the garbled
        // flag "1", so the detail reads the garbled list instead of the word list.
        sensitive.setCheckcontent("联系人😄😄，空白方块□????");
        sensitive.setCheckGarbled("1");
        Show("checkSensitive(GBK garbled)", c.checkSensitive(sensitive), o => string.Join(", ", o.getGarbledlst().Select(g => g.getValue() + "@" + g.getPosition())));
        Show("checkSensitive(async)", c.checkSensitive(new SensitiveRequest("row-2", "001", "示例项目", null, "tender.txt", false, tender)), o => "applied");
        // Reads back by "row-2", the id of the asynchronous request just before, so it must run
        // after that request.
        Show("getSensitiveList", c.getSensitiveList(new SensitiveRequest { }.With(r => r.setDatarowguid("row-2"))), o => o.getSensitivelst().Count + " words: " + string.Join(", ", o.getSensitivelst().Select(s => s.getContent())));

        NegativeRequest negative = new NegativeRequest();
        // One request object serves all five negative-clause calls below.
        negative.setDatarowguid("neg-1"); negative.setFilename("tender.txt"); negative.setFiletype("txt"); negative.setIndustrytype("JSGC"); negative.setFilepath(tender);
        Show("checkNegative", c.checkNegative(negative), o => "applied");
        Show("getNegativeList", c.getNegativeList(negative), o => string.Join(" | ", o.getNegativelst().Select(n => n.getNegativeno() + " " + n.getAbnormalcontent())));
        Show("getNegativeInfo", c.getNegativeInfo(negative), o => o.getNegativeInfolst().Count + " rules");
        Show("checkYSHJNegative", c.checkYSHJNegative(negative), o => "applied");
        Show("getYSHJNegativeList", c.getYSHJNegativeList(negative), o => string.Join(" | ", o.getNegativeYSHJlst().Select(n => n.getChaptertitle() + ": " + n.getFocus())));

        ModelTempRequest temp = new ModelTempRequest();
        temp.setDatarowguid("tmp-1"); temp.setFilename("tender.txt"); temp.setFiletype("txt"); temp.setIndustrytype("JSGC"); temp.setModeltempname("ZB001"); temp.setFilepath(tender);
        Show("CheckModelTemp", c.CheckModelTemp(temp), o => "applied");
        // The template list is fetched with a SensitiveRequest carrying the same "tmp-1" id as
        // temp. An empty list makes [0] throw inside the detail, and Show prints the exception
        // message.
        Show("GetModelTempList", c.GetModelTempList(new SensitiveRequest().With(r => r.setDatarowguid("tmp-1"))), o => o.getModeltemplst()[0].getUrl());

        OcrCheckRequest ocr = new OcrCheckRequest();
        ocr.setPictype("png"); ocr.setTemplatetype("A001"); ocr.setFilepath(png);
        Show("checkOcr", c.checkOcr(ocr), o => o.getOcrCheckObject().getScanfileinfo());

        // The containment rule looks for "Catalog", text that the sample PDF has. This request
        // uses data key "pdf-1" and the file path.
        PDFCheckRequest pdfReq = new PDFCheckRequest("001", "pdf", "P001", null, pdf, true, new List<Contain> { new Contain().With(x => { x.setName("seal"); x.setContain("Catalog"); }) }, "pdf-1", null, false);
        Show("checkPDF", c.checkPDF(pdfReq), o => o.getPdfCheckObject().getScanfileinfo());
        Show("checkPDFAsync", c.checkPDFAsync(pdfReq), o => "applied");
        // Before the batch call the request switches to sending the file as base64 with key
        // "pdf-2". getAsyncPDFResult then asks for that key.
        pdfReq.setFilestream(Convert.ToBase64String(File.ReadAllBytes(pdf)));
        pdfReq.setDatakey("pdf-2");
        Show("checkPDFBatchAsync", c.checkPDFBatchAsync(new List<PDFCheckRequest> { pdfReq }), o => "applied");
        Show("getAsyncPDFResult", c.getAsyncPDFResult(pdfReq), o => o.getPdfCheckObject().getScanfileinfo());

        SimilarityBatchRequest sim = new SimilarityBatchRequest();
        sim.setBiaoduanguid("bd-1");
        // Builds two bidders, named "单位0" and "单位1" from the index. Each has one file numbered "1"
        // whose stream is its sample text in UTF-8 and then base64.
        sim.setDanweiinfos(new[] { "投标文件甲：施工方案一", "投标文件乙：施工方案二" }.Select((t, i) => new DanWeiInfo().With(d => { d.setDanweiname("单位" + i); d.setFileinfos(new List<Alvorio.Minonor.Api.MinonorSaas.domain.FileInfo> { new Alvorio.Minonor.Api.MinonorSaas.domain.FileInfo().With(f => { f.setNo("1"); f.setStream(Convert.ToBase64String(Encoding.UTF8.GetBytes(t))); }) }); })).ToList());
        Show("checkBatchSimilarity", c.checkBatchSimilarity(sim), o => "checked");

        // The PDF is passed as a file URI built from its local path. The seal's lower-right corner
        // is placed at (100, 60).
        SealRequest seal = new SealRequest { fileurl = new Uri(pdf).AbsoluteUri, needSeal = true, sealRightDownX = 100, sealRightDownY = 60 };
        Show("getSealByPDF", c.getSealByPDF(seal), o => "seal " + o.getSealObject().getSeal());
        MutualConversionWithPDFAndWordRequest conv = new MutualConversionWithPDFAndWordRequest();
        conv.setConversionguid("conv-1"); conv.setConversiontype("1"); conv.setFiletype("pdf"); conv.setFilepath(pdf);
        Show("mutualConversionWithPDFAndWord", c.mutualConversionWithPDFAndWord(conv), o => "applied");
        Show("getConversionPDFOrWord", c.getConversionPDFOrWord(conv), o => o.getConversionPDFOrWordObject().getDownloadurl());

        TBFileCheckApplyRequest tb = new TBFileCheckApplyRequest();
        tb.setFileguid("file-1"); tb.setFilename("tender.txt"); tb.setFiletype("txt"); tb.setUploadtype("1"); tb.setUrl(tender);
        tb.setExtinfo(new TBFileCheckApplyExtInfo().With(e => { e.setDanweiname("示例建设有限公司"); e.setUnifiedsocialcreditcode(credit); }));
        // Show returns the detail text, here the apply guid, which the two queries below reuse. On
        // a non-"200" code this string holds the header text instead.
        string apply = Show("tbFileCheck", c.tbFileCheck(tb), o => o.getTbFileCheckApplyInfoObject().getApplyguid());
        Show("getTBFileCheckList", c.getTBFileCheckList(tb), o => o.getTbFileCheckApplyInfoObjects().Count + " applies");
        TBFileCheckPointRequest points = new TBFileCheckPointRequest();
        points.setApplyguid(apply);
        Show("getTBFileCheckPointList", c.getTBFileCheckPointList(points), o => string.Join(", ", o.getTbFileCheckPointListObject().getCheckPointInfoObjects().Select(p => p.getCheckpointname() + "=" + p.getCheckstatus())));
        TBFileCheckResultRequest tbResult = new TBFileCheckResultRequest();
        tbResult.setApplyguid(apply);
        Show("getTBFileCheckResult", c.getTBFileCheckResult(tbResult), o => string.Join(" | ", o.getTbFileCheckResultListObject().getCheckResultInfoObjects().Select(p => p.getCheckpointname() + " " + p.getAbnormalcontentlist())));
        BZExcelRequest excel = new BZExcelRequest();
        excel.setFileguid("file-1");
        // The detail decodes the base64 workbook into keyinfo.xlsx and prints the written path.
        Show("getZbKeyInfoFile", c.getZbKeyInfoFile(excel), o => Write(dir, "keyinfo.xlsx", Convert.FromBase64String(o.getBZExcelObject().getFileContent())));

        CompareFaceRequest face = new CompareFaceRequest();
        // Sends the same image on both sides.
        face.setImagebase64a(Convert.ToBase64String(File.ReadAllBytes(png))); face.setImagebase64b(Convert.ToBase64String(File.ReadAllBytes(png)));
        Show("compareFace", c.compareFace(face), o => "same face: " + o.getCompareFaceObject().getResult() + ", calls left " + o.getBaseObject().getLeave());

        TPAssistBidCalRequest cal = new TPAssistBidCalRequest();
        cal.setDatakey("cal-1"); cal.setProjectguid("prj-1"); cal.setBidsectionguid("bd-1"); cal.setTenderguid("tb-1");
        cal.setAssessstructuredata("[{\"code\":\"GC_Item_Price\"}]"); cal.setAssessatomevaldata("[{\"score\":12.5},{\"score\":30}]"); cal.setAssessitemcode(new ArrayList { "GC_Item_Price" });
        // Newlines and spaces are stripped so the returned data prints on one line.
        Show("calFormualData", c.calFormualData(cal), o => o.getTpassistBidCalObject().getData().Replace("\n", "").Replace(" ", ""));
        Show("getFormualData", c.getFormualData(cal), o => "stored");
        TPAssistBidPFDRequest pfd = new TPAssistBidPFDRequest();
        pfd.setProjectguid("prj-1"); pfd.setAssessitemcode(new ArrayList { "GC_Item_Price" });
        Show("getPFDInfo", c.getPFDInfo(pfd), o => "enable " + o.getTpassistBidPFDObject().getEnable() + " " + o.getTpassistBidPFDObject().getPFDInfo().ToString(Newtonsoft.Json.Formatting.None));

        Show("sendGuid", c.sendGuid(new GuidRequest("user-1", "CA锁登录失败怎么办？")), o => "answered");

        // Company profile: each set call stores a record, its get reads it back (decrypted)
        var profile = new (Func<SetEnterpriseRequest, MinonorSaaSObject> set, Func<EnterpriseRequest, MinonorSaaSObject> get, string name)[] {
            (c.setDanWeiBasicInfo, c.getDanWeiBasicInfo, "DanWeiBasic"), (c.setZiZhiInfo, c.getZiZhiInfo, "ZiZhi"), (c.setZhiYeZiGeInfo, c.getZhiYeZiGeInfo, "ZhiYeZiGe"),
            (c.setCaiWuReportInfo, c.getCaiWuReportInfo, "CaiWuReport"), (c.setBianGengSQInfo, c.getBianGengSQInfo, "BianGengSQ"), (c.setEvaluateInfo, c.getEvaluateInfo, "Evaluate"),
            (c.setPeopleBlackInfo, c.getPeopleBlackInfo, "PeopleBlack"), (c.setZhengShuInfo, c.getZhengShuInfo, "ZhengShu"), (c.setBlackList, c.getBlackList, "BlackList"),
            (c.setUnitBlackInfo, c.getUnitBlackInfo, "UnitBlack"), (c.setYeJiInfo, c.getYeJiInfo, "YeJi"), (c.setZbrExtendInfo, c.getZbrExtendInfo, "ZbrExtend"),
            (c.setZbdlExtendInfo, c.getZbdlExtendInfo, "ZbdlExtend"), (c.setTbrExtendInfo, c.getTbrExtendInfo, "TbrExtend") };
        // One query with page size 10 and an empty sort list serves every profile read.
        EnterpriseRequest query = new EnterpriseRequest(credit, "1", new ConditionObject().With(x => x.setPageSize(10)), new GridObject().With(g => g.setOrderByList(new List<OrderBy>())));
        // Each set runs before its matching get, so the get reads the record just stored.
        foreach (var p in profile)
        {
            // The JSON body is built by concatenation, with the shared code inserted as legal_code
            // and unit_code. The second argument becomes "rg-ZiZhi" and so on.
            Show("set" + p.name, p.set(new SetEnterpriseRequest(credit, "rg-" + p.name, "{\"legal_name\":\"示例建设有限公司\",\"danweiname\":\"示例建设有限公司\",\"legal_code\":\"" + credit + "\",\"unit_code\":\"" + credit + "\"}")), o => "stored");
            Show("get" + p.name, p.get(query), o => o.getEnterpriseObject().getTotalCount() + " record(s)");
        }
        Show("addAttachInfo", c.addAttachInfo(new AddSpaceAttachRequest(credit, "1", "100", "YYZZ", "营业执照", null, png)), o => "added");
        // FirstOrDefault gives null when there is no attachment, and Show then prints an empty
        // detail.
        Show("getDanWeiBasicInfo(attach)", c.getDanWeiBasicInfo(query), o => o.getEnterpriseObject().getEnterpriseLists()[0].getAttachListObjects().Select(a => a.getAttachInfo().getAttachGuid() + " " + a.getAttachInfo().getCheckResult().getCheckResult()).FirstOrDefault());
        // This read is not wrapped in Show. The indexing relies on the attachment just added being
        // returned first.
        string guid = c.getDanWeiBasicInfo(query).getEnterpriseObject().getEnterpriseLists()[0].getAttachListObjects()[0].getAttachInfo().getAttachGuid();
        // Deletes exactly the attachment guid read back above.
        Show("delAttachInfo", c.delAttachInfo(new DelSpaceAttachRequest(credit, "1", "100", new List<string> { guid })), o => "deleted " + guid);

        // Paging and sort settings are passed as raw JSON strings, and all four chain queries
        // share them.
        ChainRequest chain = new ChainRequest("{\"first\":0,\"pageSize\":10}", "{\"orderby\":[]}");
        Show("GetChainDanWei", c.GetChainDanWei(chain), o => string.Join(", ", o.getDanweibasiclst().Select(d => d.getLegal_name())));
        Show("getChainJSGCZhongBiao", c.getChainJSGCZhongBiao(chain), o => o.getJsgcdwzblst().Count + " record(s)");
        Show("getChainJSGCContract", c.getChainJSGCContract(chain), o => o.getJsgccontractlst().Count + " record(s)");
        Show("getChainZFCGZhongBiao", c.getChainZFCGZhongBiao(chain), o => o.getZfcgdwzblst().Count + " record(s)");
        Show("getTracingSource", c.getTracingSource(new TracingSourceRequest("100", null)), o => string.Join(", ", o.getTracingSourcelst().Select(t => t.getTargetfield() + "<-" + t.getSourceInfos()[0].getSourcetable())));
        Show("getClusterNumber", c.getClusterNumber(new ClusterRequest("TPPingBiao", "示例建设有限公司", credit)), o => o.getClusterObject().getNumber() + " record(s)");

        BiaoDuanInfoRequest section = new BiaoDuanInfoRequest();
        // Uses the same section guid "bd-1" as the similarity, evaluation-result and bid-date
        // jobs.
        section.setBiaoduanguid("bd-1"); section.setBiaoduanno("BD001"); section.setBiaoduanname("示例道路工程一标段"); section.setFabaono("FB001"); section.setFabaoname("示例道路工程");
        Show("AddBiaoDuanInfo", c.AddBiaoDuanInfo(section), o => "added");
        KpbResultRequest kpb = new KpbResultRequest();
        // The format keeps "09:00:00" as literal digits with the culture's time separator. The
        // evaluation period runs from today to two days later.
        kpb.setBiaoduanguid("bd-1"); kpb.setPbstartdate(DateTime.Today.ToString("yyyy-MM-dd 09:00:00")); kpb.setPbenddate(DateTime.Today.AddDays(2).ToString("yyyy-MM-dd 09:00:00"));
        kpb.setPbaddress("第一评标室"); kpb.setPingbiaotype("综合评估法"); kpb.setZbkzj("1000000"); kpb.setPbcontent("推荐第一中标候选人"); kpb.setDanweiname("示例建设有限公司");
        Show("AddKpbResult", c.AddKpbResult(kpb), o => "added");
        Show("AddDingBiaoDate", c.AddDingBiaoDate(new DingBiaoDateRequest().With(d => { d.setBiaoduanguid("bd-1"); d.setDbdate(DateTime.Today.ToString("yyyy-MM-dd")); })), o => "added");
        // Registers indicator JG01, which GetYqScore asks for below.
        Show("AddBiaoDuanIndex", c.AddBiaoDuanIndex(new BiaoDuanIndexRequest().With(b => { b.setBiaoduaninfo("{\"biaoduanno\":\"BD001\"}"); b.setIndicators("[{\"item_code\":\"JG01\",\"item_text\":\"投标报价\",\"isproject\":\"1\",\"score\":\"60\"}]"); })), o => "added");
        Show("GetIndex", c.GetIndex(new IndexRequest().With(i => i.setIsproject("1"))), o => string.Join(", ", o.getIndexInfos().Select(i => i.getItem_code() + " " + i.getItem_text() + " " + i.getYear())));
        // Each score entry is read by key, producing "item_code=score" pairs.
        Show("GetYqScore", c.GetYqScore(new YqScoreRequest().With(y => { y.setBiaoduanno("BD001"); y.setIndicators("JG01"); })), o => string.Join(", ", o.getScorelist().Select(s => s["item_code"] + "=" + s["score"])));
        PBBFChildXmlRequest child = new PBBFChildXmlRequest("bd-1", "danweiname", null, null);
        Show("getPBBFXML", c.getPBBFXML(new PBBFXmlRequest("bd-1")), o => o.getPBBFXmlObject().getXmlcontent());
        Show("getPBBFChildXML", c.getPBBFChildXML(child), o => o.getPBBFChildXmlObject().getList().ToString(Newtonsoft.Json.Formatting.None));
        // Window from yesterday to tomorrow.
        Show("getAverageJiaoyiTime", c.getAverageJiaoyiTime(new AverageJiaoyiRequest(DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), "320000")), o => o.getAverageJiaoyiObject().getAveragetime() + " day(s)");
        ChainAnnRequest ann = new ChainAnnRequest();
        // Page 1 with size 10, shared by both announcement lists.
        ann.setPageindex(1); ann.setPagesize(10); ann.setPlatformcodesearch("TPPingBiao");
        string gonggao = Show("getChainTenderAnnQuaInqueryAnn", c.getChainTenderAnnQuaInqueryAnn(ann), o => o.getChainAnnObject().getGonggao()[0].getGonggaoguid() + " " + o.getChainAnnObject().getGonggao()[0].getGonggaotitle());
        Show("getChainTenderAnnQuaInqueryAnnDetail", c.getChainTenderAnnQuaInqueryAnnDetail(new ChainAnnDetailRequest().With(d => d.setGonggaoguid("bd-1"))), o => o.getChainAnnDetailObject().getGonggaocontent().Replace("\n", "; "));
        Show("getChainWinResultAnn", c.getChainWinResultAnn(ann), o => o.getChainAnnObject().getTotalcount() + " announcement(s)");

        // Counts only the days flagged 1 as working days in the requested year and month.
        Show("getWorkingDay_YearAndMonth", c.getWorkingDay_YearAndMonth(new WorkingdayRequest("2024", "5")), o => o.getWorkingdayInfos().Count(w => w.getIsWorkingday() == 1) + " working days in 2024-05");
        Show("getWorkingDay_Year", c.getWorkingDay_Year(new WorkingdayRequest("2024", null)), o => o.getWorkingdayInfos().Count + " days in 2024");
        Show("getWorkingDay", c.getWorkingDay(new WorkingdayRequest()), o => o.getWorkingdayInfos().Count + " days this month");
        Show("getExchangeRate", c.getExchangeRate(new ExchangeRateRequest()), o => string.Join(", ", o.getExchangeRateInfos().Select(e => e.getHbbm() + " " + e.getZSJ())));
        Show("getPhoneArea", c.getPhoneArea(new IDPPhoneAreaRequest("13800000000")), o => o.getIdpphoneAreaObject().getCompany());
        Show("getBankHanghao", c.getBankHanghao(new IDPBidinfoAwardinfoRequest("中国建设银行南京分行")), o => o.getBidinfoAwardinfoObject().getHanghao());
        Show("getEnterpriseinfo", c.getEnterpriseinfo(new IDPQxbBasicinfoRequest().With(q => q.setUnitorgnum(credit))), o => o.getIdpQxbBasicinfoObject().getEnterprisename());
        Show("getStatisticalRes", c.getStatisticalRes(new IDPStatisticsRequest().With(s => s.setAbilitytype("check"))), o => o.getiDPStatisticsObject().getTotalUsed() + " calls, " + o.getiDPStatisticsObject().getAbilityFrequency() + " checks");
        Show("getIPAddress", c.getIPAddress(), o => o.getIDPIPAddressResultObject().getIPAddress());
        return 0;
    }

    /// <summary>
    /// Calls detail only when the header code is "200", and otherwise uses the header text. An
    /// exception thrown by detail becomes "(message)". The returned text is what callers store,
    /// such as the apply guid.
    /// </summary>
    private static string Show(string job, MinonorSaaSObject o, Func<MinonorSaaSObject, string> detail)
    {
        string text;
        try { text = o.getHeader().getCode() == "200" ? detail(o) : o.getHeader().getText(); }
        catch (Exception e) { text = "(" + e.Message + ")"; }
        // A null text prints as empty. Line breaks and the whitespace around them collapse to one
        // space, so "a \n  b" prints as "a b".
        Console.WriteLine(job + ": " + o.getHeader().getCode() + " " + System.Text.RegularExpressions.Regex.Replace(text ?? "", @"\s*\n\s*", " "));
        return text;
    }

    /// <summary>
    /// Returns the full path so it can be passed straight into requests.
    /// </summary>
    private static string Write(string dir, string name, byte[] bytes)
    {
        string path = Path.Combine(dir, name);
        File.WriteAllBytes(path, bytes);
        return path;
    }

    /// <summary>
    /// Runs the setter on the object and returns the same instance, so requests can be configured
    /// inline inside expressions.
    /// </summary>
    private static T With<T>(this T o, Action<T> set)
    {
        set(o);
        return o;
    }
}
