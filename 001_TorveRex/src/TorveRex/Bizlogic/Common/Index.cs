/*
 * Registers the HTTP routes the signature front end calls and wires the signature API to the
 * local-disk output handler. The constructor builds a CSToolOutImpl from BasicDB's app key and
 * secret, passes it to a new EpSignatureApi and sets the platform config. As a result, doAction
 * posts and BatchSign calls all go through the api built here. In web-net mode, "generic" files
 * come from embedded resources rather than the disk folder CustomBootstrapper would serve.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

using AlvorioCaDotNet.TBFile;

using EpSignature.epsignature.api;

using TorveRex.Bizlogic.global;
using TorveRex.Bizlogic.Profile;

using Golobal = TorveRex.Bizlogic.Golobal;

using Nancy;

using Newtonsoft.Json;

namespace TorveRex.Bizlogic.Common
{
    public class Index : NancyModule
    {
        private EpSignatureApi api;

        public Index()
        {
            if (BasicDB.Instance.OrgIWebNetMode || BasicDB.Instance.BZT_IWebNetMode)
            {
                Get<Response>("generic/{path*}", parameters =>
                {
                    // Turns the captured path into an embedded resource name by replacing slashes
                    // with dots. For example, "js/a.js" becomes
                    // "EpSignature.Resources.generic.js.a.js", and the MIME type is taken from
                    // that name.
                    string path = "EpSignature.Resources.generic." + ((string)parameters.path).Replace('/', '.');
                    return Response
                        .FromStream(EpSignatureApi.getResource(path), MimeTypes
                            .GetMimeType(path));
                });
            }

            Get<Response>("/FileViewTemp/{filename*}", parameters =>
            {
                string u = this.Request.Path;
                string url = Uri.UnescapeDataString(u);
                // Drops the leading slash so the path resolves against the current directory, as
                // baseDir does. Only a resolved path that stays under FileViewTemp, compared
                // ignoring case, is answered; "/FileViewTemp/../x" resolves outside it and gets
                // 404.
                string relative = url.Substring(1);
                string baseDir = Path.GetFullPath("FileViewTemp").TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(relative);
                if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                {
                    return Nancy.HttpStatusCode.NotFound;
                }
                return Response.AsFile(relative);
            });

            CSToolOutImpl outImpl = new CSToolOutImpl(BasicDB.Instance.AppKey, BasicDB.Instance.AppSecret);
            api = new EpSignatureApi(BasicDB.Instance.MP_ServerURL, BasicDB.Instance.AppKey, outImpl);
            EpSignatureApi.setPlatFormConfig(BasicDB.Instance.AppKey, BasicDB.Instance.AppSecret);

            Post("/common/doAction", parameters =>
            {
                try
                {
                    // 最外层是根据http请求头部content-type进行转化。将httpbody转化为mutipartreader
                    var _contentTypeRegex = new Regex("^multipart/form-data;\\s*boundary=(.*)$", RegexOptions.IgnoreCase);
                    Stream _body = null;

                    // For a multipart body, only the part named "params" is read. First throws
                    // when no such part exists, and the catch below turns that into a 500. Any
                    // other content type is read as the raw body.
                    if (_contentTypeRegex.IsMatch(this.Request.Headers.ContentType))
                    {
                        var boundary = _contentTypeRegex.Match(this.Request.Headers.ContentType).Groups[1].Value;

                        var multipart = new HttpMultipart(this.Request.Body, boundary);
                        _body = multipart.GetBoundaries().First(b => b.Name.Equals("params")).Value;
                    }
                    else
                    {
                        _body = this.Request.Body;

                    }

                    StreamReader sr = new StreamReader(_body);
                    string requestLine = sr.ReadToEnd();

                    Console.WriteLine("doAction:收到：{0}", requestLine);

                    // The request text is passed to the api unchanged, and whatever it returns
                    // becomes the response.
                    return api.doAction(requestLine);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error!!!!!! {0}", e.Message);
                    return Nancy.HttpStatusCode.InternalServerError;
                }
            });
        }

        public void BatchSign(List<string> baseReqs)
        {
            try {

                // Does nothing when api is null. Exceptions are logged and then rethrown to the
                // caller.
                if(api!=null) {
                api.BatchSign(baseReqs);
                
                }
            } catch(Exception e) {
                Golobal.Log.Error(e.ToString());
                throw e;
            }
        }
    }
}
