/*
 * A console program that exercises a SaaS client one operation at a time. Each demo method builds
 * a request object and fills it through setters. It passes the request to the matching client
 * method, then prints the code and text from the response header along with any payload it reads
 * back. Main runs only getExcel, so every other demo runs only when called from Main by hand. The
 * methods share no state, and each one that calls the service creates its own client. Some
 * operations are meant to be submitted first and then queried with the same key. The helpers at
 * the end convert between files, Base64, hex and MD5, and dopost sends a raw form post carrying
 * two auth headers.
 */
using Alvorio.Minonor.Api.MinonorSaas;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Web;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Alvorio.Minonor.Api.MinonorSaas.SaaSEnum;

namespace Alvorio.Minonor.Api
{
    public class MinonorSaaSClientDemo
    {
        /// <summary>
        /// Only getExcel runs; to try another demo, replace or add a call here.
        /// </summary>
        private static void Main(string[] args)
        {

            getExcel();

        }

        public  static void getExcel()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            BZExcelRequest req = new BZExcelRequest();
            req.setFileguid("C4734CFE1C4193018C99F9360EF8D707FB7632D0");

            // The request carries only the file guid; the response's header reports status, and
            // getBZExcelObject holds the file content as a Base64 string.
            MinonorSaaSObject obj = Esclient.getZbKeyInfoFile(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

            BZExcelObject bZExcelObject = obj.getBZExcelObject();
            System.Console.WriteLine(bZExcelObject.getFileContent());
            // Convert.FromBase64String throws FormatException when the text is not valid Base64
            // and ArgumentNullException when it is null, so a response without content stops here
            // before any file is created.
            byte[] fileBytes = Convert.FromBase64String(bZExcelObject.getFileContent());
            // File.Create overwrites an existing file but does not create folders, so a missing
            // directory throws DirectoryNotFoundException; the using block disposes the stream,
            // which flushes the bytes to disk.
            using (FileStream fs = File.Create("E:\\opt\\HTNewSystemAttach\\BigFileUpLoadStorage\\qykjzhaobiaofile\\temp\\2024-05-22\\C4734CFE1C4193018C99F9360EF8D707FB7632D0\\2.xlsx"))
            {
                // The decoded buffer is written in one call from offset zero, so the file is a
                // byte-for-byte copy of the decoded content.
                fs.Write(fileBytes, 0, fileBytes.Length);
            }

        }

        public static void printJsonVersion()
        {
            // Assembly.LoadFrom resolves the relative file name against the process's current
            // directory, so this finds the library only when run from the folder that holds it.
            Assembly jsonAssembly = Assembly.LoadFrom("Newtonsoft.Json.dll");
            // FileVersion is read from the file's version resource, which can differ from the
            // assembly version that the runtime binds against.
            FileVersionInfo fvinfo = FileVersionInfo.GetVersionInfo(jsonAssembly.Location);
            string v = fvinfo.FileVersion;
            Console.WriteLine("版本：" + v);
        }

        public static void texthmf()
        {
            // Sample announcement text with Chinese prose, emoji, stray HTML tags and question
            // marks, used here as the content to check.
            string con = "一、项目基本情况\r\n\r\n原公告的采购项目编号：WH23CG2024HW2925（任务书编号：FSKY34000120240952号）\r\n\r\n原公告的•省网采购项目名称：示例大学公共卫生与预防医学一级学科学位点建设\r\n\r\n首次公告日期：2024年3月19日\r\n\r\n二、更正信息\r\n\r\n更正事项：■采购公告 ■采购文件 □采购结果\r\n\r\n更正内容：\r\n\r\n1.问：第一章招标公告采购需求中“标本冷藏柜1米”与第三章采购需求中序号9“标本冷藏柜1台”不一致，以哪个为准？\r\n\r\n答：以标本冷藏柜1台为准。\r\n\r\n2.问：第一章招标公告采购需求中“血球仪2台”与第三章采购需求中序号34“血球仪1台”不一致，以哪个为准？\r\n\r\n答：以血球仪1台为准。\r\n\r\n3.第一章招标公告采购需求“加样抢20台”、“排枪5台”、“电子天平10把”、“超纯水机1把”和第三章采购需求中序号14“加样抢20台”、序号15“排枪5台”、序号19“电子天平10把”、序号20“超纯水机1把”的单位有误，现统一更正为“加样抢20把、排枪5把、电子天平10台、超纯水机1台”。\r\n\r\n更正日期：2024年3月25日\r\n\r\n三、其他补充事宜\r\n\r\n采购文件其它内容不变。\r\n\r\n四、凡对本次公告内容提出询问，请按以下方式联系。\r\n\r\n1.采购人信息\r\n\r\n名 称：示例大学\r\n\r\n地 址：示例省示例市示例区示例路1号\r\n\r\n联系方式：李老师010-00000000\r\n\r\n2.采购代理机构信息\r\n\r\n名 称：示例代理机构\r\n\r\n地 址：示例省示例市示例区示例大道2号\r\n\r\n联系方式：13800000001、13800000002\r\n\r\n3.项目联系方式字符串：😄😄和一些空白方块□????😄\r\n\r\n项目联系人：王某</p></p></p>\r\n\r\n电\u3000话：13800000002中心网站：•省网：?";
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            SensitiveRequest req = new SensitiveRequest();
            req.setDatarowguid("测试测试");
            req.setChecktype("测试");
            req.setChecktitle("示例大学公共卫生与预防医学一级学科学位点建设");
            // Selects the garbled-text setting stored under the key GBK in the enum map and
            // attaches it to the request.
            req.setCheckGarbled(GarbledEnum.GarbledEnummap["GBK"]);
            req.setCheckcontent(con);
            // With this flag set, the request asks only for the garbled-text check, and the
            // results come back through getGarbledlst rather than the sensitive-word list.
            req.setIsOnlyCheckGarbled(true);
            MinonorSaaSObject obj = Esclient.checkSensitive(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

            List<GarbledObject> list = obj.getGarbledlst();
            System.Console.WriteLine(list.Count);
            // Each entry reports the offending value, its position and the sentence that contains
            // it, printed as three labelled lines.
            if (list != null && list.Count > 0)
            {
                foreach (GarbledObject garbledObject in list)
                {
                    System.Console.WriteLine("乱码编码：" + garbledObject.getValue());
                    System.Console.WriteLine("乱码位置：" + garbledObject.getPosition());
                    System.Console.WriteLine("乱码所在句子：" + garbledObject.getSentence());
                }

            }
        }

        //pdf,word双向转换
        public static void mutualConversionWithPDFAndWord()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            MutualConversionWithPDFAndWordRequest req = new MutualConversionWithPDFAndWordRequest();
            String path = "C:\\Users\\testuser\\Desktop\\test2\\tech.pdf";
            // The conversion guid is the key that getConversionPDFOrWord later uses to fetch the
            // result, so both demos share the same literal.
            req.setConversionguid("demo20230525-10");
            // Conversion type 1 together with file type pdf describes the source file; the
            // submission call itself returns only a status header.
            req.setConversiontype("1");
            req.setFiletype("pdf");
            // The path names a local file that is passed to the client along with the other
            // request fields.
            req.setFilepath(path);
            MinonorSaaSObject obj = Esclient.mutualConversionWithPDFAndWord(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
        }

        //查询PDF和word的双向转换结果
        //传入转换时生成的conversionguid
        public static void getConversionPDFOrWord()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            MutualConversionWithPDFAndWordRequest req = new MutualConversionWithPDFAndWordRequest();
            // Only the guid is set, and it must equal the one given at submission, or there is no
            // conversion to look up.
            req.setConversionguid("demo20230525-10");
            MinonorSaaSObject obj = Esclient.getConversionPDFOrWord(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
            // The download URL points at the converted document once the service has produced it.
            System.Console.WriteLine(obj.getConversionPDFOrWordObject().getDownloadurl());

        }

        /// <summary>
        /// Writes each byte as two lowercase hex digits, so {0x0A, 0xFF} becomes "0aff"; an empty
        /// array gives an empty string, and a null array throws when the loop starts.
        /// </summary>
        public static string gethex(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                sb.AppendFormat("{0:x2}", b);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the MD5 of the key as 32 uppercase hex digits. Encoding.ASCII turns every
        /// non-ASCII character into '?' (0x3F), so keys that differ only in such characters hash
        /// alike. A null key makes GetBytes throw ArgumentNullException.
        /// </summary>
        public static string Getmd5(string key)
        {
            MD5 mD5 = MD5.Create();

            byte[] byteNew = Encoding.ASCII.GetBytes(key);
            byte[] md5Byte = mD5.ComputeHash(byteNew);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < md5Byte.Length; i++)
            {
                // X2 pads to two uppercase digits, so byte 0x0A becomes "0A" rather than "A",
                // which keeps the output at a fixed width of two characters per byte.
                sb.Append(md5Byte[i].ToString("X2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Encodes the string's UTF-8 bytes as Base64, so "ab" (0x61 0x62) becomes "YWI=". A null
        /// or empty input returns null, not an empty string.
        /// </summary>
        public static string EncodeBase64(string source)
        {
            string strResult = null;
            if (!String.IsNullOrEmpty(source))
            {
                byte[] bytes = Encoding.GetEncoding("utf-8").GetBytes(source);
                strResult = Convert.ToBase64String(bytes);
            }
            return strResult;
        }

        /// <summary>
        /// Reverses EncodeBase64 by decoding the Base64 text and reading the bytes as UTF-8. A null
        /// or empty input returns null, and malformed Base64 throws FormatException.
        /// </summary>
        public static string DecodeBase64(string s)
        {
            string decode = null;
            if (!String.IsNullOrEmpty(s))
            {
                byte[] bytes = Convert.FromBase64String(s);
                decode = Encoding.GetEncoding("utf-8").GetString(bytes);
            }
            return decode;
        }

        /// <summary>
        /// Produces the same lowercase hex as gethex, but a null or empty array returns an empty
        /// string instead of throwing.
        /// </summary>
        public static string ByteToHexString(byte[] bytes)
        { 
            StringBuilder hexString = new StringBuilder();
            if (bytes != null && bytes.Length != 0)
            {
                foreach (byte b in bytes)
                { 
                    hexString.Append(b.ToString("x2"));
                }
            }
            return hexString.ToString();
        }
        
        public static void doPDF()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            PDFCheckRequest req = new PDFCheckRequest();
            String filepath = "C: \\Users\\testuser\\Desktop\\投标函.pdf";
            // Template type and check type are service codes passed through unchanged; this is the
            // synchronous check, so the result is read from the same response.
            req.setTemplatetype("P015");
            req.setFilepath(filepath);
            req.setFiletype("pdf");
            req.setChecktype("001");
            MinonorSaaSObject obj = Esclient.checkPDF(req);
            System.Console.WriteLine(obj.getHeader().getText());
            PDFCheckObject pdfCheckObject = obj.getPdfCheckObject();
            // The scan result text is printed straight from the PDF check object held in the
            // response.
            System.Console.WriteLine(pdfCheckObject.getScanfileinfo());
        }

        public static void doOCR()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            OcrCheckRequest req = new OcrCheckRequest();
            String filepath = "C:\\Users\\testuser\\Desktop\\2\\2\\0dce320b-112c-46c9-a3fa-0b733e079de0.jpg";
            req.setTemplatetype("A002");
            req.setFilepath(filepath);
            req.setPictype("png");
            MinonorSaaSObject obj = Esclient.checkOcr(req);
            System.Console.WriteLine(obj.getHeader().getText());
            OcrCheckObject ocrCheckObject = obj.getOcrCheckObject();
            System.Console.WriteLine(ocrCheckObject.getScanfileinfo());
        }

        //异步请求跑PDF的复印件核验、单个PDF跑全部模块化模版接口
        //参数：1、代表本次检测的唯一标识，不传系统会自动生成datakey，通过type=A001接口返回。回调和其他接口对接都用这个。
        //2、模版类型编码，可以是7个模块化模版编码A101等，全部模块化模版编码"all"
        //3、上传的文件类型，一般pdf文档，或者图片。 现在用的时候pdf，之前用的是filestream:对应附件的二进制流，如下面的checkPDFBatchAsync接口，
        //而filepath是瘦客户端相关队友融合过来的方式，filepath是具体的路径，后台拿到路径去服务器上找到这个文件，这个一般是AA那边用
        //4、 检测类型编码  002
        //5.filepath文件路径
        public static void checkPDFAsync()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            PDFCheckRequest req = new PDFCheckRequest();
            String filepath = "C:\\Users\\testuser\\Desktop\\芜湖\\项目负责人证书（全部内容）复印件.pdf";
            req.setDatakey("demo-20220809-1");
            req.setTemplatetype("A101");
            req.setFiletype("pdf");
            req.setFilepath(filepath);
            req.setChecktype("002");
            // This call only queues the check; the result is fetched later by getAsyncPDFResult
            // with the same datakey and template type.
            MinonorSaaSObject obj = Esclient.checkPDFAsync(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

        }

        public static void checkPDFBatchAsync()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            // The file is read and encoded once, and that one string is shared by every request
            // built below. FileToBase64String returns an empty string after a read failure, so the
            // requests would then carry no file data.
            string streamstr = FileToBase64String(@"C:\Users\testuser\AppData\Roaming\CCwork\1000000000000000\FileRecv\人员资质.pdf");
            List<PDFCheckRequest> list = new List<PDFCheckRequest>();
            // With a bound of 1, the list holds a single request; raising the bound sends copies
            // that carry the same file, datakey and template.
            for (int i = 0; i < 1; i++)
            {
                PDFCheckRequest req = new PDFCheckRequest();
                req.setDatakey("demo-c-20220809-1");
                req.setTemplatetype("A101");
                req.setFiletype("pdf");
                // This request supplies the file as a Base64 stream instead of a path, one of the
                // two ways described in the comments above checkPDFAsync.
                req.setFilestream(streamstr);
                req.setChecktype("002");
                list.Add(req);
            }

            // The whole list is sent in a single call, and the response carries one header for the
            // batch.
            MinonorSaaSObject obj = Esclient.checkPDFBatchAsync(list);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
        }

        //异步请求结果查询接口
        //参数：1.datakey检测的标识，和异步请求传过来一样否则查询不到结果
        //2.templatetype模版类型编码，同样和上面对应起来的key和对象有问题
        public static void getAsyncPDFResult()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            PDFCheckRequest req = new PDFCheckRequest();
            // The datakey and template type together identify the queued check to read back.
            req.setDatakey("demo_20220809-01");
            req.setTemplatetype("A101");
            MinonorSaaSObject obj = Esclient.getAsyncPDFResult(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
            // Once the async check has finished, its result comes back in the same PDF check
            // object that the synchronous call fills.
            System.Console.WriteLine(obj.getPdfCheckObject().getScanfileinfo());
        }

        public static void getSealByPDF()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            SealRequest req = new SealRequest();
            // The PDF is given by URL rather than by local path or stream.
            req.setFileurl("https://bid.example/TPPingBiaoTest/AlvorioMisTempFile/yqcjtemp/PBBG/5379f5fa-cf3b-4769-8d44-27cf2392e833/5379f5fa-cf3b-4769-8d44-27cf2392e833.pdf");
            req.setNeedSign(true);
            // The four coordinates name the upper-left and lower-right corners, so (200,800) to
            // (800,1350) spans 600 by 550 in the service's units; they go with setNeedSign(true).
            req.setSignLeftUpX(200);
            req.setSignLeftUpY(800);

            req.setSignRightDownX(800);
            req.setSignRightDownY(1350);
            MinonorSaaSObject obj = Esclient.getSealByPDF(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
            // The response's seal object exposes three separate results: the personal seal, the
            // seal and the signature.
            System.Console.WriteLine(obj.getSealObject().getPerson_seal());
            System.Console.WriteLine(obj.getSealObject().getSeal());
            System.Console.WriteLine(obj.getSealObject().getSign());
        }

        /*******************黑名单、敏感词测试接入********************************/
        public static void sendApplyForNegative()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            NegativeRequest req = new NegativeRequest();
            string filepath2 = "C:\\Users\\testuser\\Desktop\\test2\\tech.pdf";
            // The datarowguid is the key that getNegativeList queries, and both demos use the same
            // value.
            req.setDatarowguid("20220810-test-1");
            req.setFilename("2021-2023.pdf");
            req.setFiletype("ZBFile");
            req.setIndustrytype("1");
            req.setFilepath(filepath2);
            // Submission returns only a status header, so the findings are read back later by
            // datarowguid.
            MinonorSaaSObject obj = Esclient.checkNegative(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

        }

        public static void getNegativeList()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            NegativeRequest req = new NegativeRequest();
            req.setDatarowguid("20220810-test-1");

            // Only the datarowguid is set; the findings for that submission come back in the
            // negative list.
            MinonorSaaSObject obj = Esclient.getNegativeList(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

            List<NegativeObject> negativeObjects = obj.getNegativelst();
            // Each finding prints four fields: its number, the disabled content name, the abnormal
            // content and extra information.
            foreach (NegativeObject negativeObject in negativeObjects)
            {
                System.Console.WriteLine(negativeObject.getNegativeno());
                System.Console.WriteLine(negativeObject.getDisablecontentname());
                System.Console.WriteLine(negativeObject.getAbnormalcontent());
                System.Console.WriteLine(negativeObject.getExtendinfo());
            }


        }

        public static void getNegativeInfo()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            NegativeRequest req = new NegativeRequest();
            // The request is sent with no fields set.
            MinonorSaaSObject obj = Esclient.getNegativeInfo(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

        }
       
        //文本检测
        public static void sendApplyForSensitive()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            SensitiveRequest req = new SensitiveRequest();

            string filepath2 = "D:\\opt\\测试用户\\d1beed6f641cbe0c8cf77187d2e5778a.png";
            req.setDatarowguid("20220914-test-1");
            req.setChecktype("1");
            req.setChecktitle("demo_text异步检测申请测试");
            req.setCheckfilename("d1beed6f641cbe0c8cf77187d2e5778a.png");
            req.setFilepath(filepath2);
            req.setIssync(true);
            MinonorSaaSObject obj = Esclient.checkSensitive(req);
            // Printing the response object itself writes whatever its ToString returns, before the
            // header fields.
            System.Console.WriteLine(obj);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

            if (req.isIssync())
            {
                // In sync mode, each finding is printed as level:content on one line.
                List<SensitiveObject> sensitiveObjects = obj.getSensitivelst();
                foreach (SensitiveObject sensitiveObject in sensitiveObjects)
                {
                    System.Console.WriteLine(sensitiveObject.getLevel() + ":" + sensitiveObject.getContent());
                }

            }

        }

        public static void getCheckInfoForSensitive()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            SensitiveRequest req = new SensitiveRequest();
            req.setDatarowguid("20220810-test-2");

            // The findings of an earlier text check are fetched by datarowguid alone.
            MinonorSaaSObject obj = Esclient.getSensitiveList(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
            List<SensitiveObject> sensitiveObjects = obj.getSensitivelst();
            // Each finding prints six fields: check type, content, suggested correct word, level,
            // position and type.
            foreach (SensitiveObject sensitiveObject in sensitiveObjects)
            {
                System.Console.WriteLine(sensitiveObject.getCheckType());
                System.Console.WriteLine(sensitiveObject.getContent());
                System.Console.WriteLine(sensitiveObject.getCorrectWord());
                System.Console.WriteLine(sensitiveObject.getLevel());
                System.Console.WriteLine(sensitiveObject.getPosition());
                System.Console.WriteLine(sensitiveObject.getType());
            }
        }

        /*******************文本检测2.0********************************/
        public static void sendApplyForModelTemp()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            ModelTempRequest req = new ModelTempRequest();

            string filepath2 = "C:\\Users\\testuser\\Desktop\\宣城公开招标-货物类电子招标范本.pdf";
            req.setDatarowguid("20220810-test-1");
            req.setFilename("123.pdf");
            req.setFiletype(".pdf");
            req.setIndustrytype("1");
            req.setFilepath(filepath2);
            // Besides the file fields, this request names the model template to check against,
            // passed as a code.
            req.setModeltempname("GKZBHWZH");
            MinonorSaaSObject obj = Esclient.CheckModelTemp(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
        }
        /*****************行业特色化接口部分************************/

        //集群接口
        //获取对象名称
        public static void getClusterNumber()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            ClusterRequest req = new ClusterRequest();
            req.setDanweiname("test");
            req.setUnitorgnum("11111");
            req.setPlatcode("11");
            // The unit name, organisation number and platform code are the only inputs of the
            // cluster lookup.
            MinonorSaaSObject obj = Esclient.getClusterNumber(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
        }

        //--------------------汇率接口------------------------
        public static void getExchangeRate()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            ExchangeRateRequest req = new ExchangeRateRequest();
            // The exchange-rate request is sent without setting any field.
            MinonorSaaSObject obj = Esclient.getExchangeRate(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

        }

        //--------------------发送交易请求（早提供）------------------------
        public static void Guide()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            GuidRequest req = new GuidRequest();
            req.setTipinfo("测试测试测试测试测试");
            req.setUserguid("测试");

            // The tip text and the user guid are the only fields sent.
            MinonorSaaSObject obj = Esclient.sendGuid(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

        }

        //--------------------空间接口------------------------
        // 查詢单位基础信息（和之前的查询单位基本信息是一样的）

        public static void getSpaceInfo()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            EnterpriseRequest req = new EnterpriseRequest();
            ConditionObject conditionObject = new ConditionObject();
            // Paging starts at 1 with 10 rows per page; the ordering is set separately through the
            // grid object below.
            conditionObject.setFirst(1);
            conditionObject.setPageSize(10);
            req.setConditionMap(conditionObject);
            req.setCreditCode("111");
            req.setDanweiType("111");

            GridObject gridObject = new GridObject();
            List<OrderBy> orderBys = new List<OrderBy>();
            OrderBy orderBy = new OrderBy();
            orderBy.setSort(0);
            orderBy.setSortfield("rowguid");
            orderBys.Add(orderBy);
            // The grid holds a list of orderings; here there is one entry, on rowguid with sort
            // value 0.
            gridObject.setOrderByList(orderBys);

            req.setGridMap(gridObject);
            MinonorSaaSObject obj = Esclient.getDanWeiBasicInfo(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

        }

        //-------------------------------------------
        //设置单位数据
        public static void setSpaceInfo()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            SetEnterpriseRequest req = new SetEnterpriseRequest();
            req.setCreditcode("91000000000000000X");
            JObject data = new JObject();
            data.Add("LEGAL_NAME", "Choooooooovy!");
            // JObject.ToString writes indented JSON, so the data field carries text such as
            // {"LEGAL_NAME": "..."} with line breaks; the rowguid set next picks the record to
            // update.
            req.setData(data.ToString());
            req.setRowguid("1f21c2f1-62d0-459c-b59d-f2e67ad9e49a");
            MinonorSaaSObject obj = Esclient.setDanWeiBasicInfo(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

        }

        //---------------链上服务----------------------
        //获取链上单位信息
        public static void getChainDanwei()
        {

            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            ChainRequest req = new ChainRequest();

            JObject conditionMap = new JObject();
            // conditionMap serializes to {"datacount": 10}, which is the only condition sent.
            conditionMap.Add("datacount", 10);
            JObject gridMap = new JObject();
            JObject orderby = new JObject();
            orderby.Add("sort", 0);
            orderby.Add("sortfield", "rowguid");

            JArray jsonArray = new JArray();
            jsonArray.Add(orderby);
            // The grid map holds the ordering object itself under orderby, giving {"orderby":
            // {"sort": 0, "sortfield": "rowguid"}}.
            gridMap.Add("orderby", orderby);
            // Both maps are passed as JSON strings rather than as objects. The three chain demos
            // below build the same two strings and differ only in the client method they call.
            req.setConditionMap(conditionMap.ToString());
            req.setGridMap(gridMap.ToString());

            MinonorSaaSObject obj = Esclient.GetChainDanWei(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

        }

        //获取链上工程建设中标信息
        public static void getChainJSGCZhongBiao()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            ChainRequest req = new ChainRequest();

            JObject conditionMap = new JObject();
            conditionMap.Add("datacount", 10);
            JObject gridMap = new JObject();
            JObject orderby = new JObject();
            orderby.Add("sort", 0);
            orderby.Add("sortfield", "rowguid");

            JArray jsonArray = new JArray();
            jsonArray.Add(orderby);
            gridMap.Add("orderby", orderby);
            req.setConditionMap(conditionMap.ToString());
            req.setGridMap(gridMap.ToString());

            MinonorSaaSObject obj = Esclient.getChainJSGCZhongBiao(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
        }

        //获取链上工程建设合同登记信息
        public static void getChainJSGCContract()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            ChainRequest req = new ChainRequest();

            JObject conditionMap = new JObject();
            conditionMap.Add("datacount", 10);
            JObject gridMap = new JObject();
            JObject orderby = new JObject();
            orderby.Add("sort", 0);
            orderby.Add("sortfield", "rowguid");

            JArray jsonArray = new JArray();
            jsonArray.Add(orderby);
            gridMap.Add("orderby", orderby);
            req.setConditionMap(conditionMap.ToString());
            req.setGridMap(gridMap.ToString());

            MinonorSaaSObject obj = Esclient.getChainJSGCContract(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
        }

        //获取链上政府采购中标信息
        public static void getChainZFCGZhongBiao()
        {

            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            ChainRequest req = new ChainRequest();

            JObject conditionMap = new JObject();
            conditionMap.Add("datacount", 10);
            JObject gridMap = new JObject();
            JObject orderby = new JObject();
            orderby.Add("sort", 0);
            orderby.Add("sortfield", "rowguid");

            JArray jsonArray = new JArray();
            jsonArray.Add(orderby);
            gridMap.Add("orderby", orderby);
            req.setConditionMap(conditionMap.ToString());
            req.setGridMap(gridMap.ToString());

            MinonorSaaSObject obj = Esclient.getChainZFCGZhongBiao(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

        }
        /*-------------------------附件----------------*/

        //增加附件
        public static void addSpaceAttach()
        {
            string pathName = "C:\\Users\\testuser\\Desktop\\宣城公开招标-货物类电子招标范本.pdf";
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            AddSpaceAttachRequest req = new AddSpaceAttachRequest();
            req.setAttachcode("1");
            req.setAttachname("1");
            req.setFilepath(pathName);
            req.setCreditcode("1");
            req.setDanweitype("1");
            req.setDatatype("7");
            // The file path, together with the attachment code, name, credit code, unit type and
            // data type, describes the attachment to add.
            MinonorSaaSObject obj = Esclient.addAttachInfo(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
        }

        //删除附件
        public static void delSpaceAttach()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            DelSpaceAttachRequest req = new DelSpaceAttachRequest();

            List<string> attachlist = new List<string>();
            attachlist.Add("111");
            // Deletion takes a list of attachment ids, here a single one, scoped by the credit
            // code, unit type and data type set next.
            req.setAttachlist(attachlist);
            req.setCreditcode("111");
            req.setDanweitype("111");

            req.setDatatype("111");
            MinonorSaaSObject obj = Esclient.delAttachInfo(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
        }

        //----------------------溯源--------------
        //获取json
        public static void getTracingSource()
        {

            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            TracingSourceRequest req = new TracingSourceRequest();
            req.setTargetfield("rowguid");

            // The lookup names a target table and field, and the response header reports the
            // outcome.
            req.setTargettable("chain_legal_person_base");

            MinonorSaaSObject obj = Esclient.getTracingSource(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
        }

        //----------------------投标辅助对接--------------
        //查询省级平台平均交易周期
        public static void getAverageJiaoyiTime()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            AverageJiaoyiRequest req = new AverageJiaoyiRequest();
            // Both times are strings in year-month-day hour:minute:second form, and the start is
            // earlier than the end.
            req.setEndtime("2022-12-31 00:00:00");
            req.setStarttime("2022-01-01 00:00:00");
            req.setXiaqucode("100000");
            MinonorSaaSObject obj = Esclient.getAverageJiaoyiTime(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

        }
        //-------------------链上标书公告--------------
        public static void getAnnouncement()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            ChainAnnRequest req = new ChainAnnRequest();
            req.setAreacode("100000");
            req.setGonggaotitle("国家");
            // Page index 1 and page size 10 request the first ten announcements that match the
            // area, title and platform filters.
            req.setPageindex(1);
            req.setPagesize(10);
            req.setPlatformcodesearch("全国");
            // new DateTime() equals DateTime.MinValue, so both publication bounds are set to that
            // same instant.
            req.setPublicstarttime(new DateTime());
            req.setPublicendtime(new DateTime());
            MinonorSaaSObject obj = Esclient.getChainTenderAnnQuaInqueryAnn(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

        }

        //查询辅助投标公告详细信息
        public static void getAnnouncementDetail()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            ChainAnnDetailRequest req = new ChainAnnDetailRequest();
            req.setGonggaoguid("1111");
            MinonorSaaSObject obj = Esclient.getChainTenderAnnQuaInqueryAnnDetail(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());

        }
        //获取评分信息
        public static void getPFDInfo()
        {
            MinonorSaaSClient Esclient = new MinonorSaaSClient();
            ArrayList fee = new ArrayList();
            fee.Add("GC_Item_SafetyLicense");

            fee.Add("GC_Item_BusinessLicense");
            fee.Add("GC_Item_HasPriceBillCost");
            TPAssistBidPFDRequest req = new TPAssistBidPFDRequest();
            req.setProjectguid("7f5eb459-a7ae-42a9-a5ca-ff4ed2661029");
            // The assessment item codes go in a non-generic ArrayList because that is the type the
            // setter accepts; three codes are sent.
            req.setAssessitemcode(fee);
            MinonorSaaSObject obj = Esclient.getPFDInfo(req);
            System.Console.WriteLine(obj.getHeader().getCode());
            System.Console.WriteLine(obj.getHeader().getText());
            // The PFD object returns an enable flag and the PFD info, printed in that order.
            System.Console.WriteLine(obj.getTpassistBidPFDObject().getEnable());
            System.Console.WriteLine(obj.getTpassistBidPFDObject().getPFDInfo());
        }

        /*****************客户端部分************************/
        //客户端post
        public static void dopost()
        {
            try
            {
                JObject jObject = new JObject();


                jObject.Add("platformcode", "TPPingBiao");
                jObject.Add("templatetype", "A001");
                jObject.Add("datakey", "demo-28");

                // The form body has a single field, params, whose value is the indented JSON text
                // of the three keys above.
                String content = "params=" + jObject.ToString();

                string body = "";
                string url = "http://localhost:8081/alvorio-gateway/trader/jyzj/v2/getasyncpdfresult";
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                request.AllowAutoRedirect = true;
                request.Timeout = 20000;//设置超时时间，20秒
                request.ContentType = "application/x-www-form-urlencoded";
                // Two auth headers are sent: a client token built locally from the platform name
                // and secret, and an Authorization value that ssotoken fetches over HTTP before
                // this request goes out.
                request.Headers.Add("ClientAuthToken", TokenUtil.createToken("testpt", "<platform-secret>", null));
                request.Headers.Add("Authorization", ssotoken());
                // Encoding.Default is the ANSI code page on .NET Framework and UTF-8 on .NET Core.
                // ContentLength is taken from the encoded bytes because the string length differs
                // from the byte count once any character needs more than one byte.
                byte[] btBodys = System.Text.Encoding.Default.GetBytes(content);
                request.ContentLength = btBodys.Length;
                // ContentLength must be set before the request stream is opened. Writing a
                // different number of bytes than declared makes the request fail.
                using (System.IO.Stream writer = request.GetRequestStream())
                {
                    writer.Write(btBodys, 0, btBodys.Length);
                }

                // GetResponse throws WebException for error status codes and timeouts, which lands
                // in the catch below.
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                Stream responseStream = response.GetResponseStream();
                // The body is decoded as UTF-8 whatever charset the server declares.
                using (StreamReader sr = new StreamReader(responseStream, Encoding.UTF8))
                {
                    body = sr.ReadToEnd();
                }

                Console.WriteLine(body);

            }
            catch (Exception e)
            {
                // Any failure, including the token fetch in ssotoken, is printed in full instead
                // of stopping the program.
                Console.WriteLine(e.ToString());
            }

        }


        /// <summary>
        /// Gets an access token by posting client credentials as a form. The reply's custom field
        /// is turned back into text and parsed again, so it works whether custom holds a nested
        /// object or a JSON string. A reply missing custom or access_token makes an indexer return
        /// null, and the next ToString throws NullReferenceException.
        /// </summary>
        public static string ssotoken()
        {

            Dictionary<String, Object> tokenpostmap = new Dictionary<string, object>();
            tokenpostmap.Add("client_id", "<client-id>");
            tokenpostmap.Add("client_secret", "<client-secret>");
            tokenpostmap.Add("grant_type", "client_credentials");

            // This form string is the body actually posted, with the grant type client_credentials
            // and the client id and secret.
            String tokenpostcontent = "client_id=<client-id>&client_secret=<client-secret>&grant_type=client_credentials";
            /**
             * 取token
             */
            String tokenReply = HttpClientUtil.postBodyToken(@"http://localhost:8080/AlvorioDCWebService/rest/oauth2/token", tokenpostcontent);
            JObject jsonObject1 = JObject.Parse(tokenReply);
            JObject jsonObject2 = JObject.Parse(jsonObject1["custom"].ToString());
            return jsonObject2["access_token"].ToString();

        }



        /// <summary>
        /// 文件转字符流
        /// </summary>
        /// <param name="filepath">文件路径</param>
        public static string FileToBase64String(string filepath)
        {
            try
            {
                // The whole file is read into one array sized to its length, and Base64 grows the
                // data by four thirds, so a 3-byte file gives 4 characters.
                FileStream fs = new FileStream(filepath, FileMode.Open);
                byte[] bt = new byte[fs.Length];
                fs.Read(bt, 0, bt.Length);
                fs.Close();
                return Convert.ToBase64String(bt);
            }
            catch (Exception e)
            {
                // On any error the message is printed and the program waits for Enter. The method
                // then returns an empty string instead of throwing, so callers must check for it.
                Console.Write(e.Message);
                Console.ReadLine();
                return "";
            }
        }

        /// <summary>
        /// Base64字符串转文件
        /// </summary>
        /// <param name="base64"></param>
        /// <param name="filepath"></param>
        public static void Base64StringToFile(string base64, string filepath)
        {
            try
            {
                byte[] bt = Convert.FromBase64String(base64);
                
                // FileMode.CreateNew throws IOException when the file already exists, unlike
                // File.Create in getExcel, which overwrites it.
                FileStream fs = new FileStream(filepath, FileMode.CreateNew);
                fs.Write(bt, 0, bt.Length);
                fs.Close();
            }
            catch (Exception e)
            {
                // Decode and write errors are printed the same way as in FileToBase64String, and
                // the caller gets no signal that nothing was written.
                Console.Write(e.Message);
                Console.ReadLine();
            }
        }
    }
}
